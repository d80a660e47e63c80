using System;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules of the classes that were missing that the battles and the upgrade screen rest on:
/// what a dice match does to a spell, copying and emptying spells and power-up slots, and paying
/// for a tower upgrade.
/// </summary>
public class MissingClassTests : GameTest
{

    /// <summary>
    /// A spell from the table with the die bonus applied, as a flung bullet takes it
    /// (BulletCommand.SendBulletStats: Clone, then ApplyBonuses with the number of matching dice).
    /// targetType 0 hits both sides, 1 only the caster's, 2 only the other side.
    /// </summary>
    [Theory]
    [InlineData(1, 1, 0, 5, 0, 0)]          // attack up, unmatched: helps both sides
    [InlineData(1, 2, 0, 7, 1, 0)]          // two of a kind: 150%, and only the caster's side
    [InlineData(1, 3, 0, 15, 1, 0)]         // three of a kind: 300%
    [InlineData(0, 2, 0, -7, 2, 0)]         // attack down, matched: only the other side
    [InlineData(4, 3, 150, 0, 2, 0)]        // fireball: damage 300%
    [InlineData(7, 3, 100000, 0, 2, 0)]     // reaper: still the kill marker, matched only the enemy
    [InlineData(12, 2, 0, 0, 0, 2)]         // nullify, matched: banes off friends, boons off foes
    public void AMatchStrengthensASpellAndAimsIt(int entry, int dice, int damage, int weapon, int targetType, int nullify)
    {
        BulletBonus bullet = new BulletBonus();
        bullet.Clone(GodController.BulletStats[entry]);

        bullet.ApplyBonuses(dice);

        Assert.Equal(damage, bullet.damage);
        Assert.Equal(weapon, bullet.bnsWeapon);
        Assert.Equal(targetType, bullet.targetType);
        Assert.Equal(nullify, bullet.isNullify);
        Assert.Equal(dice, bullet.amount);
    }

    /// <summary>Gives every public field a value that no new instance has.</summary>
    static object Filled(Type type)
    {
        object o = Activator.CreateInstance(type);
        int n = 2;
        foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            n++;
            object v;
            if (f.FieldType == typeof(string)) v = "v" + n;
            else if (f.FieldType == typeof(int)) v = n;
            else if (f.FieldType == typeof(float)) v = n + 0.5f;
            else if (f.FieldType == typeof(bool)) v = true;
            else if (f.FieldType == typeof(Color)) v = new Color(0.1f * n, 0.2f, 0.3f, 0.4f);
            else if (f.FieldType == typeof(GameObject)) v = EngineHost.Prefab("fx" + n);
            else if (f.FieldType == typeof(AudioClip)) v = new AudioClip { name = "clip" + n };
            else throw new InvalidOperationException("no test value for " + f.FieldType);
            f.SetValue(o, v);
        }
        return o;
    }

    [Theory]
    [InlineData(typeof(BulletBonus))]
    [InlineData(typeof(PowerUpBonus))]
    public void CloneCopiesEveryField(Type type)
    {
        object source = Filled(type);
        object copy = Activator.CreateInstance(type);

        type.GetMethod("Clone").Invoke(copy, new[] { source });

        foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            Assert.True(Equals(f.GetValue(source), f.GetValue(copy)), type.Name + "." + f.Name + " was not copied");
    }

    /// <summary>
    /// A pooled bullet and a spent power-up slot are emptied for reuse: nothing of the last use
    /// may carry over (a slot's name and sprite would show its icon again).
    /// </summary>
    [Theory]
    [InlineData(typeof(BulletBonus), "ClearStats")]
    [InlineData(typeof(PowerUpBonus), "Clear")]
    public void EmptyingLeavesNothingOfTheLastUse(Type type, string method)
    {
        object used = Filled(type);
        object fresh = Activator.CreateInstance(type);

        type.GetMethod(method).Invoke(used, null);

        foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            Assert.True(Equals(f.GetValue(fresh), f.GetValue(used)), type.Name + "." + f.Name + " kept " + f.GetValue(used));
    }

    static UILabel Label(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<UILabel>();
    }

    /// <summary>
    /// The goblin tower of the MyUpgrades screen with its free-traps node: two levels, the first for
    /// 100 gold and 5 winwood, the second for 300 gold.
    /// </summary>
    static TowerTree GoblinTower()
    {
        using (EngineHost.Building())
        {
            TowerTree tower = new GameObject("GoblinTower").AddComponent<TowerTree>();
            tower.towerText = "Goblin Tower";
            tower.towerLabel = Label("TowerLabel", tower.transform);
            UnlockNode node = new GameObject("FreeTraps").AddComponent<UnlockNode>();
            node.transform.SetParent(tower.transform);
            node.tower = 0;
            node.node = 0;
            node.levelLabel = Label("Level", node.transform);
            node.costView = new GameObject("Cost").AddComponent<ResourceView>();
            node.costView.resourceText = new UILabel[5];
            for (int i = 0; i < 5; i++) node.costView.resourceText[i] = Label("Cost" + i, node.costView.transform);
            node.upgrades = new FeatureUnlock[2];
            int[] gold = { 100, 300 };
            for (int i = 0; i < 2; i++)
            {
                node.upgrades[i] = new GameObject("Level" + (i + 1)).AddComponent<FeatureUnlock>();
                node.upgrades[i].value = i + 1;
                node.upgrades[i].cost = new UpgradeResource { gold = gold[i], winwood = i == 0 ? 5 : 0 };
            }
            tower.nodes = new[] { node };
            return tower;
        }
    }

    [Theory]
    [InlineData("99|5|0|0|0", false, "99|5|0|0|0")]     // a gold short
    [InlineData("500|4|0|0|0", false, "500|4|0|0|0")]   // enough gold, a winwood short
    [InlineData("120|5|7|0|0", true, "20|0|7|0|0")]     // both covered: paid and saved
    public void ATowerUpgradeIsBoughtOnlyWhenEveryResourceCoversItsCost(string wallet, bool bought, string after)
    {
        PlayerPrefs.SetString("UPGRADEresources", wallet);
        GodController.InitStartup();
        TowerTree tower = GoblinTower();
        EngineHost.Step();
        tower.ShowUnlocks();
        UILabel level = tower.nodes[0].levelLabel;
        Assert.Equal("Level 0/2\nNext: 1", level.text);
        Assert.Equal("100", tower.nodes[0].costView.resourceText[0].text);

        Assert.Equal(bought, tower.BuyUnlock(0));

        UpgradeResource w = GodController.upgradeResource;
        Assert.Equal(after, w.gold + "|" + w.winwood + "|" + w.trimetal + "|" + w.chronoseal + "|" + w.bossbeam);
        Assert.Equal(after, PlayerPrefs.GetString("UPGRADEresources"));
        Assert.Equal(bought ? "Level 1/2\nNext: 2" : "Level 0/2\nNext: 1", level.text);
        Assert.Equal(bought ? "300" : "100", tower.nodes[0].costView.resourceText[0].text);
        Assert.Equal(bought ? "Goblin Tower\nLevel: 1" : "Goblin Tower\nLevel: 0", tower.towerLabel.text);
        if (bought) Assert.Equal(1, tower.GetValue(0));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheAdFreeClockCountsTheBoughtTimeDownEvenWhilePausedAndHidesAtZero()
    {
        PlayerPrefs.SetInt("ADfreeSeconds", 3);
        Launch();
        Assert.Contains("Ad Free 0:02", StartScenes.Shown());

        Time.timeScale = 0f;
        EngineHost.Run(1.5f);

        Assert.Equal(0, GodController.adfreeSeconds);
        Assert.Equal(0, PlayerPrefs.GetInt("ADfreeSeconds", -1));
        Assert.DoesNotContain(StartScenes.Shown(), t => t.StartsWith("Ad Free"));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// The CampaignPreBattle screen starts the battle with the army it shows: the army's columns
    /// (not what the last battle left in them) and the campaign's difficulty go to the battle.
    /// </summary>
    [Fact]
    public void ThePreBattleScreenStartsTheCampaignBattleWithTheArmy()
    {
        OnScene("CampaignPreBattle", () => CampaignBattleScenes.PreBattle());
        OnScene("CampaignCombat", () => { });
        Launch();
        Adventure adventure = UnlockScenes.Campaign();
        adventure.army.col1num = 12;
        adventure.army.col2num = 8;
        adventure.army.col3num = 5;
        adventure.difficulty = 2;
        GodController.friendCol = new[] { 3, 0, 1 };
        GodController.battleType = GodController.BattleType.Mining;

        Load("CampaignPreBattle");
        EngineHost.Run(0.5f);
        Tap("Button-StartBattle");
        EngineHost.Step();

        Assert.Equal("CampaignCombat", ActiveScene);
        Assert.Equal(new[] { 12, 8, 5 }, GodController.friendCol);
        Assert.Equal(2, GodController.difficulty);
        Assert.Equal(GodController.GameType.Campaign, GodController.gameType);
        Assert.Empty(EngineHost.Errors);
    }
}
