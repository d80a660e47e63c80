/*
 * Runs the main menu scene. Each touch is raycast into the scene, and the tag and name of the
 * collider it hits pick an action: load another scene, change a stored setting, or swap in a new
 * menu panel. A panel swap instantiates the new panel and a fresh dark chain at fixed spawn
 * points. Update then slides the old and new panels up and both chain objects down until the new
 * panel reaches finalYpos, snaps the new pair into place and destroys the old pair. Settings live
 * in static GodController fields and are saved to PlayerPrefs, while a self-rescheduling Invoke
 * loop puts a random hint into the scroller text.
 */
using UnityEngine;

public class StartGameInit : MonoBehaviour
{


    /// <summary>
    /// Text mesh that ScrollWriter overwrites. It shows the welcome line first, then one hint at a
    /// time.
    /// </summary>
    public TMPro.TextMeshPro scroller;
    /// <summary>
    /// Counter advanced by IncreaseScroll. It wraps from 17 back to 0.
    /// </summary>
    int scrollNum = 0;
    /// <summary>
    /// Set to Time.time in Start and whenever ShowScore writes a record line.
    /// </summary>
    float scrollTime;
    /// <summary>
    /// Touch input wrapper created in Start. Update polls it every frame, so Update depends on
    /// Start having run first.
    /// </summary>
    NRinput NRi;
    /// <summary>
    /// Spawn points where each new menu panel and each new dark chain are instantiated before they
    /// slide into place.
    /// </summary>
    public Vector3 nextMenuPos, backChainPos;
    /// <summary>
    /// Built in Awake. These are the local positions the incoming panel and chain snap to when a
    /// slide ends, which removes any overshoot from the last frame.
    /// </summary>
    Vector3 finalPos, finalChainPos;
    /// <summary>
    /// Y the incoming panel must reach for the slide to stop. Awake also copies it into finalPos,
    /// so editing it in the Inspector moves both the stop test and the snap point.
    /// </summary>
    public float finalYpos = 4.39f;
    public float backChainFinalYPos = -5.85f;
    /// <summary>
    /// Units per second for both panels and both chains during a slide. At 60 fps a value of 2
    /// moves each object about 0.033 units per frame.
    /// </summary>
    public float chainSpeed = 2f;
    /// <summary>
    /// Seconds between hints, and also the delay before the first hint replaces the welcome line.
    /// </summary>
    float hintSpeed = 9f;
    float tempSpeed = 0f;
    /// <summary>
    /// True while a slide is running. Update ignores menu buttons while it is set, so only one swap
    /// can reassign mover and mover2 at a time.
    /// </summary>
    bool moveChains = false;
    /// <summary>
    /// mover is the outgoing panel and mover2 the current or incoming panel; every text-updating
    /// method writes into mover2. backMover2 is the incoming dark chain.
    /// </summary>
    GameObject mover, mover2, backMover2;
    /// <summary>
    /// Outgoing dark chain. It is public so the first one can be assigned in the Inspector. It is
    /// destroyed at the end of each slide and replaced by backMover2 on the next swap.
    /// </summary>
    public GameObject backMover;
    public GameObject quitButtonRef;
    /// <summary>
    /// Panel prefabs instantiated on swaps, plus chains, which Start uses as the first outgoing
    /// panel.
    /// </summary>
    public GameObject mainMenu, gameTypeMenu, chains, darkChains, arcadeDiff, twoPlayerOptions, tutorialOptions, gameOptions;
    public TMPro.TextMeshPro versionNum;
    public GameObject logo;
    public TMPro.TextMeshPro betatext;
    /// <summary>
    /// Indexed by SAVEtutorialLevel. The arrow buttons keep that level within 1..11, so entry 0
    /// only repeats entry 1 and is never chosen by the arrows.
    /// </summary>
    string[] tutMsg = new string[] { "1. Spellcasting 101", "1. Spellcasting 101",
"2. Blue Combat Test", "3. Spell Colors", "4. Red/Blue/Green Test",
"5. Powerups and Yellows", "6. Combat Test", "7. Tower Upgrades", "8. Traps", "9. Mining",
"10. 3-Skill Column", "11. Runes & Doom" };

    /// <summary>
    /// Indexed by skillsAllowed2P, which the code keeps at 0 or 1.
    /// </summary>
    string[] offOn = new string[] { "<color=red>Off</color>", "<color=green>On</color>" };
    /// <summary>
    /// Filled by InitHints. Its size is set in Awake and must cover every index InitHints writes.
    /// </summary>
    string[] hints;
    /// <summary>
    /// Entry 0 is the sound MoveChains plays when a slide starts.
    /// </summary>
    public AudioClip[] audioLibrary;
    public GameObject betaFeedbackButton;
    /// <summary>
    /// Panel that BackFromTut reopens. It starts as mainMenu and is replaced by gameTypeMenu or
    /// gameOptions when those buttons are pressed.
    /// </summary>
    GameObject lastChoice;

    /// <summary>
    /// Runs before Start. It resets the tutorial state, hides the feedback button, builds the
    /// hints, computes the snap positions from the Inspector values and applies the saved sound
    /// volume.
    /// </summary>
    void Awake()
    {
        GodController.tutorialState = 0;
        betaFeedbackButton.SetActive(false);

        // 37 slots, matching indices 0..36 in InitHints. Adding a hint there needs a larger size
        // here.
        hints = new string[37];
        InitHints();
        betatext.text = string.Empty;
        finalPos = new Vector3(0.698f, finalYpos, -1f);
        finalChainPos = new Vector3(1.5f, 5.583114f, -0.5f);
        AudioDirector.current.SetAudioVolume(GodController.soundVolume);
    }

    // Use this for initialization
    void Start()
    {
        // Analytics are reported only when a MedalSystem instance exists.
        if (MedalSystem.current != null)
            MedalSystem.current.AnalyticsReportScreen("Main Menu");

        // Clearing the boss name and setting arcade mode gives every scene launched from this menu
        // a known starting battle type.
        GodController.bossName = string.Empty;
        GodController.battleType = GodController.BattleType.Arcade;
        // This exact registration value gets the premium label. Otherwise a positive value in a
        // beta build gets the beta label, the feedback button and the beta end date. Every branch
        // schedules the first hint after hintSpeed seconds, so the welcome line stays up that
        // long.
        if (GodController.ISREGISTERED == 34858125)
        {
            betatext.text = "PREMIUM";
            ScrollWriter("Welcome to Tower Rumble!");
            Invoke("ShowHints", hintSpeed);
        }
        else
        {
            if (GodController.ISREGISTERED > 0 && GodController.BETABUILD)
            {
                betatext.text = "BETA";
                betaFeedbackButton.SetActive(true);
                ScrollWriter("Welcome to Tower Rumble Beta! This build has premium features until <color=yellow>" + GodController.endBetaDate);
            }
            else
                ScrollWriter("Welcome to Tower Rumble!");
            Invoke("ShowHints", hintSpeed);
        }

        // Must exist before the first Update, which reads touches through it.
        NRi = new NRinput();
        GodController.InitHallofFame();
        if (Application.platform == RuntimePlatform.Android)
            GodController.SetAndroidPrefs();
        scrollTime = Time.time;
        // The scene's own chains object serves as the first outgoing panel, so sliding it away
        // reveals the first menu.
        mover = chains;

        // MAINTUT is set when a tutorial is launched from the tutorial panel. Coming back reopens
        // that panel, and clearing the flag here makes that happen only once.
        if (GodController.unlockWHICH == "MAINTUT")
        {
            GodController.unlockWHICH = string.Empty;
            mover2 = Instantiate(tutorialOptions, nextMenuPos, Quaternion.identity) as GameObject;
            UpdateTutorialText();
        }
        else
            mover2 = Instantiate(mainMenu, nextMenuPos, Quaternion.identity) as GameObject;
        // Every swap needs a fresh dark chain below. The Inspector-assigned backMover is the one
        // that slides out first.
        backMover2 = Instantiate(darkChains, backChainPos, Quaternion.identity) as GameObject;
        MoveChains(mover, mover2);

        versionNum.text = GodController.version;

        // Offsets scale with the screen. At 1920x1080 they are 1920/17 ≈ 112.9 and 1080/25 = 43.2
        // pixels.
        GodController.PositionRightButton(quitButtonRef, Screen.width / 17f, Screen.height / 25f, -1f);
        GodController.PositionButton(logo, Screen.width * 0.02f, 0f, 2f, -999f, logo.transform.position.y);

        // Default target for BackFromTut until a Game Type or Settings press changes it.
        lastChoice = mainMenu;
    }

    void GoTime()
    {
    }

    void GoTime2()
    {
    }

    /// <summary>
    /// Each frame it first advances any running slide, then handles a new touch, then checks
    /// Escape.
    /// </summary>
    void Update()
    {
        if (moveChains)
        {
            // All four objects move at the same speed, so the panels keep their spacing. Once
            // mover2 reaches finalYpos, the new pair is snapped and the old pair is destroyed.
            if (mover2.transform.position.y < finalYpos)
            {
                tempSpeed = chainSpeed;
                mover2.transform.Translate(Vector3.up * Time.deltaTime * tempSpeed);
                mover.transform.Translate(Vector3.up * Time.deltaTime * tempSpeed);
                backMover.transform.Translate(Vector3.down * Time.deltaTime * tempSpeed);
                backMover2.transform.Translate(Vector3.down * Time.deltaTime * tempSpeed);
            }
            else
            {
                tempSpeed = 0f;
                moveChains = false;
                mover2.transform.localPosition = finalPos;
                backMover2.transform.localPosition = finalChainPos;

                // After this, mover and backMover point at destroyed objects until the next swap
                // reassigns them from mover2 and backMover2.
                Destroy(mover);
                Destroy(backMover);
            }
        }

        if (NRi.NRGetTouchDown())
        {
            // Casts a ray from the main camera through the touch point and uses the first collider
            // hit.
            Ray ray = Camera.main.ScreenPointToRay(NRi.GetTouchLocation());
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit))
            {
                // Only colliders tagged Button_Restart react, and only when no slide is running.
                // The collider name selects the branch below.
                if (hit.collider.tag == "Button_Restart" && !moveChains)
                {

                    if (hit.collider.name == "StartArcade")
                    {
                        // Difficulty 2 counts as locked while unlock 24 is below 999, so the tap
                        // sound plays and nothing starts. Otherwise the saved game for the chosen
                        // difficulty is cleared before a new arcade run begins.
                        if (GodController.GAMEUNLOCK.CheckUnlocked(24) < 999 && GodController.difficulty == 2)
                            AudioDirector.current.PlayTap();
                        else
                        {
                            AudioDirector.current.PlayBoom();
                            GodController.InitArcadeMode();
                            GodController.ClearSave(GodController.difficulty);
                            GodController.LoadLevel("ArcadeSelector");
                        }
                    }
                    else if (hit.collider.name == "MyUpgrades")
                    {
                        AudioDirector.current.PlayBoom();
                        GodController.LoadLevel("MyUpgrades");
                    }
                    else if (hit.collider.name == "HighScores")
                    {
                        AudioDirector.current.PlayBoom();
                        GodController.InitArcadeMode();
                        GodController.LoadLevel("HighScores");
                    }
                    else if (hit.collider.name == "2PStart")
                    {
                        AudioDirector.current.PlayBoom();
                        GodController.InitTwoPlayerMode();
                        // A two-player match always starts from level 0.
                        GodController.level = 0;
                        GodController.LoadLevel("2PBreak");
                    }
                    else if (hit.collider.name == "Campaign")
                    {
                        AudioDirector.current.PlayBoom();
                        UnityEngine.SceneManagement.SceneManager.LoadScene("CampaignMenu");
                    }
                    else if (hit.collider.name == "Tutorial")
                    {
                        // Swap pattern used by every panel button: the current panel becomes the
                        // outgoing one, the new prefab is instantiated, and a new chain is
                        // spawned. UpdateTutorialText then overwrites the placeholder in slot 0.
                        AudioDirector.current.PlayClick();
                        Click();
                        mover = mover2;
                        mover2 = Instantiate(tutorialOptions, nextMenuPos, Quaternion.identity) as GameObject;
                        mover2.GetComponent<GenericTextMeshHolder>().WriteProText(0, "Tutorial text here");
                        backMover = backMover2;
                        backMover2 = Instantiate(darkChains, backChainPos, Quaternion.identity) as GameObject;
                        MoveChains(mover, mover2);
                        UpdateTutorialText();
                    }
                    else if (hit.collider.name == "StartTutorial")
                    {
                        // Stores the chosen tutorial level. Level 7 routes to the upgrades scene
                        // instead of the tutorial scene. Both paths set MAINTUT so returning here
                        // reopens the tutorial panel.
                        PlayerPrefs.SetInt("SAVEtutorialLevel", GodController.SAVEtutorialLevel);
                        AudioDirector.current.PlayBoom();
                        if (GodController.SAVEtutorialLevel == 7)
                        {
                            GodController.unlockWHICH = "MAINTUT";
                            GodController.LoadLevel("MyUpgrades");
                        }
                        else
                        {
                            GodController.unlockWHICH = "MAINTUT";
                            GodController.InitTutorialMode();
                            // The level is only overridden when it lies within 1..tutMsg.Length-1.
                            // Any other value leaves whatever InitTutorialMode set.
                            if (GodController.SAVEtutorialLevel > 0 && GodController.SAVEtutorialLevel < tutMsg.Length)
                                GodController.level = GodController.SAVEtutorialLevel;
                            GodController.LoadLevel("Tutorial");
                        }
                    }
                    else if (hit.collider.name == "TutorialsWhichLeft")
                    {
                        // Cycles within 1..11. Pressing left from 1 gives 0, which wraps to 11.
                        GodController.SAVEtutorialLevel--;
                        if (GodController.SAVEtutorialLevel < 1)
                            GodController.SAVEtutorialLevel = tutMsg.Length - 1;
                        UpdateTutorialText();
                        Click();
                    }
                    else if (hit.collider.name == "TutorialsWhichRight")
                    {
                        // Pressing right from 11 gives 12, which wraps to 1.
                        GodController.SAVEtutorialLevel++;
                        if (GodController.SAVEtutorialLevel > (tutMsg.Length - 1))
                            GodController.SAVEtutorialLevel = 1;
                        UpdateTutorialText();
                        Click();
                    }
                    else if (hit.collider.name == "QuitButton")
                    {
                        Click();
                        Application.Quit();
                        // Returning skips the Escape check for this frame.
                        return;
                    }
                    else if (hit.collider.name == "2-Player")
                    {
                        Click();
                        mover = mover2;
                        // Two-player panel. Slot 0 holds the round count, slot 1 the time limit,
                        // and slot 2 is filled by UpdateSkill2PText.
                        mover2 = Instantiate(twoPlayerOptions, nextMenuPos, Quaternion.identity) as GameObject;
                        mover2.GetComponent<GenericTextMeshHolder>().WriteProText(0,
                            "Rounds:\n<color=white>Best of " + GodController.numRounds + "</color>");
                        mover2.GetComponent<GenericTextMeshHolder>().WriteProText(1,
                            "Time Limit:\n<color=white>" + GodController.timeLimitMinutes + ":00</color>");
                        backMover = backMover2;
                        backMover2 = Instantiate(darkChains, backChainPos, Quaternion.identity) as GameObject;
                        MoveChains(mover, mover2);
                        UpdateSkill2PText();
                    }
                    else if (hit.collider.name == "RoundsLeft")
                    {
                        Click();
                        // Steps by 2 so the count stays odd. Pressing left goes 9, 7, 5, 3, 1,
                        // then 1 − 2 = −1 wraps to 9.
                        GodController.numRounds -= 2;
                        if (GodController.numRounds < 0)
                            GodController.numRounds = 9;
                        mover2.GetComponent<GenericTextMeshHolder>().WriteProText(0,
                            "Rounds:\n<color=white>Best of " + GodController.numRounds + "</color>");
                    }
                    else if (hit.collider.name == "RoundsRight")
                    {
                        Click();
                        // Pressing right goes 1, 3, 5, 7, 9, then 11 wraps to 3.
                        GodController.numRounds += 2;
                        if (GodController.numRounds > 9)
                            GodController.numRounds = 3;
                        mover2.GetComponent<GenericTextMeshHolder>().WriteProText(0,
                            "Rounds:\n<color=white>Best of " + GodController.numRounds + "</color>");
                    }
                    else if (hit.collider.name == "TilesLeft")
                    {
                        Click();
                        // Cycles from 2 to 10 minutes: 2 − 1 gives 1, which wraps to 10. The value
                        // is saved at once under SETtimeLimit.
                        GodController.timeLimitMinutes--;
                        if (GodController.timeLimitMinutes < 2)
                            GodController.timeLimitMinutes = 10;
                        PlayerPrefs.SetInt("SETtimeLimit", GodController.timeLimitMinutes);
                        PlayerPrefs.Save();
                        mover2.GetComponent<GenericTextMeshHolder>().WriteProText(1,
                            "Time Limit:\n<color=white>" + GodController.timeLimitMinutes + ":00</color>");
                    }
                    else if (hit.collider.name == "TilesRight")
                    {
                        Click();
                        // 10 + 1 gives 11, which wraps to 2.
                        GodController.timeLimitMinutes++;
                        if (GodController.timeLimitMinutes > 10)
                            GodController.timeLimitMinutes = 2;
                        PlayerPrefs.SetInt("SETtimeLimit", GodController.timeLimitMinutes);
                        PlayerPrefs.Save();
                        mover2.GetComponent<GenericTextMeshHolder>().WriteProText(1,
                            "Time Limit:\n<color=white>" + GodController.timeLimitMinutes + ":00</color>");
                    }
                    else if (hit.collider.name == "Store")
                    {
                        AudioDirector.current.PlayBoom();
                        // Records this scene as the one the storefront should return to.
                        GodController.nextLevel = "StartGame";
                        UnityEngine.SceneManagement.SceneManager.LoadScene("Storefront");
                    }
                    else if (hit.collider.name == "NR")
                    {
                        Click();
                        UnityEngine.SceneManagement.SceneManager.LoadScene("Credits");
                    }
                    else if (hit.collider.name == "Facebook")
                    {
                        Click();
                        UnityEngine.SceneManagement.SceneManager.LoadScene("Share");
                    }
                    else if (hit.collider.name == "GameType")
                    {
                        // Sets the Back target first. While unlock 23 is below 999, the tutorial
                        // runs instead of the game-type panel opening.
                        lastChoice = gameTypeMenu;
                        Click();
                        if (GodController.GAMEUNLOCK.gameUnlocks[23] < 999)
                            RunTutorial();
                        else
                        {
                            mover = mover2;
                            mover2 = Instantiate(gameTypeMenu, nextMenuPos, Quaternion.identity) as GameObject;
                            backMover = backMover2;
                            backMover2 = Instantiate(darkChains, backChainPos, Quaternion.identity) as GameObject;
                            MoveChains(mover, mover2);
                        }
                    }
                    else if (hit.collider.name == "ViewArcade")
                    {
                        Click();
                        mover = mover2;
                        // Difficulty panel. Slot 0 shows the difficulty and slot 1 the save
                        // status, both refreshed before the slide starts.
                        mover2 = Instantiate(arcadeDiff, nextMenuPos, Quaternion.identity) as GameObject;
                        UpdateArcadeDifText();
                        UpdateSaveText();
                        backMover = backMover2;
                        backMover2 = Instantiate(darkChains, backChainPos, Quaternion.identity) as GameObject;
                        MoveChains(mover, mover2);
                    }
                    else if (hit.collider.name == "BackToMain")
                    {
                        Click();
                        mover = mover2;
                        mover2 = Instantiate(mainMenu, nextMenuPos, Quaternion.identity) as GameObject;
                        backMover = backMover2;
                        backMover2 = Instantiate(darkChains, backChainPos, Quaternion.identity) as GameObject;
                        MoveChains(mover, mover2);
                    }
                    else if (hit.collider.name == "BackFromTut")
                    {
                        Click();
                        mover = mover2;
                        // Reopens whichever panel lastChoice holds, defaulting to the main menu.
                        mover2 = Instantiate(lastChoice, nextMenuPos, Quaternion.identity) as GameObject;
                        backMover = backMover2;
                        backMover2 = Instantiate(darkChains, backChainPos, Quaternion.identity) as GameObject;
                        MoveChains(mover, mover2);
                    }
                    else if (hit.collider.name == "Arcade-LessDiff")
                    {
                        Click();
                        // Cycles 0..diffTxt.Length-1 in both directions. Both texts are refreshed
                        // because the save slot depends on difficulty.
                        GodController.difficulty--;
                        if (GodController.difficulty < 0)
                            GodController.difficulty = GodController.diffTxt.Length - 1;
                        UpdateArcadeDifText();
                        UpdateSaveText();
                    }
                    else if (hit.collider.name == "Arcade-MoreDiff")
                    {
                        Click();
                        GodController.difficulty++;
                        if (GodController.difficulty > (GodController.diffTxt.Length - 1))
                            GodController.difficulty = 0;
                        UpdateArcadeDifText();
                        UpdateSaveText();
                    }
                    else if (hit.collider.name == "ArcadeResume" && GodController.SAVElevel[GodController.difficulty] > 0)
                    {
                        Click();
                        GodController.InitArcadeMode();
                        GodController.RestoreGame(GodController.difficulty);
                        GodController.unlockWHICH = "ARCTIME";
                        // Restores the saved run and opens the victory scene with ARCTIME set.
                        GodController.LoadLevel("ArcadeVictory");
                    }
                    else if (hit.collider.name == "Settings")
                    {
                        // Sets the Back target to the options panel.
                        lastChoice = gameOptions;
                        Click();

                        mover = mover2;
                        mover2 = Instantiate(gameOptions, nextMenuPos, Quaternion.identity) as GameObject;
                        // Slider slot 0 shows music volume and slot 1 shows sound volume.
                        mover2.GetComponent<GenericTextMeshHolder>().DisplaySlider(0, GodController.musicVolume);
                        mover2.GetComponent<GenericTextMeshHolder>().DisplaySlider(1, GodController.soundVolume);
                        backMover = backMover2;
                        backMover2 = Instantiate(darkChains, backChainPos, Quaternion.identity) as GameObject;
                        MoveChains(mover, mover2);
                    }
                    else if (hit.collider.name == "Feedback")
                    {
                        Click();
                        // Records this menu as the origin for the feedback scene.
                        GodController.currentStep = "StartMenu";
                        UnityEngine.SceneManagement.SceneManager.LoadScene("Feedback");
                    }
                    else if (hit.collider.name == "SoundLeft")
                    {
                        // Steps by 0.2 and is clamped to 0..1. For example, 0.1 − 0.2 = −0.1
                        // becomes 0. The new volume is saved, shown and applied at once.
                        GodController.soundVolume -= 0.2f;
                        if (GodController.soundVolume < 0f)
                            GodController.soundVolume = 0f;
                        PlayerPrefs.SetFloat("SETsoundVolume", GodController.soundVolume);
                        PlayerPrefs.Save();
                        mover2.GetComponent<GenericTextMeshHolder>().DisplaySlider(1, GodController.soundVolume);
                        AudioDirector.current.SetAudioVolume(GodController.soundVolume);
                        Click();
                    }
                    else if (hit.collider.name == "SoundRight")
                    {
                        // 0.9 + 0.2 = 1.1 is clamped to 1.
                        GodController.soundVolume += 0.2f;
                        if (GodController.soundVolume > 1f)
                            GodController.soundVolume = 1f;
                        PlayerPrefs.SetFloat("SETsoundVolume", GodController.soundVolume);
                        PlayerPrefs.Save();
                        mover2.GetComponent<GenericTextMeshHolder>().DisplaySlider(1, GodController.soundVolume);
                        AudioDirector.current.SetAudioVolume(GodController.soundVolume);
                        Click();
                    }
                    else if (hit.collider.name == "MusicLeft")
                    {
                        // Music volume steps by 0.2 and is clamped to 0..1 before it is saved and
                        // shown.
                        GodController.musicVolume -= 0.2f;
                        AudioDirector.current.SetMusicVolume(GodController.musicVolume);
                        if (GodController.musicVolume < 0f)
                            GodController.musicVolume = 0f;
                        PlayerPrefs.SetFloat("SETmusicVolume", GodController.musicVolume);
                        PlayerPrefs.Save();
                        mover2.GetComponent<GenericTextMeshHolder>().DisplaySlider(0, GodController.musicVolume);
                        Click();
                    }
                    else if (hit.collider.name == "MusicRight")
                    {
                        // Same step and clamp as the left button, in the other direction.
                        GodController.musicVolume += 0.2f;
                        AudioDirector.current.SetMusicVolume(GodController.musicVolume);
                        if (GodController.musicVolume > 1f)
                            GodController.musicVolume = 1f;
                        PlayerPrefs.SetFloat("SETmusicVolume", GodController.musicVolume);
                        PlayerPrefs.Save();
                        mover2.GetComponent<GenericTextMeshHolder>().DisplaySlider(0, GodController.musicVolume);
                        Click();
                    }
                    else if (hit.collider.name == "TutorialsLeft" || hit.collider.name == "TutorialsRight")
                    {
                        // Both arrows simply toggle the setting. Turning it on resets
                        // upgradeTutorialSkip to 0.
                        GodController.showTutorial = !GodController.showTutorial;
                        if (GodController.showTutorial)
                            GodController.upgradeTutorialSkip = 0;
                        GodController.SaveTutorialSetting(GodController.showTutorial);
                        mover2.GetComponent<GenericTextMeshHolder>().WriteProText(0, "Tutorial:\n" + DisplayTutorial(GodController.showTutorial));
                        Click();
                    }
                    else if (hit.collider.name == "SkillsLeft" || hit.collider.name == "SkillsRight")
                    {
                        // While unlock 25 is below 999 the value is forced to 0. Otherwise each
                        // press toggles it between 0 and 1.
                        if (GodController.GAMEUNLOCK.CheckUnlocked(25) < 999 || GodController.skillsAllowed2P == 1)
                            GodController.skillsAllowed2P = 0;
                        else
                            GodController.skillsAllowed2P = 1;
                        PlayerPrefs.SetInt("2PSKILLSALLOWED", GodController.skillsAllowed2P);
                        UpdateSkill2PText();
                        Click();
                    }
                    else if (hit.collider.name == "Button-ShowHints")
                    {
                        // Cancels the pending hint and shows a new one immediately.
                        ActivateShowHints();
                    }
                }
            }
        }

        // Escape quits from this scene at any time.
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();
    }

    /// <summary>
    /// Rich-text label for the tutorial toggle: green ON or red OFF.
    /// </summary>
    string DisplayTutorial(bool val)
    {
        if (val)
            return "<color=green>ON</color>";
        else
            return "<color=red>OFF</color>";
    }

    /// <summary>
    /// Sets both panel references and starts the slide that Update runs. The slide sound plays only
    /// when sound volume is above 0.
    /// </summary>
    void MoveChains(GameObject go, GameObject go2)
    {
        mover = go;
        mover2 = go2;
        moveChains = true;

        if (GodController.soundVolume > 0f)
            AudioDirector.current.PlaySound(audioLibrary[0]);
    }

    /// <summary>
    /// Shared button feedback sound.
    /// </summary>
    void Click()
    {
        AudioDirector.current.PlayClick();
    }

    /// <summary>
    /// Writes one record line to the scroller, advances scrollNum and stamps the time it was shown.
    /// </summary>
    void ShowScore(string val, Color col)
    {
        ScrollWriter(val);
        IncreaseScroll();

        scrollTime = Time.time;
    }

    /// <summary>
    /// Keeps scrollNum in 0..17: 17 + 1 wraps to 0.
    /// </summary>
    void IncreaseScroll()
    {

        scrollNum++;
        if (scrollNum > 17)
            scrollNum = 0;

    }

    /// <summary>
    /// num picks a difficulty band: 0–6 gives index 0, 7–12 gives 1, and 13–19 gives 2, while 20 or
    /// more keeps 0. num % 6 picks the record: 0 high score, 1 fastest level, 2 towers, 3 level
    /// reached, 4 gold, 5 victories. For example, num 8 gives band 1 and 8 % 6 = 2, so it shows
    /// towers destroyed for diffTxt[1]. When the checked record is zero it only advances the
    /// counter.
    /// </summary>
    void GetScroll(int num)
    {
        int ind = 0;
        if (num < 7)
            ind = 0;
        else if (num < 13)
            ind = 1;
        else if (num < 20)
            ind = 2;

        if ((num % 6) == 0)
        {
            if (GodController.AThighestScore[GodController.difficulty] > 0)
            {
                ShowScore(GodController.diffTxt[ind] + " High: " + GodController.AThighestScore[ind], Color.red);
            }
            else
                IncreaseScroll();
        }

        if ((num % 6) == 1)
        {
            if (GodController.ATfastestTime[GodController.difficulty] > 0f && GodController.ATfastestTime[GodController.difficulty] < 9000f)
            {
                // Minutes and two-digit seconds, so 125 seconds shows as 2:05. Times of 9000 or
                // more fail the check above and are not shown.
                string timeFormat = string.Format("{0}:{1:00}", (int)GodController.ATfastestTime[ind] / 60, (int)GodController.ATfastestTime[ind] % 60);
                ShowScore(GodController.diffTxt[ind] + " Fastest Level: " + timeFormat, Color.red);
            }
            else
                IncreaseScroll();
        }

        if ((num % 6) == 2)
        {
            if (GodController.ATtowersDestroyed[GodController.difficulty] > 0)
                ShowScore(GodController.diffTxt[ind] + " Most Towers Destroyed: " + GodController.ATtowersDestroyed[ind], Color.red);
            else
                IncreaseScroll();
        }

        if ((num % 6) == 3)
        {
            if (GodController.ATlevelReached[GodController.difficulty] > 0)
                ShowScore(GodController.diffTxt[ind] + " Highest Level: " + GodController.ATlevelReached[ind], Color.red);
            else
                IncreaseScroll();
        }

        if ((num % 6) == 4)
        {
            if (GodController.ATmostGoldCollected[GodController.difficulty] > 0)
                ShowScore(GodController.diffTxt[ind] + " Most Gold: " + GodController.ATmostGoldCollected[ind], Color.red);
            else
                IncreaseScroll();
        }

        if ((num % 6) == 5)
        {
            if (GodController.ATtotalVictories[GodController.difficulty] > 0)
                ShowScore(GodController.diffTxt[ind] + " Most Total Victories: " + GodController.ATtotalVictories[ind], Color.red);
            else
                IncreaseScroll();
        }


    }

    /// <summary>
    /// Replaces the scroller text completely rather than appending.
    /// </summary>
    void ScrollWriter(string txt)
    {

        scroller.text = txt;
    }

    /// <summary>
    /// Sets the text on tm and on a TextMesh on its parent, colouring only the parent. The parent
    /// must carry a TextMesh component.
    /// </summary>
    void WriteText(TextMesh tm, string txt, Color col)
    {
        tm.text = txt;
        tm.transform.parent.GetComponent<TextMesh>().color = col;
        tm.transform.parent.GetComponent<TextMesh>().text = txt;
    }

    /// <summary>
    /// Rich-text colour name for the current difficulty: 0 green, 1 yellow, 2 red, anything else
    /// green.
    /// </summary>
    string GetDifficultyColor()
    {
        switch (GodController.difficulty)
        {
            case 0:
                return "green";
            case 1:
                return "yellow";
            case 2:
                return "red";
            default:
                return "green";
        }
    }

    /// <summary>
    /// Requires mover2 to be the tutorial panel and SAVEtutorialLevel to index into tutMsg.
    /// </summary>
    void UpdateTutorialText()
    {
        mover2.GetComponent<GenericTextMeshHolder>().WriteProText(0, tutMsg[GodController.SAVEtutorialLevel]);
    }

    /// <summary>
    /// Shows the stored level plus one in the difficulty colour, so a stored 4 reads Resume Level
    /// 5. With no save it shows a grey No Save.
    /// </summary>
    void UpdateSaveText()
    {
        if (GodController.SAVElevel[GodController.difficulty] > 0)
        {
            string colorText = GetDifficultyColor();
            mover2.GetComponent<GenericTextMeshHolder>().WriteProText(1, "<color=" + colorText + ">Resume Level " + (GodController.SAVElevel[GodController.difficulty] + 1));
        }
        else
            mover2.GetComponent<GenericTextMeshHolder>().WriteProText(1, "<color=#999999>No Save</color>");
    }

    /// <summary>
    /// Appends a red LOCKED tag under the same condition that blocks StartArcade: difficulty 2
    /// while unlock 24 is below 999.
    /// </summary>
    void UpdateArcadeDifText()
    {
        string colorText = string.Empty;
        if (GodController.GAMEUNLOCK.CheckUnlocked(24) < 999 && GodController.difficulty == 2)
            colorText = " <color=red>[LOCKED]</color>";
        mover2.GetComponent<GenericTextMeshHolder>().WriteProText(0, "Difficulty:\n<color=" + GetDifficultyColor() + ">" + GodController.diffTxt[GodController.difficulty] + colorText);
    }

    /// <summary>
    /// While unlock 25 is below 999 it forces skillsAllowed2P to 0 and shows the unlock hint.
    /// Otherwise it shows On or Off from offOn.
    /// </summary>
    void UpdateSkill2PText()
    {
        string txt = string.Empty;
        if (GodController.GAMEUNLOCK.CheckUnlocked(25) < 999)
        {
            txt = " <color=#ffcccc>[Defeat Campaign to Unlock]</color>";
            GodController.skillsAllowed2P = 0;
        }
        else
            txt = offOn[GodController.skillsAllowed2P];
        mover2.GetComponent<GenericTextMeshHolder>().WriteProText(2, "3-Skill Columns:\n" + txt);
    }

    /// <summary>
    /// Starts the tutorial at the saved level when that level is within 1..11. Levels 5 and 7
    /// preset tutorialState to 3 and 2, and other levels keep the 0 set in Awake.
    /// </summary>
    void RunTutorial()
    {
        GodController.InitTutorialMode();
        if (GodController.SAVEtutorialLevel > 0 && GodController.SAVEtutorialLevel < tutMsg.Length)
        {
            GodController.level = GodController.SAVEtutorialLevel;
            if (GodController.level == 5)
                GodController.tutorialState = 3;
            else if (GodController.level == 7)
                GodController.tutorialState = 2;
        }
        GodController.LoadLevel("Tutorial");
    }

    /// <summary>
    /// Writes indices 0..36, which must stay within the size set in Awake.
    /// </summary>
    void InitHints()
    {
        hints[0] = "Matching two colored tiles grants a 150% bonus to your spells.";
        hints[1] = "Matching all 3 colored tiles grants a 300% bonus to your spells.";
        hints[2] = "Attack up spell gives your troops extra damage.";
        hints[3] = "Critical up spell increases chance of doing double damage.";
        hints[4] = "Grim Reaper spell destroys first target it hits.";
        hints[5] = "Matching a Grim Reaper spell allows you to target only the enemy.";
        hints[6] = "The Fireball spell is direct damage to an enemy.";
        hints[7] = "The Fireball spell does not need a match.";
        hints[8] = "Matching Fireball spells increases their damage.";
        hints[9] = "Fireball spells can damage enemy towers and other structures.";
        hints[10] = "Grim Reaper spells cannot damage towers.";
        hints[11] = "Destroy all 3 towers to achieve a Total Victory worth more gold!";
        hints[12] = "Armor Up spell reduces damage taken from enemies.";
        hints[13] = "Speed Up spell increases movement and attack speed for a unit.";
        hints[14] = "Healing spell heals hitpoints for a unit over time.";
        hints[15] = "Nullify spell removes effects on units.";
        hints[16] = "Matched nullify spells remove bad buffs on your units and good buffs on enemy units.";
        hints[17] = "Matched nullify buffs may grant slight speed up for friendlies and speed down to enemies.";
        hints[18] = "Crit down debuff reduces chance of double damage.";
        hints[19] = "Poison debuff lowers hitpoints over time.";
        hints[20] = "Armor down debuff allows more damage to be applied to the unit.";
        hints[21] = "Speed down debuff slows the enemy attack and movement speed.";
        hints[22] = "Champion units have a chance of spawning each time a unit leaves the tower.";
        hints[23] = "Gold can be spent on powerups or level ups between levels.";
        hints[24] = "Chests contain powerups that can be used in battle.";
        hints[25] = "Destroy 2 towers to win, or 3 to show off!";
        hints[26] = "Unlock new skills by clicking the Tower Upgrades button!";
        hints[27] = "Amplify Runes will multiply whatever spell you sling in multiple directions.";
        hints[28] = "Poison Runes can be destroyed by launching direct damage spells at it.";
        hints[29] = "Null Runes will eat up a certain amount of your spells before destroyed.";
        hints[30] = "Launching catapults will stop enemy ballistas.";
        hints[31] = "Reaping your own troops can free up space for champions to spawn!";
        hints[32] = "Doom status must be cleared by flinging a non-damage spell over your troops.";
        hints[33] = "Remember, all bonuses stack. So overload those columns with spells and skills!";
        hints[34] = "Beacon runes need to be activated by a spell to work for you.";
        hints[35] = "Upgrade Arcane Tower will give bonuses to gaining resources.";
        hints[36] = "Click on the chest on the main screen for free resources!";
    }

    /// <summary>
    /// Public entry for the hint button. CancelInvoke stops every pending Invoke on this behaviour,
    /// which here means only ShowHints, so the loop restarts without running twice.
    /// </summary>
    public void ActivateShowHints()
    {
        CancelInvoke();
        ShowHints();
    }

    /// <summary>
    /// Picks a uniformly random hint, since the int overload of Random.Range excludes its upper
    /// bound, so the same hint can repeat. It then reschedules itself, keeping the loop alive for
    /// as long as this object exists.
    /// </summary>
    void ShowHints()
    {

        int ind = Random.Range(0, hints.Length);
        string hint = hints[ind];
        ScrollWriter(hint);

        Invoke("ShowHints", hintSpeed);

    }


}
