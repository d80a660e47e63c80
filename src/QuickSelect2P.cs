/*
 * Quick-start panel for one side of a two-player match; faction "Friendly" is player one and any
 * other value is player two. Start reads that player's saved army, skin and three skills from
 * GodController. It resets army and skin to 0 in GodController and PlayerPrefs when they point
 * past the choices. It then copies the skin number into that side's three tower fields, informs
 * the TwoPlayerDirector, logs analytics, and shows the description, the skin model and the skill
 * portraits. The buttons then show a skill's description or close the panel; Go also has the
 * director close its menus.
 */
using System;
using UnityEngine;

public class QuickSelect2P : MonoBehaviour
{
	private void Start()
	{
		if (faction == "Friendly")
		{
			selection = GodController.PREFAB1PArmy;
			skinselection = GodController.PREFAB1PSkin;

            // Checks upper bounds before indexing. For example, a saved army of 7 with five
            // choices, or a skin past the chosen army's list, resets both to 0. || stops early, so
            // the skin list is read only when the army index is in range.
            if (selection >= choices.Length || skinselection >= choices[selection].skinchoices.Length) {
                GodController.PREFAB1PArmy = 0;
                GodController.PREFAB1PSkin = 0;
                selection = 0;
                skinselection = 0;
                PlayerPrefs.SetInt("PREFAB1PArmy", 0);
                PlayerPrefs.SetInt("PREFAB1PSkin", 0);
                PlayerPrefs.Save();
            }

            // All three of this side's towers get the same skin number.
            int skinNum = choices[selection].skinchoices[skinselection].skinNum;
            GodController.botTowerRightArmy = skinNum;
            GodController.botTowerCenterArmy = skinNum;
            GodController.botTowerLeftArmy = skinNum;

            

            this.director.SetFactionArmy(selection, faction);
			this.director.SetArmyBackground(faction);

			// Copies the saved skills into the live friendlySkills array that ShowSkillSelected
			// and SkillChoice.HighlightPortrait read.
			GodController.friendlySkills[0] = GodController.PREFAB1PSkill[0];
			GodController.friendlySkills[1] = GodController.PREFAB1PSkill[1];
			GodController.friendlySkills[2] = GodController.PREFAB1PSkill[2];

			// Analytics gets the army as its index in text, the skin by name, and each skill by
			// the name SkillIndexer finds for it.
			MedalSystem.current.AnalyticsLogEvent("2Player", "1P Army Type", GodController.PREFAB1PArmy.ToString(), 1);
            MedalSystem.current.AnalyticsLogEvent("2Player", "1P Skin Type", choices[selection].skinchoices[skinselection].skinName, 1);
            MedalSystem.current.AnalyticsLogEvent("2Player", "1P Skill1", skillIndex.FindSkillName(GodController.PREFAB1PSkill[0]), 1);
            MedalSystem.current.AnalyticsLogEvent("2Player", "1P Skill2", skillIndex.FindSkillName(GodController.PREFAB1PSkill[1]), 1);
            MedalSystem.current.AnalyticsLogEvent("2Player", "1P Skill3", skillIndex.FindSkillName(GodController.PREFAB1PSkill[2]), 1);
		}
		else
		{
			selection = GodController.PREFAB2PArmy;
            skinselection = GodController.PREFAB2PSkin;

            if (selection >= choices.Length || skinselection >= choices[selection].skinchoices.Length) {
                GodController.PREFAB2PArmy = 0;
                GodController.PREFAB2PSkin = 0;
                selection = 0;
                skinselection = 0;
                PlayerPrefs.SetInt("PREFAB2PArmy", 0);
                PlayerPrefs.SetInt("PREFAB2PSkin", 0);
                PlayerPrefs.Save();
            }

            int skinNum = choices[selection].skinchoices[skinselection].skinNum;
            GodController.topTowerRightArmy = skinNum;
            GodController.topTowerCenterArmy = skinNum;
            GodController.topTowerLeftArmy = skinNum;

            

            this.director.SetFactionArmy(selection, faction);
			this.director.SetArmyBackground(faction);

			// Player two's saved skills go into enemySkills, the array ShowSkillSelected reads for
			// a non-Friendly faction.
			GodController.enemySkills[0] = GodController.PREFAB2PSkill[0];
			GodController.enemySkills[1] = GodController.PREFAB2PSkill[1];
			GodController.enemySkills[2] = GodController.PREFAB2PSkill[2];

			MedalSystem.current.AnalyticsLogEvent("2Player", "2P Army Type", GodController.PREFAB2PArmy.ToString(), 1);
            MedalSystem.current.AnalyticsLogEvent("2Player", "2P Skin Type", choices[selection].skinchoices[skinselection].skinName, 1);
            MedalSystem.current.AnalyticsLogEvent("2Player", "2P Skill1", skillIndex.FindSkillName(GodController.PREFAB2PSkill[0]), 1);
            MedalSystem.current.AnalyticsLogEvent("2Player", "2P Skill2", skillIndex.FindSkillName(GodController.PREFAB2PSkill[1]), 1);
            MedalSystem.current.AnalyticsLogEvent("2Player", "2P Skill3", skillIndex.FindSkillName(GodController.PREFAB2PSkill[2]), 1);
            
		}
		// The panel opens with the army's description; the skill buttons later replace it.
		WriteText(choices[selection].description);
		ShowSkinChoice();
		ShowSkillSelected(0);
	}

	private void WriteText(string txt)
	{
		description.text = txt;
	}

	private void ShowSkinChoice()
	{
		// Hides the previously shown skin model so only one is visible; this also covers a
		// skinTemp set in the inspector.
		if (this.skinTemp != null)
		{
			this.skinTemp.SetActive(false);
		}
		this.skinTemp = choices[selection].skinchoices[skinselection].skinObj;
		this.skinTemp.SetActive(true);
	}

	private void ShowSkillSelected(int highlight)
	{
		for (int i = 0; i < 3; i++)
		{
			Skill skill;
			if (faction == "Friendly")
			{
				skill = skillIndex.FindSkill(GodController.friendlySkills[i]);
			}
			else
			{
				skill = skillIndex.FindSkill(GodController.enemySkills[i]);
			}
			// Phase 99 makes SkillChoice clear every lock flag on a picked skill, and each
			// portrait is then tinted white.
			skillPicked[0+i].Fill(skill, 99, faction);
			skillPicked[0+i].SetColor(Color.white);
		}
	}

	public void HandleButton(string nom)
	{
		if (nom == "skillSelect1")
		{
            AudioDirector.current.PlayTap();
			WriteText(skillPicked[0].skillDescription);
		}
		else if (nom == "skillSelect2")
		{
            AudioDirector.current.PlayTap();
			WriteText(skillPicked[1].skillDescription);
		}
		else if (nom == "skillSelect3")
		{
            AudioDirector.current.PlayTap();
			WriteText(skillPicked[2].skillDescription);
		}else if(nom == "Button-SelectCustomize"){
            AudioDirector.current.PlayBoom();
			Destroy(this.gameObject);
		}
		else if (nom == "Button-SelectGo")
		{
            AudioDirector.current.PlayBoom();
			this.director.QuickKillMenus(faction);
			Destroy(this.gameObject);
		}
	}

	public TwoPlayerDirector director;

	public SkillIndexer skillIndex;

	public TMPro.TextMeshPro description;

	public ArcadeChoice[] choices;

	public SkillChoice[] skillPicked;

	public string faction = "Friendly";

	public GameObject skinTemp;

	private int selection;

	private int skinselection;
}
