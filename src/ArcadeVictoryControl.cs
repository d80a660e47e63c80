/*
 * Runs the arcade-mode victory screen and the upgrade shop shown between levels, reading and
 * writing run state held in GodController's static fields. Start either plays a timed chain of
 * Invoke calls (VictorySequence1, 1A, 1B, 2, an optional 2B, then 3 or EndGameVictory) that adds
 * score, gold and records, or, when the "ARCTIME" marker is set, skips straight to UpgradeScreen.
 * UpgradeScreen sets phase to 1, which lets Update handle shop taps. Each purchase spends arcGold,
 * recomputes prices through SetCosts and redraws labels through UpdateTextWriters. FixedUpdate
 * animates the shown coin and score counters toward their stored values, and SaveGame writes the
 * run to per-difficulty PlayerPrefs keys before a scene change.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;

public class ArcadeVictoryControl : MonoBehaviour {
    //Visibles from inspector
    public Animator backgroundAnim;
    public TMPro.TextMeshPro coinWriter;
    public TMPro.TextMeshPro scoreWriter;
    public TMPro.TextMeshPro soldierWriter;
    public TMPro.TextMeshPro buffWriter;
    public TMPro.TextMeshPro soldierCostShadowWriter;
    public TMPro.TextMeshPro buffCostShadowWriter;
    public TMPro.TextMeshPro boostCostShadowWriter;
    public TMPro.TextMeshPro boostDescriptionShadowWriter;
    public TMPro.TextMeshPro levelTimeWriter;
    public TMPro.TextMeshPro nextLevelButtonText;
    public TMPro.TextMeshPro trapWriter;
    public TMPro.TextMeshPro skillsWriter;
    public GameObject skillsPopup;
    public GameObject trapLocked;
    public GameObject skillLocked;
    public SpriteRenderer trapBoxRenderer;
    public SpriteRenderer skillBoxRenderer;
    public Color lockedColor;
    public GameObject pauseButton;
    /// <summary>
    /// Time of the last description write; FixedUpdate blanks the description text once more than
    /// 15 seconds have passed since this moment.
    /// </summary>
    float descriptionTime;
    public GameObject shopInfo; // for purchases details
    public GameObject storeHolder;
    public GameObject[] powerUPs;
    public GameObject[] vicText; //row ones first, row two, row three
    public GameObject pauseMenu;
    GameObject pauseInstance; //for preventing double unpause
    /// <summary>
    /// True while a popup made by PopUpWindow is open; it blocks shop taps in Update, stops a
    /// second popup opening, and is required for BackButton and StartTutorial to act.
    /// </summary>
    bool inHelpMenu = false;
    public Sprite[] powerUpSprites;
    NRinput NRi;
    /// <summary>
    /// Coin amount currently displayed; FixedUpdate steps it toward GodController.arcGold each
    /// physics tick, so spending or awarding gold animates instead of jumping.
    /// </summary>
    int currentCoin;
    /// <summary>
    /// 0 while the victory sequence plays and 1 once UpgradeScreen has opened the shop; Update
    /// handles purchase buttons only in phase 1.
    /// </summary>
    private int phase = 0;
    /// <summary>
    /// Row banners created by VictorySequence2 and VictorySequence2B; ClearAll destroys both when
    /// they exist.
    /// </summary>
    GameObject row1Ref;
    GameObject row2Ref;
    public TMPro.TextMeshPro[] rowText;
    /// <summary>
    /// Gold queued by a victory step and paid out by SetRowOne or SetRowTwo through IncrementGold,
    /// which zeroes it so each queued amount is paid once.
    /// </summary>
    int incrementGold;
    public AudioClip coinSound;
    public AudioClip buttonSound;
    public AudioClip boomSound;
    public AudioClip levelupSound;
    public AudioClip levelup3Boom;
    public AudioClip cashSound;
    /// <summary>
    /// Set while the coin counter is moving; FixedUpdate clears it on the first tick after the
    /// counter catches up with arcGold.
    /// </summary>
    bool isCoinPlaying = false;
    public GameObject popupWindow;
    public SpriteRenderer backgroundFader;
    /// <summary>
    /// Target alpha for backgroundFader; Update starts FadeTo whenever the fader is below this
    /// value, so raising it darkens the background and lowering it has no effect.
    /// </summary>
    float fadeValue = 0f;
    public GameObject buttonObjects;
    public GameObject confetti;
    public UnlockAwardControl unlockAwardControl;
    public GameObject feedbackbutton;
    public GameObject contractsHolder;
    /// <summary>
    /// Score shown on screen, stepped toward arcScore in FixedUpdate; it starts from the score
    /// carried into this scene, so only points added here animate.
    /// </summary>
    int currentScore = 0;
    /// <summary>
    /// Gains difficulty + 1 when VictorySequence1B sets a new fastest level time; passed to the
    /// chronoseal award in VictorySequence2B and to InsertExtraChrono in VictorySequence3.
    /// </summary>
    int extraChrono;


    /// <summary>
    /// Starting prices only. SetCosts replaces the soldier, buff and boost prices from the upgrade
    /// levels when the shop opens, and Awake discounts the trap and skill prices.
    /// </summary>
    int soldierCost = 40; //40
    int buffCost = 28; //28
    int boostCost = 10; //10
    int trapCost = 75; //75
    int skillCost = 125; //125

    /// <summary>
    /// Single shared label slot filled by a victory step and consumed by SetRowOne or SetRowTwo one
    /// second later; the steps are spaced so one label is consumed before the next is written.
    /// </summary>
    string tempRowText = string.Empty;

    void Awake() {
        // The unlock discount is applied once here, before any label or purchase reads the trap
        // and skill prices.
        trapCost = ProcessUnlockDiscount(trapCost);
        skillCost = ProcessUnlockDiscount(skillCost);
        trapLocked.SetActive(false);
        skillLocked.SetActive(false);
        // The level and gold reached are stored for this difficulty, both in GodController's
        // arrays and in PlayerPrefs, as soon as the screen loads.
        GodController.SAVElevel[GodController.difficulty] = GodController.level;
        PlayerPrefs.SetInt("SAVElevel" + GodController.difficulty.ToString(), GodController.level);
        GodController.SAVEgold[GodController.difficulty] = GodController.arcGold;
        PlayerPrefs.SetInt("SAVEgold" + GodController.difficulty.ToString(), GodController.arcGold);
        // The animator receives arcVictory, the same value VictorySequence2 uses to choose between
        // the basic, double and triple rows.
        backgroundAnim.SetInteger("Victory", GodController.arcVictory);
        feedbackbutton.SetActive(false);
    }

    void Start () {
        // Score counter starts at the carried-in score so that only bonuses added by the victory
        // steps count up on screen.
        GodController.GAMEUNLOCK.ClearUsedContracts();
        currentScore = GodController.arcScore;
        buttonObjects.SetActive(false);
        NRi = new NRinput();
        storeHolder.SetActive(false);
        ClearAll();
        phase = 0;
        // The coin counter starts equal to arcGold, so FixedUpdate is idle until gold changes on
        // this screen.
        currentCoin = GodController.arcGold;
        UpdateCoinWriter();
        // Positions the pause button from screen fractions; on a 1920x1080 screen x is 160 and y
        // is 1080 - 43.2 = 1036.8.
        GodController.PositionLeftButton(pauseButton, Screen.width / 12f, Screen.height - Screen.height / 25f, -1f);
        unlockAwardControl.SetWaitTime(3.0f);
        AudioDirector.current.PlaySound(levelupSound);
        // "ARCTIME" is set before leaving this screen for the Storefront or a tutorial; when it is
        // found on load, the victory steps and their awards are skipped and the shop opens
        // directly, and clearing it makes this happen once.
        if (GodController.unlockWHICH == "ARCTIME") {
            GodController.unlockWHICH = string.Empty;
            // Sets the fader target the victory sequence would have set; UpgradeScreen then raises
            // it to 0.69.
            fadeValue = 0.443f;
            UpgradeScreen();
        } else {
            Invoke("VictorySequence1", 1.0f);
        }
    }

    void FixedUpdate() {
        // Counts up by 2 while the gap is over 5, then by 1; a gain of 9 takes two steps of 2 (gap
        // 5) and five steps of 1, seven ticks in all. Counting down is always 1 per tick.
        if (GodController.arcGold > currentCoin) {//count up
            PlayCoinSound(true);
            if (GodController.arcGold - currentCoin > 5) {
                currentCoin += 2;
            } else {
                currentCoin++;
            }
            UpdateCoinWriter();
        } else if (GodController.arcGold < currentCoin) {//count down
            PlayCoinSound(true);
            currentCoin--;
            UpdateCoinWriter();
        } else if (isCoinPlaying) {
            isCoinPlaying = false;
            PlayCoinSound(false);
        }
        // Adds the largest step whose threshold the gap exceeds. A gap of 3200 takes +2500, +500,
        // +100, then nine steps of +10 from 100 down to 10, then ten steps of +1: 22 ticks.
        if (GodController.arcScore > currentScore) {
            int diff = GodController.arcScore - currentScore;
            if (diff > 2500) {
                currentScore += 2500;
            } else if (diff > 1000) {
                currentScore += 1000;
            } else if (diff > 500) {
                currentScore += 500;
            } else if (diff > 100) {
                currentScore += 100;
            } else if (diff > 10) {
                currentScore += 10;
            } else {
                currentScore++; //add till we ge there
            }

        }
        // Written on every tick, even when the score has not changed.
        scoreWriter.text = "Score: " + currentScore.ToString();
        // Blanks the description 15 seconds after the last write; because WriteDescription
        // restarts the timer, the blank is written again every 15 seconds afterwards.
        if (Time.time - descriptionTime > 15f) {
            WriteDescription(string.Empty, Color.cyan);
        }
    }

    /// <summary>
    /// Only records that coin audio is active; a false argument leaves the flag unchanged, and the
    /// caller clears it itself.
    /// </summary>
    void PlayCoinSound(bool val) {
        if (val) {
            isCoinPlaying = true;
        }
    }

    void UpdateCoinWriter() {
        coinWriter.text = currentCoin.ToString();
    }

    /// <summary>
    /// Colours the soldier level red when the next upgrade is unaffordable and green otherwise,
    /// comparing the price with arcGold rather than the animated counter.
    /// </summary>
    void UpdateSoldierWriter(string txt) {
        if (soldierCost > GodController.arcGold) {
            soldierWriter.text = "<color=red>" + txt + "</color>";
        } else {
            soldierWriter.text = "<color=green>" + txt + "</color>";
        }
    }

    /// <summary>
    /// Same red or green rule as the soldier label, using the spell upgrade price.
    /// </summary>
    void UpdateBuffWriter(string txt) {
        if (buffCost > GodController.arcGold) {
            buffWriter.text = "<color=red>" + txt + "</color>";
        } else {
            buffWriter.text = "<color=green>" + txt + "</color>";
        }
    }

    /// <summary>
    /// Redraws every shop label from the current gold, slots and unlock flags; it must run after
    /// any change to arcGold, upgrade levels, power-up slots or unlock state, or the labels go
    /// stale.
    /// </summary>
    void UpdateTextWriters() {
        UpdateSoldierWriter(GodController.soldierLevel.ToString());
        UpdateBuffWriter(GodController.buffLevel.ToString());
        if (soldierCost > GodController.arcGold) {
            WriteSoldierCost(soldierCost.ToString() + " Gold (Cannot afford)", "red");
        } else {
            WriteSoldierCost(soldierCost.ToString() + " Gold", "yellow");
        }
        if (buffCost > GodController.arcGold) {
            WriteBuffCost(buffCost.ToString() + " Gold (Cannot afford)", "red");
        } else {
            WriteBuffCost(buffCost.ToString() + " Gold", "yellow");
        }
        // A full set of slots takes precedence over the price, so with four filled slots the label
        // reports no slots left even when gold would be enough.
        if (FreeBoostSlot() == -1) {
            WriteBoostCost(boostCost.ToString() + " Gold\n(No slots left)", "red");
        } else if (boostCost > GodController.arcGold) {
            WriteBoostCost(boostCost.ToString() + " Gold\n(Cannot afford)", "red");
        } else {
            WriteBoostCost(boostCost.ToString() + " Gold", "yellow");
        }
        // Three trap states in order: locked while freeTrapsNum is below 1, bought when
        // arcadeTrapUnlock is 999, otherwise the price in red or yellow by affordability.
        if (GodController.freeTrapsNum < 1) {//Must be unlocked in a tower first! BLOCKING
            trapLocked.SetActive(true);
            trapBoxRenderer.color = lockedColor;
            trapWriter.text = "<color=#FF8300>[TRAPS LOCKED]\nUNLOCK IN TOWER UPGRADES</color>";
        } else if (GodController.arcadeTrapUnlock == 999) {//already bought
            trapBoxRenderer.color = Color.white;
            trapWriter.text = "<color=green>[TRAPS UNLOCKED]</color>";
        } else if (trapCost > GodController.arcGold) {
            trapBoxRenderer.color = Color.white;
            WriteTrapCost(trapCost.ToString() + " Gold\n(Cannot afford)", "red");
        } else {
            trapBoxRenderer.color = Color.white;
            WriteTrapCost(trapCost.ToString() + " Gold", "yellow");
        }
        // Skills stay locked until CheckUnlocked(25) returns 999. Once bought, the box offers a
        // change of skills costing gold equal to the level number, for example 12 gold on level
        // 12.
        if (GodController.GAMEUNLOCK.CheckUnlocked(25) < 999) {
            skillBoxRenderer.color = lockedColor;
            skillLocked.SetActive(true);
            skillsWriter.text = "<color=#FF8300>[SKILLS LOCKED]\nDEFEAT FIRST CAMPAIGN</color>";
        } else if (GodController.arcadeSkillUnlock == 999) { //already bought
            if (GodController.arcGold >= GodController.level) {
                skillBoxRenderer.color = Color.white;
                skillsWriter.text = "<color=green>[SKILLS UNLOCKED]</color>\n<color=yellow>Change: " + GodController.level + " Gold</color>";
            } else {
                skillsWriter.text = "<color=red>[SKILLS UNLOCKED]\nChange: " + GodController.level + " Gold (Cannot afford)</color>";
                skillBoxRenderer.color = Color.white;
            }
        } else if (skillCost > GodController.arcGold) {
            skillsWriter.text = "Unlock Skills\n<color=red>" + skillCost.ToString() + " Gold (Cannot afford)</color>";
        } else {
            skillsWriter.text = "Unlock Skills\n<color=yellow>" + skillCost.ToString() + " Gold</color>";
        }
    }

    void WriteBuffCost(string txt, string col) {
        // Each Write*Cost helper puts the price text inside a rich-text colour tag named by col,
        // under a fixed heading for that shop item.
        buffCostShadowWriter.text = "Upgrade Spells\n<color=" + col + ">" + txt + "</color>";
    }

    void WriteBoostCost(string txt, string col) {
        boostCostShadowWriter.text = "Buy Powerup\n<color=" + col + ">" + txt + "</color>";
    }

    void WriteSoldierCost(string txt, string col) {
        soldierCostShadowWriter.text = "Upgrade Towers.\nChamps and Droprates\n<color=" + col + ">" + txt + "</color>";
    }

    void WriteTrapCost(string txt, string col) {
        trapWriter.text = "Unlock Traps\n<color=" + col + ">" + txt + "</color>";
    }

    void WriteLevelTime(string txt, string col) {
        levelTimeWriter.text = "<color=" + col + ">" + txt + "</color>";
    }

    void WriteText(TextMesh tm, string txt, Color color) {
        // Sets both colour and text on the TextMesh of tm's parent, and the same text on tm; the
        // parent must carry a TextMesh component.
        tm.transform.parent.GetComponent<TextMesh>().color = color;
        tm.transform.parent.GetComponent<TextMesh>().text = txt;
        tm.text = txt;
    }

    void Update()
    {
        // A touch casts a ray from the main camera through the touch point, and only the first
        // collider hit is handled.
        if (NRi.NRGetTouchDown())
        {
            Ray ray = Camera.main.ScreenPointToRay(NRi.GetTouchLocation());
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit) == true)
            {
                // Shop buttons respond only after UpgradeScreen has run and while no popup is
                // open.
                if (phase == 1 && inHelpMenu == false)
                {
                    if (hit.collider.tag == "PauseMenu")
                    {
                        // Pause menu buttons are forwarded by collider name to the PauseMenu
                        // component on pauseInstance, and only when one exists.
                        if (pauseInstance) { pauseInstance.GetComponent<PauseMenu>().HandleButton(hit.collider.name); }
                    }
                    else if (hit.collider.tag == "Button_Restart")
                    {
                        if (hit.collider.name == "PlayAgain")
                        {
                            // Hides the shop before leaving. The save passes doredirect true with
                            // neither feedback nor goback, so SaveGame only resets timeScale to 1
                            // and does not change scene.
                            storeHolder.SetActive(false);
                            shopInfo.SetActive(false);
                            ClearAll();
                            SaveGame(false, false, false,true); //don't go back; save game state
                            WriteDescription("Loading Next Level...", Color.yellow);// column 1
                            GodController.NextLevel();
                            // Both routes set nextLevel to "ArcadeGo"; a player with ISREGISTERED
                            // below 1000 goes through the "AdBreak" scene, others go through
                            // "Loading".
                            if (GodController.ISREGISTERED < 1000) { GodController.nextLevel = "ArcadeGo"; SceneManager.LoadScene("AdBreak"); } else { GodController.nextLevel = "ArcadeGo"; SceneManager.LoadScene("Loading"); }
                            AudioDirector.current.PlayBoom();
                        }

                    }
                    else if (hit.collider.tag == "ArcadeButton")
                    {
                        if (hit.collider.name == "BuySoldiers")
                        {
                            // Gold is deducted and the level raised before SetCosts, so the next
                            // price reflects the new level; labels are redrawn and the sound plays
                            // even when the purchase was unaffordable.
                            if (GodController.arcGold >= soldierCost)
                            {
                                GodController.arcGold -= soldierCost;
                                GodController.soldierLevel++;
                                SetCosts();
                            }
                            UpdateTextWriters();
                            AudioDirector.current.PlayBoom();
                        }
                        else if (hit.collider.name == "BuyBuff")
                        {
                            if (GodController.arcGold >= buffCost)
                            {
                                GodController.arcGold -= buffCost;
                                GodController.buffLevel++;
                                SetCosts();
                            }
                            UpdateTextWriters();
                            AudioDirector.current.PlayBoom();
                        }
                        else if (hit.collider.name == "Button-POWERUP")
                        {
                            // FreeBoostSlot returns 1 to 4 or -1, so slotnum > 0 means a free
                            // slot. The slot is filled before gold is deducted and prices
                            // recomputed.
                            int slotnum = FreeBoostSlot();
                            if (GodController.arcGold >= boostCost && slotnum > 0)
                            {
                                BuyPowerUp(slotnum);
                                GodController.arcGold -= boostCost;
                                SetCosts();
                                UpdateTextWriters();
                                AudioDirector.current.PlayCash();
                            } else if (slotnum == -1)
                            {
                                UpdateTextWriters();
                            }
                        }
                        else if (hit.collider.name == "Button-TRAP")
                        {
                            // One-time unlock: it requires arcadeTrapUnlock still at -1, enough
                            // gold, and traps unlocked in tower upgrades. It then sets 999, clears
                            // NOTRAPS and opens the 999 popup.
                            if (GodController.arcadeTrapUnlock == -1 && GodController.arcGold >= trapCost && GodController.freeTrapsNum > 0)
                            {
                                GodController.arcGold -= trapCost;
                                GodController.arcadeTrapUnlock = 999;
                                GodController.NOTRAPS = false;
                                UpdateTextWriters();
                                PopUpWindow(999); //Trap unlock?
                                AudioDirector.current.PlayCash();
                            }
                        }
                        else if (hit.collider.name == "Button-CONTRACT")
                        {
                            AudioDirector.current.PlayBoom();
                            contractsHolder.SetActive(true);
                        } else if (hit.collider.name == "Button-Store")
                        {
                            AudioDirector.current.PlayBoom();
                            GodController.nextLevel = "ArcadeVictory";
                            GodController.unlockWHICH = "ARCTIME";
                            SceneManager.LoadScene("Storefront");
                        } else if (hit.collider.name == "Button-SKILLS")
                        {
                            // The return ends the whole Update for this frame, so the remaining
                            // checks and the fade check are skipped on this tap.
                            if(GodController.GAMEUNLOCK.CheckUnlocked(25) < 999) { Debug.Log("NO UNLOCK"); return; } //not unlocked
                            // The first purchase costs skillCost and sets arcadeSkillUnlock to
                            // 999; later taps cost gold equal to the level number. Both spawn
                            // skillsPopup at the same position.
                            if (GodController.arcadeSkillUnlock == -1 && GodController.arcGold >= skillCost)
                            {
                                AudioDirector.current.PlayBoom();

                                GodController.arcGold -= skillCost;
                                GodController.arcadeSkillUnlock = 999;
                                Instantiate(skillsPopup, new Vector3(0, 4.25f, -8f), Quaternion.identity);
                                UpdateTextWriters();
                                AudioDirector.current.PlayCash();
                            } else if (GodController.arcadeSkillUnlock == 999 && GodController.arcGold >= GodController.level)//change these out
                            {
                                GodController.arcGold -= GodController.level;
                                Instantiate(skillsPopup, new Vector3(0, 4.25f, -8f), Quaternion.identity);
                                AudioDirector.current.PlayCash();
                            } else
                            {
                                Debug.Log("NOPE: " + GodController.arcadeSkillUnlock);
                            }
                        }
                    } else if (hit.collider.tag == "PowerUP")
                    {
                        // Each HUD icon shows its power-up description only when its slot is
                        // filled, meaning initTime is non-zero; the click plays for any tap on a
                        // PowerUP collider.
                        if (hit.collider.name == "PowerUpHUD1")
                        {
                            if (GodController.powerUP1bns.initTime != 0f)
                            {
                                WriteDescription(GodController.powerUP1bns.description, Color.cyan);// column 1
                                descriptionTime = Time.time;
                            }
                        } else if (hit.collider.name == "PowerUpHUD2")
                        {
                            if (GodController.powerUP2bns.initTime != 0f)
                            {
                                WriteDescription(GodController.powerUP2bns.description, Color.cyan);// column 1
                                descriptionTime = Time.time;
                            }
                        } else if (hit.collider.name == "PowerUpHUD3")
                        {
                            if (GodController.powerUP3bns.initTime != 0f)
                            {
                                WriteDescription(GodController.powerUP3bns.description, Color.cyan);// column 1
                                descriptionTime = Time.time;
                            }
                        } else if (hit.collider.name == "PowerUpHUD4")
                        {
                            if (GodController.powerUP4bns.initTime != 0f)
                            {
                                WriteDescription(GodController.powerUP4bns.description, Color.cyan);// column 1
                                descriptionTime = Time.time;
                            }
                        }
                        AudioDirector.current.PlayClick();
                    }

                }


                // This block is not gated by phase or inHelpMenu, and any Button_Restart hit,
                // PlayAgain included, ends with the click sound.
                if (hit.collider.tag == "Button_Restart")
                {
                    if (hit.collider.name == "Settings-Button")
                    {
                        // Freezes game time until ResumeGame or the exit button sets it back to 1;
                        // the pause menu is kept in pauseInstance.
                        Time.timeScale = 0;
                        pauseInstance = (GameObject)Instantiate(pauseMenu, new Vector3(0, 0, -8f), Quaternion.identity);
                    } else if (hit.collider.name == "BUTTONSsave")
                    {
                        // Saves with goback set, so the scene changes to the main menu after the
                        // save.
                        SaveGame(false, true, false, true);
                    } else if (hit.collider.name == "Feedback")
                    {
                        // Stores a context string with difficulty, level and army count in
                        // currentStep before the save switches to the Feedback scene.
                        GodController.currentStep = "ARCADE Mode Dif: " + GodController.difficulty.ToString() + ", Level: " + GodController.level.ToString() + ", Army: " + GodController.botTowerCenterArmy.ToString();
                        SaveGame(false, false, true, true); //do feedback
                    } else if (hit.collider.name == "HelpBuff")
                    {
                        // Help buttons pass codes 1 to 6 to PopUpWindow; the inHelpMenu check
                        // inside it stops a second popup.
                        PopUpWindow(2);//Buff
                    } else if (hit.collider.name == "HelpSoldiers")
                    {
                        PopUpWindow(1);//Soldiers
                    } else if (hit.collider.name == "HelpPowerup")
                    {
                        PopUpWindow(3);//Powerup
                    } else if (hit.collider.name == "HelpTrap")
                    {
                        PopUpWindow(4);//BuyTrap
                    } else if (hit.collider.name == "HelpSkills")
                    {
                        PopUpWindow(5);//BuySkills
                    } else if (hit.collider.name == "HelpContract")
                    {
                        PopUpWindow(6);
                    }
                    AudioDirector.current.PlayClick();
                }
                //other stuff
                if (hit.collider.name == "BUTTONSresume")
                {
                    ResumeGame();
                } else if (hit.collider.name == "BUTTONSexit")
                {
                    Time.timeScale = 1;
                    GodController.LoadLevel("GameOver");
                } else if (hit.collider.name == "BackButton" && inHelpMenu)
                {
                    inHelpMenu = false;
                    Destroy(pauseInstance);
                } else if (hit.collider.name == "StartTutorial" && inHelpMenu)
                {
                    inHelpMenu = false;
                    int tutToLaunch = pauseInstance.GetComponent<PopupWindowController>().GetTut();
                    // Only codes 8 and 10 launch a tutorial: the run is saved without a scene
                    // change, the level is set to the tutorial number, and "ARCTIME" is set so a
                    // later load of this scene opens the shop directly. Other codes just close the
                    // popup.
                    if (tutToLaunch == 8 || tutToLaunch==10)//trap or skill tutorial  jump
                    {
                        SaveGame(false, false, false,false); //NOREDIRECT
                        GodController.InitTutorialMode();
                        GodController.level = tutToLaunch;
                        GodController.unlockWHICH = "ARCTIME";
                        GodController.LoadLevel("Tutorial");
                    }
                    Debug.Log("TUT=" + tutToLaunch);
                    Destroy(pauseInstance);
                }
            }
        }

        // The fade only raises alpha. It starts on any frame where the fader is below target, and
        // each coroutine starts from the alpha at that moment.
        if (fadeValue > backgroundFader.color.a)
        {
            StartCoroutine(FadeTo(fadeValue, 0.30f));
        }

    }

    /// <summary>
    /// Builds title, colour, text and an optional tutorial number for a code, spawns popupWindow
    /// and keeps it in pauseInstance. An unknown code opens a popup with empty text in yellow; code
    /// 6 passes tutorial 11 with tut false.
    /// </summary>
    void PopUpWindow(int which)
    {
        if (inHelpMenu) { return; } //prevent double pop
        string title = string.Empty;
        string text = string.Empty;
        bool tut = false;
        int tutNum = 0;
        Color col = Color.yellow;
        if (which == 1)//Soldiers
        {
            title = "Upgrade Towers, Champs and Droprates";
            text = "Adding ranks here will increase your tower HP, champion unit spawn rates, drop rates for chests and coin amounts.";
            col = Color.yellow;
        } else if (which == 2)//Buff
        {
            title = "Upgrade Spells";
            text = "Adding ranks here will upgrade your spell power, increasing the affect of both direct damage and soldier enchantments.";
            col = Color.green;
        } else if (which == 3)//Powerup
        {
            title = "Buy Powerups";
            text = "Use your gold to purchase a random powerup for use during battle. You can purchase until all 4 powerup slots are filled.";
            col = Color.cyan;
        } else if (which == 4)//BuyTrap
        {
            title = "Unlock Traps";
            text = "This is a one time purchase that will unlock the use of traps for the remaining levels. To learn how to use traps, tap the tutorial below:";
            col = Color.cyan;
            tut = true;
            tutNum = 8;//trap tut
        } else if (which == 5)//BuySkills
        {
            title = "Unlock Skills";
            text = "This is a one time purchase that will unlock the use of a 3-skill column for the remaining levels. To learn how to use your skill column, tap the tutorial below:";
            col = Color.cyan;
            tut = true;
            tutNum = 10;//skill tut
        } else if (which == 6)//Contracts
        {
            title = "Use Contracts";
            text = "Contracts are one time use items that add a positive outcome to the next battle. They are rare drops in free chests and purchased in the Store.";
            col = Color.cyan;
            tut = false;
            tutNum = 11;
        } else if (which==999)//TRAP Unlock Automatic Surprise
        {
            title = "TRAPS UNLOCKED!";
            text = "Traps will now spawn during your matches! Use them to your advantage! If you would like to learn how traps work, tap the tutorial below:";
            col = Color.cyan;
            tut = true;
            tutNum = 8;//trap tut
        }

        // pauseInstance is shared with the pause menu, so opening a popup replaces that reference.
        pauseInstance = (GameObject)Instantiate(popupWindow, new Vector3(0, 3.59f, -1f), Quaternion.identity);
        pauseInstance.GetComponent<PopupWindowController>().WritePopup(title, col, text, tut, tutNum);
        inHelpMenu = true;
    }

    /// <summary>
    /// First victory step: shows the top banner, sets the fader target and schedules
    /// VictorySequence1A 1.5 seconds later.
    /// </summary>
    void VictorySequence1()
    {
        vicText[0].GetComponent<SpriteRenderer>().enabled = true;
        vicText[0].GetComponent<Animator>().enabled = true;
        Invoke("VictorySequence1A", 1.5f);
        fadeValue = 0.443f;
    }

    /// <summary>
    /// Adds the level score: level 12 on difficulty 1 gives 1000 * 12 * 2 = 24000. Level 40
    /// replaces this with 100000 * (difficulty + 1), which is 300000 on difficulty 2.
    /// </summary>
    void VictorySequence1A()
    {
        unlockAwardControl.InsertWinwood();
        if (GodController.level == 40)
        {
            WriteDescription("ARCADE MODE COMPLETE!", Color.yellow);
            GodController.arcScore += 100000 * (GodController.difficulty + 1);
            // Difficulties 0, 1 and 2 each get their completion medal; any other value gets none.
            switch (GodController.difficulty) {
                case 0:
                    MedalSystem.current.ProcessArcadeEasy(true);
                    break;
                case 1:
                    MedalSystem.current.ProcessArcadeNormal(true);
                    break;
                case 2:
                    MedalSystem.current.ProcessArcadeHard(true);
                    break;
            }
        }
        else
        {
            MedalSystem.current.ProcessWinRound(true);
            WriteDescription("Level " + GodController.level.ToString() + " Complete", Color.yellow);
            GodController.arcScore += 1000 * GodController.level * (GodController.difficulty + 1);
        }
        Invoke("VictorySequence1B", 1.0f);
        AudioDirector.current.PlaySoundUnlimited(boomSound);
    }

    void VictorySequence1B()
    {
        float foundFastest = 0f;
        // levelTime 125.7 truncates to 125, giving 125 / 60 = 2 and 125 % 60 = 5, shown as "Level
        // Time: 2:05".
        string timeTxt = string.Format("Level Time: {0}:{1:00}", (int)GodController.levelTime / 60, (int)GodController.levelTime % 60);
        // A record needs a positive time below the all-time fastest for this difficulty. It is
        // saved at once, flagged through setFastestTime, and adds difficulty + 1 to extraChrono.
        if (GodController.levelTime < GodController.ATfastestTime[GodController.difficulty] && GodController.levelTime > 0)
        {
            foundFastest++;
            GodController.ATfastestTime[GodController.difficulty] = GodController.levelTime;
            GodController.setFastestTime = true;
            extraChrono += GodController.difficulty + 1;
            PlayerPrefs.SetFloat("ATfastestTime" + GodController.difficulty.ToString(), GodController.ATfastestTime[GodController.difficulty]);
            PlayerPrefs.Save();
            WriteLevelTime(timeTxt + " (New Record!)", "yellow");
            GodController.thisFastestLevel = GodController.levelTime;
            PlayerPrefs.SetFloat("SAVEfastest" + GodController.difficulty.ToString(), GodController.thisFastestLevel);
            AudioDirector.current.PlaySoundUnlimited(levelupSound);
        } else {
            WriteLevelTime(timeTxt, "white");
            // Without an all-time record, only thisFastestLevel is lowered and saved when this
            // level beat it.
            if(GodController.levelTime < GodController.thisFastestLevel)
            {
                GodController.thisFastestLevel = GodController.levelTime;
                PlayerPrefs.SetFloat("SAVEfastest" + GodController.difficulty.ToString(), GodController.thisFastestLevel);
            }
            AudioDirector.current.PlaySoundUnlimited(boomSound);
        }
        descriptionTime = Time.time;
        Invoke("VictorySequence2", 1.0f);
    }

    /// <summary>
    /// Picks row one by arcVictory. A value of 2 gives the triple bonus of 2000 * level *
    /// (difficulty + 1) plus 40 gold and a victory count, 1 gives 15 gold, and any other value
    /// gives 5 gold. SetRowOne pays the gold one second later.
    /// </summary>
    void VictorySequence2() {
        unlockAwardControl.UnlockAwardsClear();
        if (GodController.arcVictory == 2)
        {
            MedalSystem.current.ProcessTripleKill(true);
            MedalSystem.current.AnalyticsLogEvent("Arcade " + GodController.difficulty.ToString(), "Complete Level Triple Kill", "Level " + GodController.level.ToString(), 1);
            GodController.arcScore += 2000 * GodController.level * (GodController.difficulty + 1);
            row1Ref = (GameObject)Instantiate(vicText[3], new Vector3(0.00594f, 4.448f, -0.1845f), Quaternion.identity);
            GameObject goo = (GameObject)Instantiate(vicText[5], new Vector3(-2.09f, 4.93f, -0.78f), Quaternion.identity);
            // Parented to row1Ref so that ClearAll's destruction of row1Ref also removes it.
            goo.transform.parent = row1Ref.transform;
            unlockAwardControl.InsertTrimetal();
            incrementGold = 40;
            tempRowText = "+40 Gold";
            Invoke("SetRowOne", 1.0f);
            GodController.thisTotalVictories++;
            PlayerPrefs.SetInt("SAVEtotalVictories" + GodController.difficulty.ToString(), GodController.thisTotalVictories);
            AudioDirector.current.PlaySoundUnlimited(levelup3Boom);
        } else if (GodController.arcVictory == 1)
        {
            MedalSystem.current.AnalyticsLogEvent("Arcade " + GodController.difficulty.ToString(), "Complete Level Double Kill", "Level " + GodController.level.ToString(), 1);
            row1Ref = (GameObject)Instantiate(vicText[2], new Vector3(0.00594f, 4.448f, -0.1845f), Quaternion.identity);
            incrementGold = 15;
            tempRowText = "+15 Gold";
            Invoke("SetRowOne", 1.0f);
            AudioDirector.current.PlaySoundUnlimited(boomSound);
        } else
        {
            MedalSystem.current.AnalyticsLogEvent("Arcade " + GodController.difficulty.ToString(), "Complete Level Basic Kill", "Level " + GodController.level.ToString(), 1);
            row1Ref = (GameObject)Instantiate(vicText[1], new Vector3(0.00594f, 4.448f, -0.1845f), Quaternion.identity);
            incrementGold = 5;
            tempRowText = "+5 Gold";
            Invoke("SetRowOne", 1.0f);
            AudioDirector.current.PlaySoundUnlimited(boomSound);
        }

        // A levelTime of 60 seconds or less adds VictorySequence2B two seconds later, which
        // schedules the final step itself. Otherwise the final step follows in four seconds:
        // EndGameVictory at level 40, VictorySequence3 otherwise.
        if (GodController.levelTime <= 60f)
        {
            MedalSystem.current.AnalyticsLogEvent("Arcade " + GodController.difficulty.ToString(), "Under 60 Second Level", "Level " + GodController.level.ToString(), 1);
            Invoke("VictorySequence2B", 2.0f);
        } else
        {
            if (GodController.level == 40)
            {
                MedalSystem.current.AnalyticsLogEvent("Arcade " + GodController.difficulty.ToString(), "Arcade Mode Complete", "Level " + GodController.level.ToString(), 1);
                Invoke("EndGameVictory", 4.0f);
            } else
            {
                Invoke("VictorySequence3", 4.0f);
            }
        }
    }

    /// <summary>
    /// Second bonus row with the same score formula, the chronoseal award and 15 gold. It runs two
    /// seconds after VictorySequence2, after SetRowOne has consumed row one's gold and text from
    /// the shared slots.
    /// </summary>
    void VictorySequence2B()
    {
        unlockAwardControl.UnlockAwardsClear();
        MedalSystem.current.ProcessTowerMinuteKill(true);
        GodController.arcScore += 2000 * GodController.level * (GodController.difficulty + 1);
        unlockAwardControl.InsertChronoseal(extraChrono);
        descriptionTime = Time.time; //refresh timer
        row2Ref = (GameObject)Instantiate(vicText[4], new Vector3(0.00594f, 1.474f, -0.1845f), Quaternion.identity);
        incrementGold = 15;
        tempRowText = "+15 Gold";
        Invoke("SetRowTwo", 1.0f);

        if (GodController.level == 40)
        {
            Invoke("EndGameVictory", 4.0f);
        }
        else
        {
            Invoke("VictorySequence3", 4.0f);
        }
        AudioDirector.current.PlaySound(boomSound);
    }

    /// <summary>
    /// Marks the win and loads GameOver, bypassing the record updates and shop of VictorySequence3.
    /// </summary>
    void EndGameVictory() {
        GodController.hasWon = true;
        SceneManager.LoadScene("GameOver");
    }

    /// <summary>
    /// All-time records for this difficulty are only ever raised, and each raise is mirrored to
    /// PlayerPrefs.
    /// </summary>
    void VictorySequence3()
    {
        unlockAwardControl.UnlockAwardsClear();
        if (GodController.arcScore > GodController.AThighestScore[GodController.difficulty])
        {
            GodController.AThighestScore[GodController.difficulty] = GodController.arcScore;
            PlayerPrefs.SetInt("AThighestScore" + GodController.difficulty.ToString(), GodController.arcScore);
        }
        if (GodController.level > GodController.ATlevelReached[GodController.difficulty])
        {
            GodController.ATlevelReached[GodController.difficulty] = GodController.level;
            PlayerPrefs.SetInt("ATlevelReached" + GodController.difficulty.ToString(), GodController.level);
        }
        if (GodController.thisGoldCollected > GodController.ATmostGoldCollected[GodController.difficulty])
        {
            GodController.ATmostGoldCollected[GodController.difficulty] = GodController.thisGoldCollected;
            PlayerPrefs.SetInt("ATmostGoldCollected" + GodController.difficulty.ToString(), GodController.thisGoldCollected);
        }
        if (GodController.thisTowersDestroyed > GodController.ATtowersDestroyed[GodController.difficulty])
        {
            GodController.ATtowersDestroyed[GodController.difficulty] = GodController.thisTowersDestroyed;
            PlayerPrefs.SetInt("ATtowersDestroyed" + GodController.difficulty.ToString(), GodController.thisTowersDestroyed);
        }
        if (GodController.thisTotalVictories > GodController.ATtotalVictories[GodController.difficulty])
        {
            GodController.ATtotalVictories[GodController.difficulty] = GodController.thisTotalVictories;
            PlayerPrefs.SetInt("ATtotalVictories" + GodController.difficulty.ToString(), GodController.thisTotalVictories);
        }
        //SUBMIT SCORES TO PLAY GAMES
        if(GodController.arcScore > 0) { MedalSystem.current.SubmitArcadeScore(GodController.difficulty, GodController.arcScore); }
        // Time is submitted in milliseconds; a 42.5 second level is sent as 42500.
        if(GodController.levelTime > 0f) { MedalSystem.current.SubmitArcadeTime(GodController.difficulty, GodController.levelTime * 1000); }
        feedbackbutton.SetActive(true); //bug report
        if (extraChrono > 0) { unlockAwardControl.InsertExtraChrono(extraChrono); }
        UnlockAwardsClear();
        // Gold earned is measured against arcGoldPrevious. A positive amount under 150 is replaced
        // by 150 * (difficulty + 1) for the award display only, so 60 gold on difficulty 1 shows
        // 300, and arcGold is not changed here.
        int goldAwarded = GodController.arcGold - GodController.arcGoldPrevious;
        if (goldAwarded > 0)
        {
            if (goldAwarded < 150) { goldAwarded = 150 * (GodController.difficulty + 1); }
            unlockAwardControl.InsertGold(goldAwarded, string.Empty);
            Invoke("UnlockAwardsClear", 3.0f);
        }
        GodController.upgradeResource.SaveGame();//save gold 
        // The shop opens only after the records, award display and save above have run.
        UpgradeScreen();
    }

    /// <summary>
    /// Also reached directly from Start. Prices are set before the labels are drawn because
    /// UpdateTextWriters reads them, and phase becomes 1 last, which lets Update accept shop taps.
    /// </summary>
    void UpgradeScreen()
    {
        nextLevelButtonText.text = "<color=green>Next Level " + (GodController.level + 1).ToString() + "</color>";
        buttonObjects.SetActive(true);
        fadeValue = 0.69f;
        ClearAll();
        vicText[0].GetComponent<SpriteRenderer>().enabled = false;
        WriteDescription("(Tap a powerup for description)", Color.grey);
        SetCosts();
        FillPowerups();
        shopInfo.SetActive(false);
        storeHolder.SetActive(true);
        UpdateTextWriters();
        phase = 1;
    }

    void UnlockAwardsClear()
    {
        unlockAwardControl.UnlockAwardsClear();
    }

    /// <summary>
    /// Pays queued gold once and zeroes the queue; the cash sound plays even when nothing was
    /// queued.
    /// </summary>
    void IncrementGold()
    {
        if (incrementGold > 0)
        {
            GodController.arcGold += incrementGold;
            incrementGold = 0;
        }
        AudioDirector.current.PlaySound(cashSound);
    }

    private void SetRowOne()
    {
        IncrementGold();
        if (tempRowText != string.Empty) {
            rowText[0].text = tempRowText;
            tempRowText = string.Empty;
        }
    }

    private void SetRowTwo()
    {
        IncrementGold();
        if (tempRowText != string.Empty) {
            rowText[1].text = tempRowText;
            tempRowText = string.Empty;
        }
    }

    /// <summary>
    /// Prices grow with the levels: soldierLevel 5 gives 48, buffLevel 3 gives 34, boostLevel 2
    /// gives 11.
    /// </summary>
    private void SetCosts()
    {
        soldierCost = 38 + (GodController.soldierLevel * 2);
        buffCost = 28 + (GodController.buffLevel * 2);
        boostCost = 9 + GodController.boostLevel;
    }

    /// <summary>
    /// Hides all four power-up icons, destroys the row banners and blanks the labels; powerUPs
    /// needs at least four entries and rowText at least two.
    /// </summary>
    private void ClearAll()
    {
        for (int f = 0; f < 4; f++)
        {
            powerUPs[f].GetComponent<SpriteRenderer>().enabled = false;
        }
        if (row1Ref) { Destroy(row1Ref); }
        if (row2Ref) { Destroy(row2Ref); }
        WriteSoldierCost(string.Empty, "yellow");
        WriteBuffCost(string.Empty, "yellow");
        WriteBoostCost(string.Empty, "yellow");
        WriteDescription(string.Empty, Color.yellow);
        UpdateSoldierWriter(string.Empty);
        UpdateBuffWriter(string.Empty);
        WriteLevelTime(string.Empty, "white");
        rowText[0].text = rowText[1].text = scoreWriter.text = string.Empty;
    }

    /// <summary>
    /// Only shows icons for filled slots and never hides any, so callers run ClearAll first;
    /// spriteNum must be a valid index into powerUpSprites.
    /// </summary>
    private void FillPowerups()
    {
        if (GodController.powerUP1bns.initTime != 0f && GodController.powerUP1bns.spriteNum>=0)
        {
            powerUPs[0].GetComponent<SpriteRenderer>().enabled = true;
            powerUPs[0].GetComponent<SpriteRenderer>().sprite = powerUpSprites[GodController.powerUP1bns.spriteNum];
        }
        if (GodController.powerUP2bns.initTime != 0f && GodController.powerUP2bns.spriteNum >= 0)
        {
            powerUPs[1].GetComponent<SpriteRenderer>().enabled = true;
            powerUPs[1].GetComponent<SpriteRenderer>().sprite = powerUpSprites[GodController.powerUP2bns.spriteNum];
        }
        if (GodController.powerUP3bns.initTime != 0f && GodController.powerUP3bns.spriteNum >= 0)
        {
            powerUPs[2].GetComponent<SpriteRenderer>().enabled = true;
            powerUPs[2].GetComponent<SpriteRenderer>().sprite = powerUpSprites[GodController.powerUP3bns.spriteNum];
        }
        if (GodController.powerUP4bns.initTime != 0f && GodController.powerUP4bns.spriteNum >= 0)
        {
            powerUPs[3].GetComponent<SpriteRenderer>().enabled = true;
            powerUPs[3].GetComponent<SpriteRenderer>().sprite = powerUpSprites[GodController.powerUP4bns.spriteNum];
        }
    }

    /// <summary>
    /// Writes the description text and restarts the 15-second clearing timer checked in
    /// FixedUpdate.
    /// </summary>
    private void WriteDescription(string txt, Color color)
    {
        boostDescriptionShadowWriter.text = txt;
        descriptionTime = Time.time;
    }

    /// <summary>
    /// Returns the first empty slot in order 1 to 4, an initTime of zero marking it empty, or -1
    /// when all four are filled.
    /// </summary>
    private int FreeBoostSlot()
    {
        if (GodController.powerUP1bns.initTime == 0f)
        { return 1; }
        if (GodController.powerUP2bns.initTime == 0f)
        { return 2; }
        if (GodController.powerUP3bns.initTime == 0f)
        { return 3; }
        if (GodController.powerUP4bns.initTime == 0f)
        { return 4; }
        return -1;
    }

    private void BuyPowerUp(int which)
    {
        // Random.Range with integers excludes the upper bound, so i runs from 1 to
        // maxPowerUpArrayLength - 1 and entry 0 is never chosen.
        int i = UnityEngine.Random.Range(1, GodController.maxPowerUpArrayLength);
        if (which == 1)
        {
            GodController.powerUP1bns.Clone(GodController.PowerUpStats[i]);
            // Setting initTime after Clone marks the slot as filled for FreeBoostSlot,
            // FillPowerups and SaveGame.
            GodController.powerUP1bns.initTime = Time.time;
        }
        else if (which == 2)
        {
            GodController.powerUP2bns.Clone(GodController.PowerUpStats[i]);
            GodController.powerUP2bns.initTime = Time.time;
        }
        else if (which == 3)
        {
            GodController.powerUP3bns.Clone(GodController.PowerUpStats[i]);
            GodController.powerUP3bns.initTime = Time.time;
        }
        else if (which == 4)
        {
            GodController.powerUP4bns.Clone(GodController.PowerUpStats[i]);
            GodController.powerUP4bns.initTime = Time.time;
        }
        FillPowerups();
    }

    /// <summary>
    /// Closes the pause menu if present and restores normal time, undoing the Settings-Button
    /// freeze.
    /// </summary>
    private void ResumeGame()        //Resume button
    {
        if (pauseInstance) { Destroy(pauseInstance); }
        Time.timeScale = 1;
    }

    /// <summary>
    /// Writes the unlocks, level, gold, power-up slots, upgrade levels, score, skills and army
    /// count under per-difficulty keys. Scene changes happen only with doredirect, and fromMenu
    /// requires pauseInstance to carry a GenericTextMeshHolder.
    /// </summary>
    private void SaveGame(bool fromMenu, bool goback, bool feedback, bool doredirect) //if goback bail out of game else stay (from pause menu); feedback true sets GO to feedback
    {//ARCADE MODE SAVE
        PlayerPrefs.SetInt("SAVEtrapUnlock" + GodController.difficulty.ToString(), GodController.arcadeTrapUnlock);
        PlayerPrefs.SetInt("SAVEskillUnlock" + GodController.difficulty.ToString(), GodController.arcadeSkillUnlock);
        GodController.SAVElevel[GodController.difficulty] = GodController.level;
        PlayerPrefs.SetInt("SAVElevel" + GodController.difficulty.ToString(), GodController.level);
        GodController.SAVEgold[GodController.difficulty] = GodController.arcGold;
        PlayerPrefs.SetInt("SAVEgold" + GodController.difficulty.ToString(), GodController.arcGold);
        // Filled slots with a valid sprite save their number and the others 0 (empty), so a
        // power-up spent since the last save is not restored with the run.
        if (GodController.powerUP1bns.initTime != 0f && GodController.powerUP1bns.spriteNum >= 0)
        {
            GodController.SAVEpower1[GodController.difficulty] = GodController.powerUP1bns.number;
            PlayerPrefs.SetInt("SAVEpower1" + GodController.difficulty.ToString(), GodController.powerUP1bns.number);
        }
        else { GodController.SAVEpower1[GodController.difficulty] = 0; PlayerPrefs.SetInt("SAVEpower1" + GodController.difficulty.ToString(), 0); }
        if (GodController.powerUP2bns.initTime != 0f && GodController.powerUP2bns.spriteNum >= 0)
        {
            GodController.SAVEpower2[GodController.difficulty] = GodController.powerUP2bns.number;
            PlayerPrefs.SetInt("SAVEpower2" + GodController.difficulty.ToString(), GodController.powerUP2bns.number);
        }
        else { GodController.SAVEpower2[GodController.difficulty] = 0; PlayerPrefs.SetInt("SAVEpower2" + GodController.difficulty.ToString(), 0); }
        if (GodController.powerUP3bns.initTime != 0f && GodController.powerUP3bns.spriteNum >= 0)
        {
            GodController.SAVEpower3[GodController.difficulty] = GodController.powerUP3bns.number;
            PlayerPrefs.SetInt("SAVEpower3" + GodController.difficulty.ToString(), GodController.powerUP3bns.number);
        }
        else { GodController.SAVEpower3[GodController.difficulty] = 0; PlayerPrefs.SetInt("SAVEpower3" + GodController.difficulty.ToString(), 0); }
        if (GodController.powerUP4bns.initTime != 0f && GodController.powerUP4bns.spriteNum >= 0)
        {
            GodController.SAVEpower4[GodController.difficulty] = GodController.powerUP4bns.number;
            PlayerPrefs.SetInt("SAVEpower4" + GodController.difficulty.ToString(), GodController.powerUP4bns.number);
        }
        else { GodController.SAVEpower4[GodController.difficulty] = 0; PlayerPrefs.SetInt("SAVEpower4" + GodController.difficulty.ToString(), 0); }
        GodController.SAVEsoldier[GodController.difficulty] = GodController.soldierLevel;
        PlayerPrefs.SetInt("SAVEsoldier" + GodController.difficulty.ToString(), GodController.soldierLevel);
        GodController.SAVEbuff[GodController.difficulty] = GodController.buffLevel;
        PlayerPrefs.SetInt("SAVEbuff" + GodController.difficulty.ToString(), GodController.buffLevel);
        GodController.SAVEscore[GodController.difficulty] = GodController.arcScore;
        PlayerPrefs.SetInt("SAVEscore" + GodController.difficulty.ToString(), GodController.arcScore);
        // The four skills are joined with semicolons, so skills 3, 0, 7 and 1 are stored as
        // "3;0;7;1"; friendlySkills needs at least four entries.
        string tempStr = GodController.friendlySkills[0].ToString() + ";" + GodController.friendlySkills[1].ToString() + ";" + GodController.friendlySkills[2].ToString() + ";" + GodController.friendlySkills[3].ToString();
        GodController.SAVEskill[GodController.difficulty] = tempStr;        
        PlayerPrefs.SetString("SAVEskill" + GodController.difficulty.ToString(), tempStr);
        PlayerPrefs.SetInt("SAVEarmy" + GodController.difficulty.ToString(), GodController.botTowerCenterArmy);
        if (doredirect)
        {
            if (fromMenu)
            {
                GenericTextMeshHolder tpo = pauseInstance.GetComponent<GenericTextMeshHolder>();
                tpo.WriteText(0, "Game Saved", Color.grey);
            }
            Time.timeScale = 1f;
            // Feedback takes precedence over goback, and with neither set only time is restored.
            // An Invoke with zero delay defers the scene change past the current call.
            if (feedback)
            {
                Invoke("Feedback", 0f);
            }
            else if (goback)
            {
                Invoke("MainMenu", 0f);
            }
        }
    }

    void Feedback()
    {
        SceneManager.LoadScene("Feedback");
    }

    void MainMenu()
    {
        GodController.LoadLevel("StartGame");
    }

    /// <summary>
    /// Lerps the white fader's alpha from its current value to aValue over aTime seconds of scaled
    /// time. With 0.3 seconds at 60 fps, t grows by about 0.056 per frame, about 18 frames, and a
    /// timeScale of 0 stalls it.
    /// </summary>
    IEnumerator FadeTo(float aValue, float aTime)
    {
        float alpha = backgroundFader.color.a;
        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime)
        {
            Color newColor = new Color(1, 1, 1, Mathf.Lerp(alpha, aValue, t));
            backgroundFader.color = newColor;
            yield return null;
        }
    }

    /// <summary>
    /// freeTrapSkillCost is a percentage off: 20 gives a factor of 0.8, so trap 75 becomes 60 and
    /// skill 125 becomes 100. The cast truncates, so 15 gives 75 * 0.85 = 63.75, which becomes 63.
    /// </summary>
    int ProcessUnlockDiscount(int num)
    {
        float disc = (100f - GodController.freeTrapSkillCost) / 100f;
        return (int)(num * disc);
    }

    /// <summary>
    /// Fills GodController with fixed run values: a triple victory, 1000 gold against 50 previous,
    /// and a 61 second level (just over the 60 second bonus limit). Slot 1 gets a Speed power-up,
    /// and the AudioDirector prefab is loaded when none exists.
    /// </summary>
    void Test()
    {
        GodController.InitArcadeMode();
        GodController.arcVictory = 2;
        GodController.arcGold = 1000;
        GodController.arcGoldPrevious = 50;
        GodController.levelTime = 61f;
        if (AudioDirector.current == null)
        {
            Instantiate(Resources.Load("gamecontroller/_AudioDirector"), Vector3.zero, Quaternion.Euler(0f, 0f, 0f));
        }
        GodController.powerUP1bns = new PowerUpBonus()
        {
            name = "Speed",
            description = "Speed up for friendly units.",
            speedUpAmt = 0.15f,
            spawntime = 10f,
            spriteNum = 7,
            noticeNum = 7,
            initTime = 10f
        };
    }
}
