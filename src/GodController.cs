using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Global game state shared by every scene: settings, the running mode, the arcade run and its
/// save slots, progression (unlocks, upgrades, tokens, resources), the spell and power-up tables,
/// and the helpers the scenes use. InitStartup loads everything the game persists; it runs once
/// when the app starts.
/// </summary>
public static class GodController {

	public enum GameType { Campaign, Arcade, TwoPlayer, Tutorial, TrainingGround }
	public enum BattleType { Mining, Quest, Campaign, Arcade }
	/// <summary>
	/// Difficulty levels of the training ground; Hard is 2, matching arcade difficulty 2.
	/// </summary>
	public enum Difficulty { Normal = 1, Hard, VeryHard }

	/// <summary>
	/// Save names of the three UpgradeResource objects (they are not stored under any other key).
	/// </summary>
	const string SAVEresources = "UPGRADEresources";
	const string SAVEbuyvalue = "UPGRADEbuyvalue";
	const string SAVEsellvalue = "UPGRADEsellvalue";
	/// <summary>
	/// Written by SaveTutorialSetting and InsertSkillUnlock, read back in InitStartup.
	/// </summary>
	const string SAVEtutorialSetting = "SETshowTutorial";
	const string SAVEskillUnlocks = "UPGRADEskillunlocks";
	/// <summary>
	/// Start value of the fastest-time records; anything at 9000 or above reads as no record.
	/// </summary>
	const float NOTIME = 9999f;

	#region Settings
	public static float soundVolume = 1f;
	public static float musicVolume = 1f;
	public static bool showTutorial = true;
	public static int upgradeTutorialSkip;
	#endregion

	#region Mode and match state
	public static GameType gameType;
	public static BattleType battleType;
	public static int difficulty;
	public static string[] diffTxt = new string[] { "Easy", "Normal", "Hard" };
	public static int level;
	public static bool UNDERWAY;
	public static bool DOCILE;
	public static bool NOPOWERUPS;
	public static bool NOTRAPS;
	public static string bossName = string.Empty;
	public static bool hasWon;
	public static int latestResult;
	public static bool voluntaryDefeat;
	public static float levelTime;
	public static int timeLimit;
	public static int numTotalPlays;
	public static string version = string.Empty;
	public static readonly bool BETABUILD = false;
	public static string endBetaDate = string.Empty;
	public static string currentStep = string.Empty;
	public static string nextLevel = string.Empty;
	public static string unlockWHICH = string.Empty;
	#endregion

	#region Arcade run
	public static int arcGold;
	public static int arcGoldPrevious;
	public static int arcScore;
	public static int arcVictory;
	public static int soldierLevel = 1;
	public static int buffLevel;
	public static int boostLevel = 1;
	public static int arcadeTrapUnlock = -1;
	public static int arcadeSkillUnlock = -1;
	public static int arcadeArmy;
	public static int arcadeSkin;
	public static int PREFABarcadeArmy;
	public static int PREFABarcadeSkin;
	public static int[] PREFABarcadeSkill = new int[] { -1, -1, -1 };
	public static int thisGoldCollected;
	public static int thisTowersDestroyed;
	public static int thisTotalVictories;
	public static float thisFastestLevel = NOTIME;
	public static bool setFastestTime;
	#endregion

	#region Arcade records and save slots, one entry per difficulty
	public static int[] AThighestScore = new int[3];
	public static int[] ATlevelReached = new int[3];
	public static int[] ATmostGoldCollected = new int[3];
	public static int[] ATtowersDestroyed = new int[3];
	public static int[] ATtotalVictories = new int[3];
	public static float[] ATfastestTime = new float[] { NOTIME, NOTIME, NOTIME };

	public static int[] SAVElevel = new int[3];
	public static int[] SAVEgold = new int[3];
	public static int[] SAVEpower1 = new int[3];
	public static int[] SAVEpower2 = new int[3];
	public static int[] SAVEpower3 = new int[3];
	public static int[] SAVEpower4 = new int[3];
	public static int[] SAVEsoldier = new int[] { 1, 1, 1 };
	public static int[] SAVEbuff = new int[3];
	public static int[] SAVEscore = new int[3];
	public static string[] SAVEskill = new string[] { string.Empty, string.Empty, string.Empty };
	#endregion

	#region Armies, columns and skills
	public static int botTowerLeftArmy;
	public static int botTowerCenterArmy;
	public static int botTowerRightArmy;
	/// <summary>
	/// The top towers start as the human enemy towers (TowerMaker army 2, HumansEnemy1): only
	/// arcade and two-player choose them, so the tutorial and campaign battles build these.
	/// </summary>
	public static int topTowerLeftArmy = 2;
	public static int topTowerCenterArmy = 2;
	public static int topTowerRightArmy = 2;
	public static int[] friendCol = new int[3];
	public static int[] enemyCol = new int[3];
	public static int[] fCasualties = new int[3];
	public static int[] eCasualties = new int[3];
	public static int[] friendlySkills = new int[] { -1, -1, -1, -1 };
	public static int[] enemySkills = new int[] { -1, -1, -1, -1 };
	/// <summary>
	/// The numbers of the unlocked skills, in the order they were unlocked.
	/// </summary>
	public static int[] skillUnlocks = new int[0];
	public static int totalFriendlyArmies;
	public static int totalEnemyArmies;

	/// <summary>
	/// Unit prefabs under Resources/soldiers/2Player, indexed by GetArmyTypeInt (one entry per
	/// ArmyType value). The Randomo entries are empty: GetArmyTypeInt never returns them.
	/// </summary>
	public static string[] enemySoldierNames = new string[] {
		"2PEnemyHumanSoldier", "2PEnemyGoblinSoldier", "2PEnemySlimeSoldier", "2PEnemyDwarfSoldier",
		"2PEnemyUndeadSoldier", "2PEnemyGoblinSoldierSkin2", string.Empty, string.Empty, string.Empty,
		"2PEnemyUndeadSoldier", "2PEnemyVaultdwellerSoldier", "2PEnemyHumanSoldier",
		"2PEnemyHumanSoldierSkin2", "2PEnemyGoblinSoldierSkin2", "2PEnemySlimeSoldierSkin2", "2PEnemyDwarfSoldierSkin2" };
	public static string[] enemyChampNames = new string[] {
		"2PEnemyHumanChamp", "2PEnemyGoblinChamp", "2PEnemySlimeChamp", "2PEnemyDwarfChamp",
		"EnemyUndeadMiniBoss", "EnemyDemonMiniBoss", string.Empty, string.Empty, string.Empty,
		"2PEnemyUndeadChamp", "2PEnemyVaultdwellerChamp", "EnemyHumanMiniBoss",
		"2PEnemyHumanChampSkin2", "2PEnemyGoblinChampSkin2", "2PEnemySlimeChampSkin2", "2PEnemyDwarfChampSkin2" };
	public static string[] friendlySoldierNames = new string[] {
		"2PFriendlyHumanSoldier", "2PFriendlyGoblinSoldier", "2PFriendlySlimeSoldier", "2PFriendlyDwarfSoldier",
		"2PFriendlyUndeadSoldier", "2PFriendlyGoblinSoldierSkin2", string.Empty, string.Empty, string.Empty,
		"2PFriendlyUndeadSoldier", "2PFriendlyVaultdwellerSoldier", "2PFriendlyHumanSoldier",
		"2PFriendlyHumanSoldierSkin2", "2PFriendlyGoblinSoldierSkin2", "2PFriendlySlimeSoldierSkin2", "2PFriendlyDwarfSoldierSkin2" };
	public static string[] friendlyChampNames = new string[] {
		"2PFriendlyHumanChamp", "2PFriendlyGoblinChamp", "2PFriendlySlimeChamp", "2PFriendlyDwarfChamp",
		"FriendlyUndeadMiniBoss", "FriendlyDemonMiniBoss", string.Empty, string.Empty, string.Empty,
		"2PFriendlyUndeadChamp", "2PFriendlyVaultdwellerChamp", "FriendlyHumanMiniBoss",
		"2PFriendlyHumanChampSkin2", "2PFriendlyGoblinChampSkin2", "2PFriendlySlimeChampSkin2", "2PFriendlyDwarfChampSkin2" };
	#endregion

	#region Spell and power-up tables
	/// <summary>
	/// The spells as defined, before any bullet level; LevelUpBullets rebuilds BulletStats from it.
	/// Index = dice face (DiceMasterControl pools: blue 1 5, red 0 2 6 8 10, green 3 9 11 12,
	/// yellow 4 7, purple 13 14) = status effect number (fxNum) = skill number below 16.
	/// </summary>
	static BulletBonus[] baseBulletStats = MakeBulletStats();
	public static BulletBonus[] BulletStats = CopyBullets(baseBulletStats.Length);
	public static int maxBulletArrayLength = BulletStats.Length;
	/// <summary>
	/// The enemy turrets' spells: the same entries up to 12 (EnemyBulletShooter picks 1 to 12,
	/// BossWeapon uses 4 and 11).
	/// </summary>
	public static BulletBonus[] EnemyBulletStats = CopyBullets(13);

	/// <summary>
	/// Entry 0 is the coin; 1 to 11 are the chest power-ups in the order SpendPowerUp tests their
	/// effects. number is the index; spriteNum and noticeNum are the index minus one, but for
	/// Ballista's notice, 11: a negative notice number is the other side's, and -0 is 0.
	/// </summary>
	public static PowerUpBonus[] PowerUpStats = MakePowerUpStats();
	public static int maxPowerUpArrayLength = PowerUpStats.Length;

	public static PowerUpBonus powerUP1bns = new PowerUpBonus();
	public static PowerUpBonus powerUP2bns = new PowerUpBonus();
	public static PowerUpBonus powerUP3bns = new PowerUpBonus();
	public static PowerUpBonus powerUP4bns = new PowerUpBonus();
	public static PowerUpBonus epowerUP1bns = new PowerUpBonus();
	public static PowerUpBonus epowerUP2bns = new PowerUpBonus();
	public static PowerUpBonus epowerUP3bns = new PowerUpBonus();
	public static PowerUpBonus epowerUP4bns = new PowerUpBonus();

	/// <summary>
	/// Friendly bullets finished since the enemy last answered (see CheckBulletCount).
	/// </summary>
	public static int bulletCount;
	/// <summary>
	/// Status effect prefabs; entry 2 is the cloud shown when a unit is reaped by its own side.
	/// </summary>
	public static GameObject[] statusList = new GameObject[3];
	public static int diceType;
	public static int tutSpellBns;
	#endregion

	#region Campaign
	public static string adventureName = string.Empty;
	public static int adventureNum;
	public static string cinemaName = string.Empty;
	public static int[] globalFlags = new int[20];
	public static bool finishedQuestStep;
	#endregion

	#region Two-player
	public static int PREFAB1PArmy;
	public static int PREFAB1PSkin;
	public static int[] PREFAB1PSkill = new int[] { -1, -1, -1 };
	public static int PREFAB2PArmy;
	public static int PREFAB2PSkin;
	public static int[] PREFAB2PSkill = new int[] { -1, -1, -1 };
	public static int friendGold;
	public static int enemyGold;
	public static int friendWins;
	public static int enemyWins;
	public static int friendlyCasualties;
	public static int enemyCasualties;
	public static int friendlyTowers = 3;
	public static int enemyTowers = 3;
	public static int numRounds = 3;
	public static int roundsToWin = 2;
	public static int timeLimitMinutes = 3;
	public static int skillsAllowed2P;
	#endregion

	#region Progression
	public static UpgradeResource upgradeResource = new UpgradeResource();
	public static UpgradeResource buyValue = new UpgradeResource();
	public static UpgradeResource sellValue = new UpgradeResource();
	public static GameUnlock GAMEUNLOCK = new GameUnlock();
	public static int skillTokens;
	public static int towerlevels;
	public static int towergoblin;
	public static int towercampaign;
	public static int towerarcane;
	public static int freeTrapsNum;
	public static int freeChestSpeed;
	public static int freeArcadeGold;
	public static int freeCampaignGold;
	public static int freeCampaignTroops;
	public static int freeStartingArtifacts;
	public static int freeStartingPowerups;
	public static int freeTrapSkillCost;
	#endregion

	#region Ads, premium, chests and sharing
	/// <summary>
	/// 0 = unregistered. Set only by GameUnlock.LoadGame from a saved purchase (unlock slot 16) and
	/// by the store's purchase path.
	/// </summary>
	public static int ISREGISTERED = 0;
	public static int adfreeSeconds;
	public static int gamesToday;
	public static float lastAdTime;
	/// <summary>
	/// Seconds that must pass between two rewarded videos.
	/// </summary>
	public static float adThreshhold = 300f;
	public static int hourglass;
	public static int newHourglass;
	public static int newTowergold;
	public static int lastShareTime;
	public static int alreadyRated;
	public static int lastFreeChestTime;
	public static int lastFreeChestState;
	public static int lastFreeChestIndex;
	public static int freeChestBonusChance;
	public static string freeChestExtraText = string.Empty;
	#endregion

	#region Tutorial
	public static int tutorialState;
	public static int tutorialHasShot;
	public static int SAVEtutorialLevel = 1;
	#endregion

	public static Color darkblack = new Color(0.1f, 0.1f, 0.1f, 1f);

	#region Start-up and modes

	/// <summary>
	/// Loads everything the game persists, under the keys the scenes write, and the prefabs the
	/// tables point to. Tokens are read before GAMEUNLOCK.LoadGame, which turns them unlimited when
	/// unlock 13 is set.
	/// </summary>
	public static void InitStartup() {
		version = Application.version;

		// Settings
		soundVolume = PlayerPrefs.GetFloat("SETsoundVolume", 1f);
		musicVolume = PlayerPrefs.GetFloat("SETmusicVolume", 1f);
		timeLimitMinutes = PlayerPrefs.GetInt("SETtimeLimit", 3);
		skillsAllowed2P = PlayerPrefs.GetInt("2PSKILLSALLOWED", 0);
		showTutorial = PlayerPrefs.GetInt(SAVEtutorialSetting, 1) == 1;
		upgradeTutorialSkip = PlayerPrefs.GetInt("upgradeTutorialSkip", 0);
		SAVEtutorialLevel = PlayerPrefs.GetInt("SAVEtutorialLevel", 1);
		// Each launch counts as a play; the main menu's tutorial entry goes after the tenth.
		numTotalPlays = PlayerPrefs.GetInt("NUMTOTALPLAYS", 0) + 1;
		PlayerPrefs.SetInt("NUMTOTALPLAYS", numTotalPlays);

		// Tower upgrades, skill tokens and skill unlocks
		towerlevels = PlayerPrefs.GetInt("TOWERLEVELS", 0);
		towergoblin = PlayerPrefs.GetInt("TOWERGOBLIN", 0);
		towercampaign = PlayerPrefs.GetInt("TOWERCAMPAIGN", 0);
		towerarcane = PlayerPrefs.GetInt("TOWERARCANE", 0);
		freeTrapsNum = PlayerPrefs.GetInt("UPGRADEfreetrapsnum", 0);
		freeChestSpeed = PlayerPrefs.GetInt("UPGRADEFreeChestSpeed", 0);
		freeArcadeGold = PlayerPrefs.GetInt("UPGRADEfreearcadegold", 0);
		freeCampaignGold = PlayerPrefs.GetInt("UPGRADEfreecampaigngold", 0);
		freeCampaignTroops = PlayerPrefs.GetInt("UPGRADEfreecampaigntroops", 0);
		freeStartingArtifacts = PlayerPrefs.GetInt("UPGRADEfreestartingartifacts", 0);
		freeTrapSkillCost = PlayerPrefs.GetInt("UPGRADEfreeTrapSkillCost", 0);
		freeStartingPowerups = PlayerPrefs.GetInt("UPGRADEfreestartingpowerups", 0);
		skillTokens = PlayerPrefs.GetInt("UPGRADEtokens", 0);
		LoadSkillUnlocks();

		// Feature unlocks, contracts and a saved purchase (slot 16); unregistered unless one is saved
		ISREGISTERED = 0;
		GAMEUNLOCK = new GameUnlock();
		GAMEUNLOCK.LoadGame();

		upgradeResource = new UpgradeResource();
		buyValue = new UpgradeResource();
		sellValue = new UpgradeResource();
		upgradeResource.SetSavename(SAVEresources);
		upgradeResource.LoadGame();
		buyValue.SetSavename(SAVEbuyvalue);
		buyValue.LoadGame();
		sellValue.SetSavename(SAVEsellvalue);
		sellValue.LoadGame();

		// Remembered army, skin and skill choices
		PREFABarcadeArmy = PlayerPrefs.GetInt("PREFABarcadearmy", 0);
		PREFABarcadeSkin = PlayerPrefs.GetInt("PREFABarcadeskin", 0);
		PREFAB1PArmy = PlayerPrefs.GetInt("PREFAB1PArmy", 0);
		PREFAB1PSkin = PlayerPrefs.GetInt("PREFAB1PSkin", 0);
		PREFAB2PArmy = PlayerPrefs.GetInt("PREFAB2PArmy", 0);
		PREFAB2PSkin = PlayerPrefs.GetInt("PREFAB2PSkin", 0);
		// The keys count from 1: slot 0 is saved as ...skill1.
		for (int i = 0; i < 3; i++) {
			PREFABarcadeSkill[i] = PlayerPrefs.GetInt("PREFABarcadeskill" + (i + 1), -1);
			PREFAB1PSkill[i] = PlayerPrefs.GetInt("PREFAB1PSkill" + (i + 1), -1);
			PREFAB2PSkill[i] = PlayerPrefs.GetInt("PREFAB2PSkill" + (i + 1), -1);
		}

		// Arcade save slots, then the records
		for (int d = 0; d < diffTxt.Length; d++) {
			string dif = d.ToString();
			SAVElevel[d] = PlayerPrefs.GetInt("SAVElevel" + dif, 0);
			SAVEgold[d] = PlayerPrefs.GetInt("SAVEgold" + dif, 0);
			SAVEpower1[d] = PlayerPrefs.GetInt("SAVEpower1" + dif, 0);
			SAVEpower2[d] = PlayerPrefs.GetInt("SAVEpower2" + dif, 0);
			SAVEpower3[d] = PlayerPrefs.GetInt("SAVEpower3" + dif, 0);
			SAVEpower4[d] = PlayerPrefs.GetInt("SAVEpower4" + dif, 0);
			SAVEsoldier[d] = PlayerPrefs.GetInt("SAVEsoldier" + dif, 1);
			SAVEbuff[d] = PlayerPrefs.GetInt("SAVEbuff" + dif, 0);
			SAVEscore[d] = PlayerPrefs.GetInt("SAVEscore" + dif, 0);
			SAVEskill[d] = PlayerPrefs.GetString("SAVEskill" + dif, string.Empty);
		}
		InitHallofFame();

		// Ad, free chest and share clocks
		hourglass = PlayerPrefs.GetInt("ADHourglass", 0);
		adfreeSeconds = PlayerPrefs.GetInt("ADfreeSeconds", 0);
		lastShareTime = PlayerPrefs.GetInt("ADlastShareTime", 0);
		alreadyRated = PlayerPrefs.GetInt("alreadyRated", 0);
		lastFreeChestTime = PlayerPrefs.GetInt("lastFreeChestTime", 0);
		lastFreeChestIndex = PlayerPrefs.GetInt("lastFreeChestIndex", 0);
		lastFreeChestState = PlayerPrefs.GetInt("lastFreeChestState", 0);

		LoadPrefabs();
	}

	/// <summary>
	/// A new arcade run at the chosen difficulty: level 1, no gold or score, the starting ranks,
	/// traps and skills locked until bought in the shop, and empty power-up slots.
	/// </summary>
	public static void InitArcadeMode() {
		gameType = GameType.Arcade;
		level = 1;
		arcGold = 0;
		arcGoldPrevious = 0;
		arcScore = 0;
		arcVictory = 0;
		soldierLevel = 1;
		buffLevel = 0;
		boostLevel = 1;
		arcadeTrapUnlock = -1;
		arcadeSkillUnlock = -1;
		NOTRAPS = true;
		hasWon = false;
		setFastestTime = false;
		levelTime = 0f;
		latestResult = 0;
		thisGoldCollected = 0;
		thisTowersDestroyed = 0;
		thisTotalVictories = 0;
		thisFastestLevel = NOTIME;
		ClearMatch();
		LevelUpBullets(0);
	}

	/// <summary>
	/// Resets what one campaign battle keeps. The friendly columns and skills come from the
	/// adventure and are left alone; the power-up slots are emptied, so callers fill them after.
	/// </summary>
	public static void InitCampaignMode() {
		gameType = GameType.Campaign;
		latestResult = 0;
		arcVictory = 0;
		levelTime = 0f;
		thisGoldCollected = 0;
		DOCILE = false;
		NOPOWERUPS = false;
		NOTRAPS = false;
		ClearSkills(enemySkills);
		ClearSlots();
	}

	/// <summary>
	/// Starts at lesson 1 with the tutorial script before its first step (TutorialStartup adds one
	/// first). unlockWHICH is kept: it tells the tutorial where to return.
	/// </summary>
	public static void InitTutorialMode() {
		gameType = GameType.Tutorial;
		level = 1;
		tutorialState = 0;
		ClearMatch();
		LevelUpBullets(0);
	}

	/// <summary>
	/// A new two-player match with the chosen number of rounds; the caller sets the round (level).
	/// </summary>
	public static void InitTwoPlayerMode() {
		gameType = GameType.TwoPlayer;
		roundsToWin = numRounds / 2 + 1;
		friendWins = 0;
		enemyWins = 0;
		friendGold = 0;
		enemyGold = 0;
		friendlyCasualties = 0;
		enemyCasualties = 0;
		friendlyTowers = 3;
		enemyTowers = 3;
		latestResult = 0;
		soldierLevel = 1;
		buffLevel = 0;
		ClearMatch();
	}

	/// <summary>
	/// What a new arcade run, lesson or two-player match starts without: the tutorial switches,
	/// a boss, chosen skills and filled power-up slots.
	/// </summary>
	static void ClearMatch() {
		DOCILE = false;
		NOPOWERUPS = false;
		bossName = string.Empty;
		ClearSkills(friendlySkills);
		ClearSkills(enemySkills);
		ClearSlots();
	}

	/// <summary>
	/// Loads the all-time arcade records of every difficulty.
	/// </summary>
	public static void InitHallofFame() {
		for (int d = 0; d < diffTxt.Length; d++) {
			string dif = d.ToString();
			AThighestScore[d] = PlayerPrefs.GetInt("AThighestScore" + dif, 0);
			ATlevelReached[d] = PlayerPrefs.GetInt("ATlevelReached" + dif, 0);
			ATmostGoldCollected[d] = PlayerPrefs.GetInt("ATmostGoldCollected" + dif, 0);
			ATtowersDestroyed[d] = PlayerPrefs.GetInt("ATtowersDestroyed" + dif, 0);
			ATtotalVictories[d] = PlayerPrefs.GetInt("ATtotalVictories" + dif, 0);
			ATfastestTime[d] = PlayerPrefs.GetFloat("ATfastestTime" + dif, NOTIME);
		}
	}

	/// <summary>
	/// The next arcade level; the spell ranks bought in the shop take effect here.
	/// </summary>
	public static void NextLevel() {
		level++;
		LevelUpBullets(0);
	}

	/// <summary>
	/// Nothing in the game's code says what differs on Android, so nothing is set here.
	/// </summary>
	public static void SetAndroidPrefs() {
	}

	#endregion

	#region Arcade save slots

	/// <summary>
	/// Puts the saved run of difficulty dif back: the inverse of ArcadeVictoryControl.SaveGame,
	/// plus the run records saved as the run went on (SAVEfastest, SAVEtotalVictories,
	/// SAVEtowerskilled, SAVEgoldCollected). Call InitArcadeMode first.
	/// </summary>
	public static void RestoreGame(int dif) {
		string d = dif.ToString();
		difficulty = dif;
		arcadeTrapUnlock = PlayerPrefs.GetInt("SAVEtrapUnlock" + d, -1);
		NOTRAPS = arcadeTrapUnlock != 999;
		arcadeSkillUnlock = PlayerPrefs.GetInt("SAVEskillUnlock" + d, -1);
		level = SAVElevel[dif];
		arcGold = SAVEgold[dif];
		RestorePowerUp(powerUP1bns, SAVEpower1[dif]);
		RestorePowerUp(powerUP2bns, SAVEpower2[dif]);
		RestorePowerUp(powerUP3bns, SAVEpower3[dif]);
		RestorePowerUp(powerUP4bns, SAVEpower4[dif]);
		soldierLevel = SAVEsoldier[dif];
		buffLevel = SAVEbuff[dif];
		arcScore = SAVEscore[dif];
		// ArcadeVictoryControl.Awake saves the level before SaveGame writes the skills, so a slot
		// can hold a level and no skills.
		if (SAVEskill[dif] != string.Empty) {
			string[] skills = SAVEskill[dif].Split(';');
			for (int i = 0; i < skills.Length && i < friendlySkills.Length; i++) {
				friendlySkills[i] = int.Parse(skills[i]);
			}
		}
		// The three bottom towers always share the one army skin that is saved.
		botTowerCenterArmy = PlayerPrefs.GetInt("SAVEarmy" + d, botTowerCenterArmy);
		botTowerLeftArmy = botTowerCenterArmy;
		botTowerRightArmy = botTowerCenterArmy;
		thisFastestLevel = PlayerPrefs.GetFloat("SAVEfastest" + d, NOTIME);
		thisTotalVictories = PlayerPrefs.GetInt("SAVEtotalVictories" + d, 0);
		thisTowersDestroyed = PlayerPrefs.GetInt("SAVEtowerskilled" + d, 0);
		thisGoldCollected = PlayerPrefs.GetInt("SAVEgoldCollected" + d, 0);
	}

	/// <summary>
	/// Empties the save slot of difficulty dif (SAVElevel 0 means no save) and deletes its keys.
	/// The live run values are not touched.
	/// </summary>
	public static void ClearSave(int dif) {
		SAVElevel[dif] = 0;
		SAVEgold[dif] = 0;
		SAVEpower1[dif] = 0;
		SAVEpower2[dif] = 0;
		SAVEpower3[dif] = 0;
		SAVEpower4[dif] = 0;
		SAVEsoldier[dif] = 1;
		SAVEbuff[dif] = 0;
		SAVEscore[dif] = 0;
		SAVEskill[dif] = string.Empty;
		string d = dif.ToString();
		PlayerPrefs.DeleteKey("SAVEtrapUnlock" + d);
		PlayerPrefs.DeleteKey("SAVEskillUnlock" + d);
		PlayerPrefs.DeleteKey("SAVElevel" + d);
		PlayerPrefs.DeleteKey("SAVEgold" + d);
		PlayerPrefs.DeleteKey("SAVEpower1" + d);
		PlayerPrefs.DeleteKey("SAVEpower2" + d);
		PlayerPrefs.DeleteKey("SAVEpower3" + d);
		PlayerPrefs.DeleteKey("SAVEpower4" + d);
		PlayerPrefs.DeleteKey("SAVEsoldier" + d);
		PlayerPrefs.DeleteKey("SAVEbuff" + d);
		PlayerPrefs.DeleteKey("SAVEscore" + d);
		PlayerPrefs.DeleteKey("SAVEskill" + d);
		PlayerPrefs.DeleteKey("SAVEarmy" + d);
		PlayerPrefs.DeleteKey("SAVEfastest" + d);
		PlayerPrefs.DeleteKey("SAVEtotalVictories" + d);
		PlayerPrefs.DeleteKey("SAVEtowerskilled" + d);
		PlayerPrefs.DeleteKey("SAVEgoldCollected" + d);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// A saved power-up number of 0 or less is an empty slot (entry 0, the coin, never fills one).
	/// A restored slot gets the same initTime as one carried into a campaign battle.
	/// </summary>
	static void RestorePowerUp(PowerUpBonus slot, int num) {
		if (num > 0) {
			slot.Clone(PowerUpStats[num]);
			slot.initTime = 10f;
		}
		else {
			slot.Clear();
		}
	}

	#endregion

	#region Spells and power-ups

	/// <summary>
	/// Sets the bullet level of the current battle: BulletStats is rebuilt from the base spells
	/// and strengthened by 25% per level. Arcade adds the spell ranks bought in the shop
	/// (buffLevel); a campaign uses its army's spell bonus for each colour instead of the level.
	/// </summary>
	public static void LevelUpBullets(int levels) {
		int ranks = levels;
		if (gameType == GameType.Arcade) {
			ranks += buffLevel;
		}
		for (int i = 0; i < BulletStats.Length; i++) {
			BulletStats[i].Clone(baseBulletStats[i]);
			float mult = 1f + ranks * 0.25f;
			if (gameType == GameType.Campaign) {
				mult = ArmySpellBonus(BulletStats[i].colorGroup);
			}
			BulletStats[i].Strengthen(mult);
		}
	}

	/// <summary>
	/// True once the player has finished counterattack bullets since the last answer; the count
	/// then starts over.
	/// </summary>
	public static bool CheckBulletCount(int counterattack) {
		if (bulletCount >= counterattack) {
			bulletCount = 0;
			return true;
		}
		return false;
	}

	static float ArmySpellBonus(string colorGroup) {
		Army army = OverWorldDataLoader.camp.adventure.tempArmy;
		switch (colorGroup) {
			case "blue": return army.tblueBuff;
			case "green": return army.tgreenBuff;
			case "yellow": return army.tyellowBuff;
			case "orange": return army.tredBuff;
			default: return 1f;
		}
	}

	static BulletBonus[] CopyBullets(int count) {
		BulletBonus[] copy = new BulletBonus[count];
		for (int i = 0; i < count; i++) {
			copy[i] = new BulletBonus();
			copy[i].Clone(baseBulletStats[i]);
		}
		return copy;
	}

	/// <summary>
	/// Names are the dice decal names (DiceMasterControl.WhichBullet looks a face up by name). The
	/// buffs and curses last 10 s on every unit they pass; unmatched ones hit both sides.
	/// Direct damage and mining stop at the first unit they hit.
	/// </summary>
	static BulletBonus[] MakeBulletStats() {
		Color red = new Color(1f, 0.5f, 0f, 1f);
		return new BulletBonus[] {
			new BulletBonus { name = "dice-attackDOWN", colorGroup = "orange", columnColor = red, isBoon = false, bnsWeapon = -5, lifetime = 3f, duration = 10f, overTime = true, fxNum = 0 },
			new BulletBonus { name = "dice-ATTACKup", colorGroup = "blue", columnColor = Color.blue, isBoon = true, bnsWeapon = 5, lifetime = 3f, duration = 10f, overTime = true, fxNum = 1 },
			new BulletBonus { name = "dice-critDOWN", colorGroup = "orange", columnColor = red, isBoon = false, bnsCrit = -3, lifetime = 3f, duration = 10f, overTime = true, fxNum = 2 },
			new BulletBonus { name = "dice-ARMORup", colorGroup = "green", columnColor = Color.green, isBoon = true, bnsArmor = 3, lifetime = 3f, duration = 10f, overTime = true, fxNum = 3 },
			// Fireball: needs no match, so it only ever hits the other side; it also damages towers,
			// boulders and rocks.
			new BulletBonus { name = "dice-fireball", colorGroup = "yellow", columnColor = Color.yellow, isBoon = false, damage = 50, targetType = 2, dieOnImpact = true, lifetime = 3f, fxNum = 4 },
			new BulletBonus { name = "dice-CRITup", colorGroup = "blue", columnColor = Color.blue, isBoon = true, bnsCrit = 3, lifetime = 3f, duration = 10f, overTime = true, fxNum = 5 },
			new BulletBonus { name = "dice-armorDOWN", colorGroup = "orange", columnColor = red, isBoon = false, bnsArmor = -3, lifetime = 3f, duration = 10f, overTime = true, fxNum = 6 },
			// Grim reaper: kills the first unit it hits, a friendly one too unless matched; no
			// effect on towers.
			new BulletBonus { name = "dice-reaper", colorGroup = "yellow", columnColor = Color.yellow, isBoon = false, damage = 100000, targetType = 0, dieOnImpact = true, lifetime = 3f, fxNum = 7 },
			// Speed, poison and heal use the values of the same-named effects built in
			// PlayerAI.MakeSlowDebuff, MakeFastBuff and Rune (curse).
			new BulletBonus { name = "dice-speedDOWN", colorGroup = "orange", columnColor = red, isBoon = false, bnsSpeed = -0.5f, lifetime = 3f, duration = 10f, overTime = true, fxNum = 8 },
			new BulletBonus { name = "dice-SPEEDup", colorGroup = "green", columnColor = Color.green, isBoon = true, bnsSpeed = 0.1f, lifetime = 3f, duration = 10f, overTime = true, fxNum = 9 },
			new BulletBonus { name = "dice-healthDOWN", colorGroup = "orange", columnColor = red, isBoon = false, bnsHeal = -5f, lifetime = 3f, duration = 10f, overTime = true, fxNum = 10 },
			new BulletBonus { name = "dice-HEALTHup", colorGroup = "green", columnColor = Color.green, isBoon = true, bnsHeal = 5f, lifetime = 3f, duration = 10f, overTime = true, fxNum = 11 },
			// Nullify: 1 strips every effect; matched it becomes 2 (see BulletBonus.ApplyBonuses).
			new BulletBonus { name = "dice-nullify", colorGroup = "green", columnColor = Color.green, isBoon = true, isNullify = 1, lifetime = 3f, fxNum = 12 },
			// Mining: isMiner is the damage per hit on a rock; the bomb is the stronger one.
			new BulletBonus { name = "dice-mine", colorGroup = "purple", columnColor = Color.magenta, isBoon = false, isMiner = 1, targetType = 2, dieOnImpact = true, lifetime = 3f, fxNum = 13 },
			new BulletBonus { name = "dice-bomb", colorGroup = "purple", columnColor = Color.magenta, isBoon = false, isMiner = 3, targetType = 2, dieOnImpact = true, lifetime = 3f, fxNum = 14 }
		};
	}

	/// <summary>
	/// Durations and amounts follow the contracts that give the same effects
	/// (ContractActivator: speed 0.15 for 10 s, rally 15 s, seeds -10 for 7 s, heal 15 and
	/// poison -15 for 7 s).
	/// </summary>
	static PowerUpBonus[] MakePowerUpStats() {
		return new PowerUpBonus[] {
			new PowerUpBonus { number = 0, name = "Coin", description = "Gold for your army.", isCoin = true, spriteNum = -1, noticeNum = -1 },
			new PowerUpBonus { number = 1, name = "Ballista", description = "Ballistas rise on your towers and fire at the enemy.", isBallista = true, spawntime = 10f, spriteNum = 0, noticeNum = 11 },
			new PowerUpBonus { number = 2, name = "Yellows", description = "Only yellow direct damage spells for a while.", isYellows = true, spawntime = 10f, spriteNum = 1, noticeNum = 1 },
			new PowerUpBonus { number = 3, name = "Champions", description = "Your towers spawn champions for a while.", isChampionSpawn = true, spawntime = 15f, spriteNum = 2, noticeNum = 2 },
			new PowerUpBonus { number = 4, name = "Slow", description = "Slows down enemy units.", speedDownAmt = -10f, spawntime = 7f, spriteNum = 3, noticeNum = 3 },
			new PowerUpBonus { number = 5, name = "Heal", description = "Heals friendly units over time.", healAmt = 15f, spawntime = 7f, spriteNum = 4, noticeNum = 4 },
			new PowerUpBonus { number = 6, name = "Poison", description = "Poisons enemy units over time.", healAmt = -15f, spawntime = 7f, spriteNum = 5, noticeNum = 5 },
			new PowerUpBonus { number = 7, name = "Kill Champions", description = "Destroys every enemy champion.", isKillChamps = true, spriteNum = 6, noticeNum = 6 },
			new PowerUpBonus { number = 8, name = "Speed", description = "Speed up for friendly units.", speedUpAmt = 0.15f, spawntime = 10f, spriteNum = 7, noticeNum = 7 },
			new PowerUpBonus { number = 9, name = "Repair", description = "Repairs your towers.", isTowerRepair = true, spriteNum = 8, noticeNum = 8 },
			new PowerUpBonus { number = 10, name = "Catapult", description = "Your catapults fire at the enemy towers.", catapultDmg = 100, spriteNum = 9, noticeNum = 9 },
			new PowerUpBonus { number = 11, name = "Traps", description = "Traps appear on the battlefield.", trapNum = 2, spriteNum = 10, noticeNum = 10 }
		};
	}

	/// <summary>
	/// The assets the tables point to, from Resources/gamecontroller: the status effects
	/// (statusN), the hit effects and sounds of the bullets that hit towers, rocks or reap
	/// (bulletfxN and bulletsoundN, by BulletStats index) and the power-up pickups (powerupN, by
	/// PowerUpStats index).
	/// </summary>
	static void LoadPrefabs() {
		for (int i = 0; i < statusList.Length; i++) {
			statusList[i] = Resources.Load("gamecontroller/status" + i) as GameObject;
		}
		int[] withEffect = new int[] { 4, 7, 13, 14 };
		for (int i = 0; i < withEffect.Length; i++) {
			baseBulletStats[withEffect[i]].soldierEffect = Resources.Load("gamecontroller/bulletfx" + withEffect[i]) as GameObject;
			baseBulletStats[withEffect[i]].hitSound = Resources.Load("gamecontroller/bulletsound" + withEffect[i]) as AudioClip;
		}
		for (int i = 0; i < BulletStats.Length; i++) {
			BulletStats[i].Clone(baseBulletStats[i]);
		}
		for (int i = 0; i < EnemyBulletStats.Length; i++) {
			EnemyBulletStats[i].Clone(baseBulletStats[i]);
		}
		for (int i = 0; i < PowerUpStats.Length; i++) {
			PowerUpStats[i].powerUpObject = Resources.Load("gamecontroller/powerup" + i) as GameObject;
		}
	}

	static void ClearSlots() {
		powerUP1bns.Clear();
		powerUP2bns.Clear();
		powerUP3bns.Clear();
		powerUP4bns.Clear();
		epowerUP1bns.Clear();
		epowerUP2bns.Clear();
		epowerUP3bns.Clear();
		epowerUP4bns.Clear();
	}

	static void ClearSkills(int[] skills) {
		for (int i = 0; i < skills.Length; i++) {
			skills[i] = -1;
		}
	}

	#endregion

	#region Progression

	public static void SetResources(int gold, int winwood, int trimetal, int chronoseal, int bossbeam) {
		upgradeResource.gold = gold;
		upgradeResource.winwood = winwood;
		upgradeResource.trimetal = trimetal;
		upgradeResource.chronoseal = chronoseal;
		upgradeResource.bossbeam = bossbeam;
	}

	/// <summary>
	/// Takes num skill tokens and saves the rest; a negative num gives tokens.
	/// </summary>
	public static void SpendTokens(int num) {
		skillTokens -= num;
		PlayerPrefs.SetInt("UPGRADEtokens", skillTokens);
		PlayerPrefs.Save();
	}

	public static int CountSkillUnlocks() {
		return skillUnlocks.Length;
	}

	public static bool FoundSkillUnlock(int skillNum) {
		for (int i = 0; i < skillUnlocks.Length; i++) {
			if (skillUnlocks[i] == skillNum) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Unlocks the skill and saves the list. False when it was already unlocked.
	/// </summary>
	public static bool InsertSkillUnlock(int skillNum) {
		if (FoundSkillUnlock(skillNum)) {
			return false;
		}
		int[] longer = new int[skillUnlocks.Length + 1];
		for (int i = 0; i < skillUnlocks.Length; i++) {
			longer[i] = skillUnlocks[i];
		}
		longer[skillUnlocks.Length] = skillNum;
		skillUnlocks = longer;

		string tosave = string.Empty;
		for (int i = 0; i < skillUnlocks.Length; i++) {
			tosave += skillUnlocks[i].ToString();
			if (i < skillUnlocks.Length - 1) {
				tosave += "|";
			}
		}
		PlayerPrefs.SetString(SAVEskillUnlocks, tosave);
		PlayerPrefs.Save();
		return true;
	}

	static void LoadSkillUnlocks() {
		string strsave = PlayerPrefs.GetString(SAVEskillUnlocks, string.Empty);
		if (strsave == string.Empty) {
			skillUnlocks = new int[0];
			return;
		}
		string[] split = strsave.Split('|');
		skillUnlocks = new int[split.Length];
		for (int i = 0; i < split.Length; i++) {
			skillUnlocks[i] = int.Parse(split[i]);
		}
	}

	/// <summary>
	/// Maps a campaign army type to its index in the unit name tables. The random types pick a
	/// type: Randomo one of the four races, RandomoBOSS one of the bosses, RandomoALL any type that
	/// is not random.
	/// </summary>
	public static int GetArmyTypeInt(ArmyType army) {
		switch (army) {
			case ArmyType.Randomo:
				return Random.Range((int)ArmyType.Human, (int)ArmyType.Dwarf + 1);
			case ArmyType.RandomoBOSS:
				int[] bosses = new int[] { (int)ArmyType.UndeadBoss, (int)ArmyType.DemonBoss, (int)ArmyType.HumanMiniBoss };
				return bosses[Random.Range(0, bosses.Length)];
			case ArmyType.RandomoALL:
				// 16 types less the three random ones (6 to 8), which the pick skips.
				int pick = Random.Range(0, 13);
				if (pick >= (int)ArmyType.Randomo) {
					pick += 3;
				}
				return pick;
			default:
				return (int)army;
		}
	}

	/// <summary>
	/// The race of the player's towers (ArmyType numbering: 0 human, 1 goblin, 2 slime, 3 dwarf,
	/// 9 undead), read from the army number as TowerMaker builds it: 0-15 are four per race,
	/// 16-19 undead, 20-35 the second skins four per race, 36-37 human, 38-39 goblin.
	/// </summary>
	public static int CurrentArmyRace() {
		int army = botTowerCenterArmy;
		if (army < 16) {
			return army / 4;
		}
		if (army < 20) {
			return (int)ArmyType.UndeadArmy;
		}
		if (army < 36) {
			return (army - 20) / 4;
		}
		if (army < 38) {
			return (int)ArmyType.Human;
		}
		return (int)ArmyType.Goblin;
	}

	/// <summary>
	/// A cinema character's index in CharacterTemplateContainer.charTemplates, which follows the
	/// CharNames order.
	/// </summary>
	public static int GetCharacterNumber(CharNames name) {
		return (int)name;
	}

	#endregion

	#region Saved settings and flags

	/// <summary>
	/// Saves the tutorial switch, together with upgradeTutorialSkip, which the start screen clears
	/// when tutorials are switched back on.
	/// </summary>
	public static void SaveTutorialSetting(bool show) {
		showTutorial = show;
		PlayerPrefs.SetInt(SAVEtutorialSetting, show ? 1 : 0);
		PlayerPrefs.SetInt("upgradeTutorialSkip", upgradeTutorialSkip);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Achievement flags, stored as 1 or 0; the caller saves PlayerPrefs.
	/// </summary>
	public static bool GetBool(string key) {
		return PlayerPrefs.GetInt(key, 0) == 1;
	}

	public static void SetBool(string key, bool value) {
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	#endregion

	#region Scenes, screen and text

	public static void SetUnderway(bool underway) {
		UNDERWAY = underway;
	}

	/// <summary>
	/// Loads the scene at once. Scenes that need the "Loading" scene set nextLevel and load
	/// "Loading" themselves.
	/// </summary>
	public static void LoadLevel(string sceneName) {
		SceneManager.LoadScene(sceneName);
	}

	/// <summary>
	/// Moves button to screen pixel x, keeping world height y. zRes is the screen depth used for
	/// the conversion, zStart the button's world z. zCase is -999 at every call (no special case)
	/// and changes nothing.
	/// </summary>
	public static void PositionButton(GameObject button, float x, float zRes, float zStart, float zCase, float y) {
		Vector3 world = Camera.main.ScreenToWorldPoint(new Vector3(x, 0f, zRes));
		button.transform.position = new Vector3(world.x, y, zStart);
	}

	/// <summary>
	/// Pins button at screen pixel (x, y), measured from the bottom-left corner, at world z.
	/// </summary>
	public static void PositionLeftButton(GameObject button, float x, float y, float z) {
		Vector3 world = Camera.main.ScreenToWorldPoint(new Vector3(x, y, 0f));
		button.transform.position = new Vector3(world.x, world.y, z);
	}

	/// <summary>
	/// Like PositionLeftButton, with x measured from the right edge.
	/// </summary>
	public static void PositionRightButton(GameObject button, float x, float y, float z) {
		Vector3 world = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width - x, y, 0f));
		button.transform.position = new Vector3(world.x, world.y, z);
	}

	public static void TextWriter(TextMesh tm, string txt, Color col) {
		tm.text = txt;
		tm.color = col;
	}

	/// <summary>
	/// The first object named withName below fromGameObject (at any depth, inactive ones too), or
	/// null.
	/// </summary>
	public static GameObject getChildGameObject(GameObject fromGameObject, string withName) {
		Transform[] children = fromGameObject.transform.GetComponentsInChildren<Transform>(true);
		foreach (Transform child in children) {
			if (child.gameObject.name == withName) {
				return child.gameObject;
			}
		}
		return null;
	}

	#endregion

	#region Sharing and rating

	/// <summary>
	/// Opens the Facebook share dialog with the post's link, title, caption, description,
	/// picture and the page to return to.
	/// </summary>
	public static void ShareToFacebook(string link, string linkName, string linkCaption, string linkDescription, string pictureUrl, string redirectUrl) {
		Application.OpenURL("https://www.facebook.com/dialog/feed?link=" + Escape(link) +
			"&name=" + Escape(linkName) +
			"&caption=" + Escape(linkCaption) +
			"&description=" + Escape(linkDescription) +
			"&picture=" + Escape(pictureUrl) +
			"&redirect_uri=" + Escape(redirectUrl));
	}

	public static void ShareToTwitter(string text) {
		Application.OpenURL("https://twitter.com/intent/tweet?text=" + Escape(text));
	}

	/// <summary>
	/// Opens the game's page in the Play Store (the rate prompt asks for a Play Store rating).
	/// </summary>
	public static void RateApp() {
		Application.OpenURL("market://details?id=" + Application.identifier);
	}

	static string Escape(string text) {
		return System.Uri.EscapeDataString(text);
	}

	#endregion
}
