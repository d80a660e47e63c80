/*
 * Runs the arcade continue screen, showing exactly one of four options chosen in order. Free play
 * comes for one specific ISREGISTERED value, then a rewarded video when one is ready, then an
 * hourglass when the player owns any, otherwise a wait. Every continue path charges 5000 ×
 * (difficulty + 1) score and reloads through Loading into ArcadeGo. The hourglass and wait buttons
 * stay inert until their countdown reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class ArcadeRetryDirector : MonoBehaviour {

	public GameObject showVideo;
	public GameObject payHourglass;
	public GameObject waitTimer;
	public GameObject freePlay;

	public UILabel showVideoLabel;
	public UILabel payHourglassLabel;
	public UILabel waitTimerLabel;
	public UILabel freePlayLabel;

	public UILabel timerLabel;
	public UILabel hourglassTimer;

	/// <summary>
	/// Decremented before display, so the wait shows 64 down to 1, and the hourglass path, which
	/// resets it to 31, shows 30 down to 1; HandleWait and HandleHourglass need it at zero or
	/// below.
	/// </summary>
	private int timerCount = 65;

	void Awake() {
		Advertisement.Initialize ("UNITY_ADS_GAME_ID",false);
	}

	// Use this for initialization
	void Start () {
		AudioDirector.current.PlayMusic("gameover2",true);
		CheckType(false);
	}
	
	void CheckType(bool skipads) {
		if(GodController.ISREGISTERED == 34858125) {
			ShowFreeplay();
		}
		else if (Advertisement.IsReady ("rewardedVideo")&& !skipads) {
			ShowVideo();
		}
		else if(GodController.hourglass > 0){
			ShowHourglass();
		}
		else {
			ShowWaiting();
		}
	}

	void ShowVideo() {
		showVideo.SetActive(true);
		payHourglass.SetActive(false);
		waitTimer.SetActive(false);
		freePlay.SetActive(false);
		// With difficulty 1 the label reads (-10000 Score), the amount ProcessExtraLife subtracts.
		showVideoLabel.text = "("+(-5000*(GodController.difficulty+1))+" Score)";
	}

	void ShowHourglass() {
		showVideo.SetActive(false);
		payHourglass.SetActive(true);
		waitTimer.SetActive(false);
		freePlay.SetActive(false);
		payHourglassLabel.text = "[FFA500]("+GodController.hourglass+" Remain)[-]\n("+(-5000*(GodController.difficulty+1))+" Score)";
		timerCount = 31;
		// Redirects StartCountdown's output to the hourglass panel's own label.
		timerLabel = hourglassTimer;
		InvokeRepeating("StartCountdown",0f,1f);
	}	
	void ShowWaiting() {
		showVideo.SetActive(false);
		payHourglass.SetActive(false);
		waitTimer.SetActive(true);
		freePlay.SetActive(false);
		waitTimerLabel.text = "("+(-5000*(GodController.difficulty+1))+" Score)";
		InvokeRepeating("StartCountdown",0f,1f);
	}
	void ShowFreeplay() {
		showVideo.SetActive(false);
		payHourglass.SetActive(false);
		waitTimer.SetActive(false);
		freePlay.SetActive(true);
		freePlayLabel.text = "("+(-5000*(GodController.difficulty+1))+" Score)";
	}

	void StartCountdown() {
		timerCount--;
		if(timerCount > 0) {
			timerLabel.text = timerCount.ToString();			
		}
		else {
			timerLabel.text = string.Empty;
			// Stops this behaviour's repeating invoke; from now on the gated buttons respond.
			CancelInvoke();
		}
	}

	public void ShowAds() {
		ShowOptions options = new ShowOptions ();
		options.resultCallback = AdCallbackHandler;

		// With no video ready the press does nothing; the time stamp is the same cooldown AdPlayer
		// checks.
		if (Advertisement.IsReady ("rewardedVideo")) {			
			GodController.lastAdTime = Time.realtimeSinceStartup;
			AudioDirector.current.PlayBoom();
			Advertisement.Show("rewardedVideo", options);
		}
	}

	public void HandleWait() {
		if(timerCount <= 0) {
			AudioDirector.current.PlayBoom();
			ProcessExtraLife();
		}
	}

	public void HandleGameOver() {
		UnityEngine.SceneManagement.SceneManager.LoadScene("GameOver");
	}

	public void HandleHourglass() {
		if(timerCount <= 0) {
			AudioDirector.current.PlayBoom();
			GodController.hourglass--;
			PlayerPrefs.SetInt("ADHourglass",GodController.hourglass);
			PlayerPrefs.Save();
			ProcessExtraLife();
		}
	}

	public void ProcessExtraLife() {
		GodController.arcScore -= 5000*(GodController.difficulty+1);
		GodController.nextLevel = "ArcadeGo";
		UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
	}

	private void AdCallbackHandler(ShowResult result) 
	{ 
		switch (result) { 
		case ShowResult.Finished:
			Debug.Log("Ad Finished. Rewarding player...");
			ProcessExtraLife();
			break;
		case ShowResult.Skipped: 
			// Re-chooses with videos excluded, so the screen falls back to the hourglass or wait
			// option and starts its countdown.
			CheckType(true);
			Debug.Log ("Ad skipped. Son, I am dissapointed in you"); 
			break; 
		case ShowResult.Failed:
			CheckType(true);
			Debug.Log ("I swear this has never happened to me before"); 
			break; 
	} 
} 
}
