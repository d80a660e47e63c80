/*
 * Describes one artifact: flat bonuses to the same 14 skills an army has, an optional granted
 * skill, and a list of Campaign steps it lasts for. CreateArtifact builds a random generic
 * artifact by tier, crediting bonuses through CreditSkills and composing its name from
 * potentialnames. MakeDescription then renders description and shortDesc through
 * WriteDescriptionLevel and WriteToDescriptions. Skill picking reads OverWorldDataLoader.camp for
 * the skill index and the adventure's owned skills. SaveGame and LoadGame round-trip the fields as
 * a '|' separated record.
 */
using UnityEngine;

// An artifact is a power up that is launched onto the player in the Camp phase.
public class Artifact : MonoBehaviour
{
	public string 		objectName;
	public bool			acquired;
	public bool			isLost;
	public bool			isGeneric;	
	public bool			hasSkill;
	public string		artifactName;		// Name of the artifact for the Artifacts Menu
	public string		description;		// Description of the artifact for the HUD and for the Artifacts Menu
	public string 		shortDesc;
	
	public Sprite		image;				// Texture drawn on screen, shape used for determining color and appearance bonus
	
	/// <summary>
	/// GetItemRarityColor adds effect + 1 to its total, so the default -1 adds nothing.
	/// </summary>
	public int effect						// 0-Destroyer, 1-Boss, 2-Champion, 3-Named, 4-Boulders, 5-Priest, 6-Poison, 7-Lone, 8-Summon
		= -1;
    // Skills
	public int speed;
	public int hitpoints;
	public int critical;
	public int weapon;
	public int armor;
	public int blues;
	public int greens;
	public int yellows;
	public int reds;
	public int siege;
	public int towerHP;
	public int champion;
	public int goldfind;
	public int leadership;
	/// <summary>
	/// Set by MakeSkillNum when hasSkill is true; LoadGame uses it to restore image.
	/// </summary>
	public int skillNum = -1;				// -1 no skill // skillIndex num

	public Campaign[] steps;				// represents how many steps the artifact enhances the player until it disappears

	
	/// <summary>
	/// Three words per skill, in the same 0 to 13 order as CreditSkills: a prefix, a noun, then the
	/// word used after "of". GetNewName picks index which*3+slot.
	/// </summary>
	string[] potentialnames = { "Quick", 		"Boots", 		"Swiftness", 
								"Hardy", 		"Serum", 		"Durability",
								"Keen", 		"Dagger", 		"Sharpness",
								"Brutal", 		"Greatsword", 	"Mauling",
								"Ironclad", 	"Platemail", 	"Protection", 
								
								"Enchanted", 	"Wand", 		"Enhancement",
								"Bewitched", 	"Spellbook", 	"Augmentation", 
								"Sorceror", 	"Staff", 		"Firepower",
								"Witch", 		"Rod", 			"Enfeeblement",
								"Warmaker", 	"Catapult", 	"Onslaught", 
								
								"Peacemaker", 	"Schematics", 	"Engineering",
								"Glorified", 	"Trumpet", 		"Mutation",
								"Rogue", 		"Coinpurse", 	"Greed",
								"Command", 		"Banner", 		"Leadership" };
								
	/// <summary>
	/// Labels in CreditSkills order, written after "+N" in description lines.
	/// </summary>
	string[] potentialskills = {"Troop Speed", "Troop Hitpoints", "Troop Critical Hits", "Troop Weapon Damage", "Troop Armor",
							    "Blue Spells", "Green Spells", "Yellow Spells", "Red Spells",
							    "Siege Weapon Damage", "Tower Hitpoints", "Champion Spawnrate", 
							    "Gold Finding", "Charisma"
                               };
							
    //<< Functions >>--------------------------------------------------------------------------------------//
	void Awake()
	{
	}

	// used for generating a generic artifact, then adding it to the player's artifacts list
	public void Clone(Artifact a)
	{
		// Copies every field, then copies steps element by element into this object's own Campaign
		// instances, so this.steps must already hold at least as many entries as a.steps.
		objectName 		= a.objectName;
		acquired    	= a.acquired;
		isLost			= a.isLost;
		artifactName    = a.artifactName;
		description 	= a.description;
		shortDesc		= a.shortDesc;
		isGeneric		= a.isGeneric;
		hasSkill		= a.hasSkill;
		effect			= a.effect;
		image			= a.image;
        speed           = a.speed;
        hitpoints       = a.hitpoints;
        critical        = a.critical;
        weapon          = a.weapon;
        armor           = a.armor;
        blues           = a.blues;
        greens          = a.greens;
        yellows         = a.yellows;
        reds            = a.reds;
        siege           = a.siege;
        towerHP         = a.towerHP;
        champion        = a.champion;
        goldfind        = a.goldfind;
		leadership		= a.leadership;
		skillNum		= a.skillNum;
		for (int c = 0; c < a.steps.Length; c++)
			steps[c].Clone(a.steps[c]);
	}

	// clear old items from ArtifactBank
	public void Clear()
	{
		// Resets the identity fields, image, skills, skillNum and steps, but leaves shortDesc,
		// isGeneric and hasSkill unchanged. steps becomes null, so the step methods need a new
		// array before use.
		objectName	= string.Empty;	
		acquired	= false;
		isLost		= false;
		artifactName = string.Empty;
		description = string.Empty;
		effect		= -1;
		image 		= null;
        speed       = 0;
        hitpoints   = 0;
        critical    = 0;
        weapon      = 0;
        armor       = 0;
        blues       = 0;
        greens      = 0;
        yellows     = 0;
        reds        = 0;
        siege       = 0;
        towerHP     = 0;
        champion    = 0;
        goldfind    = 0;
		leadership	= 0;
		skillNum	= -1;
		steps		= null;
	}

	/// <summary>
	/// The step count is the artifact's total duration. GetStepsInteger and GetStepsText subtract
	/// the steps already used: 5 steps with st 2 gives 3 and "(3 steps remain)".
	/// </summary>
	public int GetSteps()
	{
		return steps.Length;
	}
	
	public int GetStepsInteger(int st)
	{
		return steps.Length - st;
	}
	
	public string GetStepsText(int st)
	{
		return "(" + (steps.Length-st).ToString() + " steps remain)";
	}
	
	public void CreateArtifact(int tier)
	{
		// tier is 1-based and becomes an index into the range tables, so only 1 to 3 fit.
		// Non-generic artifacts and a tier of 0 or below return unchanged. Skill fields are not
		// zeroed here, so credits add onto their current values.
		tier--;
		if (!isGeneric)	return;
		if (tier < 0)	return;
		
		artifactName = description = shortDesc = string.Empty;
		// Unity's integer Random.Range excludes the max unless min equals max, in which case it
		// returns min. By tier, prefix amounts are 0-1, 1-3 and 2-3; noun amounts are 1, 1-3 and
		// 2-4; and amounts after "of" are 1, 2-4 and 3-5.
		int[] minResults = {0, 1, 2};
		int[] maxResults = {2, 4, 4};
		int[] minNames	 = {1, 1, 2};
		int[] maxNames	 = {1, 4, 5};
		int[] minFlavor  = {1, 2, 3};
		int[] maxFlavor  = {1, 5, 6};
		
		int which = 0;
		for (int x = 0; x < 3; x++)
		{
			// Only the last of the 50 draws is kept, so which is a single uniform pick from 0 to
			// 13 on each pass. Passes may pick the same skill, and their amounts then add up,
			// reaching at most 3+4+5 = 12 at tier 3.
			for (int y = 0; y < 50; y++)
				which = Random.Range(0,14);
			
			int amt = 0;
			if (x == 0)
			{
				amt = Random.Range(minResults[tier], maxResults[tier]);
				// Tier 1 can roll 0 here, which leaves the name with no prefix and credits
				// nothing. For example, passes picking 0, 3 and 12 give "Quick Greatsword of
				// Greed" with speed, weapon and goldfind bonuses.
				if (amt > 0)
				{
					artifactName = GetNewName(x,which) + " ";
					CreditSkills(which, amt);
				}
			}
			else if (x == 1)
			{
				amt = Random.Range(minNames[tier], maxNames[tier]);
				artifactName = artifactName + GetNewName(x,which);
				CreditSkills(which, amt);
			}
			else if (x == 2)
			{
				amt = Random.Range(minFlavor[tier], maxFlavor[tier]);
				artifactName = artifactName + " of " + GetNewName(x,which);
				CreditSkills(which, amt);
			}
		}
		
		if (hasSkill)
		{
			// The image is replaced by the chosen skill's picture.
			skillNum = MakeSkillNum();
			image = OverWorldDataLoader.camp.skillIndex.FindSkill(skillNum).skillPic;	
			
		}
		MakeDescription();
	}
	
	//  check all players skills for existing owned skill, then check if any artifacts will give the same skill
	int MakeSkillNum()
	{
		// Draws a random entry from allSkills and accepts its skillNum only if the adventure's
		// skillsList lacks it and CheckForSameArtifactSkill returns false. After 100 failed draws,
		// the last candidate is returned anyway.
		int x = 0;
		int skillNum = -1;
		for (bool found = false; !found && x < 100; x++)
		{
			skillNum = Random.Range(0, OverWorldDataLoader.camp.skillIndex.allSkills.Length);
			skillNum = OverWorldDataLoader.camp.skillIndex.allSkills[skillNum].skillNum;
			found = FindEmptySkill(skillNum);
			if (found)
				if (OverWorldDataLoader.camp.adventure.CheckForSameArtifactSkill(skillNum))
					found = false;
		}
		return skillNum;	
	}
	
	bool FindEmptySkill(int candidate)
	{
		// True when candidate is absent from the adventure's skillsList; an empty list accepts any
		// candidate.
		for (int i = 0; i < OverWorldDataLoader.camp.adventure.skillsList.Length; i++)
		{
			if (OverWorldDataLoader.camp.adventure.skillsList[i] == candidate)
				return false;
		}
		return true;
	}
	
	// creates a description of the artifact for HUD display
	void MakeDescription()
	{
		// The skill line goes first, wrapped in bracketed color codes. Levels then run from 12
		// down to 1, so larger bonuses are listed first and ties follow field order. 12 is the
		// highest a single skill reaches in CreateArtifact, and zero bonuses are never listed.
		string txt = string.Empty;
		if (hasSkill)
		{
			txt = "[FFFF00]*SKILL* " + OverWorldDataLoader.camp.skillIndex.FindSkill(skillNum).description + "[-]";
			WriteToDescriptions(txt);
		}
		
		for (int x = 12; x > 0; x--)
		{
			WriteDescriptionLevel(x);
		}	
		// Puts the rarity color, the name and "[-]" in front of the comma-joined entries.
		shortDesc = GetItemRarityColor() + artifactName + ":[-] " + shortDesc;
	}
	
	//loop
	void WriteDescriptionLevel(int lvl)
	{
		string txt;
		if (speed == lvl)
		{
			txt = "+"+ lvl.ToString() +" "+ potentialskills[0];
			WriteToDescriptions(txt);
		}
		
		if (hitpoints == lvl)
		{
			txt = "+"+ lvl.ToString() +" "+ potentialskills[1];
			WriteToDescriptions(txt);
		}
		
		if (critical == lvl)
		{
			txt = "+"+ lvl.ToString() +" "+ potentialskills[2];
			WriteToDescriptions(txt);
		}

		if (weapon == lvl)
		{
			txt = "+"+ lvl.ToString() +" "+ potentialskills[3];
			WriteToDescriptions(txt);
		}

		if (armor == lvl)
		{
			txt = "+"+ lvl.ToString() +" "+ potentialskills[4];
			WriteToDescriptions(txt);
		}

		if (blues == lvl)
		{
			txt = "+"+ lvl.ToString() +" "+ potentialskills[5];
			WriteToDescriptions(txt);
		}

		if (greens == lvl)
		{
			txt = "+"+ lvl.ToString() +" "+ potentialskills[6];
			WriteToDescriptions(txt);
		}

		if (yellows == lvl)
		{
			txt = "+"+ lvl.ToString() +" "+ potentialskills[7];
			WriteToDescriptions(txt);
		}

		if (reds == lvl)
		{
			txt = "+"+ lvl.ToString() +" "+ potentialskills[8];
			WriteToDescriptions(txt);
		}

		if (siege == lvl)
		{
			txt = "+"+ lvl.ToString() +" "+ potentialskills[9];
			WriteToDescriptions(txt);
		}

		if (towerHP == lvl)
		{
			txt = "+"+ lvl.ToString() +" "+ potentialskills[10];
			WriteToDescriptions(txt);
		}

		if (champion == lvl)
		{
			txt = "+"+ lvl.ToString() +" "+ potentialskills[11];
			WriteToDescriptions(txt);
		}

		if (goldfind == lvl)
		{
			txt = "+"+ lvl.ToString() +" "+ potentialskills[12];
			WriteToDescriptions(txt);
		}

		if (leadership == lvl)
		{
			txt = "+"+ lvl.ToString() +" "+ potentialskills[13];
			WriteToDescriptions(txt);
		}
	}
	
	//loop
	void WriteToDescriptions(string txt)
	{
		// description gets one line per entry, while shortDesc joins the same entries with commas.
		// This relies on shortDesc starting empty, which CreateArtifact ensures.
		description = description + txt + "\n";
		if (shortDesc != string.Empty)
			shortDesc = shortDesc + ", " + txt;
		else
			shortDesc = txt;
	}
	
	// loop
	void CreditSkills(int which, int amt)
	{
		// which follows the 0 to 13 order shared with potentialnames and potentialskills; any
		// other value credits nothing.
		switch (which)
		{
			case 0: speed 		+= amt; break;
			case 1: hitpoints 	+= amt; break;
			case 2: critical	+= amt; break;
			case 3: weapon		+= amt; break;
			case 4: armor		+= amt; break;
			case 5: blues 		+= amt; break;
			case 6: greens 		+= amt; break;
			case 7: yellows 	+= amt; break;
			case 8: reds 		+= amt; break;
			case 9: siege 		+= amt; break;
			case 10: towerHP	+= amt; break;
			case 11: champion 	+= amt; break;
			case 12: goldfind 	+= amt; break;
			case 13: leadership	+= amt; break;
		}
	}
	
	string GetNewName(int slot, int which)
	{
		// slot 0, 1 or 2 selects the prefix, noun or suffix; for example, which 12 with slot 2 is
		// index 38, "Greed".
		return potentialnames[(which*3)+slot];
	}
	
	public string GetItemRarityColor()
	{
		// Sums all bonuses plus effect + 1 and maps the total onto six color codes, with
		// thresholds at 3, 5, 7, 9 and 12. For example, bonuses 1, 2 and 3 with effect -1 give 6
		// and return "[00FFFF]".
		int lvl = speed + hitpoints + critical + weapon + armor + blues + greens + yellows + reds + siege + towerHP + champion + goldfind + leadership + effect + 1;
		if (lvl < 3)
			return "[CCCCCC]";
		if (lvl < 5)
			return "[00FF00]";
		if (lvl < 7)
			return "[00FFFF]";
		if (lvl < 9)
			return "[FF00FF]";
		if (lvl < 12)
			return "[FFFF00]";
		return "[FFFFFF]";
	}
	
	//save to file
	public string SaveGame()
	{
		// Writes 24 '|' separated fields ending in ';'. Newlines in the text fields become '~' so
		// the record stays on one line. Index 7 holds image.ToString(), which LoadGame skips, and
		// image must be non-null here. hasSkill is not written.
		return	objectName + "|" +
				artifactName + "|" +
				RemoveLinebreak(description) + "|" +
				acquired.ToString() + "|" +
				isLost.ToString() + "|" +
				isGeneric.ToString() + "|" +
				effect.ToString() + "|" +
				image.ToString() + "|" +
		        speed.ToString() + "|" +
		        hitpoints.ToString()+ "|" +
		        critical.ToString()+ "|" +
		        weapon.ToString()+ "|" +
		        armor.ToString()+ "|" +
		        blues.ToString()+ "|" +
		        greens.ToString()+ "|" +
		        yellows.ToString()+ "|" +
		        reds.ToString()+ "|" +
		        siege.ToString()+ "|" +
		        towerHP.ToString()+ "|" +
		        champion.ToString()+ "|" +
		        goldfind.ToString()+ "|" +
				leadership.ToString() + "|" +
				RemoveLinebreak(shortDesc) + "|" +
				skillNum.ToString() + ";";
	}
	
	//fix whitespace for I/O
	string RemoveLinebreak(string txt)
	{
		// Any '~' already in the text comes back as a newline in AddLinebreak.
		return txt.Replace("\n", "~");
	}
	
	//fix whitespace for UI
	string AddLinebreak(string txt)
	{
		return txt.Replace("~", "\n");
	}
	
	//load from file
	public void LoadGame(string txt)
	{
		// Reads the same indices SaveGame writes. The trailing ';' has to be removed by the
		// caller, since int.Parse would reject it on the last field. The flags compare against
		// "True", which matches bool.ToString().
		string[] pieces = txt.Split('|');
		objectName 		= pieces[0];
		artifactName 	= pieces[1];
		description 	= AddLinebreak(pieces[2]);
		acquired 		= pieces[3] == "True";
		isLost			= pieces[4] == "True";
		isGeneric 		= pieces[5] == "True";
		effect			= int.Parse(pieces[6]);
		speed			= int.Parse(pieces[8]);
        hitpoints       = int.Parse(pieces[9]);
        critical        = int.Parse(pieces[10]);
        weapon          = int.Parse(pieces[11]);
        armor           = int.Parse(pieces[12]);
        blues           = int.Parse(pieces[13]);
        greens          = int.Parse(pieces[14]);
        yellows         = int.Parse(pieces[15]);
        reds            = int.Parse(pieces[16]);
        siege           = int.Parse(pieces[17]);
        towerHP         = int.Parse(pieces[18]);
        champion        = int.Parse(pieces[19]);
        goldfind        = int.Parse(pieces[20]);
        leadership      = int.Parse(pieces[21]);
		shortDesc		= AddLinebreak(pieces[22]);
		// Records with only 23 fields load with no skill. When there is a skill, image is looked
		// up again through the skill index, because the saved image text is never parsed.
		if (pieces.Length > 23)
		{
			skillNum		= int.Parse(pieces[23]);
			if (skillNum > -1)
				image = OverWorldDataLoader.camp.skillIndex.allSkills[OverWorldDataLoader.camp.skillIndex.FindSkillIndex(skillNum)].skillPic;
		}
		else
			skillNum = -1;
	}
}
