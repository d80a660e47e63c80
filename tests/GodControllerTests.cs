using UnityEngine;
using Xunit;

/// <summary>
/// The GodController rules the screens rest on: an arcade run saved on the between-levels screen
/// comes back whole after a new launch, a cleared save slot stays empty, and the spell table grows
/// with the bullet level. (The start screen's settings coming back are in StartTests.)
/// </summary>
public class GodControllerTests : GameTest
{

    /// <summary>
    /// The ArcadeVictory scene as far as its script needs: the shop's four power-up slots and two
    /// result rows, and the pause menu's Save button.
    /// </summary>
    static void BuildArcadeVictory()
    {
        MainCamera();
        ArcadeVictoryControl victory = new GameObject("ArcadeVictoryControl").AddComponent<ArcadeVictoryControl>();
        victory.powerUPs = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            victory.powerUPs[i] = new GameObject("PowerUp" + i);
            victory.powerUPs[i].AddComponent<SpriteRenderer>();
        }
        victory.rowText = new[] { new GameObject("Row1").AddComponent<TMPro.TextMeshPro>(), new GameObject("Row2").AddComponent<TMPro.TextMeshPro>() };
        EngineHost.Wire(victory);
        Button("BUTTONSsave", new Vector3(0f, -3f, -1f));
    }

    /// <summary>Plays out the end of a won level at this difficulty and saves the run from the pause menu.</summary>
    void SaveRunOnTheVictoryScreen(int difficulty, int level)
    {
        OnScene("ArcadeVictory", BuildArcadeVictory);
        GodController.InitArcadeMode();
        GodController.difficulty = difficulty;
        GodController.level = level;
        GodController.arcGold = 321;
        GodController.arcScore = 4567;
        GodController.soldierLevel = 3;
        GodController.buffLevel = 2;
        GodController.powerUP1bns.Clone(GodController.PowerUpStats[5]);
        GodController.powerUP1bns.initTime = 12f;
        GodController.powerUP3bns.Clone(GodController.PowerUpStats[8]);
        GodController.powerUP3bns.initTime = 30f;
        GodController.friendlySkills[0] = 3;
        GodController.friendlySkills[1] = 7;
        GodController.friendlySkills[3] = 12;
        GodController.botTowerLeftArmy = GodController.botTowerCenterArmy = GodController.botTowerRightArmy = 21;
        GodController.arcadeTrapUnlock = 999;
        GodController.NOTRAPS = false;

        Load("ArcadeVictory");
        EngineHost.Step();
        Tap("BUTTONSsave");
        EngineHost.Run(0.1f);
        Assert.Equal("StartGame", ActiveScene);
    }

    [Fact]
    public void ARunSavedOnTheVictoryScreenComesBackWholeAfterANewLaunch()
    {
        Launch();
        SaveRunOnTheVictoryScreen(1, 4);

        NewProcess();
        Launch();
        // As the start screen's Resume button does.
        GodController.InitArcadeMode();
        GodController.RestoreGame(1);

        Assert.Equal(1, GodController.difficulty);
        Assert.Equal(4, GodController.level);
        Assert.Equal(321, GodController.arcGold);
        Assert.Equal(4567, GodController.arcScore);
        Assert.Equal(3, GodController.soldierLevel);
        Assert.Equal(2, GodController.buffLevel);
        Assert.Equal("Heal", GodController.powerUP1bns.name);
        Assert.NotEqual(0f, GodController.powerUP1bns.initTime);
        Assert.Equal(0f, GodController.powerUP2bns.initTime);
        Assert.Equal("Speed", GodController.powerUP3bns.name);
        Assert.Equal(0.15f, GodController.powerUP3bns.speedUpAmt);
        Assert.Equal(0f, GodController.powerUP4bns.initTime);
        Assert.Equal(new[] { 3, 7, -1, 12 }, GodController.friendlySkills);
        Assert.Equal(21, GodController.botTowerLeftArmy);
        Assert.Equal(21, GodController.botTowerCenterArmy);
        Assert.Equal(21, GodController.botTowerRightArmy);
        Assert.Equal(999, GodController.arcadeTrapUnlock);
        Assert.False(GodController.NOTRAPS);
        Assert.Equal(-1, GodController.arcadeSkillUnlock);
        Assert.Equal(GodController.GameType.Arcade, GodController.gameType);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ANewRunClearsOnlyItsOwnDifficultysSaveSlotForGood()
    {
        StartScenes.SavedUnlocks(23);
        Launch();
        SaveRunOnTheVictoryScreen(0, 2);
        SaveRunOnTheVictoryScreen(1, 4);

        NewProcess();
        Launch();
        Tap("GameType");
        EngineHost.Run(1.5f);
        Tap("ViewArcade");
        EngineHost.Run(1.5f);
        Tap("Arcade-MoreDiff");
        Assert.Contains("Resume Level 5", StartScenes.Shown());
        Tap("StartArcade");
        EngineHost.Run(0.1f);
        Assert.Equal("ArcadeSelector", ActiveScene);

        NewProcess();
        Launch();
        Assert.Equal(0, GodController.SAVElevel[1]);
        Assert.Equal(2, GodController.SAVElevel[0]);
        Tap("GameType");
        EngineHost.Run(1.5f);
        Tap("ViewArcade");
        EngineHost.Run(1.5f);
        Assert.Contains("Resume Level 3", StartScenes.Shown());
        Tap("Arcade-MoreDiff");
        Assert.Contains("No Save", StartScenes.Shown());

        // Resume does nothing on an empty slot.
        Tap("ArcadeResume");
        EngineHost.Run(0.1f);
        Assert.Equal("StartGame", ActiveScene);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// The fireball spell (SpellBullet type 0: table entry 4 at bonus 3, plus 150) as a battle
    /// fires it after the bullet level is set; the reaper's kill marker never changes.
    /// </summary>
    [Theory]
    [InlineData(GodController.GameType.Arcade, 0, 0, 50)]      // a new arcade level, no spell ranks
    [InlineData(GodController.GameType.Arcade, 2, 0, 75)]      // two spell ranks bought in the shop: +25% each
    [InlineData(GodController.GameType.TwoPlayer, 0, 2, 75)]   // a duel starts at bullet level 2
    [InlineData(GodController.GameType.TwoPlayer, 0, 5, 112)]  // three minutes into a duel
    public void TheBulletLevelRaisesWhatTheSpellsDo(GodController.GameType mode, int spellRanks, int levels, int fireball)
    {
        if (mode == GodController.GameType.Arcade)
        {
            GodController.InitArcadeMode();
            GodController.buffLevel = spellRanks;
            // The shop's Next Level, twice: the level is set again from the base, not stacked.
            GodController.NextLevel();
            GodController.NextLevel();
        }
        else
        {
            GodController.InitTwoPlayerMode();
            GodController.LevelUpBullets(levels);
            GodController.LevelUpBullets(levels);
        }

        Assert.Equal(fireball, GodController.BulletStats[4].damage);
        Assert.Equal(100000, GodController.BulletStats[7].damage);
        SpellBullet spell = new GameObject("Spell").AddComponent<SpellBullet>();
        spell.LaunchBullet("Enemy");
        Assert.Equal(fireball * 3 + 150, spell.tempBul.damage);
        Assert.Empty(EngineHost.Errors);
    }
}
