/*
 * Drives a three-slot skill picker for one side of a two-player match. faction chooses the data:
 * "Friendly" reads and writes GodController.friendlySkills, anything else enemySkills. A phase of
 * 3, 4 or 5 stands for slot phase-3 and a highest allowed skill level of phase-2. Each Phase
 * method rebuilds the header, the selected-slot strip, the description, the current page of
 * portraits and the page count. Buttons arrive by name through HandleButton, portrait picks go
 * through HandleSkillChoice, and the final select logs analytics and destroys the object.
 */
using UnityEngine;
using TMPro;

public class SkillSelector2P : MonoBehaviour
{
    public string faction = "Friendly";
    public TwoPlayerDirector tpd;
    public SkillIndexer skillIndex;
    public int pageLength = 4;
    /// <summary>
    /// Zero-based page of portraits on show; an on-page button index becomes an absolute portrait
    /// index as num + pageLength * page.
    /// </summary>
    private int page;
    private int phase = 3;
    /// <summary>
    /// Set by ShowPage; the arrow buttons wrap page within 0..maxPage-1.
    /// </summary>
    private int maxPage;
    /// <summary>
    /// Absolute index into skillPortraits of the skill being described and committed by the select
    /// button; -1 when FindActualSkillIndex finds no match.
    /// </summary>
    private int skillind;
    public SkillChoice[] skillPicked;
    public SkillChoice[] skillPortraits;
    public TextMeshPro headerText;
    public TextMeshPro description;
    public TextMeshPro pageCountText;
    public TextMeshPro buttonText;

    public Color darkgrey;

    private void Start()
    {
        // Every portrait is filled before skillind is looked up, because FindActualSkillIndex
        // compares against the portraits' skillNum values.
        LoadAllSkillCategories();
        if (faction == "Friendly")
        {
            skillind = FindActualSkillIndex(GodController.friendlySkills[0]);
        }
        else
        {
            skillind = FindActualSkillIndex(GodController.enemySkills[0]);

        }
        Phase3();
    }

    public void HandleButton(string nom)
    {
        if (nom == "leftarrow")
        {
            // Wraps backwards: with maxPage 2, page 0 becomes 1.
            page--;
            if (page < 0)
            {
                page = maxPage - 1;

            }
            LoadPhase();
            AudioDirector.current.PlayTap();
        }
        else if (nom == "rightarrow")
        {
            page++;
            if (page >= maxPage)
            {
                page = 0;
            }
            LoadPhase();
            AudioDirector.current.PlayTap();

        }
        else if (nom == "skill1")
        {
            HandleSkillChoice(0);
        }
        else if (nom == "skill2")
        {
            HandleSkillChoice(1);
        }
        else if (nom == "skill3")
        {
            HandleSkillChoice(2);
        }
        else if (nom == "skill4")
        {
            HandleSkillChoice(3);
        }
        else if (nom == "skillSelect1")
        {
            phase = 3;
            Phase3();
            AudioDirector.current.PlayBoom();
        }
        else if (nom == "skillSelect2")
        {
            phase = 4;
            Phase4();
            AudioDirector.current.PlayBoom();
        }
        else if (nom == "skillSelect3")
        {
            phase = 5;
            Phase5();
            AudioDirector.current.PlayBoom();
        }
        else if (nom == "Button-SelectSkill")
        {
            // In phases 3 and 4 the select button commits the described skill to slot phase-3 and
            // advances. Phase 4, for example, stores slot 1 and moves on to phase 5.
            if (phase == 3 || phase == 4)
            {
                if (faction == "Friendly")
                {
                    GodController.friendlySkills[phase - 3] = skillPortraits[skillind].skillNum;
                }
                else
                {
                    GodController.enemySkills[phase - 3] = skillPortraits[skillind].skillNum;
                }
                phase++;
                LoadPhase();
            }
            else if (phase == 5)
            {
                // The last phase writes no slot here; the analytics read the PREFAB arrays, which
                // HandleSkillChoice updates on each accepted pick.
                if(faction=="Friendly")
                {
                    MedalSystem.current.AnalyticsLogEvent("2Player", "1P Skill1", skillIndex.FindSkillName(GodController.PREFAB1PSkill[0]), 1);
                    MedalSystem.current.AnalyticsLogEvent("2Player", "1P Skill2", skillIndex.FindSkillName(GodController.PREFAB1PSkill[1]), 1);
                    MedalSystem.current.AnalyticsLogEvent("2Player", "1P Skill3", skillIndex.FindSkillName(GodController.PREFAB1PSkill[2]), 1);
                }
                else
                {
                    MedalSystem.current.AnalyticsLogEvent("2Player", "2P Skill1", skillIndex.FindSkillName(GodController.PREFAB2PSkill[0]), 1);
                    MedalSystem.current.AnalyticsLogEvent("2Player", "2P Skill2", skillIndex.FindSkillName(GodController.PREFAB2PSkill[1]), 1);
                    MedalSystem.current.AnalyticsLogEvent("2Player", "2P Skill3", skillIndex.FindSkillName(GodController.PREFAB2PSkill[2]), 1);
                }
                // Unity defers destruction to the end of the frame, so PlayBoom below still runs.
                Destroy(gameObject);
            }
            AudioDirector.current.PlayBoom();
        }
    }


    /// <summary>
    /// Re-runs the Phase method for the current phase, so a page change or a pick redraws the whole
    /// view; other phase values draw nothing.
    /// </summary>
    private void LoadPhase()
    {
        switch (phase)
        {
            case 3:
                Phase3();
                break;
            case 4:
                Phase4();
                break;
            case 5:
                Phase5();

                break;


        }
    }


    public void Phase3()
    {
        WriteButtonTextMesh("Select 1", "yellow");
        if (faction == "Friendly")
        {
            skillind = FindActualSkillIndex(GodController.friendlySkills[0]);
        }
        else
        {
            skillind = FindActualSkillIndex(GodController.enemySkills[0]);

        }

        headerText.text = "Select Lvl 1 Skill:";



        // Slot 0 is highlighted. The cat arguments passed below do not change which skills are
        // listed or counted.
        ShowSkillSelected(0);
        ShowSkillDescription();
        ShowSkillCategory(1);

        ShowPage(1);
    }

    private void Phase4()
    {
        WriteButtonTextMesh("Select 2", "yellow");
        headerText.text = "Select Lvl 2 Skill:";
        if (faction == "Friendly")
        {
            skillind = FindActualSkillIndex(GodController.friendlySkills[1]);
        }
        else
        {
            skillind = FindActualSkillIndex(GodController.enemySkills[1]);

        }

        ShowSkillSelected(1);
        ShowSkillDescription();
        ShowSkillCategory(2);
        ShowPage(2);
    }

    private void Phase5()
    {

        WriteButtonTextMesh("Finalize", "green");
        headerText.text = "Select Lvl 3 Skill:";
        if (faction == "Friendly")
        {
            skillind = FindActualSkillIndex(GodController.friendlySkills[2]);
        }
        else
        {
            skillind = FindActualSkillIndex(GodController.enemySkills[2]);

        }

        ShowSkillSelected(2);
        ShowSkillDescription();
        ShowSkillCategory(3);
        ShowPage(3);
    }

    private void ShowSkillDescription()
    {
        // Wraps the indexed skill's description in a cyan rich-text tag; skillind must be a valid
        // portrait index here.
        description.text = "<color=#00FFFF>" + skillIndex.FindSkillDescription(skillPortraits[skillind].skillNum) + "</color>";
    }

    /// <summary>
    /// Refills the three picked-slot icons from the faction's slots, passing 99 as the phase to
    /// Fill. The slot being edited is shown in white and the others in GodController.darkblack.
    /// </summary>
    private void ShowSkillSelected(int highlight)
    {
        for (int i = 0; i < 3; i++)
        {
            Skill tempSkill;
            if (faction == "Friendly")
            {
                tempSkill = skillIndex.FindSkill(GodController.friendlySkills[i]);
            }
            else
            {
                tempSkill = skillIndex.FindSkill(GodController.enemySkills[i]);
            }
            skillPicked[i].Fill(tempSkill, 99, faction);
            if (i != highlight)
            {
                skillPicked[i].SetColor(GodController.darkblack);
            }
            else
            {
                skillPicked[i].SetColor(Color.white);
            }
        }
    }

    /// <summary>
    /// Fills only the portraits of the current page and blanks the unused tail of the last page.
    /// </summary>
    private void ShowSkillCategory(int cat)
    {
        int endPoint = skillIndex.allSkills.Length;

        if (pageLength * (page) + pageLength < skillIndex.allSkills.Length)
        {
            endPoint = pageLength * (page) + pageLength;
        }

        int counter = 0;

        for (int i = pageLength * page; i < endPoint; i++)
        {
            skillPortraits[i].Fill(skillIndex.allSkills[i], phase, faction);
            counter++;
        }

        // Example: pageLength 4, page 1 and 7 skills give 4 + 4 = 8, which is not below 7, so
        // endPoint stays 7. Portraits 4..6 are filled (counter 3) and portrait 7 is blanked, so
        // skillPortraits needs pageLength * maxPage entries.
        for (int i = counter + pageLength * page; i < pageLength * (page + 1); i++)
        {
            skillPortraits[i].LoadBlank();
        }


    }


    /// <summary>
    /// Fills every portrait once with phase 99, so each one carries its skillNum before any index
    /// lookup.
    /// </summary>
    private void LoadAllSkillCategories()
    {
        for (int i = 0; i < skillIndex.allSkills.Length; i++)
        {
            skillPortraits[i].Fill(skillIndex.allSkills[i], 99, faction);
        }
    }


    /// <summary>
    /// Rounds up: 7 skills with pageLength 4 give (7 + 3) / 4 = 2 pages.
    /// </summary>
    private void ShowPage(int cat)
    {
        maxPage = (skillIndex.GetCount(cat) + (pageLength - 1)) / pageLength;
        pageCountText.text = "Page " + (page + 1) + " / " + maxPage;
    }

    /// <summary>
    /// num is the button's position on the page. The pick is refused with a red message if the
    /// skill already sits in any of the three slots, is not unlocked, or has a category above
    /// phase-2. In phase 4, for example, category 2 passes and category 3 is refused.
    /// </summary>
    private void HandleSkillChoice(int num)
    {
        int[] choices;
        if (faction == "Friendly")
        {
            choices = GodController.friendlySkills;
        }
        else
        {
            choices = GodController.enemySkills;
        }
        for (int i = 0; i < 3; i++)
        {
            if (choices[i] == skillPortraits[num + pageLength * page].skillNum)
            {
                description.text = "<color=red>Skill already picked!</color>";
                return;
            }
            else { continue; }
        }

        if (!GodController.FoundSkillUnlock(skillPortraits[num + pageLength * page].skillNum))
        {

            description.text = "<color=red>Skill is still locked! Unlock in Tower Upgrades.</color>";
            return;
        }

        if (skillPortraits[num + pageLength * page].category > phase - 2)
        {
            description.text = "<color=red>You must pick skill level " + (phase - 2) + " or lower for this slot.</color>";
            return;
        }

        // An accepted pick becomes the described skill.
        skillind = num + pageLength * page;

        if (faction == "Friendly")
        {
            // The chained assignment stores the skill in both the live slot and PREFAB1PSkill. The
            // PlayerPrefs key ends in phase-2, so phase 3 saves under PREFAB1PSkill1.
            GodController.friendlySkills[phase - 3] = GodController.PREFAB1PSkill[phase - 3] = skillPortraits[num + pageLength * page].skillNum;


            PlayerPrefs.SetInt("PREFAB1PSkill" + (phase - 2), skillPortraits[num + pageLength * page].skillNum);
            PlayerPrefs.Save();

        }
        else
        {
            GodController.enemySkills[phase - 3] = GodController.PREFAB2PSkill[phase - 3] = skillPortraits[num + pageLength * page].skillNum;

            PlayerPrefs.SetInt("PREFAB2PSkill" + (phase - 2), skillPortraits[num + pageLength * page].skillNum);
            PlayerPrefs.Save();
        }
        LoadPhase();
        AudioDirector.current.PlayBoom();

    }

    private void WriteTextMesh(TextMesh tm, string str, Color col)
    {
        tm.text = str;
        tm.color = col;
    }

    /// <summary>
    /// col is inserted as a rich-text colour name such as yellow or green.
    /// </summary>
    private void WriteButtonTextMesh(string str, string col)
    {
        buttonText.text = "<color=" + col + ">" + str + "</color>";
    }

    /// <summary>
    /// Returns -1 and logs when no portrait carries the skill number, for example when a slot holds
    /// a number absent from allSkills.
    /// </summary>
    int FindActualSkillIndex(int skillnum)
    {
        for (int i = 0; i < skillPortraits.Length; i++)
        {
            if (skillnum == skillPortraits[i].skillNum)
            {
                return i;
            }
        }
        Debug.Log("ERROR WITH INDEX");
        return -1;
    }




}
