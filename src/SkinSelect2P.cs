/*
 * Lets one side of a two-player match browse the skins of a chosen army and commit one. selection
 * picks the army in choices and skinselection the skin within it. ShowSkinChoice keeps a single
 * skin object active, updates the page text, and shows a lock overlay when CheckSkinUnlock returns
 * 0 or less. Selecting an unlocked skin writes it to the faction's three tower armies, may reset
 * the faction's skills, saves the choice and destroys the selector.
 */
using UnityEngine;
using TMPro;

public class SkinSelect2P : MonoBehaviour
{
    public TwoPlayerDirector director;
    public TextMeshPro descriptionText;
    public TextMeshPro pageText;
    public ArcadeChoice[] choices;
    public GameObject lockedObject;
    /// <summary>
    /// The skin object currently active; ShowSkinChoice deactivates it before showing the next.
    /// </summary>
    private GameObject skinTemp;
    private int selection;
    private int skinselection;
    public GameObject armyHolder;
    public string faction = "Friendly";

    private void Start ()
    {
        lockedObject.SetActive(false);
        ShowSkinChoice();
	}

    void PageNums()
    {
        // For the second of five skins this reads "Page 2 / 5".
        pageText.text = "Page " + (skinselection + 1) + " / " + choices[selection].skinchoices.Length;
    }

    /// <summary>
    /// Switching army always starts at its first skin.
    /// </summary>
    public void SetArmySelection(int num)
    {
        selection = num;
        skinselection = 0;
        ShowSkinChoice();
    }
    
    private void ShowSkinChoice()
    {
        descriptionText.text = choices[selection].skinchoices[skinselection].skinName;
        if(skinTemp!=null)
        {
            skinTemp.SetActive(false);
        }
        skinTemp = choices[selection].skinchoices[skinselection].skinObj;
        skinTemp.SetActive(true);

        PageNums();

        // A result above 0 counts as unlocked; otherwise the overlay appears and [LOCKED] is
        // appended to the name.
        if (choices[selection].CheckSkinUnlock(choices[selection].skinchoices[skinselection].unlockNum)>0)
        {
            lockedObject.SetActive(false);
        }
        else
        {
            lockedObject.SetActive(true);
            descriptionText.text += " <color=red>[LOCKED]</color>";
        }
    }

    public void HandleButton(string nom)
    {
        if (nom == "leftarrowskin")
        {
            skinselection--;
            // Wraps to the last skin of the army.
            if (skinselection < 0)
            {
                skinselection = choices[selection].skinchoices.Length - 1;

            }
            ShowSkinChoice();
            AudioDirector.current.PlayTap();
        }
        else if (nom == "rightarrowskin")
        {
            skinselection++;
            if (skinselection >= choices[selection].skinchoices.Length)
            {
                skinselection = 0;
            }
            ShowSkinChoice();
            AudioDirector.current.PlayTap();
        }
        else if (nom == "Button-Back")
        {
            AudioDirector.current.PlayTap();
            // Reopens the army list without closing this selector.
            armyHolder.SetActive(true);
        }
        else if (nom == "Button-SelectSkin")
        {
            // Select on a locked skin does nothing: no sound and no change.
            if(choices[selection].CheckSkinUnlock(choices[selection].skinchoices[skinselection].unlockNum)>0)
            {
                if (faction == "Friendly")
                {
                    int sknum = choices[selection].skinchoices[skinselection].skinNum;
                    // The same skin number goes to the right, centre and left bottom-tower armies.
                    GodController.botTowerRightArmy = sknum;
                    GodController.botTowerCenterArmy = sknum;
                    GodController.botTowerLeftArmy = sknum;
                    // Only when skillsAllowed2P is 1 are the army's four default skills copied
                    // into slots 0 to 3 and the director asked to refresh that faction's skills.
                    if (GodController.skillsAllowed2P == 1)
                    {
                        GodController.friendlySkills[0] = choices[selection].defaultSkills[0];
                        GodController.friendlySkills[1] = choices[selection].defaultSkills[1];
                        GodController.friendlySkills[2] = choices[selection].defaultSkills[2];
                        GodController.friendlySkills[3] = choices[selection].defaultSkills[3];
                        director.RefreshSkills(faction);
                    }
                    // The saved value is the skin's position in the army's list, not its skinNum.
                    GodController.PREFAB1PSkin = skinselection;
                    PlayerPrefs.SetInt("PREFAB1PSkin", skinselection);
                    PlayerPrefs.Save();
                    MedalSystem.current.AnalyticsLogEvent("2Player", "1P Skin Type",
                        choices[selection].skinchoices[skinselection].skinName, 1);

                }
                else
                {
                    // Any faction other than Friendly writes the top-tower armies, enemySkills and
                    // the 2P keys instead.
                    int sknum = choices[selection].skinchoices[skinselection].skinNum;
                    GodController.topTowerRightArmy = sknum;
                    GodController.topTowerCenterArmy = sknum;
                    GodController.topTowerLeftArmy = sknum;
                    if (GodController.skillsAllowed2P == 1)
                    {
                        GodController.enemySkills[0] = choices[selection].defaultSkills[0];
                        GodController.enemySkills[1] = choices[selection].defaultSkills[1];
                        GodController.enemySkills[2] = choices[selection].defaultSkills[2];
                        GodController.enemySkills[3] = choices[selection].defaultSkills[3];
                        director.RefreshSkills(faction);
                    }
                    GodController.PREFAB2PSkin = skinselection;
                    PlayerPrefs.SetInt("PREFAB2PSkin", skinselection);
                    PlayerPrefs.Save();
                    MedalSystem.current.AnalyticsLogEvent("2Player", "2P Skin Type",
                        choices[selection].skinchoices[skinselection].skinName, 1);
                }
                AudioDirector.current.PlayBoom();
                Destroy(gameObject);
            }

            
        }


    }
}
