/*
 * Sets each animator's speed from the speeds entry at the same index.
 */
using UnityEngine;

public class AnimationSpeeder: MonoBehaviour {

	public Animator[] anims;
	public float[] speeds;
	
	void Awake () {
		for (int i=0; i<anims.Length; i++) {
			anims[i].speed = speeds[i];
		}
	}	
}
