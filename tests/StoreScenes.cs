using UnityEngine;

/// <summary>
/// The store's scenes as Unity would load them, with the game's own scripts.
/// </summary>
public static class StoreScenes
{
    /// <summary>
    /// The Storefront scene: ___StoreDirector (its NGUI buttons call the Handle... methods), the
    /// Purchaser it buys through, the hourglass panel (the "Hourglass Button" with ButtonHandlers
    /// and its three labels), the free panel (premium offer) and the premium panel (a thank-you),
    /// four products (0 premium, slot 16; 1 and 2 coming soon; 3 unlock-everything, slot 13), the
    /// popup, the back button's label, the MainMenu collider, and the promo code panel
    /// (PromoCodeDirector with its input box and label), hidden until HandlePromoCode.
    /// </summary>
    public static StoreDirector Storefront()
    {
        GameTest.MainCamera();
        StoreDirector d = new GameObject("___StoreDirector").AddComponent<StoreDirector>();
        d.purchaser = new GameObject("Purchaser").AddComponent<Purchaser>();
        d.purchaser.storedirector = d;

        d.hourglassCredit = new GameObject("HourglassCredit");
        GameObject hourglass = GameTest.Button("Hourglass Button", new Vector3(-1.5f, 3.5f, -1f), "Untagged", d.hourglassCredit.transform);
        hourglass.AddComponent<ButtonHandlers>();
        d.hourglassCount = Label("HourglassCount", new Vector3(-1.5f, 4.2f, -1f), d.hourglassCredit.transform);
        d.useCreditsLabel = Label("UseCredits", new Vector3(-1.5f, 3f, -1f), d.hourglassCredit.transform);
        d.hourglassDescriptionLabel = Label("HourglassDescription", new Vector3(-1.5f, 2.4f, -1f), d.hourglassCredit.transform);

        GameObject free = new GameObject("FreeStore");
        GameObject premium = new GameObject("PremiumStore");
        Label("PremiumThanks", new Vector3(0f, 1.5f, -1f), premium.transform).text = "Thank you for your support!";
        d.freestore = new[] { free };
        d.premiumstore = new[] { premium };
        d.pricing = new[]
        {
            Product("Premium", 2.99f, 16, false, Label("PremiumPrice", new Vector3(1.5f, 1.5f, -1f), free.transform)),
            Product("Armies Pack", 0.99f, 14, true, Label("ArmiesPrice", new Vector3(1.5f, 0.9f, -1f), free.transform)),
            Product("Campaigns Pack", 0.99f, 15, true, Label("CampaignsPrice", new Vector3(1.5f, 0.3f, -1f), free.transform)),
            Product("Unlock Everything", 1.99f, 13, false, Label("UnlockEverythingPrice", new Vector3(1.5f, -0.5f, -1f), null)),
        };

        d.popup = new GameObject("Popup").AddComponent<StorefrontPopup>();
        d.popup.popupText = Label("PopupText", new Vector3(0f, 0f, -3f), d.popup.transform);

        d.backButtonText = Label("BackButtonText", new Vector3(0f, -4.2f, -1f), null);
        GameTest.Button("MainMenu", new Vector3(1.5f, -4.2f, -1f));

        d.promoHolder = new GameObject("PromoCode");
        PromoCodeDirector promo = d.promoHolder.AddComponent<PromoCodeDirector>();
        promo.inputbox = new GameObject("PromoInput").AddComponent<UIInput>();
        promo.inputbox.transform.SetParent(d.promoHolder.transform);
        promo.descriptionLabel = Label("PromoDescription", new Vector3(0f, 2f, -1f), d.promoHolder.transform);
        d.promoHolder.SetActive(false);

        EngineHost.Wire(d);
        return d;
    }

    internal static UILabel Label(string name, Vector3 position, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = position;
        return go.AddComponent<UILabel>();
    }

    static StorePricing Product(string description, float price, int unlockNum, bool comingsoon, UILabel label)
    {
        return new StorePricing { description = description, price = price, unlockNum = unlockNum, comingsoon = comingsoon, thelabel = label };
    }

    /// <summary>
    /// The FreeChests scene: FreeChestDirector with its hint text, the bonus text, three free
    /// chests (FreeChest1-3) and a contract chest, each in its holder. Its roll is the first number
    /// of a generator seeded with rollSeed (the seeds the tests use: 1 rolls 24, 68 rolls 25,
    /// 26 rolls 30, 72 rolls 34, 97 rolls 40).
    /// </summary>
    public static FreeChestDirector FreeChests(int rollSeed)
    {
        GameTest.MainCamera();
        FreeChestDirector d = new GameObject("FreeChestDirector").AddComponent<FreeChestDirector>();
        d.genericText = UnlockScenes.Text("HintText", new Vector3(0f, 3f, -1f), null);
        d.bonusText = UnlockScenes.Text("BonusText", new Vector3(0f, 4f, -1f), null);
        d.bonusChests = new GameObject("BonusChests");
        for (int i = 1; i <= 3; i++) UnlockScenes.FreeChest("FreeChest" + i, new Vector3(-1.8f + 1.2f * (i - 1), 0.5f, -1f), d.bonusChests.transform);
        d.bonusContracts = new GameObject("BonusContracts");
        UnlockScenes.ContractChest("ContractChest", new Vector3(0f, 0.5f, -1f), d.bonusContracts.transform);
        UnityEngine.Random.InitState(rollSeed);
        return d;
    }

    /// <summary>
    /// The start screen as the start program builds it, with its timed chest (a TimedChest that
    /// waits, tag TimedChest) left of the menus. Its contract chest opens as soon as a contract
    /// roll shows it: a tap on it closes the timed chest (TimedChest.Update), and the chest closes
    /// itself after 10 s, so the contract is given when it is shown.
    /// </summary>
    public static TimedChest StartGameWithTimedChest()
    {
        Scenes.Build("StartGame");
        TimedChest chest = UnlockScenes.FreeChest("TimedChest", new Vector3(-1.8f, -2.5f, -1f), null);
        chest.freeChest = false;
        chest.contractChests.GetComponent<ContractChest>().openImmediately = true;
        return chest;
    }

    /// <summary>
    /// The AdBreak scene (ArcadeScenes.AdBreak), with the rate box, the plea button and the
    /// fallback panel hidden at first, as the script expects to find them.
    /// </summary>
    public static AdPlayer AdBreak()
    {
        ArcadeScenes.AdBreak();
        AdPlayer ad = Object.FindObjectOfType<AdPlayer>();
        ad.rateBox.SetActive(false);
        ad.pleadButton.SetActive(false);
        ad.zombieShow.SetActive(false);
        return ad;
    }
}
