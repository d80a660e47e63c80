using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Script of the CampaignPreBattle screen, between the overworld and a campaign, mining or quest
/// battle (GodController.battleType is already set). Shows the army, lets the player hire
/// contracts and pause, and starts the battle.
/// </summary>
public class PreBattleDirector : MonoBehaviour
{
    public GameObject uiroot;
    public GameObject settings;
    public GameObject pauseMenu;
    public PauseMenu pauseInstance;
    public ContractSelectorPopup contractPopup;
    public OWArmyPreContainer armyContainer;

    NRinput NRi;

    void Start()
    {
        NRi = new NRinput();

        // Pins the settings button near the right screen edge, at 93.5% of the screen width.
        GodController.PositionButton(settings, Screen.width * 0.935f, 0, -6f, -999f, settings.transform.position.y);

        // Pre-battle: the column counts tick up from zero to the army's current ones.
        armyContainer.LoadArmyInfo(0, true);
    }

    void Update()
    {
        if (NRi.NRGetTouchDown())
        {
            Ray ray = Camera.main.ScreenPointToRay(NRi.GetTouchLocation());
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit))
            {
                // While the pause menu exists, every hit tagged PauseMenu is forwarded to it; its
                // resume shows uiroot again.
                if (hit.collider.tag == "PauseMenu" && pauseInstance)
                {
                    pauseInstance.HandleButton(hit.collider.name);
                }
                else if (hit.collider.name == "Settings-Button" && pauseInstance == null)
                {
                    AudioDirector.current.PlayClick();
                    SetUIWindow(false);
                    GameObject go = Instantiate(pauseMenu, Vector3.back * 7, Quaternion.identity) as GameObject;
                    pauseInstance = go.GetComponent<PauseMenu>();
                    pauseInstance.parentWindow = this.gameObject;
                }
                else if (hit.collider.tag == "Button_Restart")
                {
                    if (hit.collider.name == "Button-CONTRACT")
                    {
                        // The popup handles its own buttons and calls SetUIWindow(true) when the
                        // player backs out of it.
                        AudioDirector.current.PlayBoom();
                        SetUIWindow(false);
                        contractPopup.gameObject.SetActive(true);
                    }
                    else if (hit.collider.name == "Button-StartBattle")
                    {
                        StartBattle();
                    }
                }
            }
        }
    }

    public void SetUIWindow(bool on)
    {
        uiroot.SetActive(on);
    }

    /// <summary>
    /// Fills the battle copy of the army and GodController's column counts and power-up slots
    /// (Adventure.PrepareArmyForCombat) when the player starts the battle, not on entering this
    /// screen: contracts hired here (troops, mining) may still change the army first. Then loads
    /// the battle.
    /// </summary>
    void StartBattle()
    {
        AudioDirector.current.PlayBoom();
        Adventure adventure = OverWorldDataLoader.camp.adventure;
        // PrepareArmyForCombat adds the army's columns to these counts, and nothing else in the
        // campaign clears the soldiers the last battle left in them.
        GodController.friendCol[0] = GodController.friendCol[1] = GodController.friendCol[2] = 0;
        adventure.PrepareArmyForCombat();

        // The battle scales the enemy by GodController.difficulty and level; the campaign's own
        // difficulty is copied in (PostBattleDirector does the same afterwards), a campaign
        // battle uses the area's enemy level and a quest battle its step's, doubled the same way.
        // Mining set its level on the overworld.
        GodController.difficulty = adventure.difficulty;
        if (GodController.battleType == GodController.BattleType.Campaign)
        {
            GodController.level = adventure.GetCurrentCampaignLevel();
        }
        else if (GodController.battleType == GodController.BattleType.Quest)
        {
            GodController.level = adventure.LoadCurrentArtifactStepCampaign().enemyLevel * 2;
        }

        SceneManager.LoadScene("CampaignCombat");
    }
}
