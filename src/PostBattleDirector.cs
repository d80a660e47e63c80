/*
 * Runs the results screen shown after a battle, driven by the global battle state in GodController
 * and the saved adventure in OverWorldDataLoader.camp.adventure. Start fires a chain of timed
 * steps through Invoke: the header animation, then gold for the kill tier and for a fast win, then
 * records and army updates, then casualty and remaining-troop counts, and finally an end button or
 * an automatic scene change. Shared fields carry state between the steps: numBoons counts how many
 * reward chests the later chest phase shows, and tempRowText hands each gold line to SetRowOne or
 * SetRowTwo. Update reads taps: the back button either opens the chest phase or loads the next
 * scene, and chest taps roll random rewards or penalties.
 */
using UnityEngine;
using UnityEngine.UI;

public class PostBattleDirector : MonoBehaviour
{
    /// <summary>
    /// Header animations picked by index in ShowHeaderAnim: 0 for a win, 1 for a loss, 2 for
    /// mining, 3 when latestResult is zero; any other index hides them all.
    /// </summary>
    public GameObject[] victoryAnim;
    /// <summary>
    /// Prefabs spawned as result banners: 1, 2 and 3 for normal, double and triple kills, 4 for the
    /// under-a-minute banner, and 5 as the extra piece attached under the triple banner.
    /// </summary>
    public GameObject[] vicText;

    NRinput NRi;

    /// <summary>
    /// Spawned banners are kept so ClearAll can destroy them when the screen moves on to the next
    /// step.
    /// </summary>
    GameObject row1Ref;
    GameObject row2Ref;

    /// <summary>
    /// Gold line written by a reward step and shown one second later by SetRowOne or SetRowTwo,
    /// which then empty it.
    /// </summary>
    string tempRowText;
    public TMPro.TextMeshPro[] rowText;

    public AudioClip levelupBoom;
    public AudioClip levelup3Boom;
    public AudioClip cashSound;
    public AudioClip disenchantSound;
    public TextMesh description;
    public GameObject endButton;
    public GameObject settings;

    public GenericTextMeshHolder casualties;
    public UILabel artAcquireText;
    public UILabel artName;
    public UILabel artDesc;
    public SpriteRenderer artPic;

    /// <summary>
    /// Chests by screen position: 0 upper left, 1 upper right, 2 centre, 3 lower left, 4 lower
    /// right. AllChestsOpen reads five entries, so the array needs at least five.
    /// </summary>
    public AwardChests[] awardChest;
    public UnlockAwardControl unlockAwardControl;

    public GameObject casualtyObject;

    /// <summary>
    /// 0 means the first back-button tap can open the chest phase; VictorySequence4 sets 1 and
    /// mining sets 99, and any nonzero value makes the button leave the screen.
    /// </summary>
    int phase = 0;
    /// <summary>
    /// Number of chests in the chest phase: starts at 2, a defeat takes one away, a double kill
    /// adds one, a triple kill adds two and a win under a minute adds one, so a fast triple kill
    /// reaches 5.
    /// </summary>
    int numBoons = 2;

    public CampaignRecords campRecords;

    /// <summary>
    /// Set by ProcessMatch when the last campaign stage is won; EndSequence then changes scene by
    /// itself instead of showing the end button.
    /// </summary>
    public bool PROCESSENDCAMPAIGN = false;

    void Awake()
    {
        // A negative latestResult is a defeat; wins and zero results both get the normal
        // post-battle track.
        if (GodController.latestResult < 0)
        {
            AudioDirector.current.PlayMusic("gameover2", true);
        }
        else
        {
            AudioDirector.current.PlayMusic("postbattle", true);
        }
    }

    // Use this for initialization
    void Start()
    {
        // Resets per-battle adventure state and loads the stored records for this army, campaign
        // and difficulty, which CheckRecords compares against later.
        GodController.GAMEUNLOCK.ClearUsedContracts();
        OverWorldDataLoader.camp.adventure.army.armyBonus = 0;
        campRecords.LoadRecords(OverWorldDataLoader.camp.adventure.armyNum, OverWorldDataLoader.camp.adventure.campaignNum, OverWorldDataLoader.camp.adventure.difficulty);
        GodController.difficulty = OverWorldDataLoader.camp.adventure.difficulty;
        // Created here because Update reads it on every frame from the first one.
        NRi = new NRinput();

        ClearAll();
        // 99 matches no header index, so all headers start hidden until VictorySequence1 picks
        // one.
        ShowHeaderAnim(99);
        Invoke("VictorySequence1", 1f);
    }

    // Update is called once per frame
    void Update()
    {
        // Casts a ray from the tap point and acts on the first collider hit, choosing by its tag
        // and then its object name.
        if (NRi.NRGetTouchDown())
        {
            Ray Galileo = Camera.main.ScreenPointToRay(NRi.GetTouchLocation());
            RaycastHit hit;

            if (Physics.Raycast(Galileo, out hit))
            {
                if (hit.collider.tag == "Button_Restart")
                {
                    if (hit.collider.gameObject.name == "PlayAgain")
                    {

                    }
                    else if (hit.collider.gameObject.name == "button-BackToMain")
                    {
                        // In the first phase quest battles leave straight to the artifact scene,
                        // or to a cinema when a win has one pending, while other battle types
                        // switch to the chest phase and stay here.
                        if (phase == 0)
                        {
                            AudioDirector.current.PlaySound(levelupBoom);

							if(GodController.battleType == GodController.BattleType.Quest)
							{
								if(GodController.latestResult >0 && OverWorldDataLoader.camp.adventure.CheckForCinemaAfterWinArtifact())
								{                
									UnityEngine.SceneManagement.SceneManager.LoadScene("CampaignCinema");
								}
								else
								{
									UnityEngine.SceneManagement.SceneManager.LoadScene("CampaignArtifact");
								}
							}
							else
							{
								phase = 1;
								VictorySequence4();
							}
                        }
                        else
                        {
                            AudioDirector.current.PlaySound(levelupBoom);
                            GameObject.Destroy(endButton);

                            //process tut victory cinema
                            if (OverWorldDataLoader.camp.adventure.campaignPointer > 0 && OverWorldDataLoader.camp.adventure.adventureNum == 0)
                            {
                                // campaignPointer has already been advanced by ProcessMatch, so
                                // campaignPointer-1 is the stage just played. Winning stage 0 of
                                // the tutorial with victory condition 0 (pointer now 1) sets the
                                // adventure's gold to zero.
                                if(GodController.latestResult >0 && OverWorldDataLoader.camp.adventure.campaign[OverWorldDataLoader.camp.adventure.campaignPointer-1].victoryCondition == 0 && OverWorldDataLoader.camp.adventure.campaignPointer == 1)
                                {
                                    OverWorldDataLoader.camp.adventure.gold = 0;
                                }

                                // ProcessMatch moves the tutorial pointer from 1 to 2 after a
                                // mining battle, so pointer 2 together with a mining battle means
                                // that step has just been cleared and its fixed cinema plays.
                                if(OverWorldDataLoader.camp.adventure.campaignPointer == 2 && GodController.battleType == GodController.BattleType.Mining)
                                {
                                    GodController.cinemaName = "Tut0Battle2After";
                                    UnityEngine.SceneManagement.SceneManager.LoadScene("CampaignCinema");
                                    return;
                                }
                                else if(OverWorldDataLoader.camp.adventure.campaignPointer == 2 && OverWorldDataLoader.camp.adventure.campaign[OverWorldDataLoader.camp.adventure.campaignPointer-1].victoryCondition == 1)
                                {
                                    OverWorldDataLoader.camp.adventure.CheckForCinemaAfterWin();                                   
                                    UnityEngine.SceneManagement.SceneManager.LoadScene("CampaignCinema");
                                    // Return so the load below cannot run in the same frame
                                    // and replace the cinema.
                                    return;
                                }
                            }

							// The general rule outside those tutorial cases: a won non-mining
							// battle goes to a cinema when CheckForCinemaAfterWin reports one, and
							// everything else returns to the overworld.
							if(GodController.battleType != GodController.BattleType.Mining && GodController.latestResult>0 && OverWorldDataLoader.camp.adventure.CheckForCinemaAfterWin())
							{                
								UnityEngine.SceneManagement.SceneManager.LoadScene("CampaignCinema");
							}
							else
							{
								UnityEngine.SceneManagement.SceneManager.LoadScene("CampaignOverworld");
							}
                        }                        
                    }
                }
                else if(hit.collider.tag == "Button_Toggle")
                {
                    // Each chest is opened only if its beenClicked flag is still false, so
                    // repeated taps on one chest do nothing; the name-to-index mapping follows the
                    // position layout of awardChest.
                    if (hit.collider.gameObject.name == "chestSpriteUL" && !awardChest[0].beenClicked)
                    {
                        OpenChest(0);
                    }
                    else if (hit.collider.gameObject.name == "chestSpriteUR" && !awardChest[1].beenClicked)
                    {
                        OpenChest(1);
                    }
                    else if (hit.collider.gameObject.name == "chestSpriteLL" && !awardChest[3].beenClicked)
                    {
                        OpenChest(3);
                    }
                    else if (hit.collider.gameObject.name == "chestSpriteLR" && !awardChest[4].beenClicked)
                    {
                        OpenChest(4);
                    }
                    else if (hit.collider.gameObject.name == "chestSpriteC" && !awardChest[2].beenClicked)
                    {
                        OpenChest(2);
                    }

                    // Checked after every chest tap, so the end button appears as soon as the last
                    // visible chest has been opened.
                    if (AllChestsOpen())
                    {
                        EndSequence();
                    }
                }                
            }
        }
    }

    /// <summary>
    /// Rolls 0 to 99 and picks a reward band from it, applies the result to the adventure, and has
    /// the chest display it. Unity's integer Random.Range excludes its upper bound, so Range(50,
    /// 100) gives 50 to 99.
    /// </summary>
    void OpenChest(int which)
    {
        string line = string.Empty;
        bool gold = false;
        bool troops = false;

		float difficultyBonus = 1f;
		if(GodController.battleType == GodController.BattleType.Quest)
		{
			difficultyBonus = 1f;
		}

        int rnd = Random.Range(0, 100);
        int storedGold = 0;
        // The roll is scaled by difficultyBonus before the bands are tested; at 1 it passes
        // through unchanged.
        rnd = (int)((float)rnd * difficultyBonus);

        if (GodController.latestResult > 0)
        {
            // Win bands: under 15 small gold, under 30 medium gold, under 40 large gold, under 60
            // troops, and the remaining 40 rolls a level. For example a roll of 35 gives 150 to
            // 249 gold plus the army's gold-find bonus on that amount.
            if (rnd < 15)
            {
                storedGold = Random.Range(50, 100);
                storedGold += OverWorldDataLoader.camp.adventure.tempArmy.GetGoldFindBonus(storedGold);
                gold = true;
                line = storedGold.ToString() + "\nGold";
            }
            else if (rnd < 30)
            {
                storedGold = Random.Range(100, 150);
                storedGold += OverWorldDataLoader.camp.adventure.tempArmy.GetGoldFindBonus(storedGold);
                gold = true;
                line = storedGold.ToString() + "\nGold";
            }
            else if (rnd < 40)
            {
                storedGold = Random.Range(150, 250);
                storedGold += OverWorldDataLoader.camp.adventure.tempArmy.GetGoldFindBonus(storedGold);
                gold = true;
                line = storedGold.ToString() + "\nGold";
            }
            else if (rnd < 60)
            {
                troops = true;
                storedGold = Random.Range(7, 17);
                line = storedGold.ToString() + "\nTroops";
            }
            else
            {
                // MakeLevel returns the text to display; when it returns exactly "gold" a large
                // gold award is given instead.
                line = OverWorldDataLoader.camp.adventure.army.MakeLevel();
                if (line == "gold")
                {
                    storedGold = Random.Range(150, 250);
                    storedGold += OverWorldDataLoader.camp.adventure.tempArmy.GetGoldFindBonus(storedGold);
                    gold = true;
                    line = storedGold.ToString() + "\nGold";
                }
            }

            //award post game bonus's

            if (gold)
            {
                OverWorldDataLoader.camp.adventure.AddGoldNoBonus(storedGold);
            }
            else if (troops)
            {
                // Troops go to the army's reserves; storedGold holds the troop count in this band.
                OverWorldDataLoader.camp.adventure.army.reserves += storedGold;
            }

            // The chest is always given the text and the two kind flags, even when the level
            // branch set neither flag.
            awardChest[which].OpenChest(true, line, gold, troops);
        }
        else
        {
            // Loss bands: under 25 loses 1 to 49 gold, under 50 loses 25 to 99, under 65 loses 25
            // to 149, and the rest removes a level. The penalty discount replaces the rolled
            // amount rather than adding to it.
            if (rnd < 25)
            {
                storedGold = Random.Range(1, 50);
                storedGold = OverWorldDataLoader.camp.adventure.tempArmy.GetGoldPenaltyDiscount(storedGold);
                gold = true;
                line = "-" + storedGold.ToString() + "\nGold";
            }
            else if (rnd < 50)
            {
                storedGold = Random.Range(25, 100);
                storedGold = OverWorldDataLoader.camp.adventure.tempArmy.GetGoldPenaltyDiscount(storedGold);
                gold = true;
                line = "-" + storedGold.ToString() + "\nGold";
            }
            else if (rnd < 65)
            {
                storedGold = Random.Range(25, 150);
                storedGold = OverWorldDataLoader.camp.adventure.tempArmy.GetGoldPenaltyDiscount(storedGold);
                gold = true;
                line = "-" + storedGold.ToString() + "\nGold";
            }
            else
            {
                line = OverWorldDataLoader.camp.adventure.army.RemoveLevel();
                if (line == "gold")
                {
                    storedGold = Random.Range(1, 150);
                    storedGold = OverWorldDataLoader.camp.adventure.tempArmy.GetGoldPenaltyDiscount(storedGold);
                    gold = true;
                    line = "-" + storedGold.ToString() + "\nGold";
                }
            }

            if (gold)
            {
                // AddGoldNoBonus is passed the negative amount so gold goes down. Losses never set
                // troops, so only gold or the level text reaches the chest.
                OverWorldDataLoader.camp.adventure.AddGoldNoBonus(storedGold * -1);
            }

            awardChest[which].OpenChest(false, line, gold, troops);
        }

    }

    /// <summary>
    /// Invoked one second after a reward step stores tempRowText; the sound plays on every call,
    /// but the text is written only when a line is waiting, and it is cleared so the same line is
    /// not shown twice.
    /// </summary>
    void SetRowOne()
    {
        AudioDirector.current.PlaySound(cashSound);
        if(tempRowText != string.Empty)
        {
            rowText[0].text = tempRowText;
            tempRowText = string.Empty;
        }
    }

    /// <summary>
    /// Same handoff as SetRowOne but for the second row, used by the under-a-minute reward.
    /// </summary>
    void SetRowTwo()
    {
        AudioDirector.current.PlaySound(cashSound);
        if (tempRowText != string.Empty)
        {
            rowText[1].text = tempRowText;
            tempRowText = string.Empty;
        }
    }

    /// <summary>
    /// First timed step. Adds this battle's time to the campaign total, shows the header for the
    /// outcome and schedules the next step. Mining sets phase 99, so its end button leaves at once
    /// without a chest phase.
    /// </summary>
    void VictorySequence1()
    {
        OverWorldDataLoader.camp.adventure.campaignTime += GodController.levelTime;
        unlockAwardControl.SetWaitTime(4);
         if (GodController.battleType == GodController.BattleType.Mining)
        {
            phase = 99;
            ShowHeaderAnim(2);
            Invoke("VictorySequence2", 1.5f);
        }
        else
        {
            if (GodController.latestResult > 0)
            {
                unlockAwardControl.InsertWinwood();
                ShowHeaderAnim(0);
                Invoke("VictorySequence2", 1.5f);
            }
            else if (GodController.latestResult < 0)
            {
                // A defeat leaves only one chest and skips the kill-tier rewards by going straight
                // to VictorySequence3.
                numBoons-=1;
                ShowHeaderAnim(1);

				if(GodController.battleType == GodController.BattleType.Quest)
				{
					MedalSystem.current.AnalyticsLogEvent(OverWorldDataLoader.camp.adventure.GetLevelName(),"Turn "+OverWorldDataLoader.camp.adventure.turnNum.ToString(),"Artifact Defeat "+OverWorldDataLoader.camp.adventure.GetArtifactProgressText(),GodController.thisGoldCollected);
				}
				else
				{
	                //process tut defeat
	                if(OverWorldDataLoader.camp.adventure.adventureNum == 0 && OverWorldDataLoader.camp.adventure.campaignPointer == 0)
	                {
	                    OverWorldDataLoader.camp.adventure.gold=1000;
						GodController.unlockWHICH = "TutCampFail";
	                }

					MedalSystem.current.AnalyticsLogEvent(OverWorldDataLoader.camp.adventure.GetLevelName(),"Turn "+OverWorldDataLoader.camp.adventure.turnNum.ToString(),"Campaign Defeat ",GodController.thisGoldCollected);
				}
                Invoke("VictorySequence3", 1.5f);
            }
            else
            {
                // A zero result (neither win nor loss) jumps straight to the casualty step, which
                // means CheckRecords and ProcessMatch do not run for it.
                ShowHeaderAnim(3);
                Invoke("VictorySequence3A", 1.5f);
            }            
        }

        AudioDirector.current.PlaySound(levelupBoom);
    }

    /// <summary>
    /// Second step: shows gold for mining, or the kill-tier reward for a win, then schedules the
    /// fast-win step or the records step.
    /// </summary>
    void VictorySequence2()
    {
        if (GodController.battleType == GodController.BattleType.Mining)
        {
            MedalSystem.current.AnalyticsLogEvent(OverWorldDataLoader.camp.adventure.GetLevelName(),"Turn "+OverWorldDataLoader.camp.adventure.turnNum.ToString(),"Complete Level Mining",GodController.thisGoldCollected);
            // A mining haul of at least 1300 gold grants the mining medal.
            if(GodController.thisGoldCollected >= 1300)
            {
                MedalSystem.current.ProcessCampaignMining(true);
            }
            WriteText(description, "Gold Collected: " + GodController.thisGoldCollected.ToString() + "g", Color.yellow);
            Invoke("VictorySequence3", 2.0f);
            AudioDirector.current.PlaySoundUnlimited(levelupBoom);
        }
        else
        {
            if (GodController.latestResult > 0)
            {
                // arcVictory picks the tier: 3 is a triple kill worth 300 gold and two extra
                // chests, 2 is a double worth 150 gold and one extra chest, and anything else is a
                // normal kill worth 50 gold.
                if (GodController.arcVictory == 3)
                {                    
                    MedalSystem.current.ProcessTripleKill(true);
                    unlockAwardControl.UnlockAwardsClear();
                    unlockAwardControl.InsertTrimetal();                    

                    row1Ref = Instantiate(vicText[3], new Vector3(.00594f, 5.490f, -.1845f), Quaternion.identity) as GameObject;
                    GameObject conThree = Instantiate(vicText[5], new Vector3(-2.09f, 5.93f, -.78f), Quaternion.identity) as GameObject;
                    // Parented to the triple banner so destroying row1Ref in ClearAll also removes
                    // this piece.
                    conThree.transform.parent = row1Ref.transform;

					float bonusForDifficulty = 1f;
					if(GodController.battleType == GodController.BattleType.Quest)
					{
						MedalSystem.current.AnalyticsLogEvent(OverWorldDataLoader.camp.adventure.GetLevelName(),"Turn "+OverWorldDataLoader.camp.adventure.turnNum.ToString(),"Complete Artifact Triple Kill "+OverWorldDataLoader.camp.adventure.GetArtifactProgressText(),GodController.thisGoldCollected);
						bonusForDifficulty = 1f;
					}
					else
					{
						MedalSystem.current.AnalyticsLogEvent(OverWorldDataLoader.camp.adventure.GetLevelName(),"Turn "+OverWorldDataLoader.camp.adventure.turnNum.ToString(),"Campaign Victory Triple Kill ",GodController.thisGoldCollected);
					}
                    // With bonusForDifficulty at 1 the amount stays 300; the same cast is used for
                    // the chest count so both scale together.
                    int twirange = (int)(300f * bonusForDifficulty);
                    OverWorldDataLoader.camp.adventure.AddGoldNoBonus(twirange);
                    numBoons+=(int)(2f*bonusForDifficulty);
                    tempRowText = "+" + twirange.ToString() + " Gold";
                    Invoke("SetRowOne", 1f);
                    AudioDirector.current.PlaySoundUnlimited(levelup3Boom);
                }
                else if (GodController.arcVictory == 2)
                {
                    row1Ref = Instantiate(vicText[2], new Vector3(.00594f, 5.490f, -.1845f), Quaternion.identity) as GameObject;

					float bonusForDifficulty = 1f;
					if(GodController.battleType == GodController.BattleType.Quest)
					{
						MedalSystem.current.AnalyticsLogEvent(OverWorldDataLoader.camp.adventure.GetLevelName(),"Turn "+OverWorldDataLoader.camp.adventure.turnNum.ToString(),"Complete Artifact Double Kill "+OverWorldDataLoader.camp.adventure.GetArtifactProgressText(),GodController.thisGoldCollected);
						bonusForDifficulty = 1f;
					}
					else
					{
						MedalSystem.current.AnalyticsLogEvent(OverWorldDataLoader.camp.adventure.GetLevelName(),"Turn "+OverWorldDataLoader.camp.adventure.turnNum.ToString(),"Campaign Victory Double Kill ",GodController.thisGoldCollected);
					}
                    int twirange = (int)(150f * bonusForDifficulty);
                    OverWorldDataLoader.camp.adventure.AddGoldNoBonus(twirange);
                    tempRowText =  "+" + twirange.ToString() + " Gold";
                    Invoke("SetRowOne", 1f);
                    AudioDirector.current.PlaySoundUnlimited(levelupBoom);
                    numBoons=numBoons+(int)(1f*bonusForDifficulty);
                }
                else
                {
                    row1Ref = Instantiate(vicText[1], new Vector3(.00594f, 5.490f, -.1845f), Quaternion.identity) as GameObject;
					float bonusForDifficulty = 1f;
					if(GodController.battleType == GodController.BattleType.Quest)
					{
						MedalSystem.current.AnalyticsLogEvent(OverWorldDataLoader.camp.adventure.GetLevelName(),"Turn "+OverWorldDataLoader.camp.adventure.turnNum.ToString(),"Complete Artifact Normal Kill "+OverWorldDataLoader.camp.adventure.GetArtifactProgressText(),GodController.thisGoldCollected);
						bonusForDifficulty = 1f;
					}
					else
					{
						MedalSystem.current.AnalyticsLogEvent(OverWorldDataLoader.camp.adventure.GetLevelName(),"Turn "+OverWorldDataLoader.camp.adventure.turnNum.ToString(),"Campaign Victory Normal Kill ",GodController.thisGoldCollected);
					}
                    int twirange = (int)(50f * bonusForDifficulty);
                    OverWorldDataLoader.camp.adventure.AddGoldNoBonus(twirange);
                    tempRowText = "+" + twirange.ToString() + " Gold";
                    Invoke("SetRowOne", 1f);
                    AudioDirector.current.PlaySoundUnlimited(levelupBoom);

                }
            }

            // A win at 60 seconds or less takes the fast-win step first; either route reaches
            // VictorySequence3 four seconds after that step's reward.
            if(GodController.levelTime <= 60f)
            {
                Invoke("VictorySequence2B", 2f);
            }
            else
            {
                Invoke("VictorySequence3", 4f);
            }
        }
    }

    /// <summary>
    /// Fast-win step: grants the minute medal, swaps the unlock display for the chronoseal, shows
    /// the second banner, adds 150 gold and one more chest.
    /// </summary>
    void VictorySequence2B()
    {
        MedalSystem.current.ProcessTowerMinuteKill(true);
        unlockAwardControl.SetWaitTime(4);
        unlockAwardControl.UnlockAwardsClear();
        unlockAwardControl.InsertChronoseal(0);
        row2Ref = Instantiate(vicText[4], new Vector3(.00594f, 2.474f, -.1845f), Quaternion.identity) as GameObject;

		float bonusForDifficulty = 1f;
		if(GodController.battleType == GodController.BattleType.Quest)
		{
			// For this event the level time in whole seconds is logged in place of gold collected.
			MedalSystem.current.AnalyticsLogEvent(OverWorldDataLoader.camp.adventure.GetLevelName(),"Turn "+OverWorldDataLoader.camp.adventure.turnNum.ToString(),"Artifact Under Minute Kill "+OverWorldDataLoader.camp.adventure.GetArtifactProgressText(),(long)GodController.levelTime);
			bonusForDifficulty = 1f;
		}
		else
		{
			MedalSystem.current.AnalyticsLogEvent(OverWorldDataLoader.camp.adventure.GetLevelName(),"Turn "+OverWorldDataLoader.camp.adventure.turnNum.ToString(),"Campaign Under Minute Kill ",(long)GodController.levelTime);
		}
        int twirange = (int)(150f * bonusForDifficulty);
        OverWorldDataLoader.camp.adventure.AddGoldNoBonus(twirange);
        numBoons++;
        tempRowText = "+" + twirange.ToString() + " Gold";
        Invoke("SetRowTwo", 1f);
        Invoke("VictorySequence3", 4f);
        AudioDirector.current.PlaySound(levelupBoom);

    }

    /// <summary>
    /// Clears banners and rows, updates records and the adventure, then continues directly into the
    /// casualty step without a delay.
    /// </summary>
    void VictorySequence3()
    {
        ClearAll();

        if (GodController.battleType == GodController.BattleType.Mining)
        {
            WriteText(description, "Gold Collected: " + GodController.thisGoldCollected.ToString() + "g", Color.yellow);
            // Gold is shown before being reset to zero, so the text keeps the amount for this
            // battle.
            GodController.thisGoldCollected = 0;
        }

        // CheckRecords runs before ProcessMatch, so records compare against values from before
        // this battle's casualties and campaign pointer change.
        CheckRecords();
        ProcessMatch();
        VictorySequence3A();
    }

    /// <summary>
    /// Writes the artifact result: a win either names the artifact just obtained or, when
    /// OwnThisArtifact returns null, how many steps remain; a loss writes a failure line. Text uses
    /// the bracketed colour tags read by UILabel.
    /// </summary>
    void VictoryArtifact()
    {
        if (GodController.latestResult > 0)
        {
            Artifact newArt = OverWorldDataLoader.camp.adventure.OwnThisArtifact(false);
            if (newArt == null)
            {
                artAcquireText.text = "[FFFF00]" + OverWorldDataLoader.camp.adventure.StepsLeft() + " more steps left to hunt down the artifact.[-]";
            }
            else
            {
                artAcquireText.text = "[00FF00]You have successfully acquired the artifact:[-]";
                artPic.sprite = newArt.image;
                artName.text = "[FFFF00]" + newArt.artifactName + "[-]";
                artDesc.text = newArt.description;
            }
        }
        else
        {
            artAcquireText.text = "[FF0000]Your attempts to acquire the artifact have failed... for now.[-]";
        }
        Invoke("VictorySequence3A", 3f);
    }
    
    /// <summary>
    /// Casualty step: queues a difficulty-based gold award in the unlock display, saves, clears the
    /// army totals, and shows losses per column before the remaining counts appear.
    /// </summary>
    void VictorySequence3A()
    {
        ClearArtifacts();

        int botLvlBonus = 0;

        if (GodController.battleType == GodController.BattleType.Mining)
        {
            // 150 per difficulty level counted from one, so difficulty 0 gives 150 and difficulty
            // 2 gives 450.
            botLvlBonus = 150 * (OverWorldDataLoader.camp.adventure.difficulty + 1);
        }
        else
        {
            botLvlBonus = 150 * (OverWorldDataLoader.camp.adventure.difficulty + 1);
        }

        if (botLvlBonus > 0)
        {
            unlockAwardControl.SetWaitTime(2);
            unlockAwardControl.InsertGold(botLvlBonus, string.Empty);
            // Removes the award display ten seconds later through the local wrapper, which Invoke
            // can call by name.
            Invoke("UnlockAwardsClear", 10f);

        }        

        GodController.upgradeResource.SaveGame();
        GodController.totalFriendlyArmies = 0;
        GodController.totalEnemyArmies = 0;

        AudioDirector.current.PlaySound(disenchantSound);
        casualties.gameObject.SetActive(true);
        // Rows 4 to 7 are blanked here and filled one second later by VictorySequence3AA, so
        // losses appear before the remaining counts.
        casualties.WriteProText(4, string.Empty);
        casualties.WriteProText(5, string.Empty);
        casualties.WriteProText(6, string.Empty);
        casualties.WriteProText(7, string.Empty);            
        casualtyObject.SetActive(true);
        // Rows 1 to 3 show this battle's losses for each of the three columns.
        casualties.WriteProText(1, GodController.fCasualties[0].ToString());
        casualties.WriteProText(2, GodController.fCasualties[1].ToString());
        casualties.WriteProText(3, GodController.fCasualties[2].ToString());

        // The adventure records the total of the three columns.
        OverWorldDataLoader.camp.adventure.AddCasualties(GodController.fCasualties[0] + GodController.fCasualties[1] + GodController.fCasualties[2]);

        Invoke("VictorySequence3AA", 1f);
    }

    /// <summary>
    /// Shows the column counts after ProcessMatch has subtracted casualties, then ends the sequence
    /// one second later.
    /// </summary>
    void VictorySequence3AA()
    {
        casualties.WriteProText(4, "Remaining Troops");
        casualties.WriteProText(5, OverWorldDataLoader.camp.adventure.army.col1num.ToString());
        casualties.WriteProText(6, OverWorldDataLoader.camp.adventure.army.col2num.ToString());
        casualties.WriteProText(7, OverWorldDataLoader.camp.adventure.army.col3num.ToString());

        Invoke("EndSequence", 1f);
    }

    /// <summary>
    /// Chest phase, reached from the back button in phase 0 for non-quest battles. Lays out
    /// numBoons chests and sets each chest's animator type to 1 for rewards or -1 for penalties.
    /// </summary>
    void VictorySequence4()
    {
        ClearAll();
        AudioDirector.current.PlaySound(levelupBoom);

        if (GodController.latestResult > 0)
        {
            WriteText(description, "Click chests to open rewards:", Color.white);
            PaintChest(true);

            for (int x = 0; x < awardChest.Length; x++)
            {
                awardChest[x].anim.SetInteger("chesttype", 1);
            }
        }
        else
        {
            WriteText(description, "Click to learn your Army's fate:", Color.red);
            PaintChest(false);

            for (int x = 0; x < awardChest.Length; x++)
            {
                awardChest[x].anim.SetInteger("chesttype", -1);
            }
        }
    }

    /// <summary>
    /// Lays out chests symmetrically: odd counts use the centre chest, and four uses the corners.
    /// Counts outside 1 to 5 show no chest.
    /// </summary>
    void PaintChest(bool good)
    {
        switch (numBoons)
        {
            case 1:
                ChestActive(2,good);
                break;
            case 2:
                ChestActive(0,good);
                ChestActive(2,good);
                break;
            case 3:
                ChestActive(0,good);
                ChestActive(2,good);
                ChestActive(4,good);
                break;
            case 4:
                ChestActive(0,good);
                ChestActive(1,good);
                ChestActive(3,good);
                ChestActive(4,good);
                break;
            case 5:
                ChestActive(0,good);
                ChestActive(1,good);
                ChestActive(2,good);
                ChestActive(3,good);
                ChestActive(4,good);
                break;
        }
    }

    /// <summary>
    /// Activates one chest and sets it to its closed state as a reward or penalty chest.
    /// </summary>
    void ChestActive(int which, bool good)
    {
        awardChest[which].gameObject.SetActive(true);
        awardChest[which].ClosedChest(good);
    }

    /// <summary>
    /// On a finished campaign, changes scene: the prologue adventure clears the save, destroys the
    /// persistent camp object and opens unlocks, and other adventures play their ending cinema if
    /// one is named, else the victory screen. Otherwise it just shows the end button.
    /// </summary>
    void EndSequence()
    {
        if (PROCESSENDCAMPAIGN)
        {
            if (OverWorldDataLoader.camp.adventure.adventureNum == 0)
            {
                MedalSystem.current.ProcessPrologueDefeat(true);
                OverWorldDataLoader.camp.ClearSave();
                GameObject.Destroy(OverWorldDataLoader.camp.gameObject);
                UnityEngine.SceneManagement.SceneManager.LoadScene("Unlocks");                
            }
            else if(OverWorldDataLoader.camp.adventure.endingCinema != string.Empty)
            {
                GodController.cinemaName = OverWorldDataLoader.camp.adventure.endingCinema;
                UnityEngine.SceneManagement.SceneManager.LoadScene("CampaignCinema");
            }
            else
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("CampaignVictory");
            }
        }
        else
        {
            endButton.SetActive(true);
        }
    }

    /// <summary>
    /// Hidden chests count as open, so only the chests PaintChest activated must be clicked.
    /// </summary>
    bool AllChestsOpen()
    {
        for (int x = 0; x < 5; x++)
        {
            if (awardChest[x].gameObject.activeInHierarchy && (awardChest[x].beenClicked == false))
            {
                return false;
            }
        }
        return true;
    }

    void MakeGold(int tier)
    {
        
    }

    /// <summary>
    /// Writes the same text to the mesh and to a TextMesh on its parent, colouring only the parent;
    /// the parent must have a TextMesh component.
    /// </summary>
    void WriteText(TextMesh tm, string txt, Color color)
    {
        tm.transform.parent.GetComponent<TextMesh>().color = color;
        tm.transform.parent.GetComponent<TextMesh>().text = txt;
        tm.text = txt;
    }

    /// <summary>
    /// Resets the screen between steps: empties text, hides chests, the end button and casualty
    /// panels, destroys spawned banners and clears artifact fields.
    /// </summary>
    void ClearAll()
    {
        WriteText(description, string.Empty, Color.black);
        for (int x = 0; x < rowText.Length; x++)
        {
            rowText[x].text = string.Empty;
        }

        for (int x = 0; x < awardChest.Length; x++)
        {
            awardChest[x].gameObject.SetActive(false);
        }

        if (row1Ref != null)
        {
            GameObject.Destroy(row1Ref);
        }

        if (row2Ref != null)
        {
            GameObject.Destroy(row2Ref);
        }

        endButton.SetActive(false);
        casualties.gameObject.SetActive(false);
        ClearArtifacts();
        casualtyObject.SetActive(false);
    }

    void ClearArtifacts()
    {
        artDesc.text = string.Empty;
        artName.text = string.Empty;
        artAcquireText.text = string.Empty;
        artPic.sprite = null;
    }

    /// <summary>
    /// Applies the battle to the saved army and campaign. Each of the four power-up slots copies
    /// the battle's count when positive and stores -1 otherwise.
    /// </summary>
    void ProcessMatch()
    {
        if(GodController.powerUP1bns.number > 0)
        {
            OverWorldDataLoader.camp.adventure.army.powerUps[0]=GodController.powerUP1bns.number;
        }
        else
        {
            OverWorldDataLoader.camp.adventure.army.powerUps[0]=-1;
        }
        
        if(GodController.powerUP2bns.number > 0)
        {
            OverWorldDataLoader.camp.adventure.army.powerUps[1]=GodController.powerUP2bns.number;
        }
        else
        {
            OverWorldDataLoader.camp.adventure.army.powerUps[1]=-1;
        }
        
        if(GodController.powerUP3bns.number > 0)
        {
            OverWorldDataLoader.camp.adventure.army.powerUps[2]=GodController.powerUP3bns.number;
        }
        else
        {
            OverWorldDataLoader.camp.adventure.army.powerUps[2]=-1;
        }
        
        if(GodController.powerUP4bns.number > 0)
        {
            OverWorldDataLoader.camp.adventure.army.powerUps[3]=GodController.powerUP4bns.number;
        }
        else
        {
            OverWorldDataLoader.camp.adventure.army.powerUps[3]=-1;
        }


        // Casualties come off each column and the counts are clamped to 0 to 999999999, so losses
        // larger than a column leave it at zero.
        OverWorldDataLoader.camp.adventure.army.col1num -= GodController.fCasualties[0];
        OverWorldDataLoader.camp.adventure.army.col2num -= GodController.fCasualties[1];
        OverWorldDataLoader.camp.adventure.army.col3num -= GodController.fCasualties[2];

        OverWorldDataLoader.camp.adventure.army.col1num = Mathf.Clamp(OverWorldDataLoader.camp.adventure.army.col1num,0,999999999);
        OverWorldDataLoader.camp.adventure.army.col2num = Mathf.Clamp(OverWorldDataLoader.camp.adventure.army.col2num,0,999999999);
        OverWorldDataLoader.camp.adventure.army.col3num = Mathf.Clamp(OverWorldDataLoader.camp.adventure.army.col3num,0,999999999);

        if (GodController.battleType == GodController.BattleType.Campaign)
        {
            // Only winning a stage whose victory condition is 0 advances the pointer; the pointer
            // reaching campaign.Length means the final stage was won.
            if (GodController.latestResult > 0 && OverWorldDataLoader.camp.adventure.campaign[OverWorldDataLoader.camp.adventure.campaignPointer].victoryCondition == 0)
            {
                OverWorldDataLoader.camp.adventure.campaignPointer++;                
                if (OverWorldDataLoader.camp.adventure.campaignPointer == OverWorldDataLoader.camp.adventure.campaign.Length)
                {
                    // Difficulty 0, 1 and 2 each grant their own completion medal; other values
                    // grant none.
                    switch(OverWorldDataLoader.camp.adventure.difficulty)
                    {
                        case 0:
                            MedalSystem.current.ProcessCampaignEasy(true);
                        break;
                        case 1:
                            MedalSystem.current.ProcessCampaignNormal(true);
                        break;
                        case 2:
                            MedalSystem.current.ProcessCampaignHard(true);
                        break;
                    }

					// The boss of the last battle decides the boss medal; a tutorial adventure
					// with no listed boss instead handles the tutorial reward.
					if(GodController.bossName == "Castle")
					{
	                    MedalSystem.current.ProcessCastleDefeat(true);
					}
					else if(GodController.bossName == "Colossus")
					{
						 MedalSystem.current.ProcessTitanDefeat(true);
					}
					else if(GodController.bossName == "WarGolem")
					{
						 MedalSystem.current.ProcessGolemDefeat(true);
					}
					else if(GodController.bossName == "PortalBot")
					{
						 MedalSystem.current.ProcessPortalDefeat(true);
					}
					else if(GodController.bossName == "ElderSlime")
					{
						 MedalSystem.current.ProcessSlimeDefeat(true);
					}
                    else if(OverWorldDataLoader.camp.adventure.adventureNum == 0)
                    {
						Debug.Log(GodController.GAMEUNLOCK.CheckUnlocked(9)+" : "+GodController.GAMEUNLOCK.CheckUnlocked(25));
						// Unlock 25 is set to 999 below, so a tutorial finished a second time
						// takes the no-reward branch.
						if(GodController.GAMEUNLOCK.CheckUnlocked(25) >= 999)
						{
							GodController.unlockWHICH = "CAMPTUTNOREWARD";
						}
						else
						{
                        	GodController.unlockWHICH = "CAMPTUTDONE";
						}

						GodController.GAMEUNLOCK.SetUnlockIfHigher(9,1);
						GodController.GAMEUNLOCK.SetUnlockIfHigher(25,999);//prevent two rewards
						GodController.GAMEUNLOCK.SaveGame();
                    }
                    PROCESSENDCAMPAIGN = true;                    
                }
            }
        }
		else if (GodController.battleType == GodController.BattleType.Mining)
        {
			// Every mining battle raises the mining level. In the tutorial, a mining battle at
			// stage 1 with victory condition 1 advances the pointer to 2.
			OverWorldDataLoader.camp.adventure.miningLevel++;

            if (OverWorldDataLoader.camp.adventure.adventureNum == 0 && OverWorldDataLoader.camp.adventure.campaignPointer == 1 && OverWorldDataLoader.camp.adventure.campaign[OverWorldDataLoader.camp.adventure.campaignPointer].victoryCondition == 1)
            {
                OverWorldDataLoader.camp.adventure.campaignPointer+=1;
            }
        }
		else if (GodController.battleType == GodController.BattleType.Quest)
		{
			// Quest battles mark the quest step finished; the tutorial quest stage at pointer 2
			// with victory condition 2 advances the pointer to 3.
			GodController.finishedQuestStep = true;

			if (OverWorldDataLoader.camp.adventure.adventureNum == 0 && OverWorldDataLoader.camp.adventure.campaignPointer == 2 && OverWorldDataLoader.camp.adventure.campaign[OverWorldDataLoader.camp.adventure.campaignPointer].victoryCondition == 2)
			{
				OverWorldDataLoader.camp.adventure.campaignPointer+=1;
			}
        }

        // Runs for every battle type after the campaign changes above.
        OverWorldDataLoader.camp.adventure.IncrementTime();
    }

    void UnlockAwardsClear()
    {
        unlockAwardControl.UnlockAwardsClear();
    }

    /// <summary>
    /// A record is replaced when the new value is higher or when the stored value is 0.
    /// </summary>
    void CheckRecords()
    {
        if (OverWorldDataLoader.camp.adventure.army.armyLevel > campRecords.finalArmyLevel || campRecords.finalArmyLevel == 0)
        {
            campRecords.SetFinalArmyLevel(OverWorldDataLoader.camp.adventure.army.armyLevel);
        }

        if (OverWorldDataLoader.camp.adventure.totalGoldCollected > campRecords.goldEarned || campRecords.goldEarned == 0)
        {
            campRecords.SetGoldEarned(OverWorldDataLoader.camp.adventure.totalGoldCollected);
        }
    }

    /// <summary>
    /// Activates only the header at index num and deactivates the rest.
    /// </summary>
    void ShowHeaderAnim(int num)
    {
        for (int x = 0; x < victoryAnim.Length; x++)
        {
            if (num == x)
            {
                victoryAnim[x].SetActive(true);
            }
            else
            {
                victoryAnim[x].SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// Fills GodController with a triple-kill win at exactly 60 seconds and 5 casualties per
    /// column; 60 passes the at-most-60 test, so the fast-win step would also run.
    /// </summary>
    void Test()
    {
        GodController.InitCampaignMode();
        GodController.latestResult = 1;
        GodController.arcVictory = 3;
        GodController.levelTime = 60;
        GodController.fCasualties[0] = 5;
        GodController.fCasualties[1] = 5;
        GodController.fCasualties[2] = 5;
    }

    
}
