/*
 * Builds the scenes around a campaign battle from plain game objects, attaching the game's own
 * components and filling their fields so each director finds its buttons, texts and containers by
 * name or reference. PreBattle, PostBattle, Vault and Cinema each first create a main camera;
 * PreBattle builds its pause window through PauseMenu, and PostBattle builds one chest per index
 * of Chests and ChestAt, so the two arrays must stay the same length. MineRocks, Theater and
 * Character register prefabs under soldiers/mine/mineRockManager, data/cinema/NAME and
 * data/characters/NAME, so they have to run before a scene loads those paths. Page and Choice only
 * make the data Theater takes: a page joins its theater only when Theater reparents it.
 */
using TMPro;
using UnityEngine;
using static CampaignScenes;

/// <summary>
/// The scenes around a campaign battle, built as Unity would load them, with the game's own
/// scripts: CampaignPreBattle ("Button-StartBattle", "Button-CONTRACT" and its popup,
/// "Settings-Button" and its pause window, the army and reserves), the mine's rocks (Resources soldiers/mine/mineRockManager), CampaignPostBattle
/// (headers Victory/Defeat/Mining/Draw, the end button "button-BackToMain", the chests
/// chestSpriteUL/UR/C/LL/LR), CampaignArtifact (the vault: "Button-StartQuest", "Button-BackToMap")
/// and CampaignCinema (a TheaterMode registered at data/cinema/NAME,
/// characters at data/characters/NAME). The battle is BattleScene's, the adventure CampaignScenes'.
/// </summary>
public static class CampaignBattleScenes
{
    // ---- CampaignPreBattle ----

    public static PreBattleDirector PreBattle()
    {
        GameTest.MainCamera();
        // The director comes first because every button and container below hangs under its
        // uiroot, which the pre-battle screen hides as one object.
        PreBattleDirector d = new GameObject("PreBattleDirector").AddComponent<PreBattleDirector>();
        d.uiroot = new GameObject("UIRoot");
        // Both buttons are parented to uiroot, so they vanish with it while the contract popup or
        // pause window is open.
        GameTest.Button("Button-StartBattle", new Vector3(0f, -2f, 0f), "Button_Restart", d.uiroot.transform);
        GameTest.Button("Button-CONTRACT", new Vector3(0f, -3f, 0f), "Button_Restart", d.uiroot.transform);
        // This button gets no parent, so hiding uiroot leaves it in place.
        d.settings = GameTest.Button("Settings-Button", new Vector3(2f, 4.5f, 0f));
        OWArmyPreContainer army = new GameObject("ArmyContainer").AddComponent<OWArmyPreContainer>();
        // Reparented under uiroot so the army texts hide along with the rest of the screen.
        army.transform.SetParent(d.uiroot.transform);
        army.armyText = Shadowed("ArmyText", army.transform);
        army.armyLevel = Shadowed("ArmyLevel", army.transform);
        army.defeatedText = Shadowed("DefeatedText", army.transform);
        // Wire hands back the component it is given, which is what lets the director hold it in
        // one line.
        d.armyContainer = EngineHost.Wire(army);
        ReservesContainer reserves = new GameObject("Reserves").AddComponent<ReservesContainer>();
        reserves.transform.SetParent(d.uiroot.transform);
        reserves.armyName = Shadowed("ArmyName", reserves.transform);
        reserves.reservesText = Shadowed("ReservesText", reserves.transform);
        EngineHost.Wire(reserves);
        // The contract popup is built by UpgradeScenes and kept apart from uiroot, so showing it
        // and hiding uiroot are separate steps.
        d.contractPopup = UpgradeScenes.ContractPopup();
        d.pauseMenu = PauseMenu();
        return d;
    }

    /// <summary>The pause window (buttons 1BUTTONSresume and 4BUTTONSexit, tag PauseMenu) with its two volume sliders.</summary>
    static GameObject PauseMenu()
    {
        GameObject root = EngineHost.Prefab("PauseMenu");
        PauseMenu pm = root.AddComponent<PauseMenu>();
        pm.slide = root.AddComponent<GenericTextMeshHolder>();
        // Two sliders, each with six sprites indexed by volume level: index 0 is named "volume
        // 0/5" and index 5 is "volume 5/5".
        pm.slide.sliders = new SliderControl[2];
        for (int i = 0; i < 2; i++)
        {
            SliderControl slider = Child("Slider" + i, root.transform).AddComponent<SliderControl>();
            slider.displaySprite = slider.gameObject.AddComponent<SpriteRenderer>();
            slider.sliderValues = new Sprite[6];
            for (int v = 0; v < 6; v++) slider.sliderValues[v] = new Sprite { name = "volume " + v + "/5" };
            pm.slide.sliders[i] = slider;
        }
        // The texts sit at the same x and y as their buttons below, offset only in z.
        pm.resumeText = Text("ResumeText", root.transform, new Vector3(0f, 1f, -0.1f));
        pm.exitText = Text("ExitText", root.transform, new Vector3(0f, 0f, -0.1f));
        pm.timedChest = Child("TimedChest", root.transform, new Vector3(0f, 2f, 0f));
        GameTest.Button("1BUTTONSresume", new Vector3(0f, 1f, 0f), "PauseMenu", root.transform);
        GameTest.Button("4BUTTONSexit", new Vector3(0f, 0f, 0f), "PauseMenu", root.transform);
        return root;
    }

    // ---- the mine ----

    /// <summary>The mine's rocks: a crystal at each point, with this health and gem (-1 none, 1: 50 gold).</summary>
    public static void MineRocks(int hp, int gem, params Vector3[] at)
    {
        GameObject root = EngineHost.Prefab("mineRockManager");
        // One ten-sprite array is shared by every crystal's hpbar, so all rocks read the same
        // sprites.
        Sprite[] bar = new Sprite[10];
        for (int i = 0; i < bar.Length; i++) bar[i] = new Sprite { name = "rock" + i };
        for (int i = 0; i < at.Length; i++)
        {
            GameObject rock = Child("Crystal" + i, root.transform, at[i]);
            // Each crystal is tagged Neutral and gets a box collider, so a tap on its name can hit
            // it.
            rock.tag = "Neutral";
            rock.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.2f);
            rock.AddComponent<SpriteRenderer>();
            MineCrystal c = rock.AddComponent<MineCrystal>();
            c.hpbar = bar;
            c.hp = hp;
            c.hasGem = gem;
            c.rockbreak = Child("RockBreak", rock.transform).AddComponent<ParticleSystem>();
            c.deathsound = new AudioClip { name = "rockdeath" };
            c.hitsound = new AudioClip { name = "rockhit" };
        }
        // The asset is registered only after the loop, so it carries every crystal; with no
        // points, the manager holds no rocks.
        EngineHost.RegisterResource("soldiers/mine/mineRockManager", EngineHost.Asset(root));
    }

    // ---- CampaignPostBattle ----

    public static readonly string[] Chests = { "chestSpriteUL", "chestSpriteUR", "chestSpriteC", "chestSpriteLL", "chestSpriteLR" };
    /// <summary>
    /// The layout is two chests at the top, one in the middle and two at the bottom.
    /// </summary>
    static readonly Vector3[] ChestAt = { new Vector3(-1.5f, 2f, 0f), new Vector3(1.5f, 2f, 0f), new Vector3(0f, 0.5f, 0f), new Vector3(-1.5f, -1f, 0f), new Vector3(1.5f, -1f, 0f) };

    public static void PostBattle()
    {
        GameTest.MainCamera();
        PostBattleDirector d = new GameObject("PostBattleDirector").AddComponent<PostBattleDirector>();
        Transform t = d.transform;
        // The header order fixes victoryAnim's indices: 0 Victory, 1 Defeat, 2 Mining, 3 Draw.
        string[] headers = { "Victory", "Defeat", "Mining", "Draw" };
        d.victoryAnim = new GameObject[4];
        for (int i = 0; i < 4; i++) d.victoryAnim[i] = Child(headers[i], t, new Vector3(0f, 4f, 0f));
        d.vicText = new GameObject[6];
        // The six bonus rows are separate prefabs with no parent under the director.
        for (int i = 0; i < 6; i++) d.vicText[i] = EngineHost.Prefab("BonusRow" + i);
        d.rowText = new[] { Text("Row1", t, new Vector3(0f, 3f, 0f)), Text("Row2", t, new Vector3(0f, 2.5f, 0f)) };
        d.description = Shadowed("Description", t, new Vector3(0f, 3.5f, 0f));
        d.endButton = GameTest.Button("button-BackToMain", new Vector3(0f, -3.5f, 0f), "Button_Restart", t);
        d.settings = GameTest.Button("Settings-Button", new Vector3(2f, 4.5f, 0f), "Button_Restart", t);
        d.casualties = new GameObject("Casualties").AddComponent<GenericTextMeshHolder>();
        d.casualties.tmpros = new TextMeshPro[8];
        // Eight casualty texts hang under the holder's own object, not under the director.
        for (int i = 0; i < 8; i++) d.casualties.tmpros[i] = Text("Casualty" + i, d.casualties.transform);
        d.casualtyObject = Child("CasualtyIcons", t);
        d.awardChest = new AwardChests[5];
        // Each of the five chests takes index i of both arrays, so a shorter array throws here.
        for (int i = 0; i < 5; i++) d.awardChest[i] = Chest(Chests[i], ChestAt[i], t);
        d.unlockAwardControl = ArcadeScenes.Awards();
        // Wired last, once every field the director reads has been set.
        EngineHost.Wire(d);
    }

    static AwardChests Chest(string name, Vector3 at, Transform parent)
    {
        // The chest is made as a button so a tap on its name reaches it.
        GameObject go = GameTest.Button(name, at, "Button_Toggle", parent);
        go.AddComponent<SpriteRenderer>();
        AwardChests c = go.AddComponent<AwardChests>();
        c.anim = go.AddComponent<Animator>();
        c.awardText = Shadowed("Award", go.transform);
        c.confetti = Child("Confetti", go.transform);
        c.badfetti = Child("Badfetti", go.transform);
        c.startPoof = Child("Poof", go.transform);
        // Two sprites are named separately, one for a good chest and one for a bad chest.
        c.goodChest = new Sprite { name = "goodchest" };
        c.badChest = new Sprite { name = "badchest" };
        return EngineHost.Wire(c);
    }

    // ---- CampaignArtifact ----

    /// <summary>The vault: the step's outcome, the artifact's picture, name, description and step, and its two buttons.</summary>
    public static ArtifactDirector Vault()
    {
        GameTest.MainCamera();
        ArtifactDirector d = new GameObject("ArtifactDirector").AddComponent<ArtifactDirector>();
        Transform t = d.transform;
        d.artAcquireText = Label("AcquireText", t, new Vector3(0f, 4f, 0f));
        d.artName = Label("ArtifactName", t, new Vector3(0f, 3f, 0f));
        d.artPic = Child("ArtifactPicture", t, new Vector3(0f, 2f, 0f)).AddComponent<SpriteRenderer>();
        d.artDesc = Label("ArtifactDescription", t, new Vector3(0f, 1f, 0f));
        d.artProgress = Label("ArtifactProgress", t, new Vector3(0f, 0f, 0f));
        // Only the quest button is stored on the director; the back-to-map button is reached by
        // its name.
        d.huntButton = GameTest.Button("Button-StartQuest", new Vector3(0f, -2f, 0f), "Button_Restart", t);
        GameTest.Button("Button-BackToMap", new Vector3(0f, -3f, 0f), "Button_Restart", t);
        return d;
    }

    // ---- CampaignCinema ----

    /// <summary>
    /// The cinema screen: three layouts (0 full picture, 1 a character's dialog with name card,
    /// 2 up to three choices with portraits), each a container of NGUI widgets.
    /// </summary>
    public static CinemaDirector Cinema()
    {
        GameTest.MainCamera();
        CinemaDirector d = new GameObject("CinemaDirector").AddComponent<CinemaDirector>();
        d.canvas = Child("Canvas", d.transform).AddComponent<SpriteRenderer>();
        // There is one container per layout index, from 0 to 2.
        d.cc = new ChoiceContainer[3];
        for (int l = 0; l < 3; l++)
        {
            ChoiceContainer c = new ChoiceContainer();
            c.totalContainer = Child("Layout" + l, d.transform);
            c.skipButton = Child("Skip", c.totalContainer.transform);
            // characterName has a single label, while dialogText and portrait hold three each in
            // every layout.
            c.characterName = new[] { Child("Name", c.totalContainer.transform).AddComponent<UILabel>() };
            c.dialogText = new UILabel[3];
            c.portrait = new UISprite[3];
            for (int i = 0; i < 3; i++)
            {
                c.dialogText[i] = Child("Dialog" + i, c.totalContainer.transform).AddComponent<UILabel>();
                c.portrait[i] = Child("Portrait" + i, c.totalContainer.transform).AddComponent<UISprite>();
            }
            // The name card and dialog box are UIButtons, so their colours can be set per
            // character.
            c.characterBox = Child("NameCard", c.totalContainer.transform).AddComponent<UIButton>();
            c.dialogBox = Child("DialogBox", c.totalContainer.transform).AddComponent<UIButton>();
            d.cc[l] = c;
        }
        return EngineHost.Wire(d);
    }

    /// <summary>A cinema asset: a TheaterMode with the characters' templates and these pages (its Cinema children).</summary>
    public static TheaterMode Theater(string name, params Cinema[] pages)
    {
        GameObject root = EngineHost.Prefab(name);
        TheaterMode tm = root.AddComponent<TheaterMode>();
        tm.defaultDialogColor = Color.grey;
        tm.defaultCharacterColor = Color.white;
        tm.charTemplates = root.AddComponent<CharacterTemplateContainer>();
        // There is one template per CharNames value, and template i is named after (CharNames)i.
        tm.charTemplates.charTemplates = new CharacterTemplate[System.Enum.GetValues(typeof(CharNames)).Length];
        for (int i = 0; i < tm.charTemplates.charTemplates.Length; i++)
            tm.charTemplates.charTemplates[i] = new CharacterTemplate { portraitName = ((CharNames)i).ToString(), nameCardColor = new Color(0.1f * (i % 10), 0.5f, 0.5f, 1f), dialogBoxColor = new Color(0.5f, 0.1f * (i % 10), 0.5f, 1f) };
        // The pages keep their argument order, so a choice's gotoCinema is an index into this
        // array.
        tm.cinemas = pages;
        // Reparenting puts the pages inside the registered asset; a page never passed here stays
        // loose.
        foreach (Cinema p in pages) p.transform.SetParent(root.transform);
        EngineHost.RegisterResource("data/cinema/" + name, EngineHost.Asset(root));
        return tm;
    }

    /// <summary>A page (a Cinema, not yet under its theater) with these choices.</summary>
    public static Cinema Page(int layout, CharNames who, string picName, params Choices[] choices)
    {
        // Every page object is named "Page"; pages are told apart only by their position in
        // cinemas.
        Cinema c = EngineHost.Prefab("Page").AddComponent<Cinema>();
        c.layout = layout;
        c.charportrait = who;
        // portraitName is left empty; the portrait comes from charportrait.
        c.portraitName = string.Empty;
        c.cinemaPicName = picName;
        c.choices = choices;
        return c;
    }

    public static Choices Choice(string caption, int gotoPage, string gotoScene = "", int flag = -1, int amount = 0, int increment = 0)
    {
        // The portrait sprite is built from the caption, so "To arms" becomes "face-To arms". By
        // default there is no scene, flag -1, and an amount and increment of 0.
        return new Choices { captionText = caption, gotoCinema = gotoPage, gotoScene = gotoScene, setglobalflag = flag, setglobalflagAmt = amount, setglobalflagincrement = increment, characterSprite = "face-" + caption };
    }

    /// <summary>A character's art, loaded from data/characters/NAME.</summary>
    public static void Character(string name)
    {
        GameObject art = EngineHost.Prefab(name);
        art.AddComponent<SpriteRenderer>();
        // The art object is registered directly, without passing through EngineHost.Asset as the
        // other registrations do.
        EngineHost.RegisterResource("data/characters/" + name, art);
    }
}
