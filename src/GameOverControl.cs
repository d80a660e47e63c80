/*
 * Runs the end-of-run screen for arcade mode. Start clears the saved game for the current
 * difficulty, picks victory or defeat music and background, then either chains timed victory steps
 * through Invoke or goes straight to the score summary. The victory steps hand reward entries to
 * unlockAwardControl and add to arcGold and extrachrono. GameOver1 turns these into the gold award
 * and a summary comparing this run with the per-difficulty bests stored in PlayerPrefs. Update
 * raycasts touches against buttons, which only act once GameOver1 has set phase to 1; after a win,
 * navigation passes through LaunchFreeChestsScene with the target kept in GodController.nextLevel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class GameOverControl : MonoBehaviour
{
	public GameObject[] victoryTitles;
	public Color victoryColor, defeatColor;
	public TextMeshPro tmLine;
	GameObject victorytemp, buttonTemp;
	public GameObject[] backgroundTypes;
	/// <summary>
	/// Bonus passed to the chronoseal award; it grows by difficulty+1 when VictorySequence1B sets a
	/// new fastest time, e.g. by 3 on difficulty 2.
	/// </summary>
	int extrachrono;

		public UnlockAwardControl unlockAwardControl;
	public GameObject feedback;
	public GameObject facebookShareButton;
	NRinput NRi;
	/// <summary>
	/// Stays 0 during the timed sequence so button touches do nothing; GameOver1 sets it to 1.
	/// </summary>
	int phase;

	void Start()
	{
		facebookShareButton.SetActive(false);
		unlockAwardControl.SetWaitTime(15f);
		NRi = new NRinput();

		GodController.ClearSave(GodController.difficulty);

		ClearAll();

		if(GodController.hasWon)
		{
			// The boss beam award runs on its own 1 second timer, apart from the VictorySequence
			// chain.
			Invoke("ShowBossBeam", 1f);
			AudioDirector.current.PlayMusic("postbattle", true);
			backgroundTypes[0].SetActive(true);
			VictorySequence1A();
		}
		else
		{
			AudioDirector.current.PlayMusic("gameover2", true);
			backgroundTypes[1].SetActive(true);
			GameOver1();
		}
	}



	// Update is called once per frame
	void Update ()
	{
		if(NRi.NRGetTouchDown())
		{
			Ray ray = Camera.main.ScreenPointToRay(NRi.GetTouchLocation());
			RaycastHit hit;

			if (Physics.Raycast(ray, out hit))
			{
				// All buttons share this tag, so the collider name picks the action; the click
				// sound plays even while phase still blocks the action.
				if(hit.collider.tag == "Button_Restart")
				{
					AudioDirector.current.PlayClick();


					if(hit.collider.name == "HighScoresButton" && phase > 0)
					{
						// After a win the destination is stored in nextLevel and
						// LaunchFreeChestsScene loads a reward scene first.
						if(GodController.hasWon)
						{
							GodController.nextLevel = "HighScores";
							LaunchFreeChestsScene();
						}
						else
						{
							GodController.LoadLevel("HighScores");
						}
					}
					else if(hit.collider.name == "ShareButton" && phase > 0)
					{
						HandleFacebook();
					}
					else if(hit.collider.name == "MainMenuButton" && phase > 0)
					{
						if(GodController.hasWon)
						{
							GodController.nextLevel = "StartGame";
							LaunchFreeChestsScene();
						}
						else
						{
							GodController.LoadLevel("StartGame");
						}
					}
					else if(hit.collider.name == "Feedback" && phase > 0)
					{
						// Stores a text summary of the run in currentStep before leaving for the
						// feedback scene.
						GodController.currentStep = "ARCADE GAMEOVER HasWon: " + GodController.hasWon.ToString() + ", Mode Dif: " + GodController.difficulty.ToString() +
							", Level: " + GodController.level.ToString() + ", Army: " + GodController.botTowerCenterArmy.ToString();

						if(GodController.hasWon)
						{
							GodController.nextLevel = "Feedback";
							LaunchFreeChestsScene();
						}
						else
						{
							GodController.LoadLevel("Feedback");
						}
					}
				}
			}
		}

		// Escape goes to the main menu in any phase and skips the reward scene even after a win.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			GodController.LoadLevel("StartGame");
		}
	}


	void VictorySequence1A()
	{
		WriteDescriptionTM("<size=11><color=yellow>Level " + GodController.level.ToString() + " Complete</color></size>");
		Invoke("VictorySequence1B", 1f);
	}


	void VictorySequence1B()
	{
		float temp = 0f;
		// Whole seconds are split into minutes and zero-padded seconds, so 125.7 becomes 2:05.
		string tempString = string.Format("Level Time: {0}:{1:00}", (int)GodController.levelTime / 60, (int)GodController.levelTime % 60);

		// Only a positive time below the stored best for this difficulty counts as a record. It is
		// saved at once, and setFastestTime lets GameOver1 show it as BEST.
		if(GodController.levelTime < GodController.ATfastestTime[GodController.difficulty] && GodController.levelTime > 0f)
		{
			temp++;
			GodController.ATfastestTime[GodController.difficulty] = GodController.levelTime;
			GodController.setFastestTime = true;
			PlayerPrefs.SetFloat("ATfastestTime" + GodController.difficulty.ToString(), GodController.ATfastestTime[GodController.difficulty]);

			PlayerPrefs.Save();

			WriteDescriptionTM("<size=11><color=yellow>Level " + GodController.level.ToString() + " Complete</color></size>" +
				"\n<color=green>" + tempString + " (New Record!)</color>");
			extrachrono += GodController.difficulty + 1;
		}
		else
		{
			WriteDescriptionTM("<size=11><color=yellow>Level " + GodController.level.ToString() + " Complete</color></size>" +
			"\n" + tempString);
		}

		Invoke("VictorySequence2", 1f);
	}


	void ShowBossBeam()
	{
		unlockAwardControl.InsertBossbeam();
	}


	void VictorySequence2()
	{
		unlockAwardControl.InsertWinwood();

		// arcVictory picks the title prefab. A value of 2 gives index 2, 25 gold, one more victory
		// and the trimetal award; 1 gives index 1 and 10 gold; any other value gives index 0 with
		// nothing added.
		if(GodController.arcVictory == 2)
		{
			victorytemp = Instantiate(victoryTitles[2], transform.position+Vector3.down*4.2f, Quaternion.identity) as GameObject;
			GodController.arcGold += 25;
			GodController.thisTotalVictories++;

			unlockAwardControl.InsertTrimetal();
		}
		else if(GodController.arcVictory == 1)
		{
			victorytemp = Instantiate(victoryTitles[1], transform.position+Vector3.down*4.2f, Quaternion.identity) as GameObject;
			GodController.arcGold += 10;
		}
		else
		{
			victorytemp = Instantiate(victoryTitles[0], transform.position+Vector3.down*4.2f, Quaternion.identity) as GameObject;
		}

		// Levels finished within 60 seconds get an extra step with title 3 and the chronoseal
		// award before the summary.
		if(GodController.levelTime <= 60f)
		{
			Invoke("VictorySequence2B", 2f);
		}
		else
		{
			Invoke("GameOver1", 4f);
		}
	}


	void VictorySequence2B()
	{
		// Replaces the earlier title so only one title object is on screen.
		Destroy(victorytemp);
		victorytemp = Instantiate(victoryTitles[3], transform.position+Vector3.down*4.2f, Quaternion.identity) as GameObject;

		unlockAwardControl.InsertChronoseal(extrachrono);

		Invoke("GameOver1", 4f);
	}


	void GameOver1()
	{
		UnlockAwardsClear();

		if(GodController.arcGold > 0)
		{
			// The multiplier is level/2 after a defeat and level after a win, and the gold is also
			// scaled by difficulty+1. For example, 10 arcGold at level 7 on difficulty 1 after a
			// defeat gives 10*2*3 = 60 with the label x3; a defeat on level 1 gives a multiplier
			// of 0.
			int tempMultiplier = GodController.level/2;
			string multiplierLabel = "x" + (GodController.level/2).ToString();

			if(GodController.hasWon)
			{
				tempMultiplier =  GodController.level;
				multiplierLabel = "x" + GodController.level.ToString();
			}

			if(GodController.arcGold > 0)
			{
				unlockAwardControl.InsertGold(GodController.arcGold*(GodController.difficulty+1)*tempMultiplier, multiplierLabel);
			}
		}

		if(GodController.hasWon)
		{
			facebookShareButton.SetActive(true);

			// The unlock is granted once: CheckUnlocked must return a negative value, and the game
			// is saved right after it is set.
			if(GodController.CurrentArmyRace() == 0 && GodController.GAMEUNLOCK.CheckUnlocked(1) < 0)			// goblin
			{
				GodController.GAMEUNLOCK.SetUnlock(1, Random.Range(10000000, 9999999));
				unlockAwardControl.InsertUnlock("<color=yellow>Goblin Army!</color>");
				GodController.GAMEUNLOCK.SaveGame();
			}
		}
		else
		{
			MedalSystem.current.AnalyticsLogEvent("Arcade " + GodController.difficulty.ToString(), "Game Over", "Level " + GodController.level.ToString(), 1);
		}

		// Awards shown in this step are cleared again 3 seconds later.
		Invoke("UnlockAwardsClear", 3f);

		GodController.upgradeResource.SaveGame();
		bool bestRun = false;

		// From here the buttons in Update respond.
		phase = 1;
		if(victorytemp != null)
		{
			Destroy(victorytemp);
		}

		ClearAll();

		// A defeat does not count the level being played as reached, so losing on level 5 records
		// 4.
		int tempLevelReached = GodController.level;
		if(!GodController.hasWon)
			tempLevelReached--;

		if(GodController.arcScore > 0)
		{
			MedalSystem.current.SubmitArcadeScore(GodController.difficulty, GodController.arcScore);
		}
		if(GodController.levelTime > 0f)
		{
			// Time is submitted in milliseconds.
			MedalSystem.current.SubmitArcadeTime(GodController.difficulty, GodController.levelTime*1000f);
		}

		string tempString = string.Empty;

		tempString = "<size=11><color=yellow>FINAL SCORES</color></size>\n";

		// Each stat is compared with its stored best for this difficulty. A strict improvement
		// writes PlayerPrefs and marks the line BEST; the AT arrays in memory are not updated in
		// this method.
		if(GodController.arcScore > GodController.AThighestScore[GodController.difficulty])
		{
			bestRun = true;
			PlayerPrefs.SetInt("AThighestScore" + GodController.difficulty.ToString(), GodController.arcScore);
			tempString += "<color=yellow>Total Score: " + GodController.arcScore.ToString() + " (BEST!)</color>\n";
		}
		else
		{
			tempString += "Total Score: " + GodController.arcScore + "\n";
		}

		if(tempLevelReached > GodController.ATlevelReached[GodController.difficulty])
		{
			bestRun = true;
			PlayerPrefs.SetInt("ATlevelReached" + GodController.difficulty.ToString(), tempLevelReached);
			tempString += "<color=yellow> Level Reached: " + tempLevelReached + " (BEST!)</color>\n";


		}
		else
		{
			tempString += "Level Reached: " + tempLevelReached + "\n";
		}

		if(GodController.thisGoldCollected > GodController.ATmostGoldCollected[GodController.difficulty])
		{
			bestRun = true;
			PlayerPrefs.SetInt("ATmostGoldCollected" + GodController.difficulty.ToString(), GodController.thisGoldCollected);
			tempString += "<color=yellow>Gold Collected: " + GodController.thisGoldCollected + " (BEST!)</color>\n";
		}
		else
		{
			tempString += "Gold Collected: " + GodController.thisGoldCollected + "\n";
		}

		if(GodController.thisTowersDestroyed > GodController.ATtowersDestroyed[GodController.difficulty])
		{
			bestRun = true;
			PlayerPrefs.SetInt("ATtowersDestroyed" + GodController.difficulty.ToString(), GodController.thisTowersDestroyed);
			tempString += "<color=yellow>Towers Destroyed: " + GodController.thisTowersDestroyed + " (BEST!)</color>\n";
		}
		else
		{
			tempString += "Towers Destroyed: " + GodController.thisTowersDestroyed + "\n";
		}

		if(GodController.thisTotalVictories > GodController.ATtotalVictories[GodController.difficulty])
		{
			bestRun = true;
			tempString += "<color=yellow>Total Victories: " + GodController.thisTotalVictories + " (BEST!)</color>\n";
			PlayerPrefs.SetInt("ATtotalVictories" + GodController.difficulty.ToString(), GodController.thisTotalVictories);
		}
		else
		{
			tempString += "Total Victories: " + GodController.thisTotalVictories + "\n";
		}

		// Uses the flag from VictorySequence1B instead of a comparison, so a record shows the
		// stored best; otherwise this run's fastest level is shown. Unlike the other lines, this
		// last line has no trailing newline.
		if(GodController.setFastestTime)
		{
			string tempString1 = string.Format("{0}:{1:00}", (int)GodController.ATfastestTime[GodController.difficulty] / 60, (int)GodController.ATfastestTime[GodController.difficulty] % 60);
			tempString += "<color=yellow>Fastest Level: " + tempString1 + " (BEST!)</color>\n";
		}
		else
		{
			string tempString1 = string.Format("{0}:{1:00}", (int)GodController.thisFastestLevel / 60, (int)GodController.thisFastestLevel % 60);
			tempString += "Fastest Level: " + tempString1;
		}

		WriteDescriptionTM(tempString);

		// Pending PlayerPrefs writes are flushed only when at least one best changed.
		if(bestRun)
		{
			PlayerPrefs.Save();
		}
	}


	void WriteDescriptionTM(string txt)
	{
		tmLine.text = txt;
	}


	void ClearAll()
	{
		tmLine.text = string.Empty;
	}


	void UnlockAwardsClear()
	{
		unlockAwardControl.UnlockAwardsClear();
	}

	void LaunchFreeChestsScene()
	{
		// On difficulty 1, while unlock 24 is below 999, it is set to 999, saved, and the Unlocks
		// scene replaces FreeChests.
		if(GodController.GAMEUNLOCK.CheckUnlocked(24) < 999 && GodController.difficulty == 1)		// Short Bow
		{
			GodController.GAMEUNLOCK.SetUnlock(24, 999);
			GodController.GAMEUNLOCK.SaveGame();
			GodController.unlockWHICH = "ARCHARD";
			SceneManager.LoadScene("Unlocks");
		}
		else
		{
			SceneManager.LoadScene("FreeChests");
		}
	}


	public void HandleFacebook()
	{
		AudioDirector.current.PlayBoom();
		string urlToShare = "http://arcade-game.example/SOCIALSHARE/Arcade" + GodController.difficulty.ToString() + ".jpg";
		string what = string.Empty;
		string middle = string.Empty;
		string diffString = "Easy";

		// A difficulty outside 0 to 2 keeps the default Easy.
		switch(GodController.difficulty)
		{
			case 0: diffString = "Easy"; break;
			case 1: diffString = "Normal"; break;
			case 2: diffString = "Hard"; break;
		}

		what = "I have completed an Arcade Run of Tower Rumble!";
		middle = "I have defeated 40 levels of unrelenting hordes in Arcade Mode on " + diffString + " difficulty with a score of " + GodController.arcScore + "! See if you can top my score! http://arcade-game.example";


		GodController.ShareToFacebook("http://arcade-game.example", what, what, middle, urlToShare, "http://www.facebook.com");
	}


	/// <summary>
	/// Sets GodController up as a won run on difficulty 1 with arcVictory 2, 100 gold and a 60
	/// second level, so Start would take the victory path including VictorySequence2B.
	/// </summary>
	void Test()
	{
		GodController.InitStartup();
		GodController.InitArcadeMode();

		GodController.hasWon = true;
		GodController.difficulty = 1;
		GodController.arcVictory = 2;
		GodController.arcGold = 100;
		GodController.levelTime = 60f;
		GodController.arcScore = 10;
	}
}
