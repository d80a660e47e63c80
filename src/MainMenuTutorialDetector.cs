/*
 * Hides the tutorial item once the total play count is above ten.
 */
using UnityEngine;

public class MainMenuTutorialDetector : MonoBehaviour {

	public GameObject tutorialItem;

	// Use this for initialization
	void Start () {

		if (GodController.numTotalPlays > 10) {
			tutorialItem.SetActive (false);
		}

	}
	

}
