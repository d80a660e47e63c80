/*
 * Keeps one persistent instance that tracks which achievements the player has earned, stored as
 * named booleans through GodController. It reports scores and achievement progress to the Social
 * API, backed by Google Play Games. Awake sets up the singleton, loads every flag and activates
 * the platform, and Start then signs the local user in. Each Process method sets its flag, saves
 * it to PlayerPrefs and reports the matching achievement as complete. The leaderboard submit
 * methods map a difficulty or an id to a leaderboard and send an integer score.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using GoogleMobileAds.Api;

public class MedalSystem : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to wake; any later copy destroys itself in Awake.
	/// </summary>
	public static MedalSystem current;

	/// <summary>
	/// Each flag mirrors a stored boolean of the same name, read in LoadAchievements and written by
	/// the matching Process method.
	/// </summary>
	public bool AwinRound = false;
	public bool AtowerFireball = false;
	public bool AtowerSecond = false;
	public bool AtowerMinuteKill = false;
	public bool AtowerTripleKill = false;
	public bool AarcadeEasy = false;
	public bool AarcadeNormal = false;
	public bool AarcadeHard = false;
	public bool AcampaignArmyLevel = false;
	public bool AcampaignMining = false;
	public bool AcampaignGold = false;
	public bool AcampaignEasy = false;
	public bool AcampaignNormal = false;
	public bool AcampaignHard = false;
	public bool AprologueDefeat = false;
	public bool AcastleDefeat = false;
	public bool AskillsUnlocked = false;
	public bool AtowersBuilt = false;
	public bool AtitanDefeat = false;
	public bool AgolemDefeat = false;
	public bool AportalDefeat = false;
	public bool AslimeDefeat = false;

	void Awake()
	{		
		// A second copy removes its whole GameObject, leaving the first instance as current.
		if (current != null && current != this) 
		{
			Destroy(gameObject);
		}
		else if (current == null)
		{
			current = this;
			// Surviving scene loads keeps the same flags and the same platform activation for the
			// rest of the run.
			DontDestroyOnLoad(gameObject);

			LoadAchievements();

			// Activate makes Play Games the Social implementation here, before Start calls
			// Authenticate on it.
			PlayGamesPlatform.DebugLogEnabled = true;
			PlayGamesPlatform.Activate();
		}
	}

	// Use this for initialization
	void Start ()
	{
		// Sign-in is requested once and its result is ignored, so later reports run whether or not
		// it succeeded.
		Social.localUser.Authenticate((bool success) => {
			return;
		});
	}

	void ProcessAUthentication (bool success)
	{
	}

	/// <summary>
	/// Reads each flag from storage under its own field name; these key strings must match the ones
	/// the Process methods write.
	/// </summary>
	private void LoadAchievements()
	{
		AwinRound = GodController.GetBool("AwinRound");
		AtowerFireball = GodController.GetBool("AtowerFireball");
		AtowerSecond = GodController.GetBool("AtowerSecond");
		AtowerTripleKill = GodController.GetBool("AtowerTripleKill");
		AarcadeEasy = GodController.GetBool("AarcadeEasy");
		AarcadeNormal = GodController.GetBool("AarcadeNormal");
		AarcadeHard = GodController.GetBool("AarcadeHard");
		AcampaignArmyLevel = GodController.GetBool("AcampaignArmyLevel");
		AcampaignGold = GodController.GetBool("AcampaignGold");
		AcampaignEasy = GodController.GetBool("AcampaignEasy");
		AcampaignNormal = GodController.GetBool("AcampaignNormal");
		AcampaignHard = GodController.GetBool("AcampaignHard");
		AprologueDefeat = GodController.GetBool("AprologueDefeat");
		AcastleDefeat = GodController.GetBool("AcastleDefeat");
		AskillsUnlocked = GodController.GetBool("AskillsUnlocked");
		AtowersBuilt = GodController.GetBool("AtowersBuilt");
		AcampaignMining = GodController.GetBool("AcampaignMining");
		AtowerMinuteKill = GodController.GetBool("AtowerMinuteKill");
		AtitanDefeat = GodController.GetBool("AtitanDefeat");
		AgolemDefeat = GodController.GetBool("AgolemDefeat");
		AportalDefeat = GodController.GetBool("AportalDefeat");
		AslimeDefeat = GodController.GetBool("AslimeDefeat");
	}

	/// <summary>
	/// The score goes out as the integer given, and the report callback only logs.
	/// </summary>
	public void SubmitArcadeScore (int dif, int score)
	{
		string achievementId = string.Empty;
		// Difficulty 0, 1 and 2 each choose a leaderboard; any other value returns without
		// reporting.
		switch (dif)
		{
		case 0:
			achievementId = "LEADERBOARD_BASIC_ID";
			break;
		case 1:
			achievementId = "LEADERBOARD_NORMAL_ID";
			break;
		case 2:
			achievementId = "LEADERBOARD_HARD_ID";
			break;
		default: return;
		}
		
		Social.ReportScore (score, achievementId, (bool success) => {
			Debug.Log ("Score sent. " + score + "|" + achievementId);
		});
	}

	public void SubmitArcadeTime (int dif, float score)
	{		

		string achievementId = string.Empty;
		switch (dif)
		{
		case 0:
			achievementId = "LEADERBOARD_BASIC_TIME_ID";
			break;
		case 1:
			achievementId = "LEADERBOARD_NORMAL_TIME_ID";
			break;
		case 2:
			achievementId = "LEADERBOARD_INSANE_TIME_ID";
			break;
		default: return;
		}
		
		// The float time is cast to int, which drops the fraction, so 42.9 is reported as 42.
		Social.ReportScore ((int) score, achievementId, (bool success) => {
			Debug.Log ("Time sent. " + score + "|" + achievementId);
		});
	}

	public void SubmitCampaignTime (string achievementId, float score)
	{
		// Nothing is sent for an empty id or a zero time; a fractional time is truncated as in
		// SubmitArcadeTime.
		if (achievementId == string.Empty || score == 0) { return; }
		
		Social.ReportScore ((int) score, achievementId, (bool success) => {
			Debug.Log ("Camp Time sent. " + score + "|" + achievementId);
		});
	}
	
	public void SubmitCampaignGold (string achievementId, int score)
	{		
		// There is no check here, so any id and score, including zero, is sent as given.
		Social.ReportScore (score, achievementId, (bool success) => {
			Debug.Log ("Gold sent. " + score + "|" + achievementId);
		});
	}

	/// <summary>
	/// Opens the platform's built-in leaderboard screen, served by the Play Games platform
	/// activated in Awake.
	/// </summary>
	public void ShowLeaderboards ()
	{
		Social.ShowLeaderboardUI();
	}

	public void ShowAchievements ()
	{
		Social.ShowAchievementsUI();
	}	


	/// <summary>
	/// Progress is on Social's 0 to 100 scale, and every caller in this class passes 100 to mark
	/// the achievement complete.
	/// </summary>
	public void ProcessAchievement (string achievementId, float amt)
	{		
		Social.ReportProgress(achievementId, amt, (bool success) =>
		                      {
			Debug.Log("ACHIEVEMENT SENT " + achievementId);
		});
	}

	public void ProcessWinRound (bool status)
	{
		// Only a true status records anything. The flag is saved and the achievement is sent again
		// on every such call, even if it was already earned.
		if (status)
		{
			if (AwinRound == false)
			{
			}

			AwinRound = true;
			GodController.SetBool("AwinRound", true);
			// PlayerPrefs.Save writes the flag to disk straight away, not at the next automatic
			// save.
			PlayerPrefs.Save();
			ProcessAchievement("ACHIEVEMENT_ULTIMATE_ROOKIE_ID", 100);
		}
	}

	public void ProcessTowerFireball (bool status)
	{
		if (status)
		{
			if (AtowerFireball == false)
			{
			}
			AtowerFireball = true;
			GodController.SetBool("AtowerFireball", true);
			PlayerPrefs.Save();
			ProcessAchievement("ACHIEVEMENT_INFERNO_FLAME_ID", 100);
		}
	}

	public void ProcessTowerSecond (bool status)
	{
		if (status)
		{
			if (AtowerSecond == false)
			{
			}
			AtowerSecond = true;
			GodController.SetBool("AtowerSecond", true);
			PlayerPrefs.Save();
			ProcessAchievement("ACHIEVEMENT_FIRST_HUNDRED_ID", 100);
		}
	}

	public void ProcessTowerMinuteKill (bool status)
	{
		if (status)
		{
			if (AtowerMinuteKill == false)
			{
			}
			AtowerMinuteKill = true;
			GodController.SetBool("AtowerMinuteKill", true);
			PlayerPrefs.Save();
			ProcessAchievement("ACHIEVEMENT_URBAN_KILLER_ID", 100);
		}
	}

	public void ProcessTripleKill (bool status)
	{
		if (status)
		{
			if (AtowerTripleKill == false)
			{
			}

			AtowerTripleKill = true;
			GodController.SetBool("AtowerTripleKill", true);
			PlayerPrefs.Save();
			ProcessAchievement("ACHIEVEMENT_GRIM_REAPER_ID", 100);
		}
	}

	public void ProcessArcadeEasy (bool status)
	{
		if (status)
		{
			if (AarcadeEasy == false) 
			{ 
			}
			AarcadeEasy = true;
			GodController.SetBool("AarcadeEasy", true);
			PlayerPrefs.Save();
			ProcessAchievement("ACHIEVEMENT_TOP_ROOKIE_ID", 100);
		}
	}

	public void ProcessArcadeNormal (bool status)
	{
		if (status)
		{
			if (AarcadeNormal == false) 
			{ 
			}

			AarcadeNormal = true;
			GodController.SetBool("AarcadeNormal", true);
			PlayerPrefs.Save();
			ProcessAchievement("ACHIEVEMENT_ELITE_ROOKIE_ID", 100);
		}
	}

	public void ProcessArcadeHard (bool status)
	{
		if (status)
		{
			if (AarcadeHard == false) 
			{ 
			}

			AarcadeHard = true;
			GodController.SetBool("AarcadeHard", true);
			PlayerPrefs.Save();
			ProcessAchievement("ACHIEVEMENT_BERSERK_ROOKIE_ID", 100);
		}
	}

	public void ProcessCampArmyLevel (bool status)
	{
		if (status)
		{
			if (AcampaignArmyLevel == false) 
			{ 
			}

			AcampaignArmyLevel = true;
			GodController.SetBool("AcampaignArmyLevel", true);
			PlayerPrefs.Save();
			ProcessAchievement("ACHIEVEMENT_POWER_CLIMAX_ID", 100);
		}
	}

	public void ProcessCampaignMining (bool status)
	{
		if (status)
		{
			if (AcampaignMining == false) 
			{ 
			}

			AcampaignMining = true;
			GodController.SetBool("AcampaignMining", true);
			PlayerPrefs.Save();
			ProcessAchievement("ACHIEVEMENT_DARK_FINDER_ID", 100);
		}
	}

	public void ProcessCampGold (bool status)
	{
		if (status)
		{
			if (AcampaignGold == false) 
			{ 
			}

			AcampaignGold = true;
			GodController.SetBool("AcampaignGold", true);
			PlayerPrefs.Save();
			ProcessAchievement("ACHIEVEMENT_GOLD_HOARDER_ID", 100);

		}
	}

	public void ProcessCampaignEasy (bool status)
	{
		if (status)
		{
			if (AcampaignEasy == false) 
			{ 
			}

			AcampaignEasy = true;
			GodController.SetBool("AcampaignEasy", true);
			PlayerPrefs.Save();
			ProcessAchievement("ACHIEVEMENT_CAMPAIGN_ROOKIE_ID", 100);
		}
	}

	public void ProcessCampaignNormal (bool status)
	{
		if (status)
		{
			if (AcampaignNormal == false) 
			{ 
			}

			AcampaignNormal = true;
			GodController.SetBool("AcampaignNormal", true);
			PlayerPrefs.Save();
			ProcessAchievement("ACHIEVEMENT_INTERMEDIATE_ROOKIE_ID", 100);
		}
	}

	public void ProcessCampaignHard (bool status)
	{
		if (status)
		{
			if (AcampaignHard == false) 
			{ 
			}

			AcampaignHard = true;
			GodController.SetBool("AcampaignHard", true);
			PlayerPrefs.Save();
			ProcessAchievement("ACHIEVEMENT_EXPERT_ROOKIE_ID", 100);
		}
	}

	public void ProcessPrologueDefeat (bool status)
	{
		if (status)
		{
			if (AprologueDefeat == false) 
			{ 
			}

			AprologueDefeat = true;
			GodController.SetBool("AprologueDefeat", true);
			PlayerPrefs.Save();
			ProcessAchievement("ACHIEVEMENT_RESCUED_ID", 100);
		}
	}

	public void ProcessCastleDefeat (bool status)
	{
		if (status)
		{
			if (AcastleDefeat == false) 
			{ 
			}

			AcastleDefeat = true;
			GodController.SetBool("AcastleDefeat", true);
			PlayerPrefs.Save();
			ProcessAchievement("ACHIEVEMENT_DARKNESS_ID", 100);
		}
	}

	/// <summary>
	/// This method and the three boss methods after it record and report whether status is true or
	/// false, unlike the methods above.
	/// </summary>
	public void ProcessTitanDefeat (bool status)
	{
		if (status)
		{
		}
		
		AtitanDefeat = true;
		GodController.SetBool("AtitanDefeat", true);
		PlayerPrefs.Save();
		ProcessAchievement("ACHIEVEMENT_TITAN_KILLER_ID", 100);
	}

	public void ProcessGolemDefeat (bool status)
	{
		if (status)
		{
		}
		
		AgolemDefeat = true;
		GodController.SetBool("AgolemDefeat", true);
		PlayerPrefs.Save();
		ProcessAchievement("ACHIEVEMENT_STONE_GOLEM_ID", 100);
	}

	public void ProcessPortalDefeat (bool status)
	{
		if (status)
		{
		}
		
		AportalDefeat = true;
		GodController.SetBool("AportalDefeat", true);
		PlayerPrefs.Save();
		ProcessAchievement("ACHIEVEMENT_PORTAL_BREAKER_ID", 100);
	}

	public void ProcessSlimeDefeat (bool status)
	{
		if (status)
		{
		}
		
		AslimeDefeat = true;
		GodController.SetBool("AslimeDefeat", true);
		PlayerPrefs.Save();
		ProcessAchievement("ACHIEVEMENT_JELLY_BREAKER_ID", 100);
	}

	public void ProcessSkillsUnlock (bool status)
	{
		// This method returns to the guarded pattern: nothing happens when status is false.
		if (status)
		{
			if (AskillsUnlocked == false) 
			{ 
			}

			AskillsUnlocked = true;
			GodController.SetBool("AskillsUnlocked", true);
			PlayerPrefs.Save();
			ProcessAchievement("ACHIEVEMENT_SKILLED_ID", 100);
		}
	}

	public void ProcessTowersBuilt (bool status)
	{
		if (status)
		{
			if (AtowersBuilt == false) 
			{ 
			}
			
			AtowersBuilt = true;
			GodController.SetBool("AtowersBuilt", true);
			PlayerPrefs.Save();
			ProcessAchievement("ACHIEVEMENT_DEFENSIVE_ID", 100);
		}
	}

	public void AnalyticsReportScreen (string nom)
	{
	}

	public void AnalyticsLogEvent (string eventCategory, string eventAction, string eventLabel, long value)
	{
	}

	public void AnalyticsLogSocial (string socialNetwork, string socialAction, string socialTarget)
	{
	}

	public void AnalyticsLogTransaction (string transID, string affiliation, double revenue, double tax, double shipping)
	{
	}

	/// <summary>
	/// Forwards to AnalyticsLogTransaction with the item price as the revenue and zero tax and
	/// shipping. The name, SKU, category and quantity are not passed on.
	/// </summary>
	public void AnalyticsLogItem (string transID, string name, string SKU, string category, double price, long quantity)
	{
		AnalyticsLogTransaction(transID, "Store", price, 0, 0);
	}
}
