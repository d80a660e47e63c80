/*
 * Runs a single-player skill picker over GodController.friendlySkills with the same phase scheme
 * as the two-player selector: phase 3, 4 or 5 edits slot phase-3 and allows skill levels up to
 * phase-2. Update turns each touch into a raycast and dispatches on the hit collider's name when
 * it is tagged ArcadeButton. Start seeds the slots from the first unlocks, fills every portrait
 * and opens phase 3, and LoadPhase redraws after each change. Portrait picks change only
 * friendlySkills; SelectButton also copies the described skill into PREFABarcadeSkill and destroys
 * the popup after the last slot.
 */
using UnityEngine;
using TMPro;

public class SkillSelectorPopup : MonoBehaviour
{
    public SkillIndexer skillIndex;
    /// <summary>
    /// Stays 0 until Start sets 3, which keeps the slot-jump and arrow handlers inactive before
    /// then.
    /// </summary>
    private int phase;
    public TextMeshPro headerText;

    private int page;
    private int maxPage;
    /// <summary>
    /// Matches the twelve on-page buttons, skillSelect1 to skillSelect12.
    /// </summary>
    public int pageLength = 12;

    private int skillind;
    public SkillChoice[] skillPicked;
    public SkillChoice[] skillPortraits;

    public TextMeshPro skillDescriptionText;
    public TextMeshPro pageCountText;
    public TextMeshPro selectButtonText;

    /// <summary>
    /// Touch input wrapper created in Start; Update asks it for a touch-down and its screen
    /// position.
    /// </summary>
    private NRinput NRi;

    private void Start ()
    {
        NRi = new NRinput();
        PickFirstThreeSkills();
        LoadAllSkillCategories();
        phase = 3;
        LoadPhase();
    }

    private void Update()
    {

        if (NRi.NRGetTouchDown())
        {
            // The ray is cast from Camera.main with Physics.Raycast, so buttons need 3D colliders
            // seen by that camera.
            Ray ray = Camera.main.ScreenPointToRay(NRi.GetTouchLocation());
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.collider.tag == "ArcadeButton")
                {
                    switch (hit.collider.name)
                    {
                        // mainskillSelect buttons jump to a slot, while skillSelectN picks the Nth
                        // portrait on the current page and passes N-1 on.
                        case "mainskillSelect1":
                            SkillSelectButton1();
                            break;
                        case "mainskillSelect2":
                            SkillSelectButton2();
                            break;
                        case "mainskillSelect3":
                            SkillSelectButton3();
                            break;
                        case "skillSelect1":
                            HandleSkillChoice(0);
                            break;
                        case "skillSelect2":
                            HandleSkillChoice(1);
                            break;
                        case "skillSelect3":
                            HandleSkillChoice(2);
                            break;
                        case "skillSelect4":
                            HandleSkillChoice(3);
                            break;
                        case "skillSelect5":
                            HandleSkillChoice(4);
                            break;
                        case "skillSelect6":
                            HandleSkillChoice(5);
                            break;
                        case "skillSelect7":
                            HandleSkillChoice(6);
                            break;
                        case "skillSelect8":
                            HandleSkillChoice(7);
                            break;
                        case "skillSelect9":
                            HandleSkillChoice(8);
                            break;
                        case "skillSelect10":
                            HandleSkillChoice(9);
                            break;
                        case "skillSelect11":
                            HandleSkillChoice(10);
                            break;
                        case "skillSelect12":
                            HandleSkillChoice(11);
                            break;
                        case "NextButton":
                            SelectButton();
                            break;
                        case "MetalArrow":
                            LeftButton();
                            break;
                        case "MetalArrowR":
                            RightButton();
                            break;

                    }
                }
            }
        }
    }

    private void Phase3()
    {
        headerText.text = "<color=yellow>Select First Skill:</color>";

        skillind = FindActualSkillIndex(GodController.friendlySkills[0]);

        selectButtonText.text = "Select";

        ShowSkillSelected(0);
        ShowSkillDescription();
        ShowSkillCategory(1);

        ShowPage(1);
    }

    private void Phase4()
    {
        headerText.text = "<color=yellow>Select Second Skill:</color>";
        selectButtonText.text = "Select";

        skillind = FindActualSkillIndex(GodController.friendlySkills[1]);

        ShowSkillSelected(1);
        ShowSkillDescription();
        ShowSkillCategory(2);
        ShowPage(2);
    }

    private void Phase5()
    {
        headerText.text = "<color=yellow>Select Final Skill:</color>";
        selectButtonText.text = "<color=green>READY</color>";

        // ShowSkillSelected does not read skillind, so calling it before the lookup below gives
        // the same result.
        ShowSkillSelected(2);

        skillind = FindActualSkillIndex(GodController.friendlySkills[2]);

        ShowSkillDescription();
        ShowSkillCategory(3);
        ShowPage(3);

    }

    /// <summary>
    /// Returns the first portrait whose skillNum matches, or -1; ShowSkillDescription handles -1 by
    /// clearing the text.
    /// </summary>
    private int FindActualSkillIndex(int skillnum)
    {
        for(int i=0; i<skillPortraits.Length; i++)
        {
            if(skillnum == skillPortraits[i].skillNum)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// A negative slot value shows an empty icon instead of a skill. A highlight of 99 leaves every
    /// filled slot white; otherwise only the edited slot is white and the rest grey.
    /// </summary>
    private void ShowSkillSelected(int highlight)
    {
        for(int i=0; i<3; i++)
        {
            if (GodController.friendlySkills[i] >= 0)
            {
                Skill tempSkill = skillIndex.FindSkill(GodController.friendlySkills[i]);
                skillPicked[i].Fill(tempSkill, 99, "Friendly");
                
                if (i != highlight && highlight != 99)
                {
                    skillPicked[i].SetColor(Color.gray);
                }
                else
                {
                    skillPicked[i].SetColor(Color.white);
                }
            }
            else
            {
                skillPicked[i].skillport.ShowImage(null);
            }

           
        }
    }

    /// <summary>
    /// Seeds the three slots from the first three entries of skillUnlocks; with only two unlocks,
    /// slot 2 keeps its earlier value.
    /// </summary>
    private void PickFirstThreeSkills()
    {
        for(int i=0; i<3 && i<GodController.skillUnlocks.Length; i++)
        {
            GodController.friendlySkills[i] = GodController.skillUnlocks[i];
        }
    }

    private void LoadAllSkillCategories()
    {
        // Fills every portrait with phase 99 so each carries its skillNum before
        // FindActualSkillIndex searches them.
        for(int i=0; i<skillIndex.allSkills.Length; i++)
        {
            skillPortraits[i].Fill(skillIndex.allSkills[i], 99, "Friendly");
        }
    }

    private void ShowSkillDescription()
    {
        if (skillind < 0)
        {
            skillDescriptionText.text = "";
            return;
        }
        skillDescriptionText.text = skillIndex.FindSkillDescription(skillPortraits[skillind].skillNum);
    }

    /// <summary>
    /// Example: pageLength 12 with 15 skills. Page 0 gives endPoint 12 and fills portraits 0..11.
    /// Page 1 fills 12..14 and blanks 15..23, so skillPortraits needs 24 entries.
    /// </summary>
    private void ShowSkillCategory(int cat)
    {
        int endPoint = skillIndex.allSkills.Length;

        if (pageLength*(page)+pageLength < skillIndex.allSkills.Length)
        {
            endPoint = pageLength * (page) + pageLength;
        }

        int counter = 0;

        for(int i=pageLength*page; i<endPoint; i++)
        {
            skillPortraits[i].Fill(skillIndex.allSkills[i], phase, "Friendly");
            counter++;
        }

        for(int i=counter+pageLength*page; i<pageLength*(page+1); i++)
        {
            skillPortraits[i].LoadBlank();
        }
        

    }

    private void ShowPage(int cat)
    {
        // Ceiling division of the total skill count: 15 skills over 12 per page gives (15 + 11) /
        // 12 = 2.
        maxPage = (skillIndex.GetCount(cat) + (pageLength - 1)) / pageLength;
        pageCountText.text = "Page [" + (page + 1) + " / " + maxPage + "]";
    }

    private void LoadPhase()
    {
        switch(phase)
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

    /// <summary>
    /// Commits the described skill to both friendlySkills and PREFABarcadeSkill at slot phase-3.
    /// Phases 3 and 4 then advance to the next slot, and phase 5 closes the popup.
    /// </summary>
    public void SelectButton()
    {
        if (phase == 3 || phase == 4)
        {
            GodController.friendlySkills[phase - 3] = GodController.PREFABarcadeSkill[phase - 3] = skillPortraits[skillind].skillNum;
            phase++;
            AudioDirector.current.PlayBoom();
            LoadPhase();
        }
        else if (phase == 5)
        {
            GodController.friendlySkills[phase - 3] = GodController.PREFABarcadeSkill[phase - 3] = skillPortraits[skillind].skillNum;
            AudioDirector.current.PlayBoom();
            Destroy(gameObject);
        }

    }

    /// <summary>
    /// The phase &gt; 2 guard keeps these slot jumps from working before Start has set phase 3.
    /// </summary>
    public void SkillSelectButton1()
    {
        if (phase > 2)
        {
            phase = 3;
            AudioDirector.current.PlayBoom();
            Phase3();
        }
    }

    public void SkillSelectButton2()
    {
        if (phase > 2)
        {
            phase = 4;
            AudioDirector.current.PlayBoom();
            Phase4();
        }
    }

    public void SkillSelectButton3()
    {
        if (phase > 2)
        {
            phase = 5;
            AudioDirector.current.PlayBoom();
            Phase5();
        }
    }



    /// <summary>
    /// Page changes wrap round, for example page 0 moves to maxPage-1, and redraw the current
    /// phase.
    /// </summary>
    public void LeftButton()
    {
        if (phase >= 3 && phase <= 5)
        {
            page--;
            if (page < 0)
            {
                page = maxPage - 1;

            }
            LoadPhase();
            AudioDirector.current.PlayTap();
        }

    }

    public void RightButton()
    {
        if (phase >= 3 && phase <= 5)
        {
            page++;
            if (page >= maxPage)
            {
                page = 0;
            }
            LoadPhase();
            AudioDirector.current.PlayTap();
        }
    }

    /// <summary>
    /// A rejected pick plays a tap and shows a message: the skill already sits in a slot, is not
    /// unlocked, or has a category above phase-2. An accepted pick plays a boom, becomes the
    /// described skill and fills slot phase-3 of friendlySkills only; PREFABarcadeSkill follows
    /// when SelectButton is pressed.
    /// </summary>
    private void HandleSkillChoice(int num)
    {
        for (int i = 0; i < 3; i++)
        {
            if (GodController.friendlySkills[i] == skillPortraits[num + pageLength * page].skillNum)
            {
                AudioDirector.current.PlayTap();
                skillDescriptionText.text = "<color=yellow>Skill already picked!</color>";
                return;
            }
            else { continue; }
        }

        if (!GodController.FoundSkillUnlock(skillPortraits[num + pageLength * page].skillNum))
        {
            AudioDirector.current.PlayTap();
            skillDescriptionText.text = "<color=red>Skill is still locked! Unlock in Tower Upgrades on the main menu.</color>";
            return;
        }

        if (skillPortraits[num + pageLength * page].category > phase - 2)
        {
            AudioDirector.current.PlayTap();
            skillDescriptionText.text = "<color=red>You must pick skill level " + (phase - 2) + " or lower for this skill slot.</color>";
            return;
        }
        AudioDirector.current.PlayBoom();
        skillind = num + pageLength * page;
        GodController.friendlySkills[phase - 3] = skillPortraits[num + pageLength * page].skillNum;
        LoadPhase();
        

    }

    /// <summary>
    /// Initialises GodController and then mutes both sound and music.
    /// </summary>
    void Test()
    {
        GodController.InitStartup();
        GodController.soundVolume = 0f;
        GodController.musicVolume = 0f;
    }



}
