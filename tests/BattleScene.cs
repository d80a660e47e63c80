/*
 * Builds a battle scene for tests out of plain GameObjects, wired the way the game's components
 * expect, and registers the Resources prefabs that those components load by path. Assets must run
 * before Launch so the pickups exist when the mode starts. Build then calls Assets again and
 * creates the camera, the GameController and each object whose reference the controller holds,
 * giving each part the controller, dice or power-up bar objects it works with. Placement comes
 * from the shared constants, so towers, casters, turrets, column modifiers and casualty texts line
 * up by lane index. Most prefab helpers end by passing their root to EngineHost.Asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The objects of a battle scene (ArcadeGo, CampaignCombat, 2Player, Tutorial), built as Unity would
/// load them: the GameController with its inspector references, the tower maker, the dice, the
/// power-up bars, the skill columns, the power-up spawner, the castles and the camera; and the
/// Resources prefabs the battle loads (towers, soldiers, backgrounds, power-up pickups, the tutorial
/// popup), made with the game's own components. Everything not named here is a blank object.
///
/// Use:
///   BattleScene.Assets();                       // before Launch(): InitStartup loads the pickups
///   Launch();
///   GodController.InitArcadeMode();             // the mode, as the screen before the battle sets it
///   OnScene("ArcadeGo", BattleScene.Build);
///   Load("ArcadeGo");
///
/// Build reads GodController.gameType: TwoPlayer adds the enemy dice (faction Enemy, dice named
/// EDie1-3 along the top), the enemy power-up bar (EPowerUp1-4) and the enemy skill column
/// (ESkill1-4, arrows arrow-leftE/centerE/rightE) and the two round clocks; every mode gets the
/// tutorial popup prefab (GameController.tutorialPopup, also Resources
/// "buttons/Tutorial/TutorialPopup"). RegisterSkill registers the skills a test puts in the
/// column (data/skills/skillN). The power-up notices are prefabs "Notice0".."Notice13" (a notice
/// shown is an object "NoticeN(Clone)"); the spawner has a rune prefab for each rune type.
/// Arcade hazards (Resources "arcade/ArcadeActivatorN") are left blank.
///
/// Layout (world units; the camera looks along +z from z = -10, orthographic size 6, centred on
/// y = 4.3955): lanes at x = -2, 0, 2; home towers at y = 1.5 and enemy towers at y = 8; the home
/// castle across the bottom (y = -1.3) and the enemy castle across the top (y = 10); the three
/// dice at y = -0.4 (x = -1.5, 0, 1.5); the 14 pickup and trap spots between the lanes; the
/// power-up slots along the top right (PowerUp1-4); the skill buttons down the left (Skill1-4)
/// and the lane arrows (arrow-left/center/right) across the middle; "Settings-Button" top left.
/// Units stand at z about -0.3..0; taps go to the nearest collider.
///
/// Colliders to tap by name: "Die1".."Die3" (the face of each die turned to the camera),
/// "PowerUp1".."PowerUp4", "Skill1".."Skill4", "arrow-left", "arrow-center", "arrow-right",
/// "Settings-Button", and in the pause menu "1BUTTONSresume", "4BUTTONSexit", "VolumeLeft",
/// "VolumeRight", "MusicLeft", "MusicRight"; in the tutorial popup "TutorialButton".
/// </summary>
public static class BattleScene
{
    /// <summary>
    /// Lane centres, indexed 0 left, 1 centre and 2 right. Towers, casters, turrets, boulders,
    /// column modifiers and casualty texts all take their x from here by lane index. A 0..5 index
    /// maps to a lane by i % 3.
    /// </summary>
    public static readonly float[] LaneX = { -2f, 0f, 2f };
    /// <summary>
    /// The two tower rows: TowerMaker slots 0-2 use HomeTowerY and slots 3-5 use EnemyTowerY.
    /// </summary>
    public const float HomeTowerY = 1.5f;
    public const float EnemyTowerY = 8f;
    /// <summary>
    /// The home dice row, used as a local y under the dice master; the enemy dice use 9.2 instead.
    /// </summary>
    public const float DiceY = -0.4f;
    /// <summary>
    /// The camera sits at z = -10 and looks toward +z, so a more negative z is closer to it. Its y
    /// lies between the castle rows at -1.3 and 10.
    /// </summary>
    public static readonly Vector3 CameraPosition = new Vector3(0f, 4.395501f, -10f);

    /// <summary>The dice face decals, in the order of GameController.decalsList (the dice pools index it).</summary>
    public static readonly string[] DecalNames = {
        "dice-attackDOWN", "dice-ATTACKup", "dice-critDOWN", "dice-ARMORup", "dice-fireball",
        "dice-CRITup", "dice-armorDOWN", "dice-reaper", "dice-speedDOWN", "dice-SPEEDup",
        "dice-healthDOWN", "dice-HEALTHup", "dice-nullify", "dice-mine", "dice-bomb" };

    /// <summary>The 14 spots where PowerUpSpawner puts pickups, traps and runes: between and beside the lanes.</summary>
    public static readonly Vector3[] SpawnSpots = MakeSpots();

    /// <summary>
    /// Builds the spots row by row. Three rows at y = 3, 4.5 and 6, with four x values each, give
    /// indices 0-11: index 0 is (-3, 3), index 3 is (3, 3) and index 4 is (-3, 4.5). Two spots at y
    /// = 7 follow as indices 12 and 13. All spots share z = -0.2.
    /// </summary>
    static Vector3[] MakeSpots()
    {
        List<Vector3> spots = new List<Vector3>();
        float[] xs = { -3f, -1f, 1f, 3f };
        float[] ys = { 3f, 4.5f, 6f };
        foreach (float y in ys)
            foreach (float x in xs)
                spots.Add(new Vector3(x, y, -0.2f));
        spots.Add(new Vector3(-1f, 7f, -0.2f));
        spots.Add(new Vector3(1f, 7f, -0.2f));
        return spots.ToArray();
    }

    /// <summary>
    /// Each tower set name becomes three Resources paths in Assets, so 16 names × 3 parts give 48
    /// registrations. Any name containing Enemy takes the enemy prefabs.
    /// </summary>
    static readonly string[] TowerNames = {
        "Humans1", "Humans1-2P", "HumansEnemy1", "HumansEnemy1-2P", "Goblins1", "Goblins1-2P",
        "GoblinsEnemy1", "GoblinsEnemy1-2P", "Slimes1", "Slimes1-2P", "SlimesEnemy1", "SlimesEnemy1-2P",
        "Dwarf1", "Dwarf1-2P", "DwarfEnemy1", "DwarfEnemy1-2P" };

    // ---------------------------------------------------------------- Resources

    /// <summary>
    /// Registers the Resources assets a battle loads: the power-up pickups (gamecontroller/powerupN,
    /// loaded by GodController.InitStartup, so call this before Launch), the backgrounds, the tower
    /// parts (tower/go/...), the units (soldiers/2Player/...) and the tutorial popup. Build calls
    /// it again for what the battle itself loads.
    /// </summary>
    public static void Assets()
    {
        // Every prefab below is created inside this one building scope, and the RegisterResource
        // calls run inside it too.
        using (EngineHost.Building())
        {
            // One pickup prefab serves all twelve paths, powerup0 to powerup11, so every pickup
            // loaded this way has the same components.
            GameObject pickup = PickupPrefab();
            for (int i = 0; i < 12; i++) EngineHost.RegisterResource("gamecontroller/powerup" + i, pickup);

            // The seven arcade backgrounds and Mine1 share one prefab.
            GameObject bg = BackgroundPrefab();
            for (int i = 0; i < 7; i++) EngineHost.RegisterResource("backgrounds/Arcade" + i, bg);
            EngineHost.RegisterResource("backgrounds/Mine1", bg);

            // Index 0 holds the plain soldier and index 1 the champion, so the loop below picks a
            // prefab by using a bool as the index.
            GameObject[] friendly = { SoldierPrefab("FriendlySoldier", false, false), SoldierPrefab("FriendlyChamp", false, true) };
            GameObject[] enemy = { SoldierPrefab("EnemySoldier", true, false), SoldierPrefab("EnemyChamp", true, true) };
            foreach (string unit in UnitNames())
            {
                // Names are sorted by substring. Enemy anywhere picks the enemy pair, and Champ or
                // Boss picks the champion. For example, EnemyDemonMiniBoss maps to the EnemyChamp
                // prefab and 2PFriendlyHumanSoldierSkin2 maps to FriendlySoldier.
                bool isEnemy = unit.Contains("Enemy");
                bool isChamp = unit.Contains("Champ") || unit.Contains("Boss");
                EngineHost.RegisterResource("soldiers/2Player/" + unit, (isEnemy ? enemy : friendly)[isChamp ? 1 : 0]);
            }

            // The part order matches parts below: 0 is the top, 1 the ballista and 2 the tower
            // body. The tower body holds the same soldier and champion prefabs that the
            // soldiers/2Player paths use for that side.
            GameObject[] home = { TowerTopPrefab("HomeTowertop"), BallistaPrefab("HomeBallista", false), TowerPrefab("HomeTower", false, friendly[0], friendly[1]) };
            GameObject[] top = { TowerTopPrefab("EnemyTowertop"), BallistaPrefab("EnemyBallista", true), TowerPrefab("EnemyTower", true, enemy[0], enemy[1]) };
            string[] parts = { "-Towertop", "-Ballista", "-Tower" };
            // For example, Goblins1-2P registers tower/go/Goblins1-2P-Towertop, -Ballista and
            // -Tower from the home set, while GoblinsEnemy1 takes the top set.
            foreach (string name in TowerNames)
                for (int p = 0; p < 3; p++)
                    EngineHost.RegisterResource("tower/go/" + name + parts[p], (name.Contains("Enemy") ? top : home)[p]);

            // Build also puts a second popup prefab, made by its own call, on
            // GameController.tutorialPopup.
            EngineHost.RegisterResource("buttons/Tutorial/TutorialPopup", TutorialPopupPrefab());
        }
    }

    /// <summary>
    /// Collects each unit name a battle may load: the non-empty entries of GodController's four
    /// name tables, plus 40 generated names (5 races × 2 sides × 4 kinds) and the demon mini boss.
    /// The HashSet drops duplicates, so a name that is both in a table and generated is registered
    /// once.
    /// </summary>
    static IEnumerable<string> UnitNames()
    {
        HashSet<string> names = new HashSet<string>();
        foreach (string[] table in new[] { GodController.enemySoldierNames, GodController.enemyChampNames, GodController.friendlySoldierNames, GodController.friendlyChampNames })
            foreach (string n in table)
                if (n != string.Empty) names.Add(n);
        // The units TowerMaker and the arcade enemy towers load by name.
        foreach (string race in new[] { "Human", "Goblin", "Slime", "Dwarf", "Undead" })
            foreach (string side in new[] { "Friendly", "Enemy" })
                foreach (string kind in new[] { "Soldier", "Champ", "SoldierSkin2", "ChampSkin2" })
                    names.Add("2P" + side + race + kind);
        names.Add("EnemyDemonMiniBoss");
        return names;
    }

    /// <summary>
    /// Registers a skill prefab at data/skills/skillN, as SkillMasterControl loads it. target:
    /// 0 enemies, 1 own units, 2 both; a column skill waits for a lane arrow.
    /// </summary>
    public static Skill RegisterSkill(int num, string name, bool isColumn, int target, int cooldown)
    {
        // The prefab object is created before the building scope opens. It then gets its Skill
        // inside the scope and goes through EngineHost.Asset before it is registered at
        // data/skills/skillN. The Skill returned is the component added to root.
        GameObject root = EngineHost.Prefab("skill" + num);
        Skill skill;
        using (EngineHost.Building())
        {
            skill = root.AddComponent<Skill>();
            skill.skillNum = num;
            skill.skillname = name;
            skill.isColumn = isColumn;
            skill.skillTarget = target;
            skill.cooldown = cooldown;
            // The portrait sprite carries the slot number, e.g. skill3 for num = 3.
            skill.skillPic = new Sprite { name = "skill" + num };
            EngineHost.Asset(root);
        }
        EngineHost.RegisterResource("data/skills/skill" + num, root);
        return skill;
    }

    // ---------------------------------------------------------------- the scene

    /// <summary>Builds the battle scene's objects for the current GodController.gameType.</summary>
    public static void Build()
    {
        Assets();
        // Only TwoPlayer gets the second dice set, power-up bar and skill column, and the round
        // clocks. Every other gameType leaves those GameController fields unset and timeKeeper
        // empty.
        bool twoPlayer = GodController.gameType == GodController.GameType.TwoPlayer;
        using (EngineHost.Building())
        {
            GameObject cam = new GameObject("Main Camera");
            // The MainCamera tag lets Camera.main find this camera.
            cam.tag = "MainCamera";
            cam.transform.position = CameraPosition;
            cam.AddComponent<Camera>().orthographicSize = 6f;

            // GameController first: the tower maker, the dice and the power-up bars use it in Awake.
            GameObject gcObj = new GameObject("GameController");
            // The controller sits at board-centre height, close to the camera's y.
            gcObj.transform.position = new Vector3(0f, 4.4f, 0f);
            GameController gc = gcObj.AddComponent<GameController>();

            TowerMaker maker = new GameObject("TowerMaker").AddComponent<TowerMaker>();
            maker.PillarPos = new Vector3[6];
            maker.TowerTopPos = new Vector3[6];
            maker.BallistaPos = new Vector3[6];
            // Six slots: index 0-2 are home and 3-5 enemy, each on lane i % 3. For i = 4, x = 0:
            // the pillar is at (0, 8, 0), the top at (0, 8.3, -0.6) above it, and the ballista at
            // (0.6, 8, -0.6) right of it. For i = 1 the top goes below instead, at (0, 1.2, -0.6).
            for (int i = 0; i < 6; i++)
            {
                float x = LaneX[i % 3];
                float y = i < 3 ? HomeTowerY : EnemyTowerY;
                maker.PillarPos[i] = new Vector3(x, y, 0f);
                maker.TowerTopPos[i] = new Vector3(x, y + (i < 3 ? -0.3f : 0.3f), -0.6f);
                maker.BallistaPos[i] = new Vector3(x + 0.6f, y, -0.6f);
            }

            // The castles sit beyond the tower rows: home at y = -1.3, below the dice row, and
            // enemy at y = 10. GameController keeps a reference to each.
            gc.HomeCastle = Castle("HomeCastle", -1.3f);
            gc.EnemyCastle = Castle("EnemyCastle", 10f);

            // Enemy turrets, one over each enemy tower.
            ObjectPooler enemyBalls = Pooler("EnemySpellBalls", null, SpellBallPrefab(), 3);
            gc.enemyBallistas = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                GameObject shooter = new GameObject("EnemyTurret" + (i + 1));
                shooter.transform.position = new Vector3(LaneX[i], EnemyTowerY + 0.5f, -0.5f);
                shooter.AddComponent<EnemyBulletShooter>().commandBullet = enemyBalls;
                gc.enemyBallistas[i] = shooter;
            }

            // The spawner is created before the power-up bars exist, so its powerupController is
            // filled in once the friendly bar is made below.
            PowerUpSpawner spawner = Spawner();
            gc.powerUpSpawnerL = spawner.gameObject;

            // The friendly dice and bar reference each other. The dice master gets the bar object,
            // the bar gets the dice object, and GameController gets both objects plus the bar
            // component in pumc.
            DiceMasterControl dice = Dice("Dice", "Die", "Friendly", gcObj, Vector3.zero, false);
            // y = 10 puts the friendly power-up slots across the top; the enemy bar below passes
            // -1.3.
            PowerUpMasterControl bar = PowerUpBar("PowerUps", "PowerUp", "Friendly", "Enemy", gcObj, dice.gameObject, 10f);
            dice.powerupController = bar.gameObject;
            spawner.powerupController = bar.gameObject;
            gc.diceControl = dice.gameObject;
            gc.powerupControl = bar.gameObject;
            gc.pumc = bar;

            // The friendly skill buttons run up the left edge at x = -3 from y = 0, and their lane
            // arrows take no name suffix.
            gc.fsmc = SkillColumn("SkillColumn", "Skill", "", "Friendly", "Enemy", dice.gameObject, -3f, 0f, 1f);

            if (twoPlayer)
            {
                // The enemy set mirrors the friendly one. It has faction Enemy, dice on the top
                // row, the EDie, EPowerUp and ESkill names, and the E arrow suffix. Its skill
                // column starts at y = 7.5 at x = 3 and runs downward because step is -1.
                DiceMasterControl edice = Dice("EnemyDice", "EDie", "Enemy", gcObj, Vector3.zero, true);
                PowerUpMasterControl ebar = PowerUpBar("EnemyPowerUps", "EPowerUp", "Enemy", "Friendly", gcObj, edice.gameObject, -1.3f);
                edice.powerupController = ebar.gameObject;
                spawner.enemyPowerupController = ebar.gameObject;
                gc.enemyDiceControl = edice.gameObject;
                gc.enemyPowerupControl = ebar.gameObject;
                gc.epumc = ebar;
                gc.esmc = SkillColumn("EnemySkillColumn", "ESkill", "E", "Enemy", "Friendly", edice.gameObject, 3f, 7.5f, -1f);
            }

            // The decal textures are named in DecalNames order, so decalsList[i] carries
            // DecalNames[i]; for example, index 4 is dice-fireball.
            gc.decalsList = new Texture[DecalNames.Length];
            for (int i = 0; i < DecalNames.Length; i++) gc.decalsList[i] = new Texture2D { name = DecalNames[i] };
            // Each of these sprite tables has 11 entries, named prefix0 to prefix10.
            gc.powerUpSprites = Sprites("powerup", 11);
            gc.hitPoints = Sprites("hp", 11);
            gc.enemyHitPoints = Sprites("enemyhp", 11);
            gc.towerHitPoints = Sprites("towerhp", 11);

            gc.LevelText = LevelTextPrefab();
            gc.pauseMenu = PauseMenuPrefab();
            gc.countdownTimer = CountdownPrefab();
            gc.towerExplosion = Blank("TowerExplosion");
            gc.tutorialPopup = TutorialPopupPrefab();

            // All five boulder entries are the same prefab. The three positions sit on the lanes
            // at y = 4.75, between the tower rows at 1.5 and 8.
            GameObject boulder = BoulderPrefab();
            gc.boulder = new[] { boulder, boulder, boulder, boulder, boulder };
            gc.boulderPositions = new[] { new Vector3(LaneX[0], 4.75f, 0f), new Vector3(LaneX[1], 4.75f, 0f), new Vector3(LaneX[2], 4.75f, 0f) };

            // The settings button sits top left at z = -3.4, in front of the board. It shares tag
            // Button_Restart with the tutorial Next button.
            gc.settingsButtonRef = Button("Settings-Button", null, new Vector3(-2.8f, 10f, -3.4f), "Button_Restart");
            gc.magReader = new GameObject("MagReader").AddComponent<TextMesh>();
            gc.deathFXManager = Pooler("DeathFXPool", null, Blank("DeathFX"), 4);
            gc.pudm = Notices();
            gc.redGold = new GameObject("RedGold");
            gc.blueGold = new GameObject("BlueGold");
            // ShadowText returns the front text, so the stopwatch's parent is its shadow;
            // switching the parent off hides both texts.
            gc.stopwatch = ShadowText("Stopwatch", new Vector3(0f, 9f, -2f));
            gc.stopwatch.transform.parent.gameObject.SetActive(false);
            // The two round clocks sit on either side of the board at y = 4.4. Other modes get an
            // empty array rather than null.
            gc.timeKeeper = twoPlayer
                ? new[] { ShadowText("TimeLeft", new Vector3(-3f, 4.4f, -2f)), ShadowText("TimeRight", new Vector3(3f, 4.4f, -2f)) }
                : new TextMesh[0];
            gc.armyBlocker = new GameObject("ArmyBlocker");
            gc.armyBlocker.SetActive(false);

            // Column modifiers are one per lane, at the home end. The six casualty texts cover
            // both ends: index 0-2 home and 3-5 enemy.
            gc.colModifiers = new ColumnModifier[3];
            for (int i = 0; i < 3; i++) gc.colModifiers[i] = ColumnModifierObject(i);
            gc.casualtyText = new CasualtyDisplay[6];
            for (int i = 0; i < 6; i++) gc.casualtyText[i] = Casualty(i);
        }
    }

    // ---------------------------------------------------------------- scene parts

    static GameObject Castle(string tag, float y)
    {
        // The object's name and tag are both the given string, e.g. HomeCastle. Its 7.5-wide solid
        // collider spans x from -3.75 to 3.75, across all three lanes.
        GameObject castle = new GameObject(tag);
        castle.tag = tag;
        castle.transform.position = new Vector3(0f, y, 0f);
        Box(castle, new Vector3(7.5f, 0.4f, 2f), false);
        return castle;
    }

    static PowerUpSpawner Spawner()
    {
        GameObject obj = new GameObject("PowerUpSpawner");
        PowerUpSpawner spawner = obj.AddComponent<PowerUpSpawner>();
        // Clone gives the spawner its own array of the Vector3 values, so changes to locations
        // leave SpawnSpots as built.
        spawner.locations = (Vector3[])SpawnSpots.Clone();
        spawner.trapObject = TrapPrefab();
        // Nine trap icons, one for each of the nine trapTypes entries below; there are sixteen
        // direction sprites.
        spawner.trapIcons = Sprites("trapicon", 9);
        spawner.trapDirections = Sprites("trapdirection", 16);
        // Nine trap types, one for each icon: the seven directional traps, then the catapult (7)
        // and poison (8) traps, which fire no spell of their own.
        spawner.trapTypes = new[] { 11, 9, 3, 8, 7, 10, 4, 4, 10 };
        spawner.tutorialArrow = Blank("TutorialArrow");
        // No pickup prefabs are set here, and the list is empty rather than null.
        spawner.powerUps = new GameObject[0];
        spawner.runes = new GameObject[7];
        // Seven runes, indices 0-6, each built by RunePrefab with its index as the rune type.
        for (int i = 0; i < spawner.runes.Length; i++) spawner.runes[i] = RunePrefab(i);
        spawner.goldSound = Clip("gold");
        spawner.chestSound = Clip("chest");
        return spawner;
    }

    /// <summary>The three dice of one side, children of the dice master (which HideDice moves).</summary>
    static DiceMasterControl Dice(string name, string dieName, string faction, GameObject gc, Vector3 position, bool top)
    {
        // The dice master sits at the given position, the origin in both Build calls. Each die is
        // placed by local position under it.
        GameObject master = new GameObject(name);
        master.transform.position = position;
        DiceMasterControl dmc = master.AddComponent<DiceMasterControl>();
        dmc.faction = faction;
        dmc.gameController = gc;
        dmc.selectSound = new[] { Clip("select2"), Clip("select3") };
        // One spell ball prefab and one barrier prefab are shared by the three dice, but each die
        // still gets its own pool.
        GameObject ball = SpellBallPrefab();
        GameObject barrier = BarrierPrefab();
        GameObject[] dice = new GameObject[3];
        for (int n = 0; n < 3; n++)
        {
            GameObject die = new GameObject(dieName + (n + 1));
            die.transform.SetParent(master.transform);
            // The dice are 1.5 apart, so n = 0, 1 and 2 give x = -1.5, 0 and 1.5. The row is y =
            // 9.2 for the top side and DiceY otherwise, always at z = 1.
            die.transform.localPosition = new Vector3(-1.5f + 1.5f * n, top ? 9.2f : DiceY, 1f);
            DiceController dc = die.AddComponent<DiceController>();
            dc.diceNum = n + 1;
            dc.diceMasterController = master;
            // Faces: side 1 is turned to the camera at 0°, 2 at 90°, 3 at 180°, 4 at 270° (StopSpin).
            Vector3[] at = { new Vector3(0f, 0f, -0.5f), new Vector3(0.5f, 0f, 0f), new Vector3(0f, 0f, 0.5f), new Vector3(-0.5f, 0f, 0f) };
            GameObject[] sides = new GameObject[4];
            for (int s = 0; s < 4; s++)
            {
                // Every face carries its die's name, so all four faces of die 1 are called Die1. A
                // tap on whichever face is nearest the camera therefore hits a collider with the
                // die's name.
                GameObject face = new GameObject(dieName + (n + 1));
                face.tag = "DiceSide";
                face.transform.SetParent(die.transform);
                face.transform.localPosition = at[s];
                // Sides 1 and 3, at z = -0.5 and +0.5, are thin in z. Sides 2 and 4, at x = +0.5
                // and -0.5, are thin in x. Together they form the four walls of a cube about one
                // unit wide, with side 1 nearest the camera.
                Box(face, s % 2 == 0 ? new Vector3(0.9f, 0.9f, 0.05f) : new Vector3(0.05f, 0.9f, 0.9f), false);
                face.AddComponent<MeshRenderer>();
                face.AddComponent<DiceSide>().sideNum = s + 1;
                sides[s] = face;
            }
            dc.side1 = sides[0];
            dc.side2 = sides[1];
            dc.side3 = sides[2];
            dc.side4 = sides[3];
            GameObject fx = Child("Glow", die.transform, Vector3.zero);
            dc.ParticleFX = fx.AddComponent<ParticleSystem>();
            fx.AddComponent<MeshRenderer>();
            GameObject status = Child("Status", die.transform, new Vector3(0f, -0.7f, 0f));
            status.AddComponent<Animator>();
            dc.statusEffectMgr = status.AddComponent<StatusEffectManager>();
            dc.statusEffectMgr.isDice = true;
            // Each die gets a pool of two spell balls, parented to the die itself.
            dc.commandBullet = Pooler("SpellBalls", die.transform, ball, 2);
            dc.barrierDoor = barrier;
            // The bonus texts are an empty array rather than null.
            dc.bonusText = new GameObject[0];
            dice[n] = die;
        }
        dmc.dice1GameObj = dice[0];
        dmc.dice2GameObj = dice[1];
        dmc.dice3GameObj = dice[2];
        return dmc;
    }

    /// <summary>One side's power-up bar: gold and score texts and four slots (tag PowerUP) in a row at height y.</summary>
    static PowerUpMasterControl PowerUpBar(string name, string slotName, string faction, string enemyFaction, GameObject gc, GameObject dice, float y)
    {
        GameObject obj = new GameObject(name);
        PowerUpMasterControl bar = obj.AddComponent<PowerUpMasterControl>();
        bar.faction = faction;
        bar.enemyFaction = enemyFaction;
        bar.gameController = gc;
        bar.diceControl = dice;
        GameObject[] slots = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // The slots step 0.7 to the right from x = 0.8, giving 0.8, 1.5, 2.2 and 2.9 at height
            // y and z = -3. The default button collider is then shrunk to 0.6 × 0.6.
            slots[i] = Button(slotName + (i + 1), obj.transform, new Vector3(0.8f + 0.7f * i, y, -3f), "PowerUP");
            slots[i].GetComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 0.2f);
            // Each slot's sprite renderer starts disabled.
            slots[i].AddComponent<SpriteRenderer>().enabled = false;
        }
        bar.powerUP1 = slots[0];
        bar.powerUP2 = slots[1];
        bar.powerUP3 = slots[2];
        bar.powerUP4 = slots[3];
        // The gold and score texts sit left of the slots, on the same row.
        bar.goldText = Child("Gold", obj.transform, new Vector3(-2f, y, -3f)).AddComponent<TMPro.TextMeshPro>();
        bar.scoreText = Child("Score", obj.transform, new Vector3(-1f, y, -3f)).AddComponent<TMPro.TextMeshPro>();
        bar.miningRewards = new[] { Blank("MiningReward") };
        bar.tutorialArrow = Blank("PowerUpArrow");
        return bar;
    }

    /// <summary>
    /// One side's 3-skill column: four skill buttons (tag SkillUP) down one edge, the three lane
    /// casters at the side's end of the lanes, and the lane chooser with its arrows (tag Column).
    /// </summary>
    static SkillMasterControl SkillColumn(string name, string buttonName, string arrowSuffix, string faction, string enemyFaction, GameObject dice, float x, float y0, float step)
    {
        GameObject obj = new GameObject(name);
        SkillMasterControl smc = obj.AddComponent<SkillMasterControl>();
        smc.faction = faction;
        smc.enemyFaction = enemyFaction;
        smc.diceControl = dice;
        smc.skills = new Skill[4];
        smc.skillUP = new SkillButtonHandler[4];
        for (int i = 0; i < 4; i++)
        {
            // Button i sits at y0 + step × 0.7 × i. The friendly column (y0 = 0, step = 1) gives
            // 0, 0.7, 1.4 and 2.1. The enemy column (y0 = 7.5, step = -1) gives 7.5, 6.8, 6.1 and
            // 5.4.
            GameObject b = Button(buttonName + (i + 1), obj.transform, new Vector3(x, y0 + step * 0.7f * i, -3f), "SkillUP");
            b.GetComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 0.2f);
            SkillButtonHandler h = b.AddComponent<SkillButtonHandler>();
            h.skillAnimator = b.AddComponent<Animator>();
            h.portrait = Child("Portrait", b.transform, Vector3.zero).AddComponent<SpriteRenderer>();
            h.timerText = Child("Timer", b.transform, Vector3.zero).AddComponent<TextMesh>();
            h.hitFX = Child("HitFX", b.transform, Vector3.zero).AddComponent<ParticleSystem>();
            smc.skillUP[i] = h;
        }
        // The side depends on the faction string alone: exactly Friendly means the home end, and
        // any other value gets the enemy-end heights.
        bool friendly = faction == "Friendly";
        smc.skillMoveHolder = new SkillMove[3];
        for (int i = 0; i < 3; i++)
        {
            // The casters stand on each lane at their side's end, y = 0.6 for home and 9.0 for
            // enemy. Their columnNumber is 1-based.
            GameObject caster = Child("Caster" + (i + 1), obj.transform, new Vector3(LaneX[i], friendly ? 0.6f : 9.0f, -0.2f));
            SkillMove move = caster.AddComponent<SkillMove>();
            move.columnNumber = i + 1;
            move.faction = faction;
            move.enemyFaction = enemyFaction;
            move.tempBul = new BulletBonus();
            move.swordAnim = caster.AddComponent<Animator>();
            smc.skillMoveHolder[i] = move;
        }
        GameObject chooser = new GameObject(name + "Chooser");
        chooser.transform.SetParent(obj.transform);
        // The chooser's position is set after SetParent, so it is a world position. The arrows
        // below get their coordinates as local positions under the chooser.
        chooser.transform.position = new Vector3(0f, friendly ? 5.4f : 3.4f, -3f);
        chooser.AddComponent<TextMesh>();
        ColumnSelector selector = chooser.AddComponent<ColumnSelector>();
        selector.smc = smc;
        selector.columnSelectText = Child("Text", chooser.transform, Vector3.zero).AddComponent<TextMesh>();
        string[] arrows = { "arrow-left", "arrow-center", "arrow-right" };
        for (int i = 0; i < 3; i++)
        {
            // Arrow names get the suffix, e.g. arrow-leftE for the enemy column.
            GameObject arrow = Button(arrows[i] + arrowSuffix, chooser.transform, new Vector3(LaneX[i], friendly ? 5.4f : 3.4f, -3f), "Column");
            arrow.GetComponent<BoxCollider>().size = new Vector3(1f, 0.6f, 0.2f);
        }
        // The chooser starts inactive, and so do its arrow colliders with it; they cannot be
        // tapped until the chooser is activated.
        chooser.SetActive(false);
        smc.columnSelectObj = selector;
        return smc;
    }

    static PowerUpDisplayManager Notices()
    {
        GameObject obj = new GameObject("PowerUpNotices");
        PowerUpDisplayManager pudm = obj.AddComponent<PowerUpDisplayManager>();
        // One notice per number: the power-ups (1-11), the minute's power-up of everything (10) and doom (13).
        pudm.notices = new GameObject[14];
        for (int i = 0; i < pudm.notices.Length; i++) pudm.notices[i] = Blank("Notice" + i);
        // These are the two side anchors, at y = 2 for friendly and y = 7 for enemy, in front of
        // the board at z = -2.
        pudm.friendlySide = Child("FriendlySide", obj.transform, new Vector3(0f, 2f, -2f)).transform;
        pudm.enemySide = Child("EnemySide", obj.transform, new Vector3(0f, 7f, -2f)).transform;
        return pudm;
    }

    static ColumnModifier ColumnModifierObject(int lane)
    {
        GameObject obj = new GameObject("ColumnModifier" + (lane + 1));
        // Each modifier stands on its lane at the home end (y = 0.6) and carries its own
        // SkillMove, with a 1-based column number.
        obj.transform.position = new Vector3(LaneX[lane], 0.6f, -0.2f);
        ColumnModifier mod = obj.AddComponent<ColumnModifier>();
        GameObject cloud = Child("Cloud", obj.transform, Vector3.zero);
        mod.particle = cloud.AddComponent<ParticleSystem>();
        // The cloud and the four sub-particles start inactive, and hatchDelay is one second.
        cloud.SetActive(false);
        mod.skiller = obj.AddComponent<SkillMove>();
        mod.skiller.columnNumber = lane + 1;
        mod.skiller.tempBul = new BulletBonus();
        mod.subparticles = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            mod.subparticles[i] = Child("Sub" + i, obj.transform, Vector3.zero);
            mod.subparticles[i].SetActive(false);
        }
        mod.hatchDelay = 1f;
        return mod;
    }

    static CasualtyDisplay Casualty(int i)
    {
        GameObject obj = new GameObject("Casualties" + (i + 1));
        // Indices 0-2 are home lanes at y = 0.8 and 3-5 are enemy lanes at y = 8.7, each on lane i
        // % 3. For example, i = 4 lands at (0, 8.7, -2).
        obj.transform.position = new Vector3(LaneX[i % 3], i < 3 ? 0.8f : 8.7f, -2f);
        obj.AddComponent<TextMesh>();
        CasualtyDisplay display = obj.AddComponent<CasualtyDisplay>();
        display.counter = Child("Count", obj.transform, Vector3.zero).AddComponent<TextMesh>();
        // Each casualty display starts inactive.
        obj.SetActive(false);
        return display;
    }

    /// <summary>A text with its shadow: the shadow is the parent, as TextWriter and ShowTime write both.</summary>
    static TextMesh ShadowText(string name, Vector3 position)
    {
        // The shadow takes the world position and the text sits at its origin as a child, so
        // moving or hiding the shadow moves or hides both.
        GameObject shadow = new GameObject(name + "Shadow");
        shadow.transform.position = position;
        shadow.AddComponent<TextMesh>();
        return Child(name, shadow.transform, Vector3.zero).AddComponent<TextMesh>();
    }

    // ---------------------------------------------------------------- prefabs

    static GameObject SoldierPrefab(string name, bool enemy, bool champion)
    {
        GameObject root = EngineHost.Prefab(name);
        // The root carries the Enemy or Friendly tag, layer 9, the rigidbody, a solid 0.5 × 0.8
        // collider and the animator.
        root.tag = enemy ? "Enemy" : "Friendly";
        root.layer = 9;
        root.AddComponent<Rigidbody>();
        Box(root, new Vector3(0.5f, 0.8f, 1f), false);
        Animator anim = root.AddComponent<Animator>();

        // The visual lives on a child sprite, and its boon and bane effects start inactive.
        GameObject sprite = Child("Sprite", root.transform, Vector3.zero);
        sprite.AddComponent<SpriteRenderer>();
        SolderFX fx = sprite.AddComponent<SolderFX>();
        fx.boonFX = Child("Boon", sprite.transform, Vector3.zero);
        fx.boonFX.SetActive(false);
        fx.baneFX = Child("Bane", sprite.transform, Vector3.zero);
        fx.baneFX.SetActive(false);

        // The status overlays sit 0.5 above the unit and slightly in front of it. Each overlay
        // renderer starts disabled.
        GameObject status = Child("Status", root.transform, new Vector3(0f, 0.5f, -0.1f));
        StatusPainter painter = status.AddComponent<StatusPainter>();
        painter.healthBar = Child("HealthBar", status.transform, Vector3.zero).AddComponent<SpriteRenderer>();
        painter.armorFX = Overlay("ArmorFX", status.transform);
        painter.weaponFX = Overlay("WeaponFX", status.transform);
        painter.speedFX = Overlay("SpeedFX", status.transform);
        painter.critFX = Overlay("CritFX", status.transform);
        painter.doomFX = Overlay("DoomFX", status.transform);

        GameObject effects = Child("Effects", root.transform, Vector3.zero);
        effects.AddComponent<Animator>();
        StatusEffectManager sem = effects.AddComponent<StatusEffectManager>();

        PlayerAI ai = root.AddComponent<PlayerAI>();
        ai.isChampion = champion;
        // Champions get these fixed stats; plain soldiers keep the PlayerAI defaults.
        if (champion)
        {
            ai.hp = 300f;
            ai.weaponPower = 20;
            ai.armor = 2;
            ai.critical = 2;
        }
        if (enemy)
        {
            ai.offset = new Vector3(0f, -0.5f, 0f);
            ai.opponentUnit = "Friendly";
            ai.homeUnit = "Enemy";
            ai.homeBase = "EnemyTower";
            ai.opponentBase = "HomeTower";
            ai.opponentCastle = "HomeCastle";
        }
        ai.childSprite = sprite;
        ai.healthAnim = painter;
        ai.animator = anim;
        ai.statusFXManager = sem;
        ai.deathFX = Child("DeathFX", root.transform, Vector3.zero);
        ai.deathFX.SetActive(false);
        // critFX and deathFX are the same inactive child object.
        ai.critFX = ai.deathFX;
        ai.hitSounds = new[] { Clip("hit") };
        ai.missSounds = new[] { Clip("miss") };
        // enchantSound holds boon at index 0 and bane at index 1.
        ai.enchantSound = new[] { Clip("boon"), Clip("bane") };
        ai.buildingSound = new[] { Clip("building") };
        return EngineHost.Asset(root);
    }

    static SpriteRenderer Overlay(string name, Transform parent)
    {
        // Returns a disabled renderer on a new child object.
        SpriteRenderer r = Child(name, parent, Vector3.zero).AddComponent<SpriteRenderer>();
        r.enabled = false;
        return r;
    }

    static GameObject TowerPrefab(string name, bool enemy, GameObject soldier, GameObject champion)
    {
        GameObject root = EngineHost.Prefab(name);
        // The tower body has tag HomeTower or EnemyTower, layer 10, and a 1.2 × 0.6 trigger
        // collider.
        root.tag = enemy ? "EnemyTower" : "HomeTower";
        root.layer = 10;
        Box(root, new Vector3(1.2f, 0.6f, 2f), true);
        TowerAI tower = root.AddComponent<TowerAI>();
        tower.soldierType = enemy ? "Enemy" : "Friendly";
        tower.spawnUnit = soldier;
        tower.championUnit = champion;
        tower.speed = 3f;
        tower.columns = root.AddComponent<Animator>();
        tower.spriteRend = root.AddComponent<SpriteRenderer>();
        tower.healthBar = Child("HealthBar", root.transform, new Vector3(0f, 0.5f, -0.5f)).AddComponent<SpriteRenderer>();
        tower.deathFX = Child("DeathFX", root.transform, Vector3.zero).AddComponent<ParticleSystem>();
        tower.towerHitFX = Child("HitFX", root.transform, Vector3.zero);
        tower.towerHitFX.SetActive(false);
        tower.towerDeathNotifyer = Child("DeathNotice", root.transform, Vector3.zero);
        // Each tower prefab builds its own catapult shot prefab.
        tower.catapultAmmo = BoltPrefab("CatapultShot", enemy, true);
        // Shots leave 0.8 toward the opposing side: downward for enemy towers and upward for home
        // towers.
        tower.bulletOffset = new Vector3(0f, enemy ? -0.8f : 0.8f, -0.2f);
        tower.towerDamage = Sprites("towerdamage", 3);
        tower.deathSound = Clip("towerdeath");
        return EngineHost.Asset(root);
    }

    static GameObject TowerTopPrefab(string name)
    {
        GameObject root = EngineHost.Prefab(name);
        root.AddComponent<SpriteRenderer>();
        root.AddComponent<Animator>();
        TowerAnimControl tac = root.AddComponent<TowerAnimControl>();
        tac.deathFX = Child("Smoke", root.transform, Vector3.zero).AddComponent<ParticleSystem>();
        tac.deathNotice = Child("DeathNotice", root.transform, Vector3.zero);
        return EngineHost.Asset(root);
    }

    /// <summary>A ballista; the enemy one keeps its working part in the child EBallista2, as TowerMaker reads it.</summary>
    static GameObject BallistaPrefab(string name, bool enemy)
    {
        GameObject root = EngineHost.Prefab(name);
        // For the enemy ballista the root only holds the child, and all components go on
        // EBallista2. For the home ballista they go on the root itself.
        GameObject part = enemy ? Child("EBallista2", root.transform, Vector3.zero) : root;
        part.AddComponent<SpriteRenderer>();
        part.AddComponent<Animator>();
        BallistaAI ballista = part.AddComponent<BallistaAI>();
        ballista.enemyUnitTag = enemy ? "Friendly" : "Enemy";
        // The active offset points toward the other side, 0.4 down for the enemy ballista and 0.4
        // up for the home one.
        ballista.activeOffset = new Vector3(0f, enemy ? -0.4f : 0.4f, 0f);
        ballista.ballistaBullet = BoltPrefab("BallistaBolt", enemy, false);
        return EngineHost.Asset(root);
    }

    static GameObject BoltPrefab(string name, bool enemy, bool catapult)
    {
        // Bolts are trigger colliders with a rigidbody. Enemy bolts look for Friendly units and
        // HomeTower, and home bolts look for the reverse. The same method builds catapult shots,
        // with isCatapult set.
        GameObject root = EngineHost.Prefab(name);
        root.AddComponent<Rigidbody>();
        Box(root, new Vector3(0.3f, 0.3f, 1f), true);
        root.AddComponent<SpriteRenderer>();
        BallistaBullet bolt = root.AddComponent<BallistaBullet>();
        bolt.isCatapult = catapult;
        bolt.enemyTag = enemy ? "Friendly" : "Enemy";
        bolt.enemyTower = enemy ? "HomeTower" : "EnemyTower";
        bolt.hitSound = new[] { Clip("bolt") };
        bolt.buildingSound = Clip("boltbuilding");
        return EngineHost.Asset(root);
    }

    /// <summary>The spell ball a die or an enemy turret launches (tag CommandBullet).</summary>
    static GameObject SpellBallPrefab()
    {
        // Every call builds a new spell ball prefab. Build calls it once for the turrets' pool and
        // once in each Dice call.
        GameObject root = EngineHost.Prefab("SpellBall");
        root.tag = "CommandBullet";
        root.AddComponent<Rigidbody>();
        Box(root, new Vector3(1.07f, 1.22f, 2.88f), true);
        root.AddComponent<SpriteRenderer>();
        GameObject fxObj = Child("BulletFX", root.transform, Vector3.zero);
        ParticleSystem fx = fxObj.AddComponent<ParticleSystem>();
        FXColors colors = fxObj.AddComponent<FXColors>();
        // The colour component drives the one particle system. Each colour array has a single
        // entry, and the red entry is the orange (1, 0.5, 0).
        colors.ChildFX = new[] { fx };
        colors.redColor = new[] { new Color(1f, 0.5f, 0f, 1f) };
        colors.blueColor = new[] { Color.blue };
        colors.greenColor = new[] { Color.green };
        colors.yellowColor = new[] { Color.yellow };
        colors.purpleColor = new[] { Color.magenta };
        colors.whiteColor = new[] { Color.white };
        BulletCommand bc = root.AddComponent<BulletCommand>();
        bc.bulletFX = fx;
        bc.fxColors = colors;
        bc.match3FX = Child("Match3FX", root.transform, Vector3.zero);
        // The match-three effect starts inactive.
        bc.match3FX.SetActive(false);
        bc.buildingSound = Clip("spellbuilding");
        return EngineHost.Asset(root);
    }

    static GameObject BarrierPrefab()
    {
        GameObject root = EngineHost.Prefab("Barrier");
        // The barrier has a solid 1 × 1 collider, thin in z, and tag Barrier.
        root.tag = "Barrier";
        Box(root, new Vector3(1f, 1f, 0.1f), false);
        return EngineHost.Asset(root);
    }

    /// <summary>A chest or coin on the field (tag Clickable): tapped, or crossed by a spell ball.</summary>
    static GameObject PickupPrefab()
    {
        GameObject root = EngineHost.Prefab("Pickup");
        root.tag = "Clickable";
        // A solid 0.6 × 0.6 collider lets a tap hit the pickup. The PowerUp component carries a
        // new PowerUpBonus.
        Box(root, new Vector3(0.6f, 0.6f, 0.2f), false);
        root.AddComponent<SpriteRenderer>();
        root.AddComponent<PowerUp>().pup = new PowerUpBonus();
        return EngineHost.Asset(root);
    }

    /// <summary>
    /// A trap (tag Trap) with six hit directions: 0 up, 1 down, 2 right, 3 left, 4 up-right,
    /// 5 down-left, each reaching the neighbouring lane.
    /// </summary>
    static GameObject TrapPrefab()
    {
        GameObject root = EngineHost.Prefab("Trap");
        root.tag = "Trap";
        // The trap root holds a solid 0.6 × 0.6 collider. Its smoke and activation effects start
        // inactive, while the BadTime child stays active.
        Box(root, new Vector3(0.6f, 0.6f, 0.2f), false);
        Trap trap = root.AddComponent<Trap>();
        trap.anim = root.AddComponent<Animator>();
        trap.rend = Child("Icon", root.transform, Vector3.zero).AddComponent<SpriteRenderer>();
        trap.direction = Child("Direction", root.transform, Vector3.zero).AddComponent<SpriteRenderer>();
        trap.smoke = Child("Smoke", root.transform, Vector3.zero);
        trap.smoke.AddComponent<ParticleSystem>();
        trap.smoke.SetActive(false);
        trap.activateFX = Child("ActivateFX", root.transform, Vector3.zero);
        trap.activateFX.AddComponent<ParticleSystem>();
        trap.activateFX.SetActive(false);
        trap.FXbadtime = Child("BadTime", root.transform, Vector3.zero);
        trap.killColor = Color.grey;
        trap.activateSound = Clip("trap");
        trap.trapactivateSound = Clip("trapdisarm");
        trap.killSound = Clip("trapkill");
        // The diagonals use 0.7071 so that each direction has length about 1, like the axis
        // vectors.
        Vector3[][] dirs = {
            new[] { Vector3.up }, new[] { Vector3.down }, new[] { Vector3.right }, new[] { Vector3.left },
            new[] { new Vector3(0.7071f, 0.7071f, 0f) }, new[] { new Vector3(-0.7071f, -0.7071f, 0f) } };
        trap.trapCol = new TrapCollider[6];
        // There are six child colliders, one per direction. Each points back at the trap through
        // mother and holds a one-element chargeDirection array.
        for (int i = 0; i < 6; i++)
        {
            GameObject c = Child("TrapCollider" + i, root.transform, Vector3.zero);
            c.tag = "TrapCollider";
            TrapCollider tc = c.AddComponent<TrapCollider>();
            tc.mother = trap;
            tc.chargeDirection = dirs[i];
            trap.trapCol[i] = tc;
        }
        return EngineHost.Asset(root);
    }

    /// <summary>
    /// A rune (tag Rune) of this type: 0 amplify, 1 poison, 2 null, 3 beacon, 4 portal, 6 decider;
    /// a trap underneath gives it its hit directions.
    /// </summary>
    static GameObject RunePrefab(int type)
    {
        // A rune starts as a full trap prefab, already passed through EngineHost.Asset by
        // TrapPrefab. It is then renamed Rune0 to Rune6 and retagged, and its extra parts are
        // added in a new building scope. The rune and its trap point at each other through
        // parentTrap and theRune.
        GameObject root = TrapPrefab();
        root.name = "Rune" + type;
        root.tag = "Rune";
        using (EngineHost.Building())
        {
            root.AddComponent<SpriteRenderer>();
            Rune rune = root.AddComponent<Rune>();
            rune.runeType = type;
            rune.parentTrap = root.GetComponent<Trap>();
            rune.parentTrap.theRune = rune;
            rune.bullet = new BulletBonus();
            GameObject beacon = Child("Beacon", root.transform, Vector3.zero);
            rune.beaconAnimator = beacon.AddComponent<Animator>();
            // The beacon starts inactive. The count text sits slightly in front of the rune.
            beacon.SetActive(false);
            rune.beaconCountText = Child("BeaconCount", root.transform, new Vector3(0f, 0f, -0.1f)).AddComponent<TextMesh>();
        }
        return root;
    }

    static GameObject BoulderPrefab()
    {
        GameObject root = EngineHost.Prefab("Boulder");
        // The boulder has tag Neutral and a solid collider. Its five health sprites, boulder0 to
        // boulder4, go with the root's renderer, stored in hs.
        root.tag = "Neutral";
        Box(root, new Vector3(1f, 0.6f, 1f), false);
        SpriteRenderer look = root.AddComponent<SpriteRenderer>();
        BoulderAI boulder = root.AddComponent<BoulderAI>();
        boulder.hs = look;
        boulder.healthSprite = Sprites("boulder", 5);
        boulder.deathFX = Child("DeathFX", root.transform, Vector3.zero).AddComponent<ParticleSystem>();
        boulder.hitSound = new[] { Clip("rock") };
        boulder.deathSound = Clip("rockdeath");
        return EngineHost.Asset(root);
    }

    static GameObject BackgroundPrefab()
    {
        GameObject root = EngineHost.Prefab("Background");
        // A local z of 5 puts the background behind the board, farther from the camera than the
        // units.
        root.transform.localPosition = new Vector3(0f, 4.4f, 5f);
        Backgrounds bg = root.AddComponent<Backgrounds>();
        bg.rend = root.AddComponent<SpriteRenderer>();
        bg.levelColor = new Color[10];
        // Ten level tints that differ only in red: level i gets 0.5 + 0.05 × i, so level 0 has 0.5
        // and level 9 has 0.95.
        for (int i = 0; i < 10; i++) bg.levelColor[i] = new Color(0.5f + i * 0.05f, 0.6f, 0.5f, 1f);
        return EngineHost.Asset(root);
    }

    /// <summary>The level banner (GameController.LevelText): when it expires the match is underway.</summary>
    static GameObject LevelTextPrefab()
    {
        GameObject root = EngineHost.Prefab("LevelText");
        LevelAnnouncer la = root.AddComponent<LevelAnnouncer>();
        la.levelText = Child("Level", root.transform, new Vector3(0f, 1f, 0f)).AddComponent<TMPro.TextMeshPro>();
        la.levelNumText = Child("LevelNum", root.transform, Vector3.zero).AddComponent<TMPro.TextMeshPro>();
        la.descrText = Child("Description", root.transform, new Vector3(0f, -1f, 0f)).AddComponent<TMPro.TextMeshPro>();
        // The two round texts sit below and above the banner text.
        la.twoPlayerDesc = new[] {
            Child("Round1", root.transform, new Vector3(0f, -2f, 0f)).AddComponent<TMPro.TextMeshPro>(),
            Child("Round2", root.transform, new Vector3(0f, 2f, 0f)).AddComponent<TMPro.TextMeshPro>() };
        la.deathFX = Blank("LevelTextFX");
        la.tutorialMatch = Blank("TutorialMatch");
        la.tutorialSwipe = Blank("TutorialSwipe");
        return EngineHost.Asset(root);
    }

    static GameObject CountdownPrefab()
    {
        GameObject root = EngineHost.Prefab("CountdownTimer");
        CountdownText ct = root.AddComponent<CountdownText>();
        ct.timerText = Child("Text", root.transform, Vector3.zero).AddComponent<TMPro.TextMeshPro>();
        return EngineHost.Asset(root);
    }

    /// <summary>The pause window (instantiated at z = -7): its buttons have tag PauseMenu.</summary>
    static GameObject PauseMenuPrefab()
    {
        GameObject root = EngineHost.Prefab("PauseMenu");
        PauseMenu pm = root.AddComponent<PauseMenu>();
        GenericTextMeshHolder holder = root.AddComponent<GenericTextMeshHolder>();
        holder.tmpros = new TMPro.TextMeshPro[0];
        holder.texts = new TextMesh[0];
        // Slider 0 is sound and slider 1 is music, at y = 2 and y = 1, the rows of their Left and
        // Right buttons.
        holder.sliders = new SliderControl[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject s = Child(i == 0 ? "SoundSlider" : "MusicSlider", root.transform, new Vector3(0f, 2f - i, 0f));
            SliderControl slider = s.AddComponent<SliderControl>();
            slider.displaySprite = s.AddComponent<SpriteRenderer>();
            slider.displaySprite.enabled = false;
            slider.sliderValues = new Sprite[6];
            // The six value sprites are named volume 0/5 to volume 5/5.
            for (int v = 0; v < 6; v++) slider.sliderValues[v] = new Sprite { name = "volume " + v + "/5" };
            holder.sliders[i] = slider;
        }
        pm.slide = holder;
        // The six buttons are kept in no field here; only their names and the PauseMenu tag
        // identify them.
        Button("1BUTTONSresume", root.transform, new Vector3(0f, 5f, 0f), "PauseMenu");
        Button("4BUTTONSexit", root.transform, new Vector3(0f, 4f, 0f), "PauseMenu");
        Button("VolumeLeft", root.transform, new Vector3(-1.6f, 2f, 0f), "PauseMenu");
        Button("VolumeRight", root.transform, new Vector3(1.6f, 2f, 0f), "PauseMenu");
        Button("MusicLeft", root.transform, new Vector3(-1.6f, 1f, 0f), "PauseMenu");
        Button("MusicRight", root.transform, new Vector3(1.6f, 1f, 0f), "PauseMenu");
        pm.resumeText = Child("ResumeText", root.transform, new Vector3(0f, 5f, -0.1f)).AddComponent<TMPro.TextMeshPro>();
        // The resume and exit texts sit just in front of their buttons.
        pm.resumeText.text = "Resume";
        pm.exitText = Child("ExitText", root.transform, new Vector3(0f, 4f, -0.1f)).AddComponent<TMPro.TextMeshPro>();
        pm.exitText.text = "Exit";
        pm.timedChest = Child("TimedChest", root.transform, new Vector3(0f, 6f, 0f));
        return EngineHost.Asset(root);
    }

    /// <summary>The tutorial window: its Next button is the collider "TutorialButton" (tag Button_Restart).</summary>
    static GameObject TutorialPopupPrefab()
    {
        GameObject root = EngineHost.Prefab("TutorialPopup");
        TutorialPopup tp = root.AddComponent<TutorialPopup>();
        tp.textmesh = Child("Text", root.transform, Vector3.zero).AddComponent<TMPro.TextMeshPro>();
        // The Next button gets the default button collider, while the watch button is a plain
        // child with no collider.
        tp.continueButton = Button("TutorialButton", root.transform, new Vector3(1.5f, -1.2f, -0.2f), "Button_Restart");
        tp.nextButtonText = Child("NextText", tp.continueButton.transform, new Vector3(0f, 0f, -0.05f)).AddComponent<TMPro.TextMeshPro>();
        tp.watchButton = Child("WatchButton", root.transform, new Vector3(-1.5f, -1.2f, -0.2f));
        tp.watchButtonText = Child("WatchText", tp.watchButton.transform, Vector3.zero).AddComponent<TMPro.TextMeshPro>();
        tp.steps = new Tutorial[0];
        // One hint object, carrying a KillTimer, serves as the tap, swipe, tap-swipe and hand
        // hints.
        GameObject hint = Blank("TutorialHint");
        hint.AddComponent<KillTimer>();
        tp.newtap = hint;
        tp.newswipe = hint;
        tp.newTapSwipe = hint;
        tp.tutorialArrows = Blank("TutorialArrows");
        tp.tutorialHand = hint;
        tp.fireBallSprite = Blank("FireballSprite");
        tp.reaperSprite = Blank("ReaperSprite");
        // The tutorial barrier is a wide 7 × 3 solid collider, 6 below the popup's origin and
        // pushed back by 0.5.
        tp.barrierRef = Child("Barrier", root.transform, new Vector3(0f, -6f, 0.5f));
        tp.barrierRef.tag = "Barrier";
        Box(tp.barrierRef, new Vector3(7f, 3f, 0.1f), false);
        tp.armyBlocker = Child("ArmyBlocker", root.transform, Vector3.zero);
        tp.tutChest = Child("TutorialChest", root.transform, new Vector3(0f, -2.5f, -0.2f));
        tp.trapButton = Child("TrapButton", root.transform, new Vector3(0f, 1.5f, -0.2f));
        // The trap, tower-upgrade, skill and tutorials buttons all share one local position.
        tp.towerupgradeButton = Child("TowerUpgradeButton", root.transform, new Vector3(0f, 1.5f, -0.2f));
        tp.skillButton = Child("SkillButton", root.transform, new Vector3(0f, 1.5f, -0.2f));
        tp.tutorialButton = Child("TutorialsButton", root.transform, new Vector3(0f, 1.5f, -0.2f));
        return EngineHost.Asset(root);
    }

    // ---------------------------------------------------------------- helpers

    static GameObject Child(string name, Transform parent, Vector3 localPosition)
    {
        // The parent is set before localPosition, so the position is relative to the parent. With
        // a null parent, as Pooler passes for the scene-level pools, it is the world position.
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = localPosition;
        return go;
    }

    static GameObject Button(string name, Transform parent, Vector3 localPosition, string tag)
    {
        // Every button gets the same 1.2 × 0.5 solid collider, and callers that need another size
        // change it afterwards.
        GameObject go = Child(name, parent, localPosition);
        go.tag = tag;
        Box(go, new Vector3(1.2f, 0.5f, 0.2f), false);
        return go;
    }

    static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    static ObjectPooler Pooler(string name, Transform parent, GameObject pooled, int amount)
    {
        // The pool object is a child of parent, or a root object when parent is null, at the
        // parent's origin. This method only sets the prefab and the count.
        GameObject go = Child(name, parent, Vector3.zero);
        ObjectPooler pool = go.AddComponent<ObjectPooler>();
        pool.pooledObject = pooled;
        pool.pooledAmount = amount;
        return pool;
    }

    /// <summary>A prefab with nothing on it (an effect or notice the scene only shows).</summary>
    static GameObject Blank(string name) { return EngineHost.Prefab(name); }

    /// <summary>
    /// Names run from prefix0 to prefix followed by count - 1; for example, Sprites("hp", 11) gives
    /// hp0 to hp10.
    /// </summary>
    static Sprite[] Sprites(string name, int count)
    {
        Sprite[] s = new Sprite[count];
        for (int i = 0; i < count; i++) s[i] = new Sprite { name = name + i };
        return s;
    }

    /// <summary>
    /// A blank clip that carries only its name.
    /// </summary>
    static AudioClip Clip(string name) { return new AudioClip { name = name }; }
}
