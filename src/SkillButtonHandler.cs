/*
 * Drives a skill button's display. Activation either sets the animator's "ready" flag and clears
 * the timer, or clears "ready" and shows the time left. HitIt plays the hit particles.
 */
using UnityEngine;

public class SkillButtonHandler : MonoBehaviour
{
	private void Start()
	{
        this.timerText.text = string.Empty;
	}

	public void Activation(bool activated, string timeleft)
	{
		if (activated)
		{
			// DisplayTime always clears "ready", so it must run before ready is set to true; in
			// the other order the button would never show as ready.
			this.DisplayTime(string.Empty);
			this.skillAnimator.SetBool("ready", true);
		}
		else
		{
            this.skillAnimator.SetBool("ready", false);
			this.DisplayTime(timeleft);
		}
	}

	public void HitIt()
	{
		this.hitFX.Play();
	}

	public void DisplayTime(string num)
	{
        this.skillAnimator.SetBool("ready", false);
        this.timerText.text = num;
	}

	public SpriteRenderer portrait;

	public TextMesh timerText;

	public Color waitingColor;

	public ParticleSystem hitFX;

	public Animator skillAnimator;
}
