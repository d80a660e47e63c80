/*
 * Drives the share screen. On start it reports the screen to analytics, hides the reward popups
 * and, unless ISREGISTERED exceeds 1000, refreshes a countdown label every second. Either share
 * handler grants one hourglass and 250 upgrade gold when more than 86400 seconds (24 hours) have
 * passed since the stored share time. It saves both to PlayerPrefs, shows the reward for five
 * seconds and then opens the share. HandleBack loads the StartGame scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ShareDirector : MonoBehaviour {	
	public UILabel descriptionLabel;
	public UILabel freeLabel;
	public GameObject hourglassobject;
	public UILabel hourglassLabel;
	public GameObject goldobject;
	public UILabel goldLabel;
	
	void Start() {
		if (MedalSystem.current != null) {
			MedalSystem.current.AnalyticsReportScreen("Share Screen");
		}

		hourglassobject.SetActive(false);
		goldobject.SetActive(false);
		
		// Above 1000 the free-offer label is hidden and no countdown ever runs.
		if(GodController.ISREGISTERED>1000) {
			freeLabel.gameObject.SetActive(false);
		} else {
			InvokeRepeating("ProcessTimeleft", 0.0f, 1.0f);
		}
	}
	
	/// <summary>
	/// Whole seconds since the Unix epoch in UTC, truncated to int.
	/// </summary>
	int GetCurrentTime() {
		System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
		return (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
	}
	
	int GetTimeleft() {
		int currentTime = GetCurrentTime();
		// Returns the seconds elapsed since the last share; ProcessTimeleft turns this into time
		// remaining.
		return currentTime - GodController.lastShareTime;
	}
	
	public bool IsItTime() {
		return (GetTimeleft() > 86400);
	}
	
	void ProcessTimeleft() {
		freeLabel.gameObject.SetActive(true);
		// The label is reset to the base text on every tick so the countdown line replaces the
		// previous one instead of piling up.
		freeLabel.text = "Share your experience and receive [ffff00]1 Hourglass Credit[-] towards ad-free play and [FFFF00]250 Gold towards Tower Upgrades![-]\n\nYou can receive this bonus once every 24 hours.[-]";
		
		int timeleft = GetTimeleft();
		string siteText = string.Empty;
		
		if(!IsItTime()) {
			// Example: 3600 seconds elapsed leaves 82800, which gives 23 hours, 0 minutes and 0
			// seconds, shown as "23:00:00".
			timeleft = 86400-timeleft;
			int hours = timeleft/3600;
			int minutes = (timeleft - hours*3600)/60;
			int seconds = timeleft - (hours*3600) - (minutes*60);
			
			//Hours
			if(hours == 0) { siteText = "00:"; }
			else if(hours < 10) { siteText = "0"+hours.ToString()+":"; }
			else siteText = hours.ToString()+":";
			
			//Minutes
			if(minutes == 0) { siteText += "00:"; }
			else if(minutes < 10) { siteText = siteText + "0"+minutes.ToString()+":"; }
			else siteText = siteText + minutes.ToString()+":";
			
			//Seconds
			if(seconds == 0) { siteText += "00"; }
			else if(seconds < 10) { siteText = siteText + "0"+seconds.ToString(); }
			else siteText += seconds.ToString();
			
			siteText = "[FFFF00]Next credit awarded in: "+siteText+"[-]";
			
			freeLabel.text += "\n\n"+siteText;
		} else {
			siteText = "[FFFF00]Credit is now available![-]";
			freeLabel.text += "\n\n"+siteText;
		}
	}
	
	void CreditReward() {
		// Resetting the share time makes IsItTime false for the next 24 hours, so only the first
		// share in each window pays.
		GodController.lastShareTime = GetCurrentTime();
		GodController.hourglass++;
		PlayerPrefs.SetInt("ADlastShareTime", GodController.lastShareTime);
		PlayerPrefs.SetInt("ADHourglass", GodController.hourglass);
		GodController.upgradeResource.IncrementResource(0, 250, 0);
		GodController.upgradeResource.SaveGame();
		// Writes both PlayerPrefs keys and the upgrade save to storage in one flush.
		PlayerPrefs.Save();
		
		hourglassobject.SetActive(true);
		hourglassLabel.text = GodController.hourglass.ToString();
		goldobject.SetActive(true);
		goldLabel.text = "+250";
		// KillHourglass hides both popups again after five seconds.
		Invoke("KillHourglass", 5.0f);
	}
	
	void KillHourglass() {
		hourglassobject.SetActive(false);
		goldobject.SetActive(false);
	}
	
	public void HandleFacebook() {
		AudioDirector.current.PlayClick();
		// The reward is granted before the share call, whether or not the share itself goes
		// through.
		if(IsItTime()) { CreditReward(); }
		string pathFolder = "http://www.game-share.example/SOCIALSHARE/";
		// Integer Random.Range excludes its maximum, so the image is SocialShare1.jpg or
		// SocialShare2.jpg.
		string pathFile = "SocialShare"+Random.Range(1,3).ToString()+".jpg";
		string pathIMG = pathFolder+pathFile;
		GodController.ShareToFacebook(
			"http://www.game-share.example", //pageURL
			"I'm playing Tower Rumble!", //title
			"Join me playing Tower Rumble!", //subtitle
			"Join in on the spell slinging, tower toppling action in Tower Rumble! Tower Rumble is a crazy mix of intense, fast-paced spell-slinging, tower attack/defense and strategic Match-3 gameplay with MOBA-like eleements set in the fantasy world of Artyficia!", //description
			pathIMG, //imgpath
			"http://www.facebook.com"
		);
	}
	
	public void HandleTwitter() {
		AudioDirector.current.PlayClick();
		if(IsItTime()) { CreditReward(); }
		GodController.ShareToTwitter(
			"I'm playing Tower Rumble and so should you! http://www.game-share.example"
		);
	}
	
	public void HandleBack() {
		AudioDirector.current.PlayClick();
		SceneManager.LoadScene("StartGame");
	}
}
