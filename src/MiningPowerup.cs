/*
 * A timed pickup that grants mine time and gold once when activated, then plays its effect and
 * removes itself half a second later. Start schedules FinalFX one second before lifetime, so an
 * untouched pickup disappears at 9 + 1 = 10 seconds by default.
 */
using UnityEngine;

public class MiningPowerup : MonoBehaviour {
	public ParticleSystem activateFX;
	public float lifetime = 10f;
	public SpriteRenderer rend;
	public int goldValue;
	public int timeValue;
	public bool beenClicked;
	public AudioClip soundfx;

	void Awake () {
		rend = GetComponent<SpriteRenderer>();
	}

	void Start () {
		Invoke ("FinalFX", lifetime - 1f);
	}

	public void ActivatePowerup(){
		// beenClicked makes any repeat activation do nothing.
		if (!beenClicked) {
			beenClicked = true;
			if (timeValue > 0) {
				GameController.current.AddMineTime (timeValue);
			}

			if (goldValue > 0) {
				GameController.current.pumc.GetGold (goldValue);
			}

			if (soundfx) {
				AudioDirector.current.PlaySound(soundfx);
			}

			activateFX.Play ();
			rend.sprite = null;
			Invoke ("DeRezSpawn", 0.5f);
		}
	}

	void FinalFX(){
		rend.sprite = null;
		activateFX.Play ();
		Invoke ("DeRezSpawn", 1.0f);
	}

	void DeRezSpawn(){
		Destroy (gameObject);
	}
}
