/*
 * Runs the skill-token screen, where the player spends one token on a chest that unlocks a random
 * skill. SpendToken checks what is left to unlock and the token balance, spawns a chest, deducts
 * the token and sets chestready. OpenChest plays the opening and schedules FinishChest, which
 * calls MakeNewSkill and ReturnNewSkill to insert a skill unlock and refunds the token if that
 * fails. The chestready flag and the cached unlocks and totSkills counts are the shared state, so
 * the calls only make sense in the order SpendToken, OpenChest, FinishChest.
 */
using UnityEngine;

public class SpendTokens : MonoBehaviour {

	public UILabel headerLabel;
	public UILabel tokenLabel1;
	public UILabel tokenLabel2;
	public UpgradeDirector parentDirector;
	public UILabel   unlocksLeftLabel;
	/// <summary>
	/// Cached by DisplayInfo and MakeNewSkill; SpendToken trusts whatever the last of those calls
	/// stored.
	/// </summary>
	int unlocks;
	int totSkills;

	public ViewSkillDialog dialogbox;
	
	public AwardChests awardchest;
	public UILabel chestopenLabel;
	/// <summary>
	/// True from the moment a token is spent until OpenChest runs; while set, SpendToken returns at
	/// once and HandleViewSkills stays on this screen.
	/// </summary>
	bool chestready;
	
	public GameObject chestTemplate;
	public GameObject backbutton;
	public GameObject resourceGUI;
	public GameObject potentialChest;
	public Vector3 chestSpot = new Vector3(0, 4.08f, -0.03f);
	
	
	/// <summary>
	/// Restores the back button and resource GUI, which SpendToken hides while a chest is on
	/// screen.
	/// </summary>
	void OnEnable() {
		DisplayInfo();
		backbutton.SetActive(true);
		resourceGUI.SetActive(true);
		potentialChest.SetActive(true);
		dialogbox.KillDialog();
	}
	
	void OnDisable() {
		if (potentialChest != null) {potentialChest.SetActive(false);}
		// turn off chest if its still there when this screen is disabled
		if (awardchest != null) {
			Destroy(awardchest.gameObject);
		}
	}
	 
	/// <summary>
	/// Every call made while all skills are unlocked reports to MedalSystem again; otherwise a
	/// count such as 12 unlocked of 20 shows as "12 of 20 Skills Unlocked".
	/// </summary>
	void DisplayInfo() {
		if (GodController.skillTokens > 0) {
			tokenLabel1.text = "Spend Skill Token";
			tokenLabel2.text = "[FFFF00]" + GodController.skillTokens.ToString() + " Available[-]";
		} else {
			tokenLabel1.text = "Spend Skill Token";
			tokenLabel2.text = "[FF0000]No Skill Tokens Available[-]";
		}
		headerLabel.text = string.Empty;
		
		unlocks = GodController.CountSkillUnlocks();
		totSkills = parentDirector.GetSkillCount();
		if (unlocks < totSkills) {
			unlocksLeftLabel.text = unlocks.ToString() + " of " + totSkills.ToString() + " Skills Unlocked";
		} else {
			MedalSystem.current.ProcessSkillsUnlock(true);
			unlocksLeftLabel.text = "[FF0000]All Skills Unlocked!";
		}

	}

	/// <summary>
	/// Spawns the chest black with animator chesttype 1; callers recolour it once a token is
	/// actually spent.
	/// </summary>
	public void InitChest() {
		GameObject temp = Instantiate(chestTemplate, chestSpot, Quaternion.identity) as GameObject;
		awardchest = temp.GetComponent<AwardChests>();
		awardchest.SetChestColor(Color.black);
		awardchest.anim.SetInteger("chesttype", 1);
	}

	public void SpendToken() {
		
		if (chestready) {return;}
		
		// A chest left over from an earlier unlock is removed and nulled so that the check further
		// down spawns a fresh one.
		if (awardchest != null) {
			if (dialogbox != null) {dialogbox.gameObject.SetActive(false);}
			Destroy(awardchest.gameObject);
			awardchest = null;
		}
		
		// Tested before the token balance, so a player who still holds tokens but has nothing left
		// to unlock gets the congratulation message instead.
		if (unlocks >= totSkills) {
			dialogbox.gameObject.SetActive(true);
			dialogbox.SetDescription("[FFFF00]Congrats, you have already unlocked all the skills![-]");
			return;
		}
		else 		
		if (GodController.skillTokens < 1) {
			dialogbox.gameObject.SetActive(true);
			dialogbox.SetDescription("[FFFF00]Upgrade your tower levels or complete achievements to earn Skill Unlock Tokens!\n\nCan't wait or need all unlocks in a hurry? Visit the store to purchase a one-time permanent upgrade.[-]");
			return;
		}
		else
		if (!chestready) {
			if (awardchest == null) {
				backbutton.SetActive(false);
				resourceGUI.SetActive(false);
				InitChest();
				awardchest.SetChestColor(Color.white);
			}
			chestready = true;
			// The displayed token count is refreshed right after the deduction.
			GodController.SpendTokens(1); // taken off the back side so that if they quit, lose token
			DisplayInfo();
			chestopenLabel.text = "Ready to Open!";
			awardchest.SetChestColor(Color.white);
			AudioDirector.current.PlayCash();
		}
			
	}

	public void OpenChest() {
		// Because the label is cleared first, the hint below is always shown when no chest is
		// ready.
		chestopenLabel.text = string.Empty;
		if (chestready) {
			chestready = false;
			awardchest.OpenChestPlain(true);
			AudioDirector.current.PlayBoom();
			// FinishChest runs half a second later; chestready is already false by then, so a
			// second click cannot open the same chest twice.
			Invoke("FinishChest", 0.5f);
		} else
		if (chestopenLabel.text == string.Empty) {
			chestopenLabel.text = "Click the Spend Skill token box to open the chest.";
		}
	}

	void FinishChest() {
		// On failure the token is handed back by spending -1, and the chest goes back to its
		// closed black state.
		if (!MakeNewSkill()) {
				GodController.SpendTokens(-1);
				DisplayInfo();
				dialogbox.gameObject.SetActive(true);
				dialogbox.SetDescription("[FFFF00]There was a problem unlocking your skill.[-]");
				awardchest.ResetChest();
				awardchest.SetChestColor(Color.black);
		}
		// Navigation and resource display come back whether or not the unlock succeeded.
		backbutton.SetActive(true);
		resourceGUI.SetActive(true);

		DisplayInfo();
		return;
	}

	bool MakeNewSkill() {

		// Counts are re-read rather than taken from the cache, since the unlock state may have
		// changed since DisplayInfo last ran.
		unlocks = GodController.CountSkillUnlocks();
		totSkills = parentDirector.GetSkillCount();
		if (unlocks >= totSkills) {
			return false;
		}
		int newSkill = ReturnNewSkill();
		if (newSkill == -1) {
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Rolls a random entry of allSkills and asks GodController.InsertSkillUnlock to record it,
	/// stopping at the first roll it accepts or after 500 rolls, in which case -1 is returned. On
	/// success it shows the skill's picture on the chest and its name and description in a dialog
	/// whose auto-close timer is turned off, so the message stays up until dismissed.
	/// </summary>
	int ReturnNewSkill() {
		bool foundSkillToUnlock = false;
		int roll = 0;
		int count = 0;
		while (!foundSkillToUnlock && count < 500) {
			roll = Random.Range(0, parentDirector.skillIndex.allSkills.Length);
			foundSkillToUnlock = GodController.InsertSkillUnlock(parentDirector.skillIndex.allSkills[roll].skillNum);
			if (foundSkillToUnlock) {
				dialogbox.gameObject.SetActive(true);
				dialogbox.DisableTimer();
				awardchest.skillAwardSprite.sprite = parentDirector.skillIndex.allSkills[roll].skillPic;
				dialogbox.SetDescription("[FFFF00]You have unlocked...[-]" +
				                         "[00FF00]\n" + parentDirector.skillIndex.allSkills[roll].skillname + "[-]" +
				                         "\n" + parentDirector.skillIndex.allSkills[roll].description);
				return parentDirector.skillIndex.allSkills[roll].skillNum;
			}
			count++;
			
		}
		return -1;
	}



	/// <summary>
	/// Closes the dialog and removes any chest on screen; chestready is not touched here.
	/// </summary>
	public void KillDialog() {
		dialogbox.KillDialog();

		// turn off the chest if in use
		if (awardchest != null) {
			Destroy(awardchest.gameObject);
		}
	}


	public void HandleViewSkills() {
		AudioDirector.current.PlayClick();
		// While a chest waits to be opened, the click sound plays but the screen does not change.
		if (!chestready) {parentDirector.HandleViewSkills();}
	}
	


}
