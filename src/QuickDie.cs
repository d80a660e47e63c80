/*
 * Destroys its GameObject timeToDie seconds after Start, using Invoke.
 */
using UnityEngine;

public class QuickDie : MonoBehaviour {

    public float timeToDie = 3f;

	void Start () {

        Invoke("Die", timeToDie);
	}
	
	void Die() {

        Destroy(gameObject);
    }
}
