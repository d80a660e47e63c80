/*
 * A projectile that removes itself after a set lifetime and, when flagged as a catapult shot,
 * grows and then shrinks to fake a lobbed arc. On trigger contact with an object tagged as an
 * enemy unit, an enemy tower or the boss, it damages the matching component, plays the matching
 * sound, spawns its destroy effect and destroys itself. The firer sets its stats through
 * SetWeaponStats right after instantiating it.
 */
using UnityEngine;

public class BallistaBullet : MonoBehaviour
{
	public float lifetime = 1.5f;
	public int damage = 50;
    public int mindmg = 1; //mindmg is used for minimum damage value for traps
    public int critical;
	public string enemyTag = "Enemy";
	public string enemyTower = "EnemyTower";
    public string enemyBoss = "EnemyBoss";

	public GameObject destroyEffect;

    public bool isCatapult = false;
    private float cataScale = 0.5f;
    private bool altitude = true;
    public AudioClip launchSound;
    public AudioClip[] hitSound;
    public AudioClip buildingSound;

	void Start ()
	{

		// This timed removal keeps a bullet that hits nothing from persisting past its lifetime.
		Invoke ("KillBullet", lifetime);

        if (launchSound != null) {
            AudioDirector.current.PlaySound(launchSound);
        }

	}

    void Update() {
        // The scale changes per frame, not per second. From 0.5 it grows 0.04 a frame and passes
        // 1.6 after 28 frames, at about 1.62. It then shrinks 0.035 a frame for about 32 frames
        // until it drops below 0.5, and the flag turns off. The scale is applied before each
        // change, so the last size shown is slightly above 0.5.
        if (isCatapult) {
            this.transform.localScale = (Vector3.one * cataScale);
            if (altitude) {
                cataScale += 0.04f;
            }
            else {
                cataScale -= 0.035f;
            }
            if (cataScale > 1.6f) {
                altitude = false;
            }
            else if (cataScale < 0.5f) {
                isCatapult = false;
            }
        }
    }

	void OnTriggerEnter (Collider col)
	{
		if (col.tag == enemyTag) {
			// Random.Range with ints excludes its upper bound, so every index of hitSound can be
			// picked, and hitSound must hold at least one clip.
			col.gameObject.gameObject.GetComponent<PlayerAI> ().Damage (damage, critical, hitSound[Random.Range(0,hitSound.Length)], 2);
            if (destroyEffect != null)
                Instantiate(destroyEffect, transform.position + Vector3.up * 0.5f, Quaternion.identity);

			Destroy (gameObject);
		} else if (col.tag == enemyTower) {
			col.gameObject.gameObject.GetComponent<TowerAI> ().Damage (damage, critical, 1, buildingSound);
			// A tower hit does two things: it damages the tower and tells the tower to kill its
			// ballista.
			col.gameObject.gameObject.GetComponent<TowerAI> ().KillBallista ();
            if (destroyEffect != null)
                Instantiate(destroyEffect, transform.position + Vector3.up * 0.5f, Quaternion.identity);
			// The building sound plays here only while DOCILE is set. The boss branch below plays
			// it every time.
			if (GodController.DOCILE) AudioDirector.current.PlaySoundUnlimited(buildingSound);
			Destroy (gameObject);
		} else if (col.tag == enemyBoss) {
            col.gameObject.gameObject.GetComponent<BossElement> ().Damage (damage, critical, null, 2);
            AudioDirector.current.PlaySoundUnlimited(buildingSound);
            if (destroyEffect != null)
                Instantiate(destroyEffect, transform.position + Vector3.up * 0.5f, Quaternion.identity);
            Destroy (gameObject);
        }
	}


    /// <summary>
    /// This overload fixes the minimum damage at 1.
    /// </summary>
    public void SetWeaponStats(int dmg, int crit) {
        this.SetWeaponStats(dmg, crit, 1);
    }

	public void SetWeaponStats(int dmg, int crit, int min) {
		this.damage = dmg;
		this.critical = crit;
        this.mindmg = min;
	}

    void KillBullet()
    {
        Destroy(gameObject);
    }
}
