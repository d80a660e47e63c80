/*
 * Drives the campaign screens through the game's own scene loading and checks what each screen
 * shows, what it writes to the save and which scene comes next. The constructor ties each campaign
 * scene name to a builder that fills one of four shared fields, so a test reads the current
 * screen's director from those fields after a load. Most tests first seed state through helpers:
 * unlock slots on disk, a rolled adventure, a started campaign. They then tap or call buttons,
 * advance the engine clock and assert on the text and on PlayerPrefs. Tests that need a cold start
 * call NewProcess and rebuild the adventure data before loading, so only the saved string carries
 * state across.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The campaign from the start screen: the save slots and a new or continued campaign
/// (CampaignMenu), the map and its village (CampaignOverworld), the army (CampaignLevelArmy) and
/// the end of a campaign (CampaignVictory / CampaignGameOver). Battles, cinemas and the screens
/// after a battle are not built here: a test checks that the game loaded them.
/// </summary>
public class CampaignTests : GameTest
{
    /// <summary>
    /// Each screen field is filled only when its scene loads, so it is null or stale until the test
    /// has loaded or stepped into that scene.
    /// </summary>
    CampaignMenuDirector menu;
    OverWorldDirector map;
    LevelUpDirector army;
    /// <summary>
    /// Shared by the victory and game-over screens; the bool given to CampaignScenes.End tells them
    /// apart.
    /// </summary>
    CampaignVictoryDirector end;

    /// <summary>
    /// Registers a builder for each campaign scene by name; the screens after a battle and the
    /// cinemas only get a main camera, so a test can see the game reached them without building
    /// their contents.
    /// </summary>
    public CampaignTests()
    {
        OnScene("CampaignMenu", () => menu = CampaignScenes.Menu());
        OnScene("CampaignOverworld", () => map = CampaignScenes.Overworld());
        OnScene("CampaignLevelArmy", () => army = CampaignScenes.Army());
        OnScene("CampaignVictory", () => end = CampaignScenes.End(true));
        OnScene("CampaignGameOver", () => end = CampaignScenes.End(false));
        foreach (string scene in new[] { "CampaignCinema", "CampaignPreBattle", "CampaignArtifact", "FreeChests", "Unlocks", "Feedback" })
            OnScene(scene, () => MainCamera());
    }

    // ---------------------------------------------------------------- CampaignMenu

    [Fact]
    public void ANewCampaignTakesLevelDifficultyAndThreeSkillsThenOpensTheMap()
    {
        // Unlock 9 set to 1, so the campaigns after the first stay locked.
        SavedGame(9, 1);
        // Skills 0, 1, 2, 3 and 5 are unlocked, leaving 4 locked; the picks below use only
        // unlocked ones.
        foreach (int skill in new[] { 0, 1, 2, 3, 5 }) GodController.InsertSkillUnlock(skill);
        CampaignScenes.Adventure("Campaign11", adventureNum: 1, difficulty: 1);
        OpenMenu();
        // A slot with no saved campaign shows as open; the button text is compared after colour
        // and tag codes are stripped.
        Assert.Equal("SAVE 2 OPEN", Plain(menu.buttons[1].text));

        menu.Saveindex2();
        // Right from the first entry moves the campaign list to the second of three.
        menu.RightButton();
        Assert.Equal("2 of 3", menu.armyName.text);
        menu.SelectButton();
        menu.SelectButton();                        // the skins of the campaign's army
        Assert.Equal("Knights", menu.armyName.text);
        menu.RightButton();
        // After moving right, skin 1 of the first choice is the one shown.
        Assert.True(menu.choices[0].skinchoices[1].skinObj.activeSelf);
        menu.SelectButton();
        Assert.Equal("Choose a difficulty:", menu.descriptionText.text);
        menu.P5SelectNormal();
        // The first skill slot keeps skill 0, the first unlocked skill, so a plain Select accepts
        // it.
        menu.SelectButton();                        // level 1 slot keeps skill 0
        // Portrait numbers run one above skill numbers: ChooseSkill4 picks skill 3 and
        // ChooseSkill6 picks skill 5.
        menu.ChooseSkill4();                        // level 2 slot: skill 3
        menu.SelectButton();
        menu.ChooseSkill6();                        // level 3 slot: skill 5
        menu.SelectButton();
        // The scene change waits on a delay; 1.1 s of engine time is enough for it to happen.
        EngineHost.Run(1.1f);

        Assert.Equal("CampaignOverworld", ActiveScene);
        Adventure a = OverWorldDataLoader.camp.adventure;
        // The three picked skills land in the adventure's skill list in slot order.
        Assert.Equal(new[] { 0, 3, 5 }, a.skillsList.Take(3));
        Assert.Equal(20, a.armySkin);
        Assert.Equal(20, GodController.botTowerLeftArmy);
        // Starting a campaign rolls its artifacts, and 18 entries end up filled.
        Assert.Equal(18, a.artifacts.Count(x => x != null));
        // Save slot 2 is stored under key CAMPAIGN1, one below the slot number; its second line
        // holds the summary fields joined by '~'.
        Assert.StartsWith("1\nCampaign 1~Knights Level 0 (Normal)~Turn 1 of 10\nCampaign11;", PlayerPrefs.GetString("CAMPAIGN1"));
        Assert.Equal("1 of 10", Plain(map.turnNumber.text));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ASavedCampaignShowsItsSummaryAndContinuesOnTheMap()
    {
        SavedGame(9, 1);
        // Started in slot 2, so the save and the menu button both use index 2: key CAMPAIGN2 and
        // SAVE 3.
        Adventure saved = NewCampaign(slot: 2);
        saved.gold = 777;
        saved.turnNum = 4;
        PlayerPrefs.SetString("CAMPAIGN2", saved.SaveGame());
        // NewProcess drops all in-memory state, so the menu below can only know this campaign
        // through the CAMPAIGN2 string.
        NewProcess();
        CampaignScenes.Adventure("Campaign11");

        OpenMenu();
        // The menu turns the save's '~'-joined summary line into separate lines under the save
        // number.
        Assert.Equal("SAVE 3: Campaign 1\nKnights Level 0 (Normal)\nTurn 4 of 10", Plain(menu.buttons[2].text));
        menu.Saveindex3();
        Assert.Equal("Continue Game", menu.p2buttons[0].text);
        menu.P2ContinueGame();
        EngineHost.Run(1.1f);

        Assert.Equal("CampaignOverworld", ActiveScene);
        Assert.Equal("777", map.goldAmtText.text);
        Assert.Equal("4 of 10", Plain(map.turnNumber.text));
        // saveNum is the zero-based slot the campaign was loaded from, so later saves go back to
        // CAMPAIGN2.
        Assert.Equal(2, OverWorldDataLoader.camp.saveNum);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Campaign 2 needs premium (checked first) and campaign 1 won (unlock 9 = 2): a refused
    /// campaign says why and stays on the level choice; an allowed one goes on to the difficulty.
    /// </summary>
    [Theory]
    [InlineData(false, 2, "Premium to play this campaign!", "Choose Level:")]
    [InlineData(true, 1, "Complete previous campaign to unlock this level.", "Choose Level:")]
    [InlineData(true, 2, "", "Choose a difficulty:")]
    public void ACampaignNeedsPremiumOrThePreviousWinWhereItSaysSo(bool premium, int progress, string refusal, string next)
    {
        // progress goes into unlock 9; 2 means the first campaign has been won.
        SavedGame(9, progress);
        if (premium) BuyPremium();
        OpenMenu();
        menu.Saveindex1();
        // Left from the first entry wraps to the last, campaign 3 of 3, which is the second
        // campaign after the prologue.
        menu.LeftButton();
        Assert.Equal("3 of 3", menu.armyName.text);
        // The refusal, when there is one, comes on its own line before the campaign's name and
        // story.
        Assert.EndsWith((refusal == "" ? "" : refusal + "\n") + "Campaign2\nstory", Plain(menu.armyDescription.text));
        // The lock sprite is shown exactly when a refusal is given.
        Assert.Equal(refusal != string.Empty, menu.lockSprite.activeSelf);
        menu.SelectButton();
        Assert.Equal(next, menu.descriptionText.text);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>A skill slot takes an unlocked skill not picked yet, of the slot's level or lower.</summary>
    [Theory]
    [InlineData(1, 3, "[FF0000]Skill already picked!", new[] { 0, 2, 4 })]
    [InlineData(1, 2, "[FF0000]Skill is still locked! Unlock in Tower Upgrades on the main menu.[-]", new[] { 0, 2, 4 })]
    [InlineData(1, 4, "[FF0000]You must pick skill level 1 or lower for this skill slot.", new[] { 0, 2, 4 })]
    [InlineData(2, 4, "Skill 3 description", new[] { 0, 3, 4 })]
    public void ASkillSlotTakesOnlyAnUnlockedUnpickedSkillOfItsLevel(int slot, int portrait, string said, int[] skills)
    {
        // Unlocked skills are 0, 2, 3, 4 and 5; skill 1 stays locked, so portrait 2 hits the
        // locked case.
        SavedGame(9, 1);
        foreach (int skill in new[] { 0, 2, 4, 3, 5 }) GodController.InsertSkillUnlock(skill);
        OpenMenu();
        menu.Saveindex1();
        menu.RightButton();
        menu.SelectButton();
        menu.P5SelectEasy();
        // The slot and portrait methods are found by name through reflection, so each row of data
        // picks which pair is called.
        typeof(CampaignMenuDirector).GetMethod("SkillSelectButton" + slot).Invoke(menu, null);
        typeof(CampaignMenuDirector).GetMethod("ChooseSkill" + portrait).Invoke(menu, null);

        // The message or the skill description shows in armyName with its raw colour codes, so
        // this compare is not run through Plain.
        Assert.Equal(said, menu.armyName.text);
        // The slots start as 0, 2, 4, the first three unlocked skills. Only the last row is
        // accepted: skill 3 goes into slot 2 and replaces 2, giving 0, 3, 4. The other rows leave
        // the list as it was.
        Assert.Equal(skills, GodController.friendlySkills.Take(3));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Unlock 25 set to 999 leaves Hard locked and 1000 opens it; Hard then moves on to the first
    /// skill pick and names the adventure to load.
    /// </summary>
    [Theory]
    [InlineData(999, "Choose a difficulty:", true)]
    [InlineData(1000, "[00FF00]Select Level 1 Skill:[-]", false)]
    public void HardNeedsTheNormalCampaignWon(int unlock25, string shown, bool locked)
    {
        // Both unlock 9 and unlock 25 are set in one call, as slot and value pairs.
        SavedGame(9, 1, 25, unlock25);
        foreach (int skill in new[] { 0, 2, 4 }) GodController.InsertSkillUnlock(skill);
        OpenMenu();
        menu.Saveindex1();
        menu.RightButton();
        menu.SelectButton();
        Assert.Equal(locked, menu.lockedHardIcon.activeSelf);
        menu.P5SelectHard();
        Assert.Equal(shown, menu.descriptionText.text);
        // A refused Hard leaves adventureName empty; an allowed one sets it to the name of the
        // Hard adventure.
        Assert.Equal(locked ? "" : "Campaign12", GodController.adventureName);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// In the prologue, New Game and one Select go straight into the opening cinema, with no
    /// campaign, skin, difficulty or skill choice in between.
    /// </summary>
    [Fact]
    public void ThePrologueStartsOnEasyOverTheOldSaveWithItsOpeningCinema()
    {
        SavedGame();
        Adventure prologue = CampaignScenes.Adventure("Prologue0", adventureNum: 0, difficulty: 0);
        prologue.startingCinema = "Opening";
        // A save already in slot 1 is overwritten by the new prologue, as the StartsWith check on
        // the same key shows.
        PlayerPrefs.SetString("CAMPAIGN0", "old\nCampaign 3~Old~Turn 9 of 10\nOld;1;\n");
        OpenMenu();
        menu.Saveindex1();
        menu.P2NewGame();
        menu.SelectButton();
        EngineHost.Step();

        Assert.Equal("CampaignCinema", ActiveScene);
        Assert.Equal("Opening", GodController.cinemaName);
        Assert.Equal("Prologue0", GodController.adventureName);
        // The prologue saves with adventure 0 and Easy, whatever save was there before.
        Assert.StartsWith("0\nCampaign 0~Knights Level 0 (Easy)~Turn 1 of 10\nPrologue0;", PlayerPrefs.GetString("CAMPAIGN0"));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Everything the save holds comes back from it: the campaign's progress and counters, the
    /// artifacts (rolled, one owned), the army's stats, lanes, bonus and power-ups, the story
    /// flags and the skills.
    /// </summary>
    [Fact]
    public void AnAdventureSavedIsLoadedBackWhole()
    {
        // Two artifacts are rolled and only the first is owned, so both the acquired flag and the
        // artifact step get checked after the round trip.
        Adventure a = NewCampaign(slot: 1);
        a.GetNextArtifact();
        a.OwnThisArtifact(true);
        a.GetNextArtifact();
        a.currentArtifactStep = 1;
        a.gold = 321; a.turnNum = 6; a.campaignPointer = 2; a.miningLevel = 4; a.recruitCost = 25; a.powerupCost = 90;
        a.campaignTime = 95f; a.totalGoldCollected = 1200; a.totalCasualties = 77; a.trapsUnlocked = 999; a.armySkin = 20;
        a.army.weapon = 3; a.army.leadership = 2; a.army.armyBonus = 1; a.army.reserves = 9;
        a.army.col1num = 11; a.army.col2num = 12; a.army.col3num = 13;
        a.army.powerUps = new[] { 3, 5, -1, -1 };
        // The fourth skill entry is set as well, so entries past the three chosen slots are saved
        // too.
        a.skillsList[3] = 4;
        // Story flags live on GodController, not on the adventure, yet SaveGame writes them and
        // loading sets them back.
        GodController.globalFlags[2] = 1;
        string saved = a.SaveGame();
        PlayerPrefs.SetString("CAMPAIGN1", saved);
        NewProcess();
        CampaignScenes.Adventure("Campaign11");

        // Start(1) loads the CAMPAIGN1 string written above into a new adventure.
        Adventure b = CampaignScenes.Start(1);

        // Saving again gives back the exact same string, so every field the save writes was read
        // back unchanged.
        Assert.Equal(saved, b.SaveGame());
        Assert.Equal(new[] { a.artifacts[0].artifactName, a.artifacts[1].artifactName }, new[] { b.artifacts[0].artifactName, b.artifacts[1].artifactName });
        Assert.True(b.artifacts[0].acquired);
        Assert.Equal(new[] { 11, 12, 13, 9 }, new[] { b.army.col1num, b.army.col2num, b.army.col3num, b.army.reserves });
        Assert.Equal(new[] { 3, 5, -1, -1 }, b.army.powerUps);
        Assert.Equal(1, GodController.globalFlags[2]);
        // The loaded skin is applied to the tower army, as starting a new campaign does for the
        // left tower.
        Assert.Equal(20, GodController.botTowerCenterArmy);
        Assert.Equal(new[] { a.skillsList[0], a.skillsList[1], a.skillsList[2] }, GodController.friendlySkills.Take(3));
        Assert.Empty(EngineHost.Errors);
    }

    // ---------------------------------------------------------------- CampaignOverworld

    [Fact]
    public void TheMapShowsTheCampaignAndGoesOnToTheNextBattle()
    {
        // A new campaign has three areas, 50 troops in each column and 51 in reserve.
        Adventure a = NewCampaign();
        // turnNum is set above the 10-turn limit to check the over-limit display: pointer 1 shows
        // as area 2 of 3 and 125 s of campaign time shows as 2:05.
        a.turnNum = 12; a.gold = 640; a.campaignTime = 125f; a.miningLevel = 3; a.campaignPointer = 1;
        Load("CampaignOverworld");
        EngineHost.Step();

        Assert.Equal("12 of 10", Plain(map.turnNumber.text));
        // An over-limit turn count is wrapped in a yellow colour code, so the raw text is checked
        // as well as the stripped one.
        Assert.Contains("yellow", map.turnNumber.text);
        Assert.Equal("640", map.goldAmtText.text);
        // At first the label shows the gold collected.
        Assert.Equal("Gold Collected: 0g", map.campaignTimeLeftText.text);
        Assert.Equal("Go\nMining\nDepth 3 of 10", Plain(map.miningDepth.text));
        Assert.Equal("Continue Campaign", Plain(map.continueCampaign.text));
        Assert.Equal("(Area 2 of 3)", map.challengeLevel.text);
        Assert.Equal("Troops: 50\\50\\50\nReserves: 51\nArmy Level: 0", map.armyLevel.text);
        Assert.Equal(GodController.GameType.Campaign, GodController.gameType);
        EngineHost.Run(10f);
        // After ten seconds the same label switches to the campaign time; the ten seconds spent on
        // the map are not added to it.
        Assert.Equal("Campaign Time: 2:05", map.campaignTimeLeftText.text);

        map.ContinueCampaign();
        EngineHost.Step();
        Assert.Equal("CampaignPreBattle", ActiveScene);
        Assert.Equal(GodController.BattleType.Campaign, GodController.battleType);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>The map's other choices, each to its own screen; abandoning the prologue deletes its save.</summary>
    [Theory]
    [InlineData("GoMining", 1, "CampaignPreBattle")]
    [InlineData("FindArtifacts", 1, "CampaignArtifact")]
    [InlineData("ModifyArmy", 1, "CampaignLevelArmy")]
    [InlineData("AbandonYES", 1, "CampaignGameOver")]
    [InlineData("AbandonYES", 0, "StartGame")]
    public void EachMapChoiceGoesWhereItSays(string choice, int adventureNum, string scene)
    {
        Launch();
        CampaignScenes.Adventure("Campaign11", adventureNum: adventureNum);
        GodController.adventureName = "Campaign11";
        // The mining level is set on the started adventure so GoMining can be checked to pass it
        // on as the battle level.
        CampaignScenes.Start(0).miningLevel = 2;
        Load("CampaignOverworld");
        EngineHost.Step();
        // Abandoning goes through the button and then its confirm button; the other choices are
        // public map methods called by name.
        if (choice == "AbandonYES") { Tap("AbandonButton"); Tap("AbandonYES"); }
        else typeof(OverWorldDirector).GetMethod(choice).Invoke(map, null);
        EngineHost.Step();

        Assert.Equal(scene, ActiveScene);
        if (choice == "GoMining") Assert.Equal(2, GodController.level);
        if (choice == "GoMining") Assert.Equal(GodController.BattleType.Mining, GodController.battleType);
        if (choice == "FindArtifacts") Assert.Equal(GodController.BattleType.Quest, GodController.battleType);
        // GetString gives "" when the key is missing, so this holds only if abandoning the
        // prologue deleted CAMPAIGN0 and abandoning campaign 1 kept it.
        Assert.Equal(adventureNum == 0, PlayerPrefs.GetString("CAMPAIGN0") == "");
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>A step's own tutorial opens with the map and steps through; Help shows it again from its start.</summary>
    [Fact]
    public void TheMapTutorialStepsThroughAndHelpShowsItAgain()
    {
        Launch();
        // The first campaign step names its extra tutorial; the map loads it as a prefab from
        // data/campaign/tuts under that name.
        CampaignScenes.Adventure("Campaign11").campaign[0].extraTut = "TutMap";
        GameObject tut = EngineHost.Prefab("TutMap");
        // Only the first step has useArrow set, so the arrow is hidden once the second step shows.
        tut.AddComponent<TutorialHolderCampaign>().tutorialSteps = new[] {
            new TutorialStepsCampaign { tutorialText = "This is your army.", useArrow = true },
            new TutorialStepsCampaign { tutorialText = "Visit the village." } };
        EngineHost.RegisterResource("data/campaign/tuts/TutMap", tut);
        GodController.adventureName = "Campaign11";
        CampaignScenes.Start(0);
        Load("CampaignOverworld");
        EngineHost.Step();

        Assert.True(map.tutorialWindow.gameObject.activeSelf);
        Assert.Equal("This is your army.", map.tutorialText.text);
        map.TutorialNext();
        Assert.Equal("Visit the village.", map.tutorialText.text);
        Assert.False(map.arrow.activeSelf);
        map.TutorialNext();
        // After the last step the window takes a short time to close; 0.2 s of engine time lets it
        // finish.
        EngineHost.Run(0.2f);
        Assert.False(map.tutorialWindow.gameObject.activeSelf);
        // Help starts the tutorial again from its first step, not from where it stopped.
        Tap("HelpTutorialButton");
        Assert.True(map.tutorialWindow.gameObject.activeSelf);
        Assert.Equal("This is your army.", map.tutorialText.text);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>Main Menu, or Feedback and back, saves and lets the campaign go: the menu then continues the slot the player picks.</summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AfterMainMenuTheMenuContinuesThePickedSlot(bool viaFeedback)
    {
        SavedGame(9, 1);
        // Another campaign with 777 gold is saved in slot 2 (CAMPAIGN1) before the restart; the
        // map below runs slot 1's campaign.
        Adventure other = NewCampaign(slot: 1);
        other.gold = 777;
        PlayerPrefs.SetString("CAMPAIGN1", other.SaveGame());
        NewProcess();
        NewCampaign(slot: 0);
        Load("CampaignOverworld");
        EngineHost.Step();
        if (viaFeedback)
        {
            FeedbackDirector feedback = null;
            OnScene("Feedback", () => feedback = ShareScenes.Feedback());
            // Feedback is left with its own Back button, which has to return through the map's
            // leaving path.
            map.HandleFeedback();
            EngineHost.Step();
            feedback.HandleBack();
        }
        else Tap("MainMenuButton");
        // Leaving for the start screen waits on a delay, so 2 s of engine time is run.
        EngineHost.Run(2f);
        Assert.Equal("StartGame", ActiveScene);
        Tap("GameType");
        EngineHost.Run(1.2f);
        Tap("Campaign");
        EngineHost.Step();

        // Continuing slot 2 must load its saved 777 gold, so the menu has dropped the slot-1
        // campaign it had in memory.
        menu.Saveindex2();
        menu.P2ContinueGame();
        EngineHost.Run(1.1f);
        Assert.Equal("CampaignOverworld", ActiveScene);
        Assert.Equal("777", map.goldAmtText.text);
        Assert.Equal(1, OverWorldDataLoader.camp.saveNum);
        // Leaving the map saved slot 1 with its gold of 500 in the same field the village test
        // reads as ';10;1;'.
        Assert.Contains(";500;1;", PlayerPrefs.GetString("CAMPAIGN0"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheVillageSellsTroopsIntoACartAPowerUpAndTrapsThenChargesTheCartOnLeaving()
    {
        // With this upgrade set, the trap unlock is on sale in the village; with no discount it
        // costs 250.
        PlayerPrefs.SetInt("UPGRADEfreetrapsnum", 1);
        Adventure a = NewCampaign();
        a.gold = 400;
        Load("CampaignOverworld");
        EngineHost.Step();
        // Recruiting opens the village menu on the map scene itself, and a step is needed before
        // its texts are filled.
        map.RecruitTroops();
        EngineHost.Step();
        Assert.Equal("Cost per Soldier: 20g", Plain(map.villageMenu.soldierCostText.text));

        // Three ups and one down leave two soldiers at 20g each in the cart, priced at 40g but not
        // yet charged.
        Tap("button-soldierup");
        Tap("button-soldierup");
        Tap("button-soldierup");
        Tap("button-soldierdown");
        Assert.Equal("Total\nCost:\n40g", Plain(map.villageMenu.soldierTallyText.text));
        Assert.Equal("2", map.villageMenu.soldierCountText.text);
        Assert.Equal(400, a.gold);
        // A power-up is paid at once: 100g, from 400 down to 300.
        Tap("Button-Powerup");
        Assert.Equal(300, a.gold);
        Assert.True(a.army.powerUps[0] > 0);
        // The power-up's sprite name is built from the stats entry of the power-up just bought.
        Assert.Equal("powerup" + GodController.PowerUpStats[a.army.powerUps[0]].spriteNum, map.villageMenu.powerUpIcons[0].sprite.name);
        Tap("PowerUpHUD1");
        Assert.Equal(GodController.PowerUpStats[a.army.powerUps[0]].description, map.villageMenu.powerupDescText.text);
        // The trap unlock is also paid at once: 250g, from 300 to 50.
        Tap("Button-Trap");
        Assert.Equal(50, a.gold);
        Assert.Equal("[Ability Unlocked]", Plain(map.villageMenu.trapsCostText.text));
        // Leaving charges the cart: 50 - 40 = 10 gold, and the two soldiers join the 51 reserves
        // to make 53.
        Tap("Button-BackToMap");

        Assert.Equal(10, a.gold);
        Assert.Equal(53, a.army.reserves);
        Assert.True(map.uiroot.activeSelf);
        Assert.Equal("10", map.goldAmtText.text);
        // The charged gold is written straight into slot 1's save.
        Assert.Contains(";10;1;", PlayerPrefs.GetString("CAMPAIGN0"));
        Assert.Equal(999, a.trapsUnlocked);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Leadership takes its level off each soldier and twice that off a power-up; the trap unlock
    /// takes the tower upgrade's percentage off 250. A cart never holds more than the gold pays.
    /// </summary>
    [Theory]
    [InlineData(3, 20, 100, 17, 94, 200, 5)]
    [InlineData(5, 33, 60, 15, 90, 167, 4)]
    public void VillagePricesFollowLeadershipAndTheTrapDiscount(int leadership, int trapDiscount, int gold, int soldier, int powerup, int trap, int affordable)
    {
        PlayerPrefs.SetInt("UPGRADEfreetrapsnum", 1);
        PlayerPrefs.SetInt("UPGRADEfreeTrapSkillCost", trapDiscount);
        Adventure a = NewCampaign();
        a.army.leadership = leadership;
        a.gold = gold;
        Load("CampaignOverworld");
        EngineHost.Step();
        map.RecruitTroops();
        EngineHost.Step();
        // Six ups are tapped in both rows, more than either gold amount pays for, to check the
        // cart's cap.
        for (int i = 0; i < 6; i++) Tap("button-soldierup");

        Assert.Equal("Cost per Soldier: " + soldier + "g", Plain(map.villageMenu.soldierCostText.text));
        Assert.Equal("Powerup Cost: " + powerup + "g", Plain(map.villageMenu.powerupCostText.text));
        Assert.Equal("Unlock Cost: " + trap + "g", Plain(map.villageMenu.trapsCostText.text));
        Assert.Equal(affordable.ToString(), map.villageMenu.soldierCountText.text);
        Tap("Button-BackToMap");
        // Only the capped cart is charged on leaving: 100 - 85 = 15, or 60 - 60 = 0.
        Assert.Equal(gold - affordable * soldier, a.gold);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Each battle uses a turn; the last one ends the campaign as failed, whose end screen
    /// deletes the save and goes back to the start.
    /// </summary>
    [Theory]
    [InlineData(8, true, "CampaignOverworld")]
    [InlineData(9, false, "CampaignGameOver")]
    public void RunningOutOfTurnsFailsTheCampaign(int turn, bool goesOn, string scene)
    {
        Adventure a = NewCampaign();
        Load("CampaignOverworld");
        a.turnNum = turn;
        // IncrementTime returns false once the turn it uses is the last one. From turn 8 it goes
        // on with 10 - 8 - 1 = 1 turn left; from turn 9 it leaves 0 and loads the game-over
        // screen.
        Assert.Equal(goesOn, a.IncrementTime());
        EngineHost.Step();
        Assert.Equal(scene, ActiveScene);
        Assert.Equal(10 - turn - 1, a.timeLeft);
        if (goesOn) return;

        // The end screen fills its labels after a delay, so 2.1 s are run before reading them.
        EngineHost.Run(2.1f);
        Assert.Equal("Campaign Failed!", Plain(end.headerLabel.text));
        Assert.Equal("Total Gold Earned:\n0g", Plain(end.goldLabel.text));
        end.HandleBack();
        EngineHost.Run(0.5f);
        Assert.Equal("StartGame", ActiveScene);
        Assert.False(PlayerPrefs.HasKey("CAMPAIGN0"));
        // Back from a failed campaign deletes the slot's save and also clears the campaign held in
        // memory.
        Assert.Null(OverWorldDataLoader.camp);
        Assert.Empty(EngineHost.Errors);
    }

    // ---------------------------------------------------------------- CampaignLevelArmy

    [Fact]
    public void TheArmyScreenRaisesStatsMovesReservesAndListsArtifacts()
    {
        Adventure a = NewCampaign();
        // Five artifacts owned, one more than the first page of the list holds.
        for (int i = 0; i < 5; i++) { a.GetNextArtifact(); a.OwnThisArtifact(true); }
        a.gold = 1000;
        int level = a.army.armyLevel;
        Load("CampaignOverworld");
        EngineHost.Step();
        map.ModifyArmy();
        EngineHost.Step();
        // The army scene takes two steps to load and set up before its texts are read.
        EngineHost.Step();
        Assert.Equal("CampaignLevelArmy", ActiveScene);
        Assert.Equal("Army Columns", army.skillNameText.text);

        Tap("button-left-plus");
        // Left-plus moves one reserve into column 1, and right-minus moves one soldier from column
        // 3 back to the reserves: 51, 50, 49 and 51.
        Tap("buttons-right-min");
        Assert.Equal(new[] { 51, 50, 49, 51 }, new[] { a.army.col1num, a.army.col2num, a.army.col3num, a.army.reserves });
        Assert.Equal("Reserves: 51", army.reservesText.text);
        // Equals shares all 201 soldiers evenly over the three columns, 67 each, and leaves no
        // reserves.
        Tap("buttons-equals");
        Assert.Equal(new[] { 67, 67, 67, 0 }, new[] { a.army.col1num, a.army.col2num, a.army.col3num, a.army.reserves });

        Tap("RightArrow");
        Assert.Equal("Soldier Skills", army.skillNameText.text);
        int speed = a.army.speed;
        int cost = 300;
        // Speed costs 300 plus 40 times each level already owned; at speed 2 that is 300 + 40 + 80
        // = 420.
        for (int i = 1; i <= speed; i++) cost += 40 * i;
        Tap("Button-Speed");
        Assert.Equal(1000 - cost, a.gold);
        Assert.Equal(speed + 1, a.army.speed);
        // Raising any stat raises the army level by one.
        Assert.Equal("Level " + (level + 1) + " Army of", army.levelText.text);

        Tap("LeftArrow");
        // From Soldier Skills, two lefts reach the Artifacts page, so the pages wrap around.
        Tap("LeftArrow");
        Assert.Equal("Artifacts", army.skillNameText.text);
        Assert.Equal(a.artifacts[0].shortDesc, army.aunit.descriptions[0].text);
        Assert.Equal(a.artifacts[3].image, army.aunit.portraits[3].sprite);
        Tap("ScrollDown");
        // After one scroll, the fifth artifact (index 4) is in the first row and the row below it
        // is empty.
        Assert.Equal(a.artifacts[4].shortDesc, army.aunit.descriptions[0].text);
        Assert.Equal("", army.aunit.descriptions[1].text);

        Tap("Button-BackToMap");
        EngineHost.Step();
        Assert.Equal("CampaignOverworld", ActiveScene);
        // Gold spent on the army screen carries back to the map.
        Assert.Equal((1000 - cost).ToString(), map.goldAmtText.text);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>The army screen's tutorial opens once in the prologue; the saved campaign remembers it.</summary>
    [Fact]
    public void TheArmyTutorialOpensOnceInThePrologueAndTheSaveRemembersIt()
    {
        Launch();
        CampaignScenes.Adventure("Prologue0", adventureNum: 0, difficulty: 0);
        GodController.adventureName = "Prologue0";
        CampaignScenes.Start(0);
        Load("CampaignLevelArmy");
        EngineHost.Step();
        Assert.True(army.tutorialWindow.gameObject.activeSelf);
        // Saving after the tutorial has opened writes that it was seen; the second run loads only
        // from this string.
        PlayerPrefs.SetString("CAMPAIGN0", OverWorldDataLoader.camp.adventure.SaveGame());

        NewProcess();
        Launch();
        CampaignScenes.Adventure("Prologue0", adventureNum: 0, difficulty: 0);
        CampaignScenes.Start(0);
        Load("CampaignLevelArmy");
        EngineHost.Step();
        Assert.False(army.tutorialWindow.gameObject.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// A stat's next level costs its base price plus its step times each level owned; at 10 it is
    /// maxed and taps charge nothing. The one-time bonus starts at 500 and grows by 750 a level.
    /// </summary>
    [Theory]
    [InlineData("Button-Speed", 2, 420, "Upgrade Cost: 540g")]
    [InlineData("Button-Critical", 9, 1325, "Skill Maxed!")]
    [InlineData("Button-Leadership", 10, 0, null)]
    [InlineData("Button-Bonus", 1, 1250, "Bonus Cost: 2750g")]
    public void ArmyCostsRiseWithEachLevel(string button, int owned, int cost, string next)
    {
        Adventure a = NewCampaign();
        a.gold = 5000;
        if (button == "Button-Speed") a.army.speed = owned;
        if (button == "Button-Critical") a.army.critical = owned;
        if (button == "Button-Leadership") a.army.leadership = owned;
        if (button == "Button-Bonus") a.army.armyBonus = owned;
        Load("CampaignLevelArmy");
        EngineHost.Step();
        // Stat buttons sit five to a page after the Army Columns page, so buttons at index 0 to 4
        // need one tap right and those at 5 to 9 need two.
        int page = System.Array.IndexOf(CampaignScenes.StatButtons, button) / 5 + 1;
        for (int i = 0; i < page; i++) Tap("RightArrow");

        Tap(button);
        Assert.Equal(5000 - cost, a.gold);
        LevelUpButtons b = army.buttonsList[System.Array.IndexOf(CampaignScenes.StatButtons, button)];
        // For leadership, which starts maxed, the row asserts the level is still 10 instead of
        // reading a cost label.
        if (next != null) Assert.Equal(next, b.costText.text);
        else Assert.Equal(10, a.army.leadership);
        Assert.Empty(EngineHost.Errors);
    }

    // ---------------------------------------------------------------- CampaignVictory

    [Fact]
    public void AWonCampaignPaysUnlocksTheNextAndHardShowsRecordsSharesAndEnds()
    {
        SavedGame(9, 1);
        Adventure a = NewCampaign();
        // Campaign 1 on Normal: the 300 gold is paid twice, as 600 upgrade gold, and 600 s of
        // campaign time shows as 10:00.
        a.gold = 300; a.turnNum = 7; a.campaignTime = 600f; a.totalGoldCollected = 2500; a.totalCasualties = 40;
        int upgradeGold = GodController.upgradeResource.gold;
        Load("CampaignVictory");
        EngineHost.Run(2.1f);

        Assert.Equal("Campaign Complete!", Plain(end.headerLabel.text));
        Assert.Equal(upgradeGold + 600, GodController.upgradeResource.gold);
        // Winning campaign 1 raises unlock 9 from 1 to 2, and a first Normal win sets unlock 25 to
        // 1000, which opens Hard.
        Assert.Equal(2, GodController.GAMEUNLOCK.CheckUnlocked(9));
        Assert.Equal(1000, GodController.GAMEUNLOCK.CheckUnlocked(25));
        Assert.Equal("CAMPHARD", GodController.unlockWHICH);
        string[] shown = new string[5];
        // Each Back steps the stats label on to the next of five stats before the screen is left.
        for (int i = 0; i < 5; i++) { end.HandleBack(); shown[i] = Plain(end.goldLabel.text); }
        Assert.Equal(new[] { "Completion Time:\nCampaign Time: 10:00", "Turns Used:\n7", "Final Army Level:\n0", "Total Gold Earned:\n2500g", "Total Casualties:\n40" }, shown);
        // The turns record is stored under the key CAMPRECturns plus campaign, campaign and
        // difficulty joined by '-'.
        Assert.Equal(7, PlayerPrefs.GetInt("CAMPRECturns1-1-1"));
        Assert.True(end.facebookShareButton.activeSelf);
        end.HandleFacebook();
        // The share link carries the name of an image for this campaign and difficulty,
        // percent-encoded, so it is decoded before the check.
        Assert.Contains("Campaign1-1.jpg", System.Uri.UnescapeDataString(Application.openedURLs.Single()));
        end.HandleBack();
        EngineHost.Step();

        // Hard was newly opened, so Back leads to the Unlocks page; the rows of the next test,
        // which open nothing, go to FreeChests.
        Assert.Equal("Unlocks", ActiveScene);
        Assert.False(PlayerPrefs.HasKey("CAMPAIGN0"));
        // A new GameUnlock loaded from disk shows the Hard unlock was saved, not just held in
        // memory.
        GameUnlock saved = new GameUnlock();
        saved.LoadGame();
        Assert.Equal(1000, saved.CheckUnlocked(25));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// A win pays the campaign's gold times (difficulty + 1) in upgrade gold and raises the next
    /// campaign's unlock (never lowers it); only a first Normal win opens Hard, through the
    /// Unlocks page. A record stands until a run beats it.
    /// </summary>
    [Theory]
    [InlineData(1, 0, 1, -1, 300, 2, -1, "New Record!\n7", "FreeChests")]
    [InlineData(3, 2, 5, 1000, 900, 5, 1000, "Current Record:\n5", "FreeChests")]
    [InlineData(2, 1, 2, 1000, 600, 3, 1000, "New Record!\n7", "FreeChests")]
    public void AWinPaysByDifficultyAndUnlocksOnlyForward(int campaign, int difficulty, int unlock9, int unlock25, int paid, int after9, int after25, string turnsRecord, string scene)
    {
        SavedGame(9, unlock9, 25, unlock25);
        // A record of 5 turns is stored for the Hard row and 99 for the others, so only the Hard
        // row's 7 turns fail to beat it.
        PlayerPrefs.SetInt("CAMPRECturns" + campaign + "-" + campaign + "-" + difficulty, difficulty == 2 ? 5 : 99);
        Launch();
        CampaignScenes.Adventure("Campaign11", adventureNum: campaign, difficulty: difficulty);
        GodController.adventureName = "Campaign11";
        Adventure a = CampaignScenes.Start(0);
        a.gold = 300; a.turnNum = 7;
        int upgradeGold = GodController.upgradeResource.gold;
        Load("CampaignVictory");
        EngineHost.Run(2.1f);

        Assert.Equal(upgradeGold + paid, GodController.upgradeResource.gold);
        Assert.Equal(after9, GodController.GAMEUNLOCK.CheckUnlocked(9));
        Assert.Equal(after25, GodController.GAMEUNLOCK.CheckUnlocked(25));
        // The second stat shown is turns used, and its record label is read there.
        end.HandleBack();
        end.HandleBack();
        Assert.Equal(turnsRecord, Plain(end.recordLabel.text));
        // Four more Backs go through the other stats and then leave the screen.
        for (int i = 0; i < 4; i++) end.HandleBack();
        EngineHost.Step();
        Assert.Equal(scene, ActiveScene);
        Assert.Empty(EngineHost.Errors);
    }

    // ---------------------------------------------------------------- helpers

    /// <summary>A saved game past the tutorial (unlock 23), with these unlock slots and values.</summary>
    static void SavedGame(params int[] slotValue)
    {
        // A new GameUnlock is changed and saved, so it takes the place of the unlock save on disk.
        GameUnlock u = new GameUnlock();
        u.gameUnlocks[23] = 999;
        // Arguments come in slot and value pairs; an odd count throws on the last index.
        for (int i = 0; i < slotValue.Length; i += 2) u.gameUnlocks[slotValue[i]] = slotValue[i + 1];
        u.SaveGame();
    }

    /// <summary>Launches the game and opens the campaign menu from the game-type menu.</summary>
    void OpenMenu()
    {
        // Opening the menu takes launching the game, the game-type menu, a 1.2 s wait for it to
        // open, and then one step after Campaign.
        Launch();
        Tap("GameType");
        EngineHost.Run(1.2f);
        Tap("Campaign");
        EngineHost.Step();
    }

    /// <summary>A new campaign ("Campaign11", campaign 1 on Normal) started in this save slot, as CampaignMenu starts it.</summary>
    static Adventure NewCampaign(int slot = 0, int steps = 3)
    {
        // The game is launched only when no AudioDirector is current, which is taken here as the
        // game not yet running in this process.
        if (AudioDirector.current == null) Launch();
        // steps sets how many areas the adventure has; the default of 3 gives the map's "Area 2 of
        // 3".
        CampaignScenes.Adventure("Campaign11", adventureNum: 1, difficulty: 1, steps: steps);
        GodController.adventureName = "Campaign11";
        return CampaignScenes.Start(slot);
    }

    static string Plain(string text)
    {
        // Strips angle-bracket tags, six-hex-digit colour codes in square brackets and the [-]
        // closers, so "[FF0000]Skill[-]" becomes "Skill"; the text itself and any line breaks
        // stay.
        return System.Text.RegularExpressions.Regex.Replace(text, "<[^>]*>|\\[[0-9A-Fa-f]{6}\\]|\\[-\\]", string.Empty);
    }
}
