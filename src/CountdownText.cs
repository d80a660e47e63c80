/*
 * Counts down whole seconds once SetTimer starts it. Each second it plays a tick sound, lowers the
 * count and redraws, and it destroys its object when the count reaches 0. SetTimer(3) shows 3,
 * then 2, 1 and 0 at one-second steps.
 */
using UnityEngine;

public class CountdownText : MonoBehaviour {

	public float countdown;
	public float nextCount;
	public bool timerGo;
	public TMPro.TextMeshPro timerText;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (timerGo) {
		if (Time.time > nextCount) {
				AudioDirector.current.PlayCountdownBoom();
				countdown--;
				DisplayTimer();
				nextCount = Time.time + 1.0f;
				if (countdown == 0) {
					Destroy(gameObject);
				}
			}
		}
	}
	
	public void SetTimer(float timer) {
		timerGo = true;
		countdown = timer;
		nextCount = Time.time + 1.0f;
		DisplayTimer();
	}
	
	public void DisplayTimer() {
		timerText.text = "<size=10>Level Ends in</size>" + "\n" + "<size=33>" + countdown.ToString() + "</size>";
	}
}
