using UnityEngine;

/// <summary>
/// Fades this object's MeshRenderer material, and its parent's if the parent has one, toward zero
/// alpha after an initial wait.
/// </summary>
public class TextMeshFader : MonoBehaviour {
	
	private float startTime;
	private Color TextColor;
	private MeshRenderer parentMeshy;
	private MeshRenderer meshy;
	public float timeToFade = 1.0f;
	public float waitToStart = 1.0f;
	private float alpha = 1.0f;
	void Start () {
		// Fading begins once Time.time reaches this point, waitToStart seconds after Start.
		startTime = Time.time+waitToStart;
		meshy = GetComponent<MeshRenderer>();

		// Reading .material gives this renderer its own material instance, so the fade does not
		// alter other objects that share the asset.
		TextColor = meshy.material.color;
		if(transform.parent)
			parentMeshy = transform.parent.GetComponent<MeshRenderer>();
	}
	
	
	// Update is called once per frame
	void Update () {
		if(Time.time >= startTime)
		{
			// Because startTime already includes waitToStart, delta is measured from the end of the
			// wait and begins at zero.
			float delta =  Time.time-startTime;
			// With timeToFade 2 and waitToStart 0.5, alpha is 1 on the first fading frame. It
			// keeps falling below zero afterwards and is never clamped.
			alpha = (timeToFade - delta)/timeToFade;
			meshy.material.color = new Color(TextColor.r,TextColor.g,TextColor.b, alpha);
			if(parentMeshy)
				parentMeshy.material.color = new Color(TextColor.r,TextColor.g,TextColor.b, alpha);
		}
	}


}
