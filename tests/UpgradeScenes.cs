using TMPro;
using UnityEngine;
using static CampaignScenes;
using Object = UnityEngine.Object;

/// <summary>
/// The scenes of the upgrade and contract jobs, as Unity would load them.
///
/// MyUpgrades: the tutorial's upgrade screen (TutorialScenes.MyUpgrades) with what the jobs use:
/// four nodes on each tower (three levels each; level L, from 1, gives L·step of the node's stat
/// for 100·L gold, and the fourth node also L bossbeam; steps: Goblin traps 1, chest speed 10,
/// arcade gold 25, campaign gold 50; Arcane 100 conversion points each; Campaign troops 5,
/// artifacts 1, trap/skill discount 10, power-ups 1), six skills (16 to 21) on pages of four, the
/// token chest screen (SpendTokens with its chest prefab and dialog) and the four conversion rows.
///
/// CampaignPreBattle: the pre-battle screen with its Button-CONTRACT and Button-StartBattle and the
/// arcade shop's contract popup (24 contracts, contract n of type n; 18 to 23 campaign-only).
///
/// UnlockContracts: FreeContractDirector with five contract chests (Chest1..Chest5, hidden until
/// dealt), Button-Deal and Button-Back.
/// </summary>
public static class UpgradeScenes
{
    static readonly int[,] Steps = { { 1, 10, 25, 50 }, { 100, 100, 100, 100 }, { 5, 1, 10, 1 } };

    public static UpgradeDirector MyUpgrades()
    {
        UpgradeDirector ud = TutorialScenes.MyUpgrades();
        for (int t = 0; t < 3; t++) ud.towers[t].nodes = Nodes(t, ud.towers[t].transform);
        ud.upgradeWindow.SetActive(false);
        ud.unlockAllContainer.SetActive(false);

        ud.pageLength = 4;
        ud.skillIndex.allSkills = new Skill[6];
        for (int i = 0; i < 6; i++)
        {
            Skill s = EngineHost.Prefab("Skill" + (16 + i)).AddComponent<Skill>();
            s.skillNum = 16 + i;
            s.skillname = "Skill " + (16 + i);
            s.description = "What skill " + (16 + i) + " does.";
            s.skillPic = new Sprite { name = "skill" + (16 + i) };
            ud.skillIndex.allSkills[i] = s;
        }
        ud.skillPortraits = new SkillChoice[8];
        for (int i = 0; i < 8; i++) ud.skillPortraits[i] = new SkillChoice { skillport = ArcadeScenes.Portrait(Child("ShowSkill" + (i + 1), ud.skillBoxes.transform)) };
        ud.skillDescription.skillDescriptionLabel = Label("SkillText", ud.skillDescription.transform);

        SpendTokens st = ud.spendtokens;
        Transform screen = st.transform;
        st.parentDirector = ud;
        st.headerLabel = Label("TokenHeader", screen);
        st.tokenLabel1 = Label("SpendToken", screen);
        st.tokenLabel2 = Label("TokensLeft", screen);
        st.unlocksLeftLabel = Label("UnlocksLeft", screen);
        st.chestopenLabel = Label("ChestOpen", screen);
        st.dialogbox = Child("TokenDialog", screen).AddComponent<ViewSkillDialog>();
        st.dialogbox.skillDescriptionLabel = Label("DialogText", st.dialogbox.transform);
        st.dialogbox.tokenPlugin = st;
        st.chestTemplate = SkillChest();
        st.backbutton = Child("BackButton", screen);
        st.resourceGUI = Child("ResourceGUI", screen);
        st.potentialChest = Child("PotentialChest", screen);

        ResourceConversionSystem rcs = ud.rcs;
        rcs.displays = new ResourcePurchaseDisplay[4];
        rcs.purchaseFX = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            ResourcePurchaseDisplay d = Child("Row" + (i + 1), rcs.transform).AddComponent<ResourcePurchaseDisplay>();
            d.goldAmtText = Label("Gold", d.transform);
            d.resourceAmtText = Label("Amount", d.transform);
            d.transactionText = Label("Trade", d.transform);
            d.arrowSprites = Child("Arrow", d.transform).AddComponent<SpriteRenderer>();
            EngineHost.Wire(d);
            rcs.displays[i] = d;
            rcs.purchaseFX[i] = Child("PurchaseFX" + (i + 1), rcs.transform);
        }
        return ud;
    }

    static UnlockNode[] Nodes(int tower, Transform parent)
    {
        UnlockNode[] nodes = new UnlockNode[4];
        for (int n = 0; n < 4; n++)
        {
            UnlockNode node = Child("Node" + (n + 1), parent).AddComponent<UnlockNode>();
            node.tower = tower;
            node.node = n;
            node.levelLabel = Label("Level", node.transform);
            node.costView = Child("Cost", node.transform).AddComponent<ResourceView>();
            node.costView.resourceText = new UILabel[5];
            for (int r = 0; r < 5; r++) node.costView.resourceText[r] = Label("Cost" + r, node.costView.transform);
            node.upgrades = new FeatureUnlock[3];
            for (int l = 1; l <= 3; l++)
            {
                FeatureUnlock f = Child("Level" + l, node.transform).AddComponent<FeatureUnlock>();
                f.value = Steps[tower, n] * l;
                f.cost = new UpgradeResource { gold = 100 * l, bossbeam = n == 3 ? l : 0 };
                node.upgrades[l - 1] = f;
            }
            nodes[n] = node;
        }
        return nodes;
    }

    /// <summary>The skill chest prefab: its art and animator, the award text over its shadow, the skill shown and the effects.</summary>
    static GameObject SkillChest()
    {
        GameObject chest = EngineHost.Prefab("SkillChest");
        chest.AddComponent<SpriteRenderer>();
        AwardChests a = chest.AddComponent<AwardChests>();
        a.anim = chest.AddComponent<Animator>();
        GameObject shadow = Child("AwardShadow", chest.transform);
        shadow.AddComponent<TextMesh>();
        a.awardText = Child("AwardText", shadow.transform).AddComponent<TextMesh>();
        a.skillAwardSprite = Child("SkillAward", chest.transform).AddComponent<SpriteRenderer>();
        a.confetti = Child("Confetti", chest.transform);
        a.badfetti = Child("Badfetti", chest.transform);
        a.startPoof = Child("StartPoof", chest.transform);
        return chest;
    }

    /// <summary>The arcade shop's contract popup (ArcadeScenes), completed.</summary>
    public static ContractSelectorPopup ContractPopup()
    {
        GameObject holder = ArcadeScenes.Contracts();
        return Complete(holder.GetComponent<ContractSelectorPopup>());
    }

    /// <summary>The arcade shop (ArcadeScenes.Victory) with its contract popup completed.</summary>
    public static void ArcadeVictory()
    {
        ArcadeScenes.Victory();
        Complete(Object.FindObjectOfType<ArcadeVictoryControl>().contractsHolder.GetComponent<ContractSelectorPopup>());
    }

    /// <summary>
    /// What the contract popup has beyond the arcade tests' one: the campaign freebies 18 to 23
    /// marked campaign-only, and the arrows (MetalArrow, MetalArrowR) that page or step.
    /// </summary>
    static ContractSelectorPopup Complete(ContractSelectorPopup popup)
    {
        for (int i = 18; i < 24; i++) popup.contractList[i].campaignOnly = true;
        GameTest.Button("MetalArrow", new Vector3(-2.5f, -4.5f, 0f), "ArcadeButton", popup.transform);
        GameTest.Button("MetalArrowR", new Vector3(2.5f, -4.5f, 0f), "ArcadeButton", popup.transform);
        return popup;
    }

    /// <summary>
    /// A battle (BattleScene) with the contracts' activator: contract n of type n, first firing 3 s
    /// into the battle; 14 and 17 (tower HP) are special events, applied at the start.
    /// </summary>
    public static void BattleWithContracts()
    {
        BattleScene.Build();
        ContractActivator a = new GameObject("ContractActivator").AddComponent<ContractActivator>();
        a.showFX = new GameObject("ContractFX");
        a.usedContracts = new Contract[0];
        a.contracts = new Contract[24];
        for (int i = 0; i < 24; i++)
        {
            a.contracts[i] = EngineHost.Prefab("Contract" + i).AddComponent<Contract>();
            a.contracts[i].contractType = i;
            a.contracts[i].contractStart = 3;
            a.contracts[i].specialEvent = i == 14 || i == 17;
        }
    }

    // ---- UnlockContracts ----

    public static FreeContractDirector UnlockContracts()
    {
        GameTest.MainCamera();
        FreeContractDirector d = new GameObject("FreeContractDirector").AddComponent<FreeContractDirector>();
        d.contractHolders = new ContractChest[5];
        for (int i = 0; i < 5; i++)
        {
            d.contractHolders[i] = UnlockScenes.ContractChest("Chest" + (i + 1), new Vector3(-2.4f + 1.2f * i, 1f, -1f), null);
            d.contractHolders[i].gameObject.SetActive(false);
        }
        d.contractButtonText = UnlockScenes.Text("DealText", new Vector3(-1.5f, -3f, -1f), null);
        d.backButtonText = UnlockScenes.Text("BackText", new Vector3(1.5f, -3f, -1f), null);
        d.notificationText = UnlockScenes.Text("Notification", new Vector3(0f, 3.5f, -1f), null);
        d.nocontracts = new GameObject("NoContracts");
        d.nocontracts.SetActive(false);
        GameTest.Button("Button-Deal", new Vector3(-1.5f, -3f, 0f));
        GameTest.Button("Button-Back", new Vector3(1.5f, -3f, 0f));
        return d;
    }
}
