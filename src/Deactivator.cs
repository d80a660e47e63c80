/*
 * Hides its object after timeToSleep one-second ticks from enabling; SetCounter changes how many
 * ticks count as passed.
 */
using UnityEngine;

public class Deactivator : MonoBehaviour {
		
	public float counter;
	public float timeToSleep = 5.0f;
	void OnEnable() {
		counter = 0;
		Invoke("Sleeper", 1.0f);
	}
	
	public void SetCounter(float num) {
		counter = num;
	}
	
	void Sleeper() {
		counter++;
		if (counter >= timeToSleep) {
			  gameObject.SetActive(false);
		} else {
		  Invoke("Sleeper", 1.0f);
		}
	}
}
