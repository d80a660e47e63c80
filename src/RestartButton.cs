/*
 * Each frame on Android, Escape quits the app. Otherwise, a touch-down raycasts from the main
 * camera and acts on a hit collider tagged Button_Restart according to its name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RestartButton : MonoBehaviour {
	NRinput NRi;
	// Use this for initialization
	void Start () {
		NRi = new NRinput ();
	}

	void Update () {
		if (Application.platform == RuntimePlatform.Android && Input.GetKey (KeyCode.Escape)) {
			Application.Quit ();
			return;
		}
		if (!NRi.NRGetTouchDown ()) {return;}
		Ray ray = Camera.main.ScreenPointToRay (NRi.GetTouchLocation ());
		RaycastHit hit;
		if (Physics.Raycast (ray, out hit)) {
			if(hit.collider.tag == "Button_Restart"){
				if (hit.collider.name == "StartArcade") {
					// The victory scene advances to the next level, and any other scene restarts
					// at level 1; both then load ArcadeGo.
					if (SceneManager.GetActiveScene ().name == "ArcadeVictory") {
						GodController.NextLevel ();
					}else {
						GodController.level = 1;
					}
					GodController.LoadLevel("ArcadeGo");
				}else if (hit.collider.name == "Tutorial") {
					GodController.LoadLevel("Tutorial");
				}else if (hit.collider.name == "QuitButton") {
					Application.Quit();
				}
			}
		}
	}
}
