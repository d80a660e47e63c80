/*
 * Implements trap runes whose behaviour is chosen by runeType: bonus copying, a harmful repeating
 * burst, shot-absorbing shields, a claimable beacon, paired portals and a neutral countdown
 * beacon. Start sets up each type, and InfectRune takes an incoming bonus with the bullet that
 * carried it, consuming uses and asking parentTrap to play effects, activate or end the trap.
 * Portal runes pass bullets to sisterRune, and the decider runs a 15-tick countdown that deploys
 * doom through ArcadeActivator for the last faction that hit it.
 */
using UnityEngine;

public class Rune : MonoBehaviour
{
	public static class types { public const int Decider = 6; }   // runeType 6: neutral rune either side can claim
	public int runeType;
	public Trap parentTrap;
	public int uses = 1;
	public BulletBonus bullet;
	public float burstTimer = 10.0f;
	public Animator beaconAnimator;
	public Rune sisterRune;
	public bool activePortal;
	public TextMesh beaconCountText;
	public string tagValue = "Enemy";
	/// <summary>
	/// Countdown for the decider rune; it only decreases while GodController.UNDERWAY is set.
	/// </summary>
	private int beaconCount = 15;
	private ArcadeActivator arcAct;

	void Start ()
	{
		AudioDirector.current.PlayRuneStart();
		if (runeType > 0) {
			if (runeType == 1) {
				bullet = new BulletBonus ();
				bullet.faction = "Enemy";
				bullet.name = "dice-healthDOWN";
				bullet.isBoon = false;
				bullet.lifetime = 3.0f;
				bullet.dieOnImpact = false;
				bullet.targetType = 0;
				bullet.bnsHeal = -5.0f;
				bullet.duration = 10;
				bullet.overTime = true;
				bullet.fxNum = 10;
				bullet.colorGroup = "orange";
				parentTrap.SetTrapState (1);
				parentTrap.SetBadTime (true);
				bullet.ApplyBonuses (2);
				// burstTimer is read here, so a later ConfigureRune change does not alter a repeat
				// that is already running.
				InvokeRepeating ("RuneBurst", burstTimer, burstTimer);
			} else if (runeType == 3) {
				if (beaconAnimator != null) {
					parentTrap.SetTrapState (2);
					beaconAnimator.gameObject.SetActive (true);
				}
			} else if (runeType == 4) {
				if (beaconAnimator != null) {
					beaconAnimator.gameObject.SetActive (true);
					beaconAnimator.SetInteger ("portalState", 1);
					activePortal = true;
				}
			} else if (runeType == 5) {
				if (beaconAnimator != null) {
					beaconAnimator.gameObject.SetActive (true);
					beaconAnimator.SetInteger ("portalState", 0);
					activePortal = true;
				}
			} else if (runeType == 6) {
				if (beaconAnimator != null) {
					// Empty means unclaimed, so EndBeacon deploys nothing if no faction hit the
					// beacon.
					tagValue = string.Empty;
					beaconAnimator.gameObject.SetActive (true);
					// The first tick runs at once, so the counter can show 14 right away and
					// reaches 0 after 15 underway ticks.
					InvokeRepeating ("BeaconCountdown", 0.0f, 1.0f);
					arcAct = FindObjectOfType<ArcadeActivator> ();
				}
			}
		} else {
			bullet = new BulletBonus ();
		}
	}

	void BeaconCountdown(){
		if (GodController.UNDERWAY) {
			beaconCount--;
			beaconCountText.text = beaconCount.ToString ();
			if (beaconCount == 0) {
				EndBeacon();
			}
		}
	}

	void EndBeacon(){
		if (tagValue != string.Empty) {
			arcAct.DeployDoom(tagValue);
		}
		parentTrap.PlayKillSound ();
		parentTrap.PlaySmoke ();
		GetComponent<SpriteRenderer> ().sprite = null;
		beaconCountText.text = string.Empty;
		parentTrap.StartKillTrap ();
	}

	public void InfectRune (BulletBonus bs, BulletCommand source)
	{
		if (runeType == 0) {
			bullet.Clone (bs);
			// -1000 marks unlimited uses: it is never decremented and never ends the trap.
			if (uses != -1000) {
				uses--;
			}
			if (uses != -1000 && uses < 1) {
				GetComponent<SpriteRenderer> ().sprite = null;
				parentTrap.StartKillTrap ();
			}
			parentTrap.ActivateRune ();
		} else if (runeType == 2) {
			parentTrap.PlayKillSound ();
			parentTrap.PlaySmoke ();
			uses--;
			source.TimedDestroy ();
			if (uses < 1) {
				GetComponent<SpriteRenderer> ().sprite = null;
				parentTrap.StartKillTrap ();
			}
		} else if (runeType == 3) {
			if (source.faction == "Friendly") {
				tagValue = source.faction;
				parentTrap.PlayKillSound ();
				parentTrap.PlaySmoke ();
				if (beaconAnimator != null) {
					beaconAnimator.SetInteger ("portalState", 1);
					parentTrap.SetTrapState (0);
				}
				uses--;
				// While uses stays at 0 or above the shot is destroyed; once uses goes negative,
				// later Friendly shots pass through.
				if(uses >= 0){
					source.TimedDestroy ();
				}
				GetComponent<SpriteRenderer>().color = Color.red;
			}
		} else if (runeType == 4 || runeType == 5) {
			if (sisterRune != null) {
				if (activePortal) {
					// The bullet moves to the sister 2 units toward negative z, and the sister's
					// portal closes for 0.1 s so it does not send the bullet straight back.
					source.transform.position = sisterRune.gameObject.transform.position + Vector3.forward * -2.0f;
					sisterRune.HoldPortal (false);
				}
			}
		} else if (runeType == 6) {
			// Each hit reassigns the claim, so the last faction to strike before the countdown
			// ends picks the doom target.
			tagValue = source.faction;
			parentTrap.PlayKillSound ();
			parentTrap.PlaySmoke ();
			if (beaconAnimator != null) {
				if (source.faction == "Friendly") {
					beaconAnimator.SetInteger ("portalState", 1);
					GetComponent<SpriteRenderer>().color = Color.red;
				} else {
					beaconAnimator.SetInteger ("portalState", 0);
					GetComponent<SpriteRenderer>().color = Color.blue;
				}
			}
		} else {
			// Other types absorb only damaging shots, spending one use each.
			if (bs.damage > 0) {
				parentTrap.PlayKillSound ();
				parentTrap.PlaySmoke ();
				uses--;
				source.TimedDestroy ();
				if (uses < 1) {
					GetComponent<SpriteRenderer> ().sprite = null;
					parentTrap.StartKillTrap ();
				}
			}
		}
	}

	public void HoldPortal(bool val){
		// ReversePortal flips the value 0.1 s later, so HoldPortal(false) is a brief closure and
		// HoldPortal(true) a brief opening.
		activePortal = val;
		Invoke ("ReversePortal", 0.1f);
	}

	public void ReversePortal(){
		activePortal = !activePortal;
	}

	public void KillRune ()
	{
		parentTrap.StartKillTrap ();
	}
	public int CheckLives ()
	{
		return uses;
	}

	public void RuneBurst(){
		AudioDirector.current.PlaySound(parentTrap.activateSound);
		parentTrap.ActivateRune();
	}

	public void ConfigureRune(int use, float timeramt, float traplifetime){
		// Zero or negative arguments keep the current values.
		if (use > 0) {
			uses = use;
		}
		if (timeramt > 0f) {
			burstTimer = timeramt;
		}
		if (traplifetime > 0f) {
			parentTrap.trapLifetime = traplifetime;
		}
	}
}
