using TMPro;
using UnityEngine;

/// <summary>
/// The campaign's engine assets and screens, built as Unity would load them with the game's own
/// components. The adventure prefab (data/campaign/adventure/NAME: Adventure, its Army and battle
/// copy, and one Campaign child a step), the three artifact tiers (data/artifacts/ArtifactN:
/// generic, two quest steps each), the skill list and the save-slot loader prefabs that
/// CampaignMenu spawns (OverWorldDataLoader). Then the CampaignMenu, CampaignOverworld (with its
/// village), CampaignLevelArmy and CampaignVictory/CampaignGameOver scenes.
/// </summary>
public static class CampaignScenes
{
    // ---------------------------------------------------------------- engine assets

    /// <summary>
    /// Registers the adventure prefab at data/campaign/adventure/{name} with this many Campaign
    /// steps (Step0..; step i has enemy level i+1, no story, no boss) and the artifact tiers. The
    /// returned component is the prefab's: change it before the loader instantiates it. The
    /// campaign number is the adventure number. NewProcess clears registered assets: register again.
    /// </summary>
    public static Adventure Adventure(string name, int adventureNum = 1, int difficulty = 1, int steps = 3)
    {
        GameObject root = EngineHost.Prefab("data/campaign/adventure/" + name);
        Adventure a;
        using (EngineHost.Building())
        {
            a = root.AddComponent<Adventure>();
            a.objectName = name;
            a.adventureNum = adventureNum;
            a.campaignNum = adventureNum;
            a.levelNumber = adventureNum.ToString();
            a.difficulty = difficulty;
            a.armyName = "Knights";
            a.startingCinema = string.Empty;
            a.endingCinema = string.Empty;
            a.army = root.AddComponent<Army>();
            a.army.lname = "Royal-Army";
            a.tempArmy = root.AddComponent<Army>();
            a.availArtifacts = new int[0];
            a.artifacts = new Artifact[0];
            a.campaign = new Campaign[steps];
            for (int i = 0; i < steps; i++)
            {
                a.campaign[i] = Step("Step" + i, root.transform);
                a.campaign[i].enemyLevel = i + 1;
                a.campaign[i].mapLevel = "Map" + i;
            }
            EngineHost.Asset(root);
        }
        EngineHost.RegisterResource("data/campaign/adventure/" + name, root);
        Artifacts();
        return a;
    }

    /// <summary>A battle step as an unfilled inspector leaves it: every list empty.</summary>
    public static Campaign Step(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        Campaign c = go.AddComponent<Campaign>();
        c.enemyCounts = new int[0];
        c.enemyUnit = new ArmyType[0];
        c.enemyChamp = new ArmyType[0];
        c.friendlyUnit = new ArmyType[0];
        c.friendlyChamp = new ArmyType[0];
        c.boulders = new float[0];
        c.boulderTypes = new int[0];
        c.enemyTowerHPBonus = new int[0];
        c.friendlyTowerHPBonus = new int[0];
        c.activateEnemyBallistas = new float[0];
        c.enemyTowerSpeed = new float[0];
        c.friendlyTowerSpeed = new int[0];
        c.enemyChampSpawnrate = new int[0];
        c.friendlyChampSpawnrateBonus = new int[0];
        c.insertElements = new GameObject[0];
        return c;
    }

    /// <summary>
    /// The three artifact tiers: generic artifacts (named and rolled by CreateArtifact) with their
    /// picture and two quest steps each.
    /// </summary>
    public static void Artifacts()
    {
        for (int t = 1; t <= 3; t++)
        {
            GameObject root = EngineHost.Prefab("data/artifacts/Artifact" + t);
            using (EngineHost.Building())
            {
                Artifact art = root.AddComponent<Artifact>();
                art.objectName = "Artifact" + t;
                art.isGeneric = true;
                art.image = new Sprite { name = "artifact" + t };
                art.description = art.shortDesc = art.artifactName = string.Empty;
                art.steps = new[] { Step("Quest0", root.transform), Step("Quest1", root.transform) };
                EngineHost.Asset(root);
            }
            EngineHost.RegisterResource("data/artifacts/Artifact" + t, root);
        }
    }

    /// <summary>Six skills (numbers 0..5; 0-1 level 1, 2-3 level 2, 4-5 level 3) on a new object.</summary>
    public static SkillIndexer Skills(GameObject owner)
    {
        SkillIndexer si = owner.AddComponent<SkillIndexer>();
        si.allSkills = new Skill[6];
        for (int i = 0; i < 6; i++)
        {
            GameObject go = new GameObject("Skill" + i);
            go.transform.SetParent(owner.transform, false);
            Skill k = go.AddComponent<Skill>();
            k.skillNum = i;
            k.skillname = "Skill " + i;
            k.description = "Skill " + i + " description";
            k.category = i / 2 + 1;
            k.skillPic = new Sprite { name = "skill" + i };
            si.allSkills[i] = k;
        }
        si.cat1skills = new[] { si.allSkills[0], si.allSkills[1] };
        si.cat2skills = new[] { si.allSkills[2], si.allSkills[3] };
        si.cat3skills = new[] { si.allSkills[4], si.allSkills[5] };
        return si;
    }

    /// <summary>The loader prefab of save slot saveNum (its own SkillIndexer template).</summary>
    public static GameObject Loader(int saveNum)
    {
        GameObject si = EngineHost.Prefab("SkillIndexer");
        GameObject root = EngineHost.Prefab("CampaignLoader" + saveNum);
        using (EngineHost.Building())
        {
            Skills(si);
            OverWorldDataLoader loader = root.AddComponent<OverWorldDataLoader>();
            loader.saveNum = saveNum;
            loader.siTemplate = si;
            EngineHost.Asset(si);
            EngineHost.Asset(root);
        }
        return root;
    }

    /// <summary>
    /// Starts the campaign of save slot saveNum as CampaignMenu does (the slot's loader prefab
    /// instantiated), runs a frame so the adventure starts, and returns the live adventure.
    /// GodController.adventureName names the adventure of a new run.
    /// </summary>
    public static Adventure Start(int saveNum = 0)
    {
        Object.Instantiate(Loader(saveNum));
        EngineHost.Step();
        return OverWorldDataLoader.camp.adventure;
    }

    // ---------------------------------------------------------------- CampaignMenu

    /// <summary>
    /// The campaign selector: three save-slot labels, the continue/new labels, the level, difficulty
    /// and skill containers, three levels (0 the prologue "Prologue"; 1 "Campaign1", open from
    /// unlock 9 = 1; 2 "Campaign2", premium only and open from unlock 9 = 2; each one adventure file
    /// per difficulty, NAME0..2), one army (Human) with two skins, the scene's skill list, twelve
    /// skill portraits and the three slots' loader prefabs. Its buttons are NGUI ones (the test
    /// calls the director's handlers); Settings-Button is a collider.
    /// </summary>
    public static CampaignMenuDirector Menu()
    {
        GameTest.MainCamera();
        CampaignMenuDirector d = new GameObject("CampaignMenuDirector").AddComponent<CampaignMenuDirector>();
        d.uiroot = new GameObject("UIRoot");
        Transform ui = d.uiroot.transform;
        d.descriptionText = Label("Description", ui, new Vector3(0f, 4.5f, 0f));
        d.settings = Button("Settings-Button", ui, new Vector3(2.3f, 4.6f, 0f));
        d.saveslots = Child("SaveSlots", ui);
        d.buttons = new UILabel[3];
        for (int i = 0; i < 3; i++) d.buttons[i] = Label("Saveindex" + (i + 1), d.saveslots.transform, new Vector3(0f, 2f - 1.5f * i, 0f));
        d.newgamecontain = Child("NewGame", ui);
        d.p2buttons = new[] { Label("P2ContinueGame", d.newgamecontain.transform, new Vector3(0f, 1f, 0f)), Label("P2NewGame", d.newgamecontain.transform, new Vector3(0f, -1f, 0f)) };
        d.armywalkcontain = Child("ArmyWalk", ui);
        d.armyMenucontain = Child("ArmyMenu", ui);
        d.armyPortrait = Child("ArmyPortrait", d.armyMenucontain.transform, new Vector3(0f, 2f, 0f)).AddComponent<SpriteRenderer>();
        d.armyName = Label("ArmyName", d.armyMenucontain.transform, new Vector3(0f, 0.5f, 0f));
        d.armyDescription = Label("ArmyDescription", d.armyMenucontain.transform, new Vector3(0f, -0.5f, 0f));
        d.lockSprite = Child("Lock", d.armyMenucontain.transform);
        d.leftarrow = Child("LeftArrow", d.armyMenucontain.transform);
        d.rightarrow = Child("RightArrow", d.armyMenucontain.transform);
        d.difficultycontain = Child("Difficulty", ui);
        d.lockedHardIcon = Child("HardLocked", d.difficultycontain.transform);
        d.selectHolder = Child("SelectHolder", ui);
        d.selectPortrait = Child("SelectPortrait", d.selectHolder.transform).AddComponent<SpriteRenderer>();
        d.portraitContain = Child("PortraitContain", ui).AddComponent<SpriteRenderer>();
        d.skillHolder = Child("SkillHolder", ui);
        d.skillUIHolder = Child("SkillUI", ui);
        d.skillIndex = Skills(Child("SkillIndex", ui));
        d.skillPicked = Portraits("Picked", 3, d.skillHolder.transform);
        d.skillPortraits = Portraits("ChooseSkill", 12, d.skillHolder.transform);

        ArcadeChoice human = Child("Human", ui).AddComponent<ArcadeChoice>();
        human.armyName = "Human";
        human.armyPic = new Sprite { name = "Human" };
        human.skinchoices = new[] {
            new SkinChoice { skinName = "Knights", skinNum = 0, skinObj = Child("KnightsSkin", ui) },
            new SkinChoice { skinName = "Peasants", skinNum = 20, skinObj = Child("PeasantsSkin", ui) } };
        human.skinchoices[0].skinObj.SetActive(false);
        human.skinchoices[1].skinObj.SetActive(false);
        EngineHost.Wire(human);
        d.choices = new[] { human };
        d.levels = new[] { Level("Prologue", -1, false, ui), Level("Campaign1", 1, false, ui), Level("Campaign2", 2, true, ui) };
        d.loaders = new[] { Loader(0), Loader(1), Loader(2) };
        d.pauseMenu = EngineHost.Prefab("PauseMenu");
        return d;
    }

    static LevelChoice Level(string name, int lockNum, bool premium, Transform parent)
    {
        LevelChoice l = Child(name, parent).AddComponent<LevelChoice>();
        l.levelName = name;
        l.filenames = new[] { name + "0", name + "1", name + "2" };
        l.description = name + "[N]story";
        l.levelPic = new Sprite { name = name };
        l.lockNum = lockNum;
        l.requiresPremium = premium;
        return l;
    }

    static SkillChoice[] Portraits(string name, int count, Transform parent)
    {
        SkillChoice[] c = new SkillChoice[count];
        for (int i = 0; i < count; i++)
        {
            GameObject go = Child(name + (i + 1), parent);
            go.AddComponent<SpriteRenderer>();
            SkillPortrait p = go.AddComponent<SkillPortrait>();
            p.overlayImage = Child("Overlay", go.transform).AddComponent<SpriteRenderer>();
            c[i] = new SkillChoice { skillport = p };
        }
        return c;
    }

    // ---------------------------------------------------------------- CampaignOverworld

    /// <summary>
    /// The map: its stat texts, the main buttons in the UI root (ContinueCampaign, GoMining,
    /// FindArtifacts, ModifyArmy, RecruitTroops are NGUI ones, called by the test;
    /// MainMenuButton, AbandonButton and HelpTutorialButton are colliders), the abandon window
    /// (AbandonYES, AbandonNO), the day/night background and the village (Villages) with its
    /// buttons, parked off screen until opened.
    /// </summary>
    public static OverWorldDirector Overworld()
    {
        GameTest.MainCamera();
        OverWorldDirector d = new GameObject("OverWorldDirector").AddComponent<OverWorldDirector>();
        d.uiroot = new GameObject("UIRoot");
        Transform ui = d.uiroot.transform;
        d.turnNumber = Text("Turn", ui, new Vector3(-1.5f, 4.5f, 0f));
        d.goldAmtText = Text("Gold", ui, new Vector3(1.5f, 4.5f, 0f));
        d.campaignTimeLeftText = Text("Time", ui, new Vector3(0f, 4f, 0f));
        d.continueCampaign = Text("ContinueCampaign", ui, new Vector3(0f, 3f, 0f));
        d.challengeLevel = Text("Area", ui, new Vector3(0f, 2.5f, 0f));
        d.miningDepth = Text("GoMining", ui, new Vector3(0f, 1.5f, 0f));
        d.findArtifactsText = Text("FindArtifacts", ui, new Vector3(0f, 0.5f, 0f));
        d.artifactName = Text("ArtifactName", ui, new Vector3(0f, 0f, 0f));
        d.armyLevel = Text("ArmyStats", ui, new Vector3(0f, -1f, 0f));
        Button("MainMenuButton", ui, new Vector3(-1.8f, -4.3f, 0f));
        Button("AbandonButton", ui, new Vector3(0f, -4.3f, 0f));
        Button("HelpTutorialButton", ui, new Vector3(1.8f, -4.3f, 0f));
        d.settings = Button("Settings-Button", ui, new Vector3(2.3f, 3.6f, 0f));
        d.abandonWindow = new GameObject("AbandonWindow");
        Button("AbandonYES", d.abandonWindow.transform, new Vector3(-1f, -1f, -1f));
        Button("AbandonNO", d.abandonWindow.transform, new Vector3(1f, -1f, -1f));
        d.abandonWindow.SetActive(false);
        d.abandonGameButton = new GameObject("AbandonGame");
        d.debugButton = new GameObject("DebugButton");
        d.debugMenu = new GameObject("DebugMenu");
        d.debugMenu.SetActive(false);
        d.pauseMenu = EngineHost.Prefab("PauseMenu");
        d.daytime = new GameObject("Daytime").AddComponent<WorldDaytime>();
        d.daytime.bg = d.daytime.gameObject.AddComponent<SpriteRenderer>();
        d.daytime.lightAnims = new Animator[0];
        d.daytime.backgrounds = new[] { new Sprite { name = "day" }, new Sprite { name = "night" } };
        d.tutorialWindow = Child("TutorialWindow", null).AddComponent<UISprite>();
        d.tutorialText = Label("TutorialText", d.tutorialWindow.transform);
        d.tutorialBackground = Child("TutorialBackground", d.tutorialWindow.transform).AddComponent<UISprite>();
        d.arrow = Child("TutorialArrow", d.tutorialWindow.transform);
        d.clickShield = new GameObject("ClickShield");
        d.tutorialSteps = new TutorialStepsCampaign[0];
        d.villageBlock = new GameObject("VillageBlock");
        d.villageMenu = Village(d);
        return d;
    }

    static Villages Village(OverWorldDirector owd)
    {
        Villages v = new GameObject("Village").AddComponent<Villages>();
        v.owd = owd;
        Transform t = v.transform;
        v.transform.localPosition = new Vector3(20f, 20f, 20f);
        v.soldierCountText = Text("SoldierCount", t, new Vector3(0f, 3.5f, 0f));
        v.soldierCostText = Text("SoldierCost", t, new Vector3(0f, 4f, 0f));
        v.soldierTallyText = Text("SoldierTally", t, new Vector3(0f, 3f, 0f));
        v.powerupCostText = Text("PowerupCost", t, new Vector3(0f, 1f, 0f));
        v.powerupDescText = Text("PowerupDesc", t, new Vector3(0f, 0.6f, 0f));
        v.trapsCostText = Text("TrapsCost", t, new Vector3(0f, -1.6f, 0f));
        v.trapsDescText = Text("TrapsDesc", t, new Vector3(0f, -2f, 0f));
        v.announceText = Text("Announce", t, new Vector3(0f, -3.2f, 0f));
        Button("button-soldierup", t, new Vector3(1.5f, 3.5f, 0f));
        Button("button-soldierdown", t, new Vector3(-1.5f, 3.5f, 0f));
        Button("Button-Soldiers", t, new Vector3(0f, 2.4f, 0f));
        Button("Button-Powerup", t, new Vector3(0f, 1.6f, 0f));
        Button("Button-Trap", t, new Vector3(0f, -1f, 0f));
        Button("Button-BackToMap", t, new Vector3(0f, -4.3f, 0f));
        v.powerUpIcons = new SpriteRenderer[4];
        for (int i = 0; i < 4; i++)
            v.powerUpIcons[i] = Button("PowerUpHUD" + (i + 1), t, new Vector3(-1.8f + 1.2f * i, 0f, 0f)).AddComponent<SpriteRenderer>();
        v.powerUpSprites = new Sprite[GodController.maxPowerUpArrayLength];
        for (int i = 0; i < v.powerUpSprites.Length; i++) v.powerUpSprites[i] = new Sprite { name = "powerup" + i };
        return v;
    }

    // ---------------------------------------------------------------- CampaignLevelArmy

    /// <summary>The stat buttons of the three skill pages, in the order of LevelUpDirector.buttonsList.</summary>
    public static readonly string[] StatButtons = {
        "Button-Speed", "Button-HP", "Button-Critical", "Button-Weapon", "Button-Armor",
        "Button-Blues", "Button-Greens", "Button-Yellows", "Button-Reds", "Button-Siege",
        "Button-TowerHP", "Button-Champions", "Button-GoldFind", "Button-Leadership", "Button-Bonus" };

    /// <summary>
    /// The army screen: five pages moved on screen one at a time (0 the lanes with their plus,
    /// minus and balance buttons; 1-3 five stat buttons each, each with its level bar and cost
    /// text; 4 the artifacts, four slots with ScrollUp/ScrollDown), the arrows, the gold and level
    /// texts and Button-BackToMap.
    /// </summary>
    public static LevelUpDirector Army()
    {
        GameTest.MainCamera();
        LevelUpDirector d = new GameObject("LevelUpDirector").AddComponent<LevelUpDirector>();
        d.UIrootHolder = new GameObject("UIRoot");
        Transform ui = d.UIrootHolder.transform;
        d.coinAmtText = Shadowed("Gold", ui, new Vector3(1.5f, 4.6f, 0f));
        d.levelText = Shadowed("ArmyLevel", ui, new Vector3(-1f, 4.6f, 0f));
        d.armyName = Label("ArmyName", ui, new Vector3(-1f, 4.2f, 0f));
        d.skillNameText = Label("PageName", ui, new Vector3(0f, 3.8f, 0f));
        d.headerDescription = Label("PageHelp", ui, new Vector3(0f, 3.4f, 0f));
        d.levelHeaders = Bar("PageHeader", ui, 5);
        d.portrait = Child("Hero", ui).AddComponent<SpriteRenderer>();
        d.banner = Child("Banner", ui).AddComponent<SpriteRenderer>();
        d.pauseButton = Button("Settings-Button", ui, new Vector3(2.3f, 3.6f, 0f));
        Button("LeftArrow", ui, new Vector3(-2f, -4.5f, 0f));
        Button("RightArrow", ui, new Vector3(2f, -4.5f, 0f));
        Button("Button-BackToMap", ui, new Vector3(0f, -4.5f, 0f));
        d.nameIndex = new[] { "Army Columns", "Soldier Skills", "Buff Skills", "Hero Skills", "Artifacts" };
        d.colorIndex = new[] { Color.white, Color.green, Color.cyan, Color.yellow, Color.magenta };
        d.skills = new GameObject[5];
        for (int p = 0; p < 5; p++)
        {
            d.skills[p] = new GameObject("Page" + p);
            d.skills[p].transform.position = new Vector3(-10f, 0f, 0f);
        }
        Transform lanes = d.skills[0].transform;
        d.colManager = new SoldierColumnManager[3];
        string[] lane = { "left", "center", "right" };
        for (int i = 0; i < 3; i++)
        {
            float x = -1.8f + 1.8f * i;
            d.colManager[i] = Child("Column" + i, lanes).AddComponent<SoldierColumnManager>();
            d.colManager[i].countText = Text("Count", d.colManager[i].transform, new Vector3(x, 1f, 0f));
            Button("button-" + lane[i] + "-plus", lanes, new Vector3(x, 2f, 0f));
            Button("buttons-" + lane[i] + "-min", lanes, new Vector3(x, 0f, 0f));
        }
        Button("buttons-equals", lanes, new Vector3(0f, -1f, 0f), "Untagged");
        d.reservesText = Text("Reserves", lanes, new Vector3(0f, -2f, 0f));
        d.buttonsList = new LevelUpButtons[15];
        for (int i = 0; i < 15; i++)
        {
            Transform page = d.skills[1 + i / 5].transform;
            GameObject b = Button(StatButtons[i], page, new Vector3(0f, 2.5f - 1.2f * (i % 5), 0f));
            LevelUpButtons lb = b.AddComponent<LevelUpButtons>();
            lb.levelUpBar = Bar("Bar", b.transform, 11);
            lb.costText = Shadowed("Cost", b.transform);
            lb.altBar = Shadowed("BarNum", b.transform);
            d.buttonsList[i] = lb;
        }
        Transform arts = d.skills[4].transform;
        d.aunit = Child("Artifacts", arts).AddComponent<ArtifactUnit>();
        d.aunit.portraits = new SpriteRenderer[4];
        d.aunit.descriptions = new UILabel[4];
        for (int i = 0; i < 4; i++)
        {
            d.aunit.portraits[i] = Child("ArtifactPic" + i, d.aunit.transform, new Vector3(-1.5f, 2f - i, 0f)).AddComponent<SpriteRenderer>();
            d.aunit.descriptions[i] = Label("ArtifactText" + i, d.aunit.transform, new Vector3(0.5f, 2f - i, 0f));
        }
        Button("ScrollUp", arts, new Vector3(2f, 2.5f, 0f));
        Button("ScrollDown", arts, new Vector3(2f, -2f, 0f));
        d.artifactBackButtonObject = Child("ArtifactBack", arts);
        d.leftColumnDisplay = Displays("Left", lanes);
        d.centerColumnDisplay = Displays("Center", lanes);
        d.rightColumnDisplay = Displays("Right", lanes);
        d.tutorialWindow = Child("TutorialWindow", null).AddComponent<UISprite>();
        d.tutorialText = Label("TutorialText", d.tutorialWindow.transform);
        d.tutorialBackground = Child("TutorialBackground", d.tutorialWindow.transform).AddComponent<UISprite>();
        d.arrow = Child("TutorialArrow", d.tutorialWindow.transform);
        d.clickShield = new GameObject("ClickShield");
        d.tutorialSteps = new TutorialStepsCampaign[0];
        d.pauseMenu = EngineHost.Prefab("PauseMenu");
        return d;
    }

    static LevelUpBar Bar(string name, Transform parent, int sprites)
    {
        GameObject go = Child(name, parent);
        go.AddComponent<SpriteRenderer>();
        LevelUpBar bar = go.AddComponent<LevelUpBar>();
        bar.spriteList = new Sprite[sprites];
        for (int i = 0; i < sprites; i++) bar.spriteList[i] = new Sprite { name = name + i };
        return bar;
    }

    static GameObject[] Displays(string name, Transform parent)
    {
        GameObject[] g = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            g[i] = Child(name + "Army" + i, parent);
            g[i].SetActive(false);
        }
        return g;
    }

    // ---------------------------------------------------------------- CampaignVictory / CampaignGameOver

    /// <summary>
    /// The end screen (victory true for CampaignVictory, false for CampaignGameOver): header, gold
    /// and record labels with their panels, the Next/Back button and the Facebook share button (NGUI
    /// buttons: the test calls HandleBack and HandleFacebook), and the award pop-ups.
    /// </summary>
    public static CampaignVictoryDirector End(bool victory)
    {
        GameTest.MainCamera();
        CampaignVictoryDirector d = new GameObject("CampaignVictoryDirector").AddComponent<CampaignVictoryDirector>();
        d.victory = victory;
        Transform t = d.transform;
        d.headerLabel = Label("Header", t, new Vector3(0f, 4f, 0f));
        d.goldparent = Child("GoldPanel", t);
        d.goldLabel = Label("GoldText", d.goldparent.transform, new Vector3(0f, 2f, 0f));
        d.recordparent = Child("RecordPanel", t);
        d.recordLabel = Label("RecordText", d.recordparent.transform, new Vector3(0f, 0f, 0f));
        d.backButton = Child("BackButton", t, new Vector3(0f, -3f, 0f));
        d.buttonLabel = Label("ButtonText", d.backButton.transform);
        d.facebookShareButton = Child("ShareButton", t, new Vector3(0f, -4f, 0f));
        d.victoryParticles = Child("VictoryParticles", t);
        d.campRecords = new CampaignRecords();
        d.unlockAwardControl = ArcadeScenes.Awards();
        d.unlockAwardControl.transform.SetParent(t, false);
        return d;
    }

    // ---------------------------------------------------------------- parts

    internal static GameObject Child(string name, Transform parent, Vector3 at = default(Vector3))
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = at;
        return go;
    }

    internal static TextMeshPro Text(string name, Transform parent, Vector3 at = default(Vector3))
    {
        return Child(name, parent, at).AddComponent<TextMeshPro>();
    }

    internal static UILabel Label(string name, Transform parent, Vector3 at = default(Vector3))
    {
        return Child(name, parent, at).AddComponent<UILabel>();
    }

    /// <summary>A text drawn over its shadow: the TextMesh on a parent that holds one too.</summary>
    internal static TextMesh Shadowed(string name, Transform parent, Vector3 at = default(Vector3))
    {
        GameObject shadow = Child(name + "Shadow", parent, at);
        shadow.AddComponent<TextMesh>();
        return Child(name, shadow.transform).AddComponent<TextMesh>();
    }

    internal static GameObject Button(string name, Transform parent, Vector3 at, string tag = "Button_Restart")
    {
        GameObject go = Child(name, parent, at);
        go.tag = tag;
        go.AddComponent<BoxCollider>().size = new Vector3(0.9f, 0.4f, 0.2f);
        return go;
    }
}
