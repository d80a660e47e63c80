/*
 * Coordinates a multi-part boss: it schedules each weapon part's attacks, speeds them up through
 * timed phases, and decides when the boss as a whole has died. Attack0 to Attack6 each call their
 * element's Attack and re-Invoke themselves with the current interval, so phase changes take
 * effect at the next reschedule. Every loop stops once cancelAttacks is set. Parts report death
 * through SetElementStatus, and when no essential part is alive, StartDeath shows victory and
 * EndGame later destroys the enemy towers.
 */
using UnityEngine;

public class BossMaster : MonoBehaviour {
	public string bossName = "Colossus";
	public BossElement[] elements;
	public bool[] alive;
	public bool[] essential;
	public Animator extraAttackAnim;
	public StaggerAnimation deathAnim;
	public StaggerAnimation[] extraDeathAnim;
	
	public float[] attackInteveral = new float[]{5.0f, 7.0f, 5.0f};
	public float[] attackStart = new float[]{10.0f, 10.0f, 10.0f};
	public bool[] attackActive = new bool[]{true, true, true};
	private bool cancelAttacks;
	
	private int gameTimer;
	public BossPhase[] phaseTimers;
	private int phaseTimerCounter;
	public float endgameTimer = 5.0f;
	public Animator finalDeathAnim;
	
	void Start () {
		// Each weapon index c with a positive interval and start delay gets its first Attack c
		// call after attackStart[c] seconds, and GameClock then runs every second.
		if (bossName == "Colossus" || bossName == "TrainBoss" || bossName == "ElderSlime") {
			for (int c = 0; c < attackInteveral.Length; c++) {
				if (attackInteveral[c] > 0.0f && attackStart[c] > 0.0f) { Invoke("Attack" + c, attackStart[c]); }
			}
			InvokeRepeating("GameClock", 1, 1);
		}
		else if (bossName == "Castle") {
			for (int c = 0; c < attackInteveral.Length; c++) {
				if (attackInteveral[c] > 0.0f && attackStart[c] > 0.0f) { Invoke("Attack" + c, attackStart[c]); }
			}
			InvokeRepeating("GameClock", 1, 1);
		}
	}
	
	private void GameClock() {
		if (GodController.UNDERWAY) {
			gameTimer++;
			
			if (phaseTimerCounter < phaseTimers.Length) {
				// At most one phase activates per second, once the counted seconds exceed
				// timeToActivate. Flagged weapons lose speedModifiers from their interval, and a
				// negative result becomes 0.5, so 1.0 minus 1.5 gives 0.5.
				if (gameTimer > phaseTimers[phaseTimerCounter].timeToActivate) {
					for (int w = 0; w < phaseTimers[phaseTimerCounter].weaponsToMod.Length; w++) {
						if (phaseTimers[phaseTimerCounter].weaponsToMod[w]) {
							
							
							attackInteveral[w] -= phaseTimers[phaseTimerCounter].speedModifiers;
							if (attackInteveral[w] < 0) { attackInteveral[w] = 0.5f; }
							
							if (phaseTimers[phaseTimerCounter].bulletModifiers != 0.0f) {
								elements[w].bossWeapon.SetBulletDamage(phaseTimers[phaseTimerCounter].bulletModifiers);
							}
						}
					}
					phaseTimerCounter++;
				}
			}
		}
	}
	
	private void StartDeath() {
		if (extraAttackAnim != null) { SetExtraAttackAnim(2); }
		// cancelAttacks stops the attack loops and also makes this block run once, since
		// SetElementStatus can call StartDeath repeatedly as the remaining parts die.
		if (!cancelAttacks) {
			cancelAttacks = true;
			if (extraAttackAnim != null) { SetExtraAttackAnim(2); }
			if (deathAnim != null) { deathAnim.PlaySequence(1); }
			GameController.current.ShowVictory();
			Invoke("EndGame", endgameTimer);
		}
	}
	
	private void EndGame() {
		Destroy(GameController.current.enemyTower1);
		Destroy(GameController.current.enemyTower2);
		Destroy(GameController.current.enemyTower3);
		GameController.current.GameCheck();
	}
	
	//public function
	public void SetExtraAttackAnim(int value) {
		if (extraAttackAnim != null) {
			extraAttackAnim.SetInteger("animState", value);
		}
	}
	
	public void SetElementStatus(bool dead, int which) {
		if (extraDeathAnim.Length > 0 && extraDeathAnim[which] != null) { 
			extraDeathAnim[which].PlaySequence(1); 
			extraDeathAnim[which] = null;
			}
		// Stores the dead argument as-is: BossElement.Dead passes false, which marks the part as
		// not alive.
		alive[which] = dead;
		bool deadYes = false;
		for (int c = 0; c < alive.Length; c++) {
			if (alive[c] && essential[c]) { deadYes = true; }
		}

		// With no essential part alive, the boss dies and every still-alive part is hit with
		// overwhelming damage, so each of those parts also reports back here.
		if (!deadYes) {
			if (finalDeathAnim != null) {
				finalDeathAnim.SetBool("isDying", true);
			}
			StartDeath();
			for(int c = 0; c < alive.Length; c++) {
				if (alive[c]) {
					elements[c].Damage(9999999, 999999, null, 0);
				}
			}
		}
		
		if (!alive[1] && !alive[2] && GodController.bossName == "PortalBot") { 
			finalDeathAnim.SetInteger("phase", 2);
			elements[0].bossWeapon.SetPhase(2);
		}
		else if (!alive[1] && !alive[2] && GodController.bossName == "ElderSlime") { 
			Debug.Log("PHASE 2 SLIME");
			attackActive[0] = true;
			attackActive[3] = false;
			elements[0].armor = 10;
		}
	}
	
	private void Attack0() { if (!cancelAttacks) { if (attackActive[0]) { elements[0].Attack(false);  } Invoke("Attack0", attackInteveral[0]); } }
	
	private void Attack1() { if (!cancelAttacks) { if (attackActive[1]) { elements[1].Attack(false);  } Invoke("Attack1", attackInteveral[1]); } }
	
	private void Attack2() { if (!cancelAttacks) { if (attackActive[2]) { elements[2].Attack(false);  } Invoke("Attack2", attackInteveral[2]); } }
	
	private void Attack3() { if (!cancelAttacks) { if (attackActive[3]) { elements[3].Attack(false);  } Invoke("Attack3", attackInteveral[3]); } }
	
	private void Attack4() { if (!cancelAttacks) { if (attackActive[4]) { elements[4].Attack(false);  } Invoke("Attack4", attackInteveral[4]); } }

	private void Attack5() { if (!cancelAttacks) { if (attackActive[5]) { elements[5].Attack(false);  } Invoke("Attack5", attackInteveral[5]); } }
	
	private void Attack6() { if (!cancelAttacks) { elements[6].Attack(false);  Invoke("Attack6", attackInteveral[6]); } }
}
