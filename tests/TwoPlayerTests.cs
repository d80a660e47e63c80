using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The two-player duel on one device: from the start screen's options to 2PBreak (choices, shop,
/// Ready), the 2Player battle and its round result, and 2PGameOver, driven by taps on the
/// screens' own scripts.
/// </summary>
public class TwoPlayerTests : GameTest
{
    public TwoPlayerTests()
    {
        OnScene("2PBreak", TwoPlayerScenes.Break);
        OnScene("2PGameOver", TwoPlayerScenes.GameOver);
        OnScene("2Player", TwoPlayerScenes.Duel);
    }

    static TwoPlayerGUI Gui(int player) { return Object.FindObjectOfType<TwoPlayerDirector>().playerGUI[player - 1]; }

    static List<string> Shown() { return Scenes.TextsOnScreen(); }

    /// <summary>The game started, then a match set up as the start screen's 2PStart sets it, at this round.</summary>
    static void BreakAtRound(int round)
    {
        Launch();
        GodController.InitTwoPlayerMode();
        GodController.level = round;
        Load("2PBreak");
    }

    /// <summary>Saves progress as the game saves it: these unlock slots, and the unlocked skills (the upgrade screen's list).</summary>
    static void SavedProgress(int[] unlockSlots, string skills)
    {
        GameUnlock unlocks = new GameUnlock();
        foreach (int slot in unlockSlots) unlocks.SetUnlock(slot, 1000);
        unlocks.SaveGame();
        PlayerPrefs.SetString("UPGRADEskillunlocks", skills);
    }

    [Fact]
    public void TheStartScreensTwoPlayerOptionsSetUpTheMatchThat2PStartOpens()
    {
        SavedProgress(new[] { 23, 25 }, "16|17");
        Launch();
        Tap("GameType");
        EngineHost.Run(1.5f);
        Tap("2-Player");
        EngineHost.Run(1.5f);
        Tap("RoundsRight");
        Tap("TilesRight");
        Tap("SkillsRight");
        Assert.Contains("Rounds:\nBest of 5", Shown());
        Assert.Contains("3-Skill Columns:\nOn", Shown());

        Tap("2PStart");
        EngineHost.Step();

        Assert.Equal("2PBreak", ActiveScene);
        Assert.Equal(GodController.GameType.TwoPlayer, GodController.gameType);
        Assert.Equal(0, GodController.level);
        Assert.Equal(3, GodController.roundsToWin);
        Assert.Equal(4, GodController.timeLimitMinutes);
        List<string> shown = Shown();
        Assert.Contains("PLAYER 1", shown);
        Assert.Contains("PLAYER 2", shown);
        Assert.Contains("Click READY to begin!", shown);
        Assert.Equal(2, shown.FindAll(t => t == "Powerup: 8g").Count);
        // With skill columns on, each side is offered its quick choice first.
        Assert.True(Gui(1).tpc.quickselectors[0].activeSelf);
        Assert.True(Gui(2).tpc.quickselectors[1].activeSelf);
        Assert.Equal(2, shown.FindAll(t => t == "Human army").Count);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void EachSideChoosesArmySkinAndSkillsOrItsQuickChoiceAndBothReadiesStartTheDuel()
    {
        SavedProgress(new[] { 25 }, "16|17|18|20|21|24|25");
        PlayerPrefs.SetInt("2PSKILLSALLOWED", 1);
        PlayerPrefs.SetInt("PREFAB2PArmy", 3);
        PlayerPrefs.SetInt("PREFAB2PSkin", 1);
        PlayerPrefs.SetInt("PREFAB2PSkill1", 18);
        PlayerPrefs.SetInt("PREFAB2PSkill2", 21);
        PlayerPrefs.SetInt("PREFAB2PSkill3", 25);
        BreakAtRound(0);
        EngineHost.Step();

        // Player 2 takes the quick choice: the army, skin and skills saved last time.
        TwoPlayerScenes.Tap(2, "Button-SelectGo");
        Assert.Equal(35, GodController.topTowerCenterArmy);
        Assert.Equal(35, GodController.topTowerLeftArmy);
        Assert.Equal(new[] { 18, 21, 25 }, new[] { GodController.enemySkills[0], GodController.enemySkills[1], GodController.enemySkills[2] });
        Assert.Equal("Dwarf banner", Gui(2).armyBG.sprite.name);

        // Player 1 customises: the Goblins are still locked, the Humans are taken (the player-1
        // Human towers, 1), then a skin.
        TwoPlayerScenes.Tap(1, "Button-SelectCustomize");
        TwoPlayerScenes.Tap(1, "GoblinButton");
        TwoPlayerScenes.Tap(1, "Button-SelectArmy");
        Assert.Contains("Increased Crit +/- [LOCKED]", Shown());
        TwoPlayerScenes.Tap(1, "HumanButton");
        TwoPlayerScenes.Tap(1, "Button-SelectArmy");
        Assert.Equal(1, GodController.botTowerCenterArmy);
        Assert.Equal("Human banner", Gui(1).armyBG.sprite.name);
        Assert.Contains("Human skin 1", Shown());
        TwoPlayerScenes.Tap(1, "rightarrowskin");
        Assert.Contains("Human skin 2 [LOCKED]", Shown());
        TwoPlayerScenes.Tap(1, "Button-SelectSkin");
        Assert.Contains("Human skin 2 [LOCKED]", Shown());
        TwoPlayerScenes.Tap(1, "leftarrowskin");
        TwoPlayerScenes.Tap(1, "Button-SelectSkin");
        Assert.Equal(1, GodController.botTowerRightArmy);
        // The skin brings its army's skills; player 1 swaps the level 1 one and confirms the rest.
        Assert.Contains("Select Lvl 1 Skill:", Shown());
        TwoPlayerScenes.Tap(1, "skill3");
        for (int i = 0; i < 3; i++) TwoPlayerScenes.Tap(1, "Button-SelectSkill");
        Assert.Equal(new[] { 17, 20, 24 }, new[] { GodController.friendlySkills[0], GodController.friendlySkills[1], GodController.friendlySkills[2] });
        Assert.DoesNotContain("Select Lvl 3 Skill:", Shown());
        Assert.Equal(0, PlayerPrefs.GetInt("PREFAB1PArmy", -1));
        Assert.Equal(0, PlayerPrefs.GetInt("PREFAB1PSkin", -1));
        Assert.Equal(17, PlayerPrefs.GetInt("PREFAB1PSkill1"));

        TwoPlayerScenes.Tap(1, "ButtonReadyFriendly");
        Assert.Equal("<color=green>READY</color>", Gui(1).headline.text);
        Assert.Contains("Waiting on the other player...", Shown());
        EngineHost.Run(2f);
        Assert.Equal("2PBreak", ActiveScene);
        TwoPlayerScenes.Tap(2, "ButtonReadyEnemy");
        EngineHost.Run(1.5f);
        Assert.Contains("Starting Match in 4...", Shown());
        EngineHost.Run(4.6f);

        // Not registered: the duel's first round comes after the ad break.
        Assert.Equal("AdBreak", ActiveScene);
        Assert.Equal("2Player", GodController.nextLevel);
        Assert.Equal(1, GodController.level);
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(0, 8, 1, 0, "Powerup: 8g")]      // the first screen: 8 gold, just enough for one
    [InlineData(2, 11, 0, 11, "Powerup: 12g")]   // after round 2: 12 gold, one short
    [InlineData(1, 50, 4, 10, "Max")]            // after round 1: 10 gold each until the four slots are full
    public void APowerUpCostsEightAndTwoGoldARoundFromTheSidesOwnGold(int round, int gold, int bought, int left, string label)
    {
        BreakAtRound(round);
        GodController.friendGold = gold;
        GodController.enemyGold = 100;
        EngineHost.Run(1.2f);

        for (int i = 0; i < 5; i++) TwoPlayerScenes.Tap(1, "ButtonBuyFriendly");

        Assert.Equal(left, GodController.friendGold);
        Assert.Equal(100, GodController.enemyGold);
        Assert.Equal(label, Gui(1).coinButtonText.text);
        PowerUpBonus[] slots = { GodController.powerUP1bns, GodController.powerUP2bns, GodController.powerUP3bns, GodController.powerUP4bns };
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(i < bought, slots[i].initTime != 0f);
            Assert.Equal(i < bought, Gui(1).powerUPs[i].GetComponent<SpriteRenderer>().enabled);
        }
        Assert.Equal(0f, GodController.epowerUP1bns.initTime);
        EngineHost.Run(1f);
        Assert.Equal("Your Gold: " + left, Gui(1).coinCountText.text);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// The game started, then round n of a match as the break's Ready leaves it: player 1 with the
    /// Goblins (5), player 2 with the enemy Goblins (7).
    /// </summary>
    static void MatchAtRound(int round)
    {
        BattleScene.Assets();
        Launch();
        GodController.InitTwoPlayerMode();
        GodController.level = round;
        GodController.botTowerLeftArmy = GodController.botTowerCenterArmy = GodController.botTowerRightArmy = 5;
        GodController.topTowerLeftArmy = GodController.topTowerCenterArmy = GodController.topTowerRightArmy = 7;
    }

    /// <summary>The round's battle, run until the level banner has gone and the round is underway.</summary>
    static GameController RoundUnderway()
    {
        Load("2Player");
        EngineHost.Run(8f);
        Assert.True(GodController.UNDERWAY);
        return GameController.current;
    }

    /// <summary>
    /// A tower takes the hit that brings it down (as GameController's KillEnemyTowers deals it),
    /// just after its last unit has walked out of it, so that none is inside when it falls half a
    /// second later: a unit inside a fallen tower can no longer die (PlayerAI.Dead reads the
    /// tower), a fault of the battle scene, not of the duel.
    /// </summary>
    static void BringDown(GameObject tower)
    {
        System.Func<bool> inside = () => System.Array.Exists(Object.FindObjectsOfType<PlayerAI>(), u => u.atHome && u.atHome_ref == tower);
        for (int i = 0; i < 300 && !inside(); i++) EngineHost.Step();
        for (int i = 0; i < 300 && inside(); i++) EngineHost.Step();
        tower.GetComponent<TowerAI>().Damage(999999, 999999, 1, null, 999999);
    }

    /// <summary>
    /// Runs the round out: the clock is put at its last seconds, its 6 s countdown runs, and just
    /// before the round ends the given casualties stand (units keep fighting until then).
    /// </summary>
    static void TimeRunsOut(int friendlyLost, int enemyLost)
    {
        GodController.timeLimit = 8;
        for (int i = 0; i < 200 && GameController.current.timer == null; i++) EngineHost.Step();
        Assert.Equal("2Player", ActiveScene);
        EngineHost.Run(6.9f);
        GodController.friendlyCasualties = friendlyLost;
        GodController.enemyCasualties = enemyLost;
        EngineHost.Run(0.5f);
    }

    [Fact]
    public void TheDuelGivesEachSideItsOwnDiceGoldAndPowerUpsAndEndsWhenASideLosesTwoTowers()
    {
        MatchAtRound(1);
        // Left from the break: player 1 bought Slow and kept 2 gold, player 2 bought Ballista and kept 6.
        GodController.powerUP1bns.Clone(GodController.PowerUpStats[4]);
        GodController.powerUP1bns.initTime = 3f;
        GodController.epowerUP1bns.Clone(GodController.PowerUpStats[1]);
        GodController.epowerUP1bns.initTime = 3f;
        GodController.friendGold = 2;
        GodController.enemyGold = 6;
        GameController gc = RoundUnderway();

        // The round clock, shown to both players.
        string clock = string.Format("{0}:{1:00}", GodController.timeLimit / 60, GodController.timeLimit % 60);
        Assert.StartsWith("2:5", clock);
        Assert.Equal(clock, gc.timeKeeper[0].text);
        Assert.Equal(clock, gc.timeKeeper[1].text);
        Assert.Equal("2", gc.pumc.goldText.text);
        Assert.Equal("6", gc.epumc.goldText.text);
        Assert.Equal("powerup3", gc.pumc.powerUP1.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("powerup0", gc.epumc.powerUP1.GetComponent<SpriteRenderer>().sprite.name);

        // Player 2 picks a die face and spends the Ballista: only player 2's dice and bar change,
        // and its notice shows on player 2's side.
        Tap("EDie1");
        Assert.NotEqual(-1, gc.enemyDiceControl.GetComponent<DiceMasterControl>().GetSideDecalNum(1));
        Assert.Equal(-1, gc.diceControl.GetComponent<DiceMasterControl>().GetSideDecalNum(1));
        Tap("EPowerUp1");
        Assert.Equal(0f, GodController.epowerUP1bns.initTime);
        Assert.False(gc.epumc.powerUP1.GetComponent<SpriteRenderer>().enabled);
        Assert.NotEqual(0f, GodController.powerUP1bns.initTime);
        Assert.True(gc.pumc.powerUP1.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(gc.pudm.enemySide.position, GameObject.Find("Notice11(Clone)").transform.position);

        // Player 2's ballistas bring down player 1's three towers; the next unit at player 1's castle
        // has the game checked (PlayerAI calls GameCheck), and the round ends after the countdown.
        EngineHost.Run(5f);
        Assert.True(gc.friendTower1 == null && gc.friendTower2 == null && gc.friendTower3 == null);
        gc.GameCheck();
        EngineHost.Run(6f);
        Assert.Equal("2Player", ActiveScene);
        EngineHost.Run(1.5f);

        Assert.Equal("2PBreak", ActiveScene);
        Assert.Equal(-1, GodController.latestResult);
        Assert.Equal(1, GodController.enemyWins);
        Assert.Equal(0, GodController.friendWins);
        Assert.Equal("<color=red>DEFEAT</color>", Gui(1).headline.text);
        Assert.Equal("<color=green>VICTORY</color>", Gui(2).headline.text);
        EngineHost.Run(3.1f);
        Assert.Contains("Towers Destroyed: 0 vs. 3", Shown());
        Assert.Contains("Towers Destroyed: 3 vs. 0", Shown());
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(1, 3, 20, 10, 1, "VICTORY", "DEFEAT")]  // more towers standing wins, whatever the losses
    [InlineData(0, 3, 10, 20, 1, "VICTORY", "DEFEAT")]  // equal towers: the side that lost fewer units
    [InlineData(0, 2, 10, 20, -1, "DEFEAT", "VICTORY")] // equal towers standing, but one counted lost this round
    [InlineData(0, 3, 10, 10, 0, "DRAW", "DRAW")]       // all equal: a draw, no win for either
    public void AtTheTimeLimitTowersThenTheCountedTowersThenCasualtiesDecideTheRound(int enemyTowersDown, int friendlyTowersCounted, int friendlyLost, int enemyLost, int result, string p1, string p2)
    {
        MatchAtRound(1);
        GameController gc = RoundUnderway();
        if (enemyTowersDown > 0) BringDown(gc.enemyTower2);
        EngineHost.Step();
        GodController.friendlyTowers = friendlyTowersCounted;

        TimeRunsOut(friendlyLost, enemyLost);

        Assert.Equal("2PBreak", ActiveScene);
        Assert.Equal(result, GodController.latestResult);
        Assert.Equal(result == 1 ? 1 : 0, GodController.friendWins);
        Assert.Equal(result == -1 ? 1 : 0, GodController.enemyWins);
        Assert.Contains(p1, Gui(1).headline.text);
        Assert.Contains(p2, Gui(2).headline.text);
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(3, 1, 0, 0, 1, "2PBreak")]     // best of 3: one win is not yet two
    [InlineData(3, 2, 1, 0, 1, "2PGameOver")]  // best of 3: the second win ends it in round 2
    [InlineData(3, 3, 0, 0, 0, "2PGameOver")]  // best of 3: the third round ends it, even after draws
    [InlineData(5, 3, 1, 1, -1, "2PBreak")]    // best of 5: two wins are not yet three
    [InlineData(5, 4, 0, 2, -1, "2PGameOver")] // best of 5: the third win ends it in round 4
    public void TheMatchEndsWhenTheRoundsAreUsedUpOrASideHasRoundsToWin(int bestOf, int round, int friendWins, int enemyWins, int result, string scene)
    {
        GodController.numRounds = bestOf;
        MatchAtRound(round);
        GodController.friendWins = friendWins;
        GodController.enemyWins = enemyWins;
        RoundUnderway();

        // The round goes to the side that lost fewer units.
        TimeRunsOut(10 - 5 * result, 10);

        Assert.Equal(scene, ActiveScene);
        Assert.Equal(result, GodController.latestResult);
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(2, 1, "YOU WIN!", "DEFEATED")]
    [InlineData(0, 2, "DEFEATED", "YOU WIN!")]
    [InlineData(1, 1, "DRAW!", "DRAW!")]
    public void TheGameOverScreenShowsTheWinnerAndItsButtonReturnsToTheStartScreen(int friendWins, int enemyWins, string p1, string p2)
    {
        Launch();
        GodController.InitTwoPlayerMode();
        GodController.level = 3;
        GodController.friendWins = friendWins;
        GodController.enemyWins = enemyWins;
        Load("2PGameOver");
        EngineHost.Step();
        TwoPlayerGameOverDirector d = Object.FindObjectOfType<TwoPlayerGameOverDirector>();

        Assert.Contains("FINAL RESULTS", Shown());
        Assert.Null(EngineHost.FindCollider("ButtonMainMenu"));
        EngineHost.Run(2.1f);
        Assert.Contains(p1, d.headline[1].text);
        Assert.Contains(p2, d.eheadline[1].text);
        Assert.Equal(friendWins > enemyWins, d.sparksBot.activeSelf);
        Assert.Equal(enemyWins > friendWins, d.sparksTop.activeSelf);
        Assert.Contains("Wins: " + friendWins + " | Loss: " + enemyWins + "\nRounds: 3", Shown());
        Assert.Contains("Wins: " + enemyWins + " | Loss: " + friendWins + "\nRounds: 3", Shown());
        // The next match starts again from the setup screen.
        Assert.Equal(0, GodController.level);

        Tap("ButtonMainMenu");
        Assert.Equal("StartGame", ActiveScene);
        Assert.Empty(EngineHost.Errors);
    }
}
