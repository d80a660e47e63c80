using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A campaign battle and what follows it: CampaignPreBattle starts CampaignCombat (GameController
/// in Campaign mode: a campaign step, a boss, the mine, an artifact quest), CampaignPostBattle
/// (PostBattleDirector: bonuses, records, ProcessMatch, chests, on to the map, a cinema, the
/// artifact screen or the victory) and CampaignCinema (CinemaDirector with a TheaterMode).
/// </summary>
public class CampaignBattleTests : GameTest
{
    // ---------------------------------------------------------------- setup

    /// <summary>
    /// A new campaign (adventure 1, Easy) with these steps, as the menu leaves it, and the scenes
    /// around its battles; the steps' maps are battle backgrounds.
    /// </summary>
    static Adventure StartCampaign(int steps)
    {
        PlayerPrefs.SetInt("SETshowTutorial", 0);
        BattleScene.Assets();
        Launch();
        GodController.adventureName = "TestCampaign";
        CampaignScenes.Adventure("TestCampaign", 1, 0, steps);
        for (int i = 0; i < steps; i++) EngineHost.RegisterResource("backgrounds/Map" + i, Resources.Load("backgrounds/Arcade0"));
        Adventure a = CampaignScenes.Start();
        OnScene("CampaignPreBattle", () => CampaignBattleScenes.PreBattle());
        OnScene("CampaignCombat", BattleScene.Build);
        OnScene("CampaignPostBattle", CampaignBattleScenes.PostBattle);
        OnScene("CampaignArtifact", () => CampaignBattleScenes.Vault());
        foreach (string scene in new[] { "CampaignOverworld", "CampaignCinema", "CampaignVictory", "CampaignGameOver", "Unlocks" })
            OnScene(scene, () => { });
        return a;
    }

    /// <summary>The overworld's choice of battle, then the pre-battle screen's start button; runs the battle's first frame.</summary>
    static GameController StartBattle(GodController.BattleType type)
    {
        GodController.battleType = type;
        GodController.SetUnderway(false);
        Load("CampaignPreBattle");
        EngineHost.Run(0.2f);
        Tap("Button-StartBattle");
        EngineHost.Step();
        Assert.Equal("CampaignCombat", ActiveScene);
        return GameController.current;
    }

    static void RunUntil(Func<bool> done, float seconds)
    {
        int frames = Mathf.CeilToInt(seconds / EngineHost.FrameTime);
        for (int i = 0; i < frames && !done(); i++) EngineHost.Step();
    }

    static TowerAI Tower(GameObject t) { return t.GetComponent<TowerAI>(); }

    /// <summary>Knocks down this many towers of each side and lets a soldier reach a castle (GameCheck).</summary>
    static void TowersFall(GameController gc, int enemy, int home)
    {
        GameObject[] e = { gc.enemyTower1, gc.enemyTower2, gc.enemyTower3 };
        GameObject[] h = { gc.friendTower1, gc.friendTower2, gc.friendTower3 };
        for (int i = 0; i < enemy; i++) Tower(e[i]).Damage(999999, 0, 1, null);
        for (int i = 0; i < home; i++) Tower(h[i]).Damage(999999, 0, 1, null);
        EngineHost.Run(0.6f);
        gc.GameCheck();
    }

    static PostBattleDirector PostBattle { get { return UnityEngine.Object.FindObjectOfType<PostBattleDirector>(); } }

    /// <summary>Runs the post-battle screen (loaded on the last frame) until its end button shows.</summary>
    static PostBattleDirector UntilEndButton()
    {
        EngineHost.Step();
        PostBattleDirector d = PostBattle;
        RunUntil(() => d.endButton.activeSelf, 12f);
        Assert.True(d.endButton.activeSelf);
        return d;
    }

    // ---------------------------------------------------------------- 4. the pre-battle screen

    /// <summary>
    /// The pre-battle screen counts the army's lanes up and shows its reserves; its contract popup
    /// covers the screen, pages to the campaign's own contracts and hands the screen back.
    /// </summary>
    [Fact]
    public void ThePreBattleScreenShowsTheArmyAndItsContractPopupComesAndGoes()
    {
        Adventure a = StartCampaign(1);
        a.army.col1num = 62;
        a.army.col2num = 8;
        a.army.col3num = 0;
        a.army.reserves = 30;
        GodController.battleType = GodController.BattleType.Campaign;
        Load("CampaignPreBattle");
        EngineHost.Run(1f);
        Assert.Contains("62 | 8 | 0", Scenes.TextsOnScreen());
        Assert.Contains("30", Scenes.TextsOnScreen());

        Tap("Button-CONTRACT");
        PreBattleDirector d = UnityEngine.Object.FindObjectOfType<PreBattleDirector>();
        Assert.False(d.uiroot.activeSelf);
        Assert.True(d.contractPopup.gameObject.activeSelf);
        Tap("MetalArrowR");
        Assert.Equal("Page [2/2]", d.contractPopup.pageNumText.text);
        Tap("Portrait8");
        Assert.Equal("<color=yellow>Contract 20</color>", d.contractPopup.bigContractNameText.text);
        Tap("NextButton");
        Tap("NextButton");

        Assert.False(d.contractPopup.gameObject.activeSelf);
        Assert.True(d.uiroot.activeSelf);
        Assert.Equal("CampaignPreBattle", ActiveScene);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>The pause window over the pre-battle screen: resume gives the screen back; exit saves the campaign and leaves it.</summary>
    [Theory]
    [InlineData("1BUTTONSresume", "CampaignPreBattle")]
    [InlineData("4BUTTONSexit", "StartGame")]
    public void ThePreBattleScreenPausesAndResumesOrSavesAndExits(string button, string scene)
    {
        Adventure a = StartCampaign(1);
        a.gold = 777;
        GodController.battleType = GodController.BattleType.Campaign;
        Load("CampaignPreBattle");
        EngineHost.Run(0.2f);
        PreBattleDirector d = UnityEngine.Object.FindObjectOfType<PreBattleDirector>();

        Tap("Settings-Button");
        Assert.False(d.uiroot.activeSelf);
        Tap(button);
        EngineHost.Step();

        Assert.Equal(scene, ActiveScene);
        if (scene == "StartGame")
        {
            Assert.Null(OverWorldDataLoader.camp);
            Assert.Contains(";777;", PlayerPrefs.GetString("CAMPAIGN0"));
        }
        else
        {
            Assert.True(d.uiroot.activeSelf);
            Assert.Null(UnityEngine.Object.FindObjectOfType<PauseMenu>());
        }
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// The campaign's own contracts: the mining boost (20) is refused once the mines are
    /// depleted, else it is announced on Unlocks; the artifact contracts need a chosen quest and
    /// win its step at once in the vault (19), or its last step, which completes the hunt (22).
    /// </summary>
    [Theory]
    [InlineData(20, 10, -1, "HIRE", "Unlocks")]
    [InlineData(20, 11, -1, "Mines Depleted", "CampaignPreBattle")]
    [InlineData(19, 1, 0, "HIRE", "CampaignArtifact")]
    [InlineData(19, 1, -1, "No Artifact Selected", "CampaignPreBattle")]
    [InlineData(22, 1, 0, "HIRE", "CampaignArtifact")]
    public void ACampaignContractIsHiredOnlyWhenTheMinesOrTheArtifactQuestAllowIt(int contract, int mine, int quest, string hire, string scene)
    {
        Adventure a = StartCampaign(1);
        a.miningLevel = mine;
        a.currentArtifactQuest = quest;
        GodController.GAMEUNLOCK.AddContract(contract);
        GodController.battleType = GodController.BattleType.Campaign;
        Load("CampaignPreBattle");
        EngineHost.Run(0.2f);

        Tap("Button-CONTRACT");
        Tap("MetalArrowR");
        Tap("Portrait" + (contract - 12));
        Assert.Contains(hire, UnityEngine.Object.FindObjectOfType<ContractSelectorPopup>().hireButtonText.text);
        Tap("ButtonHire");
        EngineHost.Step();

        Assert.Equal(scene, ActiveScene);
        Assert.Equal(scene == "CampaignPreBattle" ? 1 : 0, GodController.GAMEUNLOCK.contractQty[contract]);
        if (scene == "Unlocks") Assert.Equal("MINING1X", GodController.unlockWHICH);
        if (scene == "CampaignArtifact")
        {
            EngineHost.Step();
            Assert.Equal(contract == 22, a.artifacts[0].acquired);
            Assert.Equal(contract == 22 ? -1 : 0, a.currentArtifactQuest);
            Assert.Equal(contract == 22 ? 0 : 1, a.currentArtifactStep);
            Assert.Contains(contract == 22 ? "You have successfully acquired the artifact:" : "1 more steps left to hunt down the artifact.", Scenes.TextsOnScreen());
        }
        Assert.Empty(EngineHost.Errors);
    }

    // ---------------------------------------------------------------- 4. the battle

    [Fact]
    public void ACampaignBattleFightsTheStepsEnemiesAndTowersAndItsResultGoesToThePostBattleScreen()
    {
        Adventure a = StartCampaign(2);
        a.difficulty = 1;
        Campaign step = a.campaign[0];
        step.enemyLevel = 3;
        step.enemyCounts = new[] { 4, 5, 6 };
        step.enemyTowerHPBonus = new[] { 100, 200, 300 };
        step.enemyTowerSpeed = new[] { 10f, 20f, 30f };
        step.insertElements = new[] { EngineHost.Prefab("Fog") };

        GameController gc = StartBattle(GodController.BattleType.Campaign);
        EngineHost.Step();

        Assert.Equal(6, GodController.level);
        Assert.Equal(new[] { 4, 5, 6 }, GodController.enemyCol);
        Assert.Equal(new[] { 760f, 860f, 960f }, new[] { gc.enemyTower1, gc.enemyTower2, gc.enemyTower3 }.Select(t => Tower(t).hp));
        Assert.Equal(20f, Tower(gc.enemyTower2).speed);
        Assert.NotNull(GameObject.Find("Fog(Clone)"));

        TowersFall(gc, 2, 0);
        RunUntil(() => ActiveScene != "CampaignCombat", 8f);

        Assert.Equal("CampaignPostBattle", ActiveScene);
        Assert.Equal(1, GodController.latestResult);
        Assert.Equal(2, GodController.arcVictory);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// The battle's result: the side left with fewer than two towers loses; arcVictory is the
    /// towers kept less the towers left to the enemy. A boss battle won ends at once.
    /// </summary>
    [Theory]
    [InlineData(3, 0, "", 1, 3, 7f)]
    [InlineData(2, 1, "", 1, 1, 7f)]
    [InlineData(0, 2, "", -1, -2, 7f)]
    [InlineData(2, 0, "Castle", 1, 2, 0f)]
    public void TheSideLeftWithFewerThanTwoTowersLosesAndABossWinEndsAtOnce(int enemyDown, int homeDown, string boss, int result, int arcVictory, float delay)
    {
        Adventure a = StartCampaign(1);
        a.difficulty = 2;
        a.campaign[0].bossName = boss;
        EngineHost.RegisterResource("data/boss/Castle2", EngineHost.Prefab("CastleBoss"));
        GameController gc = StartBattle(GodController.BattleType.Campaign);
        float began = Time.time;
        EngineHost.Step();
        Assert.Equal(boss != "", GameObject.Find("CastleBoss(Clone)") != null);

        TowersFall(gc, enemyDown, homeDown);
        float start = Time.time;
        RunUntil(() => ActiveScene != "CampaignCombat", 8f);

        Assert.Equal("CampaignPostBattle", ActiveScene);
        Assert.InRange(Time.time - start, delay, delay + 0.1f);
        Assert.Equal(result, GodController.latestResult);
        Assert.Equal(arcVictory, GodController.arcVictory);
        // The battle's length, won or lost, goes on to the campaign's clock.
        Assert.InRange(GodController.levelTime, 0.5f, Time.time - began);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AMiningRunPaysForTheRocksBrokenAndEndsAfterSixtySeconds()
    {
        Adventure a = StartCampaign(1);
        a.miningLevel = 3;
        a.gold = 100;
        CampaignBattleScenes.MineRocks(4, 1, new Vector3(-1f, 4.5f, -0.5f), new Vector3(1f, 4.5f, -0.5f));
        GodController.level = a.miningLevel;
        GameController gc = StartBattle(GodController.BattleType.Mining);
        RunUntil(() => GodController.UNDERWAY, 15f);
        float start = Time.time;

        Tap("Crystal0");
        Tap("Crystal0");

        Assert.Null(EngineHost.FindCollider("Crystal0"));
        Assert.Equal(24, gc.minesLeft);
        Assert.Equal(52, GodController.thisGoldCollected);
        Assert.Equal(152, a.gold);
        RunUntil(() => ActiveScene != "CampaignCombat", 61f);
        Assert.Equal("CampaignPostBattle", ActiveScene);
        Assert.InRange(Time.time - start, 59f, 61f);
        PostBattleDirector d = UntilEndButton();
        Assert.Equal("Gold Collected: 52g", d.description.text);
        Assert.Equal(4, a.miningLevel);
        Tap("button-BackToMain");
        EngineHost.Step();
        Assert.Equal("CampaignOverworld", ActiveScene);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// An artifact quest battle is fought on the quest step (its own level and champion spawn
    /// rates, whatever level the last battle left), and after it the end button leads to the
    /// vault, which counts a won step or tells of the failure, or to the step's cinema after a win.
    /// </summary>
    [Theory]
    [InlineData(2, 0, "", "CampaignArtifact", "1 more steps left to hunt down the artifact.")]
    [InlineData(2, 0, "QuestWon", "CampaignCinema", null)]
    [InlineData(0, 2, "QuestWon", "CampaignArtifact", "Your attempts to acquire the artifact have failed... for now.")]
    public void AQuestBattleFightsTheQuestStepThenGoesToTheArtifactOrItsCinema(int enemyDown, int homeDown, string storyWin, string next, string outcome)
    {
        Adventure a = StartCampaign(1);
        Campaign quest = a.artifacts[0].steps[0];
        quest.friendlyChampSpawnrateBonus = new[] { 5, 6, 7 };
        quest.storyRefWin = storyWin;
        quest.mapLevel = "Map0";
        quest.enemyLevel = 2;
        a.currentArtifactQuest = 0;
        a.currentArtifactStep = 0;
        GodController.level = 6;

        GameController gc = StartBattle(GodController.BattleType.Quest);
        EngineHost.Step();
        Assert.Equal(4, GodController.level);
        Assert.Equal(new[] { 5, 6, 7 }, new[] { gc.friendTower1, gc.friendTower2, gc.friendTower3 }.Select(t => Tower(t).championSpawnRate));
        TowersFall(gc, enemyDown, homeDown);
        RunUntil(() => ActiveScene != "CampaignCombat", 8f);
        UntilEndButton();
        Assert.True(GodController.finishedQuestStep);
        Tap("button-BackToMain");
        EngineHost.Step();

        Assert.Equal(next, ActiveScene);
        if (next == "CampaignCinema") Assert.Equal("QuestWon", GodController.cinemaName);
        else
        {
            EngineHost.Step();
            Assert.Contains(outcome, Scenes.TextsOnScreen());
            Assert.Equal(outcome.StartsWith("1 more") ? 1 : 0, a.currentArtifactStep);
        }
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// An artifact hunt: Find Artifacts opens the vault on the next artifact; each step is fought
    /// from the vault, a won step counted there (the map shows the hunt's step); after the last
    /// step the artifact is owned, its stats in the army and its skill listed, and saved.
    /// </summary>
    [Fact]
    public void FindArtifactsOpensTheVaultAndAHuntWonStepByStepEndsWithTheArtifactOwned()
    {
        Adventure a = StartCampaign(1);
        OverWorldDirector map = null;
        OnScene("CampaignOverworld", () => map = CampaignScenes.Overworld());
        Load("CampaignOverworld");
        Artifact art = a.artifacts[0];
        art.weapon = 2;
        art.skillNum = 5;
        foreach (Campaign step in art.steps) step.mapLevel = "Map0";
        int weapon = a.army.weapon;
        Assert.DoesNotContain(5, a.skillsList);

        for (int step = 0; step < 2; step++)
        {
            map.FindArtifacts();
            EngineHost.Step();
            EngineHost.Step();
            Assert.Equal("CampaignArtifact", ActiveScene);
            Assert.Equal(0, a.currentArtifactQuest);
            Assert.Contains(art.artifactName, Scenes.TextsOnScreen());
            Assert.Contains((step + 1) + "/2", Scenes.TextsOnScreen());
            Tap("Button-StartQuest");
            EngineHost.Step();
            EngineHost.Run(0.2f);
            Tap("Button-StartBattle");
            EngineHost.Step();
            EngineHost.Step();
            TowersFall(GameController.current, 2, 0);
            RunUntil(() => ActiveScene != "CampaignCombat", 8f);
            UntilEndButton();
            Tap("button-BackToMain");
            EngineHost.Step();
            EngineHost.Step();
            if (step == 0)
            {
                Assert.Contains("1 more steps left to hunt down the artifact.", Scenes.TextsOnScreen());
                Tap("Button-BackToMap");
                EngineHost.Step();
                Assert.Equal(art.artifactName + "\n(2 of 2)", map.artifactName.text);
            }
        }

        Assert.Contains("You have successfully acquired the artifact:", Scenes.TextsOnScreen());
        Assert.DoesNotContain("Button-StartQuest", Scenes.ButtonsOnScreen());
        NewProcess();
        CampaignScenes.Adventure("TestCampaign", 1, 0, 1);
        Adventure b = CampaignScenes.Start();
        Assert.True(b.artifacts[0].acquired);
        Assert.Equal(weapon + 2, b.army.weapon);
        Assert.Contains(5, b.skillsList);
        Assert.Equal(-1, b.currentArtifactQuest);
        Assert.Empty(EngineHost.Errors);
    }

    // ---------------------------------------------------------------- 5. after the battle

    /// <summary>The state EndMatchCampaign leaves for the post-battle screen, after the pre-battle screen's preparation.</summary>
    static void BattleEnded(Adventure a, GodController.BattleType type, int result, int arcVictory, float seconds, int[] casualties, int powerUp1 = 0, int powerUp2 = 0)
    {
        GodController.battleType = type;
        a.PrepareArmyForCombat();
        GodController.latestResult = result;
        GodController.arcVictory = arcVictory;
        GodController.levelTime = seconds;
        casualties.CopyTo(GodController.fCasualties, 0);
        GodController.powerUP1bns.number = powerUp1;
        GodController.powerUP2bns.number = powerUp2;
    }

    [Fact]
    public void AfterAFlawlessQuickWinTheBonusesAreAddedTheTurnIsUsedAndFiveChestsOpenBeforeTheWinCinema()
    {
        Adventure a = StartCampaign(2);
        a.campaign[0].storyRefWin = "Step0Won";
        BattleEnded(a, GodController.BattleType.Campaign, 1, 3, 45f, new[] { 2, 3, 4 }, 3);

        Load("CampaignPostBattle");
        PostBattleDirector d = PostBattle;
        RunUntil(() => d.rowText[1].text != "", 7f);
        Assert.True(d.victoryAnim[0].activeSelf);
        Assert.Equal("+300 Gold", d.rowText[0].text);
        Assert.Equal("+150 Gold", d.rowText[1].text);
        RunUntil(() => d.endButton.activeSelf, 6f);

        Assert.Equal(950, a.gold);
        Assert.Equal(150, GodController.upgradeResource.gold);
        Assert.StartsWith("150|", PlayerPrefs.GetString("UPGRADEresources"));
        Assert.Equal(new[] { 3, -1, -1, -1 }, a.army.powerUps);
        Assert.Equal(new[] { "2", "3", "4", "Remaining Troops", "48", "47", "46" }, d.casualties.tmpros.Skip(1).Select(t => t.text));
        Assert.Equal(1, a.campaignPointer);
        Assert.Equal(2, a.turnNum);
        Assert.Equal(450, PlayerPrefs.GetInt("CAMPRECgold1-1-0"));

        Tap("button-BackToMain");
        Assert.Equal("Click chests to open rewards:", d.description.text);
        Assert.All(d.awardChest, c => Assert.True(c.gameObject.activeSelf));
        foreach (string chest in CampaignBattleScenes.Chests)
        {
            Assert.False(d.endButton.activeSelf);
            Tap(chest);
        }
        int gold = 0, troops = 0;
        foreach (AwardChests c in d.awardChest)
        {
            string[] award = c.awardText.text.Split('\n');
            Assert.Matches(@"^\+?\d+", award[0]);
            if (award[1] == "Gold") gold += int.Parse(award[0]);
            if (award[1] == "Troops") troops += int.Parse(award[0]);
        }
        Assert.Equal(950 + gold, a.gold);
        Assert.Equal(51 + troops, a.army.reserves);
        Tap("button-BackToMain");
        EngineHost.Step();

        Assert.Equal("CampaignCinema", ActiveScene);
        Assert.Equal("Step0Won", GodController.cinemaName);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// ProcessMatch: the power-up slots left are kept, each lane's casualties are taken (never
    /// below zero), a won campaign step moves the pointer on, a mining run the mine depth, and
    /// every battle uses a turn. A loss shows one chest, which takes gold or an army level.
    /// </summary>
    [Theory]
    [InlineData(GodController.BattleType.Campaign, 1, 1, 1, 1)]
    [InlineData(GodController.BattleType.Campaign, -1, -2, 0, 1)]
    [InlineData(GodController.BattleType.Mining, -1, -2, 0, 2)]
    public void AfterTheBattleTheArmyTakesItsCasualtiesKeepsItsPowerUpsAndMovesOn(GodController.BattleType type, int result, int arcVictory, int pointer, int mine)
    {
        Adventure a = StartCampaign(2);
        a.army.col1num = 10;
        BattleEnded(a, type, result, arcVictory, 90f, new[] { 12, 3, 0 }, 0, 7);

        Load("CampaignPostBattle");
        PostBattleDirector d = UntilEndButton();

        Assert.Equal(new[] { -1, 7, -1, -1 }, a.army.powerUps);
        Assert.Equal(new[] { 0, 47, 50 }, new[] { a.army.col1num, a.army.col2num, a.army.col3num });
        Assert.Equal(pointer, a.campaignPointer);
        Assert.Equal(mine, a.miningLevel);
        Assert.Equal(2, a.turnNum);
        Assert.Equal(15, a.totalCasualties);
        if (type == GodController.BattleType.Campaign)
        {
            int gold = a.gold;
            Tap("button-BackToMain");
            Assert.Equal(result > 0 ? 2 : 1, d.awardChest.Count(c => c.gameObject.activeSelf));
            if (result < 0)
            {
                Assert.Equal("Click to learn your Army's fate:", d.description.text);
                a.army.speed = 3;
                Tap("chestSpriteC");
                Assert.True(a.gold < gold || a.army.speed == 2);
                Assert.StartsWith("-", d.awardChest[2].awardText.text);
                Assert.True(d.endButton.activeSelf);
            }
        }
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// The prologue (adventure 0) as written: its first battle lost gives 1000 gold to try again,
    /// won it leaves no gold; its mining step (condition 1) done moves it on to its cinema.
    /// </summary>
    [Theory]
    [InlineData(GodController.BattleType.Campaign, -1, 0, 0, "CampaignOverworld")]
    [InlineData(GodController.BattleType.Campaign, 1, 0, 1, "CampaignOverworld")]
    [InlineData(GodController.BattleType.Mining, 0, 1, 2, "CampaignCinema")]
    public void ThePrologueLeadsOnAsWritten(GodController.BattleType type, int result, int pointer, int pointerAfter, string next)
    {
        Adventure a = StartCampaign(3);
        a.adventureNum = 0;
        a.campaignPointer = pointer;
        a.campaign[1].victoryCondition = 1;
        BattleEnded(a, type, result, result, 90f, new[] { 0, 0, 0 });

        Load("CampaignPostBattle");
        PostBattleDirector d = UntilEndButton();
        Assert.Equal(pointerAfter, a.campaignPointer);
        if (result < 0)
        {
            Assert.Equal(1000, a.gold);
            Assert.Equal("TutCampFail", GodController.unlockWHICH);
        }
        if (type == GodController.BattleType.Campaign)
        {
            Tap("button-BackToMain");
            foreach (AwardChests c in d.awardChest.Where(c => c.gameObject.activeSelf).ToList()) Tap(c.name);
        }
        Tap("button-BackToMain");
        EngineHost.Step();

        Assert.Equal(next, ActiveScene);
        if (result > 0) Assert.Equal(0, a.gold);
        if (type == GodController.BattleType.Mining) Assert.Equal("Tut0Battle2After", GodController.cinemaName);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// The last step won ends the campaign without the end button: the prologue goes to Unlocks
    /// with its save deleted, a campaign with an ending cinema plays it, any other to the victory.
    /// </summary>
    [Theory]
    [InlineData(0, "", "Unlocks")]
    [InlineData(2, "Finale", "CampaignCinema")]
    [InlineData(2, "", "CampaignVictory")]
    public void WinningTheLastStepEndsTheCampaign(int adventureNum, string endingCinema, string next)
    {
        Adventure a = StartCampaign(1);
        a.adventureNum = adventureNum;
        a.endingCinema = endingCinema;
        BattleEnded(a, GodController.BattleType.Campaign, 1, 1, 90f, new[] { 0, 0, 0 });
        Assert.NotEqual("", PlayerPrefs.GetString("CAMPAIGN0"));

        Load("CampaignPostBattle");
        RunUntil(() => ActiveScene != "CampaignPostBattle", 12f);

        Assert.Equal(next, ActiveScene);
        if (next == "CampaignCinema") Assert.Equal("Finale", GodController.cinemaName);
        if (next == "Unlocks")
        {
            Assert.Equal("", PlayerPrefs.GetString("CAMPAIGN0"));
            Assert.Equal("CAMPTUTDONE", GodController.unlockWHICH);
            Assert.Equal(1, GodController.GAMEUNLOCK.CheckUnlocked(9));
        }
        Assert.Empty(EngineHost.Errors);
    }

    // ---------------------------------------------------------------- 6. cinemas

    /// <summary>
    /// The story "Tale": a full picture (page 0), the prince's dialog (page 1), then three choices
    /// (page 2) for flag 4: set it to 1 and read page 3; raise it by 2 and go to battle; or leave
    /// it and go back to the map. Page 3 is the last: it goes to the map.
    /// </summary>
    static CinemaDirector PlayTale()
    {
        StartCampaign(1);
        CampaignBattleScenes.Character("Castle");
        CampaignBattleScenes.Character("GoodHuman");
        CampaignBattleScenes.Theater("Tale",
            CampaignBattleScenes.Page(0, CharNames.None, "Castle", CampaignBattleScenes.Choice("Long ago...", 1)),
            CampaignBattleScenes.Page(1, CharNames.PrinceEdgewyn, "", CampaignBattleScenes.Choice("Will you help?", 2)),
            CampaignBattleScenes.Page(2, CharNames.None, "",
                CampaignBattleScenes.Choice("Gladly", 3, "", 4, 1),
                CampaignBattleScenes.Choice("To arms", -1, "CampaignPreBattle", 4, 0, 2),
                CampaignBattleScenes.Choice("Not now", -1, "CampaignOverworld")),
            CampaignBattleScenes.Page(0, CharNames.None, "", CampaignBattleScenes.Choice("And so it began.", -1, "CampaignOverworld")));
        OnScene("CampaignCinema", () => CampaignBattleScenes.Cinema());
        GodController.cinemaName = "Tale";
        GodController.globalFlags[4] = 5;
        Load("CampaignCinema");
        EngineHost.Step();
        return UnityEngine.Object.FindObjectOfType<CinemaDirector>();
    }

    static int LayoutShown(CinemaDirector d) { return Array.FindIndex(d.cc, c => c.totalContainer.activeSelf); }

    [Fact]
    public void ACinemaShowsItsPagesAndCharactersAndTheChoiceTakenLeadsToItsScene()
    {
        CinemaDirector d = PlayTale();
        Assert.Equal(0, LayoutShown(d));
        Assert.Equal("Long ago...", d.cc[0].dialogText[0].text);
        Assert.NotNull(GameObject.Find("Castle(Clone)"));

        d.NextClick();
        EngineHost.Step();
        Assert.Equal(1, LayoutShown(d));
        Assert.Equal("PrinceEdgewyn", d.cc[1].characterName[0].text);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), d.cc[1].characterBox.defaultColor);
        Assert.Equal("Will you help?", d.cc[1].dialogText[0].text);
        Assert.NotNull(GameObject.Find("GoodHuman(Clone)"));
        Assert.Null(GameObject.Find("Castle(Clone)"));

        d.NextClick();
        EngineHost.Step();
        Assert.Equal(2, LayoutShown(d));
        Assert.Equal(new[] { "Gladly", "To arms", "Not now" }, d.cc[2].dialogText.Select(l => l.text));
        Assert.Equal("face-To arms", d.cc[2].portrait[1].spriteName);

        d.SelectTwo();
        EngineHost.Step();
        Assert.Equal("CampaignPreBattle", ActiveScene);
        Assert.Equal(7, GodController.globalFlags[4]);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>A choice sets its flag (or raises it, or leaves it) and turns to its page or scene; Skip goes to the last page's scene.</summary>
    [Theory]
    [InlineData("SelectOne", 1, "CampaignCinema")]
    [InlineData("SelectThree", 5, "CampaignOverworld")]
    [InlineData("ActivateSkipButton", 5, "CampaignOverworld")]
    public void EachChoiceSetsItsFlagAndGoesOnAndSkipEndsTheCinema(string button, int flag, string scene)
    {
        CinemaDirector d = PlayTale();
        if (button != "ActivateSkipButton")
        {
            d.NextClick();
            d.NextClick();
        }
        typeof(CinemaDirector).GetMethod(button).Invoke(d, null);
        EngineHost.Step();

        Assert.Equal(scene, ActiveScene);
        Assert.Equal(flag, GodController.globalFlags[4]);
        if (scene == "CampaignCinema") Assert.Equal("And so it began.", d.cc[0].dialogText[0].text);
        Assert.Empty(EngineHost.Errors);
    }
}
