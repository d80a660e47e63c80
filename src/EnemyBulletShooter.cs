/*
 * Launches Enemy bullets from a pool once ActivateEnemyShooter starts it: SetupBullet places a
 * bullet, one second later ShootBullet rolls CanFire, loads random enemy stats and pushes the
 * bullet downward, and looped mode schedules the next setup after a random delay. No further setup
 * is scheduled once homeTower is null.
 */
using UnityEngine;

public class EnemyBulletShooter : MonoBehaviour {

	public float frequency = 60f;
	public float timeRange = 30f;
	private GameObject launchedBullet;
	public GameObject homeTower;
	public int fireChance = 50;
	public bool isActive;
	public BulletBonus bc;
	private int MAXBULLETLENGTH = 13;
	private int fireBonus;
	private float lastFired;
	public ObjectPooler commandBullet;
	public float slowTurnWasteAmt = 1f;
	private bool CURRENTLYFIRING;
	private Color badColor = new Color (1f, 0f, 0f, 1f);

	// Use this for initialization
	void Start () {
		bc = new BulletBonus ();
	}

	/// <summary>
	/// Clamps the inputs, then schedules the first setup between frequency and frequency + range,
	/// with that upper bound held to 10..1000; frequency 5 and range 2 give a delay between 5 and
	/// 10 seconds.
	/// </summary>
	public void ActivateEnemyShooter(float thefrequency, float range, int fc) {
		fireChance = Mathf.Clamp (fc, 1, 95);
		frequency = Mathf.Clamp (thefrequency, 1f, 1000f);
		timeRange = range;
		isActive = true;
		if (homeTower != null) {
			float randomTime = Mathf.Clamp (frequency + timeRange, 10f, 1000f);
			Invoke ("SetupBulletLoop", Random.Range (frequency, randomTime));
		}
	}

	/// <summary>
	/// Misses carry forward as extra chance: with fireChance 50, a roll of 70 fails and sets
	/// fireBonus to 20, so the next roll succeeds up to 70. The integer roll is 1 to 99.
	/// </summary>
	bool CanFire() {
		int rand = Random.Range (1, 100);
		if (rand <= fireChance + fireBonus) {
			fireBonus = 0;
			return true;
		} else {
			fireBonus = rand - fireChance;
			return false;
		}
	}

	public void SetupBullet(bool looped) {
		// At most one launch every six seconds; a looped call that comes too early only
		// reschedules, and a single call that comes too early does nothing.
		if (homeTower != null && Time.time - lastFired > 6f) {
			lastFired = Time.time;
			launchedBullet = commandBullet.GetPooledObject ();
			launchedBullet.transform.position = transform.position + Vector3.back * 1.5f;
			launchedBullet.transform.rotation = Quaternion.identity;
			launchedBullet.GetComponent<Rigidbody> ().velocity = Vector3.zero;
			launchedBullet.GetComponent<BulletCommand> ().creator = gameObject;
			launchedBullet.GetComponent<BulletCommand> ().faction = "Enemy";
			launchedBullet.SetActive (true);
			if (looped) {
				Invoke ("ShootBulletLoop", 1f);
			} else {
				Invoke ("ShootBulletOnce", 1f);
			}
		} else if (looped) {
			Invoke ("SetupBulletLoop", Random.Range (frequency, frequency + timeRange));
		} 
	}

		
	void ShootBulletLoop() {
		ShootBullet (true);
	}

	void ShootBulletOnce() {
		ShootBullet (false);
	}

	void SetupBulletLoop() {
		SetupBullet (true);
	}

	void ShootBullet(bool looped) {
		if (CanFire () && !CURRENTLYFIRING) {
			CURRENTLYFIRING = true;

			Vector3 targetPos = launchedBullet.transform.position + Vector3.down * 1f;
			// The integer Random.Range excludes its maximum, so entries 1 to 12 are used.
			bc.Clone (GodController.EnemyBulletStats [Random.Range (1, MAXBULLETLENGTH)]);
			// SetBonusColor stores this value as the command's bonus, which SendBulletStats then
			// applies, so these calls must stay in this order.
			int smartnessVal = IsSmart ();
			if (bc.isBoon) {
				launchedBullet.GetComponent<BulletCommand> ().SetBonusColor (Color.green, smartnessVal);
			} else {
				launchedBullet.GetComponent<BulletCommand> ().SetBonusColor (badColor, smartnessVal);
			}
			launchedBullet.GetComponent<BulletCommand> ().SendBulletStats (bc, "Enemy");
			launchedBullet.GetComponent<Rigidbody> ().AddForce ((targetPos - launchedBullet.transform.position) *
				launchedBullet.GetComponent<BulletCommand> ().GetSpeed ());
			CURRENTLYFIRING = false;

		} else {
			// A failed roll disables the bullet placed earlier, which runs BulletCommand's
			// OnDisable reset.
			launchedBullet.gameObject.SetActive (false);
		}
		if (homeTower != null && looped) {
			Invoke ("SetupBulletLoop", Random.Range (frequency, frequency + timeRange));
		}
	}

	int IsSmart() {
		int rand = Random.Range (0, 100);
		if (rand < 30 - GodController.level) {
			return 2;
		} else if (rand < 95 - GodController.level) {
			return 2;
		} else {
			return 3;

		}
	}

}
