/*
 * Launches the game from the splash to the start screen and drives its menus by tapping named
 * buttons. It covers settings, welcome hints, the tutorial list, two-player options, arcade
 * difficulty, navigation and quitting. What the player sees is read back as on-screen texts
 * through Shown. Tests that check persistence call NewProcess and Launch again, then read the
 * restored values from GodController statics, the audio source or the menu texts. Tests that reach
 * the game-type menus first save unlock slot 23. Slot 24 additionally unlocks Hard arcade
 * difficulty, and slot 25 unlocks 3-skill columns.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's start (NRSplash to StartGame) and the start screen's own jobs, driven by taps as a
/// player would, on the scenes the start program builds.
/// </summary>
public class StartTests : GameTest
{

    /// <summary>Taps a button that slides a new menu in, and waits until it has.</summary>
    static void Open(string button)
    {
        Tap(button);
        // 1.5 s covers the slide-in. Buttons that only change a label are tapped with a plain Tap.
        EngineHost.Run(1.5f);
    }

    static List<string> Shown() { return StartScenes.Shown(); }

    [Fact]
    public void LaunchGoesFromTheSplashToTheStartScreenWithTheSavedSettings()
    {
        // Saved before Launch so the splash reads them on start-up.
        PlayerPrefs.SetFloat("SETsoundVolume", 0.2f);
        PlayerPrefs.SetFloat("SETmusicVolume", 0.4f);

        Launch();

        Assert.Equal("StartGame", ActiveScene);
        Assert.Equal(0.2f, GodController.soundVolume);
        Assert.Equal(0.4f, GodController.musicVolume);
        // The splash's singletons live on into the start screen, the audio with the saved volume.
        Assert.Equal(0.2f, AudioDirector.current.audSource.volume);
        Assert.True(MedalSystem.current != null);
        Assert.True(AdFreeClock.stopwatch != null);
        // The welcome text begins with "Welcome to " and is followed by a name.
        Assert.Contains(Shown(), t => t.StartsWith("Welcome to "));
        Assert.Contains(Application.version, Shown());
        Assert.Contains("Settings", Scenes.ButtonsOnScreen());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheWelcomeTextGivesWayToAHintEveryNineSecondsAndOnATap()
    {
        Launch();
        // The private hints array is read by reflection, so hints can be checked by membership
        // without copying the list here.
        string[] hints = (string[])typeof(StartGameInit).GetField("hints", BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(Object.FindObjectOfType<StartGameInit>());
        TMPro.TextMeshPro scroller = GameObject.Find("Scroller").GetComponent<TMPro.TextMeshPro>();

        // At 6.5 s the welcome text still shows. One more second brings the first hint.
        EngineHost.Run(6.5f);
        Assert.StartsWith("Welcome to ", scroller.text);
        EngineHost.Run(1f);
        string first = scroller.text;
        Assert.Contains(first, hints);

        Tap("Button-ShowHints");
        string tapped = scroller.text;
        Assert.Contains(tapped, hints);
        // A tap always picks a hint different from the one showing.
        Assert.NotEqual(first, tapped);
        // The tap restarts the timer: the next hint comes nine seconds after it, not before.
        EngineHost.Run(8.5f);
        Assert.Equal(tapped, scroller.text);
        // 8.5 + 0.6 = 9.1 s after the tap, just past nine seconds, so the next hint has come.
        EngineHost.Run(0.6f);
        Assert.NotEqual(tapped, scroller.text);
        Assert.Contains(scroller.text, hints);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SettingsChangeTheVolumesAndTutorialsAndKeepThemForTheNextLaunch()
    {
        PlayerPrefs.SetInt("upgradeTutorialSkip", 1);
        Launch();
        Open("Settings");
        // Both volumes, music and sound, start at 5/5.
        Assert.Equal(2, Shown().FindAll(t => t == "volume 5/5").Count);

        // Two MusicLeft taps take music to 3/5. Three SoundLeft taps take sound to 2/5.
        Tap("MusicLeft");
        Tap("MusicLeft");
        Tap("SoundLeft");
        Tap("SoundLeft");
        Tap("SoundLeft");
        Assert.Contains("volume 3/5", Shown());
        Assert.Contains("volume 2/5", Shown());
        // Sound at 2/5 is 0.4 of full, so the audio source follows the sound setting. It is
        // compared to 3 decimal places.
        Assert.Equal(0.4f, AudioDirector.current.audSource.volume, 3);

        Tap("TutorialsLeft");
        Assert.Contains("Tutorial:\nOFF", Shown());
        Tap("TutorialsRight");
        Assert.Contains("Tutorial:\nON", Shown());
        // Switching tutorials back on also clears the upgrade screen's "skip" choice.
        Assert.Equal(0, PlayerPrefs.GetInt("upgradeTutorialSkip", 1));
        // A further tap turns tutorials off again, which is why the restart finds showTutorial
        // false while upgradeTutorialSkip stays 0.
        Tap("TutorialsRight");
        Assert.Empty(EngineHost.Errors);

        NewProcess();
        Launch();
        Assert.Equal(0.4f, AudioDirector.current.audSource.volume, 3);
        Assert.False(GodController.showTutorial);
        Assert.Equal(0, GodController.upgradeTutorialSkip);
        Open("Settings");
        Assert.Contains("volume 3/5", Shown());
        Assert.Contains("volume 2/5", Shown());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheTutorialMenuStepsThroughLessonsOneToElevenAndRemembersTheOneStarted()
    {
        Launch();
        Open("Settings");
        Open("Tutorial");
        Assert.Contains("1. Spellcasting 101", Shown());

        // Eleven right taps walk lessons 2 to 11 and then wrap back to 1.
        string[] lessons = { "2. Blue Combat Test", "3. Spell Colors", "4. Red/Blue/Green Test", "5. Powerups and Yellows",
            "6. Combat Test", "7. Tower Upgrades", "8. Traps", "9. Mining", "10. 3-Skill Column", "11. Runes & Doom", "1. Spellcasting 101" };
        foreach (string lesson in lessons)
        {
            Tap("TutorialsWhichRight");
            Assert.Contains(lesson, Shown());
        }
        // Going left from lesson 1 wraps to 11.
        Tap("TutorialsWhichLeft");
        Assert.Contains("11. Runes & Doom", Shown());

        Tap("StartTutorial");
        Assert.Equal("Tutorial", ActiveScene);
        // The chosen lesson's number becomes GodController.level.
        Assert.Equal(11, GodController.level);

        NewProcess();
        Launch();
        Open("Settings");
        Open("Tutorial");
        Assert.Contains("11. Runes & Doom", Shown());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TwoPlayerOptionsCycleTheRoundsAndTheTimeLimitWhichIsKept()
    {
        StartScenes.SavedUnlocks(23);
        Launch();
        Open("GameType");
        Open("2-Player");
        // Defaults: best of 3, and a 3:00 time limit.
        Assert.Contains("Rounds:\nBest of 3", Shown());
        Assert.Contains("Time Limit:\n3:00", Shown());

        // Going right cycles 3, 5, 7, 9 and back to 3, skipping 1.
        foreach (int best in new[] { 5, 7, 9, 3 })
        {
            Tap("RoundsRight");
            Assert.Contains("Rounds:\nBest of " + best, Shown());
        }
        // Leftward the count also reaches 1 before it wraps to 9.
        Tap("RoundsLeft");
        Assert.Contains("Rounds:\nBest of 1", Shown());
        Tap("RoundsLeft");
        Assert.Contains("Rounds:\nBest of 9", Shown());

        // Left from 3:00 goes to 2:00 and then wraps to 10:00. Right from 10:00 wraps back to
        // 2:00, so these two are the ends of the list.
        Tap("TilesLeft");
        Tap("TilesLeft");
        Assert.Contains("Time Limit:\n10:00", Shown());
        Tap("TilesRight");
        Assert.Contains("Time Limit:\n2:00", Shown());
        Assert.Empty(EngineHost.Errors);

        NewProcess();
        Launch();
        Open("GameType");
        Open("2-Player");
        // After the restart the time limit is checked, and the saved 2:00 comes back.
        Assert.Contains("Time Limit:\n2:00", Shown());
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(false, " [Defeat Campaign to Unlock]", " [Defeat Campaign to Unlock]", 0)]
    [InlineData(true, "Off", "On", 1)]
    public void TheThreeSkillColumnsSwitchOnlyOnceUnlocked(bool unlocked, string before, string after, int saved)
    {
        if (unlocked) StartScenes.SavedUnlocks(23, 25);
        else StartScenes.SavedUnlocks(23);
        Launch();
        Open("GameType");
        Open("2-Player");
        Assert.Contains("3-Skill Columns:\n" + before, Shown());

        Tap("SkillsRight");
        Assert.Contains("3-Skill Columns:\n" + after, Shown());
        // The default here is -1, so even the locked case shows the key was written with 0.
        Assert.Equal(saved, PlayerPrefs.GetInt("2PSKILLSALLOWED", -1));

        NewProcess();
        Launch();
        // On relaunch the saved choice is loaded into GodController.skillsAllowed2P.
        Assert.Equal(saved, GodController.skillsAllowed2P);
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(false, "Difficulty:\nHard [LOCKED]", "StartGame")]
    [InlineData(true, "Difficulty:\nHard", "ArcadeSelector")]
    public void TheArcadeMenuStepsThroughTheDifficultiesAndHardIsLockedUntilUnlock24(bool unlocked, string hard, string sceneFromHard)
    {
        if (unlocked) StartScenes.SavedUnlocks(23, 24);
        else StartScenes.SavedUnlocks(23);
        Launch();
        Open("GameType");
        Open("ViewArcade");
        Assert.Contains("Difficulty:\nEasy", Shown());
        Assert.Contains("No Save", Shown());

        // Difficulty goes Easy, Normal, Hard and wraps to Easy. Less from Easy wraps back to Hard.
        Tap("Arcade-MoreDiff");
        Assert.Contains("Difficulty:\nNormal", Shown());
        Tap("Arcade-MoreDiff");
        Assert.Contains(hard, Shown());
        Tap("Arcade-MoreDiff");
        Assert.Contains("Difficulty:\nEasy", Shown());
        Tap("Arcade-LessDiff");
        Assert.Contains(hard, Shown());

        // A locked Hard does not start the arcade, so the game stays on StartGame.
        Tap("StartArcade");
        EngineHost.Run(0.5f);
        Assert.Equal(sceneFromHard, ActiveScene);
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData("GameType ViewArcade StartArcade", "ArcadeSelector")]
    [InlineData("GameType 2-Player 2PStart", "2PBreak")]
    [InlineData("GameType Campaign", "CampaignMenu")]
    [InlineData("Store", "Storefront")]
    [InlineData("MyUpgrades", "MyUpgrades")]
    public void StartScreenButtonsLeadToTheirScenes(string taps, string scene)
    {
        StartScenes.SavedUnlocks(23);
        Launch();
        string[] names = taps.Split(' ');
        // Every tap but the last opens a sliding menu and waits for it to arrive.
        for (int i = 0; i < names.Length - 1; i++) Open(names[i]);

        Tap(names[names.Length - 1]);
        // The last tap changes the scene, and 0.1 s of frames is enough for the switch.
        EngineHost.Run(0.1f);

        Assert.Equal(scene, ActiveScene);
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheQuitButtonAndTheBackKeyQuit(bool button)
    {
        Launch();
        // Confirms that launching alone does not request a quit.
        Assert.False(Application.quitRequested);

        // Escape is the back key that the start screen treats as quit.
        if (button) Tap("QuitButton");
        else EngineHost.PressKey(KeyCode.Escape);

        Assert.True(Application.quitRequested);
        Assert.Empty(EngineHost.Errors);
    }
}
