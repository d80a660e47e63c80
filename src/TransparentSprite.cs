/*
 * On start, tints the sprite with myColor, using transparencyPct as its alpha in place of
 * myColor's own.
 */
using UnityEngine;

public class TransparentSprite : MonoBehaviour {

	private SpriteRenderer mySprite;
	public float transparencyPct = 0.5f;
	public Color myColor =Color.white;
	// Use this for initialization
	void Start () {
		mySprite = GetComponent<SpriteRenderer>();
		myColor.a = transparencyPct;
		mySprite.color = myColor;
	}
	

}
