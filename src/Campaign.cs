using UnityEngine;

// A campaign class represents the next battle, and all of its information that the player's decisions contribute to.
public class Campaign : MonoBehaviour
{
    /// <summary>
    /// Per-battle setup data. Clone copies only part of it, so towers, spawnrate bonuses and flags
    /// keep the target's own values.
    /// </summary>
    public int		victoryCondition;


	// STORY INFO
	public string   storyRefBegin = string.Empty;
	public string	storyRefWin	  = string.Empty;
	public string	bossName	  = string.Empty;

    public int      stereotype = 0;

	public int		enemyLevel;			// levels that influence army counts
	public int 		enemyLevelAugment;	// increases enemyLevel based on lone adventurer ruleset
	public string   mapLevel;
	
	public Color	whichTint					= Color.white;
	
	// enemy head count and percent of sprite fill based
    public int[]           enemyCounts;         // 0-12 columns (1+1+2+2+3+3 = 12)

	// total number of unique soldiers and champions that can be instantiated on this Battle Map
	public ArmyType[]		enemyUnit;			// every possible active enemy unit in battle
	public ArmyType[]		enemyChamp;			// every possible active enemy unit in battle
	public ArmyType[]		friendlyUnit;       // every possible helper unit in battle
	public ArmyType[]		friendlyChamp;       // every possible helper unit in battle

	public float[]			boulders;			// boulder spawn frequencies 1-4
	public int[]			boulderTypes;		// 0 small 1 large
	public bool				randomBoulders;
	public int[]            enemyTowerHPBonus;         // array of bonus HP for each enemy tower
    public int[]            friendlyTowerHPBonus;         // array of bonus HP for each friendly tower
    public float[]			activateEnemyBallistas;		// time to turn on each enemy ballista tower
    public float[]          enemyTowerSpeed;            // array of turn speeds for each enemy tower
    public int[]            friendlyTowerSpeed;            // array of turn speeds for each friendly tower
    public int[]			enemyChampSpawnrate;		// array of spawnrates for each enemy tower
    public int[]            friendlyChampSpawnrateBonus;		// array of spawn speeds for each friendly tower

	public int				enemyCounterattack 					= 40; // percent to riposte an outnumber attack

	public float		commandBuffFreq			= 120.0f;	// how often buffs are given
	public float		commandBuffRange		= 62.0f;	// how close a lord must be to buff the unit
	public int			commandBuffChance		= 30;		// percent chance to buff each cycle

	public GameObject[]	insertElements;
	public bool			noSpawningTraps;
	public bool			disableCampaign			= false;
	public bool			disableMine				= false;
	public bool			disableArtifacts		= false;
	public bool			noSkillsAllowed			= false;

	// extra tut
	public string		extraTut = string.Empty;
	public bool			extraTutShow = false;

	public float		GetBuffFrequency() { return commandBuffFreq; }
	public float		GetBuffRange() { return commandBuffRange; }
	public int			GetBuffChance() { return commandBuffChance; }

	public int			GetEnemyChampSpawnLength() { return enemyChampSpawnrate.Length; }
	public int			GetFriendlyChampSpawnLength() { return friendlyChampSpawnrateBonus.Length; }
	public int			GetFriendlyTowerHPBonusLength() { return friendlyTowerHPBonus.Length; }
	public int			GetFriendTowerHPBonus(int slot) { return friendlyTowerHPBonus[slot]; }
	public int			GetEnemyTowerHPBonusLength() { return enemyTowerHPBonus.Length; }
	public int			GetEnemyTowerHPBonus(int slot) { return enemyTowerHPBonus[slot]; }
	public int			GetCounterattack() { return enemyCounterattack; }

	
	
	// clone for random campaign generation
	public void Clone(Campaign c)
	{
		enemyLevel		= c.enemyLevel;
		enemyLevelAugment = c.enemyLevelAugment;
		
		storyRefBegin	= c.storyRefBegin;
		mapLevel		= c.mapLevel;
		whichTint		= c.whichTint;
		
		int i;
		// Copies by the target's lengths, so each source array must be at least as long. Unit
		// types are shared references, not copies.
		for ( i = 0; i < enemyUnit.Length; i++)
		{
			enemyUnit[i] = c.enemyUnit[i];
		}
		for ( i = 0; i < enemyChamp.Length; i++)
		{
			enemyChamp[i] = c.enemyChamp[i];
		}
		for ( i = 0; i < friendlyUnit.Length; i++)
		{
			friendlyUnit[i] = c.friendlyUnit[i];
		}
		for ( i = 0; i < friendlyChamp.Length; i++)
		{
			friendlyChamp[i] = c.friendlyChamp[i];
		}
		for ( i = 0; i < boulders.Length; i++)
		{
			boulders[i] = c.boulders[i];
		}
		// These arrays are assigned, not copied, so both campaigns share them afterwards.
		enemyTowerHPBonus 		= c.enemyTowerHPBonus;
		friendlyTowerHPBonus 	= c.friendlyTowerHPBonus;
		for ( i = 0; i < activateEnemyBallistas.Length; i++)
		{
			activateEnemyBallistas[i]  = c.activateEnemyBallistas[i];
		}
		for ( i = 0; i < enemyChampSpawnrate.Length; i++)
		{
			enemyChampSpawnrate[i] = c.enemyChampSpawnrate[i];
		}		
		
		enemyCounterattack		=	c.enemyCounterattack;	 
		commandBuffFreq			=	c.commandBuffFreq;			// how often buffs are given
		commandBuffRange		=	c.commandBuffRange;	// how close a lord must be to buff the unit
		commandBuffChance		=	c.commandBuffChance;		// percent chance to buff each cycle
	}

	/// <summary>
	/// Returns the extra tutorial text only the first time, then an empty string.
	/// </summary>
	public string ShowTut() 
	{
		if ( extraTut != string.Empty && !extraTutShow)
		{
			extraTutShow = true;
			return extraTut;
		}
		else return string.Empty;
	}
}
