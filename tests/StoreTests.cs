/*
 * Plays the store, the ad break between arcade levels and the free chests through the game's own
 * scenes and taps, then checks labels, the active scene and what lands in PlayerPrefs. Each test
 * registers scene builders with OnScene before Launch or Load, so a scene is built at the moment
 * the game loads it. Time then moves on with EngineHost.Step or Run before any result is read. A
 * purchase is made to succeed by first naming its product id to StoreStandIn.WillPay, and the
 * unpaid test names none. Video results come from AdsStandIn.MakeReady, and every test ends by
 * asserting the engine logged no errors.
 */
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The store (Storefront), the ad breaks (AdBreak) and the free chests (FreeChests and the start
/// screen's timed chest), driven as the player would.
/// </summary>
public class StoreTests : GameTest
{
    /// <summary>Launches the game and taps the start screen's Store button.</summary>
    static StoreDirector OpenStore()
    {
        // Filled in by the Storefront builder when the Store tap loads that scene, so the caller
        // gets the director the game is actually showing.
        StoreDirector store = null;
        OnScene("Storefront", () => store = StoreScenes.Storefront());
        Launch();
        Tap("Store");
        // One step after the tap lets the scene change finish and the director fill its labels
        // before the scene is checked.
        EngineHost.Step();
        Assert.Equal("Storefront", ActiveScene);
        return store;
    }

    /// <summary>
    /// Reads the price label of one product slot. The tests use slot 0 for premium, slot 1 for an
    /// item still reading Coming Soon, and slot 3 for unlock everything; slots 0 and 3 turn into
    /// Purchased! once bought.
    /// </summary>
    static string Price(StoreDirector store, int product) { return store.pricing[product].thelabel.text; }

    [Fact]
    public void BuyingPremiumInTheStoreAnnouncesItThenShowsItPurchasedAndBackGoesToTheStartScreen()
    {
        StoreDirector store = OpenStore();
        // Without premium the free layout shows and the premium one does not; the two swap after
        // buying, as checked further down.
        Assert.True(store.freestore[0].activeInHierarchy);
        Assert.False(store.premiumstore[0].activeInHierarchy);
        Assert.Equal("$2.99", Price(store, 0));
        Assert.Equal("Coming Soon!", Price(store, 1));
        Assert.Equal("$1.99", Price(store, 3));
        Assert.Equal("[ff0000]Back to Main[-]", store.backButtonText.text);

        // Naming tcprem lets the purchase started by HandleBuyPremium complete as paid. The
        // Unlocks builder is registered before that purchase loads the Unlocks scene.
        StoreStandIn.WillPay("tcprem");
        OnScene("Unlocks", () => UnlockScenes.Build());
        store.HandleBuyPremium();
        EngineHost.Step();
        Assert.Equal("Unlocks", ActiveScene);
        // Premium shows up three ways: the registration value on GodController, slot 1 unlocked at
        // 999, and the same registration value saved as field index 16 of the pipe-separated
        // UNLOCKfeatures string.
        Assert.Equal(34858125, GodController.ISREGISTERED);
        Assert.Equal(999, GodController.GAMEUNLOCK.CheckUnlocked(1));
        Assert.Equal("34858125", PlayerPrefs.GetString("UNLOCKfeatures").Split('|')[16]);
        // Five NextButton taps page through the Unlocks announcement and bring the player back to
        // the Storefront.
        for (int i = 0; i < 5; i++) Tap("NextButton");

        Assert.Equal("Storefront", ActiveScene);
        // The Storefront is built again on return, so the earlier director is stale, and the new
        // one needs a step to set its labels.
        store = Object.FindObjectOfType<StoreDirector>();
        EngineHost.Step();
        Assert.False(store.freestore[0].activeInHierarchy);
        Assert.True(store.premiumstore[0].activeInHierarchy);
        Assert.Equal("[CCCCCC]Purchased![-]", Price(store, 0));
        // Back, from a store opened on the start screen, leads to StartGame, where the premium
        // state is now on screen.
        store.HandleBackButton();
        EngineHost.Run(0.1f);
        Assert.Equal("StartGame", ActiveScene);
        Assert.Contains("PREMIUM", Scenes.TextsOnScreen());
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData("HandleBuyPremium")]
    [InlineData("HandleUnlimitedTokens")]
    [InlineData("HandleBuy27")]
    public void AnUnpaidPurchaseGrantsNothingAndTheStoreStaysAsItWas(string button)
    {
        // Nothing is named to StoreStandIn here, so whichever handler runs, its purchase is not
        // paid.
        StoreDirector store = OpenStore();
        // The save string before the tap, so any write to it by the purchase would show up as a
        // difference.
        string saved = PlayerPrefs.GetString("UNLOCKfeatures", string.Empty);
        // Calls the handler named by the test data through reflection, so one test covers the
        // HandleBuyPremium, HandleUnlimitedTokens and HandleBuy27 buttons.
        typeof(StoreDirector).GetMethod(button).Invoke(store, null);
        EngineHost.Run(0.1f);

        Assert.Equal("Storefront", ActiveScene);
        // Each possible grant is checked as unchanged: registration, the save, slot 13 (which
        // unlock everything opens), the contract count, the Crm key and both price labels.
        Assert.Equal(0, GodController.ISREGISTERED);
        Assert.Equal(saved, PlayerPrefs.GetString("UNLOCKfeatures", string.Empty));
        Assert.Equal(-1, GodController.GAMEUNLOCK.CheckUnlocked(13));
        Assert.Equal(0, GodController.GAMEUNLOCK.contractsRemaining);
        Assert.False(PlayerPrefs.HasKey("Crm"));
        Assert.Equal("$2.99", Price(store, 0));
        Assert.Equal("$1.99", Price(store, 3));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void PaidUnlockEverythingOpensArmiesAndMaxesTheTowersOnceThenReadsAlreadyPurchased()
    {
        StoreDirector store = OpenStore();
        StoreStandIn.WillPay("unlockeverything");
        OnScene("Unlocks", () => UnlockScenes.Build());
        store.HandleUnlimitedTokens();
        EngineHost.Step();
        Assert.Equal("Unlocks", ActiveScene);
        // Unlock everything announces itself under EVERYTHINGUNLOCK and sets army slots 1 to 6 to
        // 999 and tower levels, chest speed and tokens to fixed values. It leaves premium
        // registration at 0.
        Assert.Equal("EVERYTHINGUNLOCK", GodController.unlockWHICH);
        for (int slot = 1; slot <= 6; slot++) Assert.Equal(999, GodController.GAMEUNLOCK.CheckUnlocked(slot));
        Assert.Equal(117, PlayerPrefs.GetInt("TOWERLEVELS"));
        Assert.Equal(55, PlayerPrefs.GetInt("UPGRADEFreeChestSpeed"));
        Assert.Equal(999999, PlayerPrefs.GetInt("UPGRADEtokens"));
        Assert.Equal(0, GodController.ISREGISTERED);

        // One NextButton tap leaves this announcement for the Storefront, whose rebuilt director
        // is fetched again.
        Tap("NextButton");
        Assert.Equal("Storefront", ActiveScene);
        store = Object.FindObjectOfType<StoreDirector>();
        EngineHost.Step();
        Assert.Equal("[CCCCCC]Purchased![-]", Price(store, 3));
        // A second paid attempt, once the label reads Purchased!, grants nothing: it only opens
        // the Already purchased! popup, and the scene stays on the Storefront.
        StoreStandIn.WillPay("unlockeverything");
        store.HandleUnlimitedTokens();
        EngineHost.Step();
        Assert.Equal("Storefront", ActiveScene);
        Assert.True(store.popup.gameObject.activeSelf);
        Assert.Equal("Already purchased!", store.popup.popupText.text);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void APaidContractPackAddsItsContractsAndOpensTheContractTable()
    {
        StoreDirector store = OpenStore();
        StoreStandIn.WillPay("trcontract60");
        // An empty builder is enough, since only the scene change and the saved count are checked.
        OnScene("UnlockContracts", () => { });
        store.HandleBuy60();
        EngineHost.Step();
        Assert.Equal("UnlockContracts", ActiveScene);
        // The pack adds exactly 60 to the count of 0 that a fresh game starts with, as the unpaid
        // test also sees.
        Assert.Equal(60, GodController.GAMEUNLOCK.contractsRemaining);
        // What a new launch reads back from the save.
        GodController.GAMEUNLOCK.LoadContractsRemaining();
        Assert.Equal(60, GodController.GAMEUNLOCK.contractsRemaining);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void RestoreGivesBackOnlyWhatTheStoreHasAReceiptFor()
    {
        StoreDirector store = OpenStore();
        // With no receipts yet, restore has nothing to give and the store stays open.
        store.HandleRestoreTransaction();
        EngineHost.Step();
        Assert.Equal("Storefront", ActiveScene);

        StoreStandIn.WillPay("unlockeverything");
        store.HandleUnlimitedTokens();
        EngineHost.Step();
        // The game is installed anew: the save is gone, the store account keeps the purchase.
        PlayerPrefs.DeleteAll();
        // NewProcess and OpenStore launch afresh. The price label back at $1.99 shows the deleted
        // save no longer marks unlock everything as bought.
        NewProcess();
        store = OpenStore();
        Assert.Equal("$1.99", Price(store, 3));
        // Restore replays only the unlock everything receipt, so its announcement and slot 13 come
        // back. Premium was never paid for, so it stays unregistered and slot 16 stays locked at
        // -1.
        store.HandleRestoreTransaction();
        EngineHost.Step();

        Assert.Equal("Unlocks", ActiveScene);
        Assert.Equal("EVERYTHINGUNLOCK", GodController.unlockWHICH);
        Assert.Equal(999999, GodController.GAMEUNLOCK.CheckUnlocked(13));
        Assert.Equal(0, GodController.ISREGISTERED);
        Assert.Equal(-1, GodController.GAMEUNLOCK.CheckUnlocked(16));
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(19, 19, 0, "[ff0000]Sorry, you need at least 20 Hourglass Credits.[-]\n[ffffff]Gain Hourglass Credits by watching video ads to completion between levels.[-]")]
    [InlineData(25, 5, 1800, "[00ff00]Your 30 minutes of ad free gaming has started! Enjoy![-]")]
    public void TwentyHourglassCreditsBuyThirtyMinutesWithoutAds(int credits, int left, int adFree, string message)
    {
        // Credits are saved before launch so the Storefront reads them when it opens.
        PlayerPrefs.SetInt("ADHourglass", credits);
        StoreDirector store = OpenStore();
        Assert.Equal(credits.ToString(), store.hourglassCount.text);
        // The Hourglass button is pressed by sending OnClick to its object rather than by a screen
        // tap.
        GameObject.Find("Hourglass Button").SendMessage("OnClick");
        EngineHost.Step();

        // Twenty credits are the price. With 19, nothing is spent and the shortfall message shows.
        // With 25, 20 are spent leaving 5, and 1800 s (30 minutes) of ad-free time are saved and
        // shown as Ad Free 30:00 on the clock.
        Assert.Equal(message, store.hourglassDescriptionLabel.text);
        Assert.Equal(left.ToString(), store.hourglassCount.text);
        Assert.Equal(left, PlayerPrefs.GetInt("ADHourglass"));
        Assert.Equal(adFree, PlayerPrefs.GetInt("ADfreeSeconds"));
        Assert.Equal(adFree > 0, AdFreeClock.stopwatch.clockText.gameObject.activeSelf);
        if (adFree > 0) Assert.Equal("Ad Free 30:00", AdFreeClock.stopwatch.clockText.text);
        // Eight seconds later the message gives way again to the label's offer text, in both
        // cases.
        EngineHost.Run(8f);
        Assert.StartsWith("Use [00ff00]20 Hourglass Credits[-]", store.hourglassDescriptionLabel.text);
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData("StartGame", "Back", "[ff0000]Back to Main[-]", "StartGame")]
    [InlineData("ArcadeVictory", "Back", "[ff0000]Back to Game[-]", "AdBreak")]
    [InlineData("ArcadeVictory", "MainMenu", "[ff0000]Back to Game[-]", "StartGame")]
    public void BackReturnsWhereTheStoreWasOpenedFrom(string from, string button, string label, string scene)
    {
        StoreDirector store = null;
        OnScene("Storefront", () => store = StoreScenes.Storefront());
        OnScene("AdBreak", () => { });
        Launch();
        // nextLevel, set before the Storefront loads, decides both the Back label and where Back
        // goes. From StartGame, Back returns there; from ArcadeVictory it goes on to AdBreak,
        // while MainMenu from ArcadeVictory leads to StartGame.
        GodController.nextLevel = from;
        Load("Storefront");
        EngineHost.Step();
        Assert.Equal(label, store.backButtonText.text);

        if (button == "Back") store.HandleBackButton();
        else Tap(button);
        EngineHost.Step();
        Assert.Equal(scene, ActiveScene);
        Assert.Empty(EngineHost.Errors);
    }

    // ---- AdBreak ----

    /// <summary>
    /// An unregistered player's game number games of the day, after playSeconds of play, goes on
    /// to the next arcade level through AdBreak.
    /// </summary>
    static AdPlayer OpenAdBreak(int games, float playSeconds)
    {
        // Play time runs first, then gamesToday and nextLevel are set, all before AdBreak loads,
        // since these values decide whether the break stays or goes straight on to the empty
        // ArcadeGo scene.
        OnScene("AdBreak", () => StoreScenes.AdBreak());
        OnScene("ArcadeGo", () => { });
        Launch();
        EngineHost.Run(playSeconds);
        GodController.gamesToday = games;
        GodController.nextLevel = "ArcadeGo";
        Load("AdBreak");
        EngineHost.Step();
        return Object.FindObjectOfType<AdPlayer>();
    }

    static BannerView Banner(AdPlayer ad)
    {
        // bannerView is private on AdPlayer, so reflection fetches it to check the banner's state.
        return (BannerView)typeof(AdPlayer).GetField("bannerView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ad);
    }

    [Fact]
    public void AFinishedVideoOnTheThirdGameGivesAnHourglassAndGoldAndOpensTheFreeChests()
    {
        // A rewarded video that will report Finished.
        AdsStandIn.MakeReady("rewardedVideo", ShowResult.Finished);
        OnScene("FreeChests", () => StoreScenes.FreeChests(1));
        // The third game after 301 s of play is the case where the banner loads at the top and the
        // video offer shows.
        AdPlayer ad = OpenAdBreak(3, 301f);
        Assert.Equal("AdBreak", ActiveScene);
        BannerView banner = Banner(ad);
        Assert.True(banner.Loaded);
        Assert.Equal(GoogleMobileAds.Api.AdPosition.Top, banner.Position);
        Assert.True(ad.adBox.activeSelf);

        // A finished video moves on to FreeChests, destroys the banner, and saves 1 hourglass
        // credit and 1000 in the first saved resource.
        ad.ActivateAdvertisement();
        EngineHost.Step();
        Assert.Equal("FreeChests", ActiveScene);
        Assert.True(banner.Destroyed);
        Assert.Equal(1, PlayerPrefs.GetInt("ADHourglass"));
        Assert.Equal(1000, UnlockTests.SavedResources()[0]);
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(false, 0, 3, 301f, true, true)]
    [InlineData(false, 0, 3, 10f, true, false)]
    [InlineData(false, 0, 2, 301f, false, false)]
    [InlineData(false, 0, 4, 301f, false, false)]
    [InlineData(false, 600, 6, 301f, false, false)]
    [InlineData(true, 0, 6, 301f, false, false)]
    public void TheAdBreakShowsOnlyOnEveryThirdGameForAnUnregisteredPlayerWithoutAdFreeTime(bool premium, int adFreeSeconds, int games, float playSeconds, bool banner, bool videoOffer)
    {
        // Game 3 after 301 s shows the banner and the video offer, while game 3 after only 10 s
        // shows the banner without the offer. Games 2 and 4 skip the break. Game 6 is also a third
        // game, but here it skips the break, with 600 s of ad-free time or with premium.
        if (premium) BuyPremium();
        PlayerPrefs.SetInt("ADfreeSeconds", adFreeSeconds);
        AdPlayer ad = OpenAdBreak(games, playSeconds);
        // A second step gives a skipped break time to load ArcadeGo before the scene is read.
        EngineHost.Step();

        Assert.Equal(banner ? "AdBreak" : "ArcadeGo", ActiveScene);
        if (banner)
        {
            Assert.True(Banner(ad).Loaded);
            Assert.Equal(videoOffer, ad.adBox.activeSelf);
        }
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(ShowResult.Skipped, "ArcadeGo")]
    [InlineData(ShowResult.Failed, "ArcadeGo")]
    [InlineData(null, "AdBreak")]
    public void AVideoThatIsNotFinishedGivesNothing(ShowResult? result, string scene)
    {
        // With no result set, no video is ready, so the tap does nothing and the break stays;
        // Skipped and Failed videos move on to ArcadeGo.
        if (result.HasValue) AdsStandIn.MakeReady("rewardedVideo", result.Value);
        AdPlayer ad = OpenAdBreak(3, 301f);
        ad.ActivateAdvertisement();
        EngineHost.Step();
        // Two steps leave room for the result to be handled and the scene to change.
        EngineHost.Step();

        Assert.Equal(scene, ActiveScene);
        // In none of the three cases is a credit, gold or hourglass count given.
        Assert.Equal(0, PlayerPrefs.GetInt("ADHourglass"));
        Assert.Equal(0, UnlockTests.SavedResources()[0]);
        Assert.Equal(0, GodController.hourglass);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void WithoutAVideoTheBreakOffersShareRateAndStoreThenGoAfterFifteenSeconds()
    {
        StoreDirector store = null;
        OnScene("Storefront", () => store = StoreScenes.Storefront());
        // With only 10 s of play there is no video offer, so the break falls back to sharing,
        // rating and the store.
        AdPlayer ad = OpenAdBreak(3, 10f);
        EngineHost.Run(5.1f);
        Assert.True(ad.shareBox.activeSelf);
        Assert.True(ad.rateBox.activeSelf);
        Assert.Equal("Please rate us in the Play Store.", ad.rateText.text);
        Assert.True(ad.pleadButton.activeSelf);
        // At 6.1 s into the fifteen-second wait, the countdown reads 9.
        EngineHost.Run(1f);
        Assert.Equal("9", ad.timertext.text);

        // The two shares open their sites' share pages and together give 1 hourglass credit and
        // 250 gold. Rating opens the Play Store page and records alreadyRated.
        ad.ActivateFacebookShare();
        ad.ActivateTwitterShare();
        Assert.StartsWith("https://www.facebook.com/dialog/feed?", Application.openedURLs[0]);
        Assert.StartsWith("https://twitter.com/intent/tweet?", Application.openedURLs[1]);
        Assert.Equal(1, PlayerPrefs.GetInt("ADHourglass"));
        Assert.Equal(250, UnlockTests.SavedResources()[0]);
        ad.ActivateRateNow();
        Assert.Equal(1, PlayerPrefs.GetInt("alreadyRated"));
        Assert.StartsWith("market://details?id=", Application.openedURLs[2]);

        // Going to the store and back reloads AdBreak, so the director is fetched again. Its
        // fifteen seconds count from the reload: the Go button is still hidden at 14.5 s and shown
        // at 15.5 s.
        ad.HandleStoreButton();
        EngineHost.Run(0.1f);
        Assert.Equal("Storefront", ActiveScene);
        store.HandleBackButton();
        EngineHost.Step();
        Assert.Equal("AdBreak", ActiveScene);
        ad = Object.FindObjectOfType<AdPlayer>();
        EngineHost.Run(14.5f);
        Assert.False(ad.gobutton.activeSelf);
        Assert.False(ad.rateBox.activeSelf);
        EngineHost.Run(1f);
        Assert.True(ad.gobutton.activeSelf);
        Assert.False(ad.pleadButton.activeSelf);
        ad.ActivateNextLevel();
        EngineHost.Run(0.1f);
        Assert.Equal("ArcadeGo", ActiveScene);
        Assert.Empty(EngineHost.Errors);
    }

    // ---- FreeChests ----

    /// <summary>All the upgrade resources and contracts saved, added up.</summary>
    static int Rewards() { return UnlockTests.SavedResources().Sum() + UnlockTests.SavedContracts(); }

    [Fact]
    public void TheBonusChestsGiveResourcesAndContinueGoesOnToTheNextLevel()
    {
        // Seed 1 gives a roll that shows the bonus chests and not the contracts, as the roll
        // theory below also finds.
        OnScene("FreeChests", () => StoreScenes.FreeChests(1));
        OnScene("ArcadeGo", () => { });
        Launch();
        GodController.nextLevel = "ArcadeGo";
        Load("FreeChests");
        EngineHost.Step();
        FreeChestDirector d = Object.FindObjectOfType<FreeChestDirector>();
        Assert.True(d.bonusChests.activeSelf);
        Assert.False(d.bonusContracts.activeSelf);

        // Each chest must raise the total of saved resources and contracts. A contract roll only
        // counts once its contract chest is tapped too.
        foreach (TimedChest chest in d.bonusChests.GetComponentsInChildren<TimedChest>())
        {
            int before = Rewards();
            Tap(chest.name);
            EngineHost.Run(0.6f);
            // A contract roll shows the chest's contract chest, which the player taps in turn.
            if (chest.contractChests.activeSelf) EngineHost.Tap(Camera.main.WorldToScreenPoint(chest.contractChests.transform.position));
            Assert.True(Rewards() > before);
        }
        // The start screen's timed chest, still waiting, is left as it was.
        Assert.Equal(0, PlayerPrefs.GetInt("lastFreeChestState"));
        d.HandleContinue();
        EngineHost.Run(0.1f);
        Assert.Equal("ArcadeGo", ActiveScene);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// The roll (0-99) shows the bonus chests below 25 plus the carried bonus chance, the bonus
    /// contracts for the next 5, else a hint; the bonus chance and its text are spent only on a win.
    /// </summary>
    [Theory]
    [InlineData(1, 0, "chests")]
    [InlineData(68, 0, "contracts")]
    [InlineData(26, 0, "hint")]
    [InlineData(72, 10, "chests")]
    [InlineData(97, 10, "hint")]
    public void TheFreeChestRollPicksChestsContractsOrAHint(int rollSeed, int bonusChance, string shown)
    {
        // The seed goes to the FreeChests builder and with it each case's roll. The bonus chance
        // and extra text are set after launch and before load.
        OnScene("FreeChests", () => StoreScenes.FreeChests(rollSeed));
        Launch();
        GodController.freeChestBonusChance = bonusChance;
        GodController.freeChestExtraText = "Promo bonus!";
        Load("FreeChests");
        FreeChestDirector d = Object.FindObjectOfType<FreeChestDirector>();

        // With chests or contracts, the extra text lands in bonusText; with a hint, it lands in
        // genericText. It is cleared from GodController either way. The bonus chance survives only
        // a hint: seed 97 with chance 10 keeps it, while seed 72 with the same chance shows chests
        // and spends it.
        Assert.Equal(shown == "chests", d.bonusChests.activeSelf);
        Assert.Equal(shown == "contracts", d.bonusContracts.activeSelf);
        Assert.Equal(shown == "hint" ? "Promo bonus!" : string.Empty, d.genericText.text);
        Assert.Equal(shown == "hint" ? string.Empty : "Promo bonus!", d.bonusText.text);
        Assert.Equal(shown == "hint" ? bonusChance : 0, GodController.freeChestBonusChance);
        Assert.Equal(string.Empty, GodController.freeChestExtraText);
        Assert.Empty(EngineHost.Errors);
    }

    // ---- the start screen's timed chest ----

    static int Now() { return (int)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

    static TimedChest LaunchWithTimedChest()
    {
        // Set by the StartGame builder with the timed chest when the launch loads that scene.
        TimedChest chest = null;
        OnScene("StartGame", () => chest = StoreScenes.StartGameWithTimedChest());
        Launch();
        return chest;
    }

    [Fact]
    public void TheTimedChestOpensWhenItsTimeHasComeGivesItsRewardAndStartsTheNextWait()
    {
        // A saved chest whose wait (the day's first, 30 s) ran out while the game was closed.
        int now = Now();
        // The saved end time is a second in the past, so the chest is ready at launch.
        PlayerPrefs.SetInt("lastFreeChestTime", now - 1);
        PlayerPrefs.SetInt("lastFreeChestIndex", 0);
        TimedChest chest = LaunchWithTimedChest();
        Assert.Equal("READY TO OPEN!", chest.headerText.text);

        // Opening gives a reward and sets lastFreeChestState to 1 until the chest resets.
        int before = Rewards();
        Tap("TimedChest");
        EngineHost.Run(0.6f);
        Assert.True(Rewards() > before);
        Assert.Equal(1, PlayerPrefs.GetInt("lastFreeChestState"));

        // About ten seconds after opening, the chest resets: the index goes from 0 to 1, and the
        // next 240 s wait is saved as an end time. It is read as 238 to 240 s to allow for the
        // time the test took.
        EngineHost.Run(10.5f);
        int wait = PlayerPrefs.GetInt("lastFreeChestTime") - Now();
        Assert.InRange(wait, 238, 240);
        Assert.Equal(1, PlayerPrefs.GetInt("lastFreeChestIndex"));
        Assert.Equal(0, PlayerPrefs.GetInt("lastFreeChestState"));
        // The header counts down in minutes and seconds, 3m or 4m within the 240 s wait, and a tap
        // while waiting changes nothing.
        Assert.Matches(@"^[34]m \d+s$", chest.headerText.text);
        Assert.Equal("NEXT CHEST", chest.chestText.text);
        Tap("TimedChest");
        Assert.Equal("NEXT CHEST", chest.chestText.text);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// After a chest is opened, the next wait is the day's next one (30, 240, 280 ... 3600, 7200 s,
    /// then round again), or the first on a new day, shortened by the chest-speed upgrade.
    /// </summary>
    [Theory]
    [InlineData(0, false, 0, 1, 240)]
    [InlineData(16, false, 0, 0, 30)]
    [InlineData(14, false, 55, 15, 1620)]
    [InlineData(5, true, 0, 0, 30)]
    public void TheNextTimedChestWaitsTheDaysNextTimeLessTheChestSpeed(int index, bool yesterday, int speed, int nextIndex, int wait)
    {
        int now = Now();
        // Same-day cases put the last time up to 60 s back, but never before today's UTC midnight.
        // For example, at 30 s past midnight, Min(60, 30) is 30, so the time is midnight itself.
        // The yesterday case is a full 86400 s back.
        PlayerPrefs.SetInt("lastFreeChestTime", yesterday ? now - 86400 : now - System.Math.Min(60, now % 86400));
        PlayerPrefs.SetInt("lastFreeChestIndex", index);
        PlayerPrefs.SetInt("lastFreeChestState", 1);
        PlayerPrefs.SetInt("UPGRADEFreeChestSpeed", speed);
        // Launching with state 1 makes the chest move on at once. Index 0 goes to 1 with 240 s,
        // the last index 16 wraps to 0 with 30 s, index 14 with speed 55 goes to 15 with 1620 s,
        // and a new day goes back to index 0 with 30 s.
        TimedChest chest = LaunchWithTimedChest();

        Assert.Equal(nextIndex, PlayerPrefs.GetInt("lastFreeChestIndex"));
        // The end time is checked down to 3 s short of the expected wait, for the time between
        // launch and this read.
        Assert.InRange(PlayerPrefs.GetInt("lastFreeChestTime") - Now(), wait - 3, wait);
        Assert.Equal(0, PlayerPrefs.GetInt("lastFreeChestState"));
        Assert.Equal("NEXT CHEST", chest.chestText.text);
        Assert.Empty(EngineHost.Errors);
    }
}
