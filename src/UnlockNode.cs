using UnityEngine;

/// <summary>
/// One node of a tower's upgrade tree: a row of levels bought one after another with upgrade
/// resources. The node keeps no save of its own: the levels bought are read back from the stat
/// that UpgradeDirector sets from GetValue and saves (UPGRADE* keys, buyValue/sellValue).
/// </summary>
public class UnlockNode : MonoBehaviour
{
    /// <summary>
    /// Which stat this node raises, as UpgradeDirector.HandleUpgrade numbers them: tower 0 goblin,
    /// 1 arcane, 2 campaign; node 0 to 3.
    /// </summary>
    public int tower;
    public int node;
    /// <summary>
    /// The levels in order. Each value is the stat after that level is bought, so values rise
    /// from level to level; cost is what the level takes from GodController.upgradeResource.
    /// </summary>
    public FeatureUnlock[] upgrades;
    public UILabel levelLabel;
    public ResourceView costView;

    private int level;  // levels bought

    /// <summary>
    /// Awake runs when the tower screen is first shown, before TowerTree.ShowUnlocks calls
    /// ShowNextUpgrade.
    /// </summary>
    void Awake()
    {
        int current = CurrentValue();
        level = 0;
        while (level < upgrades.Length && upgrades[level].GetValueInt() <= current)
        {
            level++;
        }
    }

    /// <summary>
    /// Shows the level reached and the next level's value and cost; the cost view shows MAX once
    /// every level is bought.
    /// </summary>
    public void ShowNextUpgrade()
    {
        if (NextUpgradeAvail())
        {
            levelLabel.text = "Level " + level + "/" + upgrades.Length + "\nNext: " + upgrades[level].GetValue();
            costView.UpdateResources(upgrades[level].cost);
        }
        else
        {
            levelLabel.text = "Level " + level + "/" + upgrades.Length;
            costView.UpdateResources(null);
        }
    }

    /// <summary>
    /// The stat value of the last level bought, read by UpgradeDirector right after BuyUnlock.
    /// </summary>
    public int GetValue()
    {
        return upgrades[level - 1].GetValueInt();
    }

    public bool NextUpgradeAvail()
    {
        return level < upgrades.Length;
    }

    /// <summary>
    /// Pays the next level from GodController.upgradeResource and saves the wallet. Returns false,
    /// spending nothing, when the player cannot pay for every resource or the node is maxed.
    /// </summary>
    public bool BuyUnlock()
    {
        if (NextUpgradeAvail() && upgrades[level].BuyFeature())
        {
            GodController.upgradeResource.SaveGame();
            level++;
            ShowNextUpgrade();
            return true;
        }
        return false;
    }

    int CurrentValue()
    {
        if (tower == 0)
        {
            switch (node)
            {
                case 0: return GodController.freeTrapsNum;
                case 1: return GodController.freeChestSpeed;
                case 2: return GodController.freeArcadeGold;
                case 3: return GodController.freeCampaignGold;
            }
        }
        else if (tower == 1)
        {
            switch (node)
            {
                case 0: return GodController.buyValue.winwood;
                case 1: return GodController.buyValue.trimetal;
                case 2: return GodController.buyValue.chronoseal;
                case 3: return GodController.buyValue.bossbeam;
            }
        }
        else if (tower == 2)
        {
            switch (node)
            {
                case 0: return GodController.freeCampaignTroops;
                case 1: return GodController.freeStartingArtifacts;
                case 2: return GodController.freeTrapSkillCost;
                case 3: return GodController.freeStartingPowerups;
            }
        }
        return 0;
    }
}
