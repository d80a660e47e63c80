/*
 * Runs the campaign start menu as a state machine keyed by the integer phase: save slot, then
 * continue or new game, level, difficulty, optional skin, and three skill slots. Each PhaseN
 * method sets phase, shows its containers through SetContainers and refreshes the labels.
 * LeftButton, RightButton and SelectButton branch on phase, so the same on-screen buttons mean
 * different things per step. Choices are written into static GodController fields. Play then
 * starts by instantiating a save loader and loading the overworld or cinema scene. Saves are
 * PlayerPrefs strings keyed "CAMPAIGN" plus the slot index.
 */
using UnityEngine;

public class CampaignMenuDirector : MonoBehaviour 
{
	public UILabel descriptionText;
	public GameObject settings;
	public UILabel[] buttons;
	public UILabel[] p2buttons;
	public GameObject[] loaders;
	public GameObject saveslots;
	public GameObject newgamecontain;
	public GameObject armywalkcontain;
	public GameObject armyMenucontain;
	public GameObject difficultycontain;
	public SkillIndexer skillIndex;
	/// <summary>
	/// Touch input wrapper, created in Start; Update depends on it being assigned there.
	/// </summary>
	NRinput NRi;
	public GameObject pauseMenu;
	public PauseMenu pauseInstance;
	/// <summary>
	/// Current menu step; 1 = save slots, 2 = continue/new, 3 = level, 4 = skin, 6 = difficulty, 7
	/// to 9 = skill slots one to three.
	/// </summary>
	int phase = 0;
	/// <summary>
	/// Chosen save slot, 0 to 2; stays -1 until a Saveindex button is pressed, and indexes both the
	/// PlayerPrefs key and loaders.
	/// </summary>
	int saveindex = -1;
	public GameObject uiroot;
	public SpriteRenderer armyPortrait;
	public UILabel armyDescription;
	public UILabel armyName;
	/// <summary>
	/// Index into levels, wrapped by Left/RightButton in phase 3.
	/// </summary>
	int selection;
	/// <summary>
	/// Index into the current army's skinchoices; it is not reset when the level changes.
	/// </summary>
	int skinselection;
	
	/// <summary>
	/// Zero-based skill page, kept across skill slots, so moving from slot one to two shows the
	/// same page number.
	/// </summary>
	int page;
	int maxPage;
	
	int levelSelect;
	/// <summary>
	/// Skill number pending for the current slot; Phase7 to Phase9 reload it from friendlySkills
	/// and SelectButton writes it back.
	/// </summary>
	int skillindex;
	
	int difficulty;
	
	public ArcadeChoice[] choices;
	
	/// <summary>
	/// The skin preview object currently active, kept so the previous one can be hidden before
	/// another is shown.
	/// </summary>
	GameObject skinTemp;
	public SpriteRenderer selectPortrait;
	public SpriteRenderer portraitContain;
	public SkillChoice[] skillPicked;
	public SkillChoice[] skillPortraits;
	
	public GameObject selectHolder;
	public GameObject skillHolder;
	public GameObject skillUIHolder;
	
	public GameObject leftarrow;
	public GameObject rightarrow;
	
	public GameObject lockSprite;
	
	public LevelChoice[] levels;
	
	/// <summary>
	/// Set only on new-game paths, so continuing a save never plays the starting cinema.
	/// </summary>
	bool playcinema;
	
	public GameObject lockedHardIcon;
	
	public int pageLength = 12;

	void Start()
	{
		// Runs first so friendlySkills holds defaults before any skill phase reads them.
		PickFirstThreeSkills();
		
		if(MedalSystem.current != null)
		{
			MedalSystem.current.AnalyticsReportScreen("Campaign Selector");
		}
		
		NRi = new NRinput ();
		selectPortrait.sprite = null;
		portraitContain.sprite = null;
		
		GodController.gameType = GodController.GameType.Campaign;
		
		// Places the settings button at 93.5% of the screen width.
		GodController.PositionButton(settings, (Screen.width)*0.935f, 0, -6f, -999f, settings.transform.position.y);
		
		phase = 1;
		Phase1();
	}
	
	void Update()
	{
		if(NRi.NRGetTouchDown())
		{
			// Taps are resolved by a physics raycast from the main camera, so buttons need
			// colliders to respond here.
			Ray raySo = Camera.main.ScreenPointToRay(NRi.GetTouchLocation());
			RaycastHit hit;
			
			if(Physics.Raycast(raySo, out hit))
			{
				// Pause menu colliders get the hit object's name only while a pause menu exists.
				if(hit.collider.tag == "PauseMenu" && pauseInstance)
				{
					pauseInstance.HandleButton(hit.collider.name);
				}
				else if(hit.collider.name == "Settings-Button" && pauseInstance == null)
				{
					AudioDirector.current.PlayClick();
					// Hides the whole UI root before spawning the pause menu, which is given this
					// object as its parent window.
					SwitchUI(false);
					GameObject go = Instantiate(pauseMenu, Vector3.back*7, Quaternion.identity) as GameObject;
					pauseInstance = go.GetComponent<PauseMenu>();
					pauseInstance.parentWindow = this.gameObject;
				}
			}
		}
	}
	
	void Phase1()
	{
		descriptionText.text = "Choose a Save Slot:";
		SetContainers(true, false, false, false, false, false);
		
		for(int n = 0; n < 3; n++)
		{
			// A slot with fewer than two stored lines, including a missing key, yields an empty
			// summary and shows as open.
			string summary = ExtractSummary(n);
			if(summary != string.Empty)
			{
				buttons[n].text = summary;
			}
			else
			{
				buttons[n].text = "[CCCCCC]SAVE "+(n+1)+" OPEN[-]";
			}
		}
	}

	string ExtractSummary(int saveNum)
	{
		// Reads the slot's save text line by line; only the second line is used, with '~' turned
		// into line breaks. Slot index 1 with second line "A~B" gives "SAVE 2: A" then "B".
		System.IO.StringReader reader = new System.IO.StringReader (PlayerPrefs.GetString("CAMPAIGN"+saveNum));
		int nLines = 0;
		string line;
		
		while((line = reader.ReadLine()) != null)
		{
			nLines++;
			if(nLines == 2)
			{
				return "SAVE "+(saveNum+1)+": "+line.Replace("~", "\n");
			}
		}
		return string.Empty;
	}
	
	void Phase2()
	{
		phase = 2;
		saveslots.SetActive(false);
		
		// An empty save has nothing to continue, so the continue/new choice is skipped and level
		// selection opens directly.
		if(PlayerPrefs.GetString("CAMPAIGN"+saveindex) == string.Empty)
		{
			Phase3 ();
		}
		else
		{
			SetContainers(false, true, false, false, false, false);
			p2buttons[0].text = "Continue Game";
			p2buttons[1].text = "[FF0000]Start New Game\n(Clears save data)[-]";
		}
	}
	
	void Phase3()
	{
		phase = 3;
		SetContainers(false, false, true, false, false, false);
		descriptionText.text = "Choose Level:";
		
		ShowChoice();
	}
	
	void Phase4()
	{
		portraitContain.sprite = null;
		phase = 4;
		SetContainers(false, false, true, false, false, false);
		descriptionText.text = "Choose Skin:";
		ShowSkinChoice();
	}
	
	void Phase5()
	{
		phase = 5;
		SetContainers(false, false, true, false, false, false);
		descriptionText.text = "Choose Campaign Level:";
		
		ShowLevelChoice();
	}
	
	void Phase6()
	{
		phase = 6;
		SetContainers(false, false, false, false, true, false);
		descriptionText.text = "Choose a difficulty:";
		
		// The same check P5SelectHard uses, so the lock icon and the refusal to pick hard stay in
		// step.
		if(GodController.GAMEUNLOCK.CheckUnlocked(25) < 1000)
		{
			lockedHardIcon.SetActive(true);
		}
		else
		{
			lockedHardIcon.SetActive(false);
		}
	}
	
	void Phase7()
	{
		phase = 7;
		SetContainers(false, false, true, false, false, true);
		
		// Phase 3 and 4 share the same container, so the arrows and description label are moved
		// into the skill-screen layout here.
		leftarrow.transform.localPosition = new Vector3(-0.9228507f, -4.9f, -5f);
		rightarrow.transform.localPosition = new Vector3(-0.02f, -4.9f, -5f);
		
		armyPortrait.sprite = null;
		armyDescription.gameObject.transform.localPosition = new Vector3(-0.82f, -4.86f, -5f);
		armyDescription.alignment = NGUIText.Alignment.Center;
		armyDescription.text = string.Empty;
		armyName.text = string.Empty;
		skillindex = GodController.friendlySkills[0];
		descriptionText.text = "[00FF00]Select Level 1 Skill:[-]";
		
		// Greys out the other two slots and highlights slot one before the page of skills is
		// drawn.
		ShowSkillSelected(0);
		armyName.text = skillIndex.FindSkillDescription(skillindex);
		
		ShowSkillCategory(1);
		ShowPage(1);
	}
	
	void Phase8()
	{
		skillindex = GodController.friendlySkills[1];
		descriptionText.text = "[00FF00]Select Level 2 Skill:[-]";
		
		ShowSkillSelected(1);
		armyName.text = skillIndex.FindSkillDescription(skillindex);
		
		ShowSkillCategory(2);
		ShowPage(2);
	}
	
	void Phase9()
	{
		skillindex = GodController.friendlySkills[2];
		descriptionText.text = "[00FF00]Select Level 3 Skill:[-]";
		
		ShowSkillSelected(2);
		armyName.text = skillIndex.FindSkillDescription(skillindex);
		
		ShowSkillCategory(3);
		ShowPage(3);
	}
	
	void ShowPage(int cat)
	{
		// Ceiling division: 25 skills with pageLength 12 gives (25 + 11) / 12 = 3 pages.
		maxPage = (skillIndex.GetCount(cat)+(pageLength-1))/pageLength;
		armyDescription.text = "Page ["+(page+1)+" / "+maxPage+"]";
	}
	
	void ShowSkillCategory(int cat)
	{
		// Fills the portraits for the current page from allSkills, up to the end of the array.
		// With 30 skills, pageLength 12 and page 2, it fills indices 24 to 29 and blanks 30 to 35.
		// skillPortraits must hold at least pageLength * (page + 1) entries.
		int maxSkills = skillIndex.allSkills.Length;
		
		if(pageLength*page+pageLength < skillIndex.allSkills.Length)
		{
			maxSkills = pageLength*page+pageLength;
		}
		int skillsNum = 0;
		for(int n = pageLength*page; n < maxSkills; n++)
		{
			// The second argument is phase - 4, giving 3, 4 or 5 for slots one to three.
			skillPortraits[n].Fill(skillIndex.allSkills[n], phase-4, "Friendly");
			skillsNum++;
		}
		
		for(int n = skillsNum+(pageLength*page); n < pageLength*(page+1); n++)
		{
			skillPortraits[n].LoadBlank();
		}
	}
	
	void ShowSkillSelected(int highlight)
	{
		for(int n = 0;n < 3;n++)
		{
			Skill s = skillIndex.FindSkill(GodController.friendlySkills[n]);
			// Each of the three picked slots is refilled from friendlySkills on every redraw, so a
			// changed pick shows immediately.
			skillPicked[n].Fill(s, 99, "Friendly");
			if(n != highlight)
			{
				skillPicked[n].SetColor(Color.gray);
			}
			else
			{
				skillPicked[n].SetColor(Color.white);
			}
		}
	}
	
	void SetContainers(bool saveslot, bool newgame, bool armywalk, bool levelselect, bool difficulty, bool skill)
	{
		saveslots.SetActive(saveslot);
		newgamecontain.SetActive(newgame);
		// The armywalk flag drives two containers, and the skill flag drives three holders.
		armywalkcontain.SetActive(armywalk);
		armyMenucontain.SetActive(armywalk);
		difficultycontain.SetActive(difficulty);
		skillHolder.SetActive(skill);
		selectHolder.SetActive(skill);
		skillUIHolder.SetActive(skill);
	}
	
	public void Saveindex1() 
	{
		this.saveindex = 0;
		AudioDirector.current.PlayBoom();
		Phase2 ();
	}
	
	public void Saveindex2() 
	{
		this.saveindex = 1;
		AudioDirector.current.PlayBoom();
		Phase2 ();
	}
	
	public void Saveindex3() 
	{
		this.saveindex = 2;
		AudioDirector.current.PlayBoom();
		Phase2 ();
	}
	
	public void P2ContinueGame()
	{
		AudioDirector.current.PlayBoom();
		// Continue keeps the stored save and waits one second before StartGame, giving the loader
		// time to run.
		Instantiate(loaders[saveindex], transform.position, Quaternion.identity);
		Invoke("StartGame", 1f);
	}

	public void P2NewGame() 
	{
		AudioDirector.current.PlayBoom();
		Phase3 ();
	}
	
	public void P5SelectEasy()
	{
		this.difficulty = 0;
		// Difficulty indexes the level's filenames: easy 0, normal 1, hard 2.
		GodController.adventureName = levels[selection].filenames[difficulty];
		this.phase = 7;
		AudioDirector.current.PlayBoom();
		Phase7 ();
	}
	
	public void P5SelectNormal()
	{
		this.difficulty = 1;
		GodController.adventureName = levels[selection].filenames[difficulty];
		this.phase = 7;
		AudioDirector.current.PlayBoom();
		Phase7 ();
	}
	
	public void P5SelectHard()
	{
		if(GodController.GAMEUNLOCK.CheckUnlocked(25) < 1000)
		{
			return;
		}
		
		this.difficulty = 2;
		GodController.adventureName = levels[selection].filenames[difficulty];
		this.phase = 7;
		AudioDirector.current.PlayBoom();
		Phase7 ();
	}
	
	void StartGame()
	{
		// Every path to StartGame first instantiates loaders[saveindex]. The bonus gold and troops
		// are added to OverWorldDataLoader.camp only when positive.
		if(GodController.freeCampaignGold > 0)
		{
			OverWorldDataLoader.camp.adventure.gold+=GodController.freeCampaignGold;
		}
		
		if(GodController.freeCampaignTroops > 0)
		{
			OverWorldDataLoader.camp.adventure.army.reserves+=GodController.freeCampaignTroops;
		}
		ReportAnalytics();
		
		// The cinema scene is loaded only on a new game whose adventure names a starting cinema;
		// otherwise the overworld loads.
		if(playcinema && OverWorldDataLoader.camp.adventure.startingCinema != string.Empty)
		{
			GodController.cinemaName = OverWorldDataLoader.camp.adventure.startingCinema;
			UnityEngine.SceneManagement.SceneManager.LoadScene("CampaignCinema");
		}
		else
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene("CampaignOverworld");
		}
	}
	
	public void SwitchUI(bool val)
	{
		uiroot.SetActive(val);
	}
	
	void ShowLevelChoice()
	{
		armyPortrait.sprite = levels[selection].levelPic;
		armyDescription.text = levels[selection].description.Replace("<BR>", "\n");
		armyName.text = (levelSelect+1)+" of "+levels.Length;
	}
	
	void ShowChoice()
	{
		// From the branches below, -1 prepends the premium text and -2 the unlock text, both with
		// the lock shown. SelectButton accepts only values above 0, so 0 is refused even though no
		// lock is shown.
		int allowance = levels[selection].CheckAllowed();
		
		armyPortrait.sprite = levels[selection].levelPic;
		portraitContain.sprite = choices[levels[selection].armyNum].armyPic;
		armyDescription.text = levels[selection].description.Replace("<BR>", "\n");
		armyName.text = (selection+1)+" of "+levels.Length;
		
		if(allowance == -1)
		{
			lockSprite.SetActive(true);
			armyDescription.text = levels[selection].GetPremiumErrorText() + armyDescription.text;
		}
		else if(allowance == -2)
		{
			lockSprite.SetActive(true);
			armyDescription.text = levels[selection].GetUnlockedErrorText() + armyDescription.text;
		}
		else
		{
			lockSprite.SetActive(false);
		}
	}
	
	void ShowSkinChoice()
	{
		armyName.text = choices[levels[selection].armyNum].skinchoices[skinselection].skinName;
		
		if(skinTemp != null)
		{
			// Deactivating the previous preview first keeps only one skin object visible.
			skinTemp.SetActive(false);
		}
		
		skinTemp = choices[levels[selection].armyNum].skinchoices[skinselection].skinObj;
		skinTemp.SetActive(true);
	}

	void LoadPhase()
	{
		// Redraws the current skill slot after a page change or pick; phases outside 7 to 9 do
		// nothing.
		switch(phase)
		{
		case 7:
			Phase7();
			break;
		case 8:
			Phase8();
			break;
		case 9:
			Phase9();
			break;
		}
	}
	
	public void LeftButton()
	{
		if(phase == 3)
		{
			selection--;
			// Wraps around: with 3 levels, going left from 0 gives 2.
			if(selection < 0)
				selection = levels.Length-1;
			ShowChoice();
			AudioDirector.current.PlayTap();
		}
		else if(phase == 4)
		{
			skinselection--;
			// Skins wrap within the skin list of the army of the currently selected level.
			if(skinselection < 0)
				skinselection = choices[levels[selection].armyNum].skinchoices.Length-1;
			ShowSkinChoice();
			AudioDirector.current.PlayTap();
		}
		else if(phase >= 7 && phase <= 9)
		{
			page--;
			if(page < 0)
			{
				// Pages wrap both ways, and LoadPhase redraws the portraits for the new page.
				page = maxPage-1;
			}
			
			LoadPhase();
			AudioDirector.current.PlayTap();
		}
	}
	
	public void RightButton()
	{
		if(phase == 3)
		{
			selection++;
			if(selection >= levels.Length)
				selection = 0;
			ShowChoice();
			AudioDirector.current.PlayTap();
		}
		else if(phase == 4)
		{
			skinselection++;
			if(skinselection >= choices[levels[selection].armyNum].skinchoices.Length)
				skinselection = 0;
			ShowSkinChoice();
			AudioDirector.current.PlayTap();
		}
		else if(phase >= 7 && phase <= 9)
		{
			page++;
			if(page >= maxPage)
			{
				page = 0;
			}
			
			LoadPhase();
			AudioDirector.current.PlayTap();
		}
	}
	
	public void SelectButton()
	{
		if(phase == 3)
		{
			// A refused level only plays a tap; an accepted one copies the current skin into
			// arcadeSkin and the three bot tower army fields.
			if(levels[selection].CheckAllowed() > 0)
			{
				GodController.adventureNum = selection;
				GodController.arcadeSkin = choices[levels[selection].armyNum].skinchoices[skinselection].skinNum;
				GodController.botTowerLeftArmy = choices[levels[selection].armyNum].skinchoices[skinselection].skinNum;
				GodController.botTowerCenterArmy = choices[levels[selection].armyNum].skinchoices[skinselection].skinNum;
				GodController.botTowerRightArmy = choices[levels[selection].armyNum].skinchoices[skinselection].skinNum;
				this.phase = 6;
				skillindex = GodController.friendlySkills[0];
				AudioDirector.current.PlayBoom();
				// The first level skips difficulty and skills. It forces easy, clears the slot,
				// spawns the loader and calls StartGame at once, without the one-second delay.
				if(selection == 0)
				{
					this.difficulty = 0;
					GodController.adventureName = levels[selection].filenames[difficulty];
					PlayerPrefs.DeleteKey("CAMPAIGN"+saveindex);
					Instantiate(loaders[saveindex], transform.position, Quaternion.identity);
					playcinema = true;
					StartGame ();
				}
				else
				{
					GodController.arcadeArmy = levels[selection].armyNum;
					selectPortrait.sprite = choices[levels[selection].armyNum].armyPic;
					armyPortrait.sprite = null;
					armyDescription.text = string.Empty;
					portraitContain.sprite = null;
					Phase6();
				}
			}
			else
			{
				AudioDirector.current.PlayTap();
			}
		}
		else if(phase == 4)
		{
			GodController.arcadeSkin = choices[levels[selection].armyNum].skinchoices[skinselection].skinNum;
			GodController.botTowerLeftArmy = choices[levels[selection].armyNum].skinchoices[skinselection].skinNum;
			GodController.botTowerCenterArmy = choices[levels[selection].armyNum].skinchoices[skinselection].skinNum;
			GodController.botTowerRightArmy = choices[levels[selection].armyNum].skinchoices[skinselection].skinNum;
			this.phase = 6;
			skinTemp.SetActive(false);
			skillindex = GodController.friendlySkills[0];
			AudioDirector.current.PlayBoom();
			Phase6();
		}
		
		else if(phase == 6)
		{
			// Select on the difficulty screen opens skin choice, and selecting a skin returns to
			// the difficulty screen.
			GodController.arcadeArmy = levels[selection].armyNum;
			selectPortrait.sprite = choices[levels[selection].armyNum].armyPic;
			armyPortrait.sprite = null;
			armyDescription.text = string.Empty;
			phase = 4;
			AudioDirector.current.PlayBoom();
			Phase4();
		}
		else if(phase == 7 || phase == 8)
		{
			// Slot index is phase - 7, so phase 7 stores slot 0 and phase 8 stores slot 1 before
			// moving on.
			GodController.friendlySkills[phase-7] = skillindex;
			phase = phase+1;
			AudioDirector.current.PlayBoom();
			LoadPhase();
		}
		else if(phase == 9)
		{
			GodController.friendlySkills[phase-7] = skillindex;
			// Starting the campaign deletes the slot's old save before its loader is spawned, then
			// waits one second before StartGame.
			PlayerPrefs.DeleteKey("CAMPAIGN"+saveindex);
			Instantiate(loaders[saveindex], transform.position, Quaternion.identity);
			AudioDirector.current.PlayBoom();
			playcinema = true;
			Invoke("StartGame", 1f);
		}
	}
	
	void HandleSkillChoice(int num)
	{
		AudioDirector.current.PlayTap();
		for(int n = 0; n < 3; n++)
		{
			// num is the button position on the page; adding page * pageLength gives the portrait
			// index, so button 3 on page 1 is portrait 15. A skill already in any of the three
			// slots is refused.
			if(GodController.friendlySkills[n] == skillPortraits[num+page*pageLength].skillNum)
			{
				AudioDirector.current.PlayTap();
				armyName.text = "[FF0000]Skill already picked!";
				return;
			}
		}
		if(!GodController.FoundSkillUnlock(skillPortraits[num+page*pageLength].skillNum))
		{
			AudioDirector.current.PlayTap();
			armyName.text = "[FF0000]Skill is still locked! Unlock in Tower Upgrades on the main menu.[-]";
			return;
			
		}
		// A slot accepts skills up to its own level: phase 7 allows category 1, phase 8 up to 2,
		// phase 9 up to 3.
		if(skillPortraits[num + page * pageLength].category > phase-6)
		{
			AudioDirector.current.PlayTap();
			armyName.text = "[FF0000]You must pick skill level "+(phase-6)+" or lower for this skill slot.";
			return;
		}
		AudioDirector.current.PlayBoom();
		skillindex = num+page*pageLength;
		// LoadPhase then reruns the current phase method, which reloads skillindex from
		// friendlySkills, so the value set just above is replaced by the skill number.
		GodController.friendlySkills[phase-7] = skillPortraits[num+page*pageLength].skillNum;
		LoadPhase();
	}
	
	public void ChooseSkill1() {HandleSkillChoice(0);}	
	public void ChooseSkill2() {HandleSkillChoice(1);}	
	public void ChooseSkill3() {HandleSkillChoice(2);}	
	public void ChooseSkill4() {HandleSkillChoice(3);}	
	public void ChooseSkill5() {HandleSkillChoice(4);}
	public void ChooseSkill6() {HandleSkillChoice(5);}	
	public void ChooseSkill7() {HandleSkillChoice(6);}	
	public void ChooseSkill8() {HandleSkillChoice(7);}	
	public void ChooseSkill9() {HandleSkillChoice(8);}	
	public void ChooseSkill10() {HandleSkillChoice(9);}
	public void ChooseSkill11() {HandleSkillChoice(10);}	
	public void ChooseSkill12() {HandleSkillChoice(11);}	

	/// <summary>
	/// Lets the player jump straight to any skill slot instead of stepping through them in order.
	/// </summary>
	public void SkillSelectButton1()
	{
		AudioDirector.current.PlayBoom();
		phase = 7;
		Phase7();
	}
	
	public void SkillSelectButton2()
	{
		AudioDirector.current.PlayBoom();
		phase = 8;
		Phase8();
	}
	
	public void SkillSelectButton3()
	{
		AudioDirector.current.PlayBoom();
		phase = 9;
		Phase9();
	}
	
	void ReportAnalytics()
	{
		string level = string.Empty;
		
		// Maps levelSelect 0 to 7 onto labels from "1-1: " to "2-4: "; other values leave the
		// prefix empty. Level 1 on difficulty 2 logs "Campaign 1-2: 2".
		switch(levelSelect)
		{
		case 0:
			level = "1-1: ";
			break;
		case 1:
			level = "1-2: ";
			break;
		case 2:
			level = "1-3: ";
			break;
		case 3:
			level = "1-4: ";
			break;
		case 4:
			level = "2-1: ";
			break;
		case 5:
			level = "2-2: ";
			break;
		case 6:
			level = "2-3: ";
			break;
		case 7:
			level = "2-4: ";
			break;
		}
		
		if(MedalSystem.current != null)
		{
			MedalSystem.current.AnalyticsLogEvent("Campaign "+level+""+difficulty, "Army Type", choices[levels[selection].armyNum].armyName, 1);
			MedalSystem.current.AnalyticsLogEvent("Campaign "+level+""+difficulty, "Skill1", skillIndex.FindSkillName(GodController.friendlySkills[0]), 1);
			MedalSystem.current.AnalyticsLogEvent("Campaign "+level+""+difficulty, "Skill2", skillIndex.FindSkillName(GodController.friendlySkills[1]), 1);
			MedalSystem.current.AnalyticsLogEvent("Campaign "+level+""+difficulty, "Skill3", skillIndex.FindSkillName(GodController.friendlySkills[2]), 1);
		}
	}
	
	void PickFirstThreeSkills()
	{
		// Copies at most three unlocked skills; with fewer unlocks the remaining slots keep their
		// previous values.
		for(int i = 0; i < GodController.skillUnlocks.Length && i < 3; i++)
		{
			GodController.friendlySkills[i] = GodController.skillUnlocks[i];
		}
	}
	
	void Test()
	{
		GodController.InitStartup();
	}
}
