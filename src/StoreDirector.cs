/*
 * Runs the store scene. On start it shows either the premium or the free group of store objects,
 * depending on the saved registration value. It lets the player spend hourglass credits for
 * ad-free time and passes purchase buttons on to the Purchaser. Each Handle method only starts a
 * purchase. The matching Actually method then grants the content, logs analytics once through the
 * justbought flag on the matching pricing entry, saves, and loads a follow-up scene. Persistent
 * state lives in GodController statics mirrored into PlayerPrefs. The okgo flag blocks the
 * main-menu touch for one second after a spend.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StoreDirector : MonoBehaviour {

    public Purchaser purchaser;

    public AudioClip boomsound;
    public AudioClip click;

    public GameObject hourglassCredit;
    public GameObject towerChargePremium;

    private NRinput NRi;

    public UILabel hourglassDescriptionLabel;
	public UILabel hourglassCount;
	public UILabel useCreditsLabel;
    private string hourglassExplanation;
    private string hourglassFailure;
    private string hourglassSuccess;

    public GameObject[] freestore, premiumstore;
	public StorefrontPopup popup;
	public StorePricing[] pricing;
	public UILabel backButtonText;

    public GameObject promoHolder;

    /// <summary>
    /// This is the threshold shown to the player and checked before spending. SpendHourglass
    /// subtracts a literal 20, so the two values must change together.
    /// </summary>
    private int CREDITSNEEDED = 20;

    /// <summary>
    /// SpendHourglass clears this and SetOKGo sets it again one second later. While it is false,
    /// the MainMenu touch in Update is ignored.
    /// </summary>
    bool okgo = true;

	// Use this for initialization
	void Start () {
    
        FormatButtonText();
        if (MedalSystem.current != null) 
        {
            MedalSystem.current.AnalyticsReportScreen("Store");
        }
        popup.gameObject.SetActive(false);
        // When ISREGISTERED holds the same value that ActuallyBuyPremium writes, the premium
        // objects show. Any other value shows the free ones.
        if (GodController.ISREGISTERED == 34858125) {
            ShowFreestore(false);
        } else {
            ShowFreestore(true);
        }

        hourglassExplanation = "Use [00ff00]"+CREDITSNEEDED.ToString()+" Hourglass Credits[-] to play [00ff00]30 minutes ad free![-]\nGain Hourglass Credits by watching video ads to completion between levels.";
        hourglassFailure = "[ff0000]Sorry, you need at least "+CREDITSNEEDED.ToString()+" Hourglass Credits.[-]\n[ffffff]Gain Hourglass Credits by watching video ads to completion between levels.[-]";
        hourglassSuccess = "[00ff00]Your 30 minutes of ad free gaming has started! Enjoy![-]";

        // NRi is created here before Update reads it. ResetExplanation must come after the strings
        // above are built, because it shows hourglassExplanation.
        NRi = new NRinput();
        ResetExplanation();
        CheckCredits();

	}
	
    void Update() {                          //Look for touch input
           // A touch takes effect only if the raycast hits a collider tagged Button_Restart and
           // named MainMenu.
           if (NRi.NRGetTouchDown()) {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay (NRi.GetTouchLocation ());
            if (Physics.Raycast(ray, out hit)) {
                if (hit.collider.tag == "Button_Restart" && hit.collider.name == "MainMenu" && okgo) {
                    AudioDirector.current.PlaySound(click);
                    SceneManager.LoadScene("StartGame");
                }
            }
        }
    }

    void FormatButtonText() {
        // This uses the same test as HandleBackButton, so the label matches where the back button
        // will actually go.
        if (GodController.nextLevel == string.Empty || GodController.nextLevel == "StartGame") {
            backButtonText.text = "[ff0000]Back to Main[-]";
        }
        else {
            backButtonText.text = "[ff0000]Back to Game[-]";
        }
    }

    public void DoTouch(string name) {

        if (name == "Hourglass Button") {
            // With too few credits, the failure text shows for 8 seconds and ResetExplanation then
            // restores the explanation. Otherwise the credits are spent, the count refreshes and
            // the ad-free clock appears.
            if (GodController.hourglass < CREDITSNEEDED) {
                hourglassDescriptionLabel.fontSize = 18;
                hourglassDescriptionLabel.text = hourglassFailure;
                Invoke("ResetExplanation",8f);
            }
            else {
                SpendHourglass();
                CheckCredits();
                AdFreeClock.stopwatch.ShowFreeTime();

                hourglassDescriptionLabel.fontSize = 30;
                hourglassDescriptionLabel.text = hourglassSuccess;
                Invoke("ResetExplanation",8f);
                AudioDirector.current.PlaySound(boomsound);
            }
        }
    }

    public void SpendHourglass() {
        okgo = false;
        // For example, 25 credits becomes 5 and adfreeSeconds grows by 1800, which is 30 minutes.
        // Both values are written to PlayerPrefs and saved at once, so the spend survives a
        // restart.
        GodController.hourglass =GodController.hourglass - 20;
        GodController.adfreeSeconds = GodController.adfreeSeconds + 1800;
        PlayerPrefs.SetInt("ADHourglass",GodController.hourglass);
        PlayerPrefs.SetInt("ADfreeSeconds",GodController.adfreeSeconds);
        PlayerPrefs.Save();
        Invoke("SetOKGo",1f);
    }

    void CheckCredits() {

        hourglassCount.text = GodController.hourglass.ToString();
        // The label is written only in the below-threshold case. Otherwise it keeps whatever text
        // the scene gave it.
        if (GodController.hourglass < CREDITSNEEDED) {
            useCreditsLabel.text = "[999999]Not enough credits[-]";
        }
    }

    void ResetExplanation() {
        hourglassDescriptionLabel.fontSize = 22;
        hourglassDescriptionLabel.text = hourglassExplanation;
    }

    void SetOKGo() {
        okgo = true;
    }

	/// <summary>
	/// The two groups are toggled opposite to each other. Every pricing entry then refreshes its
	/// text so it matches the group now showing.
	/// </summary>
	void ShowFreestore(bool free) {
        for (int i=0;i<premiumstore.Length;i++) {
            premiumstore[i].SetActive(!free);
        }
        for (int i=0;i<freestore.Length;i++) {
            freestore[i].SetActive(free);
        }
		for (int i=0;i<pricing.Length;i++) {
			pricing[i].ShowText();
		}
    }
	public void HideStores() {
		for (int i=0;i<premiumstore.Length;i++) {
            premiumstore[i].SetActive(false);
        }
        for (int i=0;i<freestore.Length;i++) {
            freestore[i].SetActive(false);
        }
	}

    public void HandleUnlimitedTokens() {
        AudioDirector.current.PlayBoom();
		// Index 3 is the unlimited-resource entry. justbought marks that this session started the
		// buy, so ActuallyUnlimitedTokens logs the sale to analytics only once. If the entry is
		// not available, the "Already purchased!" popup shows.
		if (pricing[3].Available()) {
			pricing[3].justbought = true;
            purchaser.BuyUnlimitedRes();
		}
		else {
			FailWindow(false,string.Empty);
		}
    }

    public void ActuallyUnlimitedTokens() {
		// MaxOutTowers sets unlock 13 to 999999, so once this has run, a repeat call, such as one
		// from a restore, does nothing.
		if (GodController.GAMEUNLOCK.CheckUnlocked(13) != 999999) {
			if (pricing[3].justbought) {
				MedalSystem.current.AnalyticsLogItem("unlimitedres", "Unlimited Resource Pack", "UNLIRES", "StoreItem" , 1.99, 1);
				pricing[3].justbought = false;
			}
			pricing[3].ShowText();
            GodController.GAMEUNLOCK.SetUnlockIfHigher(1,999);
            GodController.GAMEUNLOCK.SetUnlockIfHigher(2,999);
            GodController.GAMEUNLOCK.SetUnlockIfHigher(3,999);
            GodController.GAMEUNLOCK.SetUnlockIfHigher(4,999);
            GodController.GAMEUNLOCK.SetUnlockIfHigher(5,999);
            GodController.GAMEUNLOCK.SetUnlockIfHigher(6,999);
            // The unlocks are saved before MaxOutTowers and the scene load, because loading
            // Unlocks ends this scene.
            GodController.GAMEUNLOCK.SaveGame();
			MaxOutTowers();
			pricing[3].CheckStatus();
			ShowFreestore(false);
            GodController.unlockWHICH = "EVERYTHINGUNLOCK";
            SceneManager.LoadScene("Unlocks");
        }
    }

    public void HandleBuyPremium() {
        AudioDirector.current.PlayBoom();
		if (pricing[0].Available()) {
			pricing[0].justbought = true;
            purchaser.BuyTcprem();
		}
		else {
			FailWindow(false,string.Empty);
		}
    }

    public void ActuallyBuyPremium() {
        // This guard stops premium from being applied twice. The value written to slot 16 is the
        // one compared here, and it is also copied into ISREGISTERED, which Start checks when
        // choosing the store group.
        if (GodController.GAMEUNLOCK.CheckUnlocked(16) != 34858125) {
			if (pricing[0].justbought) {
				pricing[0].justbought = false;
				MedalSystem.current.AnalyticsLogItem("tcprem", "Tower Rumble Premium", "PREM", "StoreItem" , 2.99, 1);
			}
            GodController.GAMEUNLOCK.SetUnlock(16,34858125);
            GodController.GAMEUNLOCK.SetUnlock(1,999);
            GodController.ISREGISTERED = 34858125; //on the off chance something else changed save data
            GodController.GAMEUNLOCK.SaveGame();
            PlayerPrefs.Save();
			pricing[0].ShowText();
			ShowFreestore(false);
            GodController.unlockWHICH = "PREMIUMBUY";
            SceneManager.LoadScene("Unlocks");
        }
    }

    public void ActuallyBuyContracts(int num) {
        Debug.Log("BUYING CONTRACTS");
        // Analytics are logged only for packs of 5, 27 and 60. Any other count is still credited
        // by ChangeContractRemaining, just without a log entry.
        switch (num) {
            case 5:
            MedalSystem.current.AnalyticsLogItem("trcontract5", "5 Gold Contracts", "CONTRACT5", "StoreItem" , 0.99, 1);
            break;
            case 27:
            MedalSystem.current.AnalyticsLogItem("trcontract27", "27 Gold Contracts", "CONTRACT27", "StoreItem" , 4.99, 1);
            break;
            case 60:
            MedalSystem.current.AnalyticsLogItem("trcontract60", "60 Gold Contracts", "CONTRACT60", "StoreItem" , 9.99, 1);
            break;
        }
        GodController.GAMEUNLOCK.ChangeContractRemaining(num);
        UnityEngine.SceneManagement.SceneManager.LoadScene("UnlockContracts");

    }

    /// <summary>
    /// coming takes priority and shows "Coming soon!". An empty txt shows "Already purchased!", and
    /// anything else is shown as given. Both callers here pass false and an empty string.
    /// </summary>
    private void FailWindow(bool coming, string txt) {
        popup.gameObject.SetActive(true);
		if (coming) {
			popup.SetText("Coming soon!");
		}
		else if (txt == string.Empty){
			popup.SetText("Already purchased!");
		}
		else {
			popup.SetText(txt);
		}
    }

    public void HandleBackButton() {
        AudioDirector.current.PlayBoom();
        Debug.Log("NEXTLEVEL="+GodController.nextLevel);
        // With no pending level, the player goes back to the main menu. Otherwise they return to
        // the game by way of the AdBreak scene.
        if (GodController.nextLevel == string.Empty || GodController.nextLevel == "StartGame") {
            UnityEngine.SceneManagement.SceneManager.LoadScene("StartGame");
        }
        else {
            UnityEngine.SceneManagement.SceneManager.LoadScene("AdBreak");
        }
    }

    public void HandleRestoreTransaction() {
        AudioDirector.current.PlayBoom();
        purchaser.RestorePurchases();
    }

    public void HandlePromoCode() {
        // Both store groups are hidden first so the promo holder is the only panel showing.
        HideStores();
        AudioDirector.current.PlayBoom();
		promoHolder.SetActive(true);	
    }

    public void HandleOpenContracts() {
        AudioDirector.current.PlayBoom();
        UnityEngine.SceneManagement.SceneManager.LoadScene("UnlockContracts");
    }

    public void HandleBuy5() {
        AudioDirector.current.PlayBoom();
        purchaser.Buytrcontract5();
    }

    public void HandleBuy27() {
        AudioDirector.current.PlayBoom();
        purchaser.Buytrcontract27();    
    }

    public void HandleBuy60() {
        AudioDirector.current.PlayBoom();
        purchaser.Buytrcontract60();
    }

    /// <summary>
    /// Each upgrade is written to its GodController static and mirrored to its PlayerPrefs key, and
    /// one Save at the end flushes them all. Setting unlock 13 to 999999 first is what makes
    /// ActuallyUnlimitedTokens skip repeat calls.
    /// </summary>
    void MaxOutTowers() {
        GodController.GAMEUNLOCK.SetUnlock(13,999999);
        GodController.GAMEUNLOCK.SaveGame();

		GodController.freeTrapsNum = 4;
        PlayerPrefs.SetInt("UPGRADEfreetrapsnum", GodController.freeTrapsNum);
        GodController.freeChestSpeed = 55;
        PlayerPrefs.SetInt("UPGRADEFreeChestSpeed", GodController.freeChestSpeed);
        GodController.freeArcadeGold = 132;
        PlayerPrefs.SetInt("UPGRADEfreearcadegold", GodController.freeArcadeGold);
        GodController.freeCampaignGold = 335;
        PlayerPrefs.SetInt("UPGRADEfreecampaigngold", GodController.freeCampaignGold);
        // The chained assignment sets buy and sell values equal for each resource, and both tables
        // are saved separately below.
        GodController.buyValue.winwood = GodController.sellValue.winwood = 300;
        GodController.buyValue.trimetal = GodController.sellValue.trimetal = 300;
        GodController.buyValue.chronoseal = GodController.sellValue.chronoseal = 300;
        GodController.buyValue.bossbeam = GodController.sellValue.bossbeam = 300;
        GodController.buyValue.SaveGame();
        GodController.sellValue.SaveGame();
        GodController.freeCampaignTroops = 91;
        PlayerPrefs.SetInt("UPGRADEfreecampaigntroops", GodController.freeCampaignTroops);
        GodController.freeStartingArtifacts = 13;
        PlayerPrefs.SetInt("UPGRADEfreestartingartifacts", GodController.freeStartingArtifacts);
        GodController.freeTrapSkillCost = 60;
        PlayerPrefs.SetInt("UPGRADEfreeTrapSkillCost", GodController.freeTrapSkillCost);
        GodController.freeStartingPowerups = 4;
        PlayerPrefs.SetInt("UPGRADEfreestartingpowerups", GodController.freeStartingPowerups);
        GodController.towergoblin = 37;
        PlayerPrefs.SetInt("TOWERGOBLIN",GodController.towergoblin);
        GodController.towercampaign = 40;
        PlayerPrefs.SetInt("TOWERCAMPAIGN",GodController.towercampaign);
        GodController.towerarcane = 40;
        PlayerPrefs.SetInt("TOWERARCANE", GodController.towerarcane);
        GodController.skillTokens = 999999;
        PlayerPrefs.SetInt("UPGRADEtokens", GodController.skillTokens);
        GodController.towerlevels = 117;
        PlayerPrefs.SetInt("TOWERLEVELS",GodController.towerlevels);
        PlayerPrefs.Save();
    }


	void Test() {
		GodController.InitStartup(); 
    }

}
