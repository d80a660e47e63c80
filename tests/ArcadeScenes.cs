/*
 * Each public method builds one screen when a test loads its scene. It makes the main camera, adds
 * the screen's controller and fills the controller's fields with objects from the helpers at the
 * end. Where it calls EngineHost.Wire, it does so only after those fields are set. Child, Text,
 * Label and Button all parent through SetParent(parent, false), so the positions given here are
 * local to the parent, and a null parent leaves the object at the scene root. The names and tags
 * given here are the ones the tests tap and look up, so renaming one breaks the matching test.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// The arcade screens' objects, built as Unity would load them: each scene's own scripts with the
/// named colliders, texts and prefabs that they read. Whatever else a script holds is a blank
/// placeholder (EngineHost.Wire). Buttons sit where the screen's camera sees them, prefabs that open
/// over the screen in front of it.
/// </summary>
public static class ArcadeScenes
{
    // ---- ArcadeSelector ----

    /// <summary>
    /// Three armies: Human (unlock slot 0), Goblin (slot 1, locked until won) and Dwarf (slot 0),
    /// each with a free skin and the Human and Dwarf ones with a second skin that needs tower
    /// upgrades. Its buttons are NGUI ones (the test calls the director's handlers).
    /// </summary>
    public static void Selector()
    {
        // Every scene builder here makes the main camera before anything else.
        GameTest.MainCamera();
        ArcadeSelectorDirector d = new GameObject("ArcadeSelectorDirector").AddComponent<ArcadeSelectorDirector>();
        // Every label and child below is parented to this UI object, so deactivating it hides them
        // all with it.
        d.UIstuff = new GameObject("UI");
        Transform ui = d.UIstuff.transform;
        d.headerText = Label("Header", ui);
        d.armyName = Label("ArmyName", ui);
        d.armyDescription = Label("ArmyDescription", ui);
        d.pageCountText = Label("PageCount", ui);
        d.selectButtonText = Label("SelectButtonText", ui);
        // The selector's skill index gets an empty skill list, and skillPortraits below is empty
        // too, so nothing skill-related that it reads has entries.
        d.skillIndex = new GameObject("SkillIndex").AddComponent<SkillIndexer>();
        d.skillIndex.allSkills = new Skill[0];
        // Three picked-skill slots named Picked1 to Picked3, each a portrait with its overlay
        // child.
        d.skillPicked = Choices("Picked", 3, ui);
        d.skillPortraits = new SkillChoice[0];
        // One lock label is shared by all three armies, so the test's reads through choices[1] and
        // choices[2] see the same text.
        UILabel lockText = Label("LockText", ui);
        // The tests count on this index order: 0 Human, 1 Goblin, 2 Dwarf, so two taps of
        // RightButton reach Dwarf and PREFABarcadearmy 2. Skin takes name, skinNum and unlockNum,
        // and Dwarf Guard's skinNum 12 is the value the new-run test expects in all three bot
        // towers.
        d.choices = new[] {
            Army("Human", 0, lockText, Skin("Knights", 0, 0), Skin("Peasant Defense Force", 20, 2)),
            Army("Goblin", 1, lockText, Skin("Goblin Raiders", 4, 0)),
            Army("Dwarf", 0, lockText, Skin("Dwarf Guard", 12, 0), Skin("Atlantean Mountaineers", 32, 4)) };
        // The portrait fields are renderer-typed, so these children get SpriteRenderers, while the
        // arrows and holders stay bare objects.
        d.armyPortrait = Child("ArmyPortrait", ui).AddComponent<SpriteRenderer>();
        d.selectPortrait = Child("SelectPortrait", ui).AddComponent<SpriteRenderer>();
        d.leftarrow = Child("LeftArrow", ui);
        d.rightarrow = Child("RightArrow", ui);
        d.selectHolder = Child("SelectHolder", ui);
        d.containLevelSelect = Child("LevelSelect", ui);
        d.quickSelect = Child("QuickSelect", ui);
        d.backButtonForSkin = Child("BackToArmy", ui);
        d.pauseMenu = EngineHost.Prefab("PauseMenu");
    }

    /// <summary>
    /// Builds one army entry on its own object, with description name + " army" and a sprite named
    /// after the army. It returns what EngineHost.Wire gives back once the other fields are filled.
    /// </summary>
    static ArcadeChoice Army(string name, int lockNumber, UILabel lockText, params SkinChoice[] skins)
    {
        ArcadeChoice c = new GameObject(name).AddComponent<ArcadeChoice>();
        c.armyName = name;
        c.description = name + " army";
        c.armyPic = new Sprite { name = name };
        c.lockNumber = lockNumber;
        c.lockLabel = lockText;
        c.skinchoices = skins;
        return EngineHost.Wire(c);
    }

    /// <summary>
    /// Made with new rather than AddComponent; only skinObj is a scene object, a bare GameObject
    /// named after the skin.
    /// </summary>
    static SkinChoice Skin(string name, int skinNum, int unlockNum)
    {
        return new SkinChoice { skinName = name, skinNum = skinNum, unlockNum = unlockNum, skinObj = new GameObject(name) };
    }

    // ---- ArcadeVictory ----

    /// <summary>
    /// The between-levels screen: the shop's buttons (tag ArcadeButton) with their Help buttons,
    /// the power-up slots (tag PowerUP), Next Level, the pause button and its menu, the help
    /// popup, the skill picker (skills 16 to 19, level 1), the contract popup and the award
    /// pop-ups.
    /// </summary>
    public static void Victory()
    {
        GameTest.MainCamera();
        ArcadeVictoryControl v = new GameObject("ArcadeVictoryControl").AddComponent<ArcadeVictoryControl>();
        // Texts made under t become children of the control object itself.
        Transform t = v.transform;
        v.backgroundAnim = new GameObject("Background").AddComponent<Animator>();
        v.backgroundFader = new GameObject("Fader").AddComponent<SpriteRenderer>();
        v.coinWriter = Text("Coins", t);
        v.scoreWriter = Text("Score", t);
        v.soldierWriter = Text("SoldierRank", t);
        v.buffWriter = Text("BuffRank", t);
        v.soldierCostShadowWriter = Text("SoldierCost", t);
        v.buffCostShadowWriter = Text("BuffCost", t);
        v.boostCostShadowWriter = Text("BoostCost", t);
        v.boostDescriptionShadowWriter = Text("Description", t);
        v.levelTimeWriter = Text("LevelTime", t);
        v.trapWriter = Text("Traps", t);
        v.skillsWriter = Text("Skills", t);
        v.rowText = new[] { Text("Row1", t), Text("Row2", t) };
        v.trapLocked = new GameObject("TrapLocked");
        v.skillLocked = new GameObject("SkillLocked");
        v.trapBoxRenderer = new GameObject("TrapBox").AddComponent<SpriteRenderer>();
        v.skillBoxRenderer = new GameObject("SkillBox").AddComponent<SpriteRenderer>();
        v.feedbackbutton = new GameObject("FeedbackButton");

        // The title object gets a renderer and an animator of its own and fills slot 0 of vicText,
        // ahead of the five kill prefabs in the order basic, double, triple, minute and triple
        // extra.
        GameObject title = new GameObject("VictoryTitle");
        title.AddComponent<SpriteRenderer>();
        title.AddComponent<Animator>();
        v.vicText = new[] { title, EngineHost.Prefab("BasicKill"), EngineHost.Prefab("DoubleKill"), EngineHost.Prefab("TripleKill"), EngineHost.Prefab("MinuteKill"), EngineHost.Prefab("TripleKillExtra") };

        v.storeHolder = new GameObject("Shop");
        Transform shop = v.storeHolder.transform;
        // buy and help are paired by index, with help[i] sitting 0.6 above buy[i], so reordering
        // one array without the other puts a help button over the wrong purchase.
        string[] buy = { "BuySoldiers", "BuyBuff", "Button-POWERUP", "Button-TRAP", "Button-SKILLS", "Button-CONTRACT" };
        string[] help = { "HelpSoldiers", "HelpBuff", "HelpPowerup", "HelpTrap", "HelpSkills", "HelpContract" };
        for (int i = 0; i < buy.Length; i++)
        {
            // Three columns by i % 3 at x -1.8, 0 and 1.8, the first three buttons on row y 2 and
            // the rest on y 0.6. For i = 4 (Button-SKILLS) that gives (0, 0.6), with HelpSkills at
            // (0, 1.2), clear of the 0.4-high colliders on the row above.
            Vector3 at = new Vector3(-1.8f + 1.8f * (i % 3), i < 3 ? 2f : 0.6f, 0f);
            // Purchases take the ArcadeButton tag and their help buttons Button_Restart.
            Button(buy[i], "ArcadeButton", at, shop);
            Button(help[i], "Button_Restart", at + new Vector3(0f, 0.6f, 0f), shop);
        }
        // Button-Store sits below the grid at y -2.5.
        Button("Button-Store", "ArcadeButton", new Vector3(0f, -2.5f, 0f), shop);
        v.powerUPs = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // The four slots have no parent, so they stand at the root in a row at y -1, x -1.8,
            // -0.6, 0.6 and 1.8, named PowerUpHUD1 to PowerUpHUD4 as the tests tap them.
            v.powerUPs[i] = Button("PowerUpHUD" + (i + 1), "PowerUP", new Vector3(-1.8f + 1.2f * i, -1f, 0f), null);
            // The tests read this renderer: enabled means the slot holds a power-up.
            v.powerUPs[i].AddComponent<SpriteRenderer>();
        }
        // One sprite fewer than GodController.maxPowerUpArrayLength, named powerup1 upward.
        v.powerUpSprites = new Sprite[GodController.maxPowerUpArrayLength - 1];
        for (int i = 0; i < v.powerUpSprites.Length; i++) v.powerUpSprites[i] = new Sprite { name = "powerup" + (i + 1) };
        v.buttonObjects = new GameObject("Buttons");
        // PlayAgain is the Next Level button the tests tap; it sits under Buttons together with
        // the Next Level text.
        Button("PlayAgain", "Button_Restart", new Vector3(0f, -3.5f, 0f), v.buttonObjects.transform);
        v.nextLevelButtonText = Text("NextLevelText", v.buttonObjects.transform);
        // The pause button stands at the root at the origin.
        v.pauseButton = Button("Settings-Button", "Button_Restart", Vector3.zero, null);

        v.pauseMenu = EngineHost.Prefab("ArcadePauseMenu");
        string[] pause = { "BUTTONSresume", "BUTTONSsave", "BUTTONSexit", "Feedback" };
        // The pause menu's buttons stack downward one unit apart inside the prefab: resume at y
        // 1.5, save 0.5, exit -0.5, Feedback -1.5.
        for (int i = 0; i < pause.Length; i++) Button(pause[i], "Button_Restart", new Vector3(0f, 1.5f - i, 0f), v.pauseMenu.transform);

        // The help popup takes its controller on the prefab object itself, with Title and Body
        // texts and two buttons at local y -5.
        GameObject popup = EngineHost.Prefab("HelpPopup");
        PopupWindowController p = popup.AddComponent<PopupWindowController>();
        p.headerText = Text("Title", popup.transform);
        p.bodyText = Text("Body", popup.transform);
        Button("BackButton", "Button_Restart", new Vector3(-1f, -5f, 0f), popup.transform);
        p.tutorialButton = Button("StartTutorial", "Button_Restart", new Vector3(1f, -5f, 0f), popup.transform);
        // The tutorial button starts inactive; the contract test taps it after HelpTrap opens the
        // popup.
        p.tutorialButton.SetActive(false);
        v.popupWindow = popup;

        v.skillsPopup = SkillPicker();
        v.contractsHolder = Contracts();
        v.unlockAwardControl = Awards();
        // Wire comes last, after every field above is set.
        EngineHost.Wire(v);
    }

    /// <summary>The arcade skill picker prefab: skills 16 to 19, all level 1, on the first page.</summary>
    static GameObject SkillPicker()
    {
        // Built on a prefab object from EngineHost, with the skill index on the same object.
        GameObject prefab = EngineHost.Prefab("SkillSelectorPopup");
        Transform t = prefab.transform;
        SkillSelectorPopup s = prefab.AddComponent<SkillSelectorPopup>();
        s.skillIndex = prefab.AddComponent<SkillIndexer>();
        // Four skills numbered 16 to 19, all in category 1, each on its own child. For example, i
        // = 3 gives Skill19, the one the tests pick with skillSelect4.
        s.skillIndex.allSkills = new Skill[4];
        for (int i = 0; i < 4; i++)
        {
            Skill k = Child("Skill" + (16 + i), t).AddComponent<Skill>();
            k.skillNum = 16 + i;
            k.skillname = "Skill " + (16 + i);
            k.description = "Skill " + (16 + i) + " description";
            k.category = 1;
            s.skillIndex.allSkills[i] = k;
        }
        // The category-1 list is the same array as allSkills.
        s.skillIndex.cat1skills = s.skillIndex.allSkills;
        // Three picked slots named mainskillSelect1 to mainskillSelect3.
        s.skillPicked = Choices("mainskillSelect", 3, t);
        s.skillPortraits = new SkillChoice[12];
        for (int i = 0; i < 12; i++)
        {
            // Twelve portraits in four columns and three rows, at x -1.8 + 1.2·(i % 4) and y -1.5
            // - 0.8·(i / 4) with integer division. So skillSelect4 (i = 3) is at (1.8, -1.5) and
            // skillSelect12 (i = 11) at (1.8, -3.1).
            GameObject b = Button("skillSelect" + (i + 1), "ArcadeButton", new Vector3(-1.8f + 1.2f * (i % 4), -1.5f - 0.8f * (i / 4), 0f), t);
            s.skillPortraits[i] = new SkillChoice { skillport = Portrait(b) };
        }
        // One NextButton at y -6 serves the picker; the contract popup has its own button of the
        // same name.
        Button("NextButton", "ArcadeButton", new Vector3(0f, -6f, 0f), t);
        s.headerText = Text("Header", t);
        s.skillDescriptionText = Text("Description", t);
        s.pageCountText = Text("Page", t);
        s.selectButtonText = Text("SelectText", t);
        return prefab;
    }

    /// <summary>The contract popup, closed: 24 contracts, the first page of 12 portraits, Hire and Back.</summary>
    internal static GameObject Contracts()
    {
        // The holder is placed at z -5, and every contract, portrait and holder below is its
        // child.
        GameObject holder = new GameObject("ContractSelectorPopup");
        holder.transform.position = new Vector3(0f, 0f, -5f);
        Transform t = holder.transform;
        ContractSelectorPopup c = holder.AddComponent<ContractSelectorPopup>();
        // 24 contracts whose contractType equals their index; spread over 12 portraits they make
        // the two pages the test reads as Page [1/2].
        c.contractList = new Contract[24];
        for (int i = 0; i < 24; i++)
        {
            c.contractList[i] = Child("Contract" + i, t).AddComponent<Contract>();
            c.contractList[i].contractType = i;
            c.contractList[i].contractName = "Contract " + i;
            c.contractList[i].description = "Contract " + i + " description";
        }
        c.contractPortraits = new ContractPortrait[12];
        for (int i = 0; i < 12; i++)
        {
            // Four columns as in the skill picker, with rows at y 3, 2.2 and 1.4; each portrait
            // has its image, a Text child and an FX child.
            GameObject b = Button("Portrait" + i, "ArcadeButton", new Vector3(-1.8f + 1.2f * (i % 4), 3f - 0.8f * (i / 4), 0f), t);
            ContractPortrait p = b.AddComponent<ContractPortrait>();
            p.contractImage = b.AddComponent<SpriteRenderer>();
            p.contractText = Text("Text", b.transform);
            p.boxFX = Child("FX", b.transform);
            c.contractPortraits[i] = p;
        }
        c.bigContractHolder = Child("BigContract", t);
        c.bigContractNameText = Text("Name", c.bigContractHolder.transform);
        c.bigContractDescription = Text("Description", c.bigContractHolder.transform);
        c.bigContractQtyRemaining = Text("Remaining", c.bigContractHolder.transform);
        // ButtonHire and HireText are children of Hire, so hiding that holder hides both.
        c.hireButtonHolder = Child("Hire", t);
        Button("ButtonHire", "ArcadeButton", new Vector3(1.5f, -3.5f, 0f), c.hireButtonHolder.transform);
        c.hireButtonText = Text("HireText", c.hireButtonHolder.transform);
        Button("NextButton", "ArcadeButton", new Vector3(-1.5f, -3.5f, 0f), t);
        c.pageNumText = Text("Page", t);
        // Wired while still active, then deactivated so the popup begins closed.
        EngineHost.Wire(c);
        holder.SetActive(false);
        return holder;
    }

    /// <summary>
    /// Builds the award pop-ups for both the victory and game-over screens: a template prefab with
    /// its display, six sprites named award0 to award5 and two texts. It adds three spots at x 2
    /// stepping down from y 4 to y 2, all at z -2, and returns the control without passing it to
    /// Wire.
    /// </summary>
    internal static UnlockAwardControl Awards()
    {
        UnlockAwardControl a = new GameObject("UnlockAwards").AddComponent<UnlockAwardControl>();
        GameObject template = EngineHost.Prefab("AwardPopup");
        UnlockAwardsDisplay d = template.AddComponent<UnlockAwardsDisplay>();
        d.thisrend = template.AddComponent<SpriteRenderer>();
        d.awardSprites = new Sprite[6];
        for (int i = 0; i < 6; i++) d.awardSprites[i] = new Sprite { name = "award" + i };
        d.awardAmountText = Text("Amount", template.transform);
        d.unlockingText = Text("Unlocking", template.transform);
        a.unlockAwardTemplate = template;
        a.unlockAwardsPos = new[] { new Vector3(2f, 4f, -2f), new Vector3(2f, 3f, -2f), new Vector3(2f, 2f, -2f) };
        return a;
    }

    // ---- AdBreak, FreeChests ----

    public static void AdBreak()
    {
        GameTest.MainCamera();
        // Only the controller is built here; Wire fills all of its fields.
        EngineHost.Wire(new GameObject("AdPlayer").AddComponent<AdPlayer>());
    }

    public static void FreeChests()
    {
        GameTest.MainCamera();
        EngineHost.Wire(new GameObject("FreeChestDirector").AddComponent<FreeChestDirector>());
    }

    // ---- ArcadeRetry ----

    /// <summary>The four offers, each a panel with its label, and the countdown labels (NGUI buttons).</summary>
    public static void Retry()
    {
        GameTest.MainCamera();
        // Each offer is a panel object with its label as a child, and the hourglass and wait
        // panels also hold their countdown labels.
        ArcadeRetryDirector r = new GameObject("ArcadeRetryDirector").AddComponent<ArcadeRetryDirector>();
        r.showVideo = new GameObject("ShowVideo");
        r.payHourglass = new GameObject("PayHourglass");
        r.waitTimer = new GameObject("WaitTimer");
        r.freePlay = new GameObject("FreePlay");
        r.showVideoLabel = Label("VideoLabel", r.showVideo.transform);
        r.payHourglassLabel = Label("HourglassLabel", r.payHourglass.transform);
        r.hourglassTimer = Label("HourglassTimer", r.payHourglass.transform);
        r.waitTimerLabel = Label("WaitLabel", r.waitTimer.transform);
        r.timerLabel = Label("WaitTimerCount", r.waitTimer.transform);
        r.freePlayLabel = Label("FreePlayLabel", r.freePlay.transform);
    }

    // ---- GameOver ----

    public static void GameOver()
    {
        GameTest.MainCamera();
        // Four title prefabs, then two backgrounds with victory first and defeat second.
        GameOverControl g = new GameObject("GameOverControl").AddComponent<GameOverControl>();
        g.victoryTitles = new[] { EngineHost.Prefab("Basic"), EngineHost.Prefab("Double"), EngineHost.Prefab("Triple"), EngineHost.Prefab("Minute") };
        g.backgroundTypes = new[] { new GameObject("VictoryBackground"), new GameObject("DefeatBackground") };
        // The summary text the tests read for Total Score, Level Reached and Gold Collected.
        g.tmLine = Text("Summary", g.transform);
        g.unlockAwardControl = Awards();
        // Three root buttons in a row at y -3 (x -1.5, 0 and 1.5), tagged Button_Restart. Only the
        // share button, at y -4, is kept in a field, since the tests check whether it shows.
        Button("HighScoresButton", "Button_Restart", new Vector3(-1.5f, -3f, 0f), null);
        Button("MainMenuButton", "Button_Restart", new Vector3(0f, -3f, 0f), null);
        Button("Feedback", "Button_Restart", new Vector3(1.5f, -3f, 0f), null);
        g.facebookShareButton = Button("ShareButton", "Button_Restart", new Vector3(0f, -4f, 0f), null);
        EngineHost.Wire(g);
    }

    // ---- HighScores ----

    /// <summary>The records screen: its three labels, a colour per difficulty and the 15 campaign records (NGUI buttons).</summary>
    public static void HighScores()
    {
        GameTest.MainCamera();
        HallofFameDirector h = new GameObject("HallofFameDirector").AddComponent<HallofFameDirector>();
        h.headerText = Label("Header", h.transform);
        h.difficultyText = Label("Difficulty", h.transform);
        h.bodyText = Label("Body", h.transform);
        // Three colours, green, yellow and red, in that order.
        h.textColor = new[] { Color.green, Color.yellow, Color.red };
        // campRecords already has its length when the component is added, and each entry gets a
        // fresh CampaignRecords.
        for (int i = 0; i < h.campRecords.Length; i++) h.campRecords[i] = new CampaignRecords();
        EngineHost.Wire(h);
    }

    // ---- parts ----

    static GameObject Child(string name, Transform parent)
    {
        // SetParent with false keeps the new object's local position, rotation and scale as they
        // are; a null parent leaves the object at the root.
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    static TextMeshPro Text(string name, Transform parent)
    {
        return Child(name, parent).AddComponent<TextMeshPro>();
    }

    static UILabel Label(string name, Transform parent)
    {
        return Child(name, parent).AddComponent<UILabel>();
    }

    static GameObject Button(string name, string tag, Vector3 at, Transform parent)
    {
        // Every button gets the tag, a local position and a 0.9 by 0.4 by 0.2 box collider; the
        // grids above space neighbours at least 0.6 apart.
        GameObject go = Child(name, parent);
        go.tag = tag;
        go.transform.localPosition = at;
        go.AddComponent<BoxCollider>().size = new Vector3(0.9f, 0.4f, 0.2f);
        return go;
    }

    /// <summary>A skill portrait: its own image and an overlay for the picked/locked marks.</summary>
    internal static SkillPortrait Portrait(GameObject go)
    {
        // The image renderer goes on the object itself and the overlay on a child named Overlay.
        go.AddComponent<SpriteRenderer>();
        SkillPortrait p = go.AddComponent<SkillPortrait>();
        p.overlayImage = Child("Overlay", go.transform).AddComponent<SpriteRenderer>();
        return p;
    }

    static SkillChoice[] Choices(string name, int count, Transform parent)
    {
        SkillChoice[] c = new SkillChoice[count];
        // Slots are named name1 to nameN, and each is made into a portrait.
        for (int i = 0; i < count; i++) c[i] = new SkillChoice { skillport = Portrait(Child(name + (i + 1), parent)) };
        return c;
    }
}
