/*
 * Lets a player pick one of four armies by button name, previews its description and lock state,
 * and on confirmation writes army ids into GodController's static tower fields. Selection buttons
 * only change chosen and refresh the highlight, while the confirm button commits the choice
 * according to GodController.gameType. In two-player mode each instance serves one faction, checks
 * the ArcadeChoice unlock before committing, tells the TwoPlayerDirector, saves the index to
 * PlayerPrefs and then hides its own game object.
 */
using UnityEngine;
using TMPro;

public class ArmySelector : MonoBehaviour {

	/// <summary>
	/// Index into armies, armyDesc, armyButtons, lockedObjects and choices; it must stay within 0
	/// to 3, since Awake and OnEnable read armyDesc[chosen] directly.
	/// </summary>
	public int chosen;
	/// <summary>
	/// Button names matched in HandleButton; a name's position in this array becomes the chosen
	/// index.
	/// </summary>
	private string[] armies = new string[]{"HumanButton", "GoblinButton", "SlimeButton", "DwarfButton"};
	private string[] armyDesc = new string[]{"Increased Defense +/-", "Increased Crit +/-", "Increased Health +/-", "Defense, Crit +/-"};
	public SpriteRenderer[] armyButtons;
	public TextMeshPro description;
	public Color chosenColor;
	public Color inactiveColor;
	public string faction = "Friendly";
	public TwoPlayerDirector director;
	/// <summary>
	/// Parallel to armyButtons: ShowSelection reads lockedObjects[x] and choices[x] for every
	/// button index, so both need at least as many entries.
	/// </summary>
	public GameObject[] lockedObjects;
	public ArcadeChoice[] choices;

	void Awake() {
		description.text = "<color=#00FFFF>" + armyDesc [chosen] + "</color>";
	}

	void OnEnable() {
		description.text = "<color=#00FFFF>" + armyDesc [chosen] + "</color>";
		ShowSelection ();
	}

	/// <summary>
	/// Highlights the chosen button and shows the lock overlay for each army whose CheckUnlocked
	/// result is not above zero.
	/// </summary>
	void ShowSelection() {

		for (int x = 0; x < armyButtons.Length; x++) {
			if (chosen == x) {
				armyButtons [x].color = chosenColor;
			} else {
				armyButtons [x].color = inactiveColor;
			}
			if (choices [x].CheckUnlocked () > 0) {
				lockedObjects [x].SetActive (false);
			} else {
				lockedObjects [x].SetActive (true);
			}
		}
	}
		
	/// <summary>
	/// Dispatches on the pressed button's name: the confirm name commits the current choice, and
	/// any other name is treated as an army selection.
	/// </summary>
	public void HandleButton(string nom) {
		bool confirm = false;
		if (nom == "Button-SelectArmy") {
			if (GodController.gameType == GodController.GameType.Campaign || GodController.gameType == GodController.GameType.Arcade) {
				// Campaign and Arcade give every bottom tower the id chosen * 4 (Human 0 up to
				// Dwarf 12) without an unlock check; confirm stays false, so this selector is not
				// hidden here.
				switch (chosen) {
				case 0:
					int iHUMAN = 0;
					GodController.botTowerRightArmy = iHUMAN;
					GodController.botTowerCenterArmy = iHUMAN;
					GodController.botTowerLeftArmy = iHUMAN;
					break;
				case 1:
					int iGOBLIN = 4;
					GodController.botTowerRightArmy = iGOBLIN;
					GodController.botTowerCenterArmy = iGOBLIN;
					GodController.botTowerLeftArmy = iGOBLIN;
					break;
				case 2:
					int iSLIME = 8;
					GodController.botTowerRightArmy = iSLIME;
					GodController.botTowerCenterArmy = iSLIME;
					GodController.botTowerLeftArmy = iSLIME;
					break;
				case 3:
					int iDWARF = 12;
					GodController.botTowerRightArmy = iDWARF;
					GodController.botTowerCenterArmy = iDWARF;
					GodController.botTowerLeftArmy = iDWARF;
					break;
				}
			} else if (GodController.gameType == GodController.GameType.TwoPlayer) {
				// A locked army only plays the tap sound and leaves the towers and the saved
				// choice unchanged.
				if (choices [chosen].CheckUnlocked () > 0) {
					if (faction == "Friendly") {
						// Player 1 (Friendly) uses ids 1, 5, 9 and 13 on the bottom towers, while
						// player 2 uses 3, 7, 11 and 15 on the top towers.
						switch (chosen) {
						case 0:
							int iHUMAN = 1;
							GodController.botTowerRightArmy = iHUMAN;
							GodController.botTowerCenterArmy = iHUMAN;
							GodController.botTowerLeftArmy = iHUMAN;
							director.SetFactionArmy (0, faction);
							break;
						case 1:
							int iGOBLIN = 5;
							GodController.botTowerRightArmy = iGOBLIN;
							GodController.botTowerCenterArmy = iGOBLIN;
							GodController.botTowerLeftArmy = iGOBLIN;
							director.SetFactionArmy (1, faction);
							break;
						case 2:
							int iSLIME = 9;
							GodController.botTowerRightArmy = iSLIME;
							GodController.botTowerCenterArmy = iSLIME;
							GodController.botTowerLeftArmy = iSLIME;
							director.SetFactionArmy (2, faction);
							break;
						case 3:
							int iDWARF = 13;
							GodController.botTowerRightArmy = iDWARF;
							GodController.botTowerCenterArmy = iDWARF;
							GodController.botTowerLeftArmy = iDWARF;
							director.SetFactionArmy (3, faction);
							break;
						}
						// The index is stored and saved, not the tower id, so the saved value is 0
						// to 3.
						GodController.PREFAB1PArmy = chosen;
						PlayerPrefs.SetInt ("PREFAB1PArmy", chosen);
						PlayerPrefs.Save ();
					} else {
						switch (chosen) {
						case 0:
							int iHUMAN = 3;
							GodController.topTowerRightArmy = iHUMAN;
							GodController.topTowerCenterArmy = iHUMAN;
							GodController.topTowerLeftArmy = iHUMAN;
							director.SetFactionArmy (0, faction);
							break;
						case 1:
							int iGOBLIN = 7;
							GodController.topTowerRightArmy = iGOBLIN;
							GodController.topTowerCenterArmy = iGOBLIN;
							GodController.topTowerLeftArmy = iGOBLIN;
							director.SetFactionArmy (1, faction);
							break;
						case 2:
							int iSLIME = 11;
							GodController.topTowerRightArmy = iSLIME;
							GodController.topTowerCenterArmy = iSLIME;
							GodController.topTowerLeftArmy = iSLIME;
							director.SetFactionArmy (2, faction);
							break;
						case 3:
							int iDWARF = 15;
							GodController.topTowerRightArmy = iDWARF;
							GodController.topTowerCenterArmy = iDWARF;
							GodController.topTowerLeftArmy = iDWARF;
							director.SetFactionArmy (3, faction);
							break;
						}
						GodController.PREFAB2PArmy = chosen;
						PlayerPrefs.SetInt ("PREFAB2PArmy", chosen);
						PlayerPrefs.Save ();
					}
					AudioDirector.current.PlayBoom ();
					confirm = true;
				} else {
					AudioDirector.current.PlayTap();
				}
			} 

			// Only a two-player commit sets confirm; the saved index is logged, the faction
			// background set, and this selector hidden.
			if (confirm) {
				
				if (faction == "Friendly") {
					MedalSystem.current.AnalyticsLogEvent ("2Player", "1P Army Type", GodController.PREFAB1PArmy.ToString (), 1);
					director.SetArmyBackground (faction);
				} else {
					MedalSystem.current.AnalyticsLogEvent ("2Player", "2P Army Type", GodController.PREFAB2PArmy.ToString (), 1);

					director.SetArmyBackground (faction);
				}
				gameObject.SetActive(false);
			}
		} else {		// Selection Button
			// Names not in armies fall through the loop and change nothing.
			for (int x = 0; x < armies.Length; x++) {
				if (nom == armies[x]) {
					chosen = x;
					description.text = "<color=#00FFFF>" + armyDesc[x] + "</color>";
					// A locked army can still be selected for preview; the [LOCKED] tag and tap
					// sound mark it, and the confirm branch refuses it later.
					if (choices[chosen].CheckUnlocked() < 1) {
						description.text += "<color=red> [LOCKED]</color>";
						AudioDirector.current.PlayTap ();
					} else {
						AudioDirector.current.PlayClick ();
					}
					ShowSelection ();
					break;
				}
			}
		}
	}

	void Test() {
		GodController.InitStartup ();
	}
}
