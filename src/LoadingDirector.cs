using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Script of the Loading scene: goes on to the scene that the caller put in GodController.nextLevel.
/// </summary>
public class LoadingDirector : MonoBehaviour {

	void Start () {
		SceneManager.LoadScene(GodController.nextLevel);
	}
}
