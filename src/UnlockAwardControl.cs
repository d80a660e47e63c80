/*
 * Shows up to one award popup per slot, instantiated at the matching position and filled from the
 * first empty slot. The Insert methods work out an amount, add it to GodController.upgradeResource
 * and ask for a popup. If every slot is taken the popup is skipped, but the resource is still
 * credited. Each popup keeps its slot index and frees it by calling UnlockAwardClearSlot when its
 * timer runs out.
 */
using UnityEngine;
using System.Collections;

public class UnlockAwardControl : MonoBehaviour {

	public GameObject unlockAwardTemplate;
	public float waitTime;
	public bool anchor = false;
	/// <summary>
	/// Slot i uses unlockAwardsPos[i], so this array and the positions array need the same length.
	/// </summary>
	public UnlockAwardsDisplay[] unlockAwardsList = new UnlockAwardsDisplay[3];
	public Vector3[] unlockAwardsPos = new Vector3[3];

	public void UnlockAwardsClear() {
		for (int i=0; i < unlockAwardsList.Length; i++) {
			if (unlockAwardsList[i] != null) {
				UnlockAwardClearSlot(i);
			}

		}
	}
	
	public void UnlockAwardClearSlot(int i) {
		if (unlockAwardsList[i] != null) {
			Destroy(unlockAwardsList[i].gameObject);
		}
		unlockAwardsList[i] = null;
	}
	
	public void SetWaitTime(float num) {
		waitTime = num;
	}

	/// <summary>
	/// The award number picks the popup sprite; 0 to 4 follow the gold, winwood, trimetal,
	/// chronoseal and bossbeam order used by UpgradeResource.
	/// </summary>
	public void UnlockAwardsInsert(int whichAward, string awardvalue, string streakvalue, float timeramt) {
		int whichslot = UnlockAwardsFindEmpty();
		if (whichslot == -1) {return;}
		GameObject tempawardtype = Instantiate(unlockAwardTemplate, unlockAwardsPos[whichslot], Quaternion.identity) as GameObject;
		unlockAwardsList[whichslot] = tempawardtype.GetComponent<UnlockAwardsDisplay>();
		unlockAwardsList[whichslot].ShowAwardText(whichAward, awardvalue, streakvalue, timeramt, string.Empty, whichslot, this);
	}
	
	public void UnlockGeneric(int whichAward, string str, float timeramt) {
		int whichslot = UnlockAwardsFindEmpty();
		if (whichslot == -1) {return;}
		GameObject tempawardtype = Instantiate(unlockAwardTemplate, unlockAwardsPos[whichslot], Quaternion.identity) as GameObject;
		unlockAwardsList[whichslot] = tempawardtype.GetComponent<UnlockAwardsDisplay>();
		unlockAwardsList[whichslot].ShowAwardText(whichAward, string.Empty, string.Empty, timeramt, str, whichslot, this);
		AudioDirector.current.PlayEnchant();
	}
	
	public int UnlockAwardsFindEmpty() {
		
		for (int i=0; i < unlockAwardsList.Length; i++) {
			if (unlockAwardsList[i] == null) {return i;}
		}
		return -1;
	}
	
	IEnumerator WaitThenDelete(float timing, int which) {
		yield return new WaitForSeconds(timing);
		UnlockAwardClearSlot(which);
	}
	
	public void InsertWinwoodAmount(int amt) {
		int bonus = FindBonusResource(GodController.buyValue.winwood);
		int winamt =  amt + bonus;
		UnlockAwardsInsert(1, "+" + winamt.ToString(), string.Empty, waitTime);
		GodController.upgradeResource.winwood += winamt;
	}
	
	public void InsertWinwood() {
		// Base amount is difficulty plus one, so difficulty 2 gives 3 before any bonus is added.
		int winamt = GodController.difficulty + 1 + FindBonusResource(GodController.buyValue.winwood);
		UnlockAwardsInsert(1, "+" + winamt.ToString(), string.Empty, waitTime);
		GodController.upgradeResource.winwood += winamt;
	}
	
	public void InsertTrimetal() {
		int trimamt = GodController.difficulty + 1 + FindBonusResource(GodController.buyValue.trimetal);
		UnlockAwardsInsert(2, "+" + trimamt.ToString(), string.Empty, waitTime);
		GodController.upgradeResource.trimetal += trimamt;
	}
	
	public void InsertChronoseal(int extraChrono) {
		// Same base as the other resources, plus the caller's extraChrono.
		int chronoamt = GodController.difficulty + 1 + extraChrono + FindBonusResource(GodController.buyValue.chronoseal);
		UnlockAwardsInsert(3, "+" + chronoamt.ToString(), string.Empty, waitTime);
		GodController.upgradeResource.chronoseal += chronoamt;
	}
	
	public void InsertExtraChrono(int extraChrono) {
		// Only the extra amount and the bonus, with no difficulty base.
		int chronoamt = extraChrono + FindBonusResource(GodController.buyValue.chronoseal);
		UnlockAwardsInsert(3, "+" + chronoamt.ToString(), string.Empty, waitTime);
		GodController.upgradeResource.chronoseal += chronoamt;
	}
	
	public void InsertBossbeam() {
		int bossamt = GodController.difficulty + 1 + FindBonusResource(GodController.buyValue.bossbeam);
		GodController.upgradeResource.bossbeam += bossamt;
		UnlockAwardsInsert(4, "+" + bossamt.ToString(), string.Empty, waitTime);
	}
	
	public void InsertGold(int amt, string txt) {
		// Unlike the other resources, the gold bonus scales with the amount instead of being a
		// random roll.
		int start = amt + FindBonusGold(amt);
		GodController.upgradeResource.gold += start;
		UnlockAwardsInsert(0, "+" + start.ToString(), txt, waitTime);
	}
	
	int FindBonusGold(int amt) {
		// The buyValue total divided by 2400 and truncated; for example, a total of 5000 gives 2,
		// so 100 gold earns a 200 bonus and 300 is credited.
		int totSkills = (int)((float)GodController.buyValue.GetTotalSkillValue()/2400f);
		return totSkills * amt;
	}

	int FindBonusResource(int whichamt) {
		// Random.Range over ints excludes 395, so the roll is 0 to 394 and the bonus lands with
		// chance (whichamt+1)/395, always from 394 up. The bonus is whichamt/100 kept between 1
		// and 10; for example, 250 wins 251 times in 395 and pays 2, and 0 still pays 1 on a roll
		// of 0.
		int temp = whichamt - Random.Range(0,395);
		if (temp >= 0) {
			return Mathf.Clamp(whichamt/100, 1, 10);
		}
		return 0;
	}

	public void InsertUnlock(string str) {
		// A timer of 0 means ShowAwardText schedules no auto-dismiss, so this popup stays until
		// its slot is cleared.
		UnlockGeneric(5, str, 0f);
	}

}
