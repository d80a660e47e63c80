/*
 * Tracks the 24-hour share reward without any scene object. It uses the same window from
 * GodController.lastShareTime, returns the countdown as text instead of writing to a label, and
 * CreditReward stores the granted hourglass and 250 gold in newHourglass and newTowergold so other
 * code can show them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SharingSystem {	

	int GetCurrentTime() {
		System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
		return (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
	}
	
	int GetTimeleft() {
		int currentTime = GetCurrentTime();
		return currentTime - GodController.lastShareTime;
	}
	
	public bool IsItTime() {
		return (GetTimeleft() > 86400);
	}
	
	string ProcessTimeleft() {
		int timeleft = GetTimeleft();
		string siteText = string.Empty;
		
		if(!IsItTime()) {
			siteText = FormatTimeToString(timeleft);
			return "[FFFF00]Next credit awarded in: "+siteText+"[-]";
		}
		return "[FFFF00]Credit is now available![-]";
	}
	
	string FormatTimeToString(int timeleft) {
		string siteText;
		// Takes the elapsed seconds and converts them to seconds remaining. For example, 50000
		// elapsed leaves 36400, which is 10 hours, 6 minutes and 40 seconds, formatted as
		// "10:06:40".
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
		
		return siteText;
	}
	
	public void CreditReward() {
		GodController.lastShareTime = GetCurrentTime();
		GodController.hourglass++;
		PlayerPrefs.SetInt("ADlastShareTime", GodController.lastShareTime);
		PlayerPrefs.SetInt("ADHourglass", GodController.hourglass);
		GodController.upgradeResource.IncrementResource(0, 250, 0);
		GodController.upgradeResource.SaveGame();
		PlayerPrefs.Save();
		
		// These values are set here and not cleared by this class.
		GodController.newHourglass = 1;
		GodController.newTowergold = 250;
	}
}
