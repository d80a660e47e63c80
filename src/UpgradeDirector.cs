/*
 * Drives the tower-upgrade menu. ShowScreen keeps one entry of screens active, and whichTower
 * records the open menu, serving as the tower index for the four upgrade buttons and, when not -1,
 * telling Back to return to screen 0 instead of leaving the scene. HandleUpgrade buys a node
 * through the selected TowerTree, copies its value into GodController statics and PlayerPrefs and
 * raises tower levels. PerformUpgradeCheck then compares total levels with milestones, opening a
 * timed window whose closing reruns the check, or loading the Unlocks scene with
 * GodController.unlockWHICH set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UpgradeDirector : MonoBehaviour {
	/// <summary>
	/// Indexed 0 goblin, 1 arcane, 2 campaign, matching the branches of HandleUpgrade.
	/// </summary>
	public TowerTree[] towers;
	public GameObject[] screens;
	public ResourceConversionSystem rcs;
	public ResourceView myResourceView;

	public GameObject skillBoxes;

	public SpendTokens spendtokens;
	public SkillIndexer skillIndex;
	public SkillChoice[] skillPortraits;
	/// <summary>
	/// Zero-based page shown in the skill grid; maxPage is the page count set by ShowPage and used
	/// by the wrap in PageLeft and PageRight.
	/// </summary>
	private int page=0;
	private int maxPage=0;
	public int pageLength=20;

	public UILabel headerLabel;
	public UILabel descLabel;
	public UILabel tokenLabel;
	public UILabel pageCountText;
	private string headerText="[FFFF00]Select Your Tower Upgrades:[-]";

	public ViewSkillDialog skillDescription;

	public int totallevels=0;

	// upgrades
	private int whichTower=-1;
	public GameObject upgradeWindow;
	public UILabel upgradeText;
	public UILabel upgradeTextDescription;
	public AudioClip newSkinSound;

	public UILabel goblinLabel;
	public UILabel campaignLabel;
	public UILabel arcaneLabel;
	public Animator toweranim;
	public Animator goblinanim;
	public Animator campaignanim;
	public Animator arcaneanim;

	public AudioClip upgradeSound;
	public GameObject towerUpgradeEffect;

	public GameObject[] unlockSkinContainer;
	public GameObject unlockAllContainer;

	public GameObject tutorialHolder;

	public GameObject[] buySkillContracts;	// 0 = first, 1 = second

	void Awake(){
	}

	/// <summary>
	/// Order matters: portraits are filled and cleared and screen 0 is built before
	/// PerformUpgradeCheck, which may open a window over it or leave the scene.
	/// </summary>
	void Start(){
		if(MedalSystem.current!=null){
			MedalSystem.current.AnalyticsReportScreen("Tower Upgrades");
		}

		// first unlock (tutorial)
		if(GodController.GAMEUNLOCK.gameUnlocks[13]>0){
			// With game unlock 13 set, tokens are forced to 9999 every time this screen starts.
			GodController.skillTokens=9999;
		}

		// Fills a portrait for every skill, so skillPortraits must be at least as long as
		// allSkills; the next call blanks their images again.
		LoadAllSkillCategories();

		ClearSkillPortraits();
		
		skillBoxes.SetActive(false);
		
		ShowHeader();

		descLabel.text="Click on a structure to upgrade your game experience! "+GodController.towerlevels+" total levels unlocked.";

		ShowScreen(0);

		ShowResources();

		ShowTowerLevels();

		PerformUpgradeCheck();		// in case we were on the Tower screen

		// tutorial
		if(GodController.unlockWHICH=="MAINTUT"){
			tutorialHolder.SetActive(true);
		}
	}

	void OnEnable(){
		SetText();
	}

	void ShowTowerLevels(){

		// The caps 37, 40 and 40 add up to the 117 that the medal check below and the last
		// PerformUpgradeCheck milestone test for.
		goblinLabel.text="[FFFF00]Goblin\nTower[-]\n["+GodController.towergoblin+"/37]";
		arcaneLabel.text="[FFFF00]Arcane\nTower[-]\n["+GodController.towerarcane+"/40]";
		campaignLabel.text="[FFFF00]Campaign\nTower[-]\n["+GodController.towercampaign+"/40]";

		goblinanim.SetInteger("phase",GodController.towergoblin);
		arcaneanim.SetInteger("phase",GodController.towerarcane);
		campaignanim.SetInteger("phase",GodController.towercampaign);

		// medal check for completed tower upgrades
		totallevels=GodController.towergoblin+GodController.towerarcane+GodController.towercampaign;
		// The medal is reported once, guarded by the AtowersBuilt flag.
		if(totallevels==117){
			if(!MedalSystem.current.AtowersBuilt){
				MedalSystem.current.ProcessTowersBuilt(true);
			}
		}
	}

	void LaunchUpgradeWindow(string txt, string extra, float timercount, int which){
		// Cancelling first keeps a timer left by an earlier window from closing this one early.
		CancelInvoke("KillUpgradeWindow");
		upgradeWindow.SetActive(true);
		upgradeText.text=txt;
		upgradeTextDescription.text=extra;
		unlockSkinContainer[0].SetActive(true);
		// Container 0 is shown together with the one chosen by which; KillUpgradeWindow hides
		// every container.
		unlockSkinContainer[which].SetActive(true);
		if(upgradeSound){
			AudioDirector.current.PlaySound(newSkinSound);
		}
		// The window closes itself after timercount seconds unless closed sooner by a call to
		// KillUpgradeWindow.
		Invoke ("KillUpgradeWindow",timercount);
	}

	public void KillUpgradeWindow(){
		for(int i=0; i<unlockSkinContainer.Length; i++){
			unlockSkinContainer[i].SetActive(false);
		}
		CancelInvoke("KillUpgradeWindow");
		upgradeWindow.SetActive(false);
		// Example: reaching 25 levels with unlocks 1 and 2 both unset first shows the Goblin Army
		// window; closing it reruns the check, which then finds the level-20 skin.
		PerformUpgradeCheck();	// do again in case of a multi-unlock
	}

	void SetText(){
		descLabel.text="Click on a structure to upgrade your game experience! "+GodController.towerlevels+" total levels unlocked.";
	}

	void ShowSkills(){
		AudioDirector.current.PlayTap();
		ClearSkillPortraits();
		// The argument is not read; the slots come from the current page.
		ShowSkillCategory(99);
		ShowPage(page);
	}

	void ShowPage(int cat){
		// Ceiling division: 19 skills at 20 per page gives (19+19)/20 = 1 page, 21 skills give 2.
		maxPage=(skillIndex.GetCount(cat)+(pageLength-1))/pageLength;
		pageCountText.text="Page ["+(page+1)+" / "+maxPage+"]";
	}

	void ShowSkillCategory(int cat){
		int end=skillIndex.allSkills.Length;
		// end is clamped to the skill count, so the last page stops at the final skill.
		if((pageLength*page)+pageLength<skillIndex.allSkills.Length){
			end=(pageLength*page)+pageLength;
		}

		int pos=0;	// position of the slot

		// fill in label
		for(int i=pageLength*page; i<end; i++){
			skillPortraits[i].Fill(skillIndex.allSkills[i], 99, "none");
			pos++;
		}

		// get rid of blanks
		for(int i=pos+(pageLength*page); i<(pageLength*(page+1)); i++){
			skillPortraits[i].LoadBlank();
		}
	}

	void LoadAllSkillCategories(){
		for(int i=0; i<skillIndex.allSkills.Length; i++){
			skillPortraits[i].Fill(skillIndex.allSkills[i], 99, "none");
		}
	}

	void ClearSkillPortraits(){
		for(int i=0; i<skillPortraits.Length; i++){
			skillPortraits[i].skillport.ShowImage(null);
		}
	}

	public void ShowResources(){
		myResourceView.UpdateResources(GodController.upgradeResource);
	}

	public void ShowHeader(){
		headerLabel.text=headerText;
		SetText();
	}

	void ShowScreen(int num){
		// The skill grid is hidden on every switch; only screen 6 turns it back on.
		skillBoxes.SetActive(false);
		for(int i=0; i<screens.Length; i++){
			if(i==num){
				screens[i].SetActive(true);
			}else{
				screens[i].SetActive(false);
			}
		}

		if(num==0/* first screen, denote tokens*/){
			// The contract entry at index 1 appears once every skill is unlocked, index 0
			// otherwise.
			if(GodController.CountSkillUnlocks()>=GetSkillCount()){
				ShowBuySkillContracts(1);
			}else{
				ShowBuySkillContracts(0);
			}
			tokenLabel.text="[FFFF00]"+GodController.skillTokens+" Tokens Available[-]";
		}else if(num==4){	// buy skills
			// The unlock-all option appears only with game unlock 13 set and some skill still
			// locked.
			if(GodController.GAMEUNLOCK.gameUnlocks[13]>0 && GodController.CountSkillUnlocks()<GetSkillCount()){
				unlockAllContainer.SetActive(true);
			}
		}else if(num==6){	// view skills			// was 5 now 6
			// Clamped so the header never reports more unlocks than skills exist.
			int ul=GodController.CountSkillUnlocks();
			if(ul>GetSkillCount()){
				ul=GetSkillCount();
			}
			headerLabel.text="[FFFF00]Unlocked "+ul+" of "+GetSkillCount()+"[-]";
			skillBoxes.SetActive(true);
			ShowSkills();
			skillDescription.KillDialog();
		}
	}

	public int GetSkillCount(){
		return skillIndex.allSkills.Length;
	}

	public void HandleContractBuy(){
		// Needs 12 bossbeam; with fewer, only a tap sound plays and nothing changes.
		if(GodController.upgradeResource.bossbeam<12){
			AudioDirector.current.PlayTap();
		}else{
			GodController.upgradeResource.IncrementResource(4,-12,0);	// bossbeam goes down by 12
			AudioDirector.current.PlayBoom();
			GodController.unlockWHICH="BUYCONTRACT2";		// signal that we are buying it for goblins
			SceneManager.LoadScene ("Unlocks");
		}
	}

	public void HandleLeftTower(){
		AudioDirector.current.PlayTap();
		// The three tower buttons set whichTower 0, 1 and 2, which select the towers entry and
		// screens 1, 2 and 3.
		whichTower=0;
		ShowScreen(1);
		towers[0].ShowUnlocks();
		toweranim.SetInteger("position",1);	// this turns off all the other towers
	}
	
	public void HandleCenterTower(){
		AudioDirector.current.PlayTap();
		whichTower=1;
		ShowScreen(2);
		towers[1].ShowUnlocks();
		toweranim.SetInteger("position",3);
	}
	
	public void HandleRightTower(){
		AudioDirector.current.PlayTap();
		whichTower=2;
		ShowScreen(3);
		towers[2].ShowUnlocks();
		toweranim.SetInteger("position",2);
	}

	public void HandleViewSkills(){
		AudioDirector.current.PlayTap();
		// Any non-negative whichTower makes Back return to screen 0; here whichTower-1 also picks
		// screen 6.
		whichTower=7;	// was 6 now 7
		ShowScreen(whichTower-1);
		toweranim.SetBool("viewing", false);
	}
	
	public void HandleBuySkills(){
		AudioDirector.current.PlayTap();
		whichTower=5;
		ShowScreen(whichTower-1);
		toweranim.SetBool("viewing", false);
	}
	
	public void HandleWall(){		// not used
		whichTower=3;
	}
	
	public void HandleConversion(){
		AudioDirector.current.PlayBoom();
		whichTower=4;
		ShowScreen(5);	// was 4 now 5
		rcs.ShowResources ();
		toweranim.SetBool("viewing", false);
	}

	public void HandleTutorialButton(){
		AudioDirector.current.PlayBoom();
		tutorialHolder.SetActive(true);
	}
	
	public void HandleBackButton(){
		rcs.KillDisplay();
		AudioDirector.current.PlayBoom();
		toweranim.SetInteger("position",1);
		toweranim.SetBool("viewing", true);	// 'viewing' will return the tower to normal state
		ShowHeader();
		
		// A value of -1 means screen 0 is already shown, so Back leaves for the StartGame scene.
		if(whichTower>=0){
			whichTower=-1;
			ShowScreen(0);
		}else{
			SceneManager.LoadScene ("StartGame");
		}
	}

	void IncreaseTower(int num, int cat){
		// Values are only set in PlayerPrefs here; HandleUpgrade calls PlayerPrefs.Save
		// afterwards.
		GodController.towerlevels+=num;
		PlayerPrefs.SetInt("TOWERLEVELS",GodController.towerlevels);

		// cat 1 is goblin, 2 campaign, 3 arcane; HandleUpgrade passes 3 for tower 1 and 2 for
		// tower 2.
		if(cat==1){
			GodController.towergoblin+=num;
			PlayerPrefs.SetInt("TOWERGOBLIN",GodController.towergoblin);
		}else if(cat==2){
			GodController.towercampaign+=num;
			PlayerPrefs.SetInt("TOWERCAMPAIGN",GodController.towercampaign);
		}else if(cat==3){
			GodController.towerarcane+=num;
			PlayerPrefs.SetInt("TOWERARCANE",GodController.towerarcane);
		}

		SetText();
	}

	// this is the actual upgrade routine
	void HandleUpgrade(int tower, int node){
		// Three outcomes: node maxed, purchase made, or BuyUnlock refused with the resources
		// message; only a purchase changes saved state.
		bool buyTrap=false;
		if(!towers[tower].CheckAvailUpgrade(node)){
			headerLabel.text="[FF0000]Upgrades maxed![-]";
			CancelInvoke("ShowHeader");
			Invoke ("ShowHeader",2);
		}else if(towers[tower].BuyUnlock(node)){
			myResourceView.UpdateResources(GodController.upgradeResource);

			// update tower level
			if(tower==0){	// goblin
				if(node==0){	// traps
					// The analytics event records the value before it is overwritten on the next
					// line.
					MedalSystem.current.AnalyticsLogEvent("Tower Upgrade", "Goblin Tower", "Free Traps Num", GodController.freeTrapsNum);
					GodController.freeTrapsNum=towers[tower].GetValue(0);
					IncreaseTower(1,1);
					PlayerPrefs.SetInt("UPGRADEfreetrapsnum",GodController.freeTrapsNum);
					// SpendTokens is called with -1 on each successful node, matching the "1 Skill
					// Token Earned" header shown afterwards.
					GodController.SpendTokens(-1);

					// A value of 1 means the first free trap was just bought, which sends the
					// player to the Unlocks scene below.
					if(GodController.freeTrapsNum==1){
						buyTrap=true;
					}
				}else if(node==1){	// chest speed
					MedalSystem.current.AnalyticsLogEvent("Tower Upgrade", "Goblin Tower", "Free Chest Speed", GodController.freeChestSpeed);
					GodController.freeChestSpeed=towers[tower].GetValue(node);
					IncreaseTower(1,1);
					PlayerPrefs.SetInt("UPGRADEFreeChestSpeed",GodController.freeChestSpeed);
					GodController.SpendTokens(-1);
				}else if(node==2){	// arcade gold
					MedalSystem.current.AnalyticsLogEvent("Tower Upgrade", "Goblin Tower", "Free Arcade Gold", GodController.freeArcadeGold);
					GodController.freeArcadeGold=towers[tower].GetValue(node);
					IncreaseTower(1,1);
					PlayerPrefs.SetInt("UPGRADEfreearcadegold",GodController.freeArcadeGold);
					GodController.SpendTokens(-1);
				}else if(node==3){	// campaign gold
					MedalSystem.current.AnalyticsLogEvent("Tower Upgrade", "Goblin Tower", "Free Campaign Gold", GodController.freeCampaignGold);
					GodController.freeCampaignGold=towers[tower].GetValue(node);
					IncreaseTower(1,1);
					PlayerPrefs.SetInt("UPGRADEfreecampaigngold",GodController.freeCampaignGold);
					GodController.SpendTokens(-1);
				}
			}else if(tower==1){	// arcane
				if(node==0){	// winwood
					MedalSystem.current.AnalyticsLogEvent("Tower Upgrade", "Arcane Tower", "Winwood Conversion", GodController.buyValue.winwood);
					IncreaseTower(1,3);
					// Buy and sell conversion values are set to the same tier value and both
					// saved.
					GodController.buyValue.winwood=towers[tower].GetValue(node);
					GodController.sellValue.winwood=towers[tower].GetValue(node);
					GodController.buyValue.SaveGame();
					GodController.sellValue.SaveGame();
					GodController.SpendTokens(-1);
				}
				
				if(node==1){	// trimetal
					MedalSystem.current.AnalyticsLogEvent("Tower Upgrade", "Arcane Tower", "Trimetal Conversion", GodController.buyValue.trimetal);
					IncreaseTower(1,3);
					GodController.buyValue.trimetal=towers[tower].GetValue(node);
					GodController.sellValue.trimetal=towers[tower].GetValue(node);
					GodController.buyValue.SaveGame();
					GodController.sellValue.SaveGame();
					GodController.SpendTokens(-1);
				}
				
				if(node==2){	// chronoseal
					MedalSystem.current.AnalyticsLogEvent("Tower Upgrade", "Arcane Tower", "Chronoseal Conversion", GodController.buyValue.chronoseal);
					IncreaseTower(1,3);
					GodController.buyValue.chronoseal=towers[tower].GetValue(node);
					GodController.sellValue.chronoseal=towers[tower].GetValue(node);
					GodController.buyValue.SaveGame();
					GodController.sellValue.SaveGame();
					GodController.SpendTokens(-1);
				}
				
				if(node==3){	// bossbeam
					MedalSystem.current.AnalyticsLogEvent("Tower Upgrade", "Arcane Tower", "Bossbeam Conversion", GodController.buyValue.bossbeam);
					IncreaseTower(1,3);
					GodController.buyValue.bossbeam=towers[tower].GetValue(node);
					GodController.sellValue.bossbeam=towers[tower].GetValue(node);
					GodController.buyValue.SaveGame();
					GodController.sellValue.SaveGame();
					GodController.SpendTokens(-1);
				}

			}else if(tower==2){	// campaign
				if(node==0){	// free campaign troops
					MedalSystem.current.AnalyticsLogEvent("Tower Upgrade", "Campaign Tower", "Free Camp Troops", GodController.freeCampaignTroops);
					IncreaseTower(1,2);
					GodController.freeCampaignTroops=towers[tower].GetValue(node);
					PlayerPrefs.SetInt("UPGRADEfreecampaigntroops",GodController.freeCampaignTroops);
					GodController.SpendTokens(-1);
				}else if(node==1){	// free campaign artifacts
					MedalSystem.current.AnalyticsLogEvent("Tower Upgrade", "Campaign Tower", "Free Camp Artifacts", GodController.freeStartingArtifacts);
					IncreaseTower(1,2);
					GodController.freeStartingArtifacts=towers[tower].GetValue(node);
					PlayerPrefs.SetInt("UPGRADEfreestartingartifacts",GodController.freeStartingArtifacts);
					GodController.SpendTokens(-1);
				}else if(node==2){	// free trap/skill cost
					MedalSystem.current.AnalyticsLogEvent("Tower Upgrade", "Campaign Tower", "Free Trap/Skill Cost", GodController.freeTrapSkillCost);
					IncreaseTower(1,2);
					GodController.freeTrapSkillCost=towers[tower].GetValue(node);
					PlayerPrefs.SetInt("UPGRADEfreeTrapSkillCost",GodController.freeTrapSkillCost);
					GodController.SpendTokens(-1);
				}else if(node==3){	// free campaign powerups
					MedalSystem.current.AnalyticsLogEvent("Tower Upgrade", "Campaign Tower", "Free Starting Powerups", GodController.freeStartingPowerups);
					IncreaseTower(1,2);
					GodController.freeStartingPowerups=towers[tower].GetValue(node);
					PlayerPrefs.SetInt("UPGRADEfreestartingpowerups",GodController.freeStartingPowerups);
					GodController.SpendTokens(-1);
				}
			}
			// special effect!
			Instantiate(towerUpgradeEffect, Vector3.zero, Quaternion.identity);
			AudioDirector.current.PlaySound(upgradeSound);	// play an upgrade sound

			if(buyTrap){
				// reload game and launch show trap window
				PlayerPrefs.Save ();
				// Prefs are saved first because loading the scene ends this screen;
				// PerformUpgradeCheck is not run on this path.
				GodController.unlockWHICH="TRAPUNLOCKED";
				SceneManager.LoadScene ("Unlocks");
			}else{
				PerformUpgradeCheck();	// must do BEFORE save (also after in case of tower limit upgrades)

				PlayerPrefs.Save();
				ShowTowerLevels();
				SetText();
				headerLabel.text="[00FF00]Upgrade complete! 1 Skill Token Earned![-]";
				CancelInvoke("ShowHeader");
				// A pending restore is cancelled so rapid purchases keep the newest message up for
				// the full 3 seconds.
				Invoke ("ShowHeader",3);
			}
		}else{
			headerLabel.text="[FF0000]Not enough resources![-]";
			CancelInvoke("ShowHeader");
			Invoke ("ShowHeader",2);
		}
	}

	public void HandleBuyAllSkills(){
		AudioDirector.current.PlayBoom();
		for(int i=0; i<skillIndex.allSkills.Length; i++){
			GodController.InsertSkillUnlock(skillIndex.allSkills[i].skillNum);
		}

		int max=GetSkillCount();	// max number of skills (num-1)
		// Unlocks 2 to 5 set to 999 below are the skin milestones, so PerformUpgradeCheck will not
		// show those windows later.
		GodController.GAMEUNLOCK.SetUnlock(1,999);	// turn on death wizard, end of tutorial
		GodController.GAMEUNLOCK.SaveGame();
		DoUnlock (2);
		DoUnlock (3);
		DoUnlock (4);
		DoUnlock (5);
		
		ShowTowerLevels();

		// Shows unlockSkinContainer 0 and 12 for 10 seconds.
		LaunchUpgradeWindow("ALL\nSKILLS\nUNLOCKED!!", string.Empty, 10, 12);
		toweranim.SetInteger("position",1);
		toweranim.SetBool("viewing", true);	// 'viewing' will return the tower to normal state
	}

	public void Handle1(){
		// Buttons 1 to 4 buy nodes 0 to 3 of whichever tower whichTower selects.
		HandleUpgrade(whichTower,0);
	}

	public void Handle2(){
		HandleUpgrade(whichTower,1);
	}

	public void Handle3(){
		HandleUpgrade(whichTower,2);
	}
	
	public void Handle4(){
		HandleUpgrade(whichTower,3);
	}

	public void PageLeft(){
		AudioDirector.current.PlayTap();
		page--;
		if(page<0){
			// Wraps to the last page; maxPage comes from the ShowPage call inside ShowSkills.
			page=maxPage-1;
		}
		ShowSkills ();
	}
	
	public void PageRight(){
		AudioDirector.current.PlayTap();
		page++;
		if(page>=maxPage){
			page=0;
		}
		ShowSkills ();
	}
	
	private void ViewUnit(int num){
		// Converts the page-relative button slot into an absolute portrait index; slot 2 on page 1
		// with 20 per page is portrait 22.
		num+=(pageLength*page);
		// Redraws the page before tinting the chosen portrait green.
		ShowSkills();
		skillPortraits[num].SetColor(Color.green);
		
		skillDescription.gameObject.SetActive(true);
		string sd="[FFFF00]"+skillPortraits[num].skillName+"[-]\n"+skillPortraits[num].skillDescription;
		if(skillPortraits[num].unlocked){
			sd+="\n[FF0000][Locked]";
		}
		skillDescription.SetDescription(sd);
	}
	
	public void ShowSkill1(){
		ViewUnit(0);
	}
	public void ShowSkill2(){
		ViewUnit(1);
	}
	public void ShowSkill3(){
		ViewUnit(2);
	}
	public void ShowSkill4(){
		ViewUnit(3);
	}
	public void ShowSkill5(){
		ViewUnit(4);
	}
	public void ShowSkill6(){
		ViewUnit(5);
	}
	public void ShowSkill7(){
		ViewUnit(6);
	}
	public void ShowSkill8(){
		ViewUnit(7);
	}
	public void ShowSkill9(){
		ViewUnit(8);
	}
	public void ShowSkill10(){
		ViewUnit(9);
	}
	public void ShowSkill11(){
		ViewUnit(10);
	}
	public void ShowSkill12(){
		ViewUnit(11);
	}
	public void ShowSkill13(){
		ViewUnit(12);
	}
	public void ShowSkill14(){
		ViewUnit(13);
	}
	public void ShowSkill15(){
		ViewUnit(14);
	}
	public void ShowSkill16(){
		ViewUnit(15);
	}
	public void ShowSkill17(){
		ViewUnit(16);
	}
	public void ShowSkill18(){
		ViewUnit(17);
	}
	public void ShowSkill19(){
		ViewUnit(18);
	}
	public void ShowSkill20(){		// not in use yet
		ViewUnit(19);
	}

	/// <summary>
	/// Else-if chain, so at most one milestone fires per call: the first whose level is reached and
	/// whose flag is unset; KillUpgradeWindow reruns it for the next. Levels 10 to 50 open timed
	/// windows; 60 to 110 in steps of ten, then 117, each raise game unlock 6 by one tier and load
	/// the Unlocks scene. Example: at 75 levels with tier 1 stored, the 60 test fails and the 70
	/// test stores tier 2.
	/// </summary>
	void PerformUpgradeCheck(){
		// FIRST UNLOCK
		if(GodController.towerlevels>=10 && GodController.GAMEUNLOCK.gameUnlocks[1]<1){	// goblins, campaign tutorial
			tutorialHolder.SetActive(false);
			LaunchUpgradeWindow("Goblin Army Playable!", string.Empty, 10, 1);	// shows up to 10 milestones at a time

			GodController.GAMEUNLOCK.SetUnlock(1,999);	// turn on death wizard, end of tutorial
			GodController.GAMEUNLOCK.SaveGame();
		}else if(GodController.towerlevels>=20 && GodController.GAMEUNLOCK.gameUnlocks[2]<1){
			tutorialHolder.SetActive(false);
			UnlockSkin("New Human Skin","Peasant Defense Force",2,2);
		}else if(GodController.towerlevels>=30 && GodController.GAMEUNLOCK.gameUnlocks[3]<1){
			tutorialHolder.SetActive(false);
			UnlockSkin("New Goblin Skin","Walker Goblin Rangers",3,3);
		}else if(GodController.towerlevels>=40 && GodController.GAMEUNLOCK.gameUnlocks[4]<1){
			tutorialHolder.SetActive(false);
			UnlockSkin("New Human Skin","Atlantean Mountaineers",4,4);
		}else if(GodController.towerlevels>=50 && GodController.GAMEUNLOCK.gameUnlocks[5]<1){
			tutorialHolder.SetActive(false);
			UnlockSkin("New Goblin Skin","Reaper Company",5,5);
		}else if(GodController.towerlevels>=60 && GodController.GAMEUNLOCK.CheckUnlocked(6)<1){	// 6=shadow army tower contracts
			tutorialHolder.SetActive(false);
			GodController.GAMEUNLOCK.SetUnlockIfHigher(6,1);
			tutorialHolder.SetActive(false);
			GodController.unlockWHICH="TOWERCONTRACT";		// signal that we are buying it for goblins
			SceneManager.LoadScene ("Unlocks");
		}else if(GodController.towerlevels>=70 && GodController.GAMEUNLOCK.CheckUnlocked(6)<2){
			tutorialHolder.SetActive(false);
			GodController.GAMEUNLOCK.SetUnlockIfHigher(6,2);
			GodController.unlockWHICH="TOWERCONTRACT";		// signal that we are buying it for goblins
			SceneManager.LoadScene ("Unlocks");
		}else if(GodController.towerlevels>=80 && GodController.GAMEUNLOCK.CheckUnlocked(6)<3){
			tutorialHolder.SetActive(false);
			GodController.GAMEUNLOCK.SetUnlockIfHigher(6,3);
			GodController.unlockWHICH="TOWERCONTRACT";		// signal that we are buying it for goblins
			SceneManager.LoadScene ("Unlocks");
		}else if(GodController.towerlevels>=90 && GodController.GAMEUNLOCK.CheckUnlocked(6)<4){
			tutorialHolder.SetActive(false);
			GodController.GAMEUNLOCK.SetUnlockIfHigher(6,4);
			GodController.unlockWHICH="TOWERCONTRACT";		// signal that we are buying it for goblins
			SceneManager.LoadScene ("Unlocks");
		}else if(GodController.towerlevels>=100 && GodController.GAMEUNLOCK.CheckUnlocked(6)<5){
			tutorialHolder.SetActive(false);
			GodController.GAMEUNLOCK.SetUnlockIfHigher(6,5);
			GodController.unlockWHICH="TOWERCONTRACT";		// signal that we are buying it for goblins
			SceneManager.LoadScene ("Unlocks");
		}else if(GodController.towerlevels>=110 && GodController.GAMEUNLOCK.CheckUnlocked(6)<6){
			tutorialHolder.SetActive(false);
			GodController.GAMEUNLOCK.SetUnlockIfHigher(6,6);
			GodController.unlockWHICH="TOWERCONTRACT";		// signal that we are buying it for goblins
			SceneManager.LoadScene ("Unlocks");
		}else if(GodController.towerlevels>=117 && GodController.GAMEUNLOCK.CheckUnlocked(6)<7){	// click on SKILLS for last tier of contracts
			tutorialHolder.SetActive(false);
			GodController.GAMEUNLOCK.SetUnlockIfHigher(6,7);
			GodController.unlockWHICH="TOWERCONTRACT";		// signal that we are buying it for goblins
			SceneManager.LoadScene ("Unlocks");
		}
	}

	void UnlockSkin(string nom, string extra, int locknum, int skinIndex){
		// skinIndex picks the container shown; locknum is saved as 999, so the matching
		// gameUnlocks test no longer passes.
		LaunchUpgradeWindow(nom+" Skin Unlocked!", extra, 10, skinIndex);

		DoUnlock (locknum);
	}

	void DoUnlock(int locknum){
		GodController.GAMEUNLOCK.SetUnlock(locknum,999);	// turn on proper skin
		GodController.GAMEUNLOCK.SaveGame();
	}

	void ShowTutorial(bool which){
		tutorialHolder.SetActive(which);
	}

	void ShowBuySkillContracts(int which){
		// Only the entry at which stays active; an index outside the array hides them all.
		for(int i=0; i<buySkillContracts.Length; i++){
			if(i==which){
				buySkillContracts[i].SetActive(true);
			}else{
				buySkillContracts[i].SetActive(false);
			}
		}
	}

	void Test(){
		GodController.InitStartup();
		GodController.SetResources(9100000,9999,9999,9999,999);
		GodController.GAMEUNLOCK.gameUnlocks[16]=99999;
	}
}
