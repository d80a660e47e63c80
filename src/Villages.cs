/*
 * Runs the village shop in the overworld. Soldiers are tallied locally and charged only when the
 * soldiers button confirms; powerups and the trap unlock take campaign gold at once. Prices come
 * from the adventure's recruit and powerup costs minus army leadership, and the trap price gets
 * the trap-skill discount. Each purchase refreshes the labels through the Update helpers and
 * OverWorldDirector.WriteInfo. OnEnable clears any pending tally each time the screen is shown.
 */
using UnityEngine;
using TMPro;


public class Villages : MonoBehaviour {
	public OverWorldDirector owd;
	public TextMeshPro soldierTallyText;
	public TextMeshPro soldierCostText;
	public TextMeshPro soldierCountText;
	public TextMeshPro powerupCostText;
	public TextMeshPro powerupDescText;
	public TextMeshPro trapsDescText;
	public TextMeshPro trapsCostText;
	public TextMeshPro announceText;
	public SpriteRenderer[] powerUpIcons;
	public Sprite[] powerUpSprites;

	private int soldierCount;
	private int soldierTally;
	/// <summary>
	/// These defaults are replaced by UpdateSoldiers and Start before any purchase uses them.
	/// </summary>
	private int costPerSoldier = 20;
	private int costPerPowerup = 100;
	private int costForTrap = 250;
	
	void Start() {
		// Example: a freeTrapSkillCost of 20 gives 250 × 0.8 = 200 gold.
		costForTrap = ProcessUnlockDiscount(250);
		UpdateVars();
	}

	void OnEnable() {
		// Soldiers still pending are dropped on re-enable; no gold was taken for them yet.
		soldierCount = 0;
		soldierTally = 0;
	}

	public void UpdateVars() {
		UpdateSoldiers();
		UpdatePowerups();
		UpdateGold();
		UpdateTraps();
	}

	void UpdateSoldiers() {
		// Leadership lowers the soldier price one for one and the powerup price two for one. For
		// example, recruitCost 30, powerupCost 100 and leadership 5 give prices of 25g and 90g.
		costPerSoldier = OverWorldDataLoader.camp.adventure.recruitCost - OverWorldDataLoader.camp.adventure.army.leadership;
		costPerPowerup = OverWorldDataLoader.camp.adventure.powerupCost - (OverWorldDataLoader.camp.adventure.army.leadership*2);
		if(soldierTally == 0)
			soldierTallyText.text = "<color=yellow>Total\nCost:\n0g</color>";
		else
			soldierTallyText.text = "<color=yellow>Total\nCost:\n"+soldierTally.ToString()+"g</color>";
		soldierCostText.text = "<color=yellow>Cost per Soldier: "+costPerSoldier.ToString()+"g</color>";
		soldierCountText.text = soldierCount.ToString();
	}

	void UpdateTraps() {
		// freeTrapsNum below 1 means locked, trapsUnlocked 0 means buyable, and 999 means bought.
		// Any other trapsUnlocked value leaves the texts untouched.
		if(GodController.freeTrapsNum < 1) {
			trapsDescText.text = "<color=red>Unlock this ability in Tower Upgrades</color>";
			trapsDescText.alignment = TextAlignmentOptions.Center;
			trapsCostText.text = "<color=red>[Ability Locked]</color>";
		} else if(OverWorldDataLoader.camp.adventure.trapsUnlocked == 0) {
			trapsDescText.text = "<color=#ffc8ff>Grants the use of traps for the rest of the campaign.</color>";
			trapsDescText.alignment = TextAlignmentOptions.Left;
			trapsCostText.text = "<color=yellow>Unlock Cost: "+costForTrap.ToString()+"g</color>";
		} else if(OverWorldDataLoader.camp.adventure.trapsUnlocked == 999) {
			trapsDescText.text = "<color=green>Traps are unlocked for the rest of the campaign.</color>";
			trapsDescText.alignment = TextAlignmentOptions.Left;
			trapsCostText.text = "<color=green>[Ability Unlocked]</color>";
		}
	}

	void UpdatePowerups() {
		powerupDescText.text = "<color=#FFC8FF>Tap here to purchase.</color>";

		int maxedNum=0;
		for(int i=0; i<4; i++) {
			int val = OverWorldDataLoader.camp.adventure.army.powerUps[i];
			// -1 marks an empty slot; any other value indexes PowerUpStats to choose the icon
			// sprite.
			if(val > -1) {
				maxedNum++;
				powerUpIcons[i].sprite = powerUpSprites[GodController.PowerUpStats[val].spriteNum];
			} else {
				powerUpIcons[i].sprite = null;
			}
			
			// The cost text is rewritten on every pass, so only the fourth pass counts, and it
			// reads "maxed" only when all four slots are filled.
			if(maxedNum == 4) {
				powerupCostText.text = "<color=red>Powerups maxed.</color>";
			} else {
				powerupCostText.text = "<color=yellow>Powerup Cost: "+costPerPowerup.ToString()+"g</color>";
			}
		}
	}

	void UpdateGold() {
		owd.WriteInfo();
		announceText.text = "Tap on a box to complete purchase.";
	}

	/// <summary>
	/// Writes the text to both this mesh and its parent; black leaves the parent's color unchanged.
	/// </summary>
	void WriteText(TextMesh tm, string txt, Color col) {
		if(col != Color.black)
			tm.transform.parent.GetComponent<TextMesh>().color = col;
		tm.transform.parent.GetComponent<TextMesh>().text = tm.text = txt;
	}
	
	//Purchases
	public int GetSoldierCount() {
		return soldierCount;
	}

	public bool BuySoldier() {
		// Checks the pending tally plus one more soldier against gold. With 100 gold, a tally of
		// 80 and a cost of 20, the buy is allowed; the next one would need 120 and is refused.
		if(OverWorldDataLoader.camp.adventure.gold >= soldierTally+costPerSoldier) {
			soldierTally += costPerSoldier;
			soldierCount++;
			UpdateSoldiers();
			return true;
		}
		return false;
	}

	public bool SellSoldier() {
		if(soldierCount > 0) {
			// The refund uses the current costPerSoldier, which matches the tally as long as the
			// cost has not changed in between.
			soldierTally -= costPerSoldier;
			soldierCount--;
			UpdateSoldiers();
			return true;
		}
		return false;
	}

	public void BuyAllTroops() {
		// Needs a non-empty tally; gold only leaves the campaign here.
		if(OverWorldDataLoader.camp.adventure.gold >= soldierTally && soldierTally > 0) {
			MedalSystem.current.AnalyticsLogEvent(
				OverWorldDataLoader.camp.adventure.GetLevelName(),
				"Turn "+OverWorldDataLoader.camp.adventure.turnNum.ToString(),
				"Buy Troops",
				soldierCount
			);
			OverWorldDataLoader.camp.adventure.gold -= soldierTally;
			OverWorldDataLoader.camp.adventure.army.reserves += soldierCount;
			// The tally is cleared before the labels refresh so they show zero.
			soldierCount = soldierTally = 0;
			UpdateSoldiers();
			UpdateGold();
			AudioDirector.current.PlayCash();
			announceText.text = "<color=yellow>Troops have transferred to your reserves.</color>";
		}
	}

	//Handle buttons
	public void HandleButton(string but) {
		if(but == "Button-Soldiers") {
			BuyAllTroops();
		} else if(but == "Button-Powerup") {
			if(OverWorldDataLoader.camp.adventure.gold >= costPerPowerup) {
				int armyNum = CheckAvailPowerup();
				if(armyNum > -1) {
					// Integer Random.Range excludes its maximum, so the powerup index runs from 1
					// to maxPowerUpArrayLength − 1 and is never 0.
					int powNum = Random.Range(1, GodController.maxPowerUpArrayLength);
					OverWorldDataLoader.camp.adventure.gold -= costPerPowerup;
					OverWorldDataLoader.camp.adventure.army.powerUps[armyNum] = powNum;
					UpdatePowerups();
					UpdateGold();
					announceText.text = "<color=yellow>Powerup purchased.</color>";
					AudioDirector.current.PlayCash();
				}
			}
		} else if(but == "Button-Trap") {
			// When traps are locked or already bought, a tap only plays a sound.
			if(GodController.freeTrapsNum < 1 || OverWorldDataLoader.camp.adventure.trapsUnlocked == 999) {
				AudioDirector.current.PlayTap();
				return;
			}
			if(OverWorldDataLoader.camp.adventure.gold >= costForTrap) {
				OverWorldDataLoader.camp.adventure.gold -= costForTrap;
				OverWorldDataLoader.camp.adventure.trapsUnlocked = 999;
				// The campaign is saved under "CAMPAIGN" plus its save number right after the
				// unlock, so the purchase persists.
				PlayerPrefs.SetString("CAMPAIGN"+OverWorldDataLoader.camp.saveNum.ToString(), OverWorldDataLoader.camp.adventure.SaveGame());
				UpdateGold();
				UpdateVars();
				announceText.text = "<color=yellow>Traps are now UNLOCKED!</color>";
				AudioDirector.current.PlayCash();
			}
		} else if(but == "PowerUpHUD1") {
			PowerUpDescription(0);
		} else if(but == "PowerUpHUD2") {
			PowerUpDescription(1);
		} else if(but == "PowerUpHUD3") {
			PowerUpDescription(2);
		} else if(but == "PowerUpHUD4") {
			PowerUpDescription(3);
		}
	}

	void PowerUpDescription(int num) {
		int pow = OverWorldDataLoader.camp.adventure.army.powerUps[num];
		// Tapping an empty HUD slot tries a purchase, which fills the first empty slot, not
		// necessarily the one tapped.
		if(pow == -1) {
			HandleButton("Button-Powerup");
		} else {
			powerupDescText.text = GodController.PowerUpStats[pow].description;
		}
	}

	int CheckAvailPowerup() {
		// Returns the index of the first empty slot (-1), or -1 when all four slots are filled.
		for(int i=0; i<4; i++) {
			int val = OverWorldDataLoader.camp.adventure.army.powerUps[i];
			if(val == -1) {
				return i;
			}
		}
		return -1;
	}

	int ProcessUnlockDiscount(int num) {
		return (int)(num*((100f-GodController.freeTrapSkillCost)/100.0f));
	}
}
