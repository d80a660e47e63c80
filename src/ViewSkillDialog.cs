/*
 * Message dialog that closes itself about ten seconds after being shown: OnEnable starts a
 * once-per-second countdown, SetDescription restarts it, and DisableTimer keeps the dialog up
 * until KillDialog.
 */
using UnityEngine;

public class ViewSkillDialog : MonoBehaviour {

	public UILabel skillDescriptionLabel;
	public int maxTimeUp = 10;
	int timecount;
	public SpendTokens tokenPlugin;
	
	void OnEnable(){
		ResetTime();
		InvokeRepeating("IncTimer", 1.0f, 1.0f);
	}

	public void SetDescription(string txt) {
		skillDescriptionLabel.text = txt;
		ResetTime();
	}

	public void DisableTimer() {
		CancelInvoke("IncTimer");
	}
	
	public void KillDialog() {
		ResetTime();
		CancelInvoke("IncTimer");
		gameObject.SetActive(false);
	}

	public void ResetTime() {
		timecount = 10;	
	}
	
	private void IncTimer() {
		timecount -=1;
		if (timecount <0) {
			KillDialog();
		}
	}

}
