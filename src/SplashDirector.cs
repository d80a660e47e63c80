using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Script of the first scene, NRSplash: loads what the game persists, then goes on to the start
/// screen. The scene's AudioDirector and MedalSystem keep themselves across scenes.
/// </summary>
public class SplashDirector : MonoBehaviour {

	void Awake () {
		GodController.InitStartup();
	}

	void Start () {
		SceneManager.LoadScene("StartGame");
	}
}
