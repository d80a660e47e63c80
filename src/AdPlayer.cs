/*
 * Runs the screen shown between levels. On waking it either loads Loading at once or, for
 * qualifying players, requests a top banner and may offer a rewarded video. That video's result
 * either credits an hourglass and opens FreeChests or falls back to Loading. LateUpdate later
 * starts a once-only countdown toward a deadline fixed in Awake, after which the go button
 * replaces the plea button. A delayed check fills an otherwise empty screen with a rate prompt or
 * zombieShow.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;

public class AdPlayer : MonoBehaviour {
	private bool showingDefault;
	public bool playedAD;
	public float timeToLevel = 1f;
	public float timeToShowDefaultAd = 5f;
	public GameObject gobutton;
	private int secondsleft = 15;
	private bool supported;
	public SharingSystem ss = new SharingSystem();
	public UILabel timertext;
	public UILabel message;
	public GameObject shareBox;
	public GameObject adBox;
	public GameObject rateBox;
	public UILabel rateText;
	public bool optionForAd;
	private BannerView bannerView;
	private AdRequest request;
	public GameObject pleadButton;
	public GameObject zombieShow;
	private int startAdTime;

	void Awake() {
		if (Advertisement.isSupported) {
			Advertisement.Initialize("UNITY_ADS_GAME_ID",false);
			supported = true;
		}
		else {
			supported = false;
		}
		// -1 is Unity's SleepTimeout.NeverSleep, so the display stays on through the countdown and
		// ads.
		Screen.sleepTimeout = -1;
		shareBox.SetActive(false);
		adBox.SetActive(false);
		gobutton.SetActive(false);
		// It runs five seconds later, so it sees the boxes Awake decides to turn on below.
		Invoke ("CheckIfBlank", 5f);
		ClearAll();
		// Absolute deadline in unscaled seconds: waking at 100.7 gives 100 + 15 = 115, and
		// OneSecondDown later computes 115 - 106 = 9 at 106.7, so late ticks cannot make the
		// countdown drift.
		startAdTime = ((int) Time.realtimeSinceStartup) + 15;
		AdMessage();
		// Ads only for ISREGISTERED at most 1000, no ad-free time left, and every third game after
		// the second: gamesToday 3 or 6 qualifies, while 4 or 5 goes straight to Loading.
		if(GodController.ISREGISTERED <= 1000 && GodController.adfreeSeconds <= 0 && GodController.gamesToday > 2 && GodController.gamesToday % 3 == 0) {
			RequestBanner();
			// The banner is requested regardless; the video offer also needs adThreshhold seconds
			// since the last video, the same test StartAdvertisement repeats.
			if(Time.realtimeSinceStartup - GodController.lastAdTime > GodController.adThreshhold) {
				optionForAd = true;
				adBox.SetActive(true);
			}
		}
		else {
			NextLevel();
		}
	}

	/// <summary>
	/// The banner is a native overlay, not a scene object, so without this it stays on screen after
	/// the scene changes.
	/// </summary>
	void OnDestroy() {
		if(bannerView != null) {
			bannerView.Destroy();
		}
	}

	void StartAdvertisement() {
		MedalSystem.current.AnalyticsLogEvent ("Video Ad", "Show Video Ad", "Unity Ads", GodController.hourglass);
		if (supported && Advertisement.IsReady ("rewardedVideo")) {
						Scene scene = SceneManager.GetActiveScene ();
						// If any check fails nothing is shown and no callback follows, so the
						// screen stays as it is.
						if (scene.name != "NRSplash" && Time.realtimeSinceStartup - GodController.lastAdTime > GodController.adThreshhold) {
								GodController.lastAdTime = Time.realtimeSinceStartup;
								ShowOptions options = new ShowOptions ();
								options.resultCallback = CreditHourglass;
								Advertisement.Show ("rewardedVideo", options);
						}
				}
	}

	/// <summary>
	/// Finished credits one hourglass saved under ADHourglass, adds resources, saves and opens
	/// FreeChests; skipped or failed loads Loading and sets newHourglass to -1.
	/// </summary>
	void CreditHourglass(ShowResult result) {
		switch (result) {
			case ShowResult.Finished:
				Debug.Log ("The ad was successfully shown.");
                GodController.hourglass++;
                PlayerPrefs.SetInt("ADHourglass", GodController.hourglass);
                GodController.upgradeResource.IncrementResource(0, 1000, 0);
                GodController.upgradeResource.SaveGame();
                PlayerPrefs.Save();
                FreeChestLevel();
				break;
			case ShowResult.Skipped:
				Debug.Log ("The ad was skipped before reaching the end.");
				NextLevel();
				GodController.newHourglass = -1;
				break;
			case ShowResult.Failed:
				Debug.LogError ("The ad failed to be shown.");
				NextLevel();
				GodController.newHourglass = -1;
				break;
			}
	}

	public void ActivateNextLevel() {
		AudioDirector.current.PlayBoom();
		NextLevel();
	}

	/// <summary>
	/// Fires once, timeToShowDefaultAd seconds after load; the share box appears only when no video
	/// was offered and the sharing system allows it.
	/// </summary>
	void LateUpdate() {
		if(!showingDefault && Time.timeSinceLevelLoad > timeToShowDefaultAd && !playedAD) {
			if(!playedAD) {
				if(!optionForAd && ss.IsItTime()) {
					shareBox.SetActive(true);
				}
				showingDefault = true;
				ShowDefault();
			}
			else {
				NextLevel();
			}
		}
	}

	/// <summary>
	/// The rate prompt comes first if the player never rated or declined; with all three boxes
	/// hidden, zombieShow fills the screen instead.
	/// </summary>
	void CheckIfBlank() {
		if(!shareBox.activeInHierarchy && !adBox.activeInHierarchy && GodController.alreadyRated == 0) {
			rateBox.SetActive(true);
			rateText.text = "Please rate us in the Play Store.";
		}
		else if(!shareBox.activeInHierarchy && !adBox.activeInHierarchy && !rateBox.activeInHierarchy) {
			zombieShow.SetActive(true);
		}
	}

	void ShowDefault() {
		pleadButton.SetActive(true);
		AdMessage();
		Invoke ("OneSecondDown", 1f);
		timertext.text = string.Empty;
	}

	void AdMessage() {
    	message.text = "Please consider upgrading to Tower Rumble Premium to eliminate all ads forever! Thank you for your support!";
	}

	void OneSecondDown() {
		secondsleft = startAdTime - ((int) Time.realtimeSinceStartup);
		// Past the deadline the plea gives way to the go button, and not rescheduling ends the
		// chain.
		if(secondsleft < 1) {
			timertext.text = string.Empty;
			message.text = string.Empty;
			pleadButton.SetActive(false);
			gobutton.SetActive(true);
		}
		else {
			if(secondsleft != 15) {
				timertext.text = secondsleft.ToString();
			}
			Invoke ("OneSecondDown", 1f);
		}
	}

	void FreeChestLevel() {
		SceneManager.LoadScene("FreeChests");

	}

	void NextLevel() {
		SceneManager.LoadScene("Loading");
		
	}


	void ClearAll() {
    	timertext.text = string.Empty;
    	message.text = string.Empty;
  	}

	public void ActivateAdvertisement() {
		AudioDirector.current.PlayBoom();
		StartAdvertisement();
	}

	public void ActivateFacebookShare() {
		AudioDirector.current.PlayBoom();
		if(ss.IsItTime()) {
			ss.CreditReward();
		}
		MedalSystem.current.AnalyticsLogSocial ("Facebook", "Share", "facebook.com/example-game");
		GodController.ShareToFacebook("http://game.example", "I'm playing Tower Rumble!", "Check out the tower smashing action in Tower Rumble!", "Join in on the spell slinging, tower smashing action in Tower Rumble! Tower Rumble is a crazy mix of intense, fast-paced spell-slinging tower attack/defense and strategic Match-3 gameplay set in the fantasy world of Artyficia!", "http://game.example/logo200x200.png", "http://www.facebook.com");
	}

	public void ActivateTwitterShare() {
		AudioDirector.current.PlayBoom();
		if(ss.IsItTime()) {
			ss.CreditReward();
		}
		MedalSystem.current.AnalyticsLogSocial ("Twitter", "Share", "twitter.com/example-game");
		GodController.ShareToTwitter("I'm playing Tower Rumble and so should you! http://game.example");
	}

	public void ActivateRateNow() {
		AudioDirector.current.PlayBoom();
		// Set both in memory and in PlayerPrefs, so CheckIfBlank stops offering the prompt.
		GodController.alreadyRated = 1;
		PlayerPrefs.SetInt("alreadyRated", 1);
		GodController.RateApp();
	}

	public void ActivateRateNoThanks() {
		AudioDirector.current.PlayClick();
		GodController.alreadyRated = 1;
		PlayerPrefs.SetInt("alreadyRated", 1);
		rateBox.SetActive(false);
	}

	public void HandleStoreButton() {
		AudioDirector.current.PlayBoom();
		SceneManager.LoadScene("Storefront");
	}

	// Create and load the ad. This will dynamically create the banner view.
    public void RequestBanner()
    {
        // Create a 320x50 banner at the top of the screen.
        string adUnitId = "ADMOB_BANNER_AD_UNIT_ID";
		// Each call builds a new view and overwrites the field; OnDestroy only destroys the one
		// stored last.
		bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Top);		
		// Load the banner with the request.
		request = new AdRequest.Builder().Build();
		bannerView.LoadAd(request);
    }

	private void Test() {
		GodController.ISREGISTERED = 0;
		GodController.gamesToday = 10;
	}

	
}
