/*
 * Tracks one faction's gold counter, score display, power-up drops and four stored power-up slots
 * during a match. RollForPowerUp turns a match into a weighted random roll that yields a chest, a
 * coin or a trap, and chests and coins go through LaunchPowerUp to the spawner. SavePowerUp puts a
 * collected item into the first free slot in GodController's static slot data, and SpendPowerUp
 * later hands it to one effect builder. Each builder either applies a BulletBonus to units found
 * by tag or starts a timed mode that FixedUpdate ends once its lifetime has passed. Awake must run
 * before any roll, because dmc and pusL are fetched there.
 */
using UnityEngine;
using TMPro;

public class PowerUpMasterControl : MonoBehaviour {

	/// <summary>
	/// Chooses the side this component acts for. The effect builders treat any value other than
	/// "Friendly" as the enemy side, but SavePowerUp stores nothing unless the value is exactly
	/// "Friendly" or "Enemy".
	/// </summary>
	public string faction = "Friendly";
	public string enemyFaction = "Enemy";

	//Power ups and lifetimes
	public bool goYellow;
	/// <summary>
	/// The gold value shown on screen, which trails goldCount. Starting at -1 keeps it below any
	/// goldCount of zero or more, so the first FixedUpdate tick writes the text.
	/// </summary>
	int currentGold = -1;
	/// <summary>
	/// yellowStart is the Time.time when yellow mode began and yellowLifetime is its total length
	/// in seconds. Extra pickups add to the lifetime and leave the start unchanged.
	/// </summary>
	public float yellowStart, yellowLifetime;
	/// <summary>
	/// HUD slot objects, each with a SpriteRenderer. Both factions use the same four objects, and
	/// the faction decides which GodController slot set drives their icons.
	/// </summary>
	public GameObject powerUP1,powerUP2,powerUP3,powerUP4;

	/// <summary>
	/// Champion mode uses the same start and lifetime scheme as yellow mode, and FixedUpdate ends
	/// it.
	/// </summary>
	public bool goChampions;
	public float champStart, champLifetime;

	/// <summary>
	/// Time.time of the most recent SpawnChest. It starts at 0, so the 10 s chest cooldown in
	/// RollForPowerUp also applies during the first 10 s after startup.
	/// </summary>
	public float lastChest;
	/// <summary>
	/// Subtracted from every drop roll. It is set to 5 after a chest or in yellow mode and to 0
	/// after a coin, and it falls on a miss, so a run of misses raises later rolls.
	/// </summary>
	int chestPenalty;

	public int goldCount;							//store collected gold for store currency
	public TextMeshPro goldText;						//Writer for total gold collected
	/// <summary>
	/// The index WhichPowerUp returned last, kept to block immediate repeats. Starting at -1 lets
	/// any first pick through.
	/// </summary>
	int lastpowerup = -1;

	/// <summary>
	/// -1 makes the first FixedUpdate tick write the score text even when arcScore is 0.
	/// </summary>
	int currentScore = -1;
	public TextMeshPro scoreText;

	/// <summary>
	/// One-shot tutorial latches: seenPowerup is for the tutorial chest drop and seenPowerupIcon is
	/// for the arrow over a slot icon.
	/// </summary>
	public bool seenPowerup; 
	public bool seenPowerupIcon; 

	public GameObject gameController;						//link to gameController for information passing
	public GameObject diceControl;
	public GameObject[] miningRewards;

	DiceMasterControl dmc;

	public Vector3 powerupInstantiatePos;				//Where powerups are stored during play
	public GameObject tutorialArrow;
	
	string scoreWrit = "";

	PowerUpSpawner pusL;
	int lastDigits = 0;

	int[] digitSize = {94,94,94,85,65,55,45,45,45,45,45};

	/// <summary>
	/// Caches the dice controller and the left power-up spawner. diceControl must be assigned and
	/// GameController.current must already be set, because later rolls and dice-mode changes read
	/// these fields without checking them.
	/// </summary>
	void Awake()
	{
		dmc = diceControl.GetComponent<DiceMasterControl>();
		pusL = GameController.current.powerUpSpawnerL.GetComponent<PowerUpSpawner>();

	}

	/// <summary>
	/// InitGold seeds goldCount and currentGold, and InitPowerHUD restores the slot icons.
	/// currentScore is reset so the score is written on the first tick: -1 is less than an arcScore
	/// of 0, and it is not 5 behind, so it steps to 0 and is shown.
	/// </summary>
	void Start()
	{
		InitGold();
		InitPowerHUD();

		currentScore = -1;
	}

	/// <summary>
	/// While champion mode is running, a second pickup adds its lifetime, so two 10 s pickups give
	/// 20 s counted from the first start. Otherwise it starts the timer and switches on the
	/// champion spawn rate for this faction, which FixedUpdate switches off again.
	/// </summary>
	public void ActivateChampions(float lifetime)
	{
		if(goChampions == true)
		{
			champLifetime += lifetime;
		}
		else
		{
			goChampions = true;
			champStart = Time.time;
			champLifetime = lifetime;
			GameController.current.SetChampionSpawnRate(true,faction,99);
		}
	}

	/// <summary>
	/// Editor context-menu hook that runs a slow with speed -1 for 3 s as the friendly side, so it
	/// hits Enemy-tagged units.
	/// </summary>
	[ContextMenu("ActivateSlow")]
	public void DoActivateSlow()
	{

		ActivateSlow(-1f,3f,"Friendly");
	}
	/// <summary>
	/// Builds a slowing debuff and applies it to the opposing tag. "Friendly" targets Enemy-tagged
	/// objects and any other faction targets Friendly-tagged ones. Each tagged object is expected
	/// to carry a PlayerAI. In a campaign with a boss name set, the boss parts are slowed as well.
	/// </summary>
	public void ActivateSlow(float speed, float lifetime, string faction)
	{
		BulletBonus bb = new BulletBonus();
		bb.name = "dice-speedDOWN";
		bb.isBoon = false;
		bb.lifetime = 3.0f;
		bb.dieOnImpact = false;
		bb.targetType = 0; //friendlies
		bb.bnsSpeed = speed;
		bb.duration = lifetime;
		bb.overTime = true;
		bb.fxNum = 8;
		bb.colorGroup = "orange";
		GameObject[] targets;
		if (faction == "Friendly")
		{
			targets = GameObject.FindGameObjectsWithTag("Enemy");
		}
		else
		{
			targets = GameObject.FindGameObjectsWithTag("Friendly");
		}
		
		foreach(GameObject pg in targets)
		{
			pg.GetComponent<PlayerAI>().InfectUnit(bb, false);
		}
		if(GodController.gameType == GodController.GameType.Campaign && GodController.bossName != "")
		{
			InfectBoss(bb, false);
		}
	}
	 
	/// <summary>
	/// Same pattern as ActivateSlow, but poisonamt goes into bnsHeal, so the caller passes a
	/// negative amount (SpendPowerUp passes healAmt when it is below 0). showit is forwarded to
	/// every unit and to the boss parts.
	/// </summary>
	public void ActivatePoison(float poisonamt, float lifetime, string faction, bool showit)
	{
		BulletBonus bb = new BulletBonus();
		bb.name = "dice-healthDOWN";
		bb.isBoon = false;
		bb.lifetime = 3.0f;
		bb.dieOnImpact = false;
		bb.targetType = 0; //friendlies
		bb.bnsHeal = poisonamt;
		bb.duration = lifetime;
		bb.overTime = true;
		bb.fxNum = 10;
		bb.colorGroup = "orange";

		GameObject[] targets;
		if (faction == "Friendly")
		{
			targets = GameObject.FindGameObjectsWithTag("Enemy");
		}
		else
		{
			targets = GameObject.FindGameObjectsWithTag("Friendly");
		}
		
		foreach(GameObject pg in targets)
		{
			pg.GetComponent<PlayerAI>().InfectUnit(bb, showit);
		}
		if(GodController.gameType == GodController.GameType.Campaign && GodController.bossName != "")
		{
			InfectBoss(bb, showit);
		}
	}

	/// <summary>
	/// Applies a -999999 heal over 100 s only to opposing units whose PlayerAI reports IsChampion.
	/// Other units and bosses are left alone.
	/// </summary>
	void ActivateKillChamp(string faction)
	{
		BulletBonus bb = new BulletBonus();
		bb.name = "dice-healthDOWN";
		bb.isBoon = false;
		bb.lifetime = 3.0f;
		bb.dieOnImpact = false;
		bb.targetType = 0; //friendlies
		bb.bnsHeal = -999999.0f;
		bb.duration = 100.0f;
		bb.overTime = true;
		bb.fxNum = 10;
		bb.colorGroup = "orange";

		GameObject[] targets;
		if (faction == "Friendly")
		{
			targets = GameObject.FindGameObjectsWithTag("Enemy");
		}
		else
		{
			targets = GameObject.FindGameObjectsWithTag("Friendly");
		}
		
		foreach(GameObject pg in targets)
		{
			if(pg.GetComponent<PlayerAI>().IsChampion())
			{
				pg.GetComponent<PlayerAI>().InfectUnit(bb, false);
			}

		}

	}

	/// <summary>
	/// Boon builder: unlike the debuffs, the faction's own tag is targeted, so "Friendly" heals
	/// Friendly-tagged units. Bosses are not included.
	/// </summary>
	public void ActivateHeal(float healamt, float lifetime, string faction)
	{
		BulletBonus bb = new BulletBonus();
		bb.name = "dice-HEALTHup";
		bb.isBoon = true;
		bb.lifetime = 3.0f;
		bb.dieOnImpact = false;
		bb.targetType = 0; //friendlies
		bb.bnsHeal = healamt;
		bb.duration = lifetime;
		bb.overTime = true;
		bb.fxNum = 11;
		bb.colorGroup = "green";
		
		GameObject[] targets;
		if (faction == "Friendly")
		{
			targets = GameObject.FindGameObjectsWithTag("Friendly");
		}
		else
		{
			targets = GameObject.FindGameObjectsWithTag("Enemy");
		}

		if(targets != null)
		{
			foreach(GameObject pg in targets)
			{
				pg.GetComponent<PlayerAI>().InfectUnit(bb, false);

			}
		}
	}

	/// <summary>
	/// Speed boon for the faction's own tag, built the same way as ActivateHeal.
	/// </summary>
	public void ActivateSpeed(float spdamt, float lifetime, string faction)
	{
		BulletBonus bb = new BulletBonus();
		bb.name = "dice-SPEEDup";
		bb.isBoon = true;
		bb.lifetime = 3.0f;
		bb.dieOnImpact = false;
		bb.targetType = 0; //friendlies
		bb.bnsSpeed = spdamt;
		bb.duration = lifetime;
		bb.overTime = true;
		bb.fxNum = 9;
		bb.colorGroup = "green";
		
		GameObject[] targets;
		if (faction == "Friendly")
		{
			targets = GameObject.FindGameObjectsWithTag("Friendly");
		}
		else
		{
			targets = GameObject.FindGameObjectsWithTag("Enemy");
		}
		
		foreach(GameObject pg in targets)
		{
			pg.GetComponent<PlayerAI>().InfectUnit(bb, false);
		}
	}

	/// <summary>
	/// Extends the running yellow mode, or starts it and switches the dice to Dynamite in mining
	/// battles and to Yellows otherwise. FixedUpdate later restores Mining or Normal to match.
	/// </summary>
	public void ActivateYellows(float lifetime, string faction)
	{
		if(goYellow == true)
		{
			yellowLifetime += lifetime;
		}
		else
		{
			goYellow = true;
			yellowStart = Time.time;
			yellowLifetime = lifetime;
			//TURN ON YELLOW DICE
			if(GodController.battleType == GodController.BattleType.Mining)
			{
				dmc.diceMode = DiceMasterControl.DiceMode.Dynamite;
			}
			else
			{
				dmc.diceMode = DiceMasterControl.DiceMode.Yellows;
			}
		}
	}

	/// <summary>
	/// Counts decimal digits of currentGold by integer division, capped at 6. For example, 4321 /
	/// 1000 = 4 &gt; 0 gives 4. Zero and the initial -1 give 0, and 1,000,000 still gives 6.
	/// </summary>
	int GetDigits()
	{
		int result = 0;

		if(currentGold /100000 >0)
		{
			result = 6;
		}
		else if(currentGold  /10000 >0)
		{
			result = 5;
		}
		else if(currentGold /1000 >0)
		{
			result = 4;
		}
		else if(currentGold /100 >0)
		{
			result = 3;
		}
		else if(currentGold /10 >0)
		{
			result = 2;
		}
		else if(currentGold /1 >0)
		{
			result = 1;
		}
		return result;
	}
	
	/// <summary>
	/// Runs per physics tick. It animates gold and score toward their totals, then expires the
	/// yellow and champion timers.
	/// </summary>
	void FixedUpdate()
	{
		if(currentGold < goldCount)
		{
			// Counts up in steps of 15 while more than 15 behind, then by 1. For example, going
			// from 0 to 40 passes through 15 and 30, then 31 to 40, which takes 12 ticks.
			if(goldCount - currentGold >15)
			{
				currentGold += 15;
			}
			else
			currentGold ++;
			
			int digits = GetDigits();
			if(digits != lastDigits)
			{
				lastDigits = digits;
			}
			if(goldText != null)
			{
				goldText.text = currentGold.ToString();
			}
			
		}

		if(currentScore < GodController.arcScore)
		{
			// More than 5 behind jumps straight to the total. For example, from 10 toward 20 jumps
			// at once, while from 17 toward 20 counts 18, 19, 20 over three ticks.
			if(currentScore < GodController.arcScore -5)
			{
				currentScore = GodController.arcScore;
			}
			else
			currentScore++;

			ScoreWriter(currentScore.ToString());
			scoreWrit = "A";

		}
		//Power Up Timers Below
		if(goYellow == true && Time.time - yellowStart > yellowLifetime)
		{
			//TURN OFF YELLOW DICE
			if(GodController.battleType != GodController.BattleType.Mining)
			{
				// Yellow mode has expired: the dice return to Normal, or to Mining in mining
				// battles.
				dmc.diceMode = DiceMasterControl.DiceMode.Normal;
			}
			else
			{
				dmc.diceMode = DiceMasterControl.DiceMode.Mining;
			}
			goYellow = false;
			// Zeroing the timer makes the next ActivateYellows start fresh instead of extending an
			// expired run.
			yellowStart = yellowLifetime = 0;
		}

		// Champion expiry mirrors the yellow one and switches the boosted spawn rate off for this
		// faction.
		if(goChampions == true && Time.time - champStart > champLifetime)
		{
			goChampions = false;
			champStart = champLifetime = 0;
			GameController.current.SetChampionSpawnRate(false,faction,99);

		}


	}

	void ScoreFader(float scoreFade)
	{
		if(GodController.gameType == GodController.GameType.TwoPlayer)
		{
		}
		else
		{
		}
	}

	void ScoreWriter(string txt)
	{
		if(scoreText != null)
		{
			scoreText.text = txt;
		}	
	}

	/// <summary>
	/// Adds amt to the store for the current mode. Arcade adds to the static totals and saves the
	/// collected total to PlayerPrefs under a key ending in the difficulty. Campaign adds to the
	/// adventure. Two-player adds to this faction's pool. goldCount always grows, and FixedUpdate
	/// animates the change.
	/// </summary>
	public void GetGold(int amt)
	{

		if(GodController.gameType == GodController.GameType.Arcade)
		{
			GodController.arcGold += amt;
			GodController.thisGoldCollected += amt;
			PlayerPrefs.SetInt("SAVEgoldCollected" + GodController.difficulty.ToString(),GodController.thisGoldCollected);
		}
		else if(GodController.gameType == GodController.GameType.Campaign)
		{
			OverWorldDataLoader.camp.adventure.AddGold(amt);
			GodController.thisGoldCollected += amt;

		}
		else if (GodController.gameType == GodController.GameType.TwoPlayer)
		{
			if(faction == "Friendly")
			GodController.friendGold += amt;
			else 
			GodController.enemyGold += amt;
		}
		goldCount += amt;
	}

	int WhichPowerUp()
	{

		// Random.Range with ints excludes the upper bound, so this picks 1 to
		// maxPowerUpArrayLength - 1. Index 11 in two-player, or any pick while traps are off, is
		// redrawn from 0 to 9. That range includes 0, the entry SpawnCoin clones for coins.
		int num = Random.Range(1,GodController.maxPowerUpArrayLength);
		if(num == 11 && GodController.gameType == GodController.GameType.TwoPlayer 
		   || GodController.NOTRAPS == true)
		{
			num = Random.Range(0,10);
		}
		//No repeats
		if(num == lastpowerup)
		{
			num = WhichPowerUp();
		}
		else
		{
			lastpowerup = num;
		}
		return num;
	}

	/// <summary>
	/// Clones the coin template and draws its amount from 1 to upper - 1. For arcade with
	/// difficulty 1, level 4 and soldierLevel 10, upper is 5 + 1 + 2 + 2 = 10, giving 1 to 9.
	/// </summary>
	public void SpawnCoin()
	{

		PowerUpBonus bb = new PowerUpBonus();
		bb.Clone(GodController.PowerUpStats[0]);	//Coin data storage
		
		if(GodController.gameType == GodController.GameType.Arcade)
		{
			bb.coinAmt = Random.Range(1,5 + GodController.difficulty + (GodController.level/2) + (int)(GodController.soldierLevel*.2f));
			// Late in the cooldown clock, coins shrink: above 120 a coin is always 1, and above 90
			// the amount becomes n / 10 + 1, so 9 gives 1 and 25 gives 3.
			if(GameController.current.cooldownClock>120)
			{
				bb.coinAmt = 1;
			}
			else if(GameController.current.cooldownClock>90)
			{
				bb.coinAmt = (bb.coinAmt/10)+1;
			}
		}
		else if(GodController.gameType == GodController.GameType.TwoPlayer)
		{
			bb.coinAmt = Random.Range(1,5 + (int)(GodController.level*1.5f));
		}
		else if(GodController.gameType == GodController.GameType.Campaign)
		{
			bb.coinAmt = Random.Range(1,5 + (int)(OverWorldDataLoader.camp.adventure.tempArmy.goldfind*1.5f));
		}
		LaunchPowerUp(bb);
	}

	/// <summary>
	/// barrier and chestPenalty are subtracted from the roll, so a negative barrier makes drops
	/// more likely. In mining battles nothing drops from here.
	/// </summary>
	public void RollForPowerUp(int matchNum)
	{
		if(GodController.NOPOWERUPS)
		{
			return;
		}

		int roll;
		int barrier = 0;
		// Within 10 s of the last chest, the roll is lowered by 35, or by 95 when the dice are
		// Yellows. Otherwise, a match above 2 on non-yellow dice gets -50 - 2 × level. For
		// example, level 5 gives -60, which raises the roll by 60.
		if(Time.time - lastChest < 10)
		{
			barrier = 35;
			if(dmc.diceMode == DiceMasterControl.DiceMode.Yellows)
			{
				barrier += 60;
			}
		}
		else if(matchNum >2 && dmc.diceMode != DiceMasterControl.DiceMode.Yellows)
		{
			barrier = -50 - (GodController.level*2);
		}
		// Yellow dice add 45 more and set the penalty to 5, which holds back drops while yellows
		// run.
		if(dmc.diceMode == DiceMasterControl.DiceMode.Yellows)
		{
			barrier += 45;
			chestPenalty = 5;
		}
		if(GodController.battleType == GodController.BattleType.Mining)
		{
		}
		else
		{
			// In a campaign, traps are blocked by the current campaign point's noSpawningTraps
			// flag or by trapsUnlocked below 999. Elsewhere only NOTRAPS blocks them.
			bool canSpawnTraps = true;
			if(GodController.gameType == GodController.GameType.Campaign)
			{
				if(OverWorldDataLoader.camp.adventure.campaign[OverWorldDataLoader.camp.adventure.campaignPointer].noSpawningTraps)
				{
					canSpawnTraps = false;
				}
				else if(OverWorldDataLoader.camp.adventure.trapsUnlocked < 999)
				{
					canSpawnTraps = false;
				}
			}
			else if(GodController.NOTRAPS)
			{
				canSpawnTraps = false;
			}
			if(matchNum > 2)
			{
				PowerUpBonus bb = new PowerUpBonus();
				// Big match, rolled from 1 to 99: 60 or more gives a chest, 30 or more a coin, and
				// 5 or more a trap (never in two-player). Anything lower is a miss that drops the
				// penalty by 10. For example, a draw of 20 with barrier -60, penalty 0 and
				// soldierLevel 0 rolls 80, which is a chest.
				roll = Random.Range(1,100) - barrier - chestPenalty + GodController.soldierLevel;

				if(roll >= 60)
				{
					SpawnChest(bb);
					chestPenalty = 5;
				}
				else if(roll >= 30)
				{
					bb.Clone(GodController.PowerUpStats[0]);
					if(GodController.gameType == GodController.GameType.Arcade)
					{
						bb.coinAmt = Random.Range(1,5 + GodController.difficulty + GodController.level + (int)(GodController.soldierLevel*.2f));
					}
					else if(GodController.gameType == GodController.GameType.TwoPlayer)
					{
						bb.coinAmt = Random.Range(1,5 + (int)(GodController.level*1.5f));
					}
					else if(GodController.gameType == GodController.GameType.Campaign)
					{
						bb.coinAmt = Random.Range(1,5 + (int)(OverWorldDataLoader.camp.adventure.tempArmy.goldfind*1.5f));
					}
					LaunchPowerUp(bb);
					chestPenalty = 0;
				}
				else if(roll >= 5 && GodController.gameType != GodController.GameType.TwoPlayer)
				{
					if(canSpawnTraps)
					{	
						pusL.SpawnTrap();
					}
					
				}
				else
				{
					chestPenalty -= 10;
				}

			}
			else if(matchNum > 1)
			{
				PowerUpBonus bb = new PowerUpBonus();
				// A two-dice match rolls 0 to 99 plus level against stricter bars: 95 for a chest
				// and 50 for a coin. A miss lowers the penalty by only 1.
				roll = Random.Range(0,100) - barrier - chestPenalty + GodController.level;
				
				if(roll >= 95)
				{
					SpawnChest(bb);
					chestPenalty = 5;
				}
				else if(roll >= 50)
				{
					bb.Clone(GodController.PowerUpStats[0]);
					if(GodController.gameType == GodController.GameType.Arcade)
					{
						bb.coinAmt = Random.Range(1,2 + GodController.difficulty + (int)(GodController.soldierLevel*.5f));
					}
					else if(GodController.gameType == GodController.GameType.TwoPlayer)
					{
						bb.coinAmt = Random.Range(1,5 + (int)(GodController.level*1.5f));
					}
					else if(GodController.gameType == GodController.GameType.Campaign)
					{
						bb.coinAmt = Random.Range(1,2 + (int)(OverWorldDataLoader.camp.adventure.tempArmy.goldfind*1.5f));
					}
					LaunchPowerUp(bb);
					
					chestPenalty = 0;
					
				}
				else if(roll >= 5 && GodController.gameType != GodController.GameType.TwoPlayer)
				{
					if(canSpawnTraps)
					{
						print("SPAWNING ANYWAYS: " + canSpawnTraps);
						pusL.SpawnTrap();
					}
				}
				else
				{
					chestPenalty--;
				}
			}

		}
	}


	/// <summary>
	/// Picks a non-repeating power-up index, clones its stats into pu and launches it. Stamping
	/// lastChest starts the 10 s window in which RollForPowerUp lowers rolls.
	/// </summary>
	public void SpawnChest(PowerUpBonus pu)
	{
		int rand = WhichPowerUp();
		pu.Clone(GodController.PowerUpStats[rand]);
		LaunchPowerUp(pu);
		lastChest = Time.time;
	}

	/// <summary>
	/// Only the first drop in arcade level 1 at difficulty 0 with the tutorial on is flagged as a
	/// tutorial drop, and seenPowerup latches so later drops are normal.
	/// </summary>
	public void LaunchPowerUp(PowerUpBonus pu)
	{

		bool tutorialDrop = false;
		
		//TUTORIAL FOR CHEST 
		if(GodController.level == 1 && GodController.difficulty == 0 && GodController.gameType == GodController.GameType.Arcade && seenPowerup == false && GodController.showTutorial)
		{
			seenPowerup = true;
			tutorialDrop = true;
		}
		
		pusL.SpawnObject(pu,tutorialDrop);
	}
	
	/// <summary>
	/// A slot is free when its initTime is 0. The item is cloned into the first free slot of this
	/// faction's set, and the slot is stamped with Time.time to mark it taken. Returns the slot
	/// number from 1 to 4, or -1 when all four are full or the faction is neither "Friendly" nor
	/// "Enemy". The icon is shown only for a non-negative spriteNum, and only friendly slots can
	/// show the tutorial arrow.
	/// </summary>
	public int SavePowerUp(PowerUpBonus pu)
	{
		if(faction == "Friendly")
		{
			if(GodController.powerUP1bns.initTime == 0)
			{
				GodController.powerUP1bns.Clone(pu);
				GodController.powerUP1bns.initTime = Time.time;
				if(GodController.powerUP1bns.spriteNum >=0)
				{
					powerUP1.GetComponent<SpriteRenderer>().enabled = true;
					powerUP1.GetComponent<SpriteRenderer>().sprite = GameController.current.powerUpSprites[GodController.powerUP1bns.spriteNum];
				}
				
				CheckTutorial(powerUP1);
				return 1;
			}
			else if(GodController.powerUP2bns.initTime == 0)
			{
				GodController.powerUP2bns.Clone(pu);
				GodController.powerUP2bns.initTime = Time.time;
				if(GodController.powerUP2bns.spriteNum >=0)
				{
					powerUP2.GetComponent<SpriteRenderer>().enabled = true;
					powerUP2.GetComponent<SpriteRenderer>().sprite = GameController.current.powerUpSprites[GodController.powerUP2bns.spriteNum];
				}
				CheckTutorial(powerUP2);
				return 2;
			}
			else if(GodController.powerUP3bns.initTime == 0)
			{
				GodController.powerUP3bns.Clone(pu);
				GodController.powerUP3bns.initTime = Time.time;
				if(GodController.powerUP3bns.spriteNum >=0)
				{
					powerUP3.GetComponent<SpriteRenderer>().enabled = true;
					powerUP3.GetComponent<SpriteRenderer>().sprite = GameController.current.powerUpSprites[GodController.powerUP3bns.spriteNum];
				}
				CheckTutorial(powerUP3);
					return 3;
			}
			else if(GodController.powerUP4bns.initTime == 0)
			{
				GodController.powerUP4bns.Clone(pu);
				GodController.powerUP4bns.initTime = Time.time;
				if(GodController.powerUP4bns.spriteNum >=0)
				{
					powerUP4.GetComponent<SpriteRenderer>().enabled = true;
					powerUP4.GetComponent<SpriteRenderer>().sprite = GameController.current.powerUpSprites[GodController.powerUP4bns.spriteNum];
				}
				CheckTutorial(powerUP4);
				return 4;
			}
			return -1;
		}
		else if(faction == "Enemy")
		{
			
			if(GodController.epowerUP1bns.initTime == 0)
			{
				GodController.epowerUP1bns.Clone(pu);
				GodController.epowerUP1bns.initTime = Time.time;
				if(GodController.epowerUP1bns.spriteNum >=0)
				{
					powerUP1.GetComponent<SpriteRenderer>().enabled = true;
					powerUP1.GetComponent<SpriteRenderer>().sprite = GameController.current.powerUpSprites[GodController.epowerUP1bns.spriteNum];
				}
				
				return 1;
			}
			else if(GodController.epowerUP2bns.initTime == 0)
			{
				GodController.epowerUP2bns.Clone(pu);
				GodController.epowerUP2bns.initTime = Time.time;
				if(GodController.epowerUP2bns.spriteNum >=0)
				{
					powerUP2.GetComponent<SpriteRenderer>().enabled = true;
					powerUP2.GetComponent<SpriteRenderer>().sprite = GameController.current.powerUpSprites[GodController.epowerUP2bns.spriteNum];
				}

				return 2;
			}
			else if(GodController.epowerUP3bns.initTime == 0)
			{
				GodController.epowerUP3bns.Clone(pu);
				GodController.epowerUP3bns.initTime = Time.time;
				if(GodController.epowerUP3bns.spriteNum >=0)
				{
					powerUP3.GetComponent<SpriteRenderer>().enabled = true;
					powerUP3.GetComponent<SpriteRenderer>().sprite = GameController.current.powerUpSprites[GodController.epowerUP3bns.spriteNum];
				}
				return 3;
			}
			else if(GodController.epowerUP4bns.initTime == 0)
			{
				GodController.epowerUP4bns.Clone(pu);
				GodController.epowerUP4bns.initTime = Time.time;
				if(GodController.epowerUP4bns.spriteNum >=0)
				{
					powerUP4.GetComponent<SpriteRenderer>().enabled = true;
					powerUP4.GetComponent<SpriteRenderer>().sprite = GameController.current.powerUpSprites[GodController.epowerUP4bns.spriteNum];
				}
				return 4;
			}
			return -1;

		}
		return -1;
	}

	/// <summary>
	/// One-shot tutorial arrow under the same conditions as the tutorial drop. It is rotated 180°
	/// about Z, offset one unit down and one unit along -z, and parented to the slot so it follows
	/// the slot. Its reference is handed to GameController.
	/// </summary>
	void CheckTutorial(GameObject temp)
	{

		if(GodController.level == 1 && GodController.difficulty == 0 && GodController.gameType == GodController.GameType.Arcade && seenPowerupIcon == false && GodController.showTutorial)
		{
			Quaternion t = Quaternion.Euler(0.0f, 0.0f, 180f);
			GameObject efx = Instantiate(tutorialArrow, temp.transform.position + Vector3.down*1 + Vector3.back*1, t) as GameObject;
			efx.transform.parent = temp.transform;
			seenPowerupIcon = true;
			GameController.current.tutorialArrowRef = efx;
		}

	}
	/// <summary>
	/// Dispatches on the first matching field in this order, so an item with both healAmt &gt; 0
	/// and speedUpAmt &gt; 0 only heals. Every call adds 50 × (level + 1) to the score, which is
	/// 150 at level 2. It then posts noticeNum, negated for the enemy side, and clears pu.
	/// </summary>
	public void SpendPowerUp(PowerUpBonus pu)
	{
		if(pu.isBallista == true)
		{
			GameController.current.ActivateBallistas(pu.spawntime, faction,99);	
		}
		else if(pu.isYellows == true)
		{
			ActivateYellows(pu.spawntime, faction);
		}
		else if(pu.isChampionSpawn== true)
		{
			ActivateChampions(pu.spawntime);
		}
		else if(pu.speedDownAmt < 0)
		{
			ActivateSlow(pu.speedDownAmt, pu.spawntime, faction);
		}
		else if(pu.healAmt > 0)
		{
			ActivateHeal(pu.healAmt, pu.spawntime, faction);
		}
		else if(pu.healAmt < 0)
		{
			ActivatePoison(pu.healAmt, pu.spawntime, faction, false);
		}
		else if(pu.isKillChamps== true)
		{
			ActivateKillChamp(faction);
		}
		else if(pu.speedUpAmt > 0)
		{
			ActivateSpeed(pu.speedUpAmt, pu.spawntime, faction);

		}
		else if(pu.isTowerRepair == true)
		{
			GameController.current.ActivateTowerRepair(faction, 99);	
		}
		else if(pu.catapultDmg > 0)
		{
			GameController.current.ActivateCatapult(faction);	
		}
		else if(pu.trapNum > 0)
		{
			GameController.current.ActivateTraps(pu.trapNum);	
		}

		GodController.arcScore += 50 * (GodController.level+1);
		// Zeroing initTime is the condition SavePowerUp tests when it looks for a free slot.
		pu.initTime = 0;

		if(faction == "Enemy")
		{
			GameController.current.pudm.AddEffect(pu.noticeNum *-1);
		}
		else
		{
			GameController.current.pudm.AddEffect(pu.noticeNum);
		}
		
		//Clear stored values
		pu.Clear();
	}

	/// <summary>
	/// Restores the slot icons from the stored slots when the scene starts. A slot shows an
	/// icon only when the name is set and spriteNum is not negative.
	/// </summary>
	void InitPowerHUD()
	{

		// Unlike SavePowerUp, any faction other than "Friendly" reads the enemy slot set here.
		if(faction == "Friendly")
		{
			if(GodController.powerUP1bns.name != null && GodController.powerUP1bns.spriteNum >=0)
			{
				powerUP1.GetComponent<SpriteRenderer>().enabled = true;
				powerUP1.GetComponent<SpriteRenderer>().sprite = GameController.current.powerUpSprites[GodController.powerUP1bns.spriteNum];
			}
			else
			{
				powerUP1.GetComponent<SpriteRenderer>().enabled = false;
			}
			if(GodController.powerUP2bns.name != null && GodController.powerUP2bns.spriteNum >=0)
			{
				powerUP2.GetComponent<SpriteRenderer>().enabled = true;
				powerUP2.GetComponent<SpriteRenderer>().sprite = GameController.current.powerUpSprites[GodController.powerUP2bns.spriteNum];
			}
			else
			{
				powerUP2.GetComponent<SpriteRenderer>().enabled = false;
			}
			if(GodController.powerUP3bns.name != null && GodController.powerUP3bns.spriteNum >=0)
			{
				powerUP3.GetComponent<SpriteRenderer>().enabled = true;
				powerUP3.GetComponent<SpriteRenderer>().sprite = GameController.current.powerUpSprites[GodController.powerUP3bns.spriteNum];
			}
			else
			{
				powerUP3.GetComponent<SpriteRenderer>().enabled = false;
			}
			if(GodController.powerUP4bns.name != null && GodController.powerUP4bns.spriteNum >=0)
			{
				powerUP4.GetComponent<SpriteRenderer>().enabled = true;
				powerUP4.GetComponent<SpriteRenderer>().sprite = GameController.current.powerUpSprites[GodController.powerUP4bns.spriteNum];
			}
			else
			{
				powerUP4.GetComponent<SpriteRenderer>().enabled = false;
			}
		}
		else
		{
			if(GodController.epowerUP1bns.name != null && GodController.epowerUP1bns.spriteNum >=0)
			{
				powerUP1.GetComponent<SpriteRenderer>().enabled = true;
				powerUP1.GetComponent<SpriteRenderer>().sprite = GameController.current.powerUpSprites[GodController.epowerUP1bns.spriteNum];
			}
			else
			{
				powerUP1.GetComponent<SpriteRenderer>().enabled = false;
			}
			if(GodController.epowerUP2bns.name != null && GodController.epowerUP2bns.spriteNum >=0)
			{
				powerUP2.GetComponent<SpriteRenderer>().enabled = true;
				powerUP2.GetComponent<SpriteRenderer>().sprite = GameController.current.powerUpSprites[GodController.epowerUP2bns.spriteNum];
			}
			else
			{
				powerUP2.GetComponent<SpriteRenderer>().enabled = false;
			}
			if(GodController.epowerUP3bns.name != null && GodController.epowerUP3bns.spriteNum >=0)
			{
				powerUP3.GetComponent<SpriteRenderer>().enabled = true;
				powerUP3.GetComponent<SpriteRenderer>().sprite = GameController.current.powerUpSprites[GodController.epowerUP3bns.spriteNum];
			}
			else
			{
				powerUP3.GetComponent<SpriteRenderer>().enabled = false;
			}
			if(GodController.epowerUP4bns.name != null && GodController.epowerUP4bns.spriteNum >=0)
			{
				powerUP4.GetComponent<SpriteRenderer>().enabled = true;
				powerUP4.GetComponent<SpriteRenderer>().sprite = GameController.current.powerUpSprites[GodController.epowerUP4bns.spriteNum];
			}
			else
			{
				powerUP4.GetComponent<SpriteRenderer>().enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Loads goldCount from the store for the current mode. Arcade and two-player leave currentGold
	/// at -1, so the counter rolls up from there to the saved total.
	/// </summary>
	void InitGold()
	{
		if(GodController.gameType == GodController.GameType.TwoPlayer)
		{
			if(faction == "Friendly")
			{
				goldCount = GodController.friendGold;
			}
			else
			{
				goldCount = GodController.enemyGold;
			}
		}
		else if(GodController.gameType == GodController.GameType.Arcade)
		{
			goldCount = GodController.arcGold;
		}
		else if(GodController.gameType == GodController.GameType.Campaign)
		{
			currentGold = goldCount = OverWorldDataLoader.camp.adventure.gold;
		}
		// In a campaign, currentGold is set one below the saved gold, so the first tick writes the
		// real value without a visible count-up.
		if(GodController.gameType == GodController.GameType.Campaign)
			currentGold = OverWorldDataLoader.camp.adventure.gold-1;
	}

	/// <summary>
	/// Spawns the mining reward prefab at index which, at pos, unrotated.
	/// </summary>
	public void SpawnMinePowerup(int which, Vector3 pos)
	{
		Instantiate(miningRewards[which], pos, Quaternion.identity);
	}

	/// <summary>
	/// Skipped when campaignNum is 3. Otherwise it finds the scene's BossMaster and infects each
	/// element whose matching entry in the alive array, same index, is true.
	/// </summary>
	void InfectBoss(BulletBonus bullet, bool showit)
	{
		if(OverWorldDataLoader.camp.adventure.campaignNum == 3) return;

		BossMaster mb = FindObjectOfType<BossMaster>();

		for(int i = 0 ; i < mb.elements.Length ; i ++)
		{
			if(mb.alive[i] == true)
			{
				mb.elements[i].InfectUnit(bullet, showit);
			}
		}
	}
}
