/*
 * Looks up skills in allSkills by their skillNum, scanning in array order and taking the first
 * match. Each lookup returns that skill, its sprite, description, name or array position, and null
 * or -1 when nothing matches.
 */
using UnityEngine;

public class SkillIndexer : MonoBehaviour
{
    public Skill[] cat1skills;
    public Skill[] cat2skills;
    public Skill[] cat3skills;
    public Skill[] allSkills;

    /// <summary>
    /// Returns the length of allSkills whatever cat is passed; the selectors divide this by their
    /// page length to get a page count.
    /// </summary>
    public int GetCount(int cat)
    {
        return allSkills.Length;
    }

    /// <summary>
    /// The first entry whose skillNum equals num wins, so a duplicate number hides later entries.
    /// </summary>
    public Skill FindSkill(int num)
    {
        for (int i = 0; i < allSkills.Length; i++)
        {
            if(allSkills[i].skillNum == num)
            {
                return allSkills[i];
            }
        }
        return null;
    }

    public Sprite FindSkillSprite(int num)
    {
        for (int i = 0; i < allSkills.Length; i++)
        {
            if (allSkills[i].skillNum == num)
            {
                return allSkills[i].skillPic;
            }
        }
        return null;
    }

    public string FindSkillDescription(int num)
    {
        for (int i = 0; i < allSkills.Length; i++)
        {
            if (allSkills[i].skillNum == num)
            {
                return allSkills[i].description;
            }
        }
        return null;
    }

    public string FindSkillName(int num)
    {
        for (int i = 0; i < allSkills.Length; i++)
        {
            if (allSkills[i].skillNum == num)
            {
                return allSkills[i].skillname;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the array position rather than the skill; callers must check for -1 before indexing
    /// with it.
    /// </summary>
    public int FindSkillIndex(int skillnum)
    {
        for(int i=0; i<allSkills.Length; i++)
        {
            if(allSkills[i].skillNum == skillnum)
            {
                return i;
            }
        }

        return -1;
        
    }




}
