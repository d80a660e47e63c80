/*
 * Drives a pooled projectile launched by a die or an EnemyBulletShooter: the launcher sets creator
 * and faction, SendBulletStats copies a BulletBonus into the private bullet and arms it, and
 * OnTriggerEnter applies its effect to soldiers, bosses, towers, boulders, mines and runes by
 * comparing bullet.faction with collider tags. Each ending, whether by impact, leaving view or
 * timer, deactivates the object, and OnDisable then resets the stats, clears the creator die's
 * fired flag where it applies and parks the object for reuse. Velocity is capped every physics
 * step, and the box collider switches between three sizes as the die is fired or locked.
 */
using UnityEngine;

public class BulletCommand : MonoBehaviour {

	public GameObject creator;
	public string faction;

	public float speed = 350f;
	public float maxVelocity = 10f;
	public ParticleSystem bulletFX;
	/// <summary>
	/// Square of maxVelocity, so SetMaxVelocity can compare it with sqrMagnitude without a square
	/// root.
	/// </summary>
	private float sqrMaxVelocity;
	private BulletBonus bullet;
	public bool bulletActive;
	private bool startFade;
	private int bonus;
	public string enemySoldier = "Enemy";
	public string enemyTower = "EnemyTower";
	public string friendlySoldier = "Friendly";
	public string friendlyTower = "HomeTower";
	public string enemyBoss = "EnemyBoss";
	/// <summary>
	/// Collider sizes: the large one is set on enable, the original after firing or locking, the
	/// small one by ShrinkCollider; only x and y differ.
	/// </summary>
	private Vector3 colliderSizeOriginal;
	private Vector3 colliderSizeNew;
	private Vector3 colliderSizeSmall;
	private BoxCollider boxCol;
	private DiceController dc;
	public GameObject match3FX;
	public bool optOutColoring;
	public FXColors fxColors;
	public AudioClip buildingSound;

	void Awake () {
		bullet = new BulletBonus ();
		boxCol = GetComponent<BoxCollider> ();
	}

	// Use this for initialization
	public void Start () {
		sqrMaxVelocity = maxVelocity * maxVelocity;
		colliderSizeOriginal = new Vector3(0.64f, 0.64f, 2.88f);
		colliderSizeSmall = new Vector3(0.44f, 0.64f, 2.88f);
		colliderSizeNew = new Vector3(1.07f, 1.22f, 2.88f);

		boxCol.size = colliderSizeNew;
	}

	public void OnEnable() {
		sqrMaxVelocity = maxVelocity * maxVelocity;
		// Pooled objects are enabled again and again, so the stats and collider size are reset
		// here and not only in Start.
		bullet.ClearStats ();
		colliderSizeOriginal = new Vector3(0.64f, 0.64f, 2.88f);
		colliderSizeSmall = new Vector3(0.44f, 0.64f, 2.88f);
		colliderSizeNew = new Vector3(1.07f, 1.22f, 2.88f);
		boxCol.size = colliderSizeNew;
		if (creator != null) {
			SetDiceController ();
		}
		if (!optOutColoring) {
			bulletFX.GetComponent<FXColors> ().SetColor (99);
		}
	}

	void OnDisable() {
		if (!optOutColoring) {
			match3FX.SetActive (false);
		}
		CancelInvoke ();
		startFade = false;
		// Only bullets that were given a creator run the reset below.
		if (creator != null) {
			bonus = 0;

			GodController.bulletCount++;

			// EnemyBulletShooter assigns its own object as creator for Enemy bullets; in Campaign
			// and Arcade all non-Friendly bullets skip the DiceController reset.
			if ((GodController.gameType == GodController.GameType.Campaign
				&& faction != "Friendly") ||
				(GodController.gameType == GodController.GameType.Arcade
					&& faction != "Friendly")) {
				// do nothing
			} else {
				creator.gameObject.GetComponent<DiceController> ().SetFired (false);
			}
			bullet.ClearStats ();
			creator = null;
			bulletActive = false;
			dc = null;
			if (!optOutColoring) {
				bulletFX.GetComponent<FXColors> ().SetColor (99);
			}
			// Parks the object 100 units below the origin with zero velocity until the pool hands
			// it out again.
			transform.position = Vector3.zero + Vector3.down * 100f;
			GetComponent<Rigidbody> ().velocity = Vector3.zero;
		}
	}

	void SetDiceController() {
		dc = creator.gameObject.GetComponent<DiceController> ();
	}

	void FixedUpdate() {
		SetMaxVelocity ();
		// Once StartFade has run, an active bullet with zero damage has its particle lifetime set
		// to end now.
		if (bulletActive && bullet.damage == 0 && startFade) {
			bulletFX.GetComponent<FXColors> ().SetLifetime (0f);

		}
	}

	void OnTriggerEnter(Collider col) {

		// The first DiceSide touched while creator is unset makes that side's parent, the die, the
		// creator.
		if (col.tag == "DiceSide" && creator == null) {
			creator = col.transform.parent.gameObject;
		} else if (bulletActive) {
			// Same-faction soldiers: targetType 0 spends friendlyPass charges first unless the
			// bullet is a boon, while targetType 1 always applies.
			if (bullet.faction == "Friendly" && col.tag == friendlySoldier || bullet.faction == "Enemy" && col.tag == enemySoldier) {
				if (bullet.targetType == 0) {
					if (bullet.friendlyPass > 0 && !bullet.isBoon) {
						bullet.friendlyPass--;
					} else {
						col.gameObject.GetComponent<PlayerAI>().InfectUnit(bullet, true);	// Conversion/Healing
						CheckDieOnImpact();
					}
				} else if (bullet.targetType == 1) {
					col.gameObject.GetComponent<PlayerAI>().InfectUnit(bullet, true);	// Conversion/Healing to wracked and flagged
					CheckDieOnImpact();
				} 
				// Arcade score for a Friendly zero-damage bullet reaching its own soldier: amount
				// clamped to 1..3 times difficulty + 1, so amount 5 at difficulty 2 adds 3 * 3 =
				// 9.
				if (bullet.faction == "Friendly" && enemySoldier == "Enemy" && GodController.gameType == GodController.GameType.Arcade && bullet.damage == 0) {
					GodController.arcScore+= (Mathf.Clamp(bullet.amount, 1, 3)) * (GodController.difficulty + 1);
				}
			} else if (bullet.faction == "Friendly" && col.tag == enemySoldier && (bullet.targetType == 0 || bullet.targetType == 2) 
				|| bullet.faction == "Enemy" && col.tag == friendlySoldier && (bullet.targetType == 0 || bullet.targetType == 2)
				|| bullet.faction == "Friendly" && col.tag == enemyBoss && (bullet.targetType == 0 || bullet.targetType == 2)) {
				// Same Arcade formula, here for a Friendly bullet striking an opposing soldier or
				// boss.
				if (enemySoldier == "Enemy" && bullet.faction == "Friendly" && GodController.gameType == GodController.GameType.Arcade) {
					GodController.arcScore += Mathf.Clamp (bullet.amount, 1, 3) * (GodController.difficulty + 1);
				}
				if (col.tag == enemyBoss) {
					col.gameObject.GetComponent<BossElement> ().InfectUnit (bullet, true);	// Conversion
				} else {
					col.gameObject.GetComponent<PlayerAI> ().InfectUnit (bullet, true);	// Conversion
				}
				CheckDieOnImpact();
			} else if ((bullet.faction == "Friendly" && (col.tag == enemyTower || col.tag == "Neutral")  
				|| bullet.faction == "Enemy" && (col.tag == friendlyTower || col.tag == "Neutral")) 
				&& bullet.dieOnImpact && bullet.damage > 0 && bullet.damage < 99999) {
				// Reached only by dieOnImpact bullets with damage from 1 to 99998; the bullet is
				// disabled after the hit whichever target matched.
				if (bullet.faction == "Friendly" && col.tag == enemyTower) {
					col.gameObject.GetComponent<TowerAI> ().Damage(bullet.damage, bullet.bnsCrit, 99, buildingSound);	// Enemy Tower
				} else if ( bullet.faction == "Enemy" && col.tag == friendlyTower) {
					col.gameObject.GetComponent<TowerAI> ().Damage(bullet.damage, bullet.bnsCrit, 1, buildingSound);	// Home Tower
				} else if (col.tag == "Neutral") {
					col.gameObject.GetComponent<BoulderAI> ().Damage (bullet.damage, bullet.bnsCrit, buildingSound, enemySoldier, true);	// Boulder
				}
				Instantiate (bullet.soldierEffect, transform.position + Vector3.up * 0.5f, Quaternion.identity); 
				gameObject.SetActive (false);
			} else if (col.tag == "HomeCastle" || col.tag == "EnemyCastle") {
				gameObject.SetActive (false);
			} else if (col.tag == "Mine") {
				// A miner bullet passes its own isMiner strength, an ordinary damaging bullet
				// mines with strength 1, and any other bullet passes through the mine.
				if (bullet.isMiner > 0) {
					col.gameObject.gameObject.GetComponent<MineCrystal> ().MineIt (bullet.isMiner, bullet.amount, bullet.faction, bullet.hitSound);	// Miner
					Instantiate (bullet.soldierEffect, transform.position + Vector3.up * 0.5f, Quaternion.identity); 
					CheckDieOnImpact();
				} else if (bullet.damage > 0 && bullet.damage < 99999) {
					col.gameObject.gameObject.GetComponent<MineCrystal> ().MineIt (1, bullet.amount, bullet.faction, bullet.hitSound);	// Regular Bullet
					Instantiate (bullet.soldierEffect, transform.position + Vector3.up * 0.5f, Quaternion.identity); 
					CheckDieOnImpact();
				}
			} else if (col.tag == "Rune") {
				// The rune also receives this command, and the bullet is not disabled here.
				col.gameObject.GetComponent<Rune> ().InfectRune (bullet, this);
			}
		}
	}

	void SetMaxVelocity() {
		if (GetComponent<Rigidbody> ().velocity.sqrMagnitude > sqrMaxVelocity) {
			GetComponent<Rigidbody> ().velocity = GetComponent<Rigidbody> ().velocity.normalized * maxVelocity;
		}
	}

	public float GetSpeed() {
		return speed;
	}

	/// <summary>
	/// Returns the collider to its original size and raises the creator die's barrier, fetching the
	/// DiceController first if it was not set when OnEnable ran.
	/// </summary>
	public int LockDie() {
		boxCol.size = colliderSizeOriginal;
		if (dc != null) {
			return dc.RaiseBarrier ();
		} else {
			SetDiceController ();
			return dc.RaiseBarrier ();
		}
	}

	public void ShrinkCollider() {
		boxCol.size = colliderSizeSmall;
	}

	/// <summary>
	/// Same lazy DiceController lookup as LockDie; returns the creator die's diceNum.
	/// </summary>
	public int GetSide() {
		if (dc != null) {
			return dc.diceNum;
		} else {
			SetDiceController ();
			return dc.diceNum;
		}
	}

	/// <summary>
	/// Maps bullet.colorGroup to an FXColors palette index, orange 0 up to purple 4; an unlisted
	/// group leaves the colors as they were. The match3FX check reads bonus before amt is stored,
	/// so it sees the value from the previous call.
	/// </summary>
	public void SetBonusColor(Color col, int amt) {
		if (!optOutColoring) {
			switch (bullet.colorGroup) {
			case "orange":
				fxColors.SetColor (0);
				break;
			case "blue":
				fxColors.SetColor (1);
				break;
			case "green":
				fxColors.SetColor (2);
				break;
			case "yellow":
				fxColors.SetColor (3);
				break;
			case "purple":
				fxColors.SetColor (4);
				break;
			}
			if (bonus > 2 && match3FX != null && !optOutColoring) {
				match3FX.SetActive (true);
			}
		}
		bonus = amt;


	}

	/// <summary>
	/// Friendly bullets in Campaign and Arcade mark the creator die as fired, and all others get
	/// the original collider size. The stats are cloned, the faction overridden, then the bonus
	/// from the last SetBonusColor call applied, such as the smartness value EnemyBulletShooter
	/// passes just before this call.
	/// </summary>
	public void SendBulletStats(BulletBonus bns, string faction) {

		if (faction == "Friendly" && (GodController.gameType == GodController.GameType.Campaign || GodController.gameType == GodController.GameType.Arcade)) {
			creator.GetComponent<DiceController> ().SetFired (true);
		} else {
			boxCol.size = colliderSizeOriginal;
		}
		bullet.Clone (bns);
		bullet.faction = faction;
		bullet.ApplyBonuses (bonus);
		bulletActive = true;
		if (!optOutColoring) {
			SetBonusColor (Color.white, bullet.amount);
		}
		// Both are scheduled one second before the stats' lifetime ends; CancelInvoke in OnDisable
		// drops them if the bullet ends sooner.
		Invoke ("StartFade", bns.lifetime - 1f);
		Invoke ("TimedDestroy", bns.lifetime - 1f);
	}

	public void TimedDestroy() {
		gameObject.SetActive (false);
	}

	void OnBecameInvisible() {
		gameObject.SetActive (false);
	}

	void StartFade() {
		startFade = true;
	}

	/// <summary>
	/// Bullets without dieOnImpact keep flying after affecting a unit or mine.
	/// </summary>
	void CheckDieOnImpact() {
		if (bullet.dieOnImpact) {
			gameObject.SetActive (false);
		}
	}
}
