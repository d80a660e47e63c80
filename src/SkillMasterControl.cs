/*
 * Manages one faction's skill slots. Start builds skill objects from the faction's saved skill IDs
 * and sets up the matching buttons, ProcessTimers counts cooldowns down on the buttons, and
 * HandleClick fires a ready skill. Slot index a ties together skills[a], skillUP[a] and the saved
 * ID. Column skills take two steps: the click stores the slot in skillQuery and opens the column
 * chooser, then UseSkill loads that skill into the chosen column's mover. Other skills act at once
 * through GameController's power-up controllers.
 */
using UnityEngine;

public class SkillMasterControl : MonoBehaviour
{
    public ColumnSelector columnSelectObj;
    public SkillButtonHandler[] skillUP;
    public Skill[] skills;
    public SkillMove[] skillMoveHolder;
    /// <summary>
    /// Selects which GodController skill list is loaded; any value other than "Friendly" loads
    /// enemySkills.
    /// </summary>
    public string faction = "Friendly";
    public string enemyFaction = "Enemy";
    public GameObject diceControl;
    private DiceMasterControl dmc;
    public Color[] txtcol = new Color[] { Color.yellow, Color.green, Color.red };
    /// <summary>
    /// Slot of a column skill waiting for a column choice, or -1 when none; while it is set,
    /// HandleClick ignores further clicks.
    /// </summary>
    private int skillQuery = -1;

    void Start()
    {
        int[] myLoad;
        if (faction == "Friendly")
            myLoad = GodController.friendlySkills;
        else
            myLoad = GodController.enemySkills;
        // skills and skillUP must be at least as long as the saved list; an ID of -1 leaves the
        // slot empty.
        for (int a = 0; a < myLoad.Length; a++)
        {
            if (myLoad[a] != -1)
            {
                // The prefab path is built from the ID, e.g. ID 106 loads data/skills/skill106.
                GameObject mySkill = Instantiate(Resources.Load("data/skills/skill" + myLoad[a]), Vector3.zero, Quaternion.identity) as GameObject;
                skills[a] = mySkill.GetComponent<Skill>();
                mySkill.transform.parent = transform;
            }
        }
        LoadSkills();
    }


    public void LoadSkills()
    {
        for (int a = 0; a < skills.Length; a++)
        {
            // Empty slots hide their button; filled ones start deactivated and show the skill's
            // picture.
            if (skills[a] == null)
                skillUP[a].gameObject.SetActive(false);
            else
            {
                skillUP[a].Activation(false, string.Empty);
                skillUP[a].portrait.sprite = skills[a].skillPic;
            }
        }
    }

    public bool SkillsAlive()
    {
        int myCount = 0;
        if (faction == "Friendly")
        {
            // Only the first four saved entries are summed; all four at -1 gives -4, which is
            // reported as no skills.
            for (int a = 0; a < 4; a++)
            {
                myCount += GodController.friendlySkills[a];
            }
        }
        else
        {
            for (int a = 0; a < 4; a++)
            {
                myCount += GodController.enemySkills[a];
            }
        }
        if (myCount == -4)
            return false;
        return true;
    }

    public void HandleClick(int num)
    {
        // ProcessTime is negative while a cooldown runs and non-negative once ready, the same test
        // ProcessTimers uses.
        if (skills[num].ProcessTime(GameController.current.cooldownClock) >= 0 &&
            skillQuery < 0)
        {
            AudioDirector.current.PlaySkillStart();
            PowerUpBonus myPower = new PowerUpBonus();
            if (skills[num].isColumn)
            {
                skillQuery = num;
                SpawnColumnChooser(num);
            }
            else
            {
                switch (skills[num].skillNum)
                {
                    case 105:
                        GameController.current.ActivateTraps(2);
                        break;
                    case 106:
                        myPower.Clone(GodController.PowerUpStats[0]);
                        if (GodController.gameType == GodController.GameType.Arcade)
                            myPower.coinAmt = Random.Range(1, 2 + GodController.difficulty + (int)(GodController.soldierLevel * 0.5f));
                        else
                            if (GodController.gameType == GodController.GameType.TwoPlayer)
                            myPower.coinAmt = Random.Range(1, 5 + (int)(GodController.level * 1.5f));
                        else if (GodController.gameType == GodController.GameType.Campaign)
                        {
                            myPower.coinAmt = Random.Range(1, 2 + (int)(OverWorldDataLoader.camp.adventure.tempArmy.goldfind * 1.5f));
                        }
                        // The same PowerUpBonus is launched twice.
                        GameController.current.pumc.LaunchPowerUp(myPower);
                        GameController.current.pumc.LaunchPowerUp(myPower);
                        break;
                    case 107:
                        GameController.current.pumc.SpawnChest(myPower);
                        break;
                    case 109:
                        myPower.Clone(GodController.PowerUpStats[1]);
                        GameController.current.pumc.SpendPowerUp(myPower);
                        break;
                    case 110:
                        myPower.Clone(GodController.PowerUpStats[2]);
                        GameController.current.pumc.SpendPowerUp(myPower);
                        break;
                    case 111:
                        myPower.Clone(GodController.PowerUpStats[3]);
                        // In two-player games the enemy side's power-up goes to epumc; every other
                        // case here uses pumc.
                        if (GodController.gameType == GodController.GameType.TwoPlayer && faction == "Enemy")
                            GameController.current.epumc.SpendPowerUp(myPower);
                        else
                            GameController.current.pumc.SpendPowerUp(myPower);
                        break;
                    case 112:
                        myPower.Clone(GodController.PowerUpStats[4]);
                        GameController.current.pumc.SpendPowerUp(myPower);
                        break;
                    case 113:
                        myPower.Clone(GodController.PowerUpStats[5]);
                        GameController.current.pumc.SpendPowerUp(myPower);
                        break;
                    case 114:
                        myPower.Clone(GodController.PowerUpStats[6]);
                        GameController.current.pumc.SpendPowerUp(myPower);
                        break;
                    case 115:
                        myPower.Clone(GodController.PowerUpStats[7]);
                        GameController.current.pumc.SpendPowerUp(myPower);
                        break;
                    case 116:
                        myPower.Clone(GodController.PowerUpStats[8]);
                        GameController.current.pumc.SpendPowerUp(myPower);
                        break;
                    case 117:
                        myPower.Clone(GodController.PowerUpStats[9]);
                        GameController.current.pumc.SpendPowerUp(myPower);
                        break;
                    case 118:
                        myPower.Clone(GodController.PowerUpStats[10]);
                        GameController.current.pumc.SpendPowerUp(myPower);
                        break;
                    case 119:
                        myPower.Clone(GodController.PowerUpStats[11]);
                        GameController.current.pumc.SpendPowerUp(myPower);
                        break;

                }
            }
            // The cooldown starts at click time for every skill, including column skills whose
            // effect waits for the column choice.
            skills[num].MakeClick(GameController.current.cooldownClock);
            skillUP[num].HitIt();
        }
    }

    public void KillSkillWait()
    {
        skillQuery = -1;
    }

    void SpawnColumnChooser(int num)
    {
        columnSelectObj.gameObject.SetActive(true);
        // skillTarget picks the chooser's text colour from txtcol, so it must be 0, 1 or 2.
        columnSelectObj.SetSkill(num, skills[num].skillname, txtcol[skills[num].skillTarget]);
    }

    /// <summary>
    /// Counts down only skills not yet ready; e.g. a ProcessTime of -7 shows 7 on the button, and
    /// the first non-negative value marks the skill ready and reactivates its button.
    /// </summary>
    public void ProcessTimers(int cooldownClock)
    {
        int myValue;
        for (int a = 0; a < skills.Length; a++)
        {
            if (skills[a] != null && !skills[a].ready)
            {
                myValue = skills[a].ProcessTime(cooldownClock);
                if (myValue < 0)
                    skillUP[a].DisplayTime((myValue * -1).ToString());
                else
                {
                    skills[a].ready = true;
                    skillUP[a].Activation(true, string.Empty);
                }
            }
        }
    }

    public void UseSkill(int column)
    {
        // Does nothing unless a column skill is waiting; skillQuery is left as is here, and
        // HandleClick stays blocked until KillSkillWait resets it.
        if (skillQuery >= 0)
        {
            skillMoveHolder[column].LoadSkill(skills[skillQuery]);
            columnSelectObj.TimeOutCols(true);
        }
    }

    public void ForceReady()
    {
        for (int a = 0; a < skills.Length; a++)
        {
            if (skills[a] != null)
            {
                // Records each skill as clicked at clock -100 instead of the current cooldown
                // clock.
                skills[a].MakeClick(-100);
            }
        }
    }

    public void ForceUsed(bool b1, bool b2, bool b3)
    {
        if (b1)
            skills[0].MakeClick(GameController.current.cooldownClock);
        if (b2)
            skills[1].MakeClick(GameController.current.cooldownClock);
        if (b3)
            skills[2].MakeClick(GameController.current.cooldownClock);
    }
}
