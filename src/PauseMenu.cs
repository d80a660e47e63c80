/*
 * Pause menu that adapts to the active scene. Start shows the saved sound and music volumes on two
 * sliders, then changes the exit label or hides timedChest based on the scene name. HandleButton
 * gets button names. Resume hands control back to the scene's controller and destroys the menu.
 * Exit clears run state, restores the time scale and loads a scene chosen by game type, saving
 * campaign progress first. The four volume buttons step a volume by 0.2, clamp it to 0–1 and store
 * it in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour {

	/// <summary>
	/// Slider slot 0 shows sound volume and slot 1 shows music volume, in Start and in the volume
	/// handlers.
	/// </summary>
	public GenericTextMeshHolder slide;
	public TMPro.TextMeshPro resumeText, exitText;
	/// <summary>
	/// Resume calls GetComponent on this object for the scene's director, so it must carry the
	/// component that matches the scene, or the call fails on null.
	/// </summary>
	public GameObject parentWindow;
	public string parentName;

    public GameObject timedChest;


	// Use this for initialization
	void Start () {

		slide.DisplaySlider (0, GodController.soundVolume);
		slide.DisplaySlider (1, GodController.musicVolume);
        
        
        
        if(SceneManager.GetActiveScene().name == "CampaignOverworld")
        {
            exitText.text = "<color=red>Save & Exit</color>";
        }
        else if (SceneManager.GetActiveScene().name == "ArcadeGo"){

            timedChest.SetActive(false);
            exitText.text = "<color=red>Save\n<size=3>(Lose Level Progress)</size></color>";

        }
        else if (SceneManager.GetActiveScene().name == "CampaignCombat" ||
                 SceneManager.GetActiveScene().name == "Tutorial" ||
                 SceneManager.GetActiveScene().name == "2Player" ||
                 SceneManager.GetActiveScene().name == "ArcadeVictory")
        {

            timedChest.SetActive(false);
        }
        else if(Time.timeScale == 0f){
            timedChest.SetActive(false);
        }
        
	}

	public void HandleButton(string nom){

		if (nom == "1BUTTONSresume") {
            AudioDirector.current.PlayClick();
            // Gameplay scenes resume through GameController.current instead of parentWindow.
            if (SceneManager.GetActiveScene().name == "ArcadeGo" || SceneManager.GetActiveScene().name == "Tutorial" || SceneManager.GetActiveScene().name == "CampaignCombat" || SceneManager.GetActiveScene().name == "2Player") {
				GameController.current.ResumeGame ();
			}

            else if(SceneManager.GetActiveScene().name == "2PBreak"){
                parentWindow.GetComponent<TwoPlayerDirector>().ResumeGame();
            }

			else if (GodController.gameType == GodController.GameType.Campaign) {

                if (SceneManager.GetActiveScene().name == "CampaignOverworld") {
                    parentWindow.GetComponent<OverWorldDirector>().SwitchUI(true);
                }

                else if (SceneManager.GetActiveScene().name == "CampaignPreBattle") {
                    parentWindow.GetComponent<PreBattleDirector>().uiroot.SetActive(true);
                }

                else if (SceneManager.GetActiveScene().name == "CampaignMenu") {
                    parentWindow.GetComponent<CampaignMenuDirector>().uiroot.SetActive(true);
                }

                else if (SceneManager.GetActiveScene().name == "CampaignLevelArmy") {
                    parentWindow.GetComponent<LevelUpDirector>().UnPause();
                }
			}
            else if (GodController.gameType == GodController.GameType.Arcade) {

                if (SceneManager.GetActiveScene().name == "ArcadeSelector") {
                    parentWindow.GetComponent<ArcadeSelectorDirector>().UIstuff.SetActive(true);
                }
 


                
            }
			// Every resume path ends by destroying the menu.
			Destroy (this.gameObject);
            
            
		} else if (nom == "4BUTTONSexit") {
            GodController.bossName = string.Empty;
            AudioDirector.current.PlayClick();
			GodController.UNDERWAY = false;
            // Time.timeScale is global and carries over scene loads, so it is reset to 1 before
            // leaving in case the pause set it to 0.
            Time.timeScale = 1f;
            
			if (GodController.gameType == GodController.GameType.Arcade) {

				if(SceneManager.GetActiveScene().name == "ArcadeSelector"){
					
					SceneManager.LoadScene ("StartGame");
				}
				else{
					SceneManager.LoadScene ("StartGame");
				}
			}
			else if (GodController.gameType == GodController.GameType.TwoPlayer) {
                // A two-player exit goes to 2PGameOver when GodController.level is not 0, and to
                // StartGame otherwise.
                if (GodController.level != 0) {
                    SceneManager.LoadScene("2PGameOver");
                }
                else {
                    SceneManager.LoadScene("StartGame");
                }
			}
            else if (GodController.gameType == GodController.GameType.Tutorial) {

                GodController.unlockWHICH = string.Empty;
                // The carried campaign object is destroyed only if one exists.
                if (OverWorldDataLoader.camp != null){
                    Destroy(OverWorldDataLoader.camp.gameObject);
                }

                SceneManager.LoadScene("StartGame");
                    
            }
			else if (GodController.gameType == GodController.GameType.Campaign) {

				if (SceneManager.GetActiveScene ().name == "CampaignMenu") {

                    if (OverWorldDataLoader.camp != null){
                        Destroy(OverWorldDataLoader.camp.gameObject);
                    }
                    SceneManager.LoadScene("StartGame");
                    
				} else {

                    // Saves the campaign under "CAMPAIGN" plus its save number before destroying
                    // it; this branch expects OverWorldDataLoader.camp to be set.
                    PlayerPrefs.SetString("CAMPAIGN" + OverWorldDataLoader.camp.saveNum, 
                                          OverWorldDataLoader.camp.adventure.SaveGame());
                    PlayerPrefs.Save();
                    
					Destroy (OverWorldDataLoader.camp.gameObject);
					SceneManager.LoadScene ("StartGame");
				}
			}
		}

		else if (nom == "VolumeLeft") {

			GodController.soundVolume -= 0.2f;

			// Clamp after the 0.2 step: 0.1 would become -0.1 and is stored as 0.
			if (GodController.soundVolume < 0f) {
				GodController.soundVolume = 0f;
			}
				
			PlayerPrefs.SetFloat ("SETsoundVolume", GodController.soundVolume);
			slide.DisplaySlider (0, GodController.soundVolume);

			AudioDirector.current.SetAudioVolume (GodController.soundVolume);
            AudioDirector.current.PlayClick();
		}

		else if (nom == "VolumeRight") {

			GodController.soundVolume += 0.2f;

			// 0.9 plus 0.2 would be 1.1 and is stored as 1.
			if (GodController.soundVolume > 1f) {
				GodController.soundVolume = 1f;
			}

			PlayerPrefs.SetFloat ("SETsoundVolume", GodController.soundVolume);
			slide.DisplaySlider (0, GodController.soundVolume);

			AudioDirector.current.SetAudioVolume (GodController.soundVolume);
            AudioDirector.current.PlayClick();
		}
		else if (nom == "MusicLeft") {

			GodController.musicVolume -= 0.2f;

			// SetMusicVolume gets the value before clamping; the clamp only affects the stored and
			// displayed value.
			AudioDirector.current.SetMusicVolume (GodController.musicVolume);

			if (GodController.musicVolume < 0f) {
				GodController.musicVolume = 0f;
			}

			PlayerPrefs.SetFloat ("SETmusicVolume", GodController.musicVolume);
			slide.DisplaySlider (1, GodController.musicVolume);
            AudioDirector.current.PlayClick();
		}
		else if (nom == "MusicRight") {

			GodController.musicVolume += 0.2f;

			// As with MusicLeft, the audio call happens before the clamp to 1.
			AudioDirector.current.SetMusicVolume (GodController.musicVolume);

			if (GodController.musicVolume > 1f) {
				GodController.musicVolume = 1f;
			}

			PlayerPrefs.SetFloat ("SETmusicVolume", GodController.musicVolume);
			slide.DisplaySlider (1, GodController.musicVolume);
            AudioDirector.current.PlayClick();
		}





	}

}
