/*
 * Drives the share, promo-code, feedback, credits and overworld debug screens through taps and
 * direct Handle calls. It then checks the URLs the game opened, the requests a local TestServer
 * received, the PlayerPrefs it saved and the scene it ended on. The helpers open a screen by
 * launching, tapping its start-screen button and stepping once, so the builder registered with
 * OnScene has run. Submit waits, frame by frame through RunUntil, for the promo label to change
 * instead of for a fixed time. Each test ends by asserting EngineHost logged no errors.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Sharing for the daily reward, promo codes, feedback, credits and the beta debug console, from
/// the start screen as a player reaches them; the game's servers are played on this machine.
/// </summary>
public class ShareTests : GameTest
{
    /// <summary>
    /// Cast to int so it can be compared with the int that PlayerPrefs keeps under
    /// "ADlastShareTime".
    /// </summary>
    static int Now() { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

    /// <summary>
    /// Gold is the first of five '|'-separated fields, and the default makes an unsaved game read
    /// "0". That is why a single share reward reads back as exactly "250".
    /// </summary>
    static string UpgradeGold() { return PlayerPrefs.GetString("UPGRADEresources", "0|0|0|0|0").Split('|')[0]; }

    ShareDirector OpenShare()
    {
        ShareDirector share = null;
        // The lambda captures share and runs only when the Share scene loads, so share stays null
        // until the tap below has switched scenes.
        OnScene("Share", () => share = ShareScenes.Share());
        Launch();
        Tap("Facebook");
        // One engine step lets the scene change go through, so the builder has set share before it
        // is returned.
        EngineHost.Step();
        return share;
    }

    PromoCodeDirector OpenPromo()
    {
        StoreDirector store = null;
        OnScene("Storefront", () => store = StoreScenes.Storefront());
        Launch();
        Tap("Store");
        EngineHost.Step();
        // Storefront builds the promo panel hidden. HandlePromoCode shows it, and the director is
        // taken from the holder the scene put it on.
        store.HandlePromoCode();
        return store.promoHolder.GetComponent<PromoCodeDirector>();
    }

    static void Submit(PromoCodeDirector promo, string code)
    {
        // The current text is recorded first, so the wait ends on any change, whether it is a
        // success message or one of the error texts.
        string before = promo.descriptionLabel.text;
        promo.inputbox.value = code;
        promo.HandleSubmit();
        ShareScenes.RunUntil(() => promo.descriptionLabel.text != before);
    }

    [Fact]
    public void ShareHandsThePageToTheBrowserAndGivesTheRewardOnceADay()
    {
        ShareDirector share = OpenShare();
        Assert.Equal("Share", ActiveScene);
        // A fresh save has no last share time, so the credit is offered at once.
        Assert.EndsWith("Credit is now available![-]", share.freeLabel.text);

        share.HandleFacebook();
        // Single also proves that the Facebook handler opened exactly one URL.
        string url = Application.openedURLs.Single();
        Assert.StartsWith("https://www.facebook.com/dialog/feed?link=http%3A%2F%2Fwww.game-share.example", url);
        Assert.Matches("picture=.*SocialShare[12]\\.jpg", url);
        Assert.Equal(1, PlayerPrefs.GetInt("ADHourglass"));
        // Two seconds of slack cover the time between the handler saving the timestamp and this
        // check.
        Assert.InRange(PlayerPrefs.GetInt("ADlastShareTime"), Now() - 2, Now());
        Assert.Equal("250", UpgradeGold());
        Assert.True(share.hourglassobject.activeSelf);
        Assert.Equal("1", share.hourglassLabel.text);
        Assert.Equal("+250", share.goldLabel.text);
        // After 5.1 s the "+250" popup is gone. The countdown then shows a full day, or 23:59:5x
        // if a few seconds have already passed.
        EngineHost.Run(5.1f);
        Assert.False(share.goldobject.activeSelf);
        Assert.Matches("Next credit awarded in: (24:00:00|23:59:5)", share.freeLabel.text);

        // Twitter shares too, but the day's reward is spent.
        share.HandleTwitter();
        // Last is the second URL opened. The first one is still the Facebook dialog.
        Assert.StartsWith("https://twitter.com/intent/tweet?text=I%27m%20playing", Application.openedURLs.Last());
        Assert.Equal(1, PlayerPrefs.GetInt("ADHourglass"));
        Assert.Equal("250", UpgradeGold());

        share.HandleBack();
        EngineHost.Step();
        Assert.Equal("StartGame", ActiveScene);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Example: 3630 s ago leaves 86400 − 3630 = 82770 s, which is 22:59:30, hence the "22:59:"
    /// prefix. 86395 s leaves 5 s, shown as "00:00:05". 86420 s is 20 s past a day, so the credit
    /// is available again.
    /// </summary>
    [Theory]
    [InlineData(3630, "Next credit awarded in: 22:59:", 0)]
    [InlineData(86395, "Next credit awarded in: 00:00:0", 0)]
    [InlineData(86420, "Credit is now available!", 1)]
    public void TheShareRewardWaitsTwentyFourHoursFromTheLastOne(int secondsAgo, string shown, int credits)
    {
        // Set before the scene opens, because the label is worked out from this timestamp when the
        // share screen starts.
        PlayerPrefs.SetInt("ADlastShareTime", Now() - secondsAgo);
        ShareDirector share = OpenShare();
        Assert.Contains(shown, share.freeLabel.text);

        share.HandleTwitter();
        // The tweet page opens whether or not a credit is due. Only the reward depends on the
        // time.
        Assert.Single(Application.openedURLs);
        Assert.Equal(credits, PlayerPrefs.GetInt("ADHourglass"));
        Assert.Equal((credits * 250).ToString(), UpgradeGold());
        // The gold popup shows only when a credit was actually granted.
        Assert.Equal(credits == 1, share.goldobject.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void APremiumPlayerSeesNoShareCountdown()
    {
        // Premium is bought before the scene loads, so the share screen finds it when it starts.
        BuyPremium();
        ShareDirector share = OpenShare();
        // Running 1.5 s of frames makes sure the label's state after start-up is what gets
        // checked.
        EngineHost.Run(1.5f);
        Assert.False(share.freeLabel.gameObject.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void APromoCodeTheServerAcceptsRaisesTheChestOddsAndOpensTheFreeChests()
    {
        // The reply is '='-separated. The trailing newline shows that a line break at the end of
        // the reply is still accepted.
        using (TestServer server = new TestServer(200, "OK=SPRING=20=Spring bonus!=FC\n"))
        {
            // The chests' roll is 34: a hint without a bonus, the bonus chests with 20 more points.
            FreeChestDirector chests = null;
            // Registered before the promo panel opens, so the builder is in place when the
            // accepted code switches to FreeChests.
            OnScene("FreeChests", () => chests = StoreScenes.FreeChests(72));
            PromoCodeDirector promo = OpenPromo();
            Assert.True(promo.gameObject.activeInHierarchy);
            Submit(promo, "SPRING");
            // This extra step lets the switch to the FreeChests scene take effect.
            EngineHost.Step();

            // Requests are keyed by path. Single proves the code was checked with exactly one
            // request.
            Assert.Equal("/promocod.php", server.Requests.Single().Key);
            Assert.Equal("SPRING", server.Last["code"]);
            Assert.Equal(WWW.EscapeURL(SystemInfo.deviceModel), server.Last["device"]);
            Assert.Equal("FreeChests", ActiveScene);
            Assert.True(chests.bonusChests.activeSelf);
            Assert.Equal("Spring bonus!", chests.bonusText.text);
            // The redeemed code is saved after a ';' separator.
            Assert.Equal(";SPRING", PlayerPrefs.GetString("PROMO"));
            Assert.Empty(EngineHost.Errors);
        }
    }

    [Fact]
    public void APromoCodeIsRefusedTheSecondTimeEvenAfterARestart()
    {
        using (TestServer server = new TestServer(200, "OK=SPRING=20=Spring bonus!=FC"))
        {
            Submit(OpenPromo(), "SPRING");
            EngineHost.Step();
            Assert.Equal("FreeChests", ActiveScene);

            // PlayerPrefs outlive the restart, so the saved ";SPRING" is still there when the same
            // code is tried again.
            NewProcess();
            PromoCodeDirector promo = OpenPromo();
            Submit(promo, "SPRING");
            EngineHost.Step();
            // The server is asked again and answers OK both times. The refusal therefore comes
            // from the saved code list, not from the reply.
            Assert.Equal(2, server.Requests.Count);
            Assert.Equal("This code has already been redeemed.", promo.descriptionLabel.text);
            Assert.Equal("Storefront", ActiveScene);
            Assert.Equal(0, GodController.freeChestBonusChance);
            // The refused code is not appended a second time.
            Assert.Equal(";SPRING", PlayerPrefs.GetString("PROMO"));
            Assert.Empty(EngineHost.Errors);
        }
    }

    /// <summary>
    /// Cases: an empty input is stopped before any request; "NO" means not found; an empty code
    /// field gives "Unknown code"; a reply missing its last field gives "Error redeeming code.";
    /// and a non-200 status gives the internet-access message.
    /// </summary>
    [Theory]
    [InlineData("", 200, "OK=SPRING=20=Spring bonus!=FC", "Please enter text and try again.")]
    [InlineData("WINTER", 200, "NO", "ERROR: Code not found")]
    [InlineData("WINTER", 200, "OK==20=x=FC", "Unknown code")]
    [InlineData("WINTER", 200, "OK=WINTER=20=Winter bonus!", "Error redeeming code.")]
    [InlineData("WINTER", 503, "busy", "ERROR: Please make sure you have internet access and try again.")]
    public void APromoCodeTheServerRefusesOrCannotCheckSaysSoAndGivesNothing(string code, int status, string reply, string shown)
    {
        using (TestServer server = new TestServer(status, reply))
        {
            PromoCodeDirector promo = OpenPromo();
            Submit(promo, code);
            Assert.Equal(shown, promo.descriptionLabel.text);
            // Only the empty input is rejected before a request is made.
            Assert.Equal(code == string.Empty ? 0 : 1, server.Requests.Count);
            Assert.Equal("Storefront", ActiveScene);
            Assert.Equal(0, GodController.freeChestBonusChance);
            Assert.Equal(string.Empty, GodController.freeChestExtraText);
            Assert.Equal(string.Empty, PlayerPrefs.GetString("PROMO"));
            Assert.Empty(EngineHost.Errors);
        }
    }

    [Fact]
    public void FeedbackFromTheStartScreenReachesTheServerAndThanksThePlayer()
    {
        using (TestServer server = new TestServer(200, "OK"))
        {
            FeedbackDirector feedback = null;
            OnScene("Feedback", () => feedback = ShareScenes.Feedback());
            Launch();
            Tap("Feedback");
            EngineHost.Step();
            // The popup stays hidden until a submission has been answered.
            Assert.False(feedback.popup.gameObject.activeSelf);

            feedback.inputbox.value = "Great";
            feedback.HandleSubmit();
            // Waits for the popup rather than a fixed time, because the server's answer takes an
            // unknown number of frames.
            ShareScenes.RunUntil(() => feedback.popup.gameObject.activeSelf);
            // The comment is posted to "/towercharge.php".
            Assert.Equal("/towercharge.php", server.Requests.Single().Key);
            Assert.Equal("Great", server.Last["comment"]);
            // "StartMenu" tells the server which screen the player was on when the feedback was
            // sent.
            Assert.Equal("StartMenu", server.Last["currentstep"]);
            Assert.Equal("Thank you for your feedback!", feedback.popup.popupText.text);
            // On success the input box is cleared. The failure test below shows the text is kept
            // otherwise.
            Assert.Equal(string.Empty, feedback.inputbox.value);

            // Closing the popup goes back to the start screen through Loading.
            feedback.popup.HandleClose();
            // One second is enough for the trip through Loading back to StartGame.
            EngineHost.Run(1f);
            Assert.Equal("StartGame", ActiveScene);
            Assert.Empty(EngineHost.Errors);
        }
    }

    [Theory]
    [InlineData("", 200, "Please enter text and try again.")]
    [InlineData("Great", 500, "There was an error submitting your feedback. Please make sure you have internet access and try again.")]
    public void FeedbackThatIsEmptyOrFailsSaysSoAndKeepsTheText(string comment, int status, string shown)
    {
        // The reply body does not matter here. An empty comment sends nothing, and a 500 status
        // alone makes the submission fail.
        using (TestServer server = new TestServer(status, "error"))
        {
            FeedbackDirector feedback = null;
            OnScene("Feedback", () => feedback = ShareScenes.Feedback());
            Launch();
            Tap("Feedback");
            EngineHost.Step();
            feedback.inputbox.value = comment;
            feedback.HandleSubmit();
            ShareScenes.RunUntil(() => feedback.popup.gameObject.activeSelf);
            Assert.Equal(shown, feedback.popup.popupText.text);
            // The text is kept so the player can send it again.
            Assert.Equal(comment, feedback.inputbox.value);
            Assert.Equal(comment == string.Empty ? 0 : 1, server.Requests.Count);
            Assert.Equal("Feedback", ActiveScene);
            Assert.Empty(EngineHost.Errors);
        }
    }

    [Fact]
    public void CreditsOpenTheLinksAndGoBackOrToFeedback()
    {
        CreditsDirector credits = null;
        OnScene("Credits", () => credits = ShareScenes.Credits());
        Launch();
        // The start screen's "NR" button opens the credits.
        Tap("NR");
        EngineHost.Step();
        Assert.Equal("Credits", ActiveScene);
        credits.HandleFacebook();
        credits.HandleTwitter();
        credits.HandleWWW();
        // The URLs are listed in the order the three handlers were called.
        Assert.Equal(new[] { "https://www.facebook.com/examplegamepage", "https://twitter.com/examplestudio", "http://www.game-site.example" }, Application.openedURLs);

        credits.HandleBack();
        // Two seconds let the scene transition back to StartGame finish.
        EngineHost.Run(2f);
        Assert.Equal("StartGame", ActiveScene);
        // On this second load the OnScene builder runs again and reassigns credits. HandleFeedback
        // below therefore acts on the new scene's director.
        Tap("NR");
        EngineHost.Step();
        credits.HandleFeedback();
        EngineHost.Step();
        Assert.Equal("Feedback", ActiveScene);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void WithoutABetaBuildTheOverworldHidesTheDebugConsoleAndNothingIsGranted()
    {
        // The server is set up so that any request the overworld sent would show up in Requests.
        using (TestServer server = new TestServer(200, "OK"))
        {
            OverWorldDirector overworld = null;
            OnScene("CampaignOverworld", () => overworld = ShareScenes.Overworld());
            Launch();
            UnlockScenes.Campaign();
            // A one-step campaign gives the overworld data to load.
            OverWorldDataLoader.camp.adventure.campaign = new[] { EngineHost.Prefab("Step1").AddComponent<Campaign>() };
            Load("CampaignOverworld");
            EngineHost.Run(1f);

            Assert.False(GodController.BETABUILD);
            Assert.False(overworld.debugButton.activeSelf);
            Assert.False(overworld.debugMenu.activeSelf);
            // With no collider, no tap can reach the debug button.
            Assert.Null(EngineHost.FindCollider("DebugButton"));
            Assert.Empty(server.Requests);
            Assert.Equal(0, GodController.ISREGISTERED);
            // Slot 16 is the premium unlock in the store's product list, and it stays locked.
            Assert.True(GodController.GAMEUNLOCK.CheckUnlocked(16) <= 0);
            Assert.Empty(EngineHost.Errors);
        }
    }
}
