/*
 * Reports the world-space width of this object's BoxCollider bounds.
 */
using UnityEngine;

public class SpriteFont : MonoBehaviour {

	private BoxCollider col;
	
	// Use this for initialization
	void Start () {
	}

	public float GetSize() {
		col = GetComponent<BoxCollider>();
		return col.bounds.size.x;
	}
}
