/*
 * Walks the player through the inspector-configured `tutorialSteps`, one panel at a time.
 * `OnEnable` restarts at step 0. `Start` shows the window when the `GodController` flags ask for
 * it, and in the "MyUpgrades" scene it also saves the upgrade-tutorial skip flag. Each step places
 * the window and optional arrow, sets the text and background colour, and can fire one
 * `UpgradeDirector` action through its `flipChannel` name. `TutorialNext` advances; stepping past
 * the last entry runs `SkipTutorial`, which saves the skip flag and hides or destroys the window
 * 0.1 s later.
 */
using UnityEngine;

public class TutorialUISystem : MonoBehaviour {
	public UISprite tutorialWindow;
	public GameObject arrow;
	public UILabel tutorialText;
	public UILabel nextButtonText;
	public UISprite tutorialBackground;
	private int tutorialCount;
	public GameObject clickShield;
	public TutorialStepsCampaign[] tutorialSteps;
	public bool onlyDisable;
	private UpgradeDirector ud;

	private void OnEnable() {
		tutorialCount = 0;
		nextButtonText.text = "Next";
		ShowTutorial();
	}
	
	private void Start() {
		// Shows either when the tutorial is on and the upgrade tutorial hasn't been skipped, or
		// when any unlock target is set.
		if( (GodController.showTutorial && GodController.upgradeTutorialSkip == 0) || GodController.unlockWHICH != string.Empty) {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MyUpgrades")
            {
                GetUD();
                GodController.upgradeTutorialSkip = 1;
                PlayerPrefs.SetInt("upgradeTutorialSkip", 1);
                PlayerPrefs.Save();
            }
			tutorialWindow.gameObject.SetActive(true);
			clickShield.SetActive(true);
			ShowTutorial();
		}
	}
	private void ShowTutorial() {
		// With an empty step array this branch runs on the first call, so the tutorial closes at
		// once.
		if(tutorialCount >= tutorialSteps.Length) {
			SkipTutorial();
		} else {
			// Relabels the button on the last step only; `OnEnable` sets it back to "Next".
			if(tutorialCount == tutorialSteps.Length - 1) {
				nextButtonText.text = "Close";
			}
			if(tutorialSteps[tutorialCount].flipChannel != string.Empty) {
				ProcessFlipChannel(tutorialSteps[tutorialCount].flipChannel);
			}
			tutorialWindow.transform.localPosition = tutorialSteps[tutorialCount].windowPos;
			if(tutorialSteps[tutorialCount].useArrow) {
				arrow.gameObject.SetActive(true);
				arrow.transform.localPosition = tutorialSteps[tutorialCount].arrowPostion;
				Quaternion newRot = Quaternion.Euler(tutorialSteps[tutorialCount].arrowRotation);
				arrow.transform.localRotation = newRot;
			} else {
				arrow.gameObject.SetActive(false);
			}
			// Appends a progress counter in an NGUI colour tag; for index 2 of 5 steps it reads
			// "[3/5]".
			tutorialText.text = tutorialSteps[tutorialCount].tutorialText + " [aaaaaa]["
				+ (tutorialCount + 1).ToString() + "/" + tutorialSteps.Length.ToString() + "][-]";
			tutorialBackground.color = tutorialSteps[tutorialCount].backgroundTrans;
		}
	}
	
	/// <summary>
	/// Unrecognised channel names do nothing; `ud` is looked up only on first use.
	/// </summary>
	private void ProcessFlipChannel(string chan) {
		if(chan == "Goblin") {
			if(ud == null) {
				GetUD();
			}
			ud.HandleLeftTower();
		} else if(chan == "BackUpgrade") {
			if(ud == null) {
				GetUD();
			}
			ud.HandleBackButton();
		} else if(chan == "CampaignTower") {
			if(ud == null) {
				GetUD();
			}
			ud.HandleRightTower();
		} else if(chan == "MageTower") {
			if(ud == null) {
				GetUD();
			}
			ud.HandleCenterTower();
		} else if(chan == "Currency") {
			if(ud == null) {
				GetUD();
			}
			ud.HandleConversion();
		}
	}

	//increment to the next step and see if we need to flip surfaces
	public void TutorialNext() {
		AudioDirector.current.PlayTap();
		tutorialCount++;
		ShowTutorial();
	}

	public void SkipTutorial() {
		GodController.upgradeTutorialSkip = 1;
		PlayerPrefs.SetInt("upgradeTutorialSkip", 1);
		PlayerPrefs.Save();
		AudioDirector.current.PlayTap();
		// The 0.1 s delay lets the tap sound start before the window goes.
		Invoke ("DestroyTutorial", 0.1f);
	}
	
	public void DestroyTutorial() {
        // The scene load is requested, and the code below still hides or destroys the window.
        if (GodController.unlockWHICH == "MAINTUT")
        {
            GodController.LoadLevel("StartGame");
        }
		// `onlyDisable` keeps the objects so a later enable can run `OnEnable` and restart from
		// step 0.
		if(onlyDisable) {

			clickShield.SetActive(false);
			tutorialWindow.gameObject.SetActive(false);
		} else {

			Destroy(clickShield);
			Destroy(tutorialWindow.gameObject);
		}
	}
	
	private void GetUD() {
		ud = FindObjectOfType(typeof(UpgradeDirector)) as UpgradeDirector;
	}
}
