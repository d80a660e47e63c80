using TMPro;
using UnityEngine;

/// <summary>
/// The Unlocks scene (UnlockDirector) as Unity would load it: the title, name and description
/// texts, the free chest container (one free TimedChest) shown from the start, the free contract
/// container (one ContractChest) hidden, two button holders (0: NextButton; 1: NextButton and
/// ViewTutorial) and three army holders. Also the chests, reused by the tutorial's popup, and the
/// minimum campaign a few pages write to (OverWorldDataLoader with one adventure).
/// </summary>
public static class UnlockScenes
{
    public static UnlockDirector Build()
    {
        GameTest.MainCamera();
        UnlockDirector d = new GameObject("UnlockDirector").AddComponent<UnlockDirector>();
        d.newUnlockTitleText = Text("Title", new Vector3(0f, 4.2f, -1f), null);
        d.unlockText = Text("UnlockName", new Vector3(0f, 3.6f, -1f), null);
        d.unlockDescriptionText = Text("Description", new Vector3(0f, -1.5f, -1f), null);
        d.unlockFX = new GameObject("UnlockFX");

        d.freeChestsContainer = new GameObject("FreeChests");
        FreeChest("FreeChest", new Vector3(0f, 1.5f, -1f), d.freeChestsContainer.transform);
        d.freeContractsContainer = new GameObject("FreeContracts");
        ContractChest("ContractChest", new Vector3(0f, 1.5f, -1f), d.freeContractsContainer.transform);
        d.freeContractsContainer.SetActive(false);

        GameObject holder0 = new GameObject("Buttons0");
        Button("NextButton", new Vector3(0f, -4f, -1f), holder0.transform);
        GameObject holder1 = new GameObject("Buttons1");
        Button("NextButton", new Vector3(1.2f, -4f, -1f), holder1.transform);
        Button("ViewTutorial", new Vector3(-1.2f, -4f, -1f), holder1.transform);
        holder1.SetActive(false);
        d.buttonsHolders = new[] { holder0, holder1 };
        d.armiesHolder = new[] { new GameObject("Dwarves"), new GameObject("Slimes"), new GameObject("Undead") };
        return d;
    }

    /// <summary>
    /// The start screen as the start program builds it, with its MainMenuTutorialDetector and the
    /// item it hides (a pointer at the Start Game button).
    /// </summary>
    public static GameObject StartGameWithTutorialPointer()
    {
        Scenes.Build("StartGame");
        GameObject pointer = new GameObject("TutorialPointer");
        pointer.transform.position = new Vector3(0f, 1.2f, -2f);
        new GameObject("MainMenuTutorialDetector").AddComponent<MainMenuTutorialDetector>().tutorialItem = pointer;
        return pointer;
    }

    internal static TextMeshPro Text(string name, Vector3 position, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = position;
        return go.AddComponent<TextMeshPro>();
    }

    internal static GameObject Button(string name, Vector3 position, Transform parent, string tag = "Button_Restart") { return GameTest.Button(name, position, tag, parent); }

    /// <summary>
    /// A free chest (ready at once, never re-armed): the chest art with its animator, header and
    /// footer texts, five resource images, and the contract chest that a contract roll shows.
    /// </summary>
    internal static TimedChest FreeChest(string name, Vector3 position, Transform parent)
    {
        GameObject go = Button(name, position, parent, "TimedChest");
        TimedChest chest = go.AddComponent<TimedChest>();
        chest.freeChest = true;
        chest.chestHolder = new GameObject("ChestArt");
        chest.chestHolder.transform.SetParent(go.transform);
        chest.chestHolder.AddComponent<SpriteRenderer>();
        chest.chestHolder.AddComponent<Animator>();
        chest.headerText = Text("ChestHeader", new Vector3(0f, 0.6f, 0f), go.transform);
        chest.chestText = Text("ChestText", new Vector3(0f, -0.6f, 0f), go.transform);
        chest.resourceImages = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            chest.resourceImages[i] = new GameObject("Resource" + i);
            chest.resourceImages[i].transform.SetParent(go.transform);
        }
        chest.qualityColors = new[] { Color.white, Color.green, Color.blue, Color.magenta, Color.yellow };
        chest.contractChests = ContractChest("FreeContractsChest", new Vector3(0f, 0f, -0.5f), go.transform).gameObject;
        chest.contractChests.SetActive(false);
        foreach (string part in new[] { "chestFX", "chestConfetti", "textDarkener", "closeSmoke" })
        {
            GameObject p = new GameObject(part);
            p.transform.SetParent(go.transform);
            typeof(TimedChest).GetField(part).SetValue(chest, p);
        }
        return chest;
    }

    /// <summary>A contract chest with its small and big views and the 24 contracts it rolls from.</summary>
    internal static ContractChest ContractChest(string name, Vector3 position, Transform parent)
    {
        GameObject go = Button(name, position, parent, "Untagged");
        ContractChest chest = go.AddComponent<ContractChest>();
        chest.contractHeaderText = Text("ContractHeader", new Vector3(0f, 0.6f, 0f), go.transform);
        chest.contractFooterText = Text("ContractFooter", new Vector3(0f, -0.6f, 0f), go.transform);
        chest.bigContractHolder = new GameObject("BigContract");
        chest.bigContractHolder.transform.SetParent(go.transform);
        chest.bigContractNameText = Text("ContractName", new Vector3(0f, 0.3f, 0f), chest.bigContractHolder.transform);
        chest.bigContractDescription = Text("ContractDescription", new Vector3(0f, 0f, 0f), chest.bigContractHolder.transform);
        chest.bigRareText = Text("ContractRarity", new Vector3(0f, 0.9f, 0f), chest.bigContractHolder.transform);
        chest.contractList = new Contract[24];
        for (int i = 0; i < 24; i++)
        {
            Contract c = EngineHost.Prefab("Contract" + i).AddComponent<Contract>();
            c.contractName = "Contract " + i;
            c.description = "Contract " + i + " at work.";
            c.isGold = i % 6 >= 3;
            chest.contractList[i] = c;
        }
        EngineHost.Wire(chest);
        return chest;
    }

    /// <summary>
    /// The campaign the pre-battle contract pages write to, as CampaignMenu leaves it: the kept
    /// OverWorldDataLoader with a new adventure (its army and three artifact tiers registered).
    /// </summary>
    public static Adventure Campaign()
    {
        GodController.adventureName = "TestCampaign";
        GameObject adv = EngineHost.Prefab("data/campaign/adventure/TestCampaign");
        Adventure adventure = adv.AddComponent<Adventure>();
        adventure.objectName = "TestCampaign";
        adventure.army = adv.AddComponent<Army>();
        adventure.tempArmy = adv.AddComponent<Army>();
        adventure.availArtifacts = new int[0];
        adventure.artifacts = new Artifact[0];
        adventure.campaign = new Campaign[0];
        EngineHost.RegisterResource("data/campaign/adventure/TestCampaign", adv);
        for (int t = 1; t <= 3; t++)
        {
            Artifact a = EngineHost.Prefab("data/artifacts/Artifact" + t).AddComponent<Artifact>();
            a.image = new Sprite { name = "artifact" + t };
            EngineHost.RegisterResource("data/artifacts/Artifact" + t, a.gameObject);
        }
        GameObject si = EngineHost.Prefab("SkillIndexer");
        si.AddComponent<SkillIndexer>();
        OverWorldDataLoader loader;
        using (EngineHost.Building())
        {
            loader = new GameObject("CampaignLoader").AddComponent<OverWorldDataLoader>();
            loader.siTemplate = si;
        }
        EngineHost.Step();
        return OverWorldDataLoader.camp.adventure;
    }
}
