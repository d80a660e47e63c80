/*
 * Holds an army's skill levels, troop columns and power-up slots, and turns the skills into
 * derived combat values. ApplyBonuses is the hub: Awake, Clone, IncrementSpellBonus, Clear,
 * ClampLevel, NewTurn and both random level helpers call it, so the t-prefixed fields, armyCount,
 * armyLevel and maxMoves match the skills after those calls. MakeLevel and RemoveLevel keep
 * rolling a random skill until one can move by one point, and return a display label. TakeCasualty
 * lowers columns during battle, and SaveGame and LoadGame round-trip the state as a ';' separated
 * string.
 */
using UnityEngine;

public class Army : MonoBehaviour
{
//local variables
    public string	armyName;
    public bool		isActive;
    public bool		isFriendly;
    public string 	lname 			= string.Empty;
    public int   	locationRef 	= -1;
    public int   	position;
    public int 		army_ref;
    public Sprite 	heroImg;
    public Sprite 	bannerImg;
	public Sprite[]	unitImg;

// calculated local variables after modifier
    public float 	tspeed 			= 2.0f;
    public int	 	tcritical 		= 0;
    public int	 	tleadership 	= 0;
    public int		tweaponPower	= 10;
    public float 	thp 			= 100.0f;	
    public int		tarmor		 	= 1;
    public int		tsiegeDamage 	= 50;
    public float	ttowerHP 		= 600.0f;
    public float	tgoldFindBonus	= 1.0f;
    public float	tblueBuff 		= 1.0f;
    public float	tgreenBuff	   	= 1.0f;
    public float	tyellowBuff	   	= 1.0f;
    public float	tredBuff	   	= 1.0f;
	
// Feature Bonuses
    public	int	speed;
    public	int	hitpoints;
    public	int	critical;
    public	int	weapon;
    public 	int	armor;
    public	int	blues;
    public	int	greens;
    public	int	yellows;
    public	int	reds;	
    public	int	siege;
    public	int towerHP;
    public	int	champion;
    public	int	goldfind;
    public	int	leadership;
	public	int	armyBonus;
	public 	int	armyLevel;
	public	int	moves;
	public  int maxMoves;

// Armies
    public int reserves = 51;
    public int col1num	= 50;
    public int col2num	= 50;
    public int col3num	= 50;
    public int armyCount;

// PowerUps
    public int[] powerUps = new int[4]{ -1, -1, -1, -1 };
    
// Records
    public int[] oldValues    = new int[3];
	
	public Vector2	startingPos;
	

   	
	void Awake()
	{
		// Runs the derivation once, so the derived fields, armyCount and maxMoves match the
		// inspector-set skills before any other call.
		ApplyBonuses();
	}
		
	//clone
	public void Clone(Army a)
	{
		// Copies skills, troop counts, armyBonus, armyLevel and the four power-ups from a.
		// Identity fields such as armyName, isFriendly, moves and the sprites are not copied. The
		// final ApplyBonuses replaces the copied armyLevel with a freshly computed sum.
		speed				= a.speed;
		hitpoints  			= a.hitpoints;
		critical  			= a.critical;
		weapon    			= a.weapon;
		armor				= a.armor;  
		blues 				= a.blues;
		greens        		= a.greens;
		yellows           	= a.yellows;
		reds				= a.reds;	
		siege       		= a.siege;
		towerHP				= a.towerHP;
		champion 			= a.champion;
		goldfind      		= a.goldfind;
		leadership			= a.leadership;
		reserves			= a.reserves;
		col1num				= a.col1num;
		col2num				= a.col2num;
		col3num				= a.col3num;
		armyBonus			= a.armyBonus;
		armyLevel 			= a.armyLevel;
		powerUps[0]			= a.powerUps[0];
		powerUps[1]			= a.powerUps[1];
		powerUps[2]			= a.powerUps[2];
		powerUps[3]			= a.powerUps[3];
		ApplyBonuses();
	}
	
	//spell bonus
	public void IncrementSpellBonus(int amt)
	{
		// amt is added to all four color skills with no cap, so a negative amt lowers them, and
		// values can go above 10 or below 0. ApplyBonuses then updates the buffs; for example,
		// blues 2 gives tblueBuff 1.5.
		blues = blues + amt;
		greens = greens + amt;
		yellows = yellows + amt;
		reds = reds + amt;
		ApplyBonuses();
	}

//	MODIFY ARMY
    public void ApplyBonuses()
    {
		// calculate effectiveness of each skill, using floats when possible
        tspeed			= 	(2.0f + (float)(this.speed * 0.05f));					// base 2 move speed + 0 - 0.5 (up to 25% faster)
        // Integer truncation makes these values rise in steps rather than scale smoothly: critical
        // 3 gives (int)1.2 = 1, armor 4 gives 1 + (int)0.8 = 1, and armor 5 gives 2.
        tcritical  		= 	(0 + (int)(this.critical * 0.4f));						// 0 - 4 percent chance to do 200% damage
        tweaponPower	=	(10 + this.weapon);										// base 10 weapon damage + up to 10
        thp				=	(100 + ((float)this.hitpoints * 8.0f));					// base 100 HP + up to 80
        tarmor			= 	(1 + (int)(this.armor * 0.2f));							// base 1 Armor + up to 2
        tblueBuff	 	= 	(1 + ((float)this.blues * 0.25f));						// 1.0 + 0 or 0.25
        tgreenBuff		= 	(1 + ((float)this.greens * 0.25f));						// 1.0 + 0 or 0.25
        tyellowBuff		= 	(1 + ((float)this.yellows * 0.25f));					// 1.0 + 0 or 0.25
        tredBuff		= 	(1 + ((float)this.reds * 0.25f));						// 1.0 + 0 or 0.25
        tsiegeDamage 	= 	(50 + (this.siege * 5));								// base 50 siege damage + up to 50				
        ttowerHP		= 	( 600.0f + ((float)this.towerHP * 50.0f));				// base 600 tower HP + up to 500
        // Unlike the other fields, this is the bonus fraction alone with no base of 1. goldfind 10
        // gives about 0.6, and goldfind 0 gives 0.
        tgoldFindBonus 	= 	((float)this.goldfind * 0.06f);							// 0% - 60%
        tleadership 	= 	(1 + this.leadership);	
		
		//number of troops
		armyCount = (col1num + col2num + col3num + reserves);
		
		// calculate level
		armyLevel = (speed + hitpoints + critical + weapon + armor + blues + greens + yellows + reds + siege + towerHP + champion + goldfind + leadership);
			
		// determine number of turns left this battle round
		maxMoves = Mathf.Clamp((armyLevel / 15) + 2, 2, 6);
		
		// Medal Requirement:  army level above 60
		if (armyLevel > 60)
			MedalSystem.current.ProcessCampArmyLevel(true);
    }
	
	//new turn
	public void NewTurn()
	{
		// Recomputes first so that any skill change since the last turn shows up in maxMoves.
		// moves is then set rather than added to, so unspent moves do not carry over.
		ApplyBonuses();
		
		moves = maxMoves;
		Debug.Log("ARMY: "+ armyLevel + "MOVES: "+ moves);
	}

    //reset army skills
    public void Clear()
    {   
		// Zeroes the 14 skills, armyBonus and armyLevel, but leaves the troop columns, reserves
		// and powerUps as they were. The ApplyBonuses call then resets the derived values to their
		// zero-skill results, with maxMoves 2.
		speed = 0; 					// h-march 1-fortify 2-engineering 
		hitpoints = 0; 				// h-march 3-rout
		critical = 0; 				// h-march 4-tower 
		weapon = 0; 				// h-march 5-ballista  
		armor = 0;					// h-charisma 6-bounty 
		blues = 0; 					// h-charisma 7-blues 8-spawn 
		greens = 0; 				// h-mastery 9-greens 12-confuse 
		yellows = 0;		 		// h-mastery 10-yellows 13-command	 
		reds = 0; 					// h-mastery 11-reds	 
		siege = 0; 					// h-mastery 2-engineering 5-ballista 
		towerHP = 0; 				// h-mastery 14-leadership 4-tower
		champion = 0; 				// h-charisma 8-spawn
		goldfind = 0; 				// h-charisma 6-bounty
		leadership = 0; 			// h-charisma 14-leadership 3-rout
   		armyBonus = 0; 
		armyLevel = 0; 
		ApplyBonuses();
    }   
	
	//limit skill level to something reasonable for a character design
	public void ClampLevel()
	{
		// Applies only an upper cap of 10; values below 0 are left alone.
		if ( speed > 10)
			speed = 10;
		if ( hitpoints > 10)
			hitpoints = 10;
		if ( critical > 10)
			critical = 10;
		if ( weapon > 10)
			weapon = 10;
		if ( armor > 10)
			armor = 10;
		if ( blues > 10)
			blues = 10;
		if ( greens > 10)
			greens = 10;
		if ( yellows > 10)
			yellows = 10;
		if ( reds > 10)
			reds = 10;
		if ( siege > 10)
			siege = 10;
		if ( towerHP > 10)
			towerHP = 10;
		if ( champion > 10)
			champion = 10;
		if ( goldfind > 10)
			goldfind = 10;
		if ( leadership > 10)
			leadership = 10;
		ApplyBonuses();
	}

	//level up
	public string MakeLevel()
	{
		// FindLevel returns "-1" when its roll lands on a skill already at 10, so this loop
		// retries. While armyLevel is under 140, at least one of the 14 skills is below 10, so
		// some roll eventually succeeds. "-2" means armyLevel reached 140 and is handed to the
		// caller as "gold".
		string tmp = "-1";
		while (tmp == "-1")
		{
			tmp = FindLevel();
		}
		
		if ( tmp == "-2")
			return "gold";
			
		return tmp;
	}

	//random level down
	public string RemoveLevel()
	{
		// Same retry pattern as MakeLevel. A positive armyLevel means at least one skill is above
		// 0, so KillLevel eventually lowers one. "-2" (armyLevel 0 or less) comes back as "gold".
		string tmp = "-1";
		while (tmp == "-1")
		{
			tmp = KillLevel();
		}
		
		if (tmp == "-2")
			return "gold";
		
		return tmp;
	}
		
	//random find skill that has not reached level 10
	private string FindLevel()
	{
		// Recomputes armyLevel first because it is the stop test, and the skills may have changed
		// since the last roll.
		ApplyBonuses();
		if (armyLevel >= 140)
			return "-2";
			
		// Unity's integer Random.Range excludes the upper bound, so num runs from 0 to 13, one
		// case per skill. Each returned label contains a line break for display.
		int num = Random.Range(0,14);
		switch ( num)
		{
			case 0: if ( speed < 10)
					{
						speed++;
						return "+1\nSpeed";
					}
					else return "-1";
			case 1: if ( hitpoints < 10)
					{
						hitpoints++;
						return "+1\nHitpoints";
					}
					else return "-1";
			case 2: if ( critical < 10)
					{
						critical++;
						return "+1\nCritical";
					}
					else return "-1";
			case 3: if ( weapon < 10)
					{
						weapon++;
						return "+1 Weapon\nPower";
					}
					else return "-1";
			case 4: if ( armor < 10)
					{
						armor++;
						return "+1\nArmor";
					}
					else return "-1";
			case 5: if ( blues < 10)
					{
						blues++;
						return "+1 Blue\nBuffs";
					}
					else return "-1";
			case 6: if ( greens < 10)
					{
						greens++;
						return "+1 Green\nBuffs";
					}
					else return "-1";
			case 7: if ( yellows < 10)
					{
						yellows++;
						return "+1 Yellow\nBuffs";
					}
					else return "-1";
			case 8: if ( reds < 10)
					{
						reds++;
						return "+1 Red\nBuffs";
					}
					else return "-1";
			case 9: if ( siege < 10)
					{
						siege++;
						return "+1 Siege\nWeapons";
					}
					else return "-1";
			case 10: if ( towerHP < 10)
					{
						towerHP++;
						return "+1 Tower\nHP";
					}
					else return "-1";
			case 11: if ( champion < 10)
					{
						champion++;
						return "+1 Champ\nSpawn";
					}
					else return "-1";
			case 12: if ( goldfind < 10)
					{
						goldfind++;
						return "+1 Gold\nFind";
					}
					else return "-1";
			case 13: if ( leadership < 10)
					{
						leadership++;
						return "+1\nLeadership";
					}
					else return "-1";
		}
		return "-1";
	}

	//random find skill that is above level 0
	private string KillLevel()
	{
		// Refreshes the level before testing it, as FindLevel does.
		ApplyBonuses();
		
		if (armyLevel <= 0)
			return "-2";
		
		int num = Random.Range(0,14);
		switch ( num)
		{
			case 0: if ( speed > 0)
					{
						if (speed > 0)
							speed--;
						return "-1\nSpeed";
					}
					else return "-1";
			case 1: if ( hitpoints > 0)
					{
						if (hitpoints > 0)
							hitpoints--;
						return "-1\nHitpoints";
					}
					else return "-1";
			case 2: if ( critical > 0)
					{
						if (critical > 0)
							critical--;
						return "-1\nCritical";
					}
					else return "-1";
			case 3: if ( weapon > 0)
					{
						if (weapon > 0)
							weapon--;
						return "-1 Weapon\nPower";
					}
					else return "-1";
			case 4: if ( armor > 0)
					{
						if (armor > 0)
							armor--;
						return "-1\nArmor";
					}
					else return "-1";
			case 5: if ( blues > 0)
					{
						if (blues > 0)
							blues--;
						return "-1 Blue\nBuffs";
					}
					else return "-1";
			case 6: if ( greens > 0)
					{
						if (greens > 0)
							greens--;
						return "-1 Green\nBuffs";
					}
					else return "-1";
			case 7: if ( yellows > 0)
					{
						if (yellows > 0)
							yellows--;
						return "-1 Yellow\nBuffs";
					}
					else return "-1";
			case 8: if ( reds > 0)
					{
						if (reds > 0)
							reds--;
						return "-1 Red\nBuffs";
					}
					else return "-1";
			case 9: if ( siege > 0)
					{
						if (siege > 0)
							siege--;
						return "-1 Siege\nWeapons";
					}
					else return "-1";
			case 10: if ( towerHP > 0)
					{
						if (towerHP > 0)
							towerHP--;
						return "-1 Tower\nHP";
					}
					else return "-1";
			case 11: if ( champion > 0)
					{
						if (champion > 0)
							champion--;
						return "-1 Champ\nSpawn";
					}
					else return "-1";
			case 12: if ( goldfind > 0)
					{
						if (goldfind > 0)
							goldfind--;
						return "-1 Gold\nFind";
					}
					else return "-1";
			case 13: if ( leadership > 0)
					{
						if (leadership > 0)
							leadership--;
						return "-1\nLeadership";
					}
					else return "-1";
		}
		return "-1";
	}
		
	// called by enemy army when struck
	public int TakeCasualty(int colNum, int num)
	{
		// Subtracts num from the chosen column and returns what is left. The result is not
		// floored, so it goes below zero when num is larger than the column. A colNum other than 1
		// to 3 changes nothing and returns 0.
		switch( colNum)
		{
			case 1: 
				Debug.Log(armyName + "C1 PREVIOUS: "+ col1num);
				col1num -= num;
				Debug.Log("C1 POST: "+ col1num);
				return col1num;
			case 2: 
				Debug.Log(armyName + "C2 PREVIOUS: "+ col2num);
				col2num -= num;
				Debug.Log("C2 POST: "+ col2num);
				return col2num;
			case 3: 
				Debug.Log(armyName + "C3 PREVIOUS: "+ col3num);
				col3num -= num;
				Debug.Log("C3 POST: "+ col3num);
				return col3num;
		}
		return 0;
	}
	
	// additive computations for battle measuring
	public int GetTroopCount()
	{
		// Summed on each call, so it shows casualties at once, unlike armyCount.
		return (col1num + col2num + col3num + reserves);
	}
	
	/// <summary>
	/// Weights the nine troop and color skills by 4, divides by 9 and rounds up. All nine at 10
	/// give 40, and a single point of speed gives ceil(0.44) = 1. siege, towerHP, champion,
	/// goldfind and leadership do not count.
	/// </summary>
	public int GetArmyCombatLevel()
	{
			// normalized to 10
		return Mathf.CeilToInt((speed*4+hitpoints*4+critical*4+weapon*4+armor*4+blues*4+greens*4+yellows*4+reds*4)/9f);
	}
	
	/// <summary>
	/// Returns only the extra gold: amt times tgoldFindBonus, truncated toward zero. With goldfind
	/// 0 it yields 0, not amt.
	/// </summary>
	public int GetGoldFindBonus(int amt)
	{
		return (int)(amt * (tgoldFindBonus));
	}

	/// <summary>
	/// Cuts amt by 10% per goldfind point: goldfind 3 on 200 gives 140, and goldfind 10 gives 0. A
	/// goldfind above 10 makes the result negative.
	/// </summary>
	public int GetGoldPenaltyDiscount(int amt)
	{
		return (int)(amt * ((10 - goldfind) / 10f));
	}	
    
    // Saving and loading
	public string SaveGame()
	{
		// Fields 0 to 19 are separated by ';' in a fixed order, and LoadGame reads them by index.
		// Field 20 packs the four powerUps with '|' so they stay one ';' piece. Adding a field
		// means changing both methods in step.
		return 		speed.ToString() 		+ ";"	+ 
					hitpoints.ToString() 	+ ";"	+ 
					critical.ToString() 	+ ";"	+ 
					weapon.ToString() 		+ ";"	+ 
					armor.ToString() 		+ ";"	+ 
					blues.ToString()	 	+ ";"	+ 
					greens.ToString() 		+ ";"	+ 
					yellows.ToString() 		+ ";"	+ 
					reds.ToString() 		+ ";"	+ 
					siege.ToString() 		+ ";"	+ 
					towerHP.ToString() 		+ ";"	+ 
					champion.ToString() 	+ ";"	+ 
					goldfind.ToString() 	+ ";"	+ 
					leadership.ToString() + ";"	+ 
					col1num.ToString() + ";"	+ 
					col2num.ToString() + ";"	+ 
					col3num.ToString() + ";"	+ 
					reserves.ToString() + ";"	+ 
					armyBonus.ToString() + ";"	+ 
					armyLevel.ToString() + ";"	+
					powerUps[0] + "|" +
					powerUps[1] + "|" +
					powerUps[2] + "|" +
					powerUps[3];
	}
	
	public void LoadGame(string txt)
	{
		// Needs at least 21 ';' pieces of integer text and four '|' pieces in the last one, or the
		// indexing and int.Parse throw. It does not call ApplyBonuses, so the derived fields,
		// armyCount and maxMoves keep their old values until the next recompute, which also
		// replaces the loaded armyLevel.
		string[] pieces = txt.Split(';');
		speed = int.Parse(pieces[0]);
		hitpoints = int.Parse(pieces[1]);
		critical = int.Parse(pieces[2]);
		weapon = int.Parse(pieces[3]);
		armor = int.Parse(pieces[4]);
		blues = int.Parse(pieces[5]);
		greens = int.Parse(pieces[6]);
		yellows = int.Parse(pieces[7]);
		reds = int.Parse(pieces[8]);
		siege = int.Parse(pieces[9]);
		towerHP = int.Parse(pieces[10]);
		champion = int.Parse(pieces[11]);
		goldfind = int.Parse(pieces[12]);
		leadership = int.Parse(pieces[13]);
		col1num = int.Parse(pieces[14]);
		col2num = int.Parse(pieces[15]);
		col3num = int.Parse(pieces[16]);
		reserves = int.Parse(pieces[17]);
		armyBonus = int.Parse(pieces[18]);
		armyLevel = int.Parse(pieces[19]);
		
		string[] pieces2 = pieces[20].Split('|');
		powerUps[0] = int.Parse(pieces2[0]);
		powerUps[1] = int.Parse(pieces2[1]);
		powerUps[2] = int.Parse(pieces2[2]);
		powerUps[3] = int.Parse(pieces2[3]);
	}
}
