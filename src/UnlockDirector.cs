/*
 * Shows a tap-through series of unlock and reward pages picked by the string in
 * GodController.unlockWHICH. Start and each NextButton tap call ProcessUnlocks, which treats
 * tempcounter as the page number. A page sets the three texts through LaunchUnlock, switches
 * button holders and containers, and may grant troops or gold. The tap after a series' last page
 * clears unlockWHICH and loads another scene, and an unknown or empty unlockWHICH goes straight to
 * StartGame. A ViewTutorial tap starts a tutorial level for two of the series.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class UnlockDirector : MonoBehaviour {
	
	public TextMeshPro newUnlockTitleText;
	public GameObject unlockFX;
	public TextMeshPro unlockText;
	public TextMeshPro unlockDescriptionText;
	public GameObject freeChestsContainer;
	public GameObject freeContractsContainer;
	public GameObject[] buttonsHolders;
	/// <summary>
	/// ShowArmyHolder shows the entry at one index; 99 hides them all provided the array has fewer
	/// than 100 entries.
	/// </summary>
	public GameObject[] armiesHolder;
	NRinput NRi;
	
	/// <summary>
	/// Only HandleButton increments this and nothing resets it, so each scene load walks one series
	/// from page 0.
	/// </summary>
	private int tempcounter = 0;
	// Use this for initialization
	void Start () {
		
		
		// The chest container starts hidden, and only chest pages turn it on.
		freeChestsContainer.SetActive(false);
		
		NRi = new NRinput();
		ProcessUnlocks();
		// Called after page 0 is built, so no army entry shows at first; PREMIUMBUY reveals them
		// on later pages.
		ShowArmyHolder(99);
	}
	
	/// <summary>
	/// Rebuilds the page for the current tempcounter. Calling it again without changing tempcounter
	/// would redo the page, and in the troop and mining series it would grant the reward again.
	/// </summary>
	void ProcessUnlocks ()
	{
		unlockFX.SetActive(false);
		
		if (GodController.unlockWHICH == "TUT1")
		{
			SetButtons(0);
			// Pages 0 to 4, with page 3 showing the chest container and page 4 swapping it for the
			// contract container. At tempcounter 5, reached after five taps, EndUnlocks(false)
			// loads StartGame.
			if (tempcounter == 0){
				LaunchUnlock ("NEW UNLOCK", "Campaign Mode", "Conquer the world of Artyficia and unlock more features like <color=#ccffff>traps and skill slots!",true);
			}
			else if (tempcounter == 1) {
				LaunchUnlock("NEW UNLOCK", "Arcade Mode", "Battle 40 levels of increasing difficulty to prove your mettle!",true);
			}
			else if (tempcounter == 2){
				LaunchUnlock ("NEW UNLOCK", "2-Player Mode", "Challenge a friend to a duel on the same device!",true);
			}		
			else if (tempcounter == 3) {
				freeChestsContainer.SetActive(true);
				LaunchUnlock ("CLAIM YOUR FREE CHESTS!", string.Empty, "Tap the chests above to claim your prize! You can spend these resources in <color=#00ffff>Tower Upgrades on the Main Menu</color> to level up and unlock new skills!",true);
			}
			else if (tempcounter ==4) {
				freeChestsContainer.SetActive(false);
				freeContractsContainer.SetActive(true);
				
				LaunchUnlock("CLAIM YOUR FREE CONTRACTS!", string.Empty, "Contracts allow you to hire help before a battle for extra battlefield bonuses such as ballista and catapult support! Look for the <color=yellow>Use Contracts</color> button before you begin the battle to activate them.",true);
			}
			else {
				freeChestsContainer.SetActive(false);
				EndUnlocks(false);
			}
		}
		else if (GodController.unlockWHICH == "CAMPHARD")
		{
			SetButtons(0);
			// One page; the next tap calls EndUnlocks(true), which loads FreeChests instead of
			// StartGame.
			if(tempcounter == 0){
			LaunchUnlock ("NEW UNLOCK", "Campaign HARD MODE", "You have unlocked the HARD MODE Campaigns! Good luck!",true);
			}
			else {
				EndUnlocks(true);
			}
		}
		else if (GodController.unlockWHICH == "ARCHARD")
		{
			SetButtons(0);
			if(tempcounter == 0){
			LaunchUnlock ("NEW UNLOCK", "Arcade HARD MODE", "You have unlocked Arcade HARD MODE! Good luck!",true);
			}
			else {
				EndUnlocks(true);
			}
		}
		else if (GodController.unlockWHICH == "CAMPTUTDONE"){
			
			SetButtons(0);
			// Four pages; page 3 switches to holder 1 as TRAPUNLOCKED does, and these are the two
			// series HandleTutorialButton acts on.
			switch (tempcounter)
			{	
			case 0:
				LaunchUnlock("Prologue Campaign", "COMPLETE!", "Congrats on completing the first campaign! More dangers await in future campaigns... each with unique bosses to defeat!", true);
				break;
			case 1:
				freeChestsContainer.SetActive(true);
				LaunchUnlock ("CLAIM YOUR FREE CHESTS!", string.Empty, "Tap the chests above to claim your prize! You can spend these resources in <color=#00ffff>Tower Upgrades on the Main Menu</color> to level up and unlock new skills!",true);
				break;
			case 2:
				freeChestsContainer.SetActive(false);
				freeContractsContainer.SetActive(true);
				LaunchUnlock("CLAIM YOUR FREE CONTRACTS!", string.Empty, "Contracts allow you to hire help before a battle for extra battlefield bonuses such as ballista and catapult support! Look for the <color=yellow>Use Contracts</color> button before you begin the battle to activate them.", true);
				break;
			case 3:
				freeContractsContainer.SetActive(false);
				SetButtons(1);
			LaunchUnlock("NEW UNLOCK", "3-Skill Columns", "You have unlocked the use of 3-skill columns in all Game Modes! 3-Skill Columns are timed spell abilities you can reuse each battle. ", true);
				break;
			default:
				EndUnlocks(false);
				break;
			}		

			
		}
		else if (GodController.unlockWHICH == "CAMPTUTNOREWARD"){
			// No SetButtons call here, so the holders keep the state the scene starts with.
			switch (tempcounter)
			{	
			case 0:
				LaunchUnlock("Prologue Campaign", "COMPLETE!", "Congrats on completing the first campaign! More dangers await in future campaigns... each with unique bosses to defeat!", true);
				break;
			default:
				EndUnlocks(false);
				break;
			}		
			
		}
		else if (GodController.unlockWHICH == "TROOP60"){
			
			SetButtons(0);
			if (tempcounter == 0) {
				// The reserves grow as soon as page 0 is built, before any tap; the next tap loads
				// CampaignPreBattle.
				OverWorldDataLoader.camp.adventure.army.reserves += 60;
				
			LaunchUnlock("CONTRACT DONE!", 
			    			"60 TROOPS", 
			    			"The Shadowlute Agency has conscripted 60 new troops for you! They are waiting for you in your Reserves.",true);
			}
			else {
				AudioDirector.current.PlayBoom();
				// Clearing unlockWHICH first means a later load of this scene, with nothing new
				// set, falls through to StartGame.
				GodController.unlockWHICH = string.Empty;
				SceneManager.LoadScene("CampaignPreBattle");
			}
		}
		else if (GodController.unlockWHICH == "TROOP200"){
			
			SetButtons(0);
			if (tempcounter == 0) {
				OverWorldDataLoader.camp.adventure.army.reserves += 200;
				
				LaunchUnlock("CONTRACT DONE!", 
				             "200 TROOPS", 
				             "The Shadowlute Agency has conscripted 200 new troops for you! They are waiting for you in your Reserves.",true);
			}
			else {
				AudioDirector.current.PlayBoom();
				GodController.unlockWHICH = string.Empty;
				SceneManager.LoadScene("CampaignPreBattle");
			}
		}
		else if (GodController.unlockWHICH == "MINING1X"){
			
			SetButtons(0);
			if (tempcounter == 0) {
				// Integer Random.Range excludes its upper bound, so the profit is 1100 to 1399
				// gold.
				int gold = Random.Range(1100, 1400);
				OverWorldDataLoader.camp.adventure.gold += gold;
				OverWorldDataLoader.camp.adventure.IncreaseMiningLevel(1);
				
				LaunchUnlock("CONTRACT DONE!", 
				    			"MINING COMPLETE!", 
				    			"Gemshaker Heavy Industries has completed their Vault Mining Contract and your profits are " + gold + " gold!",true);
			}
			else {
				AudioDirector.current.PlayBoom();
				GodController.unlockWHICH = string.Empty;
				SceneManager.LoadScene("CampaignPreBattle");
			}
		}

		else if (GodController.unlockWHICH == "MINING2X"){
			
			SetButtons(0);
			if (tempcounter == 0) {
				// The draw is 1100 to 1499 before doubling, so the profit is an even amount from
				// 2200 to 2998.
				int gold = Random.Range(1100, 1500) *2;
				OverWorldDataLoader.camp.adventure.gold += gold;
				OverWorldDataLoader.camp.adventure.IncreaseMiningLevel(1);
				
				LaunchUnlock("CONTRACT DONE!", 
				    			"MINING COMPLETE!", 
				    			"Gemshaker Heavy Industries has completed their Deep Vault Mining Operations and your profits are " + gold + " gold!",true);
			}
			else {
				AudioDirector.current.PlayBoom();
				GodController.unlockWHICH = string.Empty;
				SceneManager.LoadScene("CampaignPreBattle");
			}
		}
		else if (GodController.unlockWHICH == "TOWERCONTRACT"){
			
			SetButtons(0);
			if (tempcounter == 0) {
				// One page, and the next tap loads MyUpgrades; BUYCONTRACT2 below follows the same
				// pattern.
				freeContractsContainer.SetActive(true);
				LaunchUnlock("TOWER CONTRACTS EARNED!", string.Empty, 
				             "Contracts allow you to hire help before a battle for extra battlefield bonuses such as ballista and catapult support! Look for the <color=yellow>Use Contracts</color> button before you begin the battle to activate them.",true);
			}
			else {
				AudioDirector.current.PlayBoom();
				GodController.unlockWHICH = string.Empty;
				SceneManager.LoadScene("MyUpgrades");
			}
		}
		else if (GodController.unlockWHICH == "TRAPUNLOCKED"){
			
			// Holder 1 again; HandleTutorialButton sends this series to tutorial level 8.
			SetButtons(1);
			if (tempcounter == 0) {
				LaunchUnlock("NEW UNLOCK", "Traps!", 
				    			"You have unlocked the ability to purchase Traps in Arcade and Campaign Modes! Tap the tutorial below to learn how to use them.",true);
			}
			else {
				AudioDirector.current.PlayBoom();
				GodController.unlockWHICH = string.Empty;
				SceneManager.LoadScene("MyUpgrades");
			}
		}
		else if (GodController.unlockWHICH == "PREMIUMBUY"){
			SetButtons(0);
			// Pages 1 to 3 show army entries 0 to 2 in turn, page 4 hides them with 99, and the
			// tap after page 4 loads Storefront.
			if (tempcounter == 0) {
				AudioDirector.current.PlayBoom();
				LaunchUnlock("YOU HAVE PURCHASED", "PREMIUM!", "You have removed all ads forever and will receive free chests every few minutes!",true);	
			}
			else if (tempcounter == 1) {
				AudioDirector.current.PlayBoom();
				LaunchUnlock("ARMY UNLOCKED", "Dwarves", string.Empty,true);	
				ShowArmyHolder(0);
			}
			else if (tempcounter == 2) {
				AudioDirector.current.PlayBoom();
				LaunchUnlock("ARMY UNLOCKED", "Slimes", string.Empty, true);	
				ShowArmyHolder(1);
			}
			else if (tempcounter == 3) {
				AudioDirector.current.PlayBoom();
				LaunchUnlock("BONUS SKINS", "Undead", string.Empty, true);	
				ShowArmyHolder(2);
			}
			else if (tempcounter == 4) {
				AudioDirector.current.PlayBoom();
				ShowArmyHolder(99);
				
				LaunchUnlock("UNLOCKED", "NEW CAMPAIGNS", "You have unlocked the Campaigns and Bosses for the Dwarf, Slime and Alliance!", true);	
			}
			else {
				AudioDirector.current.PlayBoom();
				GodController.unlockWHICH = string.Empty;
				SceneManager.LoadScene("Storefront");
			}
		}
		else if (GodController.unlockWHICH == "EVERYTHINGUNLOCK"){
			SetButtons(0);
			// One page, then the next tap loads Storefront.
			if (tempcounter == 0) {
				AudioDirector.current.PlayBoom();
				LaunchUnlock("YOU HAVE PURCHASED", "Everything Unlocked!!", "All Tower Levels are now unlocked, as well as unlimited tokens to unlock skills! Any future Tower Levels or Skills will be automatically unlocked.",true);	
			}
			
			else {
				AudioDirector.current.PlayBoom();
				GodController.unlockWHICH = string.Empty;
				SceneManager.LoadScene("Storefront");
			}
		}
		
		else if (GodController.unlockWHICH == "BUYCONTRACT2"){
			
			SetButtons(0);
			if (tempcounter == 0) {
				freeContractsContainer.SetActive(true);
				LaunchUnlock("CONTRACTS PURCHASED!", string.Empty, 
				             "Contracts allow you to hire help before a battle for extra battlefield bonuses such as ballista and catapult support! Look for the <color=yellow>Use Contracts</color> button before you begin the battle to activate them.",true);
			}
			else {
				AudioDirector.current.PlayBoom();
				GodController.unlockWHICH = string.Empty;
				SceneManager.LoadScene("MyUpgrades");
			}
		}
		
		else {
			// Any other value, empty included, leaves at once without building a page.
			SceneManager.LoadScene("StartGame");
		}
	}
	
	/// <summary>
	/// Each call plays both sounds; an empty text or description blanks that field instead of
	/// keeping the previous page's value.
	/// </summary>
	void LaunchUnlock (string title, string text, string description, bool gofx) {
		
		AudioDirector.current.PlayBoom();
		AudioDirector.current.PlayEnchant();
		
		if (gofx) {
			unlockFX.SetActive(true);
		}
		newUnlockTitleText.text = title;
		unlockText.text = text;
		unlockDescriptionText.text = description;
	}
	
	// Update is called once per frame
	void Update () {
		// Casts a ray from the main camera through the touch point and reacts only to a collider
		// tagged Button_Restart, choosing the action by its object name.
		if(NRi.NRGetTouchDown()) {
			
			
			Ray ray = Camera.main.ScreenPointToRay (NRi.GetTouchLocation());
			
			//raycast
			RaycastHit hit;
			
			if (Physics.Raycast(ray, out hit))
			{
				if (hit.collider.tag == "Button_Restart") {
					if (hit.collider.name == "NextButton") {
						HandleButton();
					}
					else if (hit.collider.name == "ViewTutorial") {
						HandleTutorialButton();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Only the holder at index which is active; an index outside the array turns them all off.
	/// </summary>
	void SetButtons(int which) {
		for (int i =0; i < buttonsHolders.Length; i++) {
			if (which == i ) {
				buttonsHolders[i].SetActive(true);
			}
			else {
				buttonsHolders[i].SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Incrementing before ProcessUnlocks moves to the next page or, past the last one, out of the
	/// scene.
	/// </summary>
	void HandleButton ()
	{
		tempcounter ++;
		ProcessUnlocks();
	}
	
	/// <summary>
	/// Only CAMPTUTDONE (level 10) and TRAPUNLOCKED (level 8) start a tutorial, leaving unlockWHICH
	/// set; any other series just plays the sound.
	/// </summary>
	void HandleTutorialButton () {
		
		AudioDirector.current.PlayBoom();
		if (GodController.unlockWHICH == "CAMPTUTDONE") {
			
			GodController.InitTutorialMode();
			GodController.level = 10;
			GodController.LoadLevel("Tutorial");
		}
		else if (GodController.unlockWHICH == "TRAPUNLOCKED") {
			
			GodController.InitTutorialMode();
			GodController.level = 8;
			GodController.LoadLevel("Tutorial");
		}
	}
	
	/// <summary>
	/// nextLevel is forced to StartGame unless it already holds HighScores; getchests chooses
	/// FreeChests over StartGame as the scene loaded now.
	/// </summary>
	void EndUnlocks(bool getchests)
	{
		AudioDirector.current.PlayBoom();
		GodController.unlockWHICH = string.Empty;
		if (GodController.nextLevel != "HighScores") {
			GodController.nextLevel = "StartGame";
		}
		if (getchests) {
			SceneManager.LoadScene("FreeChests");
		}
		else {
			SceneManager.LoadScene("StartGame");
		}
	}
	
	void ShowArmyHolder(int which) {
		
		for (int i =0; i < armiesHolder.Length; i++) {
			if (i == which) {
				armiesHolder[i].SetActive(true);
			}
			else {
				armiesHolder[i].SetActive(false);
			}
		}
	}
	
	void Test ()
	{
		GodController.unlockWHICH = "PREMIUMBUY";
	}
}
