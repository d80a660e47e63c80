/*
 * Runs the screen between rounds of a two-player match. It scores the finished round from the
 * shared GodController counters, shows a headline for each player, sells powerups for gold, and
 * starts the next round once both players are ready. Start picks the path from
 * GodController.level: level 0 shows the selectors and goes straight to Phase3, while later levels
 * run Phase1 first, which settles the result and calls Phase3 one second later. Update turns each
 * touch into a raycast and acts on the collider's tag and name, but only while phase is 3.
 * FixedUpdate watches both ready flags, counts down, raises the level once and loads the next
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;


public class TwoPlayerDirector : MonoBehaviour {

	/// <summary>
	/// One entry per player. Index 0 is paired with friendGold and the Friendly side, and index 1
	/// with enemyGold and the Enemy side, in the buy, ready and result code.
	/// </summary>
	public TwoPlayerGUI[] playerGUI;
	public Sprite[] powerUpSprites;
	/// <summary>
	/// Created in Start; Update reads the touch-down state and the touch position from it.
	/// </summary>
	NRinput NRi;
	/// <summary>
	/// Stays 0 until Start runs a phase, then becomes 1 or 3. Update reacts to taps only at 3.
	/// </summary>
	int phase = 0;
	/// <summary>
	/// True while a pause menu instance is open. It stops a second menu from opening and allows
	/// taps to be passed to pauseInstance.
	/// </summary>
	public bool inMenu = false;
	public GameObject pauseMenu;
	PauseMenu pauseInstance;
	public GameObject settingsButtonRef;
	public ArmySelector[] aselect;
	public GameObject[] selectmenus;
	public Sprite[] armies;
	public SkillSelector2P[] skillselector;
	public SkinSelect2P[] skinselector;
	public GameObject[] quickselectors;
	public MusicControl theMusic;


	/// <summary>
	/// Replaced by SetCosts in Start, so this initial value is never used for a purchase.
	/// </summary>
	int boostCost = 10;

	void Awake () {
		// Skipped at levels 0 and 1.
		if(GodController.level > 1) {
			AudioDirector.current.PlayBoom ();
		}
		
	}

	void Start () {


		NRi = new NRinput();
		// Rotates the headline2 text every 3 seconds, starting now. Once the countdown begins,
		// FixedUpdate cancels it so it cannot overwrite the countdown text.
		InvokeRepeating("SwitchText", 0,3);

		GodController.PositionButton (settingsButtonRef, Screen.width *0.06f,0,-1,-999,settingsButtonRef.transform.position.y);


		// Both GUIs are cleared before any phase code fills them in.
		playerGUI[0].Clear();
		playerGUI[1].Clear();

		// The cost must be set before Phase3 builds its "Powerup: Ng" label from it.
		SetCosts();
		// Level 0 is the visit before the first round, so there is no result to score and the
		// selectors are shown.
		if(GodController.level == 0) {

			// A skillsAllowed2P value of 0 hides both skill selectors and both quick selectors.
			// Any other value shows them.
			if(GodController.skillsAllowed2P == 0) {
				skillselector[0].gameObject.SetActive(false);
				skillselector[1].gameObject.SetActive(false);
				quickselectors[0].SetActive(false);
				quickselectors[1].SetActive(false);
			} else {
				quickselectors[0].SetActive(true);
				quickselectors[1].SetActive(true);
				skillselector[0].gameObject.SetActive(true);
				skillselector[1].gameObject.SetActive(true);
			}


			aselect[0].gameObject.SetActive(true);
			aselect[1].gameObject.SetActive(true);

			selectmenus[0].SetActive(true);
			selectmenus[1].SetActive(true);


			playerGUI[0].headline.text = "<color=red>PLAYER 1</color>";
			playerGUI[1].headline.text = "<color=blue>PLAYER 2</color>";

			for(int i = 0; i < 2; i++) {
				playerGUI[i].headline2.text = "Destroy 2 towers to win!";
			}



			Phase3 ();
		} 
		else {
			// no selections allowed after round
			quickselectors[0].SetActive(false);
			quickselectors[1].SetActive(false);
			// Later levels score the round that just ended before the buttons appear.
			Phase1 ();
		}


	}

	/// <summary>
	/// Scores the round only if latestResult is still 0, so a result set earlier is kept and no win
	/// is counted twice. The side with more towers standing wins. On equal towers, the side that
	/// killed more wins. For example, towers 2 vs 2 with 12 enemy and 9 friendly casualties gives
	/// latestResult 1 and adds one to friendWins. If both towers and casualties are equal,
	/// latestResult stays 0, the round shows as a DRAW and neither win count changes.
	/// </summary>
	void Phase1 () {

		phase = 1;

		if(GodController.latestResult == 0) {
			if(GodController.enemyTowers > GodController.friendlyTowers) {
				GodController.latestResult = -1;
				GodController.enemyWins++;
			} else if (GodController.friendlyTowers > GodController.enemyTowers) {
				GodController.latestResult = 1;
				GodController.friendWins++;
			}
			else {
				if(GodController.enemyCasualties > GodController.friendlyCasualties ) {
					GodController.latestResult = 1;
					GodController.friendWins++;
				} else if(GodController.enemyCasualties < GodController.friendlyCasualties) {
					GodController.latestResult = -1;
					GodController.enemyWins++;
				} 
			}
		}

		if(GodController.latestResult == 1) {
			playerGUI[0].headline.text = "<color=green>VICTORY</color>";
			playerGUI[1].headline.text = "<color=red>DEFEAT</color>";
			// Each player's kill line puts their own kills first. Player 0 sees enemyCasualties
			// first, and player 1 sees friendlyCasualties first.
			playerGUI[0].headline2.text = "<color=green>Kills: " + GodController.enemyCasualties + " vs. " + GodController.friendlyCasualties + "</color>";
			playerGUI[1].headline2.text = "<color=red>Kills: " + GodController.friendlyCasualties + " vs. " + GodController.enemyCasualties + "</color>";
		} else if (GodController.latestResult == -1) {
			playerGUI[1].headline.text = "<color=green>VICTORY</color>";
			playerGUI[0].headline.text = "<color=red>DEFEAT</color>";
			playerGUI[0].headline2.text = "<color=red>Kills: " + GodController.enemyCasualties + " vs. " + GodController.friendlyCasualties + "</color>";
			playerGUI[1].headline2.text = "<color=green>Kills: " + GodController.friendlyCasualties + " vs. " + GodController.enemyCasualties + "</color>";
		} else {
			playerGUI[1].headline.text = "<color=yellow>DRAW</color>";
			playerGUI[0].headline.text = "<color=yellow>DRAW</color>";
			playerGUI[0].headline2.text = "<color=yellow>Kills: " + GodController.enemyCasualties + " vs. " + GodController.friendlyCasualties + "</color>";
			playerGUI[1].headline2.text = "<color=yellow>Kills: " + GodController.friendlyCasualties + " vs. " + GodController.enemyCasualties + "</color>";
		}


		AudioDirector.current.PlayBoom();
		// Phase3 turns the buttons on one second after the result is shown.
		Invoke("Phase3",1);
	}
	/// <summary>
	/// Cycles through 1 to 4. At levels above 0 the value 4 has no text, so the previous line stays
	/// shown for an extra 3 seconds.
	/// </summary>
	int textSwitch = 1;
	void SwitchText () {
		if(GodController.level > 0) {
			if(textSwitch == 1) {
				playerGUI[0].headline2.text = "<color=white>Kills: " + GodController.enemyCasualties + " vs. " + GodController.friendlyCasualties + "</color>";
				playerGUI[1].headline2.text = "<color=white>Kills: " + GodController.friendlyCasualties + " vs. " + GodController.enemyCasualties + "</color>";
			} else if(textSwitch == 2) {
				// Counts destroyed towers as 3 minus the opponent's towers still standing. For
				// example, enemyTowers 1 shows 2 for player 0.
				playerGUI[0].headline2.text = "<color=#CCCCCC>Towers Destroyed: " + (3 - GodController.enemyTowers) + " vs. " + (3 - GodController.friendlyTowers) + "</color>";
				playerGUI[1].headline2.text = "<color=#CCCCCC>Towers Destroyed: " + (3 - GodController.friendlyTowers) + " vs. " + (3 - GodController.enemyTowers) + "</color>";
			} else if(textSwitch == 3) {
				playerGUI[0].headline2.text = "<color=white>Wins: " + GodController.friendWins + " | Loss: " + GodController.enemyWins + "</color>";
				playerGUI[1].headline2.text = "<color=white>Wins: " + GodController.enemyWins + " | Loss: " + GodController.friendWins + "</color>";
			} 
		} else {
			if(textSwitch == 1) {
				playerGUI[0].headline2.text = playerGUI[1].headline2.text = "Click READY to begin!";
			} else if(textSwitch == 2) {
				playerGUI[0].headline2.text = playerGUI[1].headline2.text = "<color=#00FFFF>Fire spells over chest/coins</color>";
			} else if(textSwitch == 3) {
				playerGUI[0].headline2.text = playerGUI[1].headline2.text = "<color=yellow>Destroy enemy towers!</color>";
			} else if(textSwitch == 4) {
				playerGUI[0].headline2.text = playerGUI[1].headline2.text = "Buy Powerups w/ Gold!";
			}
		}
		
		// Wraps back to 1 after 4.
		textSwitch++;
		if(textSwitch > 4) {
			textSwitch = 1;
		}
	}

	/// <summary>
	/// Shows each player's own wins first, then hands over to Phase3, which sets phase to 3.
	/// </summary>
	void Phase2() {
		phase = 2;

		playerGUI[0].headline2.text = "Wins: " + GodController.friendWins + " | Loss: " + GodController.enemyWins;
		playerGUI[1].headline2.text = "Wins: " + GodController.enemyWins + " | Loss: " + GodController.friendWins;
		Phase3();
		AudioDirector.current.PlayBoom();
	}

	/// <summary>
	/// Turns on each player's buttons with the powerup label. The label is red when that faction's
	/// gold is below boostCost and yellow otherwise, and the gold is picked by the GUI's faction
	/// string. A FreeBoostSlot result of -1 means no slot is free, so the label is replaced with a
	/// red "Max".
	/// </summary>
	void Phase3() {
		phase = 3;

		string powName = "Powerup: " + boostCost + "g";

		for(int i = 0; i < 2; i++) {
			if(playerGUI[i].faction == "Enemy") {
				if(GodController.enemyGold < boostCost) {
					playerGUI[i].ButtonsOn(powName,Color.red);
				} else {
					playerGUI[i].ButtonsOn(powName,Color.yellow);
				}	
			}
			if(playerGUI[i].faction == "Friendly") {
				if(GodController.friendGold < boostCost) {
					playerGUI[i].ButtonsOn(powName,Color.red);
				} else {
					playerGUI[i].ButtonsOn(powName,Color.yellow);
				}	
			}

			playerGUI[i].FillPowerups();

			int checkFree = playerGUI[i].FreeBoostSlot();
			if(checkFree == -1) {
				playerGUI[i].ButtonsOn("Max",Color.red);
			}
			playerGUI[i].description.text = "<color=#00FFFF>Click READY for next round.</color>";
		}

		SetArmyBackground("Friendly");
		SetArmyBackground("Enemy");
	}





	/// <summary>
	/// Guards the increment. FixedUpdate can read a tempCount of 0 on several fixed steps before
	/// the new scene loads, but the level must rise only once.
	/// </summary>
	bool hasIncreasedLvl = false;
	void IncreaseLevel () {
		if(!hasIncreasedLvl) {
			hasIncreasedLvl = true;
			GodController.level++;
		}
	}




	/// <summary>
	/// The value -999 means no countdown is running.
	/// </summary>
	float countDown = -999;
	int tempCount = -1;
	void FixedUpdate () {
		playerGUI[0].CountCoins();
		playerGUI[1].CountCoins();

		if(countDown != -999) {
			// Called on every countdown step. It stops SwitchText and any other pending Invoke on
			// this behaviour.
			CancelInvoke();

			// Truncates the seconds left. With countDown at t+6, readings run from 5 down to 1.
			// The scene loads on the first step less than one second before the target, for
			// example when 0.7 seconds remain.
			tempCount = (int)(countDown - Time.time);

			if(tempCount == 0) {
				IncreaseLevel();
				// Both branches set nextLevel to "2Player". They differ only in the scene loaded
				// first: "AdBreak" below 1000, "Loading" otherwise.
				if(GodController.ISREGISTERED < 1000) {
					GodController.nextLevel = "2Player";
					UnityEngine.SceneManagement.SceneManager.LoadScene("AdBreak");
				} else {
					GodController.nextLevel = "2Player";
					UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
				}
				
			} else {
				playerGUI[0].headline2.text = playerGUI[1].headline2.text = "Starting Match in " + tempCount + "...";
			}
		} 
		else if(playerGUI[0].isReady && playerGUI[1].isReady) {
			// Starts a six-second countdown only when both players are ready and no countdown is
			// running.
			countDown = Time.time + 6;
		}
	}
	
	void Update () {
		if(NRi.NRGetTouchDown()) 
		{
		 
			Ray ray = Camera.main.ScreenPointToRay(NRi.GetTouchLocation());// Build ray on finger
			RaycastHit  hit = new RaycastHit();                    
			// Cast ray and retreive object tapped on          
			if (Physics.Raycast(ray, out hit)) {
				if(phase == 3) {
					// This check does not end the dispatch. The same tap is still tested against
					// the other tags below.
					if(hit.collider.tag == "PauseMenu" && inMenu == true) {
						pauseInstance.HandleButton(hit.collider.name);
					} 

					if(hit.collider.tag == "Button_Restart") {
						if(hit.collider.name == "ButtonBuyFriendly") {

							// FreeBoostSlot gives a slot index, or -1 when all slots are full. A
							// purchase needs enough gold and an index above 0. For example, with
							// friendGold 15 and cost 10, a purchase leaves 5 gold and turns the
							// label red.
							int checkFree = playerGUI[0].FreeBoostSlot();
							if(GodController.friendGold >= boostCost && checkFree > 0) {
								AudioDirector.current.PlayCash();
								playerGUI[0].BuyPowerUp( checkFree );
								GodController.friendGold -= boostCost;
								// After a purchase, a full bar shows "Max". Otherwise the label
								// turns red if another purchase is no longer affordable. It is
								// never set back to yellow here.
								if(playerGUI[0].FreeBoostSlot() == -1) {
									playerGUI[0].ButtonsOn("Max",Color.red);
								} else {
									if(GodController.friendGold < boostCost) {
										playerGUI[0].ButtonsOn("Powerup: " + boostCost + "g",Color.red);
									}
								}
								
							} else if(checkFree == -1) {
								playerGUI[0].ButtonsOn("Max",Color.red);
							}

						} else if (hit.collider.name == "ButtonBuyEnemy") {

							// Mirrors the friendly purchase, using player 1 and enemyGold.
							int checkFree = playerGUI[1].FreeBoostSlot();
							if(GodController.enemyGold >= boostCost && checkFree > 0) {
								AudioDirector.current.PlayCash();
								playerGUI[1].BuyPowerUp( checkFree );
								GodController.enemyGold -= boostCost;

								if(playerGUI[1].FreeBoostSlot() == -1) {
									playerGUI[1].ButtonsOn("Max",Color.red);
								} else {
									if(GodController.enemyGold < boostCost) {
										playerGUI[1].ButtonsOn("Powerup: " + boostCost + "g",Color.red);
									}
								}

								

							} else if(checkFree == -1) {
								playerGUI[1].ButtonsOn("Max",Color.red);
							}

						} else if (hit.collider.name == "ButtonReadyFriendly") {
							// FixedUpdate reads the isReady flag of both players to start the
							// countdown.
							playerGUI[0].MakeReady();

							AudioDirector.current.PlayBoom();
						} else if (hit.collider.name == "ButtonReadyEnemy") {
							playerGUI[1].MakeReady();

							AudioDirector.current.PlayBoom();
						} else if (hit.collider.name == "Settings-Button" && inMenu == false) {
							AudioDirector.current.PlayClick();
							inMenu = true;
							// Opens only when no menu is open. The menu is placed at z -7 and
							// given this director's GameObject as its parentWindow.
							GameObject go = Instantiate(pauseMenu, new Vector3(0,0,-7), Quaternion.identity) as GameObject;
							pauseInstance = go.GetComponent<PauseMenu>();
							pauseInstance.parentWindow = this.gameObject;
						}

						
					} 
					else if(hit.collider.tag == "PowerUP") {
						if(hit.collider.name == "PowerUpHUD1") {


							// Slots whose bonus has an initTime of 0 show nothing. The time is
							// stored so the description can be timed from it.
							if(GodController.powerUP1bns.initTime != 0) {
								playerGUI[0].description.text = "<color=#00FFFF>" + GodController.powerUP1bns.description + "</color>"; 
								playerGUI[0].descriptionTime = Time.time;
							}
							
						} else if(hit.collider.name == "PowerUpHUD2") {
							if(GodController.powerUP2bns.initTime != 0) {
								playerGUI[0].description.text = "<color=#00FFFF>" + GodController.powerUP2bns.description + "</color>"; 
								playerGUI[0].descriptionTime = Time.time;
							}
							
						} else if(hit.collider.name == "PowerUpHUD3") {
							if(GodController.powerUP3bns.initTime != 0) {
								playerGUI[0].description.text = "<color=#00FFFF>" + GodController.powerUP3bns.description + "</color>"; 
								playerGUI[0].descriptionTime = Time.time;
							}
							
						} else if(hit.collider.name == "PowerUpHUD4") {
							if(GodController.powerUP4bns.initTime != 0) {
								playerGUI[0].description.text = "<color=#00FFFF>" + GodController.powerUP4bns.description + "</color>"; 
								playerGUI[0].descriptionTime = Time.time;
							}
						} else if(hit.collider.name == "ePowerUpHUD1") {


							// Slots with the "e" prefix read the epowerUP bonuses and write to
							// player 1's description.
							if(GodController.epowerUP1bns.initTime != 0) {
								playerGUI[1].description.text = "<color=#00FFFF>" + GodController.epowerUP1bns.description + "</color>"; 
								playerGUI[1].descriptionTime = Time.time;
							}
							
						} else if(hit.collider.name == "ePowerUpHUD2") {
							if(GodController.epowerUP2bns.initTime != 0) {
								playerGUI[1].description.text = "<color=#00FFFF>" + GodController.epowerUP2bns.description + "</color>"; 
								playerGUI[1].descriptionTime = Time.time;
							}
							
						} else if(hit.collider.name == "ePowerUpHUD3") {
							if(GodController.epowerUP3bns.initTime != 0) {
								playerGUI[1].description.text = "<color=#00FFFF>" + GodController.epowerUP3bns.description + "</color>"; 
								playerGUI[1].descriptionTime = Time.time;
							}
							
						} else if(hit.collider.name == "ePowerUpHUD4") {
							if(GodController.epowerUP4bns.initTime != 0) {
								playerGUI[1].description.text = "<color=#00FFFF>" + GodController.epowerUP4bns.description + "</color>"; 
								playerGUI[1].descriptionTime = Time.time;
							}
						}
						
						// Plays on every PowerUP tap, whether or not a description was shown.
						AudioDirector.current.PlayClick();
					} else if(hit.collider.tag == "Button_Toggle") {
						// Each selector is found on the parent of the tapped collider and is given
						// the collider's name.
						hit.collider.transform.parent.GetComponent<ArmySelector>().HandleButton(hit.collider.name);
					} else if(hit.collider.tag == "Button_Two") {
						hit.collider.transform.parent.GetComponent<SkinSelect2P>().HandleButton(hit.collider.name);
					} else if(hit.collider.tag == "Button_Three") {
						hit.collider.transform.parent.GetComponent<SkillSelector2P>().HandleButton(hit.collider.name);
					} else if(hit.collider.tag == "QuickSelect") {
						hit.collider.transform.parent.GetComponent<QuickSelect2P>().HandleButton(hit.collider.name);
					}

				}

			}
		}
	}

	void SetCosts () {
		// Adds 2 gold per level. For example, level 3 costs 8 + 3 × 2 = 14 gold.
		boostCost = (8 + GodController.level * 2);
	}
	 
	/// <summary>
	/// Clears inMenu and sets Time.timeScale back to 1, so a new pause menu can open.
	/// </summary>
	public void ResumeGame()  {
		if(pauseInstance) {
			Destroy(pauseInstance);
		}
		inMenu = false;
		Time.timeScale = 1f;
	}

	/// <summary>
	/// Maps a tower-centre army code to one of four background sprites. Friendly codes come from
	/// botTowerCenterArmy and Enemy codes from topTowerCenterArmy, using different number sets for
	/// each side. For example, a top code of 27 selects armies[1] for player 1. A code not listed
	/// leaves the sprite unchanged.
	/// </summary>
	public void SetArmyBackground (string faction) {
		if(faction == "Friendly") {
			switch(GodController.botTowerCenterArmy) {
				case 0:
				case 1:
				case 20:
				case 21:
				playerGUI[0].armyBG.sprite = armies[0];
				break;
				case 4:
				case 5:
				case 24:
				case 25:
				playerGUI[0].armyBG.sprite = armies[1];
				break;
				case 8:
				case 9:
				case 16:
				case 17:
				case 28:
				case 29:
				playerGUI[0].armyBG.sprite = armies[2];
				break;
				case 12:
				case 13:
				case 32:
				case 33:
				playerGUI[0].armyBG.sprite = armies[3];
				break;
			}
		} else {
			switch(GodController.topTowerCenterArmy) {
				case 2:
				case 3:
				case 22:
				case 23:
				playerGUI[1].armyBG.sprite = armies[0];
				break;
				case 6:
				case 7:
				case 26:
				case 27:
				playerGUI[1].armyBG.sprite = armies[1];
				break;
				case 10:
				case 11:
				case 18:
				case 19:
				case 30:
				case 31:
				playerGUI[1].armyBG.sprite = armies[2];
				break;
				case 14:
				case 15:
				case 34:
				case 35:
				playerGUI[1].armyBG.sprite = armies[3];
				break;
			}
		}

	}

	/// <summary>
	/// Any faction other than "Friendly" goes to selector 1.
	/// </summary>
	public void RefreshSkills (string faction) {
		if(faction == "Friendly") {
			skillselector[0].Phase3();
		} else {
			skillselector[1].Phase3();
		}
	}


	/// <summary>
	/// Both stay at -1 until SetFactionArmy is called, so GetFactionArmy returns -1 before that.
	/// </summary>
	int friendlyArmy = -1;
	int enemyArmy = -1;

	/// <summary>
	/// Stores the army number and passes it to the skin selector of the same side.
	/// </summary>
	public void SetFactionArmy (int armyNum, string factiontxt) {
		if(factiontxt == "Friendly") {
			friendlyArmy = armyNum;
			skinselector[0].SetArmySelection(armyNum);
		} else {
			enemyArmy = armyNum;
			skinselector[1].SetArmySelection(armyNum);
		}
	}

	public int GetFactionArmy (string factiontxt) {
		if(factiontxt == "Friendly") {
			return friendlyArmy;
		} else {
			return enemyArmy;
		}
	}

	/// <summary>
	/// Destroys that side's army selector, its select menu and its skill selector. The skin and
	/// quick selectors remain, and the destroyed array entries are left in place.
	/// </summary>
	public void QuickKillMenus (string faction) {
		int x = 0;
		if(faction == "Friendly") {
			x = 0;
		} else {
			x = 1;
		}

		Destroy(aselect[x].gameObject);
		Destroy(selectmenus[x].gameObject);
		Destroy(skillselector[x].gameObject);
	}

	/// <summary>
	/// Runs the startup initialiser first, then the two-player initialiser.
	/// </summary>
	private void Test () {
		GodController.InitStartup();
		GodController.InitTwoPlayerMode();
	}
}
