/*
 * Holds one side's panel in a two-player round. The `faction` string picks which `GodController`
 * state is used: "Friendly" means `friendGold` and the `powerUP1-4bns` slots, and any other value
 * means `enemyGold` and the `epowerUP1-4bns` slots. Buying goes `FreeBoostSlot`, then
 * `BuyPowerUp`, then `FillPowerups`. `Clear` and `MakeReady` reset the display. `CountCoins` is
 * meant to be called repeatedly, moving the shown gold one or two steps per call toward the stored
 * value. The class is a serializable plain object, so a MonoBehaviour owner must call it.
 */
using UnityEngine;

[System.Serializable]
public class TwoPlayerGUI {

	public TMPro.TextMeshPro headline;
	public TMPro.TextMeshPro headline2;
	public TMPro.TextMeshPro description;
	public TMPro.TextMeshPro coinCountText;
	
	/// <summary>
	/// Any value other than "Friendly" makes every method below read and write the enemy's gold and
	/// power-up slots.
	/// </summary>
	public string faction = "Friendly";
	
	public TMPro.TextMeshPro coinButtonText;
	public TMPro.TextMeshPro readyButtonText;
	public GameObject coinButton;
	public GameObject readyButton;
	
	// holds time of showing ready thingy
	public float descriptionTime;
	
	// holds all 4 bottom power up slots
	public GameObject[] powerUPs;
	//holds main director
	public TwoPlayerDirector tpc;
	
	//Holds the faction if they're ready (for purposes of secondary cost for ready)
	public bool isReady;
	
	//army image which shows that the enemy is ready
	public SpriteRenderer armyBG;
	
	/// <summary>
	/// Writes the same text to `tm` and to a `TextMesh` on its parent, and the colour to the parent
	/// only; the parent must have a `TextMesh`.
	/// </summary>
	public void WriteText(TextMesh tm, string txt, Color color) {
		tm.transform.parent.GetComponent<TextMesh>().color = color;
		tm.transform.parent.GetComponent<TextMesh>().text = txt;
		tm.text = txt;
	}
	
	public void PaintPortrait(Sprite sp) {
		armyBG.sprite = sp;
	}
	
	// should always be the same - as long as there are only two options.
	public void HideButtons() {
		// Deactivates the button objects, whereas `Clear` only hides their sprite renderers.
		coinButton.SetActive(false);
		readyButton.SetActive(false);
		armyBG.sprite = null;
	}
	
	//Simple thing just to make it seem like it counts money up and down
	int currentCoin = -1;

	public void CountCoins() {
		
		// Example: with stored gold 10 and `currentCoin` at its start value of -1, calls show 1,
		// 3, 5, then 6, 7 … 10, because steps of two happen only while the gap exceeds 5. Counting
		// down is always one per call.
		if(faction == "Friendly") {
			if(GodController.friendGold > currentCoin) {
				if(GodController.friendGold - currentCoin > 5) {
					currentCoin += 2;
				} else {
					currentCoin++;
				}
				coinCountText.text = "Your Gold: " + currentCoin.ToString();
			} else if(GodController.friendGold < currentCoin) {
				currentCoin--;
				coinCountText.text = "Your Gold: " + currentCoin.ToString();
			}
		} else {
			if(GodController.enemyGold > currentCoin) {
				if(GodController.enemyGold - currentCoin > 5) {
					currentCoin += 2;
				} else {
					currentCoin++;
				}
				coinCountText.text = "Your Gold: " + currentCoin.ToString();
			} else if(GodController.enemyGold < currentCoin) {
				currentCoin--;
				coinCountText.text = "Your Gold: " + currentCoin.ToString();
			}
		}
		// after story on description, says 'click ready'
		if(Time.time - descriptionTime > 7) {
			if(!isReady) {
				description.text = "<color=#00FFFF>Click READY for next round.</color>";
			} else {
				description.text = string.Empty;
			}
		}
	}
	
	public void Clear() {
		// Clears the text and hides the renderers only; the button and slot objects stay active.
		headline.text = headline2.text = string.Empty;
		description.text = string.Empty;
		coinButtonText.text = string.Empty;
		readyButtonText.text = string.Empty;
		
		coinButton.GetComponent<SpriteRenderer>().enabled = false;
		readyButton.GetComponent<SpriteRenderer>().enabled = false;
		
		//remove army image
		armyBG.sprite = null;
		
		//remove all powerups.
		
		for(int i = 0; i < 4; i++) {
			powerUPs[i].GetComponent<SpriteRenderer>().enabled = false;
		}
	}
	
	/// <summary>
	/// The second label is always wrapped in green and defaults to "READY".
	/// </summary>
	public void ButtonsOn(string bTxt1, Color col, string bTxt2 = "READY") {
		coinButton.GetComponent<SpriteRenderer>().enabled = true;
		coinButtonText.text = bTxt1;
		readyButton.GetComponent<SpriteRenderer>().enabled = true;
		readyButtonText.text = "<color=green>" + bTxt2 + "</color>";
	}
	
	//Powerups have a time span (timer). If they've been purchased, let the player see them so their
	//count down can be tracked.
	public void FillPowerups() {
		if(faction == "Friendly") {
			if(GodController.powerUP1bns.initTime != 0 && GodController.powerUP1bns.spriteNum >= 0) {
				powerUPs[0].GetComponent<SpriteRenderer>().enabled = true;
				powerUPs[0].GetComponent<SpriteRenderer>().sprite = tpc.powerUpSprites[GodController.powerUP1bns.spriteNum];
			}
			if(GodController.powerUP2bns.initTime != 0 && GodController.powerUP2bns.spriteNum >= 0) {
				powerUPs[1].GetComponent<SpriteRenderer>().enabled = true;
				powerUPs[1].GetComponent<SpriteRenderer>().sprite = tpc.powerUpSprites[GodController.powerUP2bns.spriteNum];
			}
			if(GodController.powerUP3bns.initTime != 0 && GodController.powerUP3bns.spriteNum >= 0) {
				powerUPs[2].GetComponent<SpriteRenderer>().enabled = true;
				powerUPs[2].GetComponent<SpriteRenderer>().sprite = tpc.powerUpSprites[GodController.powerUP3bns.spriteNum];
			}
			if(GodController.powerUP4bns.initTime != 0 && GodController.powerUP4bns.spriteNum >= 0) {
				powerUPs[3].GetComponent<SpriteRenderer>().enabled = true;
				powerUPs[3].GetComponent<SpriteRenderer>().sprite = tpc.powerUpSprites[GodController.powerUP4bns.spriteNum];
			}
		} else {
			if(GodController.epowerUP1bns.initTime != 0 && GodController.epowerUP1bns.spriteNum >= 0) {
				powerUPs[0].GetComponent<SpriteRenderer>().enabled = true;
				powerUPs[0].GetComponent<SpriteRenderer>().sprite = tpc.powerUpSprites[GodController.epowerUP1bns.spriteNum];
			}
			if(GodController.epowerUP2bns.initTime != 0 && GodController.epowerUP2bns.spriteNum >= 0) {
				powerUPs[1].GetComponent<SpriteRenderer>().enabled = true;
				powerUPs[1].GetComponent<SpriteRenderer>().sprite = tpc.powerUpSprites[GodController.epowerUP2bns.spriteNum];
			}
			if(GodController.epowerUP3bns.initTime != 0 && GodController.epowerUP3bns.spriteNum >= 0) {
				powerUPs[2].GetComponent<SpriteRenderer>().enabled = true;
				powerUPs[2].GetComponent<SpriteRenderer>().sprite = tpc.powerUpSprites[GodController.epowerUP3bns.spriteNum];
			}
			if(GodController.epowerUP4bns.initTime != 0 && GodController.epowerUP4bns.spriteNum >= 0) {
				powerUPs[3].GetComponent<SpriteRenderer>().enabled = true;
				powerUPs[3].GetComponent<SpriteRenderer>().sprite = tpc.powerUpSprites[GodController.epowerUP4bns.spriteNum];
			}
		}
	}
	
	// returns the first available slot number if we want new powerup
	public int FreeBoostSlot() {
		if(faction == "Friendly") {
			if(GodController.powerUP1bns.initTime == 0) {
				return 1;
			} else if(GodController.powerUP2bns.initTime == 0) {
				return 2;
			} else if(GodController.powerUP3bns.initTime == 0) {
				return 3;
			} else if(GodController.powerUP4bns.initTime == 0) {
				return 4;
			} else {
				return -1;
			}
		} else {
			if(GodController.epowerUP1bns.initTime == 0) {
				return 1;
			} else if(GodController.epowerUP2bns.initTime == 0) {
				return 2;
			} else if(GodController.epowerUP3bns.initTime == 0) {
				return 3;
			} else if(GodController.epowerUP4bns.initTime == 0) {
				return 4;
			} else {
				return -1;
			}
		}
	}

	// This makes the powerup - countdown starts here too (since PowerUpStats is a list, the time init works).
	public void BuyPowerUp(int which) {
		
		// `Random.Range` with ints excludes the upper bound, so `rnd` falls in 1 to
		// `maxPowerUpArrayLength`-1 and entry 0 is never drawn. A roll of 11 is redrawn from 1 to
		// 9.
		int rnd = UnityEngine.Random.Range(1, GodController.maxPowerUpArrayLength);
		//Have to hard code cards to exclude - since GC.maxPowerUp wouldn't let this change
		if(rnd == 11) {
			rnd = UnityEngine.Random.Range(1, 10);
		}
		// A `which` outside 1–4 stores nothing, but the display is still refreshed. Setting
		// `initTime` after `Clone` marks the slot as taken for `FreeBoostSlot`.
		if(faction == "Friendly") {
			if(which == 1) {
				GodController.powerUP1bns.Clone(GodController.PowerUpStats[rnd]);
				GodController.powerUP1bns.initTime = Time.time;
			} else if(which == 2) {
				GodController.powerUP2bns.Clone(GodController.PowerUpStats[rnd]);
				GodController.powerUP2bns.initTime = Time.time;
			} else if(which == 3) {
				GodController.powerUP3bns.Clone(GodController.PowerUpStats[rnd]);
				GodController.powerUP3bns.initTime = Time.time;
			} else if(which == 4) {
				GodController.powerUP4bns.Clone(GodController.PowerUpStats[rnd]);
				GodController.powerUP4bns.initTime = Time.time;
			}
		} else {
			if(which == 1) {
				GodController.epowerUP1bns.Clone(GodController.PowerUpStats[rnd]);
				GodController.epowerUP1bns.initTime = Time.time;
			} else if(which == 2) {
				GodController.epowerUP2bns.Clone(GodController.PowerUpStats[rnd]);
				GodController.epowerUP2bns.initTime = Time.time;
			} else if(which == 3) {
				GodController.epowerUP3bns.Clone(GodController.PowerUpStats[rnd]);
				GodController.epowerUP3bns.initTime = Time.time;
			} else if(which == 4) {
				GodController.epowerUP4bns.Clone(GodController.PowerUpStats[rnd]);
				GodController.epowerUP4bns.initTime = Time.time;
			}
		}
		FillPowerups();  // display sprites on these.
	}
	
	public void MakeReady() {
		// `Clear` hides the power-up renderers, so `FillPowerups` must come after it to show the
		// bought ones again.
		Clear();
		FillPowerups();  // always refill bought powerups
		headline.text = "<color=green>READY</color>";
		headline2.text = "Waiting on the other player...";
		description.text = string.Empty;
		// `isReady` makes `CountCoins` blank the description instead of prompting for READY.
		isReady = true;
		HideButtons();
	}
}
