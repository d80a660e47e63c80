/*
 * Holds five currency counts, used both as the player's wallet and as a price or bonus to compare
 * against. The indices 0 to 4 in GetResource, GetResourceName and IncrementResource all follow the
 * same field order. Values are saved to PlayerPrefs as one pipe-separated string under savename,
 * and nothing is saved or loaded while savename is empty.
 */
using UnityEngine;
using System;

[Serializable]
public class UpgradeResource {

	public int gold;
	public int winwood;
	public int trimetal;
	public int chronoseal;
	public int bossbeam;

	public string savename = string.Empty;

	public UpgradeResource() {

	}

	public bool ConvertCurrency(int val, int fromType, int toType) {
		return false;
	}

	/// <summary>
	/// res is the cost; the result is true only when each of the five fields covers its part.
	/// </summary>
	public bool CheckIfEnough(UpgradeResource res) {
		if (res.gold > gold || res.winwood > winwood || res.trimetal > trimetal || 
			res.chronoseal > chronoseal || res.bossbeam > bossbeam) {
			return false;
		}
		return true;
	}

	public int GetTotalSkillValue() {
		return gold + winwood + trimetal + chronoseal + bossbeam;
	}

	public int GetResource(int num) {
		
		switch (num) {
			case 0: return gold;
			case 1: return winwood;
			case 2: return trimetal;
			case 3: return chronoseal;
			case 4: return bossbeam;
			// -1 marks an index outside 0 to 4.
			default: return -1;
		}
	}

	public string GetResourceName(int num) {
		
		switch (num) {
		case 0: return "Gold";
		case 1: return "WinWood";
		case 2: return "TriMetal";
		case 3: return "Chronoseal";
		case 4: return "BossBeam";
		default: return string.Empty;
		}
	}


	public void IncrementResource(int which, int amt, int goldcost) {
		
		// The gold cost is taken even when which matches no resource, and every call ends in a
		// save.
		gold -= goldcost;
		switch (which) {
		case 0:
			gold += amt;
			break;
		case 1:
			winwood += amt;
			break;
		case 2:
			trimetal += amt;
			break;
		case 3:
			chronoseal += amt;
			break;
		case 4:
			bossbeam += amt;
			break;
		default:
			break;
		}
		SaveGame();
	}
	
	/// <summary>
	/// Pays all five or nothing, and does not save by itself.
	/// </summary>
	public bool PayForResources(UpgradeResource res) {
		if (CheckIfEnough(res)) {
			gold -= res.gold;
			winwood -= res.winwood;
			trimetal -= res.trimetal;
			chronoseal -= res.chronoseal;
			bossbeam -= res.bossbeam;
			return true;
		}
		
		return false;
	}
	
	public float ReturnBuyPercentage(int num) {
		// Each point of the resource takes one percent off; for example, 25 gives 0.75, and an
		// unknown index gives 1.01.
		float result = 1f - (GetResource(num)/100f);
		return result;
	}
	
	public float ReturnSellPercentage(int num) {
		// Each point takes 0.2 percent off; for example, 50 gives 0.9.
		float result = 1f - (GetResource(num)/500f);
		return result;
	}

	public void SetSavename(string nom) {
		savename = nom;
	}

	public void LoadGame() {
		if (savename != string.Empty) {
			// With no stored key, the default string loads every field as zero.
			string temp = PlayerPrefs.GetString(savename, "0|0|0|0|0");
			string[] pum;
			pum = temp.Split('|');
			if (pum[0] != null) {gold = int.Parse(pum[0]);}
			if (pum[1] != null) {winwood = int.Parse(pum[1]);}
			if (pum[2] != null) {trimetal = int.Parse(pum[2]);}
			if (pum[3] != null) {chronoseal = int.Parse(pum[3]);}
			if (pum[4] != null) {bossbeam = int.Parse(pum[4]);}
			
		}
	}

	public void SaveGame() {
		// Field order here must match the order LoadGame parses.
		string save = gold.ToString() + "|" + winwood.ToString() + "|" + trimetal.ToString() + 
			"|" + chronoseal.ToString() + "|" + bossbeam.ToString();
		if (savename != string.Empty) {
			PlayerPrefs.SetString(savename, save);		
			PlayerPrefs.Save();
		}
	}
}
