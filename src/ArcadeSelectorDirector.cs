/*
 * Drives the arcade setup screen as a phase machine: phase 1 picks an army, phase 2 picks a skin
 * and starts the game, and phases 3 to 5 fill the three skill slots. Start copies the stored army
 * and skin choices into GodController and enters phase 1 through HandleCustomize. The public
 * handlers branch on phase, change selection, skinselection or page, and redraw through the
 * matching PhaseN method. Choices are written to GodController and PlayerPrefs, and the game
 * starts by setting GodController.nextLevel and loading the Loading scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ArcadeSelectorDirector : MonoBehaviour {
	public SkillIndexer skillIndex;
	
	/// <summary>
	/// Current step: 1 is army, 2 is skin, and 3 to 5 are skill slots one to three; every button
	/// handler branches on it.
	/// </summary>
	private int phase = 0;
	
	public UILabel headerText;

	public ArcadeChoice[] choices;

	/// <summary>
	/// Index into choices of the army on show; skinselection indexes that army's skinchoices.
	/// </summary>
	private int selection = 0;
	private int skinselection = 0;
	/// <summary>
	/// Zero-based skill page; maxPage is set by ShowPage and bounds the page wrap in LeftButton and
	/// RightButton.
	/// </summary>
	private int page = 0;
	private int maxPage = 0;
	
	/// <summary>
	/// Skill slots per page; the ChooseSkill1 to ChooseSkill12 handlers pass slots 0 to 11 of the
	/// current page.
	/// </summary>
	public int pageLength = 12;

	/// <summary>
	/// Absolute index into skillPortraits of the skill whose description is shown, and which
	/// SelectButton stores in phases 3 to 5.
	/// </summary>
	private int skillind = 0;
	
	public SkillChoice[] skillPicked;
	public SkillChoice[] skillPortraits;

	public SpriteRenderer armyPortrait;
	public SpriteRenderer selectPortrait;
	
	public UILabel armyDescription;
	public UILabel armyName;
	public UILabel pageCountText;
	public GameObject leftarrow;
	public GameObject rightarrow;
	
	public UILabel selectButtonText;

	public GameObject selectHolder;
	
	/// <summary>
	/// Skin object currently shown, kept so ShowSkinChoice can hide it before activating the next
	/// one.
	/// </summary>
	private GameObject skinTemp;
	
	NRinput NRi;

	public GameObject pauseMenu;
	public PauseMenu pauseInstance;
	public GameObject UIstuff;
	
	public GameObject containLevelSelect;
	public GameObject quickSelect;
	
	public GameObject backButtonForSkin;
	
	// Use this for initialization
	void Start () {
		if (MedalSystem.current != null) {
			MedalSystem.current.AnalyticsReportScreen("Arcade Selector");
		}
		
		NRi = new NRinput();
		// Stored choices are copied in before anything reads them, so selection must be a valid
		// choices index and skinselection must be valid for that army's skins.
		GodController.arcadeArmy = selection = GodController.PREFABarcadeArmy;
		skinselection = GodController.PREFABarcadeSkin;
		GodController.arcadeSkin = choices[selection].skinchoices[skinselection].skinNum;
		// The chosen skin number also goes to all three bot tower army fields.
		GodController.botTowerLeftArmy = choices[selection].skinchoices[skinselection].skinNum;
		GodController.botTowerCenterArmy = choices[selection].skinchoices[skinselection].skinNum;
		GodController.botTowerRightArmy = choices[selection].skinchoices[skinselection].skinNum;
		selectPortrait.sprite = choices[GodController.PREFABarcadeArmy].armyPic;
		
		// HandleCustomize ends by entering phase 1, so the screen opens on army selection.
		backButtonForSkin.SetActive(false);
		HandleCustomize();
	}
	
	// Update is called once per frame
	void Update () {
		// A finished first touch is cast into the scene, and the collider it hits decides whether
		// the tap goes to an open pause menu, opens the settings menu, or returns to the start
		// scene.
		if (NRi.NRGetTouchDown ()) {
			Ray ray = Camera.main.ScreenPointToRay(NRi.GetTouchLocation());    
			RaycastHit hit;

			if (Physics.Raycast(ray, out hit)) {
				
				if (hit.collider.tag == "PauseMenu" && pauseInstance) {
					pauseInstance.HandleButton(hit.collider.name);
				} else if (hit.collider.name == "Settings-Button") {
					
					// Only one pause menu is created; the main UI is hidden while it exists, and
					// the menu gets this object as its parent window.
					if (pauseInstance == null) {
						SetUIVisible(false);
						AudioDirector.current.PlayClick();
				  		GameObject pause = Instantiate(pauseMenu, Vector3.back * 7.0f, Quaternion.identity) as GameObject;
				  		pauseInstance = pause.GetComponent<PauseMenu>();
						pauseInstance.parentWindow = gameObject;
			  		}
				} else if (hit.collider.tag == "Button_Restart" && hit.collider.name == "MainMenuButton") {
			  		GodController.LoadLevel("StartGame");
			  	}
			}	
		}
	}

	private void ClearSkillPortraits ()
	{
		for (int i=0; i<skillPicked.Length; i++) {
			skillPicked[i].skillport.ShowImage(null);
		}
		for (int i=0; i<skillPortraits.Length; i++) {
			skillPortraits[i].skillport.ShowImage(null);
		}
	}
	
	/// <summary>
	/// Quick-select view: shows the current skin and a header listing the stored army and three
	/// skills in bracketed colour codes, with the skill strip empty and no slot highlighted.
	/// </summary>
	private void Phase0() {
		quickSelect.SetActive(true);
		ShowSkinChoice();
		selectHolder.SetActive(false);
		ClearSkillPortraits();
		ShowSkillSelected(99);
		pageCountText.text = string.Empty;
		containLevelSelect.SetActive(false);
		
		string txt = "Quick Select:\n" + "[FFFF00]" + choices[GodController.PREFABarcadeArmy].armyName + "[-]" + "\n" + "[00FF00]";
		txt += skillIndex.FindSkillName(GodController.friendlySkills[0]) + "[-]" + "\n" + "[00CC00]";
			
		txt += skillIndex.FindSkillName(GodController.friendlySkills[1]) + "[-]" + "\n" + "[009900]";
		
		txt += skillIndex.FindSkillName(GodController.friendlySkills[2]) + "[-]";
		headerText.text = txt;
	}
	
	/// <summary>
	/// Army view: hides the shown skin and the level controls, then fills every portrait from
	/// allSkills; FindActualSkillIndex later searches these portraits by skill number.
	/// </summary>
	private void Phase1() {
		backButtonForSkin.SetActive(false);
		choices[selection].skinchoices[skinselection].skinObj.SetActive(false);
		quickSelect.SetActive(false);
		containLevelSelect.SetActive(true);
		selectHolder.SetActive(false);
		pageCountText.text = string.Empty;
		selectPortrait.sprite = null;
		LoadAllSkillCategories();
		ClearSkillPortraits();
		SetUIVisible(true);
		headerText.text = "Select Army:";
		ShowChoice();
	}
	
	private void Phase2() {
		backButtonForSkin.SetActive(true);
		headerText.text = "Select Skin:";
		ShowSkinChoice();
	}
	
	/// <summary>
	/// Slot one: moves the page arrows, finds where the stored first skill sits among the portraits
	/// so its description can be shown, highlights slot 0 and draws the current page. skillind must
	/// be set before ShowSkillDescription reads it.
	/// </summary>
	private void Phase3() {
		backButtonForSkin.SetActive(false);
		leftarrow.transform.localPosition = new Vector3(-160.6f, -114.09f, -5.0f);
		rightarrow.transform.localPosition = new Vector3(163.83f, -114.09f, -5.0f);
		headerText.text = "[00FF00]Select Level 1 Skill:[-]";
		skillind = FindActualSkillIndex(GodController.friendlySkills[0]); 
		selectButtonText.text = "Select";
		ShowSkillSelected(0);
		ShowSkillDescription();
		ShowSkillCategory(1);
		ShowPage(1);
	}
	
	private void Phase4() {
		headerText.text = "[00FFFF]Select Level 2 Skill:[-]";
		selectButtonText.text = "Select";
		skillind = FindActualSkillIndex(GodController.friendlySkills[1]);
		ShowSkillSelected(1);
		ShowSkillDescription();
		ShowSkillCategory(2);
		ShowPage(2);
	}
	
	private void Phase5() {
		headerText.text = "[FF0000]Select Level 3 Skill:[-]";
		selectButtonText.text = "Play!";
		ShowSkillSelected(2);
		skillind = FindActualSkillIndex(GodController.friendlySkills[2]);
		ShowSkillDescription();
		ShowSkillCategory(3);
		ShowPage(3);
	}
	
	private void ShowPage(int cat) {
		// Rounds up: with 25 skills in the category and pageLength 12, (25 + 11) / 12 gives 3
		// pages. The label shows page + 1, so page 0 reads Page [1 / 3].
		maxPage = (skillIndex.GetCount (cat) + (pageLength-1))/pageLength;
		pageCountText.text = "Page [" + (page + 1).ToString() + " / " + maxPage.ToString() + "]";
	}
	
	private void ShowSkillDescription() {
		armyName.text = skillIndex.FindSkillDescription(skillPortraits[skillind].skillNum);
	}
	
	/// <summary>
	/// Fills the slots of the current page from allSkills and blanks the rest. With 30 skills,
	/// pageLength 12 and page 2, slots 24 to 29 are filled and 30 to 35 are blanked; skillPortraits
	/// must reach pageLength * (page + 1).
	/// </summary>
	private void ShowSkillCategory(int cat) {
		int endpage = skillIndex.allSkills.Length;
		// endpage is the end of the page, cut back to the skill count on the last page.
		if (((pageLength * page) + pageLength) < skillIndex.allSkills.Length) {
			endpage = ((pageLength * page) + pageLength);
		}
		
		int count = 0;
		for (int i = (pageLength * page); i < endpage; i++) {
			skillPortraits[i].Fill(skillIndex.allSkills[i], phase, "Friendly");
			count++;
		}
		for (int i = (count + (pageLength * page)); i < (pageLength * (page+1)); i++) {
			skillPortraits[i].LoadBlank();
		}
	}	
	
	/// <summary>
	/// Draws the three chosen skills, and a negative stored number leaves that slot empty. The
	/// highlighted slot stays white and the others turn gray; 99 means no highlight, so all three
	/// stay white.
	/// </summary>
	private void ShowSkillSelected(int highlight) {
		for (int i = 0; i<3; i++) {
			if (GodController.friendlySkills[i] >= 0) {
				Skill skillTemp = skillIndex.FindSkill(GodController.friendlySkills[i]);
				skillPicked[i].Fill(skillTemp, 99, "Friendly");
			if (i != highlight && highlight != 99)
				skillPicked[i].SetColor(Color.gray);
			else
				skillPicked[i].SetColor(Color.white);
			} else {
				skillPicked[i].skillport.ShowImage(null);
			}
		}
	}
	
	/// <summary>
	/// Swaps the visible skin model. When the unlock check for the skin's unlockNum returns a
	/// negative value, it shows the lock overlay and a red Locked label.
	/// </summary>
	void ShowSkinChoice() {
		armyName.text = choices[selection].skinchoices[skinselection].skinName;
		
		if (skinTemp != null)
			skinTemp.SetActive(false);
		skinTemp = choices[selection].skinchoices[skinselection].skinObj;
		skinTemp.SetActive(true);
		
		if (GodController.GAMEUNLOCK.CheckUnlocked(choices[selection].skinchoices[skinselection].unlockNum)<0) {
			choices[selection].ShowSkinLock(true, choices[selection].skinchoices[skinselection].unlockNum);
			selectButtonText.text = "[FF0000]Locked[-]";
		} else {
			choices[selection].ShowSkinLock(false, choices[selection].skinchoices[skinselection].unlockNum);
			selectButtonText.text = "Select";
		}
	}
	
	/// <summary>
	/// Shows the current army's picture, description and name, plus the lock overlay when its
	/// unlock check is negative.
	/// </summary>
	void ShowChoice() {
		armyPortrait.sprite = choices[selection].armyPic;
		armyDescription.text = choices[selection].description;
		armyName.text = choices[selection].armyName;
		if (choices[selection].CheckUnlocked()<0) {
			choices[selection].ShowLock(true);
			selectButtonText.text = "[FF0000]Locked[-]";
		} else {
			choices[selection].ShowLock(false);
			selectButtonText.text = "Select";
		}
	}
	
	/// <summary>
	/// Returns from the skill slots to the skin step.
	/// </summary>
	public void HandleBackButon() {
		phase = 2;
		Phase2 ();
	}
	
	//CHECK IF UNLOCKED ON BUTTON CLICK
	public void SelectButton() {
		// Army step: only a positive unlock result accepts the army, which is saved under
		// PREFABarcadearmy before the screen moves to the skin step.
		if (phase == 1) {
			if (choices[selection].CheckUnlocked()>0) {
				GodController.arcadeArmy = GodController.PREFABarcadeArmy = selection;
				selectPortrait.sprite = choices[selection].armyPic;
				PlayerPrefs.SetInt("PREFABarcadearmy", selection);
				// The new army may have fewer skins, so an out-of-range skin index falls back to
				// 0.
				if (skinselection >= choices[selection].skinchoices.Length) {
					skinselection = 0;
				}
				armyPortrait.sprite = null;
				armyDescription.text = string.Empty;
		 	 	phase = 2;
		 		AudioDirector.current.PlayBoom();
		 		Phase2 ();
			} else {
				selectButtonText.text = "[FF0000]Locked[-]";
				AudioDirector.current.PlayTap();
			}
		} else if (phase == 2) {
			// Skin step: an unlocked skin is stored and saved, and the bot tower armies take its
			// number. The game then starts at level 0 of the current difficulty, with any free
			// arcade gold added to arcGold.
			if (GodController.GAMEUNLOCK.CheckUnlocked(choices[selection].skinchoices[skinselection].unlockNum)>0) {
				GodController.arcadeSkin = choices[selection].skinchoices[skinselection].skinNum; 
				
				GodController.PREFABarcadeSkin = skinselection;
				PlayerPrefs.SetInt("PREFABarcadeskin", skinselection);
				
				GodController.botTowerLeftArmy = choices[selection].skinchoices[skinselection].skinNum;
				GodController.botTowerCenterArmy = choices[selection].skinchoices[skinselection].skinNum;
				GodController.botTowerRightArmy = choices[selection].skinchoices[skinselection].skinNum;
		 		AudioDirector.current.PlayBoom();
		 		
		 		GodController.SAVElevel[GodController.difficulty] = 0;
				if (GodController.freeArcadeGold > 0) GodController.arcGold += GodController.freeArcadeGold;
		 		GodController.nextLevel = "ArcadeGo";
				SceneManager.LoadScene("Loading");
			} else {
				selectButtonText.text = "[FF0000]Locked[-]";
				AudioDirector.current.PlayTap();
			}
		} else if (phase == 3 || phase == 4) {
			// Slots one and two: the skill on show is stored at index phase - 3 and saved under
			// key suffix phase - 2, so phase 3 writes index 0 and PREFABarcadeskill1. The next
			// slot then opens.
			GodController.friendlySkills[phase-3] = GodController.PREFABarcadeSkill[phase-3] = skillPortraits[skillind].skillNum;
			PlayerPrefs.SetInt("PREFABarcadeskill"+(phase-2).ToString(), skillPortraits[skillind].skillNum);
			phase++;
			AudioDirector.current.PlayBoom();
			LoadPhase ();
		} else if (phase == 5) {
			// The last slot is stored the same way, PlayerPrefs is flushed, the choices are
			// logged, and the game starts with the same sequence as the skin step.
			GodController.friendlySkills[phase-3] = GodController.PREFABarcadeSkill[phase-3] = skillPortraits[skillind].skillNum;
			PlayerPrefs.SetInt("PREFABarcadeskill"+(phase-2).ToString(), skillPortraits[skillind].skillNum);
			
			PlayerPrefs.Save();
			
			GodController.SAVElevel[GodController.difficulty] = 0;
			if (GodController.freeArcadeGold > 0) GodController.arcGold += GodController.freeArcadeGold;
			
			AudioDirector.current.PlayBoom();
			SendAnalytics();
			GodController.nextLevel = "ArcadeGo";
			SceneManager.LoadScene("Loading");
		}
	}
	
	/// <summary>
	/// Starts the arcade game with the choices already in GodController, skipping every step, using
	/// the same start sequence as SelectButton.
	/// </summary>
	public void HandleQuickSelect() {
		
		GodController.SAVElevel[GodController.difficulty] = 0;
		if (GodController.freeArcadeGold > 0) GodController.arcGold += GodController.freeArcadeGold;
		
		AudioDirector.current.PlayBoom();
		SendAnalytics();
		GodController.nextLevel = "ArcadeGo";
		SceneManager.LoadScene("Loading");
		
	}
	
	/// <summary>
	/// Logs the army and the three skill names under an event named for the difficulty, but only
	/// when a MedalSystem instance exists.
	/// </summary>
	void SendAnalytics() {
		if (MedalSystem.current != null) {
			MedalSystem.current.AnalyticsLogEvent("Arcade " + GodController.difficulty, "Army Type", choices[GodController.PREFABarcadeArmy].armyName, 1L);
			MedalSystem.current.AnalyticsLogEvent("Arcade " + GodController.difficulty, "Skill1", skillIndex.FindSkillName(GodController.friendlySkills[0]), 1L);
			MedalSystem.current.AnalyticsLogEvent("Arcade " + GodController.difficulty, "Skill2", skillIndex.FindSkillName(GodController.friendlySkills[1]), 1L);
			MedalSystem.current.AnalyticsLogEvent("Arcade " + GodController.difficulty, "Skill3", skillIndex.FindSkillName(GodController.friendlySkills[2]), 1L);
		}	
	}
	
	/// <summary>
	/// Redraws the skill step for the current phase; any other phase is ignored.
	/// </summary>
	void LoadPhase() {
		switch (phase) {
		case 3:
		  Phase3 ();
		  break;
		case 4:
		  Phase4 ();
		  break;
		case 5:
		  Phase5 ();
		  break;
		}
	}
	
	/// <summary>
	/// Steps back through armies, skins or skill pages depending on phase, wrapping from the first
	/// entry to the last.
	/// </summary>
	public void LeftButton() {
		if (phase == 1) {
		    selection--;
		    if (selection<0) {
		      selection = choices.Length-1;
		    }
		    ShowChoice();
		    AudioDirector.current.PlayTap();
		} else if (phase == 2) {
		    skinselection--;
		    if (skinselection<0) {
		      skinselection = choices[selection].skinchoices.Length-1;
		    }
		    ShowSkinChoice();
		    AudioDirector.current.PlayTap();
		}else if (phase>=3 && phase<=5) {
			page--;
			if (page<0) {
			  // Wraps to the last page counted by the most recent ShowPage.
			  page = maxPage-1;
			}
			LoadPhase ();
			AudioDirector.current.PlayTap();
		}
	}
	
	/// <summary>
	/// Mirror of LeftButton, wrapping from the last entry back to 0.
	/// </summary>
	public void RightButton() {
		if (phase == 1) {
		   	selection++;
		    if (selection>=choices.Length) {
		      selection = 0;
		    }
		    ShowChoice();
		    AudioDirector.current.PlayTap();
		} else if (phase == 2) {
		    skinselection++;
		    if (skinselection>=choices[selection].skinchoices.Length) {
		      skinselection = 0;
		    }
		    ShowSkinChoice();
		    AudioDirector.current.PlayTap();
		}else if (phase>=3 && phase<=5) {
			page++;
			if (page>=maxPage) {
				page = 0;
			}
			LoadPhase ();
			AudioDirector.current.PlayTap();
		}
	}
	
	/// <summary>
	/// Jumps straight to a skill slot, but only once past the skin step; the next two handlers do
	/// the same for slots two and three.
	/// </summary>
	public void SkillSelectButton1() {
		if (phase >2) {
			phase = 3;
			AudioDirector.current.PlayBoom();
			Phase3 ();
		}
	}
	
	public void SkillSelectButton2() {
		if (phase >2) {
			phase = 4;
			AudioDirector.current.PlayBoom();
			Phase4 ();
		}
	}
	
	public void SkillSelectButton3() {
		if (phase >2) {
			phase = 5;
			AudioDirector.current.PlayBoom();
			Phase5 ();
		}
	}
	
	/// <summary>
	/// num is a slot on the current page, and num + pageLength * page is the portrait index; slot 3
	/// on page 1 with pageLength 12 gives 15. A pick is refused with a message if any slot already
	/// holds that skill, if the skill is still locked, or if its category is above the slot level
	/// phase - 2. Otherwise it goes into the current slot and the view redraws.
	/// </summary>
	private void HandleSkillChoice(int num) {
		for (int i=0; i<3; i++) {
		  if (GodController.friendlySkills[i] == skillPortraits[num+pageLength*page].skillNum) {
		    AudioDirector.current.PlayTap();
		    armyName.text = "[FF0000]Skill already picked!";
		    return;
		  }
		}
		
		if (!GodController.FoundSkillUnlock(skillPortraits[num+pageLength*page].skillNum)) {
			AudioDirector.current.PlayTap();
		    armyName.text = "[FF0000]Skill is still locked! Unlock in Tower Upgrades on the main menu.[-]";
		    return;
		}
		
		if (skillPortraits[num+pageLength*page].category>(phase-2)) {
			AudioDirector.current.PlayTap();
		    armyName.text = "[FF0000]You must pick skill level " + (phase-2).ToString() + " or lower for this skill slot.";
		    return;
		}
		
		AudioDirector.current.PlayBoom();
		skillind = num+pageLength*page;
		// Only friendlySkills changes here; PREFABarcadeSkill and PlayerPrefs are written when
		// SelectButton confirms the slot.
		GodController.friendlySkills[phase-3] = skillPortraits[num+pageLength*page].skillNum;
		LoadPhase ();
	}
	
	/// <summary>
	/// Empties the skill strip and returns to the army step; Start calls it to open the screen.
	/// </summary>
	public void HandleCustomize() {
		AudioDirector.current.PlayClick();
		ClearSkillPortraits ();
		ShowSkillSelected(99);
		pageCountText.text = string.Empty;
		containLevelSelect.SetActive(false);
		phase = 1;
		Phase1 ();
	}
	
	public void ChooseSkill1() {
		HandleSkillChoice(0);
	}
	
	public void ChooseSkill2() {
		HandleSkillChoice(1);
	}
	
	public void ChooseSkill3() {
		HandleSkillChoice(2);
	}
	
	public void ChooseSkill4() {
		HandleSkillChoice(3);
	}
	
	public void ChooseSkill5() {
		HandleSkillChoice(4);
	}
	
	public void ChooseSkill6() {
		HandleSkillChoice(5);
	}
	
	public void ChooseSkill7() {
		HandleSkillChoice(6);
	}
	
	public void ChooseSkill8() {
		HandleSkillChoice(7);
	}
	
	public void ChooseSkill9() {
		HandleSkillChoice(8);
	}
	
	public void ChooseSkill10() {
		HandleSkillChoice(9);
	}
	
	public void ChooseSkill11() {
		HandleSkillChoice(10);
	}
	
	public void ChooseSkill12() {
		HandleSkillChoice(11);
	}
	
	/// <summary>
	/// Linear search of the portraits for a skill number, returning the first match or -1.
	/// </summary>
	private int FindActualSkillIndex(int skillnum) {
		for (int i=0; i<skillPortraits.Length; i++) {
			if (skillnum == skillPortraits[i].skillNum) {
				return i;
			}
		}
		return -1;
	}
	
	private void LoadAllSkillCategories() {
		for (int i=0; i<skillIndex.allSkills.Length; i++) {
			skillPortraits[i].Fill(skillIndex.allSkills[i], 99, "Friendly");
		}
	}
	
	private void SetUIVisible(bool val) {
		UIstuff.SetActive(val);
	}
	
	private void Test() {
		GodController.InitStartup();
	}

}
