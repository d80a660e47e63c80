/*
 * Keeps the Animator off until waitTime seconds after Start, then enables it with playing set;
 * StartTowerDestruction sets TowerState to 2.
 */
using UnityEngine;

public class AnimationWait : MonoBehaviour {

	private Animator anim;
	public float waitTime = 4f;

	private void Awake() {
		anim = GetComponent<Animator>();
		anim.enabled = false;
	}

	// Use this for initialization
	void Start () {
		Invoke ("GoTime", waitTime);
	}

	private void GoTime() {
		anim.enabled = true;
		anim.SetBool("playing",true);
		Debug.Log("OPLAYING");
	}

	public void StartTowerDestruction() {
		anim.SetInteger("TowerState",2);
	}
}
