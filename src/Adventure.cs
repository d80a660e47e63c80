/*
 * Tracks one campaign run as a Unity component: turns and gold, the army, the list of campaign
 * areas, artifact quests and learned skills. Artifact slots are built in Start or in LoadGame, a
 * quest begins when GetNextArtifact picks a slot, OwnThisArtifact advances its steps and adds its
 * stats to the army on completion, and LoseArtifact rerolls the slot. Before a battle,
 * PrepareArmyForCombat copies the army into tempArmy with its bonus and pushes power-ups into
 * GodController statics. SaveGame and LoadGame convert all of this to and from a newline-separated
 * text record, and OverWorldDataLoader.camp.ISLOADING keeps Start and MakeSingleArtifact from
 * overwriting loaded progress.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class Adventure : MonoBehaviour {
	public string objectName;
	public string levelNumber;
	public int adventureNum;
	public string adventureName;
	public string armyName;
	public string descriptionText;
	public string googleTotalTimeCode, googleGoldCollectedCode;
	public string iosTotalTimeCode, iosGoldCollectedCode;
	public int armyNum = 1;
	public int campaignNum = 1;
	public int totalTurns = 10;
	public int turnNum = 1;
	public int timeLeft = 10;
	public int gold = 500;
	/// <summary>
	/// -1 means no artifact quest is active; otherwise this is the index of the artifact slot being
	/// pursued.
	/// </summary>
	public int currentArtifactQuest = -1;
	/// <summary>
	/// Awake overwrites the serialized value with 18 before Start or LoadGame size any arrays from
	/// it.
	/// </summary>
	[SerializeField]
	private int MAXARTIFACTS = 12;
	public int recruitCost = 20;
	public int powerupCost = 100;
	public int miningLevel = 1;
	public int maxMineLevel = 10;
	public Army army;
	public Army tempArmy;
	public bool tutorialSkip = false;
	public bool tutorialLevelSkip = false;
	public bool tutorialArmySkip = false;
	/// <summary>
	/// Holds the tier (1 to 3) of the artifact in each slot, which selects the prefab
	/// "data/artifacts/Artifact" plus tier; -1 marks a slot not yet filled.
	/// </summary>
	public int [] availArtifacts;
	public int currentArtifactStep = 0;
	/// <summary>
	/// Counts quests started through GetNextArtifact, minus those lost; once it reaches
	/// MAXARTIFACTS, ArtifactIsReady reports no more quests.
	/// </summary>
	public int artifactCounter = 0;
	public Artifact [] artifacts;
	public int campaignPointer = 0;
	public Campaign [] campaign;
	public int difficulty = 0;
	public int armySkin = 0;
	/// <summary>
	/// Twenty skill slots, filled from the front, where -1 means empty; the first -1 therefore
	/// marks the end of the list.
	/// </summary>
	public int [] skillsList = {-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,
								-1,-1,-1,-1,-1,-1,-1,-1,-1,-1};
	public float campaignTime = 0f;
	public int totalGoldCollected = 0;
	public int totalCasualties = 0;
	public int trapsUnlocked = 0;
	public string startingCinema;
	public string endingCinema;

	void Awake(){
		MAXARTIFACTS = 18;
		// Only builds the tier array when none was serialized, so every slot starts at -1.
		if(availArtifacts.Length == 0){
			availArtifacts = new int[MAXARTIFACTS];
			for(int i=0; i<availArtifacts.Length; i++){
				availArtifacts[i] = -1;
			}
		}
	}
	// Use this for initialization
	void Start () {
		// Slots are only generated for a new campaign; when a save is loading, LoadGame creates
		// them instead.
		if(artifacts.Length == 0 && !OverWorldDataLoader.camp.ISLOADING){
			artifacts = new Artifact [MAXARTIFACTS];
			MakeArtifacts();
			if(GodController.freeStartingPowerups > 0){ //get additional free powerups
				// Slot i-1 gets a random power-up index from 1 up to maxPowerUpArrayLength-1 (the
				// upper bound is exclusive), and only if that slot is still empty (below 1).
				for(int i=1; i<=GodController.freeStartingPowerups; i++){
					int num = Random.Range(1,GodController.maxPowerUpArrayLength);
					if(army.powerUps[i-1]<1){
						army.powerUps[i-1] = num;
					}
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Leaves the persistent army untouched: combat stats go into tempArmy, which is cleared and
	/// then cloned from army, so the bonus is applied to a fresh copy each time.
	/// </summary>
	public void PrepareArmyForCombat(){
		tempArmy.Clear();
		// These are added to the current friendCol counts in GodController rather than replacing
		// them.
		GodController.friendCol[0] += army.col1num;
		GodController.friendCol[1] += army.col2num;
		GodController.friendCol[2] += army.col3num;
		tempArmy.Clone(army);

		if(army.armyBonus > 0){ //Apply Army Bonus
			ApplyArmyBonus();
		}

		GodController.InitCampaignMode();
		// Only the first four power-up slots map to a combat bonus; each active one is cloned from
		// PowerUpStats by its index and given an initTime of 10.
		for(int i=0; i<army.powerUps.Length; i++){
			if(army.powerUps[i] > 0){
				if(i == 0){
					GodController.powerUP1bns.Clone( GodController.PowerUpStats[army.powerUps[i]] );
					GodController.powerUP1bns.initTime = 10f;
				}
				else if(i == 1){
					GodController.powerUP2bns.Clone( GodController.PowerUpStats[army.powerUps[i]] );
					GodController.powerUP2bns.initTime = 10f;
				}
				else if(i == 2){
					GodController.powerUP3bns.Clone( GodController.PowerUpStats[army.powerUps[i]] );
					GodController.powerUP3bns.initTime = 10f;
				}
				else if(i == 3){
					GodController.powerUP4bns.Clone( GodController.PowerUpStats[army.powerUps[i]] );
					GodController.powerUP4bns.initTime = 10f;
				}
			}
		}
	}

	/// <summary>
	/// Adds the same armyBonus to thirteen stats of tempArmy; with a bonus of 2, speed, hitpoints
	/// and the rest each rise by 2. Leadership is not among them.
	/// </summary>
	private void ApplyArmyBonus(){
		int bonusAmt = army.armyBonus;
		tempArmy.speed += bonusAmt;
		tempArmy.hitpoints += bonusAmt;
		tempArmy.critical += bonusAmt;
		tempArmy.weapon += bonusAmt;
		tempArmy.armor += bonusAmt;
		tempArmy.blues += bonusAmt;
		tempArmy.greens += bonusAmt;
		tempArmy.yellows += bonusAmt;
		tempArmy.reds += bonusAmt;
		tempArmy.siege += bonusAmt;
		tempArmy.towerHP += bonusAmt;
		tempArmy.champion += bonusAmt;
		tempArmy.goldfind += bonusAmt;
	}

	/// <summary>
	/// Removes units from column colNum at levels 1, 2 and 3; isFriendly and dmg do not affect the
	/// result.
	/// </summary>
	public void ApplyCasualty(bool isFriendly, int dmg, int colNum){
		//all were killed at once
		army.TakeCasualty(colNum, 1);
		army.TakeCasualty(colNum, 2);
		army.TakeCasualty(colNum, 3);
	}

	public int GetCurrentCampaignLevel(){
		// Doubles the area's enemy level, so an enemyLevel of 3 gives 6.
		return campaign[campaignPointer].enemyLevel * 2;
	}

	public int GetCampaignPointer(){
		return campaignPointer;
	}

	public int GetCampaignPaint(int col){ //check to see if we are fighting a unit that the customer owns
		// When the area lists friendly units, the entry for column col picks the army type;
		// otherwise the player's own armyNum is used.
		if(campaign[campaignPointer].friendlyUnit.Length > 0){
			return GodController.GetArmyTypeInt( campaign[campaignPointer].friendlyUnit[col] );
		}
		return armyNum;
	}

	public bool CurrentCampaignBoss(){
		// An area counts as a boss area only when bossName is non-empty.
		if(campaign[campaignPointer].bossName == string.Empty){
			return false;
		}
		return true;
	}

	public string GetCurrentCampaignBossname(){
		return campaign[campaignPointer].bossName;
	}

	public string GetAreaStats(){
		// The pointer is zero-based, so pointer 2 in a five-area campaign reads "3 of 5".
		return (campaignPointer+1).ToString() + " of " + campaign.Length.ToString();
	}

	public int GetCampaignSterotype(){
		return campaign[campaignPointer].stereotype;
	}

	public bool ArtifactIsReady(){
		// False both when the quest limit has been used up and when no quest is active.
		if(artifactCounter >= MAXARTIFACTS || currentArtifactQuest < 0){
			return false;
		}
		return true;
	}

	public void SetLastArtifactStep(){
		if(currentArtifactQuest < 0){
			return;
		}
		// Moves the active quest straight to its final step, for example step 3 of a four-step
		// artifact.
		currentArtifactStep = artifacts[currentArtifactQuest].steps.Length-1;
	}

	public string GetArtifactStatus(){
		if(artifactCounter >= MAXARTIFACTS){
			return "No more artifacts available.";
		}
		if(currentArtifactQuest < 0){
			return "Enter the Infinity Vault";
		} else {
			// Steps are zero-based, so step 1 of a four-step artifact shows "(2 of 4)".
			return artifacts[currentArtifactQuest].artifactName + "\n(" + (currentArtifactStep+1).ToString() + " of " + artifacts[currentArtifactQuest].steps.Length.ToString() + ")";
		}
	}

	public string GetArtifactProgressText(){
		// Needs an active quest; currentArtifactQuest of -1 would index outside the array.
		return (currentArtifactStep+1).ToString() + "/" + artifacts[currentArtifactQuest].steps.Length.ToString();
	}

	public string StepsLeft(){
		// Counts the current step as remaining: four steps with currentArtifactStep 1 gives "3".
		return (artifacts[currentArtifactQuest].steps.Length - currentArtifactStep).ToString();
	}

	public string GetArmyStats(){
		return "Troops: " + army.col1num.ToString() + "\\" + army.col2num.ToString() + "\\" + army.col3num.ToString() + "\nReserves: " + army.reserves.ToString() + "\nArmy Level: " + army.armyLevel.ToString();
	}

	public float GetTimeLeftPct(){
		// With totalTurns 10 and turnNum 3 this gives 0.7.
		return (float)(totalTurns-turnNum)/(float)totalTurns;
	}

	/// <summary>
	/// Advancing from turn 9 of 10 makes timeLeft 0, which loads the game-over scene and returns
	/// false.
	/// </summary>
	public bool IncrementTime(){
		turnNum += 1;
		timeLeft = totalTurns-turnNum;
		if(timeLeft < 1){
			SceneManager.LoadScene("CampaignGameOver"); //in no time remains, you are screwed
			return false;
		}
		return true;
	}

	/// <summary>
	/// Slots below freeStartingArtifacts get tier 1; the rest get a random tier. All slots must
	/// exist before the second loop, which starts and completes a quest for each free artifact so
	/// its stats reach the army.
	/// </summary>
	private void MakeArtifacts(){
		for(int i=0; i<MAXARTIFACTS; i++){
			if(i < GodController.freeStartingArtifacts){
				MakeSingleArtifact(i, false, 1); //make it level 1 artifact
			} else {
				MakeSingleArtifact(i, false, 0);
			}
		}
		for(int i=0; i<GodController.freeStartingArtifacts; i++){ //check for troops weapons and armor bonus
			GetNextArtifact();
			OwnThisArtifact(true);
		}
	}

	private void MakeSingleArtifact(int i, bool createOverride, int tiernum){ //get random artifact
		// The loop body runs a single time.
		for(bool success = true; success; success=false){
			if(tiernum == 0){
				// Random.Range with integers excludes the upper bound, so the tier is 1, 2 or 3.
				tiernum = Random.Range(1,4);
			}
			availArtifacts[i] = tiernum;
			GameObject o = Instantiate(Resources.Load<GameObject>("data/artifacts/Artifact" + tiernum.ToString())) as GameObject;
			o.transform.parent = this.gameObject.transform;
			artifacts[i] = o.GetComponent<Artifact>();
			// createOverride lets LoseArtifact generate a fresh artifact even while a save is
			// loading.
			if(!OverWorldDataLoader.camp.ISLOADING || createOverride){ //dont overwrite progress
				artifacts[i].CreateArtifact( tiernum );
			}
		}
	}

	private bool CheckArtifactFree(int num){
		for(int i=0; i<availArtifacts.Length; i++){
			if(num == availArtifacts[i]){
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// True when no quest is active or the active artifact is already acquired, meaning a new quest
	/// may start.
	/// </summary>
	public bool CheckNewArtifact(){
		if(currentArtifactQuest == -1){
			return true;
		}
		if(artifacts[currentArtifactQuest].acquired){
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Walks forward from the current quest index past acquired or lost slots; from -1 with slot 0
	/// acquired it returns slot 1. Past the last slot it returns null and leaves
	/// currentArtifactQuest at MAXARTIFACTS.
	/// </summary>
	public Artifact GetNextArtifact(){
		bool success = true;
		while(success){
			currentArtifactQuest += 1;
			if(currentArtifactQuest >= MAXARTIFACTS){
				return null;
			}
			if(!artifacts[currentArtifactQuest].acquired && !artifacts[currentArtifactQuest].isLost){
				artifactCounter += 1;
				return artifacts[currentArtifactQuest];
			}
		}
		return null;
	}

	/// <summary>
	/// Needs an active quest. The slot is destroyed and refilled with a new artifact of random
	/// tier, the counter gives the quest back, and the quest resets to none.
	/// </summary>
	public void LoseArtifact(){
		artifactCounter -= 1;
		artifacts[currentArtifactQuest].isLost = true;
		Destroy(artifacts[currentArtifactQuest].gameObject);
		MakeSingleArtifact( currentArtifactQuest, true, 0 );
		currentArtifactStep = 0;
		currentArtifactQuest = -1;
	}

	public Artifact LoadCurrentArtifact(){
		// Returns the active quest's artifact, including the last slot, or null when no quest is
		// active.
		if(currentArtifactQuest < MAXARTIFACTS && currentArtifactQuest != -1){
			return artifacts[currentArtifactQuest];
		}		
		return null;
	}

	/// <summary>
	/// Stops at the first empty slot or at an existing copy of num, so each skill is stored once;
	/// when all twenty slots are filled and num is absent, it is not added.
	/// </summary>
	private void AddToSkillList(int num){
		for(int i=0; i<skillsList.Length; i++){
			if(skillsList[i] == -1){
				skillsList[i] = num;
				return;
			} else if(skillsList[i] == num){
				return; //you already have this skill
			}
		}
	}

	/// <summary>
	/// Each call advances one step; a three-step artifact at step 2 reaches 3 and completes, while
	/// automatic completes at once. On completion only positive artifact stats are added to the
	/// army, then the quest resets and the acquired artifact is returned; otherwise null.
	/// </summary>
	public Artifact OwnThisArtifact(bool automatic){
		if(currentArtifactStep == -1 || currentArtifactQuest == -1){
			return null;
		}
		currentArtifactStep += 1;
		if( automatic || currentArtifactStep >= artifacts[currentArtifactQuest].steps.Length ){
			// The index is saved because currentArtifactQuest is set to -1 before the return.
			int ret = currentArtifactQuest; //return the artifact before you reset it to null
			artifacts[currentArtifactQuest].acquired = true;
			if(artifacts[currentArtifactQuest].skillNum > -1){
				AddToSkillList(artifacts[currentArtifactQuest].skillNum);
			}
			if(artifacts[currentArtifactQuest].speed>0){army.speed += artifacts[currentArtifactQuest].speed;}
			if(artifacts[currentArtifactQuest].hitpoints>0){army.hitpoints += artifacts[currentArtifactQuest].hitpoints;}
			if(artifacts[currentArtifactQuest].critical>0){army.critical += artifacts[currentArtifactQuest].critical;}
			if(artifacts[currentArtifactQuest].weapon>0){army.weapon += artifacts[currentArtifactQuest].weapon;}
			if(artifacts[currentArtifactQuest].armor>0){army.armor += artifacts[currentArtifactQuest].armor;}
			if(artifacts[currentArtifactQuest].blues>0){army.blues += artifacts[currentArtifactQuest].blues;}
			if(artifacts[currentArtifactQuest].greens>0){army.greens += artifacts[currentArtifactQuest].greens;}
			if(artifacts[currentArtifactQuest].yellows>0){army.yellows += artifacts[currentArtifactQuest].yellows;}
			if(artifacts[currentArtifactQuest].reds>0){army.reds += artifacts[currentArtifactQuest].reds;}
			if(artifacts[currentArtifactQuest].siege>0){army.siege += artifacts[currentArtifactQuest].siege;}
			if(artifacts[currentArtifactQuest].towerHP>0){army.towerHP += artifacts[currentArtifactQuest].towerHP;}
			if(artifacts[currentArtifactQuest].champion>0){army.champion += artifacts[currentArtifactQuest].champion;}
			if(artifacts[currentArtifactQuest].goldfind>0){army.goldfind += artifacts[currentArtifactQuest].goldfind;}
			if(artifacts[currentArtifactQuest].leadership>0){army.leadership += artifacts[currentArtifactQuest].leadership;}
			army.ClampLevel(); //this ensures that your bonus spells are not combined too much
			currentArtifactQuest = -1; //you have nothing left in the quest, enter the vault
			currentArtifactStep = 0;
			return artifacts [ret];
		} else {
			return null;
		}
	}

	/// <summary>
	/// num counts acquired artifacts in slot order, not slot indexes: with slots 2 and 5 acquired,
	/// num 1 returns slot 5's image.
	/// </summary>
	public Sprite LoadArtifactPortait(int num){
		if(num >= artifacts.Length){return null;}
		int found = 0;
		for(int i=0; i<artifacts.Length; i++){
			if(artifacts[i].acquired){
				if(found == num){
					return artifacts[i].image;
				} else {
					found +=1;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Uses the same acquired-only numbering as LoadArtifactPortait.
	/// </summary>
	public string LoadArtifactText(int num){
		if(num >= artifacts.Length){return null;}
		int found = 0;
		for(int i=0; i<artifacts.Length; i++){
			if(artifacts[i].acquired){
				if(found == num){
					return artifacts[i].shortDesc;
				} else {
					found +=1;
				}
			}
		}
		return null;
	}

	public int GetArtifactAcquiredCount(){
		int found = 0;
		for(int i=0; i<artifacts.Length; i++){
			if(artifacts[i].acquired){
				found += 1;
			}
		}
		return found;
	}

	public string GetArtifactRarityColor(){
		return artifacts[currentArtifactQuest].GetItemRarityColor();
	}

	public string GetArtifactRarityColor(int which){
		return artifacts[which].GetItemRarityColor();
	}

	public Campaign LoadCurrentArtifactStepCampaign(){
		// Needs an active quest whose step index is still inside its steps array.
		return artifacts[currentArtifactQuest].steps[currentArtifactStep];
	}

	public int GetCurrentArtifactStereoType(){
		return artifacts[currentArtifactQuest].steps[currentArtifactStep].stereotype;
	}

	public bool CheckForCinema(){
		// Besides returning true, the area's opening story name is stored in
		// GodController.cinemaName.
		if(campaign[campaignPointer].storyRefBegin != string.Empty){
			GodController.cinemaName = campaign[campaignPointer].storyRefBegin;
			return true;
		} else {
			return false;
		}
	}

	public bool CheckForCinemaAfterWin(){
		if(campaign.Length < campaignPointer+1){ //no cinema if this was the last pointer
			return false;
		}
		// After winning area 0 the pointer is already 1, so area 0's win story is read.
		if(campaign[campaignPointer-1].storyRefWin != string.Empty){ //pointer already incremented before map return
			GodController.cinemaName = campaign[campaignPointer-1].storyRefWin;
			return true;
		} else {
			return false;
		}
	}

	public bool CheckForCinemaArtifact(){
		if(currentArtifactQuest == -1){
			return false;
		}
		if(artifacts[currentArtifactQuest].steps[currentArtifactStep].storyRefBegin != string.Empty){
			GodController.cinemaName = artifacts[currentArtifactQuest].steps[currentArtifactStep].storyRefBegin;
			return true;
		} else {
			return false;
		}
	}

	public bool CheckForCinemaAfterWinArtifact(){
		// Unlike CheckForCinemaArtifact there is no check for -1, so an active quest is required.
		if(artifacts[currentArtifactQuest].steps[currentArtifactStep].storyRefWin != string.Empty){
			GodController.cinemaName = artifacts[currentArtifactQuest].steps[currentArtifactStep].storyRefWin;
			return true;
		} else {
			return false;
		}
	}

	public int FindSkillListLength(){
		int cnt = 0;
		for(int i=0; i<skillsList.Length; i++){
			if(skillsList[i] != -1){
				cnt += 1;
			}
		}
		return cnt;
	}

	public Skill FindSkill(int num){
		// num is a slot position in skillsList; the skill id stored there is resolved through the
		// loader's skill index.
		return OverWorldDataLoader.camp.skillIndex.FindSkill(skillsList[num]);
	}

	public bool CheckForSameArtifactSkill(int number){
		for(int i=0; i<artifacts.Length; i++){ //check all artifacts
			// Null slots are skipped, so this can run while the artifact array is only partly
			// filled.
			if(artifacts[i] != null){
				if(number == artifacts[i].skillNum){
					return true;
				}
			}
		}
		return false;
	}

	public int GetMaxArtifacts(){
		return MAXARTIFACTS;
	}
	
	public string GetCampaignTimeFormat(){
		// campaignTime of 125.7 seconds becomes "Campaign Time: 2:05".
		return string.Format("Campaign Time: {0}:{1:00}", ((int)campaignTime/60), ((int)campaignTime%60));
	}

	public void AddGold(int amt){
		// The gold-find bonus comes from tempArmy, so it reflects the stats set by the last
		// PrepareArmyForCombat.
		amt += tempArmy.GetGoldFindBonus(amt);
		gold += amt;
		totalGoldCollected += amt;
		// Gold is floored at 0, but totalGoldCollected keeps negative amounts.
		if(gold < 0){gold=0;}
		// Once the total passes 15000, every later call reports it to MedalSystem again.
		if(totalGoldCollected > 15000){
			MedalSystem.current.ProcessCampGold(true);
		}
		
	}
	public void AddGoldNoBonus(int amt){
		gold += amt;
		totalGoldCollected += amt;
		if(gold < 0){gold=0;}
		if(totalGoldCollected > 15000){
			MedalSystem.current.ProcessCampGold(true);
		}
	}

	public void AddCasualties(int amt){
		totalCasualties += amt;
	}

	public string GetLevelName(){
		string diff = ReturnDifficulty();
		// No separator is added, so levelNumber "3" on difficulty 1 yields "Campaign 3Normal".
		return "Campaign " + levelNumber + diff;
	}

	public void IncreaseMiningLevel(int num){
		miningLevel += num;
	}
	
	private string ReturnDifficulty(){
		switch(difficulty){
		case(0): 
			return "Easy";
		case(1):
			return "Normal";
		case(2):
			return "Hard";
		// Difficulty values outside 0 to 2 give no label.
		default:
			return string.Empty;
		}
	}

	public string SaveGame(){
		// Runs before anything is written, so the army's bonuses are current when army.SaveGame is
		// called below.
		army.ApplyBonuses();
		string text = adventureNum.ToString() + "\n"; //0
		text += "Campaign " + adventureNum.ToString() + "~" + armyName + " Level " + army.armyLevel.ToString() + " (" + ReturnDifficulty() + ")~Turn " + turnNum.ToString() + " of " + totalTurns.ToString() + "\n"; //1	
		text += objectName + ";" + timeLeft.ToString() + ";"; //2-3
		// Tiers are joined with "|" and the list ends with ";", so the whole list is one field
		// when the line is split on ";".
		for(int i=0; i<availArtifacts.Length; i++){
			text += availArtifacts[i].ToString();
			if(i!=availArtifacts.Length-1){
				text += "|";
			} else {
				text += ";";
			}
		}
		// Field order here must match the indexes LoadGame reads: quest is field 3, gold field 11,
		// trapsUnlocked field 19.
		text += currentArtifactQuest.ToString() + ";" + currentArtifactStep.ToString() + ";" + artifactCounter.ToString() + ";" +
				recruitCost.ToString() + ";" + powerupCost.ToString() + ";" + campaignPointer.ToString() + ";" + miningLevel.ToString() + ";" +
				maxMineLevel.ToString() + ";" + gold.ToString() + ";" + turnNum.ToString() + ";" + tutorialSkip.ToString() + ";" + tutorialArmySkip.ToString() + ";" +
				armySkin.ToString() + ";" + campaignTime.ToString() + ";" + totalGoldCollected.ToString() + ";" + totalCasualties.ToString() + ";" + trapsUnlocked.ToString() + "\n";
		// Every artifact's state goes on one line, which LoadGame splits on ";" and hands back
		// slot by slot.
		for(int i=0; i<artifacts.Length; i++){
			text += artifacts[i].SaveGame();
		}
		text += "\n";
		text += army.SaveGame() + "\n";
		for(int i=0; i<GodController.globalFlags.Length; i++){
			text += GodController.globalFlags[i].ToString();
			if(i != GodController.globalFlags.Length-1){
				text += ";";
			}
		}
		text += "\n";
		for(int i=0; i<skillsList.Length; i++){
			text += skillsList[i].ToString();
			if(i!=skillsList.Length-1){
				text += ";";
			}
		}
		text += "\n";
		return text;
	}

	public void LoadGame(string txt){
		System.IO.StringReader reader = new System.IO.StringReader(txt);
		int cnt = 0;
		string line;
		while ((line = reader.ReadLine ()) != null) {
			cnt++;
			string [] lineSplit = line.Split(';');
			if(cnt==3){ //load from txt save
				timeLeft = int.Parse( lineSplit[1] );
				string [] artSplit = lineSplit[2].Split('|');
				int index = 0;
				artifacts = new Artifact[MAXARTIFACTS];
				foreach(string s in artSplit){
					availArtifacts[index] = int.Parse(s);
					GameObject o = Instantiate(Resources.Load<GameObject>("data/artifacts/Artifact" + s)) as GameObject;
					o.transform.parent = this.gameObject.transform;
					artifacts[index] = o.GetComponent<Artifact>();
					index += 1;
				}
				currentArtifactQuest = int.Parse(lineSplit[3]);
				currentArtifactStep = int.Parse(lineSplit[4]);
				artifactCounter = int.Parse(lineSplit[5]);
				recruitCost = int.Parse(lineSplit[6]);
				powerupCost = int.Parse(lineSplit[7]);
				campaignPointer = int.Parse(lineSplit[8]);
				miningLevel = int.Parse(lineSplit[9]);
				maxMineLevel = int.Parse(lineSplit[10]);
				gold = int.Parse(lineSplit[11]);
				turnNum = int.Parse(lineSplit[12]);
				// A missing field means an older, shorter save; Length-1 below 13 means index 13
				// does not exist, so the default is used.
				if(lineSplit.Length-1 < 13){ //1.7 adjustment
					tutorialSkip = false;
				} else {
					tutorialSkip = bool.Parse (lineSplit[13]);
				}
				if(lineSplit.Length-1 < 14){ //1.82
					tutorialArmySkip = false;
				} else {
					tutorialArmySkip = bool.Parse (lineSplit[14]);
				}
				if(lineSplit.Length-1 < 15){ //backwards compatibility 067
					armySkin = 0;
				} else {
					armySkin = int.Parse(lineSplit[15]);
				}
				if(lineSplit.Length-1 < 16){//068
					campaignTime = 0f;
				} else {
					campaignTime = float.Parse (lineSplit[16]);
				}
				if(lineSplit.Length-1 < 17){
					totalGoldCollected = 0;
				} else {
					totalGoldCollected = int.Parse (lineSplit[17]);
				}
				if(lineSplit.Length-1 < 18){
					totalCasualties = 0;
				} else {
					totalCasualties = int.Parse (lineSplit[18]);
				}
				if(lineSplit.Length-1 < 19){
					trapsUnlocked = 0;
				} else {
					trapsUnlocked = int.Parse (lineSplit[19]);
				}
				// The saved skin sets the army shown on all three bottom towers.
				int col = armySkin;
				GodController.botTowerRightArmy = col;
				GodController.botTowerLeftArmy = col;
				GodController.botTowerCenterArmy = col;
			} else if(cnt==4){ //load artifacts
				int index = 0;
				foreach(string s in lineSplit){
					// Empty entries are skipped but still advance the index, keeping entries
					// aligned with slots.
					if(s != string.Empty){
						artifacts[index].LoadGame(s);
					}
					index += 1;
				}
			} else if(cnt==5){ //load army
				army.LoadGame( line );
			} else if(cnt==6){
				for(int i=0; i<lineSplit.Length; i++){
					// Saved flags beyond the length of globalFlags are ignored.
					if(i < GodController.globalFlags.Length){
						GodController.globalFlags[i] = int.Parse( lineSplit[i] );
					}
				}
			} else if(cnt==7){
				for(int i=0; i<lineSplit.Length; i++){
					if(i < skillsList.Length){
						skillsList[i] = int.Parse(lineSplit[i]);
					}
					// The first three loaded skills also become GodController's active friendly
					// skills.
					if(i < 3){
						GodController.friendlySkills[i] = skillsList[i];
					}
				}
			}
		}
	}
	
}
