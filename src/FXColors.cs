/*
 * Holds per-effect color palettes and plays, stops and recolors a set of child particle systems,
 * with SetColor picking a palette by index.
 */
using UnityEngine;

public class FXColors : MonoBehaviour {

	public ParticleSystem[] ChildFX;
	public ParticleSystem DeathFX;


	public Color[] redColor;
	public Color[] blueColor;
	public Color[] greenColor;
	public Color[] yellowColor;
	public Color[] purpleColor;
	public Color[] whiteColor;
	float lifetime = Mathf.Infinity;

	void FixedUpdate () {
		if (Time.time > lifetime) {
		}
	}

	void OnDestroy() {
		if (GodController.UNDERWAY) {
		} 
	}

	void OnEnable() {
		foreach(ParticleSystem sys in ChildFX) {
			sys.Play();
		}
	}

	/// <summary>
	/// Stopping and clearing here means a re-enabled effect starts with no leftover particles.
	/// </summary>
	void OnDisable() { 
		foreach (ParticleSystem sys in ChildFX) {
			sys.Stop ();
			sys.Clear ();
		}
	}

	public void ActivateFX() {
		GetComponent<ParticleSystem> ().Play (true);
	}

	public void SetLifetime(float life) {
		lifetime = Time.time + life;
	}

	public void DeactivateFX() {
		GetComponent<ParticleSystem> ().Stop (true);
	}

	/// <summary>
	/// Child i takes entry i of the chosen palette, so every palette needs at least ChildFX.Length
	/// colors; groups 0 to 4 pick red through purple, and any other value, such as the 99
	/// BulletCommand sends, picks white.
	/// </summary>
	public void SetColor(int which) {
		for (int i = 0; i < ChildFX.Length; i++) {
			ChildFX [i].startColor = GetColor (which, i);
		}
	}

	Color GetColor(int colGroup, int ind) {
		switch (colGroup) {
			case 0:
				return redColor [ind];
			case 1:
				return blueColor [ind];
			case 2:
				return greenColor [ind];
			case 3:
				return yellowColor [ind];
			case 4:
				return purpleColor [ind];
		}
		return whiteColor [ind];
	}
}
