/*
 * Runs the campaign overworld hub. It shows stats from the shared loader's Adventure, turns taps
 * into menu actions and sends the player on to the campaign, mining, artifact, army and cinema
 * scenes. Update raycasts each touch and routes it, by the hit collider's name or tag, to the
 * pause menu, the village recruit menu, the abandon dialog or the main-menu exit. The village menu
 * and the abandon window replace uiroot while open. Tutorials come from the inspector array or
 * from a holder loaded from Resources, and the holder wins when it is set.
 */
using UnityEngine;
using TMPro;

public class OverWorldDirector : MonoBehaviour {
	public int SaveGameSlot;
	/// <summary>
	/// Created in Start, before Update first reads it.
	/// </summary>
	NRinput NRi;
	public TextMeshPro continueCampaign;
	public TextMeshPro turnNumber;
	public TextMeshPro goldAmtText;
	public TextMeshPro miningDepth;
	public TextMeshPro challengeLevel;
	public TextMeshPro findArtifactsText;
	public TextMeshPro artifactName;
	public TextMeshPro armyLevel;
	public TextMeshPro campaignTimeLeftText;
	public GameObject settings;
	public GameObject pauseMenu;
	public PauseMenu pauseInstance;
	
	public Villages villageMenu;
	private bool isVillage = false;
	public GameObject uiroot;
	public GameObject villageBlock;
	public WorldDaytime daytime;
	
	public UISprite tutorialWindow;
	public GameObject arrow;
	public UILabel tutorialText;
	public UISprite tutorialBackground;
	/// <summary>
	/// Index of the tutorial step on screen; StartTheTutorial and loadTutorialALT reset it to zero.
	/// </summary>
	private int tutorialCount = 0;
	public GameObject clickShield;
	public TutorialStepsCampaign[] tutorialSteps;
	public TutorialHolderCampaign altTutHolder;
	
	/// <summary>
	/// Off-screen spot where the village menu is parked on leaving, instead of being deactivated.
	/// </summary>
	Vector3 afkVector = new Vector3(20,20,20);
	public GameObject debugMenu;
	public GameObject abandonGameButton;
	public GameObject abandonWindow;
	/// <summary>
	/// Drives the three-way rotation in SwitchStatTexts.
	/// </summary>
	private int textSwitchCounter = 0;
	/// <summary>
	/// Frames a touch has been held; the first press on a soldier button resets it, so holding
	/// repeats only after more than four frames.
	/// </summary>
	private int tempcounter;
	public GameObject debugButton;
	
	/// <summary>
	/// Runs GodController.InitCampaignMode through Test before Start, and hides the village menu
	/// until RecruitTroops shows it.
	/// </summary>
	void Awake () {
		if(!GodController.BETABUILD){
			debugButton.SetActive(false);
		}
		Test();
		villageMenu.gameObject.SetActive(false);
	}
	
	void Start () {
		daytime.DisplayBackground(OverWorldDataLoader.camp.adventure.GetTimeLeftPct());
		NRi = new NRinput();
		WriteInfo();
		// Saves the slot on every entry to the hub, so progress from the scene just left is
		// stored.
		PlayerPrefs.SetString("CAMPAIGN"+OverWorldDataLoader.camp.saveNum.ToString(), OverWorldDataLoader.camp.adventure.SaveGame());
		PlayerPrefs.Save();
		
		GodController.bossName = string.Empty;
		
		clickShield.SetActive(false);
		tutorialWindow.gameObject.SetActive(false);
		
		// Must follow hiding the window, because ShowCampTutorial may reopen it at once through
		// StartTheTutorial.
		ShowCampTutorial();
		
		// Rotates the time-left label between three stats every five seconds, starting at once.
		InvokeRepeating("SwitchStatTexts",0f,5f);//5s
	}
	
	void Update () {
		// A new press on a soldier button buys or sells once and restarts the hold count.
		if(NRi.NRGetTouchBegan()){
	        Ray ray = Camera.main.ScreenPointToRay(NRi.GetTouchLocation());
	        RaycastHit hit;
	 
	        if(Physics.Raycast(ray, out hit)){
					if(hit.collider.name == "button-soldierup"){
						tempcounter = 0;
						AudioDirector.current.PlayTap();
						villageMenu.BuySoldier();
			    	}else if(hit.collider.name == "button-soldierdown"){
			    		tempcounter = 0;
			    		AudioDirector.current.PlayTap();
			    		villageMenu.SellSoldier();
			    	}
	    	}
	    }
	    // The chain below is ordered: pause-menu colliders and the settings and help buttons come
	    // first, and while in the village every other tap goes to villageMenu before the
	    // restart-tagged buttons are checked.
	    if(NRi.NRGetTouchDown()){
	        Ray ray = Camera.main.ScreenPointToRay(NRi.GetTouchLocation());
	        RaycastHit hit;
	        if(Physics.Raycast(ray, out hit)){
				if(hit.collider.tag == "PauseMenu" && pauseInstance){
					pauseInstance.HandleButton(hit.collider.name);
				}else if(hit.collider.name == "Settings-Button"){
					// Opens at most one pause menu and keeps its instance, so later taps tagged
					// PauseMenu reach it.
					if(pauseInstance == null){
			        	AudioDirector.current.PlayClick();
			        	SwitchUI(false);
			        	GameObject setMenu = (GameObject)Instantiate(pauseMenu, Vector3.back*7, Quaternion.identity);
			        	pauseInstance = setMenu.GetComponent<PauseMenu>();
			        	pauseInstance.parentWindow = gameObject;
			        }
			    }else if(hit.collider.name == "HelpTutorialButton"){
			        	AudioDirector.current.PlayClick();
			        	StartTheTutorial();
			    }else if(isVillage){
			    	villageMenu.HandleButton(hit.collider.name);
			    	// Leaving the village calls BuyAllTroops, parks the menu off screen, restores
			    	// the main UI, refreshes the stats and saves.
			    	if(hit.collider.name == "Button-BackToMap"){
			    		AudioDirector.current.PlayBoom();
			    		villageMenu.BuyAllTroops();
			    		isVillage = false;
			    		villageMenu.transform.localPosition = afkVector;
						uiroot.SetActive(true);
						WriteInfo();
						PlayerPrefs.SetString("CAMPAIGN"+OverWorldDataLoader.camp.saveNum.ToString(), OverWorldDataLoader.camp.adventure.SaveGame());
						PlayerPrefs.Save();
			    	}
			    }else if(hit.collider.tag == "Button_Restart"){
			        if(hit.collider.name == "MainMenuButton"){
			        	PlayerPrefs.SetString("CAMPAIGN"+OverWorldDataLoader.camp.saveNum.ToString(), OverWorldDataLoader.camp.adventure.SaveGame());
			        	PlayerPrefs.Save();
			        	// Destroying the persistent loader lets a fresh one read the save when the
			        	// campaign is entered again.
			        	Destroy(OverWorldDataLoader.camp.gameObject);
			        	GodController.LoadLevel("StartGame");
					}else if(hit.collider.name == "AbandonButton"){
						ShowAbandonButton();
					}else if(hit.collider.name == "AbandonNO"){
						HideAbandonButton();
					}else if(hit.collider.name == "AbandonYES"){
						AudioDirector.current.PlayBoom();
						// Abandoning adventure 0 deletes the save and returns to the start screen;
						// any other adventure goes to the game-over scene without clearing the
						// save.
						if(OverWorldDataLoader.camp.adventure.adventureNum == 0){
							OverWorldDataLoader.camp.ClearSave();
			        		Destroy(OverWorldDataLoader.camp.gameObject);
			        		UnityEngine.SceneManagement.SceneManager.LoadScene("StartGame");
			        	}else{
			        		UnityEngine.SceneManagement.SceneManager.LoadScene("CampaignGameOver");
			        	}
					}
				}else if(hit.collider.name == "button-soldierup"){
			    	tempcounter = 0;
			    	AudioDirector.current.PlayTap();
					villageMenu.BuySoldier();
			    }else if(hit.collider.name == "button-soldierdown"){
			    	tempcounter = 0;
			    	AudioDirector.current.PlayTap();
			    	villageMenu.SellSoldier();
			    }
	        }
	        
    	}else if(NRi.NRGetTouchDuring()){
			// While a touch is held in the village, buying or selling repeats every frame once
			// more than four frames have passed; selling stops at zero soldiers.
			tempcounter++;
	        Ray ray = Camera.main.ScreenPointToRay(NRi.GetTouchLocation());
	        RaycastHit hit;
	        if(Physics.Raycast(ray, out hit) && tempcounter > 4 && isVillage){
			    if(hit.collider.name == "button-soldierup"){
			    	AudioDirector.current.PlayTap();
					villageMenu.BuySoldier();
			    }else if(hit.collider.name == "button-soldierdown"){
			    	if(villageMenu.GetSoldierCount() > 0){
			    		AudioDirector.current.PlayTap();
			    		villageMenu.SellSoldier();
			    	}
			    }
	        }
    	}
	}
	
	/// <summary>
	/// Rebuilds every hub label from the Adventure; the disable flags of the current campaign entry
	/// decide which actions read as closed or locked.
	/// </summary>
	public void WriteInfo(){
		string getCol = "white";
		// Turn colour: above 20 red, above 10 yellow, otherwise white; turn 15 shows yellow.
		if(OverWorldDataLoader.camp.adventure.turnNum > 20)getCol = "red"; 
		else if(OverWorldDataLoader.camp.adventure.turnNum > 10)getCol = "yellow";
		turnNumber.text = "<color="+getCol+">"+OverWorldDataLoader.camp.adventure.turnNum.ToString()+" of "+OverWorldDataLoader.camp.adventure.totalTurns+"</color>";
		goldAmtText.text = OverWorldDataLoader.camp.adventure.gold.ToString();
		campaignTimeLeftText.text = OverWorldDataLoader.camp.adventure.GetCampaignTimeFormat();
		// Mining text: closed by the campaign entry first, then open while miningLevel is at most
		// maxMineLevel, otherwise depleted; for example, level 4 with a maximum of 3 reads
		// depleted.
		if(OverWorldDataLoader.camp.adventure.campaign[OverWorldDataLoader.camp.adventure.campaignPointer].disableMine){
			miningDepth.text = "\n<size=7><color=#ff0000>Mine\nClosed</color></size>";
		} else if(OverWorldDataLoader.camp.adventure.miningLevel <= OverWorldDataLoader.camp.adventure.maxMineLevel){
			miningDepth.text = "<size=7><color=#EAC7FD>Go\nMining</color></size>\nDepth "+OverWorldDataLoader.camp.adventure.miningLevel.ToString()+" of "+OverWorldDataLoader.camp.adventure.maxMineLevel.ToString()+"</color>";
		}else{
			miningDepth.text = "\n<size=7><color=#999999>Mines\nDepleted</color></size>";
		}
		// The first match wins: locked, then boss, then the last campaign entry, then the first
		// entry, otherwise Continue; every case shows the area stats.
		if(OverWorldDataLoader.camp.adventure.campaign[OverWorldDataLoader.camp.adventure.campaignPointer].disableCampaign){
			continueCampaign.text = "<color=red>Campaign Locked</color>";
			challengeLevel.text = "(Area "+OverWorldDataLoader.camp.adventure.GetAreaStats()+")";
		} else if(OverWorldDataLoader.camp.adventure.CurrentCampaignBoss()) {
			continueCampaign.text = "<color=red>FINAL BOSS</color>";
			challengeLevel.text = "(Area "+OverWorldDataLoader.camp.adventure.GetAreaStats()+")";
		} else if(OverWorldDataLoader.camp.adventure.campaignPointer == OverWorldDataLoader.camp.adventure.campaign.Length - 1){
			continueCampaign.text = "<color=red>FINAL CAMPAIGN</color>";
			challengeLevel.text = "(Area "+OverWorldDataLoader.camp.adventure.GetAreaStats()+")";
		} else if(OverWorldDataLoader.camp.adventure.campaignPointer == 0){
			continueCampaign.text = "<color=green>Begin Campaign</color>";
			challengeLevel.text = "(Area "+OverWorldDataLoader.camp.adventure.GetAreaStats()+")";
		} else { 
			continueCampaign.text = "<color=green>Continue Campaign</color>";
			challengeLevel.text = "(Area "+OverWorldDataLoader.camp.adventure.GetAreaStats()+")";
		}
		if(OverWorldDataLoader.camp.adventure.campaign[OverWorldDataLoader.camp.adventure.campaignPointer].disableArtifacts){
			findArtifactsText.text = "<size=6.7><color=red>Infinity Vault Locked</color></size>";
			artifactName.text = string.Empty;
		}else{
			findArtifactsText.text = "<size=6.7><color=#fccccf>Find Artifacts</color></size>";
			artifactName.text = OverWorldDataLoader.camp.adventure.GetArtifactStatus();
		}		
		armyLevel.text = OverWorldDataLoader.camp.adventure.GetArmyStats();
	}
	
	public void ContinueCampaign(){
		// Does nothing while the current entry is locked; otherwise it marks the battle as
		// Campaign and opens the cinema when CheckForCinema reports one, else the pre-battle
		// scene.
		if(OverWorldDataLoader.camp.adventure.campaign[OverWorldDataLoader.camp.adventure.campaignPointer].disableCampaign){
			return;
		}
		AudioDirector.current.PlayBoom();
		GodController.battleType = GodController.BattleType.Campaign;
		
		if(OverWorldDataLoader.camp.adventure.CheckForCinema()){
			UnityEngine.SceneManagement.SceneManager.LoadScene("CampaignCinema");
		}else{
			UnityEngine.SceneManagement.SceneManager.LoadScene("CampaignPreBattle");
		}
	}
	
	public void GoMining(){
		if(OverWorldDataLoader.camp.adventure.campaign[OverWorldDataLoader.camp.adventure.campaignPointer].disableMine){
			return;
		}
		AudioDirector.current.PlayBoom();
		// Runs only while depth remains, and stores the current depth in GodController.level.
		if(OverWorldDataLoader.camp.adventure.maxMineLevel >= OverWorldDataLoader.camp.adventure.miningLevel){
			GodController.battleType = GodController.BattleType.Mining;
			GodController.level = OverWorldDataLoader.camp.adventure.miningLevel;
			
			// In adventure 0 at campaign entry 1, mining always opens the cinema; the result of
			// CheckForCinema is not used there.
			if(OverWorldDataLoader.camp.adventure.adventureNum == 0 && OverWorldDataLoader.camp.adventure.campaignPointer == 1){
				OverWorldDataLoader.camp.adventure.CheckForCinema();
				UnityEngine.SceneManagement.SceneManager.LoadScene("CampaignCinema");
				return;
			}
			
			UnityEngine.SceneManagement.SceneManager.LoadScene("CampaignPreBattle");
		}
	}
	
	public void FindArtifacts(){
		if(OverWorldDataLoader.camp.adventure.campaign[OverWorldDataLoader.camp.adventure.campaignPointer].disableArtifacts){
			return;
		}
		AudioDirector.current.PlayBoom();
		// Runs only while fewer artifacts than GetMaxArtifacts have been found; adventure 0 at
		// entry 2 always goes to the cinema, and otherwise a pending artifact cinema comes before
		// the artifact scene.
		if(OverWorldDataLoader.camp.adventure.artifactCounter < OverWorldDataLoader.camp.adventure.GetMaxArtifacts()){
			GodController.battleType = GodController.BattleType.Quest;
			if(OverWorldDataLoader.camp.adventure.adventureNum == 0 && OverWorldDataLoader.camp.adventure.campaignPointer == 2){
				OverWorldDataLoader.camp.adventure.CheckForCinema();
				UnityEngine.SceneManagement.SceneManager.LoadScene("CampaignCinema");
			}else if(OverWorldDataLoader.camp.adventure.CheckForCinemaArtifact()){
				UnityEngine.SceneManagement.SceneManager.LoadScene("CampaignCinema");
			}else{
				UnityEngine.SceneManagement.SceneManager.LoadScene("CampaignArtifact");
			}
		}
	}
	
	/// <summary>
	/// Swaps the main UI for the village menu; Update checks isVillage to route taps there.
	/// </summary>
	public void RecruitTroops(){
		AudioDirector.current.PlayBoom();
		uiroot.SetActive(false);
		isVillage = true;
		villageMenu.transform.localPosition = Vector3.zero;
		villageMenu.gameObject.SetActive(true);
		villageMenu.UpdateVars();
	}
	
	/// <summary>
	/// Hides the main UI behind the abandon confirmation; HideAbandonButton undoes both steps.
	/// </summary>
	public void ShowAbandonButton(){
		AudioDirector.current.PlayBoom();
		uiroot.SetActive(false);
		abandonWindow.transform.localPosition = Vector3.zero;
		abandonWindow.SetActive(true);
	}
	private void HideAbandonButton(){
		AudioDirector.current.PlayBoom();
		uiroot.SetActive(true);
		abandonWindow.SetActive(false);
		
	}
	
	public void ModifyArmy(){
		AudioDirector.current.PlayBoom();
		UnityEngine.SceneManagement.SceneManager.LoadScene("CampaignLevelArmy");
	}
	
	/// <summary>
	/// Called with false when the pause menu opens; it toggles whichever panel is current, the
	/// village block or the main UI.
	/// </summary>
	public void SwitchUI(bool val){
		if(isVillage){
			villageBlock.SetActive(val);
		}else{
			uiroot.SetActive(val);
		}
	}
	
	/// <summary>
	/// Uses the loaded holder's steps when one is set, and closes the tutorial once past the last
	/// step. Each step places the window, shows or hides the rotated arrow, and sets the text and
	/// the background colour.
	/// </summary>
	private void ShowTutorial(){
		if(altTutHolder != null){
			ShowTutorialALT();
			return;
		}
		if(tutorialCount >= tutorialSteps.Length){
			SkipTutorial();
		}else{
			tutorialWindow.transform.localPosition = tutorialSteps[tutorialCount].windowPos;
			if(tutorialSteps[tutorialCount].useArrow){
				arrow.gameObject.SetActive(true);
				arrow.transform.localPosition = tutorialSteps[tutorialCount].arrowPostion;
				Quaternion arrowQ = Quaternion.Euler(tutorialSteps[tutorialCount].arrowRotation);
				arrow.transform.localRotation = arrowQ;
			}else{
				arrow.gameObject.SetActive(false);
			}
			tutorialText.text = tutorialSteps[tutorialCount].tutorialText;
			tutorialBackground.color = tutorialSteps[tutorialCount].backgroundTrans;
		}
	}
	/// <summary>
	/// Switches later tutorial display to the steps in thc, starting from the first.
	/// </summary>
	public void loadTutorialALT(TutorialHolderCampaign thc){
		altTutHolder = thc;
		tutorialCount = 0;
	}
	private void ShowTutorialALT(){
		if(tutorialCount >= altTutHolder.tutorialSteps.Length){
			SkipTutorial();
		}else{
			tutorialWindow.transform.localPosition = altTutHolder.tutorialSteps[tutorialCount].windowPos;
			if(altTutHolder.tutorialSteps[tutorialCount].useArrow){
				arrow.gameObject.SetActive(true);
				arrow.transform.localPosition = altTutHolder.tutorialSteps[tutorialCount].arrowPostion;
				Quaternion arrowQ = Quaternion.Euler(altTutHolder.tutorialSteps[tutorialCount].arrowRotation);
				arrow.transform.localRotation = arrowQ;
			}else{
				arrow.gameObject.SetActive(false);
			}
			tutorialText.text = altTutHolder.tutorialSteps[tutorialCount].tutorialText;
			tutorialBackground.color = altTutHolder.tutorialSteps[tutorialCount].backgroundTrans;
		}
	}
	
	/// <summary>
	/// Advances before drawing, so the next step is shown; past the end the tutorial closes.
	/// </summary>
	public void TutorialNext(){
		AudioDirector.current.PlayTap();
		tutorialCount++;
		ShowTutorial();
	}
	
	/// <summary>
	/// DestroyTutorial runs after 0.1 s through Invoke, which looks the method up by name.
	/// </summary>
	public void SkipTutorial(){
		AudioDirector.current.PlayTap();
		Invoke("DestroyTutorial",0.1f);
	}
	
	/// <summary>
	/// Hides only the window and the click shield; altTutHolder stays set, so the help button
	/// replays those steps.
	/// </summary>
	public void DestroyTutorial(){
		clickShield.SetActive(false);
		tutorialWindow.gameObject.SetActive(false);
	}
	
	public void HandleDebugButton(){
			Debug.Log("DEBUG MENU");
			debugMenu.SetActive(true);
	}
	
	public void HandleFeedback(){
		AudioDirector.current.PlayTap();
		PlayerPrefs.SetString("CAMPAIGN"+OverWorldDataLoader.camp.saveNum.ToString(), OverWorldDataLoader.camp.adventure.SaveGame());
		PlayerPrefs.Save();
		// After saving, sets GodController.currentStep to a summary of difficulty, turn, adventure
		// and army, then destroys the persistent loader before loading Feedback.
		GodController.currentStep = "CAMPAIGN Mode Dif: "+OverWorldDataLoader.camp.adventure.difficulty.ToString()+", Level: "+OverWorldDataLoader.camp.adventure.turnNum.ToString()+", Adventure: "+OverWorldDataLoader.camp.adventure.adventureNum.ToString()+", Army: "+ OverWorldDataLoader.camp.adventure.armyName;
		Destroy(OverWorldDataLoader.camp.gameObject);
		UnityEngine.SceneManagement.SceneManager.LoadScene("Feedback");
	}
	
	/// <summary>
	/// The counter rises before use, so the first call shows gold collected, the second casualties
	/// and the third time left, repeating every 15 s.
	/// </summary>
	private void SwitchStatTexts(){
		textSwitchCounter++;
		if(textSwitchCounter % 3 == 0){
			campaignTimeLeftText.text = OverWorldDataLoader.camp.adventure.GetCampaignTimeFormat();
		}else if(textSwitchCounter % 3 == 1){
			campaignTimeLeftText.text = "Gold Collected: " + OverWorldDataLoader.camp.adventure.totalGoldCollected.ToString()+"g";
		}else {
			campaignTimeLeftText.text = "Total Casualties: "+OverWorldDataLoader.camp.adventure.totalCasualties.ToString();
		}
	}
	
	/// <summary>
	/// Shows the window and the click shield before drawing step 0.
	/// </summary>
	private void StartTheTutorial(){
		tutorialCount = 0;
		tutorialWindow.gameObject.SetActive(true);
		clickShield.SetActive(true);
		ShowTutorial();
	}
	
	/// <summary>
	/// Picks the tutorial the current campaign entry asks for. A pending TutCampFail unlock
	/// overrides it and is cleared, so it shows once. A non-empty name loads that prefab from
	/// Resources and uses its holder's steps.
	/// </summary>
	private void ShowCampTutorial(){
		//CHECK FOR TRIGGEREED TUTS
		string tutName = OverWorldDataLoader.camp.adventure.campaign[OverWorldDataLoader.camp.adventure.campaignPointer].ShowTut();
		if (GodController.unlockWHICH == "TutCampFail"){
			GodController.unlockWHICH = string.Empty;
			tutName = "TutCampFail";
		}
		if(tutName != string.Empty){
			GameObject prefab = Instantiate(Resources.Load("data/campaign/tuts/"+tutName), Vector3.zero, Quaternion.identity) as GameObject;
			altTutHolder = prefab.GetComponent<TutorialHolderCampaign>();			
			StartTheTutorial();
		}
	}
	
	private void Test(){
		GodController.InitCampaignMode();
	}
}

[System.Serializable]
public class TutorialStepsCampaign{
	public string tutorialText;
	public Vector3 windowPos;
	public bool useArrow;
	public Vector3 arrowPostion;
	public Vector3 arrowRotation;
	public Color backgroundTrans;
	public bool clickNextArmy;
	public string flipChannel = string.Empty;
}
