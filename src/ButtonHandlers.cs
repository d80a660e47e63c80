/*
 * Forwards clicks on this object to the scene's StoreDirector, passing the object's name.
 */
using UnityEngine;

public class ButtonHandlers : MonoBehaviour {

	public StoreDirector sd;

	void Start() {
		sd = GameObject.Find ("___StoreDirector").GetComponent<StoreDirector>();
	}

	void Update() {

	}

	void OnClick() {
		sd.DoTouch (gameObject.name);
	}
}
