using UnityEngine;

/// <summary>
/// The scenes of the tutorial lessons. MyUpgrades (lesson 7, "Tower Upgrades") is the upgrade
/// screen with its TutorialUISystem walkthrough: the holder is on from the start, its window and
/// click shield are hidden until the walkthrough opens, and closing only hides them.
/// </summary>
public static class TutorialScenes
{
    /// <summary>The walkthrough pages: a greeting, then one page on each screen it flips to.</summary>
    public static readonly string[][] UpgradePages =
    {
        new[] { "Tower Upgrades make every game stronger.", "" },
        new[] { "The Goblin Tower: free traps, chests and gold.", "Goblin" },
        new[] { "The Arcane Tower: better conversion rates.", "MageTower" },
        new[] { "The Campaign Tower: troops, artifacts and power-ups.", "CampaignTower" },
        new[] { "Trade resources for gold here.", "Currency" },
        new[] { "Back to the towers. Good luck!", "BackUpgrade" },
    };

    public static UpgradeDirector MyUpgrades()
    {
        GameTest.MainCamera();
        UpgradeDirector ud = new GameObject("UpgradeDirector").AddComponent<UpgradeDirector>();
        ud.screens = new GameObject[7];
        for (int i = 0; i < ud.screens.Length; i++) ud.screens[i] = new GameObject("Screen" + i);
        ud.towers = new[] { Tower("GoblinTower", 1, ud.screens[1]), Tower("ArcaneTower", 3, ud.screens[2]), Tower("CampaignTower", 2, ud.screens[3]) };

        ud.spendtokens = ud.screens[4].AddComponent<SpendTokens>();
        ud.rcs = ud.screens[5].AddComponent<ResourceConversionSystem>();
        ud.rcs.parentdirector = ud;
        ud.rcs.displays = new ResourcePurchaseDisplay[0];
        ud.rcs.buttons = new[] { ud.screens[5].AddComponent<UIButton>(), ud.screens[5].AddComponent<UIButton>() };
        ud.rcs.colors = new[] { Color.green, Color.white };
        EngineHost.Wire(ud.rcs);
        foreach (GameObject screen in ud.screens) screen.SetActive(false);

        ud.myResourceView = new GameObject("Resources").AddComponent<ResourceView>();
        ud.myResourceView.resourceText = new UILabel[5];
        for (int i = 0; i < 5; i++) ud.myResourceView.resourceText[i] = Label("Resource" + i, ud.myResourceView.transform);
        ud.skillIndex = new GameObject("SkillIndexer").AddComponent<SkillIndexer>();
        ud.skillIndex.allSkills = new Skill[0];
        ud.skillPortraits = new SkillChoice[0];
        ud.skillDescription = new GameObject("SkillDialog").AddComponent<ViewSkillDialog>();
        ud.skillDescription.gameObject.SetActive(false);
        ud.headerLabel = Label("Header", null);
        ud.descLabel = Label("Description", null);
        ud.tokenLabel = Label("Tokens", null);
        ud.unlockSkinContainer = new GameObject[13];
        for (int i = 0; i < 13; i++) ud.unlockSkinContainer[i] = new GameObject("Unlock" + i);
        ud.tutorialHolder = Walkthrough();
        EngineHost.Wire(ud);
        return ud;
    }

    static TowerTree Tower(string name, int num, GameObject screen)
    {
        TowerTree t = new GameObject(name).AddComponent<TowerTree>();
        t.transform.SetParent(screen.transform);
        t.towerText = name;
        t.towerNum = num;
        t.nodes = new UnlockNode[0];
        t.towerLabel = Label(name + "Label", t.transform);
        return t;
    }

    static GameObject Walkthrough()
    {
        GameObject holder = new GameObject("TutorialHolder");
        TutorialUISystem ui = holder.AddComponent<TutorialUISystem>();
        ui.onlyDisable = true;
        ui.tutorialWindow = new GameObject("TutorialWindow").AddComponent<UISprite>();
        ui.tutorialWindow.transform.SetParent(holder.transform);
        ui.tutorialBackground = ui.tutorialWindow;
        ui.tutorialText = Label("TutorialText", ui.tutorialWindow.transform);
        ui.nextButtonText = Label("NextText", ui.tutorialWindow.transform);
        ui.arrow = new GameObject("Arrow");
        ui.arrow.transform.SetParent(ui.tutorialWindow.transform);
        ui.clickShield = new GameObject("ClickShield");
        ui.clickShield.transform.SetParent(holder.transform);
        ui.tutorialSteps = new TutorialStepsCampaign[UpgradePages.Length];
        for (int i = 0; i < UpgradePages.Length; i++)
            ui.tutorialSteps[i] = new TutorialStepsCampaign { tutorialText = UpgradePages[i][0], flipChannel = UpgradePages[i][1], useArrow = i > 0, windowPos = new Vector3(0f, -2f, -1f) };
        ui.tutorialWindow.gameObject.SetActive(false);
        ui.clickShield.SetActive(false);
        return holder;
    }

    static UILabel Label(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<UILabel>();
    }
}

/// <summary>
/// The Tutorial scene: the battle scene of BattleScene in tutorial mode, plus what the lessons use
/// that it lacks: the popup's tutorial chest (a free chest marked tutChest, hidden until a lesson
/// shows it; on the GameController's popup and on the Resources popup it switches to after the
/// first step), dice that hold a pick long enough for lesson 1's demo, and the rune prefabs.
/// </summary>
public static class TutorialBattle
{
    public static void Build()
    {
        BattleScene.Build();
        GameController gc = Object.FindObjectOfType<GameController>();
        TutorialPopup tp = gc.tutorialPopup.GetComponent<TutorialPopup>();
        Object.DestroyImmediate(tp.tutChest);
        TimedChest chest = UnlockScenes.FreeChest("TutorialChest", new Vector3(0f, -2.5f, -0.2f), tp.transform);
        chest.tutChest = true;
        chest.gameObject.SetActive(false);
        tp.tutChest = chest.gameObject;
        EngineHost.Asset(gc.tutorialPopup);
        // Lesson 1's demo swipes each die's spell 11 to 12 s after picking it; a tutorial die
        // holds a pick 7 s longer than its lifetime, so these dice keep theirs 7 + 7 s.
        foreach (DiceController die in Object.FindObjectsOfType<DiceController>()) die.selectionLifetime = 7f;
        Runes(Object.FindObjectOfType<PowerUpSpawner>());
        EngineHost.RegisterResource("buttons/Tutorial/TutorialPopup", gc.tutorialPopup);
    }

    /// <summary>
    /// An arcade battle whose level banner (GameController.LevelText, a LevelAnnouncer) has its
    /// "SkipTutorial" button, for the match and swipe hints of level 1.
    /// </summary>
    public static void ArcadeWithHints()
    {
        BattleScene.Build();
        GameObject banner = Object.FindObjectOfType<GameController>().LevelText;
        UnlockScenes.Button("SkipTutorial", new Vector3(0f, -3f, -1f), banner.transform);
        EngineHost.Asset(banner);
    }

    /// <summary>
    /// The runes lesson 11 spawns (PowerUpSpawner.runes by type: 0 amplify, 1 poison, 2 null,
    /// 3 beacon, 4 portal): the spawner's trap with a Rune on it, tag Rune, for spells to cross.
    /// </summary>
    static void Runes(PowerUpSpawner spawner)
    {
        spawner.runes = new GameObject[5];
        for (int type = 0; type < spawner.runes.Length; type++)
        {
            GameObject obj = (GameObject)Object.Instantiate(spawner.trapObject);
            obj.name = "Rune" + type;
            obj.tag = "Rune";
            Rune rune = obj.AddComponent<Rune>();
            rune.runeType = type;
            rune.parentTrap = obj.GetComponent<Trap>();
            rune.parentTrap.theRune = rune;
            if (type >= 3)
            {
                GameObject beacon = new GameObject("Beacon");
                beacon.transform.SetParent(obj.transform);
                rune.beaconAnimator = beacon.AddComponent<Animator>();
                rune.beaconCountText = beacon.AddComponent<TextMesh>();
                beacon.SetActive(false);
            }
            spawner.runes[type] = EngineHost.Asset(obj);
        }
    }

    /// <summary>The skills lesson 10 puts in the 3-skill column (1, 3 and 99): column skills on the player's troops.</summary>
    public static void Skills()
    {
        BattleScene.RegisterSkill(1, "Attack Up", true, 1, 10);
        BattleScene.RegisterSkill(3, "Armor Up", true, 1, 10);
        BattleScene.RegisterSkill(99, "Rally", true, 1, 10);
    }
}
