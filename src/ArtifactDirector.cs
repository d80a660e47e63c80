using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Script of the CampaignArtifact screen, the Infinity Vault. Reached from the map's Find
/// Artifacts, after a quest battle and from the artifact contracts (19, 22), which set
/// GodController.finishedQuestStep. A finished step is counted here (a win advances the hunt and
/// may complete it); with no hunt under way the next one starts. The player then fights the hunt's
/// next step or goes back to the map.
/// </summary>
public class ArtifactDirector : MonoBehaviour
{
    public UILabel artAcquireText;
    public UILabel artName;
    public UILabel artDesc;
    public UILabel artProgress;
    public SpriteRenderer artPic;
    public GameObject huntButton;

    NRinput NRi;

    void Start()
    {
        NRi = new NRinput();
        Adventure adventure = OverWorldDataLoader.camp.adventure;

        if (GodController.finishedQuestStep)
        {
            GodController.finishedQuestStep = false;
            if (GodController.latestResult > 0)
            {
                Artifact newArt = adventure.OwnThisArtifact(false);
                if (newArt == null)
                {
                    artAcquireText.text = "[FFFF00]" + adventure.StepsLeft() + " more steps left to hunt down the artifact.[-]";
                }
                else
                {
                    artAcquireText.text = "[00FF00]You have successfully acquired the artifact:[-]";
                    ShowArtifact(newArt);
                }
            }
            else
            {
                artAcquireText.text = "[FF0000]Your attempts to acquire the artifact have failed... for now.[-]";
            }
            SaveCampaign();
        }
        else if (adventure.CheckNewArtifact())
        {
            adventure.GetNextArtifact();
            SaveCampaign();
        }

        // A hunt under way shows its artifact and step; only then can its next step be fought.
        if (adventure.ArtifactIsReady())
        {
            ShowArtifact(adventure.artifacts[adventure.currentArtifactQuest]);
            artProgress.text = adventure.GetArtifactProgressText();
        }
        huntButton.SetActive(adventure.ArtifactIsReady());
    }

    void Update()
    {
        if (NRi.NRGetTouchDown())
        {
            Ray ray = Camera.main.ScreenPointToRay(NRi.GetTouchLocation());
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit) && hit.collider.tag == "Button_Restart")
            {
                if (hit.collider.name == "Button-StartQuest")
                {
                    AudioDirector.current.PlayBoom();
                    GodController.battleType = GodController.BattleType.Quest;
                    SceneManager.LoadScene("CampaignPreBattle");
                }
                else if (hit.collider.name == "Button-BackToMap")
                {
                    AudioDirector.current.PlayClick();
                    SceneManager.LoadScene("CampaignOverworld");
                }
            }
        }
    }

    void ShowArtifact(Artifact art)
    {
        artPic.sprite = art.image;
        artName.text = "[FFFF00]" + art.artifactName + "[-]";
        artDesc.text = art.description;
    }

    /// <summary>Saves the adventure to its slot, as the map does.</summary>
    void SaveCampaign()
    {
        PlayerPrefs.SetString("CAMPAIGN" + OverWorldDataLoader.camp.saveNum.ToString(), OverWorldDataLoader.camp.adventure.SaveGame());
        PlayerPrefs.Save();
    }
}
