/*
 * Drives the tutorial through the start screen's menus and the lessons' battle scenes. It checks
 * prompts, the lesson and step on GodController, saved progress, and where each lesson returns to.
 * Menu tests tap Settings, Tutorial and the lesson arrows. Battle tests either start from the
 * start screen or use OpenLesson to set lesson, step and origin directly before loading the
 * Tutorial scene. NextUntil plays on, tapping Next, until a condition holds, and TowersFall ends a
 * test battle by bringing down one side's towers.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
    /// <summary>From the start screen: Settings, Tutorial, then the arrows to the lesson, and Start.</summary>
    static void StartLesson(int lesson)
    {
        OpenTutorialMenu();
        // Lesson n is n - 1 right-arrow taps from lesson 1.
        for (int i = 1; i < lesson; i++) Tap("TutorialsWhichRight");
        Tap("StartTutorial");
    }

    static void OpenTutorialMenu()
    {
        Tap("Settings");
        // A second after each tap lets the menu open before the next tap.
        EngineHost.Run(1f);
        Tap("Tutorial");
        EngineHost.Run(1f);
    }

    [Fact]
    public void TowerUpgradesLessonWalksThroughMyUpgradesThenReturnsToTheTutorialMenu()
    {
        UpgradeDirector ud = null;
        OnScene("MyUpgrades", () => ud = TutorialScenes.MyUpgrades());
        Launch();
        StartLesson(7);
        EngineHost.Step();
        Assert.Equal("MyUpgrades", ActiveScene);
        TutorialUISystem walk = ud.tutorialHolder.GetComponent<TutorialUISystem>();
        Assert.True(walk.tutorialWindow.gameObject.activeInHierarchy);
        // The first page carries the page counter [1/6] after its text.
        Assert.Equal("Tower Upgrades make every game stronger. [aaaaaa][1/6][-]", walk.tutorialText.text);

        // Pages 1 to 5 flip to the screen their channel names: Goblin shows screen 1, MageTower 2,
        // CampaignTower 3, Currency 5 and BackUpgrade 0.
        int[] screenShown = { 1, 2, 3, 5, 0 };
        for (int page = 1; page < TutorialScenes.UpgradePages.Length; page++)
        {
            walk.TutorialNext();
            Assert.StartsWith(TutorialScenes.UpgradePages[page][0], walk.tutorialText.text);
            Assert.True(ud.screens[screenShown[page - 1]].activeSelf);
        }
        // The last page's button reads Close. Pressing it leaves for StartGame and saves
        // upgradeTutorialSkip as 1, and a second later 7. Tower Upgrades is on screen again.
        Assert.Equal("Close", walk.nextButtonText.text);
        walk.TutorialNext();
        EngineHost.Run(0.2f);

        Assert.Equal("StartGame", ActiveScene);
        Assert.Equal(1, PlayerPrefs.GetInt("upgradeTutorialSkip"));
        EngineHost.Run(1f);
        Assert.Contains("7. Tower Upgrades", Scenes.TextsOnScreen());
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(0, 0, "Tutorial", 1)]
    [InlineData(5, 0, "Tutorial", 6)]
    [InlineData(6, 0, "MyUpgrades", 7)]
    [InlineData(7, 0, "Tutorial", 8)]
    [InlineData(0, 1, "Tutorial", 11)]
    public void EachTutorialSelectionStartsItsLesson(int rights, int lefts, string scene, int lesson)
    {
        // Both destination scenes have empty builders, since only the scene change and the values
        // set on the way are checked.
        OnScene("Tutorial", () => { });
        OnScene("MyUpgrades", () => { });
        Launch();
        OpenTutorialMenu();
        // The arrows wrap. No taps is lesson 1, five rights lesson 6, six rights lesson 7 (which
        // opens MyUpgrades rather than Tutorial), seven rights lesson 8, and one left from lesson
        // 1 is lesson 11.
        for (int i = 0; i < rights; i++) Tap("TutorialsWhichRight");
        for (int i = 0; i < lefts; i++) Tap("TutorialsWhichLeft");
        Assert.Contains(Scenes.TextsOnScreen(), t => t.StartsWith(lesson + ". "));
        Tap("StartTutorial");

        Assert.Equal(scene, ActiveScene);
        Assert.Equal("MAINTUT", GodController.unlockWHICH);
        Assert.Equal(lesson, PlayerPrefs.GetInt("SAVEtutorialLevel"));
        // Battle lessons also set the tutorial game type, the level to the lesson, and the step to
        // 0.
        if (scene == "Tutorial")
        {
            Assert.Equal(GodController.GameType.Tutorial, GodController.gameType);
            Assert.Equal(lesson, GodController.level);
            Assert.Equal(0, GodController.tutorialState);
        }
    }

    // ---------------------------------------------------------------- the battle lessons

    static TutorialPopup Popup() { return UnityEngine.Object.FindObjectOfType<TutorialPopup>(); }

    /// <summary>
    /// Null when no popup is open, which NextUntil and the tests read as the popup having closed.
    /// </summary>
    static string Prompt()
    {
        TutorialPopup tp = Popup();
        return tp == null ? null : tp.textmesh.text;
    }

    /// <summary>Taps the popup's Next button (the battle takes it only 0.3 s after the last one).</summary>
    static void Next()
    {
        // Waiting 0.35 s first puts each tap past the 0.3 s gap, so consecutive Next calls each
        // land after it.
        EngineHost.Run(0.35f);
        Tap("TutorialButton");
    }

    /// <summary>Plays on, tapping Next whenever the popup offers it, until done (at most a minute of play).</summary>
    static void NextUntil(Func<bool> done)
    {
        // Each pass moves time on by 0.35 s, through Next or Run. The 60 s limit therefore allows
        // about 172 passes before the assert fails, naming the lesson, step and prompt reached.
        for (float t = 0f; !done(); t += 0.35f)
        {
            Assert.True(t < 60f, "stuck at lesson " + GodController.level + " step " + GodController.tutorialState + ": " + Prompt());
            if (EngineHost.FindCollider("TutorialButton") != null) Next();
            else EngineHost.Run(0.35f);
        }
    }

    static bool PromptStarts(string text)
    {
        string p = Prompt();
        return p != null && p.StartsWith(text);
    }

    /// <summary>Opens a lesson as the start screen does (InitTutorialMode, the lesson, its step), from where unlockWHICH says.</summary>
    static void OpenLesson(int lesson, int step = 0, string from = "MAINTUT")
    {
        // Assets come before Launch. unlockWHICH is set before InitTutorialMode, and level and
        // step after it, all before Load, so the Tutorial scene opens at the given lesson, step
        // and origin.
        BattleScene.Assets();
        Launch();
        OnScene("Tutorial", TutorialBattle.Build);
        GodController.unlockWHICH = from;
        GodController.InitTutorialMode();
        GodController.level = lesson;
        GodController.tutorialState = step;
        // Lesson 10 needs its three skills registered before the scene is built.
        if (lesson == 10) TutorialBattle.Skills();
        Load("Tutorial");
        EngineHost.Step();
    }

    /// <summary>
    /// Every tower of one side (tag HomeTower or EnemyTower) takes a killing blow and falls; then
    /// the battle is checked, as the next unit to march into the castle has it checked.
    /// </summary>
    static void TowersFall(string tag)
    {
        // Each tower of the tag takes 999999 in every damage argument.
        foreach (TowerAI tower in UnityEngine.Object.FindObjectsOfType<TowerAI>())
            if (tower.CompareTag(tag)) tower.Damage(999999, 999999, 1, null, 999999);
        EngineHost.Run(0.6f);
        // GameCheck is called directly because no unit marches in, and two steps let the win or
        // loss take effect.
        GameController.current.GameCheck();
        EngineHost.Step();
        EngineHost.Step();
    }

    static int BoonedTroops()
    {
        // Counts friendly soldiers whose boon effect is on.
        return UnityEngine.Object.FindObjectsOfType<SolderFX>().Count(f => f.transform.parent.CompareTag("Friendly") && f.boonFX.activeSelf);
    }

    [Fact]
    public void SpellcastingLessonPlaysItsDemoThenStartsTheBlueTest()
    {
        BattleScene.Assets();
        Launch();
        OnScene("Tutorial", TutorialBattle.Build);
        // Tapping GameType on the start screen begins lesson 1. Its demo boons the troops before
        // the effect prompt, then the tutorial moves on to lesson 2 and saves 2 as tutorial
        // progress.
        Tap("GameType");
        EngineHost.Step();
        Assert.Equal("Welcome to Wizard Training! I will be teaching you the arts of wizardry!", Prompt());

        NextUntil(() => PromptStarts("The troops on the battlefield will then receive the effect"));
        Assert.True(BoonedTroops() > 0);

        NextUntil(() => GodController.level == 2 && Prompt() != null);
        Assert.Equal("<color=yellow>Now it's your turn!</color>\nDestroy the top towers by powering your troops with spells!", Prompt());
        Assert.Equal(2, PlayerPrefs.GetInt("SAVEtutorialLevel"));
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(2, 0, "<color=yellow>Now it's your turn!</color>")]
    [InlineData(3, 0, "<color=yellow>GREAT JOB!</color>")]
    [InlineData(4, 0, "<color=yellow>Time for battle!</color>")]
    [InlineData(5, 0, "<color=yellow>Well played!</color>")]
    [InlineData(5, 3, "Next, let's find some powerups!")]
    [InlineData(6, 0, "<color=yellow>You're ready for the final test!</color>")]
    [InlineData(7, 0, "<color=yellow>Excellent work!</color>")]
    [InlineData(7, 2, "The past five whole minutes of training")]
    [InlineData(8, 0, "Welcome back! Now we will learn about traps!")]
    [InlineData(9, 0, "Mining Mode is your primary way of making gold")]
    [InlineData(10, 0, "The 3-Skill Column is a reusable sidebar")]
    [InlineData(11, 0, "Runes are battlefield structures")]
    public void EachLessonStartsAtItsStep(int lesson, int step, string prompt)
    {
        OpenLesson(lesson, step);
        Assert.StartsWith(prompt, Prompt());
        // Each starting step offers a way on: either the Next button or the tutorial chest.
        Assert.True(EngineHost.FindCollider("TutorialButton") != null || EngineHost.FindCollider("TutorialChest") != null);
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(2, "Uh oh, it looks like that battle didn't turn out too well...")]
    [InlineData(4, "Uh oh, that didn't go as planned...")]
    public void AFailedTestLessonReloadsWithHintsThenFightsAgain(int lesson, string uhOh)
    {
        OpenLesson(lesson);
        // Once the popup closes, the test battle is underway. Losing every home tower restarts the
        // same lesson with its three hint pages, after which the fight resumes with DOCILE false.
        NextUntil(() => Popup() == null);
        Assert.True(GodController.UNDERWAY);
        TowersFall("HomeTower");

        Assert.Equal(lesson, GodController.level);
        Assert.Equal(uhOh, Prompt());
        Next();
        Assert.Equal("Make sure you are tapping at least 2 matching colors first...", Prompt());
        Next();
        Assert.Equal("Then place your finger on the spell and SWIPE it towards the field.", Prompt());
        Next();
        Assert.Equal("Tapping and swiping one spell at a time will help the enemy, so we don't want that!", Prompt());
        NextUntil(() => Popup() == null);
        Assert.Equal(lesson, GodController.level);
        Assert.False(GodController.DOCILE);
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(2, "<color=yellow>GREAT JOB!</color>")]
    [InlineData(4, "<color=yellow>Well played!</color>")]
    [InlineData(6, "<color=yellow>Excellent work!</color>")]
    public void WinningATestLessonStartsTheNext(int lesson, string next)
    {
        OpenLesson(lesson);
        NextUntil(() => Popup() == null);
        // Destroying the enemy towers wins, and the next lesson starts with its greeting.
        TowersFall("EnemyTower");
        Assert.Equal(lesson + 1, GodController.level);
        Assert.StartsWith(next, Prompt());
        Assert.Empty(EngineHost.Errors);
    }

    static int SavedUnlock(int slot)
    {
        // Reads one pipe-separated slot of UNLOCKfeatures as an int. With nothing saved, the
        // default has five slots, so slot 23 gives -1 through ElementAtOrDefault's null.
        return int.Parse(PlayerPrefs.GetString("UNLOCKfeatures", "1|-1|-1|-1|-1").Split('|').ElementAtOrDefault(slot) ?? "-1");
    }

    [Fact]
    public void GraduationGivesItsChestUnlocksTheModesAndAnnouncesThem()
    {
        OnScene("Unlocks", () => UnlockScenes.Build());
        // Lesson 7 is opened with an empty origin, and it ends in Unlocks.
        OpenLesson(7, 0, string.Empty);
        Assert.StartsWith("<color=yellow>Excellent work!</color>", Prompt());
        Next();
        Assert.StartsWith("I suppose a graduation gift is in order.", Prompt());
        Assert.Null(EngineHost.FindCollider("TutorialButton"));
        // Slot 23 reads 2 while the graduation chest waits, with no Next button until the chest is
        // claimed. Claiming gives exactly one kind of reward, and at the end slot 23 is 999 and
        // Campaign Mode is announced.
        Assert.Equal(2, SavedUnlock(23));

        UnlockTests.ClaimFreeChest("TutorialChest");
        Assert.Equal(1, UnlockTests.SavedResources().Count(r => r > 0) + UnlockTests.SavedContracts());
        Assert.StartsWith("The past five whole minutes of training", Prompt());

        NextUntil(() => ActiveScene != "Tutorial");
        Assert.Equal("Unlocks", ActiveScene);
        Assert.Equal(999, SavedUnlock(23));
        EngineHost.Step();
        Assert.Contains("Campaign Mode", Scenes.TextsOnScreen());
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(5, -1, "<color=yellow>Well played!</color>", true)]
    [InlineData(5, 1, "Next, let's find some powerups!", false)]
    [InlineData(7, 1, "I suppose a graduation gift is in order.", true)]
    [InlineData(7, 2, "The past five whole minutes of training", false)]
    [InlineData(7, 999, null, false)]
    public void AChestAlreadyClaimedIsNotGivenAgain(int lesson, int unlock23, string prompt, bool chest)
    {
        // Slot 23 is saved before the lesson opens. For lesson 5, -1 shows the chest and 1 skips
        // to the powerups prompt. For lesson 7, 1 shows the chest, 2 skips to the next prompt, and
        // 999 sends the player straight to StartGame.
        GodController.GAMEUNLOCK.SetUnlock(23, unlock23);
        GodController.GAMEUNLOCK.SaveGame();
        OpenLesson(lesson, 0, string.Empty);
        // Lesson 7 opens at Excellent work! and reaches its chest step only after one Next.
        if (lesson == 7) Next();
        EngineHost.Step();
        if (prompt == null) Assert.Equal("StartGame", ActiveScene);
        else Assert.StartsWith(prompt, Prompt());
        Assert.Equal(chest, EngineHost.FindCollider("TutorialChest") != null);
    }

    [Fact]
    public void SkillLessonWaitsForASkillCastOnALane()
    {
        OpenLesson(10);
        NextUntil(() => PromptStarts("To use a skill:"));
        // The Next button stays gone until a skill is cast: Skill1 first, then the centre lane
        // arrow.
        Assert.Null(EngineHost.FindCollider("TutorialButton"));
        Tap("Skill1");
        Tap("arrow-center");
        EngineHost.Step();
        Assert.StartsWith("Well done!", Prompt());
        Assert.NotNull(EngineHost.FindCollider("TutorialButton"));
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(8, "ARCTIME", "ArcadeVictory")]
    [InlineData(8, "TRAPUNLOCKED", "MyUpgrades")]
    [InlineData(8, "MAINTUT", "StartGame")]
    [InlineData(9, "MAINTUT", "StartGame")]
    [InlineData(10, "ARCTIME", "ArcadeVictory")]
    [InlineData(10, "CAMPTUTDONE", "StartGame")]
    [InlineData(11, "MAINTUT", "StartGame")]
    // Any other flag is a campaign screen's (no such opening is written in the game's code yet).
    [InlineData(11, "CAMPAIGN", "CampaignPreBattle")]
    public void FinishingALaterLessonReturnsWhereItWasOpenedFrom(int lesson, string from, string scene)
    {
        if (scene != "StartGame") OnScene(scene, () => { });
        OpenLesson(lesson, 0, from);
        // Lesson 10 stops at its skill prompt, so the cast is made before playing on to the end.
        NextUntil(() => ActiveScene != "Tutorial" || PromptStarts("To use a skill:"));
        if (ActiveScene == "Tutorial")
        {
            Tap("Skill1");
            Tap("arrow-center");
            NextUntil(() => ActiveScene != "Tutorial");
        }
        Assert.Equal(scene, ActiveScene);
        // unlockWHICH is kept only for the MAINTUT and ARCTIME origins and is cleared for the
        // others. ARCTIME and the campaign origin also set the matching game type.
        Assert.Equal(from == "MAINTUT" || from == "ARCTIME" ? from : string.Empty, GodController.unlockWHICH);
        if (scene == "ArcadeVictory") Assert.Equal(GodController.GameType.Arcade, GodController.gameType);
        if (scene == "CampaignPreBattle") Assert.Equal(GodController.GameType.Campaign, GodController.gameType);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ArcadeLevelOneShowsTheMatchThenTheSwipeHintUntilSkipped()
    {
        BattleScene.Assets();
        Launch();
        // Arcade level one shows the match hint, then after 5 s the swipe hint. The battle does
        // not start until SkipTutorial is tapped, which removes the hint and its button.
        GodController.InitArcadeMode();
        OnScene("ArcadeGo", TutorialBattle.ArcadeWithHints);
        Load("ArcadeGo");
        EngineHost.Step();
        Assert.NotNull(GameObject.Find("TutorialMatch(Clone)"));
        Assert.False(GodController.UNDERWAY);

        EngineHost.Run(5.1f);
        Assert.Null(GameObject.Find("TutorialMatch(Clone)"));
        Assert.NotNull(GameObject.Find("TutorialSwipe(Clone)"));
        Assert.False(GodController.UNDERWAY);

        Tap("SkipTutorial");
        EngineHost.Step();
        Assert.Null(GameObject.Find("TutorialSwipe(Clone)"));
        Assert.Null(EngineHost.FindCollider("SkipTutorial"));
        Assert.True(GodController.UNDERWAY);
        Assert.Empty(EngineHost.Errors);
    }
}
