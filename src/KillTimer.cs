/*
 * Destroys its GameObject after lifetime seconds, 100 by default; SetLifetime cancels the pending
 * call and restarts the countdown with the new length.
 */
using UnityEngine;

public class KillTimer : MonoBehaviour {

	public float lifetime = 100f;
	// Use this for initialization
	void Start () {
		Invoke ("Kill", lifetime);
	}
	
	public void SetLifetime(float num){
		CancelInvoke();
		lifetime = num;
		Invoke ("Kill", lifetime);
	}

	public void Kill(){
		Destroy (gameObject);
	}
}
