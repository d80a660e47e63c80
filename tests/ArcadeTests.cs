/*
 * Each test drives the arcade screens from outside. It seeds PlayerPrefs and GodController
 * statics, launches the game, taps named buttons or calls a director's handler, advances time with
 * EngineHost.Step or EngineHost.Run, and asserts on texts, statics, saved prefs and the loaded
 * list. The constructor ties every scene name to a builder from ArcadeScenes, from Scenes.Build or
 * an empty one, and each builder records its name before building. The helpers at the end set the
 * values the battle scene would set and open the next screen, so a test can chain levels without
 * ArcadeGo. Every test ends with NoErrors, so any script exception fails it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Arcade mode from the start screen: a new run, the shop between levels, save and resume, the
/// retry after a lost level, the end of a run and the high scores. The battle (ArcadeGo) is not
/// built here: a test checks that the game loaded it, and sets what the battle leaves behind.
/// </summary>
public class ArcadeTests : GameTest
{
    /// <summary>The scenes the game loaded during the test, in order.</summary>
    readonly List<string> loaded = new List<string>();

    public ArcadeTests()
    {
        // Each scene name maps to the ArcadeScenes method that builds it.
        Scene("ArcadeSelector", ArcadeScenes.Selector);
        Scene("ArcadeVictory", ArcadeScenes.Victory);
        Scene("ArcadeRetry", ArcadeScenes.Retry);
        Scene("GameOver", ArcadeScenes.GameOver);
        Scene("HighScores", ArcadeScenes.HighScores);
        Scene("AdBreak", ArcadeScenes.AdBreak);
        Scene("FreeChests", ArcadeScenes.FreeChests);
        foreach (string name in new[] { "Loading", "StartGame" })
        {
            // Loading and StartGame come from Scenes.Build under their own names.
            string scene = name;
            Scene(scene, () => Scenes.Build(scene));
        }
        // These scenes load empty; the tests only check that they were reached.
        foreach (string name in new[] { "ArcadeGo", "Unlocks", "Tutorial", "Feedback" }) Scene(name, () => { });
    }

    /// <summary>
    /// The name goes into loaded before build runs, so loaded keeps every load in order, repeats
    /// included, and tests compare its last entries.
    /// </summary>
    void Scene(string name, Action build) { OnScene(name, () => { loaded.Add(name); build(); }); }

    // ---- 1. a new run ----

    [Fact]
    public void NewRunRefusesLockedHardThenChoosesArmyAndSkinAndLoadsTheLevel()
    {
        // Slots 0 and 23 are set while Hard stays locked, which the screen shows after one tap of
        // LessDiff.
        SaveUnlocks(23, 999);
        // The free starting gold: arcGold is 20 when the run begins.
        PlayerPrefs.SetInt("UPGRADEfreearcadegold", 20);
        // A level saved in slot 0 (difficulty 0), which starting a new run must delete.
        PlayerPrefs.SetInt("SAVElevel0", 6);
        OpenArcadeMenu();

        // Starting on a locked Hard leaves the player on StartGame with only the tap sound.
        Tap("Arcade-LessDiff");
        Assert.Contains("Difficulty:\nHard [LOCKED]", Scenes.TextsOnScreen());
        Tap("StartArcade");
        Assert.Equal("StartGame", ActiveScene);
        Assert.Equal("tapSound", LastSound());

        // Back from Hard, starting works and the selector opens after one step.
        Tap("Arcade-MoreDiff");
        Tap("StartArcade");
        EngineHost.Step();
        Assert.Equal("ArcadeSelector", ActiveScene);
        Assert.False(PlayerPrefs.HasKey("SAVElevel0"));

        ArcadeSelectorDirector s = Object.FindObjectOfType<ArcadeSelectorDirector>();
        Assert.Equal("Select Army:", s.headerText.text);
        // Goblin (index 1) is locked, so Select shows the red Locked text and the header stays on
        // Select Army.
        s.RightButton();
        Assert.Equal("Goblin", s.armyName.text);
        Assert.Contains("Unlock Goblin Army", s.choices[1].lockLabel.text);
        s.SelectButton();
        Assert.Equal("[FF0000]Locked[-]", s.selectButtonText.text);
        Assert.Equal("Select Army:", s.headerText.text);
        // Dwarf (index 2) opens its skins. The second skin is locked, so Select keeps the skin
        // page, and LeftButton returns to Dwarf Guard, whose Select starts the run.
        s.RightButton();
        s.SelectButton();
        Assert.Equal("Select Skin:", s.headerText.text);
        s.RightButton();
        Assert.Contains("Atlantean Mountaineers Skin with 30 tower upgrades", s.choices[2].lockLabel.text);
        s.SelectButton();
        Assert.Equal("Select Skin:", s.headerText.text);
        s.LeftButton();
        Assert.Equal("Dwarf Guard", s.armyName.text);
        s.SelectButton();
        // 0.1 s carries the game through Loading into ArcadeGo.
        EngineHost.Run(0.1f);

        Assert.Equal(new[] { "ArcadeSelector", "Loading", "ArcadeGo" }, loaded.GetRange(loaded.Count - 3, 3));
        // Army 2 and skin 0 are saved, Dwarf Guard's 12 fills all three bot towers, and the run
        // starts at level 1 with the free 20 gold.
        Assert.Equal(2, PlayerPrefs.GetInt("PREFABarcadearmy"));
        Assert.Equal(0, PlayerPrefs.GetInt("PREFABarcadeskin"));
        Assert.Equal(new[] { 12, 12, 12 }, new[] { GodController.botTowerLeftArmy, GodController.botTowerCenterArmy, GodController.botTowerRightArmy });
        Assert.Equal(1, GodController.level);
        Assert.Equal(20, GodController.arcGold);
        NoErrors();
    }

    [Fact]
    public void AnArmyWithFewerSkinsThanTheSavedSkinIndexOpensOnItsFirstSkin()
    {
        // Goblin's slot is opened, and the saved skin index 1 is past Goblin's only skin (index
        // 0), so its skin page must fall back to Goblin Raiders.
        SaveUnlocks(1, 1);
        PlayerPrefs.SetInt("PREFABarcadeskin", 1);
        // The selector is loaded straight after launch, without the menu.
        Launch();
        Load("ArcadeSelector");
        EngineHost.Step();
        ArcadeSelectorDirector s = Object.FindObjectOfType<ArcadeSelectorDirector>();
        s.RightButton();
        s.SelectButton();
        Assert.Equal("Select Skin:", s.headerText.text);
        Assert.Equal("Goblin Raiders", s.armyName.text);
        NoErrors();
    }

    // ---- 2. the shop between levels ----

    [Fact]
    public void ShopSellsRanksAndAPowerUpThenNextLevelGoesThroughAdBreak()
    {
        Launch();
        NewRun(0);
        // Level 3 won with a triple kill (victory 2) in 90 s, with 130 gold from 0 at the start.
        // Adding the triple kill's 40 to 130 gives 170 gold, and all 170 earned this level is also
        // the upgrade gold, above the 150 minimum.
        WinLevel(3, 2, 90f, 130, 0);
        // 11 s lets the victory screen finish its tally before the shop is used.
        EngineHost.Run(11f);
        ArcadeVictoryControl v = Victory();
        Assert.Equal("<color=green>Next Level 4</color>", v.nextLevelButtonText.text);
        Assert.Equal(170, GodController.arcGold);
        Assert.Equal(170, GodController.upgradeResource.gold);

        // Soldiers cost 40, the buff 28 and a power-up 10, leaving 92, the SAVEgold0 value below;
        // the next soldier rank then costs 42 and the buff 30.
        Tap("BuySoldiers");
        Tap("BuyBuff");
        Tap("Button-POWERUP");
        Assert.Equal(2, GodController.soldierLevel);
        Assert.Equal(1, GodController.buffLevel);
        Assert.Equal(170 - 40 - 28 - 10, GodController.arcGold);
        Assert.Contains("42 Gold", v.soldierCostShadowWriter.text);
        Assert.Contains("30 Gold", v.buffCostShadowWriter.text);
        Assert.Contains("10 Gold", v.boostCostShadowWriter.text);
        Assert.True(v.powerUPs[0].GetComponent<SpriteRenderer>().enabled);
        // Tapping the filled slot shows its description.
        Tap("PowerUpHUD1");
        Assert.Equal(GodController.powerUP1bns.description, v.boostDescriptionShadowWriter.text);

        // The Next Level button goes through AdBreak, Loading and ArcadeGo. Level 4 is then
        // current while slot 0 saves 3, and the bought power-up's number is saved in SAVEpower10.
        Tap("PlayAgain");
        EngineHost.Run(0.1f);
        Assert.Equal(new[] { "AdBreak", "Loading", "ArcadeGo" }, loaded.GetRange(loaded.Count - 3, 3));
        Assert.Equal(4, GodController.level);
        Assert.Equal(3, PlayerPrefs.GetInt("SAVElevel0"));
        Assert.Equal(92, PlayerPrefs.GetInt("SAVEgold0"));
        Assert.Equal(GodController.powerUP1bns.number, PlayerPrefs.GetInt("SAVEpower10"));
        NoErrors();
    }

    [Fact]
    public void NextLevelSkipsAdBreakForAPremiumPlayer()
    {
        // A premium player goes from the victory screen straight to Loading, with no AdBreak.
        BuyPremium();
        Launch();
        NewRun(0);
        ShopAfterLevel(3, 0);
        Tap("PlayAgain");
        EngineHost.Run(0.1f);
        Assert.Equal(new[] { "ArcadeVictory", "Loading", "ArcadeGo" }, loaded.GetRange(loaded.Count - 3, 3));
        Assert.Equal(4, GodController.level);
        NoErrors();
    }

    [Fact]
    public void TrapAndSkillUnlocksAreSoldAndTheSkillPickerSetsTheSkills()
    {
        // Slots 0 and 25 are set, with one free trap unlock, a trap and skill cost of 20, and
        // skills 16 to 19 unlocked.
        SaveUnlocks(25, 999);
        PlayerPrefs.SetInt("UPGRADEfreetrapsnum", 1);
        PlayerPrefs.SetInt("UPGRADEfreeTrapSkillCost", 20);
        PlayerPrefs.SetString("UPGRADEskillunlocks", "16|17|18|19");
        Launch();
        NewRun(0);
        // The shop opens at once at level 6 with 200 gold.
        ShopAfterLevel(6, 200);

        // The trap unlock takes 60 gold (200 to 140) and opens the help popup with TRAPS
        // UNLOCKED!.
        Tap("Button-TRAP");
        Assert.Equal(140, GodController.arcGold);
        Assert.Equal(999, GodController.arcadeTrapUnlock);
        Assert.False(GodController.NOTRAPS);
        Assert.Equal("TRAPS UNLOCKED!", Object.FindObjectOfType<PopupWindowController>().headerText.text);
        Tap("BackButton");
        EngineHost.Step();

        // The skills unlock takes 100 more (140 to 40) and opens the picker.
        Tap("Button-SKILLS");
        EngineHost.Step();
        Assert.Equal(40, GodController.arcGold);
        Assert.Equal(999, GodController.arcadeSkillUnlock);
        // skillSelect4 holds skill 19. After three Next taps the picker is gone, with 19 first, 17
        // and 18 in the other two slots, and the fourth friendly skill left at -1.
        Tap("skillSelect4");
        Tap("NextButton");
        Tap("NextButton");
        Tap("NextButton");
        EngineHost.Step();
        Assert.Null(Object.FindObjectOfType<SkillSelectorPopup>());
        Assert.Equal(new[] { 19, 17, 18 }, GodController.PREFABarcadeSkill);
        Assert.Equal(new[] { 19, 17, 18, -1 }, GodController.friendlySkills);
        // A change now costs 6 gold, so opening the picker again drops 40 to 34.
        Assert.Contains("Change: 6 Gold", Victory().skillsWriter.text);

        Tap("Button-SKILLS");
        EngineHost.Step();
        Assert.Equal(34, GodController.arcGold);
        Assert.NotNull(Object.FindObjectOfType<SkillSelectorPopup>());
        NoErrors();
    }

    [Fact]
    public void TheSkillPickerGoesOnToAnEmptySlotWithOneSkillUnlocked()
    {
        SaveUnlocks(25, 999);
        // Only skill 17 is unlocked, so after Next the picker asks for the second skill with an
        // empty description.
        PlayerPrefs.SetString("UPGRADEskillunlocks", "17");
        Launch();
        NewRun(0);
        ShopAfterLevel(6, 200);
        Tap("Button-SKILLS");
        EngineHost.Step();
        Tap("NextButton");
        SkillSelectorPopup p = Object.FindObjectOfType<SkillSelectorPopup>();
        Assert.Equal("<color=yellow>Select Second Skill:</color>", p.headerText.text);
        Assert.Equal("", p.skillDescriptionText.text);
        NoErrors();
    }

    [Fact]
    public void ContractsHireFromTheShopAndHelpLaunchesTheTrapLesson()
    {
        // Two of contract 0 are saved; the run is at difficulty 1, level 4, with 50 gold.
        PlayerPrefs.SetString("CONTRACTqty", "2");
        Launch();
        NewRun(1);
        ShopAfterLevel(4, 50);

        Tap("Button-CONTRACT");
        EngineHost.Step();
        ContractSelectorPopup c = Object.FindObjectOfType<ContractSelectorPopup>();
        // 24 contracts across 12 portraits make two pages.
        Assert.Equal("Page [1/2]", c.pageNumText.text);
        Assert.Equal("2x\nContract 0", c.contractPortraits[0].contractText.text);
        // Picking and hiring contract 0 takes one from its quantity, 2 to 1, and marks it Already
        // Hired.
        Tap("Portrait0");
        Assert.Equal("<color=green>HIRE</color>", c.hireButtonText.text);
        Tap("ButtonHire");
        Assert.Equal("<color=#99ff99>Already Hired</color>", c.hireButtonText.text);
        Assert.Equal(1, GodController.GAMEUNLOCK.contractQty[0]);
        // Two taps of Next leave the popup inactive.
        Tap("NextButton");
        Tap("NextButton");
        Assert.False(c.gameObject.activeSelf);

        // The trap help popup's tutorial button loads Tutorial with level 8 and unlockWHICH
        // ARCTIME, while slot 1 saves level 4, the shop's level.
        Tap("HelpTrap");
        Assert.Equal("Unlock Traps", Object.FindObjectOfType<PopupWindowController>().headerText.text);
        Tap("StartTutorial");
        EngineHost.Step();
        Assert.Equal("Tutorial", ActiveScene);
        Assert.Equal(8, GodController.level);
        Assert.Equal("ARCTIME", GodController.unlockWHICH);
        Assert.Equal(4, PlayerPrefs.GetInt("SAVElevel1"));
        NoErrors();
    }

    /// <summary>Score: 1000·level·(d+1) a level; a triple kill and a level of 60 s or less each add 2000·level·(d+1) and 40 and 15 gold; a double kill 15 gold, a basic one 5. Upgrade gold is the level's gold, at least 150·(d+1).</summary>
    [Theory]
    [InlineData(0, 3, 2, 50f, 15000, 55)]
    [InlineData(1, 5, 1, 90f, 10000, 15)]
    [InlineData(2, 2, 0, 61f, 6000, 5)]
    public void ScoringAddsTheLevelKillAndTimeBonuses(int difficulty, int level, int victory, float seconds, int score, int gold)
    {
        // Worked rows: d 0, level 3, triple kill in 50 s gives 3000 + 6000 + 6000 = 15000 and 40 +
        // 15 = 55 gold. d 1, level 5, double kill in 90 s gives 10000 and 15 gold with no time
        // bonus. d 2, level 2, basic kill in 61 s gives 6000 and 5 gold, one second past the
        // limit.
        Launch();
        NewRun(difficulty);
        // Gold equal to the start gold means the level earned none, so upgrade gold is the
        // 150·(d+1) minimum.
        WinLevel(level, victory, seconds, 100, 100);
        // After 4 s the time line already shows the new record; 7 s more finish the tally.
        EngineHost.Run(4f);
        ArcadeVictoryControl v = Victory();
        Assert.Contains("(New Record!)", v.levelTimeWriter.text);
        EngineHost.Run(7f);

        Assert.Equal(score, GodController.arcScore);
        Assert.Equal("Score: " + score, v.scoreWriter.text);
        Assert.Equal(100 + gold, GodController.arcGold);
        // Records are stored per difficulty under AThighestScore, ATlevelReached and ATfastestTime
        // with d appended.
        Assert.Equal(score, PlayerPrefs.GetInt("AThighestScore" + difficulty));
        Assert.Equal(level, PlayerPrefs.GetInt("ATlevelReached" + difficulty));
        Assert.Equal(seconds, PlayerPrefs.GetFloat("ATfastestTime" + difficulty));
        Assert.Equal(150 * (difficulty + 1), GodController.upgradeResource.gold);
        Assert.StartsWith(150 * (difficulty + 1) + "|", PlayerPrefs.GetString("UPGRADEresources"));
        Assert.Equal(difficulty + 1, GodController.upgradeResource.winwood);
        NoErrors();
    }

    [Theory]
    [InlineData("BuySoldiers", 39, "SoldierCost", "40 Gold (Cannot afford)")]
    [InlineData("BuyBuff", 27, "BuffCost", "28 Gold (Cannot afford)")]
    [InlineData("Button-POWERUP", 9, "BoostCost", "10 Gold\n(Cannot afford)")]
    [InlineData("Button-TRAP", 74, "Traps", "75 Gold\n(Cannot afford)")]
    [InlineData("Button-SKILLS", 124, "Skills", "125 Gold (Cannot afford)")]
    public void APurchaseIsRefusedWithoutEnoughGold(string button, int gold, string writer, string shown)
    {
        // Each row's gold is one short of that purchase's price at level 5, and the unlocks and
        // free trap put the trap and skill buttons on offer.
        SaveUnlocks(25, 999);
        PlayerPrefs.SetInt("UPGRADEfreetrapsnum", 1);
        Launch();
        NewRun(0);
        ShopAfterLevel(5, gold);

        Tap(button);
        EngineHost.Step();
        // Nothing changed: soldier rank 1, buff 0, both unlocks at -1, the first power-up slot
        // empty (initTime 0) and no picker open.
        Assert.Equal(gold, GodController.arcGold);
        Assert.Equal(new[] { 1, 0, -1, -1 }, new[] { GodController.soldierLevel, GodController.buffLevel, GodController.arcadeTrapUnlock, GodController.arcadeSkillUnlock });
        Assert.Equal(0f, GodController.powerUP1bns.initTime);
        Assert.Null(Object.FindObjectOfType<SkillSelectorPopup>());
        // The refusal is read from the named text on the victory screen.
        Assert.Contains(shown, Text(writer));
        NoErrors();
    }

    // ---- 3. save and quit, resume, end the run ----

    [Fact]
    public void PauseMenuSavesTheRunAndResumeReopensTheShop()
    {
        SaveUnlocks(23, 999);
        Launch();
        NewRun(0);
        // Level 4 won with a double kill and 60 gold: 60 + 15 = 75, the gold the resumed shop must
        // show.
        WinLevel(4, 1, 90f, 60, 0);
        EngineHost.Run(11f);
        int score = GodController.arcScore;

        // The pause menu stops time, and saving goes to StartGame with timeScale set back to 1.
        Tap("Settings-Button");
        Assert.Equal(0f, Time.timeScale);
        Tap("BUTTONSsave");
        EngineHost.Step();
        Assert.Equal("StartGame", ActiveScene);
        Assert.Equal(1f, Time.timeScale);

        // Each menu tap is followed by a 1.2 s wait, as OpenArcadeMenu does.
        EngineHost.Run(2f);
        Tap("GameType");
        EngineHost.Run(1.2f);
        Tap("ViewArcade");
        EngineHost.Run(1.2f);
        // Level 4 was won, so the saved run resumes at 5 with the score kept and the shop usable.
        Assert.Contains("Resume Level 5", Scenes.TextsOnScreen());
        Tap("ArcadeResume");
        EngineHost.Step();
        Assert.Equal("ArcadeVictory", ActiveScene);
        Assert.Equal("<color=green>Next Level 5</color>", Victory().nextLevelButtonText.text);
        Assert.Equal(score, GodController.arcScore);
        Assert.Equal(75, GodController.arcGold);
        Tap("BuySoldiers");
        Assert.Equal(2, GodController.soldierLevel);
        NoErrors();
    }

    [Fact]
    public void PauseMenuExitEndsTheRunOnGameOver()
    {
        Launch();
        // Difficulty 2, level 7: exit clears slot 2 and reports level 6 reached, with time running
        // again.
        NewRun(2);
        ShopAfterLevel(7, 40);

        Tap("Settings-Button");
        Tap("BUTTONSexit");
        EngineHost.Step();
        Assert.Equal("GameOver", ActiveScene);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(PlayerPrefs.HasKey("SAVElevel2"));
        Assert.Contains("Level Reached: 6", Object.FindObjectOfType<GameOverControl>().tmLine.text);
        NoErrors();
    }

    [Fact]
    public void ResumeRestoresWhatTheSlotSaved()
    {
        // Pairs: slots 23 and 25 set to 999.
        SaveUnlocks(23, 999, 25, 999);
        PlayerPrefs.SetInt("UPGRADEfreetrapsnum", 1);
        Launch();
        NewRun(1);
        // These are values the save must keep; only the centre tower is set, yet all three come
        // back as 12.
        GodController.soldierLevel = 4;
        GodController.buffLevel = 3;
        GodController.arcScore = 52000;
        GodController.arcadeTrapUnlock = 999;
        GodController.arcadeSkillUnlock = 999;
        GodController.friendlySkills = new[] { 16, 18, 19, -1 };
        GodController.botTowerCenterArmy = 12;
        // Power-ups 5 and 9 fill slots 1 and 3, so the restored slots show true, false, true,
        // false.
        Bought(GodController.powerUP1bns, 5);
        Bought(GodController.powerUP3bns, 9);
        ShopAfterLevel(9, 210);
        Tap("Settings-Button");
        Tap("BUTTONSsave");

        // Relaunch wipes the run's values, so everything asserted below comes from the save.
        Relaunch();
        // The menu reopens on difficulty 0 after Relaunch, and one MoreDiff reaches the saved
        // difficulty 1 slot.
        Tap("Arcade-MoreDiff");
        Tap("ArcadeResume");
        EngineHost.Step();

        ArcadeVictoryControl v = Victory();
        Assert.Equal(new[] { 9, 210, 52000, 4, 3, 999, 999 }, new[] { GodController.level, GodController.arcGold, GodController.arcScore, GodController.soldierLevel, GodController.buffLevel, GodController.arcadeTrapUnlock, GodController.arcadeSkillUnlock });
        Assert.False(GodController.NOTRAPS);
        Assert.Equal(new[] { 16, 18, 19, -1 }, GodController.friendlySkills);
        Assert.Equal(new[] { 12, 12, 12 }, new[] { GodController.botTowerLeftArmy, GodController.botTowerCenterArmy, GodController.botTowerRightArmy });
        Assert.Equal(new[] { 5, 0, 9, 0 }, new[] { GodController.powerUP1bns.number, GodController.powerUP2bns.number, GodController.powerUP3bns.number, GodController.powerUP4bns.number });
        Assert.Equal(new[] { true, false, true, false }, Array.ConvertAll(v.powerUPs, p => p.GetComponent<SpriteRenderer>().enabled));
        Assert.Equal("<color=green>Next Level 10</color>", v.nextLevelButtonText.text);
        Assert.Contains("[TRAPS UNLOCKED]", v.trapWriter.text);
        Assert.Contains("[SKILLS UNLOCKED]", v.skillsWriter.text);
        NoErrors();
    }

    [Fact]
    public void ResumeDoesNotGiveBackAPowerUpSpentSinceTheLastSave()
    {
        SaveUnlocks(23, 999);
        Launch();
        NewRun(0);
        // Level 2 shop with 100 gold; the bought power-up is carried into level 3.
        ShopAfterLevel(2, 100);
        Tap("Button-POWERUP");
        Tap("PlayAgain");
        EngineHost.Run(0.1f);
        Assert.Equal("ArcadeGo", ActiveScene);

        // Level 3: the battle spends the power-up (PowerUpMasterControl.SpendPowerUp clears its slot) and is won.
        GodController.powerUP1bns.Clear();
        // Level 3 won with 120 gold from 90 at the start, then saved.
        WinLevel(3, 0, 90f, 120, 90);
        EngineHost.Run(11f);
        Tap("Settings-Button");
        Tap("BUTTONSsave");

        Relaunch();
        Tap("ArcadeResume");
        EngineHost.Step();
        // The resumed slot is empty, because the save made after the spend is the one that counts.
        Assert.Equal(0f, GodController.powerUP1bns.initTime);
        Assert.False(Victory().powerUPs[0].GetComponent<SpriteRenderer>().enabled);
        NoErrors();
    }

    // ---- 4. retry a lost level ----

    [Fact]
    public void LostLevelOffersTheVideoThenAfterASkipTheHourglass()
    {
        // Two hourglasses, and a ready video whose result is Skipped.
        PlayerPrefs.SetInt("ADHourglass", 2);
        Launch();
        NewRun(1);
        AdsStandIn.MakeReady("rewardedVideo", ShowResult.Skipped);
        // At difficulty 1 a retry costs 5000·2 = 10000, shown on the video offer.
        ArcadeRetryDirector r = LoseLevel(5, 40000);
        Assert.True(r.showVideo.activeSelf);
        Assert.Equal("(-10000 Score)", r.showVideoLabel.text);

        // A skipped video gives no retry: the video offer hides and the hourglass one shows, with
        // 2 left.
        r.ShowAds();
        Assert.False(r.showVideo.activeSelf);
        Assert.True(r.payHourglass.activeSelf);
        Assert.Equal("[FFA500](2 Remain)[-]\n(-10000 Score)", r.payHourglassLabel.text);
        // The first use stays on ArcadeRetry and keeps both hourglasses. After 31 s the countdown
        // is blank, and the second use retries, spending one hourglass and 10000 score (40000 to
        // 30000).
        r.HandleHourglass();
        Assert.Equal("ArcadeRetry", ActiveScene);
        Assert.Equal(2, GodController.hourglass);

        EngineHost.Run(31f);
        Assert.Equal(string.Empty, r.hourglassTimer.text);
        r.HandleHourglass();
        EngineHost.Run(0.1f);
        Assert.Equal(new[] { "Loading", "ArcadeGo" }, loaded.GetRange(loaded.Count - 2, 2));
        Assert.Equal(1, PlayerPrefs.GetInt("ADHourglass"));
        Assert.Equal(30000, GodController.arcScore);
        NoErrors();
    }

    /// <summary>The first offer that applies: the free premium retry, a ready video, an hourglass, the wait; each costs 5000·(d+1) score.</summary>
    [Theory]
    [InlineData(true, true, 1, "FreePlay", 0)]
    [InlineData(false, true, 1, "ShowVideo", 1)]
    [InlineData(false, false, 1, "PayHourglass", 2)]
    [InlineData(false, false, 0, "WaitTimer", 0)]
    public void RetryOffersInOrderAndCostsScore(bool premium, bool video, int hourglass, string offer, int difficulty)
    {
        // Rows cover a premium retry, a finished video, an hourglass and the wait; only the first
        // offer that applies is shown.
        if (premium) BuyPremium();
        PlayerPrefs.SetInt("ADHourglass", hourglass);
        Launch();
        NewRun(difficulty);
        if (video) AdsStandIn.MakeReady("rewardedVideo", ShowResult.Finished);
        ArcadeRetryDirector r = LoseLevel(3, 20000);

        GameObject[] offers = { r.freePlay, r.showVideo, r.payHourglass, r.waitTimer };
        // Exactly one offer panel is active, and it is the row's.
        Assert.Equal(new[] { offer }, Array.ConvertAll(Array.FindAll(offers, o => o.activeSelf), o => o.name));
        if (offer == "FreePlay") r.ProcessExtraLife(); // its button's handler: the retry itself, with no wait
        else if (offer == "ShowVideo") r.ShowAds();
        else if (offer == "PayHourglass") { EngineHost.Run(31f); r.HandleHourglass(); }
        else { r.HandleWait(); Assert.Equal("ArcadeRetry", ActiveScene); EngineHost.Run(65f); r.HandleWait(); }
        // 0.1 s is enough to reach ArcadeGo.
        EngineHost.Run(0.1f);

        Assert.Equal("ArcadeGo", ActiveScene);
        // Worked: d 0 costs 5000 (20000 to 15000), d 1 costs 10000 and d 2 costs 15000, and the
        // level stays 3.
        Assert.Equal(20000 - 5000 * (difficulty + 1), GodController.arcScore);
        Assert.Equal(3, GodController.level);
        NoErrors();
    }

    // ---- 5. the end of a run ----

    [Fact]
    public void GameOverAfterALossClearsTheSlotPaysUpgradeGoldAndKeepsRecords()
    {
        Launch();
        NewRun(1);
        // 300 gold collected this run, shown as a best on the summary.
        GodController.thisGoldCollected = 300;
        // A saved slot for difficulty 1 that game over must clear.
        PlayerPrefs.SetInt("SAVElevel1", 6);
        ArcadeRetryDirector r = LoseLevel(7, 40000);
        // 10 run gold ends as 10·2·3 = 60 upgrade gold at difficulty 1.
        GodController.arcGold = 10;
        r.HandleGameOver();
        EngineHost.Run(0.1f);

        Assert.Equal("GameOver", ActiveScene);
        Assert.False(PlayerPrefs.HasKey("SAVElevel1"));
        Assert.Equal(10 * 2 * 3, GodController.upgradeResource.gold);
        string summary = Object.FindObjectOfType<GameOverControl>().tmLine.text;
        Assert.Contains("Total Score: 40000 (BEST!)", summary);
        // Losing level 7 counts as level 6 reached, and all three lines are records on an empty
        // save.
        Assert.Contains("Level Reached: 6 (BEST!)", summary);
        Assert.Contains("Gold Collected: 300 (BEST!)", summary);
        Assert.Equal(40000, PlayerPrefs.GetInt("AThighestScore1"));
        Assert.Equal(6, PlayerPrefs.GetInt("ATlevelReached1"));
        // The share button hides after a loss.
        Assert.False(Object.FindObjectOfType<GameOverControl>().facebookShareButton.activeSelf);

        Tap("MainMenuButton");
        EngineHost.Step();
        Assert.Equal("StartGame", ActiveScene);
        NoErrors();
    }

    /// <summary>Level 40 won: GameOver plays the victory sequence (its own Winwood award) before the scores; its buttons go through FreeChests, or the first Normal win through Unlocks "ARCHARD".</summary>
    [Theory]
    [InlineData(1, false, "HighScoresButton", "Unlocks")]
    [InlineData(1, true, "MainMenuButton", "StartGame")]
    [InlineData(0, false, "Feedback", "Feedback")]
    public void WinningLevelFortyEndsTheRunAsAWin(int difficulty, bool hardOpen, string button, string next)
    {
        // Opening slot 24 beforehand changes what follows the first Normal win: with it closed,
        // the win opens it and the button goes to Unlocks.
        if (hardOpen) SaveUnlocks(24, 999);
        Launch();
        NewRun(difficulty);
        // Level 40 won with a basic kill and 100 gold from 100; 20 s covers the victory sequence
        // and the move to GameOver.
        WinLevel(40, 0, 90f, 100, 100);
        EngineHost.Run(20f);

        Assert.Equal("GameOver", ActiveScene);
        Assert.True(GodController.hasWon);
        // Worked, d 1: score 200000, upgrade gold (100 + 5)·2·40 = 8400, 2 bossbeam and 4 winwood.
        Assert.Equal(100000 * (difficulty + 1), GodController.arcScore);
        Assert.Equal((100 + 5) * (difficulty + 1) * 40, GodController.upgradeResource.gold);
        Assert.Equal(difficulty + 1, GodController.upgradeResource.bossbeam);
        Assert.Equal(2 * (difficulty + 1), GodController.upgradeResource.winwood);
        Assert.True(GodController.GAMEUNLOCK.CheckUnlocked(1) > 0);
        Assert.True(Object.FindObjectOfType<GameOverControl>().facebookShareButton.activeSelf);

        Tap(button);
        if (next == "Unlocks")
        {
            EngineHost.Step();
            Assert.Equal("Unlocks", ActiveScene);
            Assert.Equal("ARCHARD", GodController.unlockWHICH);
            // Slot 24 of the saved unlock list is now 999.
            Assert.Equal("999", PlayerPrefs.GetString("UNLOCKfeatures").Split('|')[24]);
        }
        else
        {
            EngineHost.Step();
            Assert.Equal("FreeChests", ActiveScene);
            // FreeChests continues through Loading to the row's scene.
            Object.FindObjectOfType<FreeChestDirector>().HandleContinue();
            EngineHost.Run(0.1f);
            Assert.Equal(new[] { "FreeChests", "Loading", next }, loaded.GetRange(loaded.Count - 3, 3));
        }
        NoErrors();
    }

    // ---- 6. high scores ----

    [Fact]
    public void HighScoresShowArcadeRecordsPerDifficultyAndCampaignRecords()
    {
        // Records for difficulty 1 and a campaign turns record.
        PlayerPrefs.SetInt("AThighestScore1", 123000);
        PlayerPrefs.SetInt("ATlevelReached1", 12);
        PlayerPrefs.SetFloat("ATfastestTime1", 75.5f);
        PlayerPrefs.SetInt("CAMPRECturns1-1-1", 40);
        Launch();
        Tap("HighScores");
        EngineHost.Step();
        Assert.Equal("HighScores", ActiveScene);

        HallofFameDirector h = Object.FindObjectOfType<HallofFameDirector>();
        Assert.Equal("[FF0000]Arcade Mode[-]", h.headerText.text);
        // The screen opens on difficulty 0, which has no records; one step right shows Medium's.
        Assert.StartsWith("Best Score: 0\n", h.bodyText.text);
        h.HandleDifficultyRight();
        Assert.Equal("[FFFF00]Difficulty: Medium[-]", h.difficultyText.text);
        Assert.StartsWith("Best Score: 123000\nHighest Level: 12\n", h.bodyText.text);
        // 75.5 s shows as 1:15.
        Assert.EndsWith("Fastest Level: 1:15", h.bodyText.text);
        // One step right in game type leaves arcade for campaign 1-1.
        h.HandleGametypeRight();
        Assert.Equal("[FFFF00]Campaign 1-1[-]", h.headerText.text);
        Assert.Contains("Turns Used: 40", h.bodyText.text);

        // Worldwide and achievement leave the scene unchanged after 0.6 s, and Back returns to
        // StartGame.
        h.HandleWorldwide();
        h.HandleAchievement();
        EngineHost.Run(0.6f);
        Assert.Equal("HighScores", ActiveScene);
        h.HandleBack();
        EngineHost.Step();
        Assert.Equal("StartGame", ActiveScene);
        NoErrors();
    }

    // ---- helpers ----

    /// <summary>Saves feature unlocks (slot, value pairs) as GameUnlock saves them; the rest as on a first launch.</summary>
    static void SaveUnlocks(params int[] slotValue)
    {
        // Slot 0 is always 1. The arguments are read in pairs, so an odd count throws on the last
        // read.
        GameUnlock u = new GameUnlock();
        u.gameUnlocks[0] = 1;
        for (int i = 0; i < slotValue.Length; i += 2) u.gameUnlocks[slotValue[i]] = slotValue[i + 1];
        u.SaveGame();
    }

    static void OpenArcadeMenu()
    {
        // Launch, then the game-type and arcade menus, waiting 1.2 s after each tap.
        Launch();
        Tap("GameType");
        EngineHost.Run(1.2f);
        Tap("ViewArcade");
        EngineHost.Run(1.2f);
    }

    /// <summary>The app restarts (a new process: the run's values are gone) and opens the arcade menu.</summary>
    static void Relaunch()
    {
        // Difficulty 0 and fresh arcade values as at start-up. The centre tower is zeroed too, so
        // a restored 12 shows it came from the save.
        GodController.difficulty = 0;
        GodController.InitArcadeMode();
        GodController.botTowerCenterArmy = 0;
        OpenArcadeMenu();
    }

    /// <summary>As StartArcade begins a run.</summary>
    static void NewRun(int difficulty)
    {
        // Difficulty is set before InitArcadeMode, so the new run is made for it.
        GodController.difficulty = difficulty;
        GodController.InitArcadeMode();
    }

    /// <summary>What the battle leaves when it is won (GameController.Start and EndMatchArcade), then the victory screen.</summary>
    static void WinLevel(int level, int victory, float seconds, int gold, int goldAtStart)
    {
        // goldAtStart becomes arcGoldPrevious, and the level's gold is the difference, so equal
        // values mean none was earned.
        GodController.level = level;
        GodController.arcGoldPrevious = goldAtStart;
        GodController.arcGold = gold;
        GodController.arcVictory = victory;
        GodController.levelTime = seconds;
        Load("ArcadeVictory");
    }

    /// <summary>The shop at once, as on a return from the store or a tutorial.</summary>
    static void ShopAfterLevel(int level, int gold)
    {
        // ARCTIME makes the victory screen open the shop at once, and one step lets it do so, with
        // victory 0 in 90 s and nothing earned.
        GodController.unlockWHICH = "ARCTIME";
        WinLevel(level, 0, 90f, gold, gold);
        EngineHost.Step();
    }

    /// <summary>What the battle leaves when the player's towers fall, then the retry screen.</summary>
    static ArcadeRetryDirector LoseLevel(int level, int score)
    {
        // levelTime is 0, then the retry screen opens after one step.
        GodController.level = level;
        GodController.arcScore = score;
        GodController.levelTime = 0f;
        Load("ArcadeRetry");
        EngineHost.Step();
        return Object.FindObjectOfType<ArcadeRetryDirector>();
    }

    /// <summary>A power-up slot filled as the shop fills it.</summary>
    static void Bought(PowerUpBonus slot, int number)
    {
        // Copies the stats of PowerUpStats[number]; initTime 5 marks the slot as filled, since the
        // tests read 0 as empty.
        slot.Clone(GodController.PowerUpStats[number]);
        slot.initTime = 5f;
    }

    /// <summary>No script threw while the scenes ran (the messages show when one did).</summary>
    static void NoErrors() { Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors)); }

    /// <summary>
    /// The first victory control found.
    /// </summary>
    static ArcadeVictoryControl Victory() { return Object.FindObjectOfType<ArcadeVictoryControl>(); }

    static string Text(string name)
    {
        // The first TextMeshPro with that name, or null; the names the tests pass each occur once
        // on the victory screen.
        foreach (TMPro.TextMeshPro t in Object.FindObjectsOfType<TMPro.TextMeshPro>())
            if (t.name == name) return t.text;
        return null;
    }

    static string LastSound()
    {
        // The newest one-shot on the audio director's source; an empty list throws.
        List<AudioClip> shots = AudioDirector.current.audSource.oneShots;
        return shots[shots.Count - 1].name;
    }
}
