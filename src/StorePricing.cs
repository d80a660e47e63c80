/*
 * A serializable store entry whose purchase state is read from
 * GodController.GAMEUNLOCK.gameUnlocks[unlockNum] and written to a UILabel.
 */
using UnityEngine;

[System.Serializable]
public class StorePricing {
	public string description;
	public float price;
	public int unlockNum;
	public bool available;
	public bool comingsoon;
	public bool justbought;
	public UILabel thelabel;

	public bool Available () {
		CheckStatus ();
		return available;
	}

	public void CheckStatus () {
		// For most entries, a negative value means the item is still buyable. Entry 16 instead
		// stays buyable unless it holds that exact constant.
		if (unlockNum != 16) {
			if (GodController.GAMEUNLOCK.gameUnlocks [unlockNum] < 0) {
				available = true;
			} else {
				available = false;
			}
		}else {
			if (GodController.GAMEUNLOCK.gameUnlocks [unlockNum] != 34858125) {
				available = true;
			} else {
				available = false;
			}
		}
	}

	public void ShowText () {
		CheckStatus ();
		// Purchased takes precedence over Coming Soon, and the price prints as "$" followed by the
		// float, so 0.99 shows "$0.99".
		if (!available) {
			thelabel.text = "[CCCCCC]Purchased![-]";
		} else if (comingsoon) {
			thelabel.text = "Coming Soon!";
		}else {
			thelabel.text = "$"+price;
		}
	}
}
