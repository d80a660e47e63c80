/*
 * A timed reward chest. The normal chest stores its next opening time in GodController and
 * PlayerPrefs, counts down each frame, becomes openable, opens with an animation when tapped, then
 * awards either a random upgrade resource or a contract chest. Closing it schedules the next
 * chest, and each chest within one UTC day takes longer than the last. The free and tutorial
 * variants start ready and do not store their opened state. chestState moves from -1 (counting) to
 * 0 (ready) in LateUpdate, to 2 (opening) in HandleButton, to 1 (awarded) in StartAwards, and back
 * to -1 through HandleButton and NewChest.
 */
using System;
using UnityEngine;
using TMPro;

public class TimedChest : MonoBehaviour {

    public bool freeChest;
    public bool tutChest;

    public int freeChestQualityRank;

    public GameObject chestHolder;
    public GameObject chestFX;
    public GameObject chestConfetti;
    public TextMeshPro headerText;
    public TextMeshPro chestText;
    private SpriteRenderer chestSpriteRend;

    public Color notReadyColor;

    private Animator chestAnim;

    public GameObject[] resourceImages;
    public Color[] qualityColors;

    public GameObject textDarkener;
    public GameObject closeSmoke;

    public GameObject contractChests;
    public int CONTRACTCHANCE = 15;

    private NRinput NRi;

    /// <summary>
    /// This holds the base wait in seconds for each chest index, and chestRank is a parallel table
    /// of the same length, read at the same index.
    /// </summary>
    private int[] chestTimes = {30,240,280,320,360,400,440,480,520,560,960,1000,1040,1080,1920,3600,7200}; //17 times
    private int[] chestRank = {0,0,1,1,1,2,2,3,3,4,4,5,5,6,6,7,7}; //to weight quality of loot over chest duration
    private int chestState = -1; //-1 = timing down, 0 = ready to open, 1 = opened and awarded, 2 = opening made

	// Use this for initialization
	void Awake () {
        NRi = new NRinput();
        // The components are fetched in Awake so they are ready when Start calls ClearChest, which
        // uses chestAnim.
        chestAnim = chestHolder.GetComponent<Animator>();
        chestAnim.SetInteger("chesttype",1);
        chestSpriteRend = chestHolder.GetComponent<SpriteRenderer>();
        closeSmoke.SetActive(false);
	}

    // Start is called before the first frame update
    void Start()
    {
        ClearChest();
        // A free chest ignores the stored timing and is ready to open at once.
        if (!freeChest) {
            CheckChest();
        }
        else {
            QuickChest();
        }

    }

    void ClearChest() {
        ShowResource(-1);
        chestConfetti.SetActive(false);
        chestFX.SetActive(false);
        chestAnim.SetBool("isOpen",false);
    }

    void LateUpdate() {
        // This runs only while counting down. It refreshes the timer text every frame and, on the
        // frame the time runs out, switches to the ready display.
        if (chestState == -1) {
            if (GetTimeleft() <= 0) {
                chestState = 0;
            }
            DisplayChest();
        }
    }

    void Update() {                          //Look for touch input
           if (NRi.NRGetTouchDown()) {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay (NRi.GetTouchLocation ());
            if (Physics.Raycast(ray, out hit)) {
                // A tap opens or closes this chest when it hits a collider tagged TimedChest with
                // the same name as this object, or this chest's own contract chest object.
                if (hit.collider.tag == "TimedChest" && hit.collider.name == this.gameObject.name) {
                   HandleButton();
                }
                else if (hit.collider.name == "FreeContractsChest" && hit.collider.gameObject == this.contractChests) {
                    HandleButton();
                }
            }
        }   
    }

    void QuickChest() {
        if (!freeChest) return;
        chestState = 0;
        DisplayChest();
    }

    void CheckChest() {
        // With no stored time, or a previous chest already opened, a new chest is scheduled. A
        // stored time in the past means the chest is ready, and one in the future means it is
        // still counting.
        if (GodController.lastFreeChestTime <= 0 || GodController.lastFreeChestState == 1) {
            chestState = -1;
            NewChest();
        }
        else if (GodController.lastFreeChestTime <= GetCurrentTime()) {
            chestState = 0;
            DisplayChest();
        }
        else if (GodController.lastFreeChestTime > GetCurrentTime()) {
            chestState = -1;
            DisplayChest();
        }
    }

    void DisplayChest() {
        this.contractChests.SetActive(false);
        if (chestState == 0) {    //ready to open
            chestSpriteRend.color = Color.white;
            headerText.color = Color.yellow;
            headerText.text = "READY TO OPEN!";
            chestText.color = Color.yellow;
            chestText.text = string.Empty;
            chestFX.SetActive(true);
        }
        else if (chestState == -1) { //timing down display number
            chestSpriteRend.color = notReadyColor;
            headerText.color = Color.white;
            headerText.text = DisplayTimeLeft();
            chestText.color = Color.white;
            chestText.text = "NEXT CHEST";
            chestFX.SetActive(false);
        }
    }

    void NewChest() {
        this.contractChests.SetActive(false);
        textDarkener.SetActive(false);
        // Within the same UTC day the index moves up and wraps to 0 after the last of the 17
        // entries. On a new day it resets to 0. For example, index 2 on the same day becomes 3,
        // which is a base wait of 320 s.
        if (CheckSameDay()) {
            if (GodController.lastFreeChestIndex < chestTimes.Length-1) {
                GodController.lastFreeChestIndex = GodController.lastFreeChestIndex + 1;
            }
            else {
                GodController.lastFreeChestIndex = 0;
            }
        }
        else {
            GodController.lastFreeChestIndex = 0;
        }

        // If freeChestSpeed is 55, the discount is 0.45, so index 3 waits 320 * 0.45 = 144
        // seconds, cut down to a whole number.
        GodController.lastFreeChestTime = GetCurrentTime() + (int)((float)chestTimes[GodController.lastFreeChestIndex] * GetTimeDiscount());
        GodController.lastFreeChestState = 0;
        PlayerPrefs.SetInt("lastFreeChestTime",GodController.lastFreeChestTime);
        PlayerPrefs.SetInt("lastFreeChestIndex", GodController.lastFreeChestIndex);
        PlayerPrefs.SetInt("lastFreeChestState", GodController.lastFreeChestState);
        PlayerPrefs.Save();

        chestState = -1;
        DisplayChest();    
    }

    bool CheckSameDay() {
        if (GodController.lastFreeChestTime < 1) {
            //no valid time stored, start at beginning with new chest
            return false;
        }
        else if (GodController.lastFreeChestTime/86400 == GetCurrentTime()/86400) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// This returns the Unix time in whole seconds, truncated to int.
    /// </summary>
    int GetCurrentTime() {
        DateTime javaReference = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        System.TimeSpan diff = DateTime.UtcNow - javaReference;
        return (int)diff.TotalSeconds;
    }

    int GetTimeleft() {
        int now = GetCurrentTime();
        return GodController.lastFreeChestTime - now;
    }

    string DisplayTimeLeft() {
        int timeleft = GetTimeleft();
        if (GetTimeleft() <= 0) return string.Empty;
        string txt = string.Empty;
        // 3725 s splits into 1 h, 2 m and 5 s. Leftover seconds round the minutes up, giving "1h
        // 3m". 125 s shows "2m 5s" and 45 s shows "45s".
        int hrs = (int)(timeleft / (60*60));
        int mins = (int)((timeleft - hrs*3600) / 60);
        int secs = (int)(timeleft - hrs*3600 - mins*60);
        //30,240,280,320,360,400,440,480,520,560,960,1000,1040,1080,1920,3600,7200
        if (hrs > 0) {
            if (secs>0) mins++;
            txt = hrs.ToString()+"h " + mins.ToString()+"m";
        }
        else if (mins>0) {
            txt = mins.ToString()+"m " + secs.ToString()+"s";
        }
        else {
            txt = secs.ToString()+"s";
        }
        return txt;
    }

    void StartAwards() {
        textDarkener.SetActive(true);
        int whichQuality = GetQuality(); //0 = commmge, 4 = legendary
        headerText.color = qualityColors[whichQuality];
            //Gold and Woods and MetalSigns
        chestText.color = Color.white;
        chestText.text = "For <color=#00FF83>Tower Upgrades!</color>";
        bool isspecial = RollLoot(whichQuality);
        // The enchant sound plays only for the top quality, and only when the roll did not turn
        // into a contract chest.
        if (whichQuality > 3 && !isspecial) {
            AudioDirector.current.PlayEnchant();
        }
        chestState = 1;
        // A normal chest stores its opened state, so the next CheckChest schedules a new chest. It
        // also closes itself after 10 s for a contract chest or 4 s otherwise. A tutorial chest
        // starts the tutorial instead, and a free chest stays at state 1.
        if (!freeChest && !tutChest) {
            GodController.lastFreeChestState = 1; //opened
            PlayerPrefs.SetInt("lastFreeChestState",1); //opened
            PlayerPrefs.Save();
            if (isspecial) {
                Invoke("HandleButton",10f);
            }
            else {
                Invoke("HandleButton",4f);
            }
        }
        else if (tutChest) {
            GameController.current.TutorialStartup();
        }
    }
    
    //returns is special (aka contracts)
    bool RollLoot(int quality) {
        bool isspecial = false;
        int whichChestIndex;
        if (freeChest) {
            // Quality (0 to 4) plus rank (0 to 7) gives 0 to 11, and anything above 8 falls to the
            // default case. For example, quality 2 with rank 3 gives 5, which is ChronoSeal.
            whichChestIndex = quality + chestRank[freeChestQualityRank];
        }
        else {
            whichChestIndex = quality + chestRank[GodController.lastFreeChestIndex];
        }
        int chestchance = UnityEngine.Random.Range(0,100);
        // A roll of 0 to 99 gives a 15% chance at the default setting. A contract chest replaces
        // the resource prize, and nothing is awarded here in that case.
        if (chestchance < CONTRACTCHANCE) {
            chestFX.SetActive(false);
            this.contractChests.SetActive(true);
            isspecial = true;
        } 
        else {

            switch (whichChestIndex) {
                case 0:
                    AwardPrizes(UnityEngine.Random.Range(250,500),0,"Gold");
                    break;
                case 1:
                    AwardPrizes(UnityEngine.Random.Range(500,750),0,"Gold");
                    break;
                case 2:
                    // Random.Range with ints excludes the upper bound, so Range(3,4) always yields
                    // 3 and Range(1,2) always yields 1.
                    AwardPrizes(UnityEngine.Random.Range(3,4),1,"WinWood");
                    break;
                case 3:
                    AwardPrizes(UnityEngine.Random.Range(1,2),2,"TriMetal");
                    break;
                case 4:
                    AwardPrizes(UnityEngine.Random.Range(3,4),2,"TriMetal");
                    break;
                case 5:
                    AwardPrizes(UnityEngine.Random.Range(1,2),3,"ChronoSeal");
                    break;
                case 6:
                    AwardPrizes(UnityEngine.Random.Range(2,3),3,"ChronoSeal");
                    break;
                case 7:
                    AwardPrizes(UnityEngine.Random.Range(1,2),4,"BossSphere");
                    break;
                case 8:
                    AwardPrizes(UnityEngine.Random.Range(1,3),4,"BossSphere");
                    break;
                default:
                    AwardPrizes(UnityEngine.Random.Range(2,4),4,"BossSphere");
                    break;
            }
        }
        return isspecial;
    }

    void AwardPrizes(int qty, int which, string txt) {
        ShowResource(which);
        // The same index picks both the resource shown by ShowResource and the resource
        // incremented here.
        GodController.upgradeResource.IncrementResource(which,qty,0);
        GodController.upgradeResource.SaveGame();
        headerText.text = qty.ToString()+" "+txt;
        return;
    }

    int GetQuality() {
        // Values 1 to 29 give quality 0 (29%), 30 to 59 give 1 (30%), 60 to 85 give 2 (26%), 86 to
        // 95 give 3 (10%), and 96 to 100 give 4 (5%).
        int qual = UnityEngine.Random.Range(1,101);
        if (qual < 30) {
            return 0;
        }
        else if (qual < 60) {
            return 1;
        }
        else if (qual < 86) {
            return 2;
        }
        else if (qual < 96) {
            return 3;
        }
        else if (qual < 99) {
            return 4;
        }
        return 4;
    }
    void ShowResource(int which) {
        // Passing -1, as ClearChest does, hides every image.
        for (int i=0;i<resourceImages.Length;i++) {
            if (i == which) {
                resourceImages[i].SetActive(true);
            }
            else {
                resourceImages[i].SetActive(false);
            }
        }
    }

    [ContextMenu("HandleButton")]
    public void HandleButton() {
        if (chestState == 0) {
            closeSmoke.SetActive(false);
            // Moving to state 2 right away makes any tap during the 0.5 s before StartAwards do
            // nothing, so the chest cannot be opened twice.
            chestState = 2;
            chestAnim.SetBool("isOpen", true); //opening
            chestConfetti.SetActive(true);
            AudioDirector.current.PlayCash();
            Invoke("StartAwards",0.5f);
        }
        else if (chestState == 1 && !freeChest) {
            // This cancels the pending automatic close so HandleButton does not fire a second time
            // on the new chest. Free chests never close here.
            CancelInvoke();
            ClearChest();
            NewChest();
            closeSmoke.SetActive(true);
            AudioDirector.current.PlayBoom();
        }
    }

    float GetTimeDiscount() {
        // freeChestSpeed is a percent cut in wait time: 0 gives a factor of 1.0 and 55 gives 0.45.
        return ((100f - GodController.freeChestSpeed)/100f);
    }


	void Test() {
		GodController.InitStartup(); 
    }
}
