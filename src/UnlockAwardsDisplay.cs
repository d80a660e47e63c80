/*
 * Drives one award popup. ShowAwardText records the owning controller and slot, picks the sprite
 * by award type when the index is in range, writes the unlock text or the amount, and schedules
 * KillThis. KillThis frees its slot through the controller, whose clear call destroys this object,
 * then deactivates it.
 */
using UnityEngine;

public class UnlockAwardsDisplay : MonoBehaviour {
	
	public Sprite[] awardSprites;
	public TMPro.TextMeshPro awardAmountText;
	public TMPro.TextMeshPro unlockingText;
	public SpriteRenderer thisrend;
	int slotNum;
	UnlockAwardControl ud;
	
	
	void Awake() {
		ClearTexts();

	}
	
	void OnDelete() {
		

	}

	
	public void ShowAwardText(int typeNum, string amount, string combotxt, float timeramt, string unlocktxt, int slot, UnlockAwardControl UD) {
		slotNum = slot;
		ud = UD;
		// An award type beyond the sprite list keeps whatever sprite the template had.
		if (typeNum < awardSprites.Length) {
			thisrend.sprite = awardSprites[typeNum];
		}
		if (timeramt > 0) {
			CancelInvoke("KillThis");
			Invoke("KillThis", timeramt);
		}
		
		// Any non-empty unlock text takes precedence, and the amount is then not written.
		if (unlocktxt != string.Empty) {
			TextWriter(unlockingText, unlocktxt, Color.green);
		} else {
			TextWriter(awardAmountText, amount, Color.white);
		}
		
	}
	
	void ClearTexts() {
		TextWriter(awardAmountText, string.Empty, Color.white);
	}
	
	void KillThis() {
		if (ud != null) {
			ud.UnlockAwardClearSlot(slotNum);
		} 
		gameObject.SetActive(false);
	}
	
	void TextWriter(TMPro.TextMeshPro tm, string txt, Color col) {
		tm.text = txt;
	}
}
