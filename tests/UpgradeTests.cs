/*
 * Tests the upgrade, skill, conversion, contract-popup and contract-chest screens. Each test seeds
 * PlayerPrefs, registers scene builders with OnScene and launches the game, then taps objects by
 * name or calls director methods (through Press when the method name is built from a string).
 * EngineHost.Step and EngineHost.Run advance frames or game time, so scene loads and timed windows
 * take effect before the assertions read labels, saved keys and GodController state. NewProcess is
 * used where a value must survive a restart. Most tests end with NoErrors.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The MyUpgrades screen (tower upgrades, skill tokens, resource conversion), the contract popup
/// before a campaign battle and the contract chests of UnlockContracts, from the start screen.
/// The screens' NGUI buttons call the directors' public Handle methods; the others are colliders.
/// </summary>
public class UpgradeTests : GameTest
{
    /// <summary>Launches the game and taps MyUpgrades on the start screen.</summary>
    static UpgradeDirector OpenUpgrades()
    {
        // The scene builder fills ud, so it stays null until MyUpgrades has actually been built
        // after the tap below.
        UpgradeDirector ud = null;
        OnScene("MyUpgrades", () => ud = UpgradeScenes.MyUpgrades());
        Launch();
        Tap("MyUpgrades");
        // The tap only requests the scene change; this step lets the load happen before
        // ActiveScene is checked.
        EngineHost.Step();
        Assert.Equal("MyUpgrades", ActiveScene);
        return ud;
    }

    /// <summary>
    /// The index is the tower number used by Upgrade and the tests: 0 Goblin, 1 Arcane, 2 Campaign.
    /// </summary>
    static readonly string[] TowerButtons = { "HandleLeftTower", "HandleCenterTower", "HandleRightTower" };

    /// <summary>Opens the tower (0 Goblin, 1 Arcane, 2 Campaign) and taps the button of its node (0 to 3).</summary>
    static void Upgrade(UpgradeDirector ud, int tower, int node)
    {
        // The node buttons are numbered from 1, so node 1 presses Handle2, the same method the
        // first test calls for nodes[1].
        Press(ud, TowerButtons[tower]);
        Press(ud, "Handle" + (node + 1));
    }

    /// <summary>What an NGUI button does: calls the method it names on its target.</summary>
    static void Press(object target, string method) { target.GetType().GetMethod(method).Invoke(target, null); }

    /// <summary>No script threw while the scenes ran (the messages show when one did).</summary>
    static void NoErrors() { Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors)); }

    /// <summary>
    /// Gold, winwood, trimetal, chronoseal and bossbeam, pipe-separated in that order, as the
    /// conversion test shows; the result is empty when nothing is saved.
    /// </summary>
    static string Wallet() { return PlayerPrefs.GetString("UPGRADEresources", string.Empty); }

    // ---------------------------------------------------------------- job 1: tower upgrades

    [Fact]
    public void BuyingATowerNodePaysForItSavesItAndEarnsASkillToken()
    {
        // 250 gold covers the first chest-speed level (100) and the first trap (100), but not the
        // second chest-speed level (200): 250, then 150, then 50.
        PlayerPrefs.SetString("UPGRADEresources", "250|0|0|0|0");
        UpgradeDirector ud = OpenUpgrades();
        ud.HandleLeftTower();
        // Node 1 of the Goblin tower is the one whose stat is saved under UPGRADEFreeChestSpeed;
        // "Next: 10" is the value the next level would save.
        UnlockNode chestSpeed = ud.towers[0].nodes[1];
        Assert.Equal("Level 0/3\nNext: 10", chestSpeed.levelLabel.text);
        Assert.Equal("100", chestSpeed.costView.resourceText[0].text);

        // A purchase takes 100 gold, saves the stat, raises TOWERGOBLIN and the overall
        // TOWERLEVELS count, and adds one token, all checked below.
        ud.Handle2();
        Assert.Equal("[00FF00]Upgrade complete! 1 Skill Token Earned![-]", ud.headerLabel.text);
        Assert.Equal("Level 1/3\nNext: 20", chestSpeed.levelLabel.text);
        Assert.Equal("150", ud.myResourceView.resourceText[0].text);
        Assert.Equal("[FFFF00]Goblin\nTower[-]\n[1/37]", ud.goblinLabel.text);
        Assert.Equal("150|0|0|0|0", Wallet());
        Assert.Equal(10, PlayerPrefs.GetInt("UPGRADEFreeChestSpeed"));
        Assert.Equal(1, PlayerPrefs.GetInt("TOWERGOBLIN"));
        Assert.Equal(1, PlayerPrefs.GetInt("TOWERLEVELS"));
        Assert.Equal(1, PlayerPrefs.GetInt("UPGRADEtokens"));

        ud.Handle2();   // the second level costs 200
        // A refusal must leave the level, the wallet and the tokens exactly as they were.
        Assert.Equal("[FF0000]Not enough resources![-]", ud.headerLabel.text);
        Assert.Equal("Level 1/3\nNext: 20", chestSpeed.levelLabel.text);
        Assert.Equal("150|0|0|0|0", Wallet());
        Assert.Equal(1, PlayerPrefs.GetInt("UPGRADEtokens"));

        ud.Handle1();   // the first trap: announced on the Unlocks screen
        // Buying the first trap switches scenes, so a step is needed before ActiveScene reads
        // Unlocks.
        EngineHost.Step();
        Assert.Equal("Unlocks", ActiveScene);
        Assert.Equal("TRAPUNLOCKED", GodController.unlockWHICH);
        Assert.Equal(1, PlayerPrefs.GetInt("UPGRADEfreetrapsnum"));
        // 150 - 100 = 50, and the trap purchase earns a second token just as a tower node does.
        Assert.Equal("50|0|0|0|0", Wallet());
        Assert.Equal(2, PlayerPrefs.GetInt("UPGRADEtokens"));
        NoErrors();
    }

    /// <summary>Each node's stat is saved under the key the game loads at start, so the node shows the level bought after a restart.</summary>
    [Theory]
    [InlineData(0, 0)] [InlineData(0, 1)] [InlineData(0, 2)] [InlineData(0, 3)]
    [InlineData(1, 0)] [InlineData(1, 1)] [InlineData(1, 2)] [InlineData(1, 3)]
    [InlineData(2, 0)] [InlineData(2, 1)] [InlineData(2, 2)] [InlineData(2, 3)]
    public void ABoughtNodeLevelIsReadBackAfterARestart(int tower, int node)
    {
        // The first level of every node must spend all 100 gold; StartsWith leaves the bossbeam
        // field unchecked, so it does not matter whether the single bossbeam is spent.
        PlayerPrefs.SetString("UPGRADEresources", "100|0|0|0|1");
        Upgrade(OpenUpgrades(), tower, node);
        Assert.StartsWith("0|0|0|0|", Wallet());

        // In-memory state is dropped while the saved keys stay, so anything shown afterwards has
        // to come from PlayerPrefs.
        NewProcess();
        UpgradeDirector ud = OpenUpgrades();
        Press(ud, TowerButtons[tower]);
        // Only the level is compared, because the Next value differs from node to node.
        Assert.StartsWith("Level 1/3\nNext: ", ud.towers[tower].nodes[node].levelLabel.text);
        // The level count is rebuilt from the saved tower keys, so one bought node gives 1.
        Assert.Equal(1, GodController.towerlevels);
        NoErrors();
    }

    /// <summary>
    /// Tower levels 10, 20 ... 50 unlock the goblin army and four skins, one window at a time (each
    /// closes after 10 s and shows the next: a save with levels past several milestones shows the
    /// first on entry, the others after it); 60, 70 ... 110 and 117 raise unlock 6 and announce
    /// tower contracts on the Unlocks screen; all 117 levels earn the towers-built achievement.
    /// </summary>
    [Theory]
    [InlineData(9, "", "Goblin Army Playable!", 1, 999, "MyUpgrades")]
    [InlineData(19, "9999|999", "New Human Skin Skin Unlocked!", 2, 999, "MyUpgrades")]
    [InlineData(49, "9999|999|999|999|999", "New Goblin Skin Skin Unlocked!", 5, 999, "MyUpgrades")]
    [InlineData(59, "", "New Human Skin Skin Unlocked!;New Goblin Skin Skin Unlocked!;New Human Skin Skin Unlocked!;New Goblin Skin Skin Unlocked!", 6, 1, "Unlocks")]
    [InlineData(89, "9999|999|999|999|999|999|3", "", 6, 4, "Unlocks")]
    [InlineData(116, "9999|999|999|999|999|999|6", "", 6, 7, "Unlocks")]
    public void TowerLevelMilestonesUnlockArmiesSkinsAndContracts(int levels, string unlocks, string windows, int slot, int value, string scene)
    {
        // Spreads the levels over the three towers, with at most 40 each on Arcane and Campaign
        // and the remainder on Goblin. For example, 59 gives 29, 29 and 1, and 116 gives 40, 40
        // and 36; the three always add up to levels.
        int side = Math.Min(40, levels / 2);
        PlayerPrefs.SetInt("TOWERLEVELS", levels);
        PlayerPrefs.SetInt("TOWERARCANE", side);
        PlayerPrefs.SetInt("TOWERCAMPAIGN", side);
        PlayerPrefs.SetInt("TOWERGOBLIN", levels - 2 * side);
        // A non-empty string records the milestones as already granted, so no window is owed for
        // them; an empty one leaves UNLOCKfeatures unset.
        if (unlocks != string.Empty) PlayerPrefs.SetString("UNLOCKfeatures", unlocks);
        PlayerPrefs.SetString("UPGRADEresources", "100|0|0|0|0");
        UpgradeDirector ud = OpenUpgrades();
        // With nothing recorded and at least 10 levels, a milestone window is already open on
        // entry; a seeded save such as "9999|999" at 19 levels opens none.
        Assert.Equal(unlocks == string.Empty && levels >= 10, ud.upgradeWindow.activeSelf);

        // Buying the chest-speed node adds one level, moving the total onto a milestone, for
        // example 9 to 10 or 116 to 117.
        Upgrade(ud, 0, 1);
        // Each expected text must be showing. Then 10.1 s of game time passes, so its 10 s timer
        // closes it and the next one takes its place.
        foreach (string window in windows.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
        {
            Assert.True(ud.upgradeWindow.activeSelf);
            Assert.Equal(window, ud.upgradeText.text);
            EngineHost.Run(10.1f);
        }
        // After the windows, a step lets any pending move to the Unlocks screen take place.
        EngineHost.Step();

        Assert.Equal(scene, ActiveScene);
        // TOWERCONTRACT is announced only on the contract milestones, the rows that end on
        // Unlocks.
        if (scene == "Unlocks") Assert.Equal("TOWERCONTRACT", GodController.unlockWHICH);
        // Unlock 6 counts the contract milestones reached: 60 gives 1, 90 gives 4 and 117 gives 7.
        // The earlier rows expect 999 in the skin or army slot they open.
        Assert.Equal(value, GodController.GAMEUNLOCK.CheckUnlocked(slot));
        // The achievement is set only when the new total is exactly 117, which is the 116 row.
        Assert.Equal(levels + 1 == 117, GodController.GetBool("AtowersBuilt"));
        NoErrors();
    }

    [Fact]
    public void AMaxedNodeIsRefusedWithoutCharging()
    {
        // Three levels of Campaign node 2 cost 600 in all, leaving 400 of the 1000 gold, which
        // stays untouched when the fourth attempt is refused.
        PlayerPrefs.SetString("UPGRADEresources", "1000|0|0|0|0");
        UpgradeDirector ud = OpenUpgrades();
        // Upgrade reopens the Campaign tower each time before pressing Handle3.
        for (int i = 0; i < 3; i++) Upgrade(ud, 2, 2);
        Assert.Equal("400|0|0|0|0", Wallet());
        Assert.Equal("Level 3/3", ud.towers[2].nodes[2].levelLabel.text);
        Assert.Equal("MAX", ud.towers[2].nodes[2].costView.resourceText[0].text);

        // The Campaign tower is still open, so pressing Handle3 directly is the fourth attempt on
        // the same node.
        ud.Handle3();
        Assert.Equal("[FF0000]Upgrades maxed![-]", ud.headerLabel.text);
        Assert.Equal("400|0|0|0|0", Wallet());
        // The saved stat stays at its level-3 value of 30, and the tower count stays at 3.
        Assert.Equal(30, PlayerPrefs.GetInt("UPGRADEfreeTrapSkillCost"));
        Assert.Equal(3, PlayerPrefs.GetInt("TOWERCAMPAIGN"));
        NoErrors();
    }

    // ---------------------------------------------------------------- job 2: skills

    [Fact]
    public void ASkillTokenOpensAChestThatUnlocksASkillShownInTheList()
    {
        // Two tokens: one is spent below, and the second shows that a ready chest blocks another
        // spend.
        PlayerPrefs.SetInt("UPGRADEtokens", 2);
        UpgradeDirector ud = OpenUpgrades();
        Assert.Equal("[FFFF00]2 Tokens Available[-]", ud.tokenLabel.text);
        ud.HandleBuySkills();
        SpendTokens st = ud.spendtokens;
        Assert.Equal("[FFFF00]2 Available[-]", st.tokenLabel2.text);
        Assert.Equal("0 of 6 Skills Unlocked", st.unlocksLeftLabel.text);

        st.SpendToken();
        Assert.Equal("Ready to Open!", st.chestopenLabel.text);
        Assert.Equal(1, PlayerPrefs.GetInt("UPGRADEtokens"));
        st.SpendToken();    // one chest at a time
        Assert.Equal(1, PlayerPrefs.GetInt("UPGRADEtokens"));
        // Opening takes a short delay, so 0.6 s of game time runs before the result is read.
        st.OpenChest();
        EngineHost.Run(0.6f);

        // After one unlock the key holds a single id with no separator, so it parses directly;
        // skill ids run from 16 to 21, six in all.
        int skill = int.Parse(PlayerPrefs.GetString("UPGRADEskillunlocks"));
        Assert.InRange(skill, 16, 21);
        Assert.Equal("[FFFF00]You have unlocked...[-][00FF00]\nSkill " + skill + "[-]\nWhat skill " + skill + " does.", st.dialogbox.skillDescriptionLabel.text);
        Assert.Equal("1 of 6 Skills Unlocked", st.unlocksLeftLabel.text);
        Assert.Equal("skill" + skill, st.awardchest.skillAwardSprite.sprite.name);

        st.HandleViewSkills();
        Assert.Equal("[FFFF00]Unlocked 1 of 6[-]", ud.headerLabel.text);
        Assert.Equal("Page [1 / 2]", ud.pageCountText.text);
        // The list shows four skills per page, so the page is index / 4 + 1 and the button is
        // index % 4 + 1. For example, skill 21 is index 5, which is page 2, ShowSkill2.
        int index = skill - 16;
        if (index >= 4) ud.PageRight();
        Assert.Equal("Page [" + (index / 4 + 1) + " / 2]", ud.pageCountText.text);
        Press(ud, "ShowSkill" + (index % 4 + 1));
        Assert.Equal("[FFFF00]Skill " + skill + "[-]\nWhat skill " + skill + " does.", ud.skillDescription.skillDescriptionLabel.text);
        // Picks the first skill of the other page (index 4, skill 20, or index 0, skill 16). Only
        // one skill is unlocked, so it must be reported as locked.
        int other = index < 4 ? 4 : 0;
        if (index < 4) ud.PageRight(); else ud.PageLeft();
        ud.ShowSkill1();
        Assert.Equal("[FFFF00]Skill " + (16 + other) + "[-]\nWhat skill " + (16 + other) + " does.\n[FF0000][Locked]", ud.skillDescription.skillDescriptionLabel.text);
        NoErrors();
    }

    [Theory]
    [InlineData(0, 0, "[FFFF00]Upgrade your tower levels")]
    [InlineData(3, 6, "[FFFF00]Congrats, you have already unlocked all the skills![-]")]
    public void NoTokenOrNoLockedSkillOpensNoChest(int tokens, int unlocked, string says)
    {
        PlayerPrefs.SetInt("UPGRADEtokens", tokens);
        // Range(16, 0) joins to an empty list and Range(16, 6) to all six ids, matching the two
        // rows.
        PlayerPrefs.SetString("UPGRADEskillunlocks", string.Join("|", Enumerable.Range(16, unlocked)));
        UpgradeDirector ud = OpenUpgrades();
        ud.HandleBuySkills();
        // Both calls have to be refused: the first row has no token, and the second has no locked
        // skill left to award.
        ud.spendtokens.SpendToken();
        ud.spendtokens.OpenChest();
        EngineHost.Run(0.6f);

        // StartsWith because only the opening of each message is fixed here.
        Assert.StartsWith(says, ud.spendtokens.dialogbox.skillDescriptionLabel.text);
        Assert.Equal("Click the Spend Skill token box to open the chest.", ud.spendtokens.chestopenLabel.text);
        // No award chest is created, and neither the tokens nor the unlocked skills change.
        Assert.Null(ud.spendtokens.awardchest);
        Assert.Equal(tokens, PlayerPrefs.GetInt("UPGRADEtokens"));
        Assert.Equal(unlocked, GodController.CountSkillUnlocks());
        NoErrors();
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void BuyAllSkillsIsOfferedOnlyAfterTheUnlockEverythingPurchase(bool bought)
    {
        // After the purchase the token label shows 9999 in place of the 3 saved below.
        if (bought) BuyUnlockEverything();
        PlayerPrefs.SetInt("UPGRADEtokens", 3);
        UpgradeDirector ud = OpenUpgrades();
        Assert.Equal(bought ? "[FFFF00]9999 Tokens Available[-]" : "[FFFF00]3 Tokens Available[-]", ud.tokenLabel.text);

        ud.HandleBuySkills();
        // The buy-all button exists only for the purchase; without it the container stays hidden.
        Assert.Equal(bought, ud.unlockAllContainer.activeSelf);
        if (bought)
        {
            ud.HandleBuyAllSkills();
            Assert.Equal("ALL\nSKILLS\nUNLOCKED!!", ud.upgradeText.text);
            Assert.Equal("16|17|18|19|20|21", PlayerPrefs.GetString("UPGRADEskillunlocks"));
            // Fields 1 to 5 of UNLOCKfeatures are all set to 999; field 0 is not compared.
            Assert.Equal(new[] { 999, 999, 999, 999, 999 }, PlayerPrefs.GetString("UNLOCKfeatures").Split('|').Skip(1).Take(5).Select(int.Parse));
        }
        NoErrors();
    }

    // ---------------------------------------------------------------- job 3: conversion

    [Fact]
    public void ConversionBuysAndSellsResourcesAtTheArcaneTowersRate()
    {
        // 1100 gold pays for the Arcane node (100) and leaves 1000 to trade; the 2 trimetal give
        // something to sell.
        PlayerPrefs.SetString("UPGRADEresources", "1100|0|2|0|0");
        UpgradeDirector ud = OpenUpgrades();
        Upgrade(ud, 1, 0);      // winwood conversion 100: 5% off every trade
        ud.HandleBackButton();
        ud.HandleConversion();
        ResourceConversionSystem rcs = ud.rcs;
        Assert.Equal("[00FF00]Currency Conversion[-]", ud.headerLabel.text);
        // The winwood price of 250 less 5% is 237.5, which is shown as 237.
        Assert.Equal("[FF0000]-237[-]", rcs.displays[0].goldAmtText.text);
        Assert.Equal("Buy", rcs.displays[0].transactionText.text);
        // Display 3 is bossbeam at 9500, above the 1000 gold held.
        Assert.Equal("[FF0000]Not enough Gold.[-]", rcs.displays[3].transactionText.text);

        // 1000 - 237 = 763, and one winwood is added.
        rcs.HandleBuyWinwood();
        Assert.Equal("763|1|2|0|0", Wallet());
        Assert.Equal("763", ud.myResourceView.resourceText[0].text);
        rcs.HandleBuyBossbeam();    // 9500 gold: refused
        Assert.Equal("763|1|2|0|0", Wallet());

        // In sell mode the same discounted prices are paid out, so trimetal gives 950. Chronoseal
        // cannot be sold because none is held.
        rcs.HandleSellButton();
        Assert.Equal("[00FF00]+950[-]", rcs.displays[1].goldAmtText.text);
        Assert.Equal("[FF0000]Not enough Chronoseal.[-]", rcs.displays[2].transactionText.text);
        // In sell mode the buy handler sells one trimetal: 763 + 950 = 1713, and trimetal drops
        // from 2 to 1.
        rcs.HandleBuyTrimetal();
        Assert.Equal("1713|1|1|0|0", Wallet());
        rcs.HandleBuyChrono();      // none to sell
        Assert.Equal("1713|1|1|0|0", Wallet());

        // The first back leaves conversion for screens[0] and hides its arrows; the second leaves
        // MyUpgrades for StartGame.
        ud.HandleBackButton();
        Assert.True(ud.screens[0].activeSelf);
        Assert.False(rcs.displays[0].arrowSprites.gameObject.activeSelf);
        ud.HandleBackButton();
        EngineHost.Step();
        Assert.Equal("StartGame", ActiveScene);
        NoErrors();
    }

    /// <summary>Every conversion point bought on the Arcane tower takes 1/2000 off every price (to buy and to sell).</summary>
    [Theory]
    [InlineData("0|0|0|0|0", 250, 1000, 4000, 10000)]
    [InlineData("0|100|0|0|0", 237, 950, 3800, 9500)]
    [InlineData("0|250|250|250|250", 125, 500, 2000, 5000)]
    public void TheArcaneTowersConversionPointsSetThePrices(string points, int winwood, int trimetal, int chronoseal, int bossbeam)
    {
        // The points of the fields after the first add up: 100 in all takes 5% off, as in 250 to
        // 237, and 1000 in all takes 50% off, as in 250 to 125.
        PlayerPrefs.SetString("UPGRADEbuyvalue", points);
        UpgradeDirector ud = OpenUpgrades();
        ud.HandleConversion();
        int[] prices = { winwood, trimetal, chronoseal, bossbeam };
        // Displays 0 to 3 are winwood, trimetal, chronoseal and bossbeam, with the same price
        // whether buying (red, minus) or selling (green, plus).
        for (int i = 0; i < 4; i++) Assert.Equal("[FF0000]-" + prices[i] + "[-]", ud.rcs.displays[i].goldAmtText.text);
        ud.rcs.HandleSellButton();
        for (int i = 0; i < 4; i++) Assert.Equal("[00FF00]+" + prices[i] + "[-]", ud.rcs.displays[i].goldAmtText.text);
        NoErrors();
    }

    [Theory]
    [InlineData(11, "MyUpgrades")]
    [InlineData(12, "Unlocks")]
    public void TwelveBossbeamBuyContracts(int bossbeam, string scene)
    {
        // A contract buy needs 12 bossbeam. With 11 it is refused: the wallet, the scene and
        // unlockWHICH are all left as they were.
        PlayerPrefs.SetString("UPGRADEresources", "0|0|0|0|" + bossbeam);
        UpgradeDirector ud = OpenUpgrades();
        ud.HandleContractBuy();
        EngineHost.Step();
        Assert.Equal(scene, ActiveScene);
        Assert.Equal(scene == "Unlocks" ? "0|0|0|0|0" : "0|0|0|0|11", Wallet());
        Assert.Equal(scene == "Unlocks" ? "BUYCONTRACT2" : string.Empty, GodController.unlockWHICH);
        NoErrors();
    }

    // ---------------------------------------------------------------- job 4: hiring contracts

    /// <summary>Contract quantities as saved: n of each contract named.</summary>
    static void SaveContracts(int n, params int[] contracts)
    {
        // There are 24 contracts, numbered 0 to 23; every contract not named is saved with 0.
        int[] qty = new int[24];
        foreach (int c in contracts) qty[c] = n;
        PlayerPrefs.SetString("CONTRACTqty", string.Join("|", qty));
    }

    /// <summary>
    /// The contract popup before a campaign battle (the campaign's mines depleted, no artifact
    /// quest chosen), or in the arcade shop between levels.
    /// </summary>
    static ContractSelectorPopup OpenContracts(bool campaign)
    {
        // Registers builders for both ways in and for the Unlocks screen that some hires open.
        OnScene("CampaignPreBattle", () => CampaignBattleScenes.PreBattle());
        OnScene("ArcadeVictory", UpgradeScenes.ArcadeVictory);
        OnScene("Unlocks", () => UnlockScenes.Build());
        Launch();
        if (campaign)
        {
            Adventure adventure = UnlockScenes.Campaign();
            // A mining level past the maximum is what marks the campaign's mines as depleted.
            adventure.miningLevel = adventure.maxMineLevel + 1;
            Load("CampaignPreBattle");
        }
        else
        {
            GodController.InitArcadeMode();
            // The arcade route loads ArcadeVictory with unlockWHICH set to ARCTIME.
            GodController.unlockWHICH = "ARCTIME";
            Load("ArcadeVictory");
        }
        EngineHost.Step();
        // The popup is opened by the scene's contract button, and the step lets it appear before
        // it is looked up.
        Tap("Button-CONTRACT");
        EngineHost.Step();
        return Object.FindObjectOfType<ContractSelectorPopup>();
    }

    /// <summary>Opens contract n from the grid (the second page holds 12 to 23).</summary>
    static void ShowContract(int n)
    {
        // Twelve portraits per page, so contract 18 is Portrait6 on page 2. The grid has to be on
        // page 1 when this is called.
        if (n >= 12) Tap("MetalArrowR");
        Tap("Portrait" + n % 12);
    }

    /// <summary>Hires contract n, then goes back to the first page of the grid.</summary>
    static void Hire(int n)
    {
        ShowContract(n);
        Tap("ButtonHire");
        Tap("NextButton");
        // Returns to page 1 so that the next ShowContract finds the grid where it expects it.
        if (n >= 12) Tap("MetalArrow");
    }

    static int[] Saved(string key) { return PlayerPrefs.GetString(key).Split('|').Select(int.Parse).ToArray(); }

    [Fact]
    public void ContractsHiredBeforeACampaignBattleWaitForItOrPayAtOnce()
    {
        // Two each of contracts 2 and 18, so each hire below leaves one.
        SaveContracts(2, 2, 18);
        ContractSelectorPopup c = OpenContracts(true);
        // While the popup is open, the pre-battle UI is hidden.
        Assert.False(Object.FindObjectOfType<PreBattleDirector>().uiroot.activeSelf);
        Assert.Equal("Page [1/2]", c.pageNumText.text);
        Assert.Equal("2x\nContract 2", c.contractPortraits[2].contractText.text);

        ShowContract(2);
        Assert.Equal("<color=green>HIRE</color>", c.hireButtonText.text);
        // Hiring contract 2 marks it used and saves its quantity down from 2 to 1, while the
        // battle stays ahead.
        Tap("ButtonHire");
        Assert.Equal("<color=#99ff99>Already Hired</color>", c.hireButtonText.text);
        Assert.Equal("<color=green>1 Contract Remaining</color>", c.bigContractQtyRemaining.text);
        Assert.Equal(1, Saved("CONTRACTused")[2]);
        Assert.Equal(1, Saved("CONTRACTqty")[2]);
        Tap("NextButton");

        Tap("MetalArrowR");
        Assert.Equal("Page [2/2]", c.pageNumText.text);
        Assert.Equal("2x\nContract 18", c.contractPortraits[6].contractText.text);
        Adventure adventure = OverWorldDataLoader.camp.adventure;
        int reserves = adventure.army.reserves;
        // Contract 18 pays out at once: it adds 60 reserves and shows the Unlocks screen, and
        // NextButton returns to CampaignPreBattle.
        Tap("Portrait6");
        Tap("ButtonHire");
        EngineHost.Step();
        Assert.Equal("Unlocks", ActiveScene);
        Assert.Equal(reserves + 60, adventure.army.reserves);
        Tap("NextButton");
        Assert.Equal("CampaignPreBattle", ActiveScene);
        Assert.Equal(new[] { 1, 1 }, new[] { Saved("CONTRACTqty")[2], Saved("CONTRACTqty")[18] });
        Assert.Equal(new[] { 1, 1 }, new[] { GodController.GAMEUNLOCK.contractUsed[2], GodController.GAMEUNLOCK.contractUsed[18] });
        NoErrors();
    }

    /// <summary>
    /// Hire is refused without stock, for a contract already hired or of a type that clashes with
    /// one hired (a catapult with a ballista volley, a mine cart with a rally), for a campaign
    /// freebie outside a campaign, for more mining once the mines are depleted, and for artifact
    /// progress with no artifact quest chosen.
    /// </summary>
    [Theory]
    [InlineData(true, 5, -1, 0, "<color=#999999>No Contracts Available</color>")]
    [InlineData(true, 5, 5, 1, "<color=#99ff99>Already Hired</color>")]
    [InlineData(true, 1, 4, 1, "<color=#99ff99>Type Already Hired</color>")]
    [InlineData(false, 0, 3, 1, "<color=#99ff99>Type Already Hired</color>")]
    [InlineData(false, 21, -1, 1, "<color=#999999>Only Available in Campaign</color>")]
    [InlineData(true, 20, -1, 1, "<color=#999999>Mines Depleted</color>")]
    [InlineData(true, 19, -1, 1, "<color=#999999>No Artifact Selected</color>")]
    public void HiringIsRefusedWhereTheContractCannotBeUsed(bool campaign, int contract, int hired, int stock, string button)
    {
        // The contract under test gets the row's stock. The one hired first gets 2, so that its
        // own hire is allowed.
        int[] qty = new int[24];
        qty[contract] = stock;
        if (hired >= 0) qty[hired] = 2;
        PlayerPrefs.SetString("CONTRACTqty", string.Join("|", qty));
        ContractSelectorPopup c = OpenContracts(campaign);
        if (hired >= 0) Hire(hired);
        // The array is copied, so the comparison after the refused hire is made against the values
        // from before it.
        int[] used = (int[])GodController.GAMEUNLOCK.contractUsed.Clone();
        // A refused hire must not change scene, so the current one is kept for the comparison
        // below.
        string scene = ActiveScene;

        ShowContract(contract);
        Assert.Equal(button, c.hireButtonText.text);
        Tap("ButtonHire");
        EngineHost.Step();

        Assert.Equal(scene, ActiveScene);
        Assert.Equal(used, GodController.GAMEUNLOCK.contractUsed);
        // The stock of the refused contract is unchanged.
        Assert.Equal(stock, GodController.GAMEUNLOCK.contractQty[contract]);
        NoErrors();
    }

    /// <summary>The artifact contracts count as a finished quest step at once; 22 jumps to the quest's last step.</summary>
    [Theory]
    [InlineData(19, 0)]
    [InlineData(22, 2)]
    public void ArtifactContractsFinishTheQuestStepAtOnce(int contract, int step)
    {
        SaveContracts(1, contract);
        // An empty builder is enough for the artifact scene to be loaded.
        OnScene("CampaignArtifact", () => { });
        ContractSelectorPopup c = OpenContracts(true);
        Adventure adventure = OverWorldDataLoader.camp.adventure;
        // Chooses quest 0 and gives it three steps, so its last step is index 2, the step that
        // contract 22 jumps to.
        adventure.currentArtifactQuest = 0;
        adventure.artifacts[0].steps = new Campaign[3];

        ShowContract(contract);
        Assert.Equal("<color=green>HIRE</color>", c.hireButtonText.text);
        Tap("ButtonHire");
        EngineHost.Step();

        Assert.Equal("CampaignArtifact", ActiveScene);
        Assert.True(GodController.finishedQuestStep);
        Assert.Equal(1, GodController.latestResult);
        Assert.Equal(step, adventure.currentArtifactStep);
        // The single contract saved at the start is used up.
        Assert.Equal(0, Saved("CONTRACTqty")[contract]);
        NoErrors();
    }

    /// <summary>
    /// A contract hired in the arcade shop works in the next battle: the tower HP contracts (14
    /// doubles, 17 triples the home towers' HP) at its start, a timed one (2, speed) when its time
    /// comes.
    /// </summary>
    [Theory]
    [InlineData(-1, 1f, false)]
    [InlineData(14, 2f, false)]
    [InlineData(17, 3f, false)]
    [InlineData(2, 1f, true)]
    public void AContractHiredInTheShopWorksInTheNextBattle(int contract, float hp, bool speed)
    {
        // The tutorial is switched off so the next battle starts directly.
        PlayerPrefs.SetInt("SETshowTutorial", 0);
        if (contract >= 0) SaveContracts(1, contract);
        BattleScene.Assets();
        OnScene("AdBreak", ArcadeScenes.AdBreak);
        OnScene("ArcadeGo", UpgradeScenes.BattleWithContracts);
        OpenContracts(false);
        if (contract >= 0) Hire(contract);
        // Closing the popup and playing again leads on to the ArcadeGo battle; 0.1 s is enough for
        // it to load.
        Tap("NextButton");
        Tap("PlayAgain");
        EngineHost.Run(0.1f);
        Assert.Equal("ArcadeGo", ActiveScene);
        GameController gc = GameController.current;
        foreach (GameObject tower in new[] { gc.friendTower1, gc.friendTower2, gc.friendTower3 })
            Assert.Equal(600f * hp, tower.GetComponent<TowerAI>().hp);     // 600 at level 1

        // Advances at most 400 frames while waiting for the battle to be underway.
        for (int i = 0; i < 400 && !GodController.UNDERWAY; i++) EngineHost.Step();
        EngineHost.Run(1.9f);   // the contracts' clock ticks each whole second of the battle
        // The speed notice is absent at 1.9 s and must appear by 3.1 s, but only in the row that
        // hired contract 2.
        Assert.Null(GameObject.Find("Notice7(Clone)"));
        EngineHost.Run(1.2f);
        Assert.Equal(speed, GameObject.Find("Notice7(Clone)") != null);
        NoErrors();
    }

    // ---------------------------------------------------------------- job 5: contract chests

    /// <summary>Contracts bought as the store's contract packs save them, then the game launched and UnlockContracts opened.</summary>
    static FreeContractDirector OpenContractChests(int bought)
    {
        // The bought contracts are added as remaining before the game is launched.
        GodController.GAMEUNLOCK.ChangeContractRemaining(bought);
        FreeContractDirector d = null;
        OnScene("UnlockContracts", () => d = UpgradeScenes.UnlockContracts());
        Launch();
        Load("UnlockContracts");
        EngineHost.Step();
        return d;
    }

    /// <summary>
    /// One character per holder: X when it is dealt (active) and - when it is empty.
    /// </summary>
    static string Dealt(FreeContractDirector d) { return new string(d.contractHolders.Select(h => h.gameObject.activeSelf ? 'X' : '-').ToArray()); }

    [Fact]
    public void ContractChestsAreDealtFiveAtATimeAndEachTapRollsAContract()
    {
        // Seven contracts bought: five are dealt at once and 2 remain for the next deal.
        FreeContractDirector d = OpenContractChests(7);
        Assert.Equal("XXXXX", Dealt(d));
        Assert.Equal("Open More Contracts\n(2 Remaining)", d.contractButtonText.text);
        Assert.Equal("Free Contract Available!", d.contractHolders[0].contractHeaderText.text);

        // Back and Deal are both refused while dealt chests are unopened: the scene stays and 2
        // contracts still remain.
        Tap("Button-Back");
        Tap("Button-Deal");
        Assert.Equal("Finish opening your current contracts before proceeding!", d.notificationText.text);
        Assert.Equal("UnlockContracts", ActiveScene);
        Assert.Equal(2, GodController.GAMEUNLOCK.contractsRemaining);

        // Each tap on a chest opens it and saves one contract, 5 in all.
        for (int i = 1; i <= 5; i++) Tap("Chest" + i);
        Assert.Equal(5, UnlockTests.SavedContracts());
        Assert.Matches("^(NEW|RARE) CONTRACT!$", d.contractHolders[4].bigRareText.text);
        // Tapping an open chest again saves nothing more.
        Tap("Chest1");
        Assert.Equal(5, UnlockTests.SavedContracts());

        // The last 2 fill holders 1 and 2. The button's grey colour tags are removed before the
        // text is compared.
        Tap("Button-Deal");
        Assert.Equal("XX---", Dealt(d));
        Assert.Equal("No More Contracts", d.contractButtonText.text.Replace("<color=#999999>", string.Empty).Replace("</color>", string.Empty));
        Tap("Chest1");
        Tap("Chest2");
        Assert.Equal(7, UnlockTests.SavedContracts());
        // Once every chest is open, Back leaves for the Storefront.
        Tap("Button-Back");
        EngineHost.Step();
        Assert.Equal("Storefront", ActiveScene);
        NoErrors();
    }

    /// <summary>A deal takes up to five of the contracts bought (four fill holders 1, 2, 4 and 5); the rest is saved and read back at the next start.</summary>
    [Theory]
    [InlineData(0, "-----", 0)]
    [InlineData(1, "X----", 0)]
    [InlineData(3, "XXX--", 0)]
    [InlineData(4, "XX-XX", 0)]
    [InlineData(8, "XXXXX", 3)]
    [InlineData(27, "XXXXX", 22)]
    [InlineData(60, "XXXXX", 55)]
    public void ADealTakesUpToFiveContractsAndSavesTheRest(int bought, string dealt, int left)
    {
        // The rows trace the dealing: 4 fills holders 1, 2, 4 and 5 (XX-XX); 8 deals five and
        // leaves 3; 60 deals five and leaves 55.
        FreeContractDirector d = OpenContractChests(bought);
        Assert.Equal(dealt, Dealt(d));
        Assert.Equal(bought == 0, d.nocontracts.activeSelf);
        NoErrors();

        // After a restart, InitStartup has to read back exactly the contracts that were not dealt.
        NewProcess();
        GodController.InitStartup();
        Assert.Equal(left, GodController.GAMEUNLOCK.contractsRemaining);
    }
}
