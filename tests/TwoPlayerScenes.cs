using TMPro;
using UnityEngine;

/// <summary>
/// The two-player screens' objects, built as Unity would load them, with the game's own scripts:
/// 2PBreak (TwoPlayerDirector with each side's ArmySelector, SkinSelect2P, SkillSelector2P,
/// QuickSelect2P and TwoPlayerGUI, and the scene's MusicControl) and 2PGameOver
/// (TwoPlayerGameOverDirector). Player 1 ("Friendly") has the lower half of the screen, player 2
/// ("Enemy") the upper half; each side's objects hang under "Player1" / "Player2". The pickers of a
/// side lie over one another, the quick choice in front, then the army, the skin and the skills,
/// so that a tap reaches the front one still open, as in the game.
/// </summary>
public static class TwoPlayerScenes
{
    /// <summary>Skills of the pickers (number, level); -1 is the empty choice every picker starts on.</summary>
    public static readonly int[,] Skills = { { -1, 1 }, { 16, 1 }, { 17, 1 }, { 18, 1 }, { 20, 2 }, { 21, 2 }, { 24, 3 }, { 25, 3 } };

    /// <summary>
    /// The armies of each side: the index the selector saves, and the skin numbers of their skins
    /// (the first skin free, the second one needing unlock slot 2). Goblins need unlock slot 1.
    /// </summary>
    public static readonly int[][] FriendlySkins = { new[] { 1, 21 }, new[] { 5, 25 }, new[] { 9, 29 }, new[] { 13, 33 } };
    public static readonly int[][] EnemySkins = { new[] { 3, 23 }, new[] { 7, 27 }, new[] { 11, 31 }, new[] { 15, 35 } };
    static readonly string[] ArmyNames = { "Human", "Goblin", "Slime", "Dwarf" };
    static readonly int[] ArmyLocks = { 0, 1, 0, 0 };
    static readonly int[][] DefaultSkills = { new[] { 16, 20, 24, -1 }, new[] { 17, 21, 25, -1 }, new[] { 18, 20, 24, -1 }, new[] { 16, 21, 25, -1 } };

    // ---- 2PBreak ----

    public static void Break()
    {
        GameTest.MainCamera();
        TwoPlayerDirector d = new GameObject("TwoPlayerDirector").AddComponent<TwoPlayerDirector>();
        d.powerUpSprites = new Sprite[GodController.maxPowerUpArrayLength - 1];
        for (int i = 0; i < d.powerUpSprites.Length; i++) d.powerUpSprites[i] = new Sprite { name = "powerup" + (i + 1) };
        d.armies = new Sprite[4];
        for (int i = 0; i < 4; i++) d.armies[i] = new Sprite { name = ArmyNames[i] + " banner" };
        d.settingsButtonRef = Button("Settings-Button", "Button_Restart", new Vector3(0f, 0f, -1f), null);

        SkillIndexer index = new GameObject("SkillIndexer").AddComponent<SkillIndexer>();
        index.allSkills = new Skill[Skills.GetLength(0)];
        for (int i = 0; i < index.allSkills.Length; i++)
        {
            Skill k = Child("Skill" + Skills[i, 0], index.transform).AddComponent<Skill>();
            k.skillNum = Skills[i, 0];
            k.category = Skills[i, 1];
            k.skillname = Skills[i, 0] < 0 ? "None" : "Skill " + Skills[i, 0];
            k.description = k.skillname + " description";
            index.allSkills[i] = k;
        }

        d.playerGUI = new TwoPlayerGUI[2];
        d.aselect = new ArmySelector[2];
        d.selectmenus = new GameObject[2];
        d.skinselector = new SkinSelect2P[2];
        d.skillselector = new SkillSelector2P[2];
        d.quickselectors = new GameObject[2];
        for (int p = 0; p < 2; p++) Side(d, p, index);

        d.theMusic = new GameObject("Music").AddComponent<MusicControl>();
        d.theMusic.musicName = MusicControl.MusicName.prebattle;
        d.theMusic.loop = true;
        EngineHost.Wire(d);
    }

    /// <summary>One side: its panel (texts, Buy and Ready, four power-up slots, army banner) and its pickers.</summary>
    static void Side(TwoPlayerDirector d, int p, SkillIndexer index)
    {
        string faction = p == 0 ? "Friendly" : "Enemy";
        float s = p == 0 ? -1f : 1f;    // player 1 below, player 2 above
        Transform root = new GameObject("Player" + (p + 1)).transform;

        TwoPlayerGUI gui = new TwoPlayerGUI();
        gui.faction = faction;
        gui.tpc = d;
        gui.headline = Text("Headline", new Vector3(0f, s * 0.4f, 0f), root);
        gui.headline2 = Text("Headline2", new Vector3(0f, s * 0.8f, 0f), root);
        gui.description = Text("Description", new Vector3(0f, s * 3.2f, 0f), root);
        gui.coinCountText = Text("Gold", new Vector3(0f, s * 4.8f, 0f), root);
        gui.armyBG = new GameObject("ArmyBackground").AddComponent<SpriteRenderer>();
        gui.armyBG.transform.SetParent(root);
        gui.coinButton = Button(p == 0 ? "ButtonBuyFriendly" : "ButtonBuyEnemy", "Button_Restart", new Vector3(-1.4f, s * 4.3f, 0f), root);
        gui.coinButton.AddComponent<SpriteRenderer>();
        gui.coinButtonText = Text("BuyText", Vector3.zero, gui.coinButton.transform);
        gui.readyButton = Button(p == 0 ? "ButtonReadyFriendly" : "ButtonReadyEnemy", "Button_Restart", new Vector3(1.4f, s * 4.3f, 0f), root);
        gui.readyButton.AddComponent<SpriteRenderer>();
        gui.readyButtonText = Text("ReadyText", Vector3.zero, gui.readyButton.transform);
        gui.powerUPs = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            gui.powerUPs[i] = Button((p == 0 ? "PowerUpHUD" : "ePowerUpHUD") + (i + 1), "PowerUP", new Vector3(-1.8f + 1.2f * i, s * 3.7f, 0f), root);
            gui.powerUPs[i].AddComponent<SpriteRenderer>();
        }
        d.playerGUI[p] = gui;

        int[][] skins = p == 0 ? FriendlySkins : EnemySkins;
        Vector3 row1 = new Vector3(0f, s * 1.4f, 0f), row2 = new Vector3(0f, s * 2.4f, 0f);

        // The skin and skill pickers sit on this side's menu, which QuickKillMenus removes.
        GameObject menus = Child("SelectMenus", root);
        d.selectmenus[p] = menus;

        SkillSelector2P skills = Panel<SkillSelector2P>("SkillSelector", -1f, menus.transform);
        skills.faction = faction;
        skills.tpd = d;
        skills.skillIndex = index;
        skills.headerText = Text("Header", row1 + new Vector3(0f, s * -0.5f, 0f), skills.transform);
        skills.description = Text("SkillDescription", row2 + new Vector3(0f, s * 0.5f, 0f), skills.transform);
        skills.pageCountText = Text("Page", row2 + new Vector3(0f, s * 0.3f, 0f), skills.transform);
        skills.buttonText = Text("SelectText", row2, skills.transform);
        SkillPortrait[] shown = new SkillPortrait[skills.pageLength];
        for (int i = 0; i < shown.Length; i++) shown[i] = ArcadeScenes.Portrait(Button("skill" + (i + 1), "Button_Three", row1 + new Vector3(-1.8f + 1.2f * i, 0f, 0f), skills.transform));
        // Every skill has its entry; the entries of one page place share the portrait shown there.
        skills.skillPortraits = new SkillChoice[index.allSkills.Length];
        for (int i = 0; i < skills.skillPortraits.Length; i++) skills.skillPortraits[i] = new SkillChoice { skillport = shown[i % shown.Length] };
        skills.skillPicked = Picked(skills.transform, row2, "Button_Three");
        Button("leftarrow", "Button_Three", row2 + new Vector3(-2.3f, s * 0.5f, 0f), skills.transform);
        Button("rightarrow", "Button_Three", row2 + new Vector3(2.3f, s * 0.5f, 0f), skills.transform);
        Button("Button-SelectSkill", "Button_Three", row2 + new Vector3(0f, s * 0.5f, 0f), skills.transform);
        skills.gameObject.SetActive(false);
        d.skillselector[p] = skills;

        SkinSelect2P skin = Panel<SkinSelect2P>("SkinSelect", -2f, menus.transform);
        skin.faction = faction;
        skin.director = d;
        skin.choices = Armies(skins, skin.transform);
        skin.descriptionText = Text("SkinName", row1 + new Vector3(0f, s * -0.5f, 0f), skin.transform);
        skin.pageText = Text("SkinPage", row2 + new Vector3(0f, s * 0.5f, 0f), skin.transform);
        skin.lockedObject = Child("Locked", skin.transform);
        Button("leftarrowskin", "Button_Two", row1 + new Vector3(-1.8f, 0f, 0f), skin.transform);
        Button("rightarrowskin", "Button_Two", row1 + new Vector3(1.8f, 0f, 0f), skin.transform);
        Button("Button-Back", "Button_Two", row2 + new Vector3(-1.2f, 0f, 0f), skin.transform);
        Button("Button-SelectSkin", "Button_Two", row2 + new Vector3(1.2f, 0f, 0f), skin.transform);
        d.skinselector[p] = skin;

        ArmySelector army = Panel<ArmySelector>("ArmySelector", -3f, root);
        army.faction = faction;
        army.director = d;
        army.choices = skin.choices;
        army.description = Text("ArmyDescription", row1 + new Vector3(0f, s * -0.5f, 0f), army.transform);
        army.chosenColor = Color.yellow;
        army.inactiveColor = Color.grey;
        army.armyButtons = new SpriteRenderer[4];
        army.lockedObjects = new GameObject[4];
        string[] names = { "HumanButton", "GoblinButton", "SlimeButton", "DwarfButton" };
        for (int i = 0; i < 4; i++)
        {
            GameObject b = Button(names[i], "Button_Toggle", row1 + new Vector3(-1.8f + 1.2f * i, 0f, 0f), army.transform);
            army.armyButtons[i] = b.AddComponent<SpriteRenderer>();
            army.lockedObjects[i] = Child("Locked", b.transform);
        }
        Button("Button-SelectArmy", "Button_Toggle", row2, army.transform);
        d.aselect[p] = army;
        skin.armyHolder = army.gameObject;

        QuickSelect2P quick = Panel<QuickSelect2P>("QuickSelect", -4f, root);
        quick.faction = faction;
        quick.director = d;
        quick.skillIndex = index;
        quick.choices = Armies(skins, quick.transform);
        quick.description = Text("QuickDescription", row1 + new Vector3(0f, s * -0.5f, 0f), quick.transform);
        quick.skillPicked = Picked(quick.transform, row1, "QuickSelect");
        Button("Button-SelectCustomize", "QuickSelect", row2 + new Vector3(-1.2f, 0f, 0f), quick.transform);
        Button("Button-SelectGo", "QuickSelect", row2 + new Vector3(1.2f, 0f, 0f), quick.transform);
        quick.gameObject.SetActive(false);
        d.quickselectors[p] = quick.gameObject;
    }

    static ArcadeChoice[] Armies(int[][] skins, Transform parent)
    {
        ArcadeChoice[] choices = new ArcadeChoice[4];
        for (int a = 0; a < 4; a++)
        {
            ArcadeChoice c = Child(ArmyNames[a], parent).AddComponent<ArcadeChoice>();
            c.armyName = ArmyNames[a];
            c.description = ArmyNames[a] + " army";
            c.lockNumber = ArmyLocks[a];
            c.defaultSkills = (int[])DefaultSkills[a].Clone();
            c.skinchoices = new SkinChoice[skins[a].Length];
            for (int k = 0; k < skins[a].Length; k++)
            {
                GameObject look = Child(ArmyNames[a] + " skin " + (k + 1), c.transform);
                look.SetActive(false);
                c.skinchoices[k] = new SkinChoice { skinName = ArmyNames[a] + " skin " + (k + 1), skinNum = skins[a][k], unlockNum = k == 0 ? 0 : 2, skinObj = look };
            }
            choices[a] = EngineHost.Wire(c);
        }
        return choices;
    }

    /// <summary>The three chosen-skill slots of a picker, which are also its skillSelect buttons.</summary>
    static SkillChoice[] Picked(Transform parent, Vector3 row, string tag)
    {
        SkillChoice[] picked = new SkillChoice[3];
        for (int i = 0; i < 3; i++)
            picked[i] = new SkillChoice { skillport = ArcadeScenes.Portrait(Button("skillSelect" + (i + 1), tag, row + new Vector3(-1.2f + 1.2f * i, 0f, 0f), parent)) };
        return picked;
    }

    static T Panel<T>(string name, float z, Transform parent) where T : Component
    {
        GameObject g = Child(name, parent);
        g.transform.localPosition = new Vector3(0f, 0f, z);
        return g.AddComponent<T>();
    }

    // ---- 2Player ----

    /// <summary>
    /// The duel: the shared battle scene, which for GameType.TwoPlayer already holds both dice
    /// sets, both power-up bars and skill columns and the two round clocks; the duel needs nothing
    /// more.
    /// </summary>
    public static void Duel() { BattleScene.Build(); }

    // ---- 2PGameOver ----

    /// <summary>Three lines for each player, the sparks over the winner's half and the main menu button, hidden at first.</summary>
    public static void GameOver()
    {
        GameTest.MainCamera();
        TwoPlayerGameOverDirector d = new GameObject("TwoPlayerGameOverDirector").AddComponent<TwoPlayerGameOverDirector>();
        Transform bottom = new GameObject("Player1").transform, top = new GameObject("Player2").transform;
        d.headline = new TextMeshPro[3];
        d.eheadline = new TextMeshPro[3];
        for (int i = 0; i < 3; i++)
        {
            d.headline[i] = Text("Headline" + i, new Vector3(0f, -1f - i, 0f), bottom);
            d.eheadline[i] = Text("Headline" + i, new Vector3(0f, 1f + i, 0f), top);
        }
        d.sparksBot = Child("Sparks", bottom);
        d.sparksTop = Child("Sparks", top);
        d.sparksBot.SetActive(false);
        d.sparksTop.SetActive(false);
        d.menuButton = Button("ButtonMainMenu", "Button_Restart", new Vector3(0f, 0f, -1f), null);
        d.menuButton.SetActive(false);
        EngineHost.Wire(d);
    }

    // ---- parts ----

    static GameObject Child(string name, Transform parent)
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent);
        g.transform.localPosition = Vector3.zero;
        return g;
    }

    static TextMeshPro Text(string name, Vector3 at, Transform parent)
    {
        GameObject g = Child(name, parent);
        g.transform.localPosition = at;
        return g.AddComponent<TextMeshPro>();
    }

    static GameObject Button(string name, string tag, Vector3 at, Transform parent) { return GameTest.Button(name, at, tag, parent); }

    /// <summary>Taps the active button of that name on one player's half (1 or 2), where the player's finger would.</summary>
    public static void Tap(int player, string name)
    {
        GameObject root = GameObject.Find("Player" + player);
        if (root != null)
            foreach (Collider c in root.GetComponentsInChildren<Collider>())
                if (c.name == name && c.enabled)
                {
                    EngineHost.Tap(UnityEngine.Camera.main.WorldToScreenPoint(c.bounds.center));
                    return;
                }
        throw new System.InvalidOperationException("no active button " + name + " for player " + player);
    }
}
