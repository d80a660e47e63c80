/*
 * Waits waitTime seconds through Invoke, then lowers the text color's alpha by speed every frame
 * until it reaches zero or below.
 */
using UnityEngine;
using TMPro;
public class TextMeshProFader : MonoBehaviour {

	public TextMeshPro text;
	public float speed;
	public float waitTime = 0.05f;

	public Color startColor;
	public Color endColor;
	private Color lerpColor = Color.white;
	private bool startit = false;
	// Use this for initialization
	void Start () {
	
		lerpColor = startColor;
		Invoke("StartFade",waitTime);
	}
	
	// Update is called once per frame
	void Update () {
		if(startit)
		{
			// The step is per frame, not time-scaled, so the fade length depends on frame rate.
			lerpColor.a -= (speed);
		text.color = lerpColor;
			if(lerpColor.a <= 0)
		{
			startit = false;
		}
		}
	}

	 void StartFade()
	{
		startit = true;
	}
}
