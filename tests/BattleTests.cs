using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The battle (GameController and the classes it drives) in an arcade battle built by BattleScene,
/// driven by taps and swipes fed as touches.
/// </summary>
public class BattleTests : GameTest
{
    // ---------------------------------------------------------------- setup

    /// <summary>
    /// A new arcade run at this level, as the start and selector screens leave it (tutorial hints
    /// off in the settings), loaded into ArcadeGo; runs the first frame of the battle.
    /// </summary>
    static GameController StartArcade(int level = 2, int soldierLevel = 1, int[] skills = null)
    {
        PlayerPrefs.SetInt("SETshowTutorial", 0);
        BattleScene.Assets();
        Launch();
        GodController.InitArcadeMode();
        GodController.difficulty = 0;
        GodController.level = level;
        GodController.soldierLevel = soldierLevel;
        if (skills != null) skills.CopyTo(GodController.friendlySkills, 0);
        GodController.botTowerLeftArmy = GodController.botTowerCenterArmy = GodController.botTowerRightArmy = 0;
        GodController.SetUnderway(false);
        OnScene("ArcadeGo", BattleScene.Build);
        Load("ArcadeGo");
        return GameController.current;
    }

    /// <summary>Runs until the level banner has gone and the match is underway.</summary>
    static void UntilUnderway()
    {
        for (int i = 0; i < 400 && !GodController.UNDERWAY; i++) EngineHost.Step();
        Assert.True(GodController.UNDERWAY);
    }

    static void RunUntil(Func<bool> done, float seconds)
    {
        int frames = Mathf.CeilToInt(seconds / EngineHost.FrameTime);
        for (int i = 0; i < frames && !done(); i++) EngineHost.Step();
    }

    static Vector3 ScreenOf(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

    static DiceController DieController(int n) { return GameController.current.diceControl.GetComponent<DiceMasterControl>().transform.GetChild(n - 1).GetComponent<DiceController>(); }

    /// <summary>The face of die n that a tap on the die reaches, and the spell its decal names.</summary>
    static DiceSide FaceShown(int n)
    {
        RaycastHit hit;
        Assert.True(Physics.Raycast(Camera.main.ScreenPointToRay(ScreenOf(DieController(n).transform.position)), out hit));
        return hit.collider.GetComponent<DiceSide>();
    }

    static BulletBonus SpellShown(int n)
    {
        DiceSide face = FaceShown(n);
        if (face == null) return null;
        string decal = face.GetComponent<Renderer>().material.mainTexture.name;
        return GodController.BulletStats.First(b => b.name == decal);
    }

    static void TapDie(int n) { EngineHost.Tap(ScreenOf(DieController(n).transform.position)); }

    /// <summary>Waits (the dice keep spinning) until die faces showing spells that pass the test are up; returns the dice.</summary>
    static int[] WaitForDice(Func<BulletBonus[], int[]> pick, float seconds)
    {
        int[] found = null;
        RunUntil(() =>
        {
            BulletBonus[] shown = { SpellShown(1), SpellShown(2), SpellShown(3) };
            if (shown.Any(s => s == null)) return false;
            found = pick(shown);
            return found != null;
        }, seconds);
        Assert.NotNull(found);
        return found;
    }

    static List<PlayerAI> Units(string tag)
    {
        return GameObject.FindGameObjectsWithTag(tag).Select(g => g.GetComponent<PlayerAI>()).ToList();
    }

    static TowerAI[] EnemyTowers()
    {
        GameController gc = GameController.current;
        return new[] { gc.enemyTower1, gc.enemyTower2, gc.enemyTower3 }.Select(t => t == null ? null : t.GetComponent<TowerAI>()).ToArray();
    }

    static TowerAI[] HomeTowers()
    {
        GameController gc = GameController.current;
        return new[] { gc.friendTower1, gc.friendTower2, gc.friendTower3 }.Select(t => t == null ? null : t.GetComponent<TowerAI>()).ToArray();
    }

    // ---------------------------------------------------------------- 1. towers and soldiers

    [Fact]
    public void TowersAreBuiltAndSendSoldiersWhoFightAndDie()
    {
        GameController gc = StartArcade(level: 2);
        UntilUnderway();
        EngineHost.Run(12f);

        // Level 2 meets the goblin army (arcade enemy army 6, its towers loading goblin units).
        Assert.All(EnemyTowers(), t => Assert.Same(Resources.Load("soldiers/2Player/2PEnemyGoblinSoldier"), t.spawnUnit));
        Assert.All(HomeTowers(), t => Assert.Equal("HomeTower", t.tag));
        Assert.All(EnemyTowers(), t => Assert.Equal("EnemyTower", t.tag));
        Assert.Equal(new[] { 1, 2, 3 }, HomeTowers().Select(t => t.towerNumber));
        Assert.Equal(600f, HomeTowers()[0].hp);
        List<PlayerAI> friends = Units("Friendly"), enemies = Units("Enemy");
        Assert.NotEmpty(friends);
        Assert.NotEmpty(enemies);
        Assert.Contains(friends, u => u.rowRef == 1);
        Assert.Contains(enemies, u => u.rowRef == 3);
        // Soldiers met in the lanes and some fell on each side.
        Assert.True(GodController.fCasualties.Sum() > 0 && GodController.eCasualties.Sum() > 0);
        Assert.True(GodController.arcScore > 0);
        Assert.Empty(EngineHost.Errors);
    }

    // ---------------------------------------------------------------- 2. picking spells

    [Fact]
    public void TappingTwoFacesOfOneColourLightsBothForThe150PercentBonus()
    {
        StartArcade();
        UntilUnderway();
        // Two dice showing the same colour and a third showing another one.
        int[] dice = WaitForDice(s =>
        {
            for (int a = 1; a <= 3; a++)
                for (int b = a + 1; b <= 3; b++)
                {
                    int c = 6 - a - b;
                    if (s[a - 1].colorGroup == s[b - 1].colorGroup && s[c - 1].colorGroup != s[a - 1].colorGroup) return new[] { a, b, c };
                }
            return null;
        }, 20f);

        TapDie(dice[0]);
        Assert.NotEqual(Color.yellow, DieController(dice[0]).ParticleFX.startColor);
        TapDie(dice[1]);

        // Both picked dice glow yellow (a pair; magenta would be three) and show the bonus 2.
        foreach (int d in new[] { dice[0], dice[1] })
        {
            Assert.Equal(Color.yellow, DieController(d).ParticleFX.startColor);
            Assert.Equal(2, DieController(d).statusEffectMgr.GetComponent<Animator>().GetInteger("Effect"));
            Assert.True(DieController(d).launchedBullet.activeSelf);
        }
        Assert.Null(DieController(dice[2]).launchedBullet);
        Assert.Empty(EngineHost.Errors);
    }

    // ---------------------------------------------------------------- 3. flinging a spell

    static readonly string[] PaintedBoons = { "dice-ATTACKup", "dice-CRITup", "dice-ARMORup", "dice-SPEEDup" };

    static SpriteRenderer[] Overlays(PlayerAI u)
    {
        StatusPainter p = u.healthAnim;
        return new[] { p.weaponFX, p.critFX, p.armorFX, p.speedFX };
    }

    static bool InLane(PlayerAI u, int lane) { return Mathf.Abs(u.transform.position.x - BattleScene.LaneX[lane]) < 0.1f; }

    [Fact]
    public void SwipingTheSpellBallUpALaneBuffsTheSoldiersItCrosses()
    {
        StartArcade();
        UntilUnderway();
        int die = WaitForDice(s =>
        {
            for (int d = 1; d <= 3; d++)
                if (PaintedBoons.Contains(s[d - 1].name)) return new[] { d };
            return null;
        }, 20f)[0];
        int lane = die - 1;
        RunUntil(() => Units("Friendly").Any(u => InLane(u, lane) && u.transform.position.y > 1.5f), 10f);
        string spell = SpellShown(die).name;
        int slot = Array.IndexOf(PaintedBoons, spell);

        TapDie(die);
        GameObject ball = DieController(die).launchedBullet;
        Assert.NotNull(ball);
        EngineHost.Swipe(ScreenOf(ball.transform.position), ScreenOf(new Vector3(BattleScene.LaneX[lane], 8f, 0f)), 4);
        Assert.True(ball.GetComponent<BulletCommand>().bulletActive);
        EngineHost.Run(1.2f);

        List<PlayerAI> crossed = Units("Friendly").Where(u => InLane(u, lane)).ToList();
        Assert.NotEmpty(crossed);
        Assert.All(crossed, u =>
        {
            Assert.True(Overlays(u)[slot].enabled, spell);
            Assert.Equal(u.healthAnim.boonColor, Overlays(u)[slot].color);
        });
        Assert.All(Units("Friendly").Where(u => !InLane(u, lane)), u => Assert.False(Overlays(u)[slot].enabled));
        // The die that was fired spins again once its ball is spent.
        EngineHost.Run(1.5f);
        Assert.False(ball.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AFlungSpellPicksUpTheCoinItCrosses()
    {
        GameController gc = StartArcade();
        UntilUnderway();
        gc.SpawnTrapCoin(1);
        PowerUp coin = UnityEngine.Object.FindObjectOfType<PowerUp>();
        Assert.True(coin.pup.isCoin);
        int die = WaitForDice(s =>
        {
            for (int d = 1; d <= 3; d++)
                if (s[d - 1].colorGroup != "yellow") return new[] { d };
            return null;
        }, 20f)[0];
        int gold = GodController.arcGold;

        TapDie(die);
        GameObject ball = DieController(die).launchedBullet;
        EngineHost.Swipe(ScreenOf(ball.transform.position), ScreenOf(coin.transform.position), 4);
        EngineHost.Run(1f);

        Assert.True(coin == null);
        Assert.True(GodController.arcGold > gold);
        Assert.Equal(GodController.arcGold.ToString(), gc.pumc.goldText.text);
        Assert.Equal(GodController.arcGold, PlayerPrefs.GetInt("SAVEgoldCollected0"));
        Assert.Empty(EngineHost.Errors);
    }

    // ---------------------------------------------------------------- 4. chests, coins and power-up slots

    [Fact]
    public void TappingAChestFillsASlotTappingACoinPaysGoldAndTappingTheSlotSpendsIt()
    {
        GameController gc = StartArcade();
        UntilUnderway();
        gc.pumc.SpawnChest(new PowerUpBonus());
        PowerUp chest = UnityEngine.Object.FindObjectOfType<PowerUp>();
        gc.SpawnTrapCoin(1);
        PowerUp coin = UnityEngine.Object.FindObjectsOfType<PowerUp>().First(p => p != chest);
        string chestName = chest.pup.name;
        int score = GodController.arcScore;

        EngineHost.Tap(ScreenOf(chest.transform.position));
        Assert.True(chest == null);
        Assert.Equal(chestName, GodController.powerUP1bns.name);
        SpriteRenderer slot = gc.pumc.powerUP1.GetComponent<SpriteRenderer>();
        Assert.True(slot.enabled);
        Assert.Same(gc.powerUpSprites[GodController.powerUP1bns.spriteNum], slot.sprite);
        Assert.Equal(score + 10, GodController.arcScore);

        int coinAmt = coin.pup.coinAmt;
        EngineHost.Tap(ScreenOf(coin.transform.position));
        Assert.True(coin == null);
        Assert.Equal(coinAmt, GodController.arcGold);
        Assert.Equal(score + 10 + coinAmt, GodController.arcScore);

        Tap("PowerUp1");
        Assert.False(slot.enabled);
        Assert.Equal(0f, GodController.powerUP1bns.initTime);
        Assert.Null(GodController.powerUP1bns.name);
        Assert.Equal(score + 10 + coinAmt + 50 * (GodController.level + 1), GodController.arcScore);
        // An empty slot does nothing when tapped.
        Tap("PowerUp1");
        Assert.Equal(score + 10 + coinAmt + 50 * (GodController.level + 1), GodController.arcScore);
        Assert.Empty(EngineHost.Errors);
    }

    // ---------------------------------------------------------------- 5. traps and the skill column

    [Fact]
    public void TappingATrapFiresItsSpellAtTheUnitBesideIt()
    {
        GameController gc = StartArcade();
        UntilUnderway();
        PowerUpSpawner spawner = gc.powerUpSpawnerL.GetComponent<PowerUpSpawner>();
        // A friendly soldier in the left lane level with a trap spot just right of it.
        PlayerAI soldier = null;
        int spot = -1;
        RunUntil(() =>
        {
            foreach (PlayerAI u in Units("Friendly").Where(u => InLane(u, 0)))
                for (int i = 0; i < BattleScene.SpawnSpots.Length; i++)
                {
                    Vector3 p = BattleScene.SpawnSpots[i];
                    if (p.x == -1f && Mathf.Abs(p.y - u.transform.position.y - 0.3f) < 0.15f) { soldier = u; spot = i; return true; }
                }
            return false;
        }, 20f);
        Assert.NotNull(soldier);
        // Trap kind 2 casts the armor spell; facing 7 opens the left hit direction only.
        spawner.SpawnTrap(spot, 2, 7);
        Trap trap = UnityEngine.Object.FindObjectOfType<Trap>();
        int score = GodController.arcScore;

        EngineHost.Tap(ScreenOf(trap.transform.position));
        Assert.True(trap.beenClicked);
        Assert.Equal(score + 15, GodController.arcScore);
        EngineHost.Step();
        Assert.True(soldier.healthAnim.armorFX.enabled);
        Assert.Equal(soldier.healthAnim.boonColor, soldier.healthAnim.armorFX.color);
        // The spent trap goes away and frees its spot.
        EngineHost.Run(1.1f);
        Assert.True(trap == null);
        Assert.False(spawner.done[spot]);
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AFlashingCatapultTrapFiresOnTheHomeTowersUnlessTappedInTime(bool tapped)
    {
        GameController gc = StartArcade();
        UntilUnderway();
        gc.SpawnTrapCatapult(1);
        Trap trap = UnityEngine.Object.FindObjectOfType<Trap>();
        Assert.True(trap.FXbadtime.activeSelf);
        if (tapped)
        {
            EngineHost.Tap(ScreenOf(trap.transform.position));
            Assert.True(trap.beenClicked);
        }
        RunUntil(() => trap == null, 10.5f);
        Assert.True(trap == null);
        // Untapped, its time runs out and every enemy tower lobs a catapult shot down its lane.
        BallistaBullet[] shots = UnityEngine.Object.FindObjectsOfType<BallistaBullet>().Where(b => b.isCatapult).ToArray();
        Assert.Equal(tapped ? 0 : 3, shots.Length);
        Assert.All(shots, b => Assert.Equal("HomeTower", b.enemyTower));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AReadySkillCastOnAChosenLaneBuffsThatLaneThenCoolsDown()
    {
        BattleScene.RegisterSkill(1, "Battle Cry", true, 1, 10);
        GameController gc = StartArcade(skills: new[] { 1, -1, -1, -1 });
        UntilUnderway();
        // Half the cooldown after the start the skill is ready, and soldiers are in the middle lane.
        RunUntil(() => gc.cooldownClock >= 5 && Units("Friendly").Any(u => InLane(u, 1) && u.transform.position.y > 1f), 15f);
        Assert.Equal(string.Empty, gc.fsmc.skillUP[0].timerText.text);

        Tap("Skill1");
        Assert.True(gc.fsmc.columnSelectObj.gameObject.activeSelf);
        Assert.StartsWith("Battle Cry", gc.fsmc.columnSelectObj.columnSelectText.text);
        Tap("arrow-center");
        Assert.False(gc.fsmc.columnSelectObj.gameObject.activeSelf);
        List<PlayerAI> middle = Units("Friendly").Where(u => InLane(u, 1)).ToList();
        Assert.NotEmpty(middle);
        Assert.All(middle, u => Assert.True(u.healthAnim.weaponFX.enabled));
        Assert.All(Units("Friendly").Where(u => !InLane(u, 1)), u => Assert.False(u.healthAnim.weaponFX.enabled));

        // Cooling down: the button counts the seconds left and a tap does not open the chooser.
        EngineHost.Run(2f);
        Assert.Equal("8", gc.fsmc.skillUP[0].timerText.text);
        Tap("Skill1");
        Assert.False(gc.fsmc.columnSelectObj.gameObject.activeSelf);
        EngineHost.Run(8f);
        Assert.Equal(string.Empty, gc.fsmc.skillUP[0].timerText.text);
        Tap("Skill1");
        Assert.True(gc.fsmc.columnSelectObj.gameObject.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    // ---------------------------------------------------------------- 7. pause

    [Fact]
    public void PauseFreezesTheBattleResumeGoesOnAndExitLeavesForTheStartScreen()
    {
        StartArcade();
        UntilUnderway();
        EngineHost.Run(3f);

        Tap("Settings-Button");
        PauseMenu menu = UnityEngine.Object.FindObjectOfType<PauseMenu>();
        Assert.NotNull(menu);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("<color=red>Save\n<size=3>(Lose Level Progress)</size></color>", menu.exitText.text);
        Assert.False(menu.timedChest.activeSelf);
        Dictionary<PlayerAI, Vector3> at = Units("Friendly").Concat(Units("Enemy")).ToDictionary(u => u, u => u.transform.position);
        Assert.NotEmpty(at);
        EngineHost.Run(2f);
        Assert.All(at, kv => Assert.Equal(kv.Value, kv.Key.transform.position));
        Tap("VolumeLeft");
        Assert.Equal(0.8f, PlayerPrefs.GetFloat("SETsoundVolume"), 3);

        Tap("1BUTTONSresume");
        Assert.True(menu == null);
        Assert.Equal(1f, Time.timeScale);
        EngineHost.Run(0.5f);
        Assert.Contains(at, kv => kv.Key != null && kv.Key.transform.position != kv.Value);

        // Sent to the background, the game pauses the same way.
        EngineHost.ApplicationPause(true);
        EngineHost.Step();
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<PauseMenu>());
        Assert.Equal(0f, Time.timeScale);
        Tap("4BUTTONSexit");
        EngineHost.Step();
        Assert.Equal("StartGame", ActiveScene);
        Assert.False(GodController.UNDERWAY);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(EngineHost.Errors);
    }

    // ---------------------------------------------------------------- 6. how a match ends

    /// <summary>Fills power-up slot n with this power-up, as a restored run or a picked-up chest leaves it.</summary>
    static void Slot(int n, int powerUp)
    {
        PowerUpBonus slot = new[] { GodController.powerUP1bns, GodController.powerUP2bns, GodController.powerUP3bns, GodController.powerUP4bns }[n - 1];
        slot.Clone(GodController.PowerUpStats[powerUp]);
        slot.initTime = 10f;
    }

    [Fact]
    public void WhenTheEnemyTowersFallTheSoldiersReachTheCastleAndTheLevelIsWonFlawlessly()
    {
        GameController gc = StartArcade(level: 2);
        UntilUnderway();
        EngineHost.Run(2f);
        // Every enemy tower takes a deadly hit (a spell or a bolt: attacker 1).
        foreach (TowerAI t in EnemyTowers()) t.Damage(999999, 0, 1, null);
        EngineHost.Run(0.6f);
        Assert.All(EnemyTowers(), t => Assert.True(t == null));
        Assert.Equal(3, PlayerPrefs.GetInt("SAVEtowerskilled0"));

        // The soldiers march on to the enemy castle; the countdown starts and the level is won.
        CountdownText countdown = null;
        RunUntil(() => (countdown = UnityEngine.Object.FindObjectOfType<CountdownText>()) != null, 30f);
        Assert.NotNull(countdown);
        Assert.Contains("<size=33>6</size>", countdown.timerText.text);
        RunUntil(() => ActiveScene != "ArcadeGo", 8f);
        Assert.Equal("ArcadeVictory", ActiveScene);
        Assert.Equal(2, GodController.arcVictory);
        Assert.False(GodController.UNDERWAY);
        Assert.Empty(EngineHost.Errors);
    }

    // ================================================================ rules

    // ---- a colour match's bonus

    /// <summary>How much a unit grows for its bonuses (PlayerAI.MushroomSize): weapon/10 + crit/20 ..., 3% each.</summary>
    static float Growth(PlayerAI u) { return u.childSprite.transform.localScale.x; }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    public void MatchingDiceStrengthenTheSpellAndKeepABoonOffTheEnemy(int matched)
    {
        GameController gc = StartArcade();
        DiceMasterControl dmc = gc.diceControl.GetComponent<DiceMasterControl>();
        // Blue dice only (as the tutorial sets them): attack up (+5 weapon) or crit up (+3 crit).
        dmc.diceMode = DiceMasterControl.DiceMode.Blues;
        UntilUnderway();
        WaitForDice(s => s.All(b => b.colorGroup == "blue") ? new int[0] : null, 20f);
        // Friendly and enemy soldiers in the middle lane, in the ball's way.
        RunUntil(() => Units("Friendly").Any(u => InLane(u, 1) && u.transform.position.y > 1.5f)
            && Units("Enemy").Any(u => InLane(u, 1) && u.transform.position.y < 8.5f), 10f);
        BulletBonus spell = SpellShown(2);
        int[] order = { 2, 1, 3 };
        for (int i = 0; i < matched; i++) TapDie(order[i]);

        GameObject ball = DieController(2).launchedBullet;
        EngineHost.Swipe(ScreenOf(ball.transform.position), ScreenOf(new Vector3(0f, 8f, 0f)), 4);
        EngineHost.Run(1f);

        float mult = matched == 3 ? 3f : matched == 2 ? 1.5f : 1f;
        float size = spell.bnsWeapon != 0 ? (int)(spell.bnsWeapon * mult) / 10f : (int)(spell.bnsCrit * mult) / 20f;
        List<PlayerAI> friends = Units("Friendly").Where(u => InLane(u, 1) && u.transform.position.y > 0.6f).ToList();
        Assert.NotEmpty(friends);
        Assert.All(friends, u => Assert.Equal(1f + size * 0.03f, Growth(u), 4));
        // Unmatched, a boon helps the enemy too; matched, only the caster's side.
        List<PlayerAI> enemies = Units("Enemy").Where(u => InLane(u, 1) && u.transform.position.y < 8f).ToList();
        Assert.NotEmpty(enemies);
        Assert.All(enemies, u => Assert.Equal(matched < 2 ? 1f + size * 0.03f : 1f, Growth(u), 4));
        Assert.Empty(EngineHost.Errors);
    }

    // ---- units and towers

    [Fact]
    public void AUnitStillDiesAfterTheTowerItWasLeavingFalls()
    {
        StartArcade();
        UntilUnderway();
        // An enemy unit just out of its tower, still passing through it.
        PlayerAI unit = null;
        RunUntil(() => (unit = Units("Enemy").FirstOrDefault(u => InLane(u, 0) && u.atHome)) != null, 5f);
        Assert.NotNull(unit);
        EnemyTowers()[0].Damage(999999, 0, 1, null);
        EngineHost.Run(0.6f);
        Assert.True(GameController.current.enemyTower1 == null);
        int lost = GodController.eCasualties[0];

        unit.Damage(999, 0, null, 3);
        EngineHost.Step();
        Assert.True(unit == null);
        Assert.Equal(lost + 1, GodController.eCasualties[0]);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>An animation under AnimationWait is held from the scene's start until its wait time is up, then plays.</summary>
    [Fact]
    public void AnAnimationIsHeldUntilItsWaitTimeThenPlays()
    {
        GameObject fx = new GameObject("TowerFX");
        Animator anim = fx.AddComponent<Animator>();
        fx.AddComponent<AnimationWait>().waitTime = 1f;
        EngineHost.Run(0.5f);
        Assert.False(anim.enabled);
        EngineHost.Run(1f);
        Assert.True(anim.enabled && anim.GetBool("playing"));
    }

    // ---- a spell's effect on a unit

    /// <summary>A friendly soldier from the towers' prefab, alone at the right edge of row 3.</summary>
    static PlayerAI Recruit(bool marching)
    {
        GameObject prefab = Resources.Load("soldiers/2Player/2PFriendlyHumanSoldier") as GameObject;
        // Just under the home castle it stands still against it; higher up it marches.
        Vector3 at = marching ? new Vector3(3.2f, 0.5f, -0.29f) : new Vector3(3.2f, -2.2f, -0.29f);
        PlayerAI u = ((GameObject)UnityEngine.Object.Instantiate(prefab, at, Quaternion.identity)).GetComponent<PlayerAI>();
        u.rowRef = 3;
        EngineHost.Run(0.1f);
        return u;
    }

    static BulletBonus Spell(string name, string faction = null)
    {
        BulletBonus b = new BulletBonus();
        b.Clone(GodController.BulletStats.First(x => x.name == name));
        b.faction = faction;
        return b;
    }

    [Theory]
    [InlineData("armor")]
    [InlineData("speed")]
    [InlineData("heal")]
    [InlineData("poison")]
    [InlineData("nullify")]
    [InlineData("doom")]
    [InlineData("doom cleared")]
    public void ASpellChangesTheUnitItReaches(string effect)
    {
        GameController gc = StartArcade();
        // (Nullify counts a stripped effect as started at time 0, so it needs a game running for
        // longer than an effect lasts, as any real one is.)
        if (effect == "nullify") RunUntil(() => Time.time > 11f, 10f);
        // An arcade soldier keeps its prefab's stats: 100 hp, speed 2, no armor.
        PlayerAI u = Recruit(effect == "speed" || effect == "nullify");
        Assert.Equal(100f, u.hp);
        Rigidbody body = u.GetComponent<Rigidbody>();
        switch (effect)
        {
            case "armor":
                // +3 armor takes 3 + 1 more off a hit: an exact 20 (never doubled) is 20 - 4.
                u.InfectUnit(Spell("dice-ARMORup"), true);
                u.Damage(20, 0, null, 3);
                Assert.Equal(100f - 16f, u.hp);
                Assert.True(u.healthAnim.armorFX.enabled);
                break;
            case "speed":
                Assert.Equal(2f, body.velocity.y, 3);
                u.InfectUnit(Spell("dice-SPEEDup"), true);
                EngineHost.Step();
                Assert.Equal(2.1f, body.velocity.y, 3);
                break;
            case "heal":
                // +5 every 2 seconds, never above the unit's full health (an exact 10 takes 10).
                u.Damage(10, 0, null, 3);
                Assert.Equal(90f, u.hp);
                u.InfectUnit(Spell("dice-HEALTHup"), true);
                EngineHost.Run(1f);
                Assert.Equal(95f, u.hp);
                EngineHost.Run(8f);
                Assert.Equal(100f, u.hp);
                break;
            case "poison":
                // -5 every 2 seconds while it lasts (10 seconds): five times.
                u.InfectUnit(Spell("dice-healthDOWN"), true);
                EngineHost.Run(12f);
                Assert.Equal(100f - 25f, u.hp);
                break;
            case "nullify":
                u.InfectUnit(Spell("dice-ATTACKup"), true);
                u.InfectUnit(Spell("dice-SPEEDup"), true);
                EngineHost.Step();
                Assert.Equal(1f + (5 / 10f + 0.1f / 0.2f) * 0.03f, Growth(u), 4);
                Assert.Equal(2.1f, body.velocity.y, 3);
                // Unmatched, it strips every effect: the unit shrinks back and slows down.
                u.InfectUnit(Spell("dice-nullify"), true);
                EngineHost.Run(0.5f);
                Assert.Equal(1f, Growth(u), 4);
                Assert.Equal(2f, body.velocity.y, 3);
                break;
            case "doom":
                // The skull shows; when the 10 seconds run out the unit dies.
                gc.DeployDoom();
                EngineHost.Run(1f);
                Assert.True(u.healthAnim.doomFX.enabled);
                EngineHost.Run(10f);
                Assert.True(u == null);
                Assert.Equal(1, GodController.fCasualties[2]);
                break;
            case "doom cleared":
                // A spell of the unit's own side flung over it lifts the doom.
                gc.DeployDoom();
                EngineHost.Run(1f);
                u.InfectUnit(Spell("dice-ATTACKup", "Friendly"), true);
                EngineHost.Run(10f);
                Assert.False(u == null);
                Assert.False(u.healthAnim.doomFX.enabled);
                Assert.Equal(0, GodController.fCasualties[2]);
                break;
        }
        Assert.Empty(EngineHost.Errors);
    }

    // ---- tower damage and the caps

    [Theory]
    [InlineData(2, 200, 0, 1, 199, 199f, false)]   // a bolt or spell: the roll as it comes
    [InlineData(2, 200, 1, 1, 199, 398f, false)]   // a roll within crit of the top counts double
    [InlineData(2, 200, 1, 0, 199, 100f, false)]   // a soldier's blow (attacker 0) does at most 100
    [InlineData(2, 80, 0, 0, 79, 79f, false)]
    [InlineData(6, 200, 0, 1, 199, 199f, false)]   // from level 6 the first hit raises the ballista
    [InlineData(2, 700, 0, 99, 699, 699f, true)]   // a fireball (attacker 99) that fells the tower earns the medal
    public void ATowerLosesTheRolledDamage(int level, int dmg, int crit, int attacker, int mindmg, float lost, bool falls)
    {
        StartArcade(level: level);
        EngineHost.Step();
        TowerAI tower = EnemyTowers()[0];
        Assert.Equal(600f, tower.hp);

        tower.Damage(dmg, crit, attacker, null, mindmg);
        Assert.Equal(600f - lost, tower.hp);
        Assert.Equal(level > 5, tower.ballistaRef.GetComponent<BallistaAI>().isActive);
        if (!falls)
        {
            Assert.Equal("towerhp" + (int)((600f - lost) / 600f * 10f), tower.healthBar.sprite.name);
            EngineHost.Run(0.6f);
            Assert.False(tower == null);
        }
        else
        {
            EngineHost.Run(0.6f);
            Assert.True(tower == null);
            Assert.True(GameController.current.enemyTower1 == null);
            Assert.Equal(level * 500, GodController.arcScore);
            Assert.True(GodController.GetBool("AtowerFireball"));
        }
        Assert.Empty(EngineHost.Errors);
    }

    // ---- the win and loss rule and its tie-break

    [Theory]
    [InlineData(3, 0, "ArcadeVictory", 2)]   // all enemy towers down, none of ours: flawless
    [InlineData(2, 0, "ArcadeVictory", 1)]
    [InlineData(3, 1, "ArcadeVictory", 1)]
    [InlineData(2, 1, "ArcadeVictory", 0)]
    [InlineData(0, 2, "ArcadeRetry", -1)]
    [InlineData(3, 2, "ArcadeRetry", -1)]    // both sides under two towers: the loss is seen first
    public void TheSideLeftWithFewerThanTwoTowersLoses(int enemyDown, int homeDown, string scene, int arcVictory)
    {
        GameController gc = StartArcade();
        EngineHost.Step();
        for (int i = 0; i < enemyDown; i++) EnemyTowers()[i].Damage(999999, 0, 1, null);
        for (int i = 0; i < homeDown; i++) HomeTowers()[i].Damage(999999, 0, 1, null);
        EngineHost.Run(0.6f);

        // What a soldier reaching a castle asks.
        gc.GameCheck();
        CountdownText countdown = UnityEngine.Object.FindObjectOfType<CountdownText>();
        Assert.Contains("<size=33>" + (homeDown >= 2 ? 7 : 6) + "</size>", countdown.timerText.text);
        RunUntil(() => ActiveScene != "ArcadeGo", 8f);
        Assert.Equal(scene, ActiveScene);
        if (arcVictory >= 0) Assert.Equal(arcVictory, GodController.arcVictory);
        else Assert.False(GodController.voluntaryDefeat);
        Assert.False(GodController.UNDERWAY);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>Round 1 of a best-of-3 two-player match (humans against humans) in the 2Player scene.</summary>
    static GameController StartTwoPlayer()
    {
        BattleScene.Assets();
        Launch();
        GodController.numRounds = 3;
        GodController.timeLimitMinutes = 3;
        GodController.InitTwoPlayerMode();
        GodController.level = 1;
        GodController.difficulty = 0;
        GodController.botTowerLeftArmy = GodController.botTowerCenterArmy = GodController.botTowerRightArmy = 1;
        GodController.topTowerLeftArmy = GodController.topTowerCenterArmy = GodController.topTowerRightArmy = 3;
        GodController.SetUnderway(false);
        OnScene("2Player", BattleScene.Build);
        Load("2Player");
        EngineHost.Step();
        return GameController.current;
    }

    [Theory]
    [InlineData(2, 1, 9, 0, 1)]    // more towers left wins, whatever the losses
    [InlineData(2, 2, 5, 3, -1)]   // as many towers: the side that lost more units loses
    [InlineData(2, 2, 3, 5, 1)]
    [InlineData(2, 2, 4, 4, 0)]    // and all even is a draw
    public void ATwoPlayerRoundGoesToTheSideWithMoreTowersThenFewerLosses(int enemyDown, int homeDown, int friendlyLost, int enemyLost, int result)
    {
        GameController gc = StartTwoPlayer();
        for (int i = 0; i < enemyDown; i++) EnemyTowers()[i].Damage(999999, 0, 1, null);
        for (int i = 0; i < homeDown; i++) HomeTowers()[i].Damage(999999, 0, 1, null);
        EngineHost.Run(0.6f);
        GodController.friendlyCasualties = friendlyLost;
        GodController.enemyCasualties = enemyLost;

        gc.GameCheck();
        RunUntil(() => ActiveScene != "2Player", 8f);
        Assert.Equal("2PBreak", ActiveScene);
        Assert.Equal(result, GodController.latestResult);
        Assert.Equal(result == 1 ? 1 : 0, GodController.friendWins);
        Assert.Equal(result == -1 ? 1 : 0, GodController.enemyWins);
        Assert.Empty(EngineHost.Errors);
    }

    // ---- power-up slot use

    [Theory]
    [InlineData(1)]    // ballistas rise on our towers
    [InlineData(2)]    // yellow dice only
    [InlineData(3)]    // our towers send champions only
    [InlineData(4)]    // enemy units slowed to a stop
    [InlineData(5)]    // our units healed
    [InlineData(6)]    // enemy units poisoned
    [InlineData(7)]    // enemy champions killed
    [InlineData(8)]    // our units sped up
    [InlineData(9)]    // our towers repaired
    [InlineData(10)]   // our catapults fire
    [InlineData(11)]   // traps appear
    public void TappingAFilledSlotSpendsItsPowerUp(int powerUp)
    {
        GameController gc = StartArcade();
        Slot(2, powerUp);
        // (For the champion killer, the enemy towers' first units are champions.)
        if (powerUp == 7) gc.SetNextChampion("Enemy", 99);
        UntilUnderway();
        EngineHost.Run(1.5f);
        foreach (TowerAI t in HomeTowers()) t.Damage(100, 0, 1, null, 99);
        Assert.All(HomeTowers(), t => Assert.Equal(501f, t.hp));
        List<PlayerAI> friends = Units("Friendly"), enemies = Units("Enemy");
        Assert.NotEmpty(friends);
        Assert.NotEmpty(enemies);
        int score = GodController.arcScore;
        int enemyLosses = GodController.enemyCasualties;

        Tap("PowerUp2");
        EngineHost.Step();
        Assert.False(gc.pumc.powerUP2.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(0f, GodController.powerUP2bns.initTime);
        // 50 a level for the power-up (and the usual 2 a level for each enemy unit killed meanwhile).
        Assert.Equal(score + 50 * (GodController.level + 1) + 2 * GodController.level * (GodController.enemyCasualties - enemyLosses), GodController.arcScore);
        Assert.NotNull(GameObject.Find("Notice" + (powerUp == 1 ? 11 : powerUp - 1) + "(Clone)"));
        switch (powerUp)
        {
            case 1:
                Assert.All(HomeTowers(), t => Assert.True(t.ballistaRef.GetComponent<BallistaAI>().isActive));
                Assert.All(EnemyTowers(), t => Assert.False(t.ballistaRef.GetComponent<BallistaAI>().isActive));
                break;
            case 2:
                Assert.Equal(DiceMasterControl.DiceMode.Yellows, gc.diceControl.GetComponent<DiceMasterControl>().diceMode);
                break;
            case 3:
                Assert.All(HomeTowers(), t => Assert.True(t.championsOnly));
                Assert.All(EnemyTowers(), t => Assert.False(t.championsOnly));
                break;
            case 4:
                Assert.All(enemies.Where(u => u != null), u => Assert.Equal(Vector3.zero, u.GetComponent<Rigidbody>().velocity));
                break;
            case 5:
                Assert.All(friends.Where(u => u != null), u => Assert.True(Growth(u) > 1f));
                Assert.All(enemies.Where(u => u != null), u => Assert.Equal(1f, Growth(u)));
                break;
            case 6:
                Assert.All(enemies.Where(u => u != null), u => Assert.True(Growth(u) < 1f));
                Assert.All(friends.Where(u => u != null), u => Assert.Equal(1f, Growth(u)));
                break;
            case 7:
                Assert.Contains(enemies, u => u.isChampion);
                EngineHost.Run(0.5f);
                Assert.DoesNotContain(Units("Enemy"), u => u.isChampion);
                Assert.True(GodController.enemyCasualties > enemyLosses);
                break;
            case 8:
                Assert.All(friends.Where(u => u != null), u => Assert.True(Growth(u) > 1f));
                break;
            case 9:
                Assert.All(HomeTowers(), t => Assert.Equal(660f, t.hp, 3));
                break;
            case 10:
                Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<BallistaBullet>().Count(b => b.isCatapult));
                break;
            case 11:
                Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Trap>().Length);
                break;
        }
        Assert.Empty(EngineHost.Errors);
    }

    // ---- every minute, and the stalemate

    [Fact]
    public void EveryMinuteOfPlayTheSpellsGrowStrongerAndTheTowersSpawnSlower()
    {
        // The minute clock runs with the skill column.
        BattleScene.RegisterSkill(1, "Battle Cry", true, 1, 10);
        GameController gc = StartArcade(skills: new[] { 1, -1, -1, -1 });
        UntilUnderway();
        Assert.Equal(5, GodController.BulletStats[1].bnsWeapon);
        float frame = EngineHost.FrameTime;
        try
        {
            EngineHost.FrameTime = 0.1f;
            RunUntil(() => gc.cooldownClock >= 60, 70f);
        }
        finally { EngineHost.FrameTime = frame; }
        EngineHost.Step();

        Assert.NotNull(GameObject.Find("Notice10(Clone)"));
        // One level of bullets: +25%.
        Assert.Equal(6, GodController.BulletStats[1].bnsWeapon);
        Assert.Equal(62, GodController.BulletStats[4].damage);
        Assert.All(HomeTowers().Concat(EnemyTowers()), t => Assert.Equal(4f, t.speed));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AGameCheckWithTheLanesEmptyStartsTheNineSecondStalemateCountdown()
    {
        // Before any unit is out, no lane has units and (outside a campaign) none has any to spawn.
        GameController gc = StartArcade();
        EngineHost.Step();
        gc.GameCheck();
        CountdownText countdown = UnityEngine.Object.FindObjectOfType<CountdownText>();
        Assert.Contains("<size=33>9</size>", countdown.timerText.text);
        // As written, a stalemate always ends through the campaign ending: even towers are a draw.
        RunUntil(() => ActiveScene != "ArcadeGo", 11f);
        Assert.Equal("CampaignPostBattle", ActiveScene);
        Assert.Equal(0, GodController.latestResult);
        Assert.Equal(0, GodController.arcVictory);
        Assert.Empty(EngineHost.Errors);
    }
}
