/*
 * Writes renderColor to the renderer's material every frame, so a change to the field shows at
 * once.
 */
using UnityEngine;

public class MaterialColored : MonoBehaviour {

	public Color renderColor;

	void Update () {
		gameObject.GetComponent<Renderer> ().material.color = renderColor;
	}
}
