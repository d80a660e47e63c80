/*
 * Destroys its own GameObject after lifetime seconds; a lifetime of zero or less keeps it alive.
 */
using UnityEngine;

public class GenericAnimatorHolder : MonoBehaviour {

	public Animator anim;
	public float lifetime;

	void Start(){
		SetLifetime (lifetime);
	}

	/// <summary>
	/// Each call schedules another KillIt without cancelling one already pending.
	/// </summary>
	public void SetLifetime(float num){
		lifetime = num;
		if(lifetime > 0f) {
			Invoke ("KillIt", lifetime);
		}
	}


	void KillIt(){
		Destroy (gameObject);
	}

}
