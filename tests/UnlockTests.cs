/*
 * Drives the Unlocks pages and the start screen's tutorial routing through the game's own flow and
 * checks where each one leads. Every Unlocks test sets GodController.unlockWHICH before loading
 * the scene, then taps NextButton to step through the pages. The tests check page titles, the
 * resources and contracts saved in PlayerPrefs, the campaign's gold and troops, the scene reached,
 * and that unlockWHICH is cleared at the end. OnScene builders must be registered before the
 * Launch or Load that builds their scene, or the scene comes up without its test objects.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class UnlockTests : GameTest
{
    /// <summary>Launches the game, then opens the Unlocks pages that unlockWHICH names, as its callers do.</summary>
    static UnlockDirector OpenUnlocks(string which)
    {
        Launch();
        UnlockDirector director = null;
        // The builder runs when the scene loads, so director stays null until Load below.
        OnScene("Unlocks", () => director = UnlockScenes.Build());
        // Set before Load so the director sees which page set to show when the scene starts.
        GodController.unlockWHICH = which;
        Load("Unlocks");
        EngineHost.Step();
        return director;
    }

    static string Page(UnlockDirector d)
    {
        // An empty unlock name still leaves the separator, giving for example "CLAIM YOUR FREE
        // CHESTS! | ".
        return d.newUnlockTitleText.text + " | " + d.unlockText.text;
    }

    internal static int[] SavedResources()
    {
        // An absent key reads as five zeros, one per resource slot; each part must parse as an
        // int.
        return PlayerPrefs.GetString("UPGRADEresources", "0|0|0|0|0").Split('|').Select(int.Parse).ToArray();
    }

    internal static int SavedContracts()
    {
        // Sums every pipe-separated count, so the result is the total of all saved contracts; an
        // absent key gives 0.
        return PlayerPrefs.GetString("CONTRACTqty", "0").Split('|').Select(int.Parse).Sum();
    }

    /// <summary>
    /// Taps a free chest and waits for it to open: it shows the resources it gave, or (a contract
    /// roll) a contract chest, which the player taps in turn.
    /// </summary>
    internal static void ClaimFreeChest(string name)
    {
        Tap(name);
        // Gives the opening animation 0.6 s of simulated time before looking for what the chest
        // showed.
        EngineHost.Run(0.6f);
        // A collider named FreeContractsChest means the roll gave a contract, which counts only
        // after that chest is tapped; otherwise the header must read an amount and a resource
        // name, such as "40 Gold".
        if (EngineHost.FindCollider("FreeContractsChest") != null) Tap("FreeContractsChest");
        else Assert.Matches(@"^\d+ (Gold|WinWood|TriMetal|ChronoSeal|BossSphere)$", EngineHost.FindCollider(name).GetComponent<TimedChest>().headerText.text);
    }

    [Fact]
    public void Tut1AnnouncesTheModesGivesAFreeChestAndAContractThenReturnsToTheStartScreen()
    {
        UnlockDirector d = OpenUnlocks("TUT1");
        Assert.Equal("NEW UNLOCK | Campaign Mode", Page(d));
        Tap("NextButton");
        Assert.Equal("NEW UNLOCK | Arcade Mode", Page(d));
        Tap("NextButton");
        Assert.Equal("NEW UNLOCK | 2-Player Mode", Page(d));
        Tap("NextButton");

        Assert.Equal("CLAIM YOUR FREE CHESTS! | ", Page(d));
        TimedChest chest = d.freeChestsContainer.GetComponentInChildren<TimedChest>();
        Assert.Equal("READY TO OPEN!", chest.headerText.text);
        ClaimFreeChest("FreeChest");
        // One free chest pays exactly one thing: either one resource slot turns positive or one
        // contract is saved, so the sum is 1.
        Assert.Equal(1, SavedResources().Count(r => r > 0) + SavedContracts());

        Tap("NextButton");
        Assert.Equal("CLAIM YOUR FREE CONTRACTS! | ", Page(d));
        Assert.False(d.freeChestsContainer.activeSelf);
        int contracts = SavedContracts();
        Tap("ContractChest");
        // Compared against the count taken just before the tap, so the chest from the free chest
        // page doesn't affect the check.
        Assert.Equal(contracts + 1, SavedContracts());

        Tap("NextButton");
        Assert.Equal("StartGame", ActiveScene);
        Assert.Equal(string.Empty, GodController.unlockWHICH);
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData("TUT1", 5, "StartGame")]
    [InlineData("CAMPTUTDONE", 4, "StartGame")]
    [InlineData("CAMPTUTNOREWARD", 1, "StartGame")]
    [InlineData("CAMPHARD", 1, "FreeChests")]
    [InlineData("ARCHARD", 1, "FreeChests")]
    [InlineData("TOWERCONTRACT", 1, "MyUpgrades")]
    [InlineData("BUYCONTRACT2", 1, "MyUpgrades")]
    [InlineData("TRAPUNLOCKED", 1, "MyUpgrades")]
    [InlineData("PREMIUMBUY", 5, "Storefront")]
    [InlineData("EVERYTHINGUNLOCK", 1, "Storefront")]
    [InlineData("ARCTIME", 0, "StartGame")]
    public void EachPageSetHasItsPagesThenGoesOnToItsScene(string which, int pages, string scene)
    {
        OpenUnlocks(which);
        // pages is the number of NextButton taps; the scene must still be Unlocks before each one.
        for (int i = 0; i < pages; i++)
        {
            Assert.Equal("Unlocks", ActiveScene);
            Tap("NextButton");
        }
        Assert.Equal(scene, ActiveScene);
        // With 0 pages (ARCTIME) the scene leaves with no tap, and unlockWHICH isn't checked.
        if (pages > 0) Assert.Equal(string.Empty, GodController.unlockWHICH);
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData("TOWERCONTRACT", "TOWER CONTRACTS EARNED!")]
    [InlineData("BUYCONTRACT2", "CONTRACTS PURCHASED!")]
    [InlineData("CAMPTUTDONE", "CLAIM YOUR FREE CONTRACTS!")]
    public void ContractPagesLetThePlayerClaimAContract(string which, string title)
    {
        UnlockDirector d = OpenUnlocks(which);
        while (d.newUnlockTitleText.text != title) Tap("NextButton");
        Tap("ContractChest");
        // Expects exactly 1 in total, so the test starts with no saved contracts.
        Assert.Equal(1, SavedContracts());
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData("TROOP60", 60, 0, 0)]
    [InlineData("TROOP200", 200, 0, 0)]
    [InlineData("MINING1X", 0, 1100, 1399)]
    [InlineData("MINING2X", 0, 2200, 2998)]
    public void PreBattleContractPagesPayIntoTheCampaignOnceThenReturnToPreBattle(string which, int troops, int minGold, int maxGold)
    {
        Launch();
        Adventure adventure = UnlockScenes.Campaign();
        // Taken before the Unlocks load, because these pages pay into the campaign as soon as they
        // open.
        int reserves = adventure.army.reserves, gold = adventure.gold, depth = adventure.miningLevel;
        OnScene("Unlocks", () => UnlockScenes.Build());
        GodController.unlockWHICH = which;
        Load("Unlocks");
        EngineHost.Step();

        Assert.Equal(reserves + troops, adventure.army.reserves);
        // Mining pays a varying amount, for example 1100 to 1399 gold at 1X and 2200 to 2998 at
        // 2X; troop pages pay no gold.
        int earned = adventure.gold - gold;
        Assert.InRange(earned, minGold, maxGold);
        if (maxGold > 0)
        {
            Assert.Equal(depth + 1, adventure.miningLevel);
            // The last text on screen must report the exact gold just earned.
            Assert.Contains("profits are " + earned + " gold!", Scenes.TextsOnScreen().Last());
        }
        Tap("NextButton");
        Assert.Equal("CampaignPreBattle", ActiveScene);
        // Unchanged after leaving the page, so the payment happened once and not again on Next.
        Assert.Equal(reserves + troops, adventure.army.reserves);
        Assert.Equal(gold + earned, adventure.gold);
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData("", "StartGame")]
    [InlineData("HighScores", "HighScores")]
    public void HardModePagesKeepAHighScoresDestinationForAfterTheFreeChests(string nextLevel, string after)
    {
        OpenUnlocks("ARCHARD");
        // Set after the pages open, so this checks that the hard mode page leaves nextLevel as it
        // finds it when it moves on to FreeChests.
        GodController.nextLevel = nextLevel;
        Assert.Equal("Arcade HARD MODE", Scenes.TextsOnScreen()[1]);
        Tap("NextButton");
        Assert.Equal("FreeChests", ActiveScene);
        Assert.Equal(after, GodController.nextLevel);
    }

    [Theory]
    [InlineData("CAMPTUTDONE", 3, 10)]
    [InlineData("TRAPUNLOCKED", 0, 8)]
    public void ViewTutorialOpensItsLessonAndKeepsWhereToReturn(string which, int page, int lesson)
    {
        OpenUnlocks(which);
        // An empty builder is enough for the Tutorial scene to load.
        OnScene("Tutorial", () => { });
        // Taps up to the page that shows ViewTutorial: page 3 for CAMPTUTDONE, the first page for
        // TRAPUNLOCKED.
        for (int i = 0; i < page; i++) Tap("NextButton");
        Tap("ViewTutorial");
        Assert.Equal("Tutorial", ActiveScene);
        Assert.Equal(GodController.GameType.Tutorial, GodController.gameType);
        Assert.Equal(lesson, GodController.level);
        // unlockWHICH is kept, so the lesson can return to these pages.
        Assert.Equal(which, GodController.unlockWHICH);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void UntilTheTutorialIsDoneStartGameRunsTheSavedTutorialLesson()
    {
        GameObject pointer = null;
        OnScene("StartGame", () => pointer = UnlockScenes.StartGameWithTutorialPointer());
        OnScene("Tutorial", () => { });
        Launch();
        // On a fresh save the detector leaves the Start Game pointer shown.
        Assert.True(pointer.activeInHierarchy);
        Tap("GameType");
        Assert.Equal("Tutorial", ActiveScene);
        Assert.Equal(GodController.GameType.Tutorial, GodController.gameType);
        Assert.Equal(1, GodController.level);
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(2, "Tutorial")]
    [InlineData(998, "Tutorial")]
    [InlineData(999, "StartGame")]
    public void UnlockTwentyThreeAt999OpensTheGameTypeMenuInstead(int unlock23, string scene)
    {
        // Saved before Launch so the start screen reads the new value.
        GodController.GAMEUNLOCK.SetUnlock(23, unlock23);
        GodController.GAMEUNLOCK.SaveGame();
        OnScene("Tutorial", () => { });
        Launch();
        Tap("GameType");
        EngineHost.Run(1f);
        Assert.Equal(scene, ActiveScene);
        // At 998 the tap still opens the tutorial; only at 999 does it stay on StartGame and show
        // the Campaign button.
        Assert.Equal(scene == "StartGame", Scenes.ButtonsOnScreen().Contains("Campaign"));
    }

    [Theory]
    [InlineData(10, true)]
    [InlineData(11, false)]
    public void TheTutorialPointerShowsForTheFirstTenPlays(int plays, bool shown)
    {
        GameObject pointer = null;
        OnScene("StartGame", () => pointer = UnlockScenes.StartGameWithTutorialPointer());
        // Each launch, as a new process on the same saves, counts one play.
        for (int i = 0; i < plays; i++) { NewProcess(); Launch(); }
        // Ten launches keep the pointer shown; the eleventh hides it.
        Assert.Equal(shown, pointer.activeInHierarchy);
    }

    [Theory]
    [InlineData(1, 1, 0)]
    [InlineData(5, 5, 3)]
    [InlineData(7, 7, 2)]
    [InlineData(11, 11, 0)]
    public void StartGameResumesTheSavedLessonAtItsStep(int saved, int lesson, int step)
    {
        // Each saved lesson resumes at its own step: 1 at step 0, 5 at 3, 7 at 2, 11 at 0.
        PlayerPrefs.SetInt("SAVEtutorialLevel", saved);
        OnScene("Tutorial", () => { });
        Launch();
        Tap("GameType");
        Assert.Equal("Tutorial", ActiveScene);
        Assert.Equal(lesson, GodController.level);
        Assert.Equal(step, GodController.tutorialState);
    }
}
