/*
 * Picks a background and tint from the fraction pct: above 0.66 gives sprite 0 in white, above
 * 0.37 gives sprite 0 in the dusk color, and anything lower gives sprite 1. Every light animator
 * receives that same index through "timeofday".
 */
using UnityEngine;

public class WorldDaytime : MonoBehaviour {
	public SpriteRenderer bg;
	public Animator[] lightAnims;
	public Color duskColor;
	public Sprite[] backgrounds;
	
	void Start() {
		
	}

	public void DisplayBackground(float pct) {
		Color tint = Color.white;
		int num=0;
		if(pct > 0.66) {
			num = 0;
			tint = Color.white;
		} else if(pct > 0.37) {
			num = 0;
			tint = duskColor;
		} else {
			num = 1;
			tint = Color.white;
		}
		bg.sprite = backgrounds[num];
		bg.color = tint;

		//Change animation
		foreach(Animator anim in lightAnims)
			anim.SetInteger("timeofday", num);
	}
}
