/*
 * Runs the end-of-campaign results screen, branching once in Start on the inspector flag victory.
 * A win waits two seconds, then VSequence2 pays the campaign gold, raises unlocks and saves. After
 * that, each HandleBack press advances phase and shows one statistic against its stored record:
 * time, turns, army level, gold, then casualties. A loss sets phase to 99 and shows only the gold
 * statistic, so the next press leaves the scene. Every path ends in HandleBack's final branch,
 * which clears the campaign save and loads the next scene.
 */
using UnityEngine;

public class CampaignVictoryDirector : MonoBehaviour {
	
	public UILabel headerLabel;
	public UILabel goldLabel;
	public UILabel buttonLabel;
	public UILabel recordLabel;
	public GameObject goldparent;
	public GameObject backButton;
	public GameObject recordparent;
	public UnlockAwardControl unlockAwardControl;
	public GameObject victoryParticles;
	public GameObject facebookShareButton;
	/// <summary>
	/// Campaign gold left over, copied in Start and used by DoGold both for the payout and the
	/// displayed figure.
	/// </summary>
	private int goldamt;
	/// <summary>
	/// Difficulty copied in Start; DoGold scales the payout by diff + 1.
	/// </summary>
	private int diff;
	/// <summary>
	/// Step counter for HandleBack. It starts at 0 on a win and moves 0 to 5; 99 on a loss drops
	/// straight to the exit branch.
	/// </summary>
	private int phase;
	public bool victory ;
	public CampaignRecords campRecords;
	/// <summary>
	/// When true, the exit branch runs Test instead of KillSave, so the campaign save survives.
	/// </summary>
	private bool testing = false;

	// Use this for initialization
	void Start () {
	
		facebookShareButton.SetActive(false);
		// Records must be loaded before any V or L method compares against campRecords fields.
		campRecords.LoadRecords(OverWorldDataLoader.camp.adventure.campaignNum,OverWorldDataLoader.camp.adventure.campaignNum,OverWorldDataLoader.camp.adventure.difficulty);
		// Both panels start hidden and are only revealed through WriteGoldText or WriteRecordText.
		ClearArea();
		goldamt = OverWorldDataLoader.camp.adventure.gold;
		diff = OverWorldDataLoader.camp.adventure.difficulty;
		backButton.SetActive(false);
		goldparent.SetActive(false);
		// Two seconds, matching the Invoke delays below, so the award display and the next
		// sequence line up.
		unlockAwardControl.SetWaitTime(2.0f);

		
		if (victory)
		{
			victoryParticles.SetActive(true);
			buttonLabel.text = "Next";
			unlockAwardControl.InsertBossbeam();			
			headerLabel.text = "[FFFF00]Campaign Complete![-]";
			Invoke("VSequence2",2.0f); 
		}
		else
		{ 
			if (victoryParticles != null)
			{ victoryParticles.SetActive(false); }
			// Any phase other than 0 to 4 falls through to the exit branch of HandleBack.
			phase = 99;
			
			headerLabel.text = "[FF0000]Campaign Failed![-]";
			// Scheduled by name, so renaming LSequence2 silently stops the loss sequence.
			Invoke("LSequence2",2.0f); 
		}
		AudioDirector.current.PlayBoom();
	}
	
	/// <summary>
	/// Lower time is better. A stored 0 means no record yet, so the first finish always becomes the
	/// record, and ties also count as new.
	/// </summary>
	void VSequenceTime()
	{
		ClearArea();
		WriteGoldText("[FFFF00]Completion Time:\n" +  OverWorldDataLoader.camp.adventure.GetCampaignTimeFormat());
		// For example, a stored 300 and a run of 280 replaces the record; a run of 320 shows the
		// stored value instead.
		if (OverWorldDataLoader.camp.adventure.campaignTime <= campRecords.completionTime || campRecords.completionTime == 0)
		{ campRecords.SetCompletionTime(OverWorldDataLoader.camp.adventure.campaignTime);
			WriteRecordText("[00FF00]New Record![-]\n" + OverWorldDataLoader.camp.adventure.GetCampaignTimeFormat() + "[-]");
		}
		else if (campRecords.completionTime != 0)
		{ WriteRecordText("Current Record:\n"+string.Format("Campaign Time: {0}:{1:00}",(int)campRecords.completionTime/60, (int)campRecords.completionTime%60 ));  }
		
		// Submitted only with a positive time and a non-empty leaderboard code. Seconds are
		// multiplied by 1000, so 125 becomes 125000.
		if (OverWorldDataLoader.camp.adventure.campaignTime > 0 && OverWorldDataLoader.camp.adventure.googleTotalTimeCode != string.Empty)
		{
			MedalSystem.current.SubmitCampaignTime(OverWorldDataLoader.camp.adventure.googleTotalTimeCode, OverWorldDataLoader.camp.adventure.campaignTime * 1000);
		}
	}
	
	/// <summary>
	/// Fewer turns is better; 0 stored means no record, and a tie counts as new.
	/// </summary>
	void VTurnsUsed()
	{
		ClearArea();
		WriteGoldText("[FFFF00]Turns Used:\n" +  OverWorldDataLoader.camp.adventure.turnNum);
		if (OverWorldDataLoader.camp.adventure.turnNum <= campRecords.turnsUsed || campRecords.turnsUsed == 0)
		{ campRecords.SetTurnsUsed(OverWorldDataLoader.camp.adventure.turnNum);
			WriteRecordText("[00ff00]New Record!\n"+OverWorldDataLoader.camp.adventure.turnNum+"[-]");
		}
		else if (campRecords.turnsUsed != 0)
		{ WriteRecordText("Current Record:\n"+campRecords.turnsUsed); }
	}
	
	/// <summary>
	/// Higher army level is better, unlike time and turns; 0 stored means no record.
	/// </summary>
	void VFinalArmyLevel()
	{
		ClearArea();
		WriteGoldText("[FFFF00]Final Army Level:\n" +  OverWorldDataLoader.camp.adventure.army.armyLevel.ToString()+"[-]");
		if (OverWorldDataLoader.camp.adventure.army.armyLevel >= campRecords.finalArmyLevel || campRecords.finalArmyLevel == 0)
		{ campRecords.SetFinalArmyLevel(OverWorldDataLoader.camp.adventure.army.armyLevel);
			WriteRecordText("[00ff00]New Record!\n"+OverWorldDataLoader.camp.adventure.army.armyLevel.ToString()+"[-]");
		}
		else if (campRecords.finalArmyLevel != 0)
		{ WriteRecordText("Current Record:\n"+campRecords.finalArmyLevel); }
	}
	
	/// <summary>
	/// Higher gold is better. The submission below sends the record value after any update, not
	/// necessarily this run's total.
	/// </summary>
	void VGoldEarned()
	{
		ClearArea();
		WriteGoldText("[FFFF00]Total Gold Earned:\n" +  OverWorldDataLoader.camp.adventure.totalGoldCollected.ToString() +"g[-]");
		if (OverWorldDataLoader.camp.adventure.totalGoldCollected >= campRecords.goldEarned || campRecords.goldEarned == 0)
		{ campRecords.SetGoldEarned(OverWorldDataLoader.camp.adventure.totalGoldCollected);
			WriteRecordText("[00ff00]New Record!\n"+OverWorldDataLoader.camp.adventure.totalGoldCollected.ToString() +"g[-]");
		}
		else if (campRecords.goldEarned != 0)
		{ WriteRecordText("Current Record:\n"+campRecords.goldEarned+"g"); }
		
		if (campRecords.goldEarned > 0 && OverWorldDataLoader.camp.adventure.googleGoldCollectedCode != string.Empty)
		{
				MedalSystem.current.SubmitCampaignGold(OverWorldDataLoader.camp.adventure.googleGoldCollectedCode, campRecords.goldEarned);
		}
	}
	
	/// <summary>
	/// Fewer casualties is better; 0 stored means no record.
	/// </summary>
	void VTotalCasualties()
	{
		ClearArea();
		WriteGoldText("[FFFF00]Total Casualties:\n" +  OverWorldDataLoader.camp.adventure.totalCasualties.ToString()+ "[-]");
		if (OverWorldDataLoader.camp.adventure.totalCasualties <= campRecords.totalCasualties || campRecords.totalCasualties == 0)
		{ campRecords.SetTotalCasualties(OverWorldDataLoader.camp.adventure.totalCasualties);
			WriteRecordText("[00ff00]New Record!\n"+OverWorldDataLoader.camp.adventure.totalCasualties.ToString() + "[-]");
		}
		else if (campRecords.totalCasualties != 0)
		{ WriteRecordText("Current Record:\n"+campRecords.totalCasualties); }
	}
	
	/// <summary>
	/// Victory payout, reached two seconds after Start.
	/// </summary>
	void VSequence2()
	{
		ClearArea();
		// A multiplier of 1 pays goldamt × (diff + 1): 200 gold at difficulty 1 pays 400.
		DoGold(1);
		switch (OverWorldDataLoader.camp.adventure.campaignNum)
			{
			// Finishing campaign n raises unlock slot 9 to n + 1 if it is lower; other campaign
			// numbers change nothing.
			case 1: GodController.GAMEUNLOCK.SetUnlockIfHigher(9, 2);
				break;
			case 2: GodController.GAMEUNLOCK.SetUnlockIfHigher(9, 3);
				break;
			case 3: GodController.GAMEUNLOCK.SetUnlockIfHigher(9, 4);
				break;
			case 4: GodController.GAMEUNLOCK.SetUnlockIfHigher(9, 5);
				break;
			case 5: GodController.GAMEUNLOCK.SetUnlockIfHigher(9, 6);
				break;
			default:
				break;
		}
		
		// The first win at difficulty 1 sets slot 25 to 1000 and sets unlockWHICH, which later
		// sends HandleBack to the Unlocks scene instead of FreeChests.
		if (OverWorldDataLoader.camp.adventure.difficulty == 1 && GodController.GAMEUNLOCK.CheckUnlocked(25) < 1000)
		{ GodController.GAMEUNLOCK.SetUnlock(25,1000);
		   GodController.unlockWHICH = "CAMPHARD"; }
		
		// Saves once, after every unlock change above.
		GodController.GAMEUNLOCK.SaveGame();
		
		// The back button appears only after payout and save, so HandleBack cannot advance
		// earlier.
		backButton.SetActive(true);
	}
	
	void LSequence2()
	{
		// Zero-delay Invoke runs LGoldEarned on a later frame rather than inline.
		Invoke("LGoldEarned",0.0f); 
	}
	
	void DoGold(int mult) {
		// The award control gets the scaled amount, while the label below shows the unscaled
		// goldamt.
		unlockAwardControl.InsertGold(goldamt * (diff + 1) * mult,string.Empty);
		GodController.upgradeResource.SaveGame();
		goldparent.SetActive(true);
		// WriteGoldText reactivates goldparent, so the SetActive above is repeated here.
		WriteGoldText("[FFFF00]Campaign Gold Remaining:\n" + goldamt.ToString() + "g");
		AudioDirector.current.PlayBoom();
	}
	
	/// <summary>
	/// Loss-path gold screen: same record rule as VGoldEarned, but it leaves the panels uncleared
	/// and submits this run's total.
	/// </summary>
	void LGoldEarned()
	{
		AudioDirector.current.PlayBoom();
		WriteGoldText("[FFFF00]Total Gold Earned:\n" +  OverWorldDataLoader.camp.adventure.totalGoldCollected.ToString() +"g[-]");
		if (OverWorldDataLoader.camp.adventure.totalGoldCollected >= campRecords.goldEarned || campRecords.goldEarned == 0)
		{ campRecords.SetGoldEarned(OverWorldDataLoader.camp.adventure.totalGoldCollected);
			WriteRecordText("[00ff00]New Record!\n"+OverWorldDataLoader.camp.adventure.totalGoldCollected.ToString() +"g[-]");
		}
		else if (campRecords.goldEarned != 0)
		{ WriteRecordText("Current Record:\n"+campRecords.goldEarned+"g"); }
		
		
		backButton.SetActive(true);
		
		if (OverWorldDataLoader.camp.adventure.totalGoldCollected > 0 && OverWorldDataLoader.camp.adventure.googleGoldCollectedCode != string.Empty)
		{
				MedalSystem.current.SubmitCampaignGold(OverWorldDataLoader.camp.adventure.googleGoldCollectedCode, OverWorldDataLoader.camp.adventure.totalGoldCollected);
		}
	}
	
	void LFinalArmyLevel()
	{
		ClearArea();
		WriteGoldText("[FFFF00]Final Army Level:\n" +  OverWorldDataLoader.camp.adventure.army.armyLevel.ToString()+"[-]");
		if (OverWorldDataLoader.camp.adventure.army.armyLevel >= campRecords.finalArmyLevel || campRecords.finalArmyLevel == 0)
		{ campRecords.SetFinalArmyLevel(OverWorldDataLoader.camp.adventure.army.armyLevel);
			WriteRecordText("[00ff00]New Record!\n"+OverWorldDataLoader.camp.adventure.army.armyLevel.ToString()+"[-]");
		}
		else if (campRecords.finalArmyLevel != 0)
		{ WriteRecordText("Current Record:\n"+campRecords.finalArmyLevel); }
	}
	
	/// <summary>
	/// Clears the saved campaign and destroys the loader's campaign object, so nothing may read
	/// OverWorldDataLoader.camp afterwards.
	/// </summary>
	void KillSave()
	{
		OverWorldDataLoader.camp.ClearSave();
		Destroy(OverWorldDataLoader.camp.gameObject);
	}

	/// <summary>
	/// Bound to the back button. Each press plays a sound, then either shows the next statistic or
	/// leaves.
	/// </summary>
	public void HandleBack()
	{
		AudioDirector.current.PlayBoom();
		if (phase == 0)
		{phase = 1;
		 VSequenceTime();
		}
		else if (phase == 1)
		{ phase = 2;
			VTurnsUsed();
		}		
		else if (phase == 2)
		{phase = 3;
			VFinalArmyLevel();
		}
		else if (phase == 3)
		{ phase = 4;
			VGoldEarned();
		}
		else if (phase == 4)
		{ if (victory){ facebookShareButton.SetActive(true);}
			buttonLabel.text = "[FFFFFF]Back to Main[-]";
			phase = 5;
			VTotalCasualties();
		}
		else
		{ 
			// Save cleanup happens before the scene load, and loser and winner both pass through
			// here.
			if (!testing)
			{KillSave();}
			else { Test();}
			// Set before loading, so the following scene knows where to go next.
			GodController.nextLevel = "StartGame";
			if (victory)
			{
				// An empty unlockWHICH means no new unlock this run, so the winner goes to
				// FreeChests.
				if (GodController.unlockWHICH == string.Empty)
				{Application.LoadLevel("FreeChests");}
				else 
				{Application.LoadLevel("Unlocks");}
			}
			else
			{Application.LoadLevel("Loading");}
		}
	}
	/// <summary>
	/// Shows the main statistic panel and sets its text.
	/// </summary>
	void WriteGoldText(string txt)
	{ goldparent.SetActive(true);
		goldLabel.text = txt;
	}
	/// <summary>
	/// Shows the record panel and sets its text.
	/// </summary>
	void WriteRecordText(string txt)
	{ recordparent.SetActive(true);
		recordLabel.text = txt;
	}
	/// <summary>
	/// Hides both panels before a new statistic is written.
	/// </summary>
	void ClearArea()
	{ recordparent.SetActive(false);
		goldparent.SetActive(false);
	}
	/// <summary>
	/// Builds a share post for the current adventure and sends it through GodController.
	/// </summary>
	public void HandleFacebook()
	{
		AudioDirector.current.PlayBoom();
		
		// The picture path combines adventure number and difficulty, e.g. adventure 2 at
		// difficulty 1 gives Campaign2-1.jpg.
		string picURL = "http://www.game-site.example/SOCIALSHARE/Campaign"+ OverWorldDataLoader.camp.adventure.adventureNum.ToString() +
											"-"+OverWorldDataLoader.camp.adventure.difficulty.ToString()+".jpg";
		
		string packageTitle = string.Empty;
		string packageMess = string.Empty;
		string endMess = "I completed the Campaign in " + OverWorldDataLoader.camp.adventure.turnNum.ToString() + " turns with " + OverWorldDataLoader.camp.adventure.GetCampaignTimeFormat() + ". Can you top that? Join me in the battle for Artyficia on Android or iOS at http://www.game-site.example";
		
		// Only adventures 1 to 5 get text; any other number leaves packageMess empty, and nothing
		// is shared.
		switch (OverWorldDataLoader.camp.adventure.adventureNum)
		{ 
			case 1: packageTitle = "I have completed Campaign One of Tower Rumble!";
				packageMess = "I have defeated the forces of King Redwhine and emerged victorious in Campaign One of Tower Rumble! " + endMess;
				break;
			case 2: packageTitle = "I have completed Campaign Two of Tower Rumble!";
				packageMess = "I have led Princess Cindarra and Princess Liveenya to victory past the Titan of the Infinity Vault and emerged victorious in Campaign Two of Tower Rumble! " + endMess;
				break;
			case 3: packageTitle = "I have completed Campaign Three of Tower Rumble!";
				packageMess = "I have led Bart Gemshaker out of bankruptcy and toppled massive War Golems, emerging victorious in Campaign Three of Tower Rumble! " + endMess;
				break;
			case 4: packageTitle = "I have completed Campaign Four of Tower Rumble!";
				packageMess = "I have helped Rozmeili escape certain death and rescued rogue princesses captive within the PortalBot in Campaign Four of Tower Rumble! " + endMess;
				break;
			case 5: packageTitle = "I have completed Campaign Five of Tower Rumble!";
				packageMess = "I have helped defeat an Ancient Evil to bring peace and order (ish) to Artyficia in Campaign Five of Tower Rumble! "  + endMess;
				break;
			}
		
		
		if (packageMess != string.Empty)
		GodController.ShareToFacebook(
										"http://www.game-site.example",
										packageTitle,
										packageTitle,
										packageMess,
										 picURL,
										"http://www.facebook.com"
									);
		
		
	}
	
	/// <summary>
	/// Testing path: keeps the save, forces the win flow and reinitialises startup state.
	/// </summary>
	void Test()
	{ victory = true;
		GodController.InitStartup();
	}
}
