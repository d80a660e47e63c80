using UnityEngine;

/// <summary>
/// Shows tutorial steps and owns the arrows, tap hints, sprites and blockers they draw. Only one
/// set of three arrows is tracked at a time in go, go2 and go3.
/// </summary>
public class TutorialPopup : MonoBehaviour {
	
	public TMPro.TextMeshPro textmesh;
	public TMPro.TextMeshPro nextButtonText;
	public Tutorial[] steps;
	public GameObject continueButton;
	public GameObject tutorialArrows;
	public GameObject tutorialHand;
	private int stepCounter;
	public GameObject fireBallSprite;
	public GameObject reaperSprite;
	public GameObject armyBlocker;
	
	private Color lerpedColor = new Color(1, 1, 1, 1);
	
	private GameObject go;
	private GameObject go2;
	private GameObject go3;
	
	public GameObject barrierRef;
	public GameObject newtap;
	public GameObject newswipe;
	public GameObject newTapSwipe;
	
	public GameObject tutChest;
	
	public GameObject trapButton;
	public GameObject towerupgradeButton;
	public GameObject skillButton;
	public GameObject tutorialButton;
	public GameObject watchButton;
	public TMPro.TextMeshPro watchButtonText;
	
	/// <summary>
	/// Every gated button, the army blocker and the barrier start hidden, so each step has to
	/// switch on what it needs.
	/// </summary>
	void Start() {
		SetTutorialButton(false);
		SetTowerUpgradeButton(false);
		SetTrapButton(false);
		SetSkillButton(false);
		SetArmyBlocker(false);
		EnableBarrier(false);
	}
	
	void Update() {
		if(continueButton.activeSelf) {
			// PingPong runs 0 to 1 and back over two seconds, so the Next text fades white to
			// green and back.
			lerpedColor = Color.Lerp(Color.white, Color.green, Mathf.PingPong(Time.time, 1));
			nextButtonText.color = lerpedColor;
		}
	}
	
	//Point at the upgrade area of the tower. Ideal for directing player to upgrade.
	public void PointTowerArrows() {
		// Calling this again without KillArrows first overwrites go, go2 and go3, and the older
		// arrows stay in the scene.
		go = Instantiate(tutorialArrows, transform.position, Quaternion.identity) as GameObject;
		go2 = Instantiate(tutorialArrows, transform.position, Quaternion.identity) as GameObject;
		go3 = Instantiate(tutorialArrows, transform.position, Quaternion.identity) as GameObject;
		go.transform.parent = this.gameObject.transform;
		// A 180 degree turn flips the arrows to point the other way from the unrotated ones in
		// PointHomeArrows and MakeOldArrows.
		go.transform.rotation = Quaternion.Euler(0, 0, 180);
		// The three arrows sit at x -40, 0 and 40 to line up with the three lanes used by the side
		// 1-3 hints.
		go.transform.localPosition = new Vector3(0, 28.1f, 0);
		go2.transform.parent = this.gameObject.transform;
		go2.transform.rotation = Quaternion.Euler(0, 0, 180);
		go2.transform.localPosition = new Vector3(-40, 28.1f, 0);
		go3.transform.parent = this.gameObject.transform;
		go3.transform.rotation = Quaternion.Euler(0, 0, 180);
		go3.transform.localPosition = new Vector3(40, 28.1f, 0);
	}
	
	//Point at the lower area of where the summon buttons are.
	public void PointHomeArrows() {
		go = Instantiate(tutorialArrows, transform.position, Quaternion.identity) as GameObject;
		go2 = Instantiate(tutorialArrows, transform.position, Quaternion.identity) as GameObject;
		go3 = Instantiate(tutorialArrows, transform.position, Quaternion.identity) as GameObject;
		go.transform.parent = this.gameObject.transform;
		go.transform.rotation = Quaternion.Euler(0, 0, 0);
		go.transform.localPosition = new Vector3(0, -45.4f, 0);
		go2.transform.parent = this.gameObject.transform;
		go2.transform.rotation = Quaternion.Euler(0, 0, 0);
		go2.transform.localPosition = new Vector3(-40, -45.4f, 0);
		go3.transform.parent = this.gameObject.transform;
		go3.transform.rotation = Quaternion.Euler(0, 0, 0);
		go3.transform.localPosition = new Vector3(40, -45.4f, 0);
	}
	
	public void MakeArrows() {
		// These are tap hints, not arrows, and KillTimer removes each after 100 seconds unless
		// KillArrows gets there first.
		go = DrawHand(1, 100f);
		go2 = DrawHand(2, 100f);
		go3 = DrawHand(3, 100f);
	}
	
	public void MakeOldArrows() {
		go = Instantiate(tutorialArrows, transform.position, Quaternion.identity) as GameObject;
		go2 = Instantiate(tutorialArrows, transform.position, Quaternion.identity) as GameObject;
		go3 = Instantiate(tutorialArrows, transform.position, Quaternion.identity) as GameObject;
		go.transform.parent = this.gameObject.transform;
		go.transform.localPosition = new Vector3(0, -73f, 0);
		go2.transform.parent = this.gameObject.transform;
		go2.transform.localPosition = new Vector3(-40, -73f, 0);
		go3.transform.parent = this.gameObject.transform;
		go3.transform.localPosition = new Vector3(40, -73f, 0);
	}
	
	public void DrawArrow(Vector3 pos) {
		go = Instantiate(tutorialArrows, transform.position, Quaternion.identity) as GameObject;
		go.transform.rotation = Quaternion.Euler(0, 0, 180);
		go.transform.parent = this.gameObject.transform;
		go.transform.localPosition = pos;
	}
	
	public void DrawSprite(int sprite) {
		// Replaces whatever go held, which may be an arrow from another method. A sprite value
		// other than 0 or 1 clears it and draws nothing.
		if(go != null) {
			Destroy(go);
		}
		if(sprite == 0) {
			go = Instantiate(fireBallSprite, transform.position, Quaternion.identity) as GameObject;
			go.transform.parent = this.gameObject.transform;
			go.transform.localPosition = new Vector3(0, 29.239f, 0);
		} else if(sprite == 1) {
			go = Instantiate(reaperSprite, transform.position, Quaternion.identity) as GameObject;
			go.transform.parent = this.gameObject.transform;
			go.transform.localPosition = new Vector3(0, 29.239f, 0);
		}
	}
	
	public GameObject DrawSwipe(int side, float lifetime) {
		// The local go hides the field, so swipes are not tracked here and only KillSwipes or
		// their KillTimer removes them.
		GameObject go = Instantiate(newswipe, transform.position, Quaternion.identity) as GameObject;
		go.transform.parent = this.gameObject.transform;
		// Side 1, 2 or 3 is left, centre or right. Any other value leaves the swipe at this
		// object's position.
		if(side == 1) {
			go.transform.localPosition = new Vector3(-40.56806f, -71.50034f, -5);
		} else if(side == 2) {
			go.transform.localPosition = new Vector3(-0.01410007f, -71.50034f, -5);
		} else if(side == 3) {
			go.transform.localPosition = new Vector3(40.38327f, -71.50034f, -5);
		}
		go.GetComponent<KillTimer>().SetLifetime(lifetime);
		return go;
	}
	
	//Makes a tap hint so the player can see where to tap
	public GameObject DrawHand(Vector3 pos, float lifetime) {
		// This overload ignores lifetime and sets no KillTimer. It overwrites go, so KillArrows
		// only removes the last hint drawn.
		go = Instantiate(newtap, transform.position, Quaternion.identity) as GameObject;
		go.transform.parent = this.gameObject.transform;
		go.transform.localPosition = pos;
		return go;
	}
	
	//Draws three arrows at the given positions and rotations
	public void Draw3Arrows(Vector3 p1, Vector3 e1, Vector3 p2, Vector3 e2, Vector3 p3, Vector3 e3, bool snapLeft) {
		// These arrows get no parent, so p1 to p3 are world positions and the arrows stay put if
		// this popup moves.
		go = Instantiate(tutorialArrows, transform.position, Quaternion.identity) as GameObject;
		go.transform.localPosition = p1;
		if(snapLeft) {
			// Snaps the arrow to a quarter of the screen width from the left and keeps its y.
			GodController.PositionButton(go, Screen.width *.24f, 0f, -1f, -999, go.transform.position.y);
		}
		// A zero euler vector keeps the default rotation, so an exact 0,0,0 turn can't be asked
		// for on purpose.
		if(e1 != Vector3.zero) {
			go.transform.rotation = Quaternion.Euler(e1);
		}
		go2 = Instantiate(tutorialArrows, transform.position, Quaternion.identity) as GameObject;
		go2.transform.localPosition = p2;
		if(snapLeft) {
			GodController.PositionButton(go2, Screen.width *.24f, 0f, -1f, -999, go2.transform.position.y);
		}
		if(e2 != Vector3.zero) {
			go2.transform.rotation = Quaternion.Euler(e2);
		}
		go3 = Instantiate(tutorialArrows, transform.position, Quaternion.identity) as GameObject;
		go3.transform.localPosition = p3;
		if(e3 != Vector3.zero) {
			go3.transform.rotation = Quaternion.Euler(e3);
		}
		// Here the rotation is applied before the snap, the reverse of the first two arrows.
		if(snapLeft) {
			GodController.PositionButton(go3, Screen.width *.24f, 0f, -1f, -999, go3.transform.position.y);
		}
	}
	
	//Makes a tap hint so the player can see where to tap
	public GameObject DrawHand(int side, float lifetime) {
		// Side 1-3 match the lane x values in DrawSwipe. Other values leave the hint at this
		// object's position.
		GameObject go = Instantiate(newtap, transform.position, Quaternion.identity) as GameObject;
		go.transform.parent = this.gameObject.transform;
		if(side == 1) {
			go.transform.localPosition = new Vector3(-40.56806f, -47, -1);
		} else if(side == 2) {
			go.transform.localPosition = new Vector3(-0.01410007f, -47, -1);
		} else if(side == 3) {
			go.transform.localPosition = new Vector3(40.38327f, -47, -1);
		}
		go.GetComponent<KillTimer>().SetLifetime(lifetime);
		return go;
	}
	
	public GameObject DrawTapSwipe(int side, float lifetime) {
		// Tap-swipe hints get no KillTimer and aren't tracked, so the caller has to keep and
		// destroy the returned object.
		GameObject go = Instantiate(newTapSwipe, transform.position, Quaternion.identity) as GameObject;
		go.transform.parent = this.gameObject.transform;
		if(side == 1) {
			go.transform.localPosition = new Vector3(-39.4f, -62.33f, -1);
		} else if(side == 2) {
			go.transform.localPosition = new Vector3(-0.09868383f, -62.33f, -1);
		} else if(side == 3) {
			go.transform.localPosition = new Vector3(37.20264f, -62.33f, 0);
		}
		return go;
	}
	
	//turns the Next button on or off.
	public void SetSkipButton(bool which) {
		continueButton.SetActive(which);
	}
	
	
	//Pass in the step number of the tutorial. Most of the basic GUI stuff is controlled here.
	public void DisplayStep(int s) {
		// s must be a valid index into steps or this throws.
		textmesh.text = steps[s].text;
		if(steps[s].buttonActive) {
			continueButton.SetActive(true);
			continueButton.transform.localPosition = steps[s].buttonPos;
		} else {
			continueButton.SetActive(false);
		}
		
		// A nextStep of 0 or less ends the chain. Step 0 can never be chained to, since 0 means no
		// next step.
		if(steps[s].nextStep > 0) {
			stepCounter = steps[s].nextStep;
			// Invoke runs by method name, so renaming StartDisplayStep silently breaks chaining. A
			// chain that loops back on itself never stops.
			Invoke("StartDisplayStep", steps[s].nextStepWait);
		}
	}
	
	//This is used to queue up the next step (a tutorial step can invoke another)
	private void StartDisplayStep() {
		DisplayStep(stepCounter);
	}
	
	//Gets rid of arrows from the other methods. Call when done with arrows
	public void KillArrows() {
		if(go != null) {
			Destroy(go);
		}
		if(go2 != null) {
			Destroy(go2);
		}
		if(go3 != null) {
			Destroy(go3);
		}
	}
	
	//toggles the barrier to remove its tap protection
	//call with false to make it so you can tap GUI
	//call with true to make it so you can't tap GUI
	public void EnableBarrier(bool val) {
		barrierRef.SetActive(val);
	}
	
	//Sets barrier to active
	private void ActivateBarrier() {
		barrierRef.SetActive(true);
	}
	
	//toggles the barrier to remove its tap protection
	//Pass in the time needed for barrier to activate - different in the scene Start() than called immediately.
	public void ToggleBarrier(float lifetime) {
		// The barrier drops now and comes back after lifetime seconds. A second call before then
		// queues another ActivateBarrier.
		barrierRef.SetActive(false);
		Invoke("ActivateBarrier", lifetime);
	}
	
	
	//Destroys swipes that have been drawn somewhere
	public void KillSwipes() {
		GameObject[] kswipes = GameObject.FindGameObjectsWithTag("Swipe");
		foreach(GameObject g in kswipes) {
			Destroy(g);
		}
	}
	
	//Kills Taps
	public void KillTaps() {
		// Tap hints are found by the "Trap" tag, so a tap prefab must carry that tag or it
		// survives this call.
		GameObject[] ktaps = GameObject.FindGameObjectsWithTag("Trap");
		foreach(GameObject g in ktaps) {
			Destroy(g);
		}
	}
	
	public void KillRunes() {
		Rune[] r = FindObjectsOfType<Rune>();
		foreach(Rune w in r) {
			Destroy(w.gameObject);
		}
	}
	
	//these are the controls for the main endless gui stuff for tutorial. call with false to hide them
	public void SetTrapButton(bool which) {
		trapButton.SetActive(which);
	}
	
	public void SetSkillButton(bool which) {
		skillButton.SetActive(which);
	}
	
	public void SetArmyBlocker(bool which) {
		armyBlocker.SetActive(which);
	}
	
	// Show the first chest
	public void SetChest(bool which) {
		
		tutChest.SetActive(which);
	}
	
	//these are the controls for the main endless gui stuff for tutorial. call with false to hide them
	public void SetTowerUpgradeButton(bool which) {
		towerupgradeButton.SetActive(which);
	}
	
	//these are the controls for the main endless gui stuff for tutorial. call with false to hide them.
	public void SetTutorialButton(bool which) {
		tutorialButton.SetActive(which);
	}
	
	//The watch button shows the given text - an empty text turns the button off.
	public void SetWatchButton(string txt) {
		// An empty text clears the label and hides the button. Only string.Empty counts, and null
		// goes to the show branch.
		if(txt == string.Empty) {
			watchButtonText.text = txt;
			watchButton.SetActive(false);
		} else {
			watchButton.SetActive(true);
			watchButtonText.text = txt;
		}
	}
	
	//turns the watch button off and sets its text.
	public void SetWatchNoArrow(string txt) {
		watchButton.SetActive(false);
		watchButtonText.text = txt;
	}
	
	private void InitTutorials() {
	}
}
