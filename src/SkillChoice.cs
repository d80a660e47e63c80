/*
 * Serializable data for one skill slot. Fill copies a Skill's name, picture, description, number
 * and category, and works out whether the skill is unlocked. Then, for faction "none", it shows
 * only the unlock state; otherwise it shows the lock flags for that faction's pick state.
 */
using System;
using UnityEngine;

[Serializable]
public class SkillChoice
{
	public void Fill(Skill skill, int phase, string faction)
	{
		this.skillName = skill.skillname;
		this.skillport.ShowImage(skill.skillPic);
		this.skillDescription = skill.description;
		this.skillNum = skill.skillNum;
		this.category = skill.category;
		if (!this.lockOverride)
		{
			// unlocked is the negation of GodController.FoundSkillUnlock; lockOverride forces it
			// to false.
			this.unlocked = !GodController.FoundSkillUnlock(skill.skillNum);
		}
		else
		{
			this.unlocked = false;
		}
		if (faction == "none")
		{
			this.ShowLocks();
		}
		else
		{
			this.HighlightPortrait(phase, faction);
		}
	}

	public void HighlightPortrait(int phase, string faction)
	{
		bool picked = false;
		// The loop runs to friendlySkills.Length for both factions, so enemySkills must be at
		// least as long.
		for (int i = 0; i < GodController.friendlySkills.Length; i++)
		{
			int num;
			if (faction == "Friendly")
			{
				num = GodController.friendlySkills[i];
			}
			else
			{
				num = GodController.enemySkills[i];
			}
			if (this.skillNum == num)
			{
				// For a picked skill, phase 99 clears every flag, 9999 passes only unlocked, and
				// any other phase sets the first flag too.
				if (phase == 99)
				{
					this.skillport.ShowLocks(false, false, false);
				}
				else if (phase == 9999)
				{
					this.skillport.ShowLocks(false, false, this.unlocked);
				}
				else
				{
					this.skillport.ShowLocks(true, false, this.unlocked);
				}
				picked = true;
			}
		}
		if (!picked)
		{
			// Unpicked skills compare category with phase minus 2. At phase 3 the threshold is 1,
			// so categories 2 and 3 get the second flag, while other categories above 1 are left
			// unchanged. Category 1 or lower shows only the unlocked flag.
			if (this.category > phase - 2)
			{
				if (this.category == 2)
				{
					this.skillport.ShowLocks(false, true, this.unlocked);
				}
				else if (this.category == 3)
				{
					this.skillport.ShowLocks(false, true, this.unlocked);
				}
				else
				{
				}
			}
			else
			{
				this.skillport.ShowLocks(false, false, this.unlocked);
			}
		}
	}

	public void ShowLocks()
	{
		this.skillport.ShowLocks(false, false, this.unlocked);
	}

	public void LoadBlank()
	{
		this.skillport.SetImageColor(Color.black);
		this.skillport.ShowLocks(false, false, false);
		// Category 9999 is above phase minus 2 for any phase under 10001, and it is neither 2 nor
		// 3. So HighlightPortrait leaves a blank slot untouched unless its skill number is picked.
		this.category = 9999;
	}

	public void SetColor(Color col)
	{
		this.skillport.SetImageColor(col);
	}

	public string skillName;

	public SkillPortrait skillport;

	public string skillDescription;

	public int skillNum;

	public int category;

	public bool unlocked;

	public bool lockOverride;
}
