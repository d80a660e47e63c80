/*
 * Moves a ballista out to an offset point when it is activated, fires bullets at a fixed interval
 * while it is active, and slides it back once its lifetime runs out or it is switched off.
 * ActivateBallista is the entry point. It hands off to BeginActivate or BeginDeactivate, and both
 * of those reset startTime. FixedUpdate then uses that one timestamp to drive the slide
 * interpolation, the firing cadence and the lifetime expiry, so every timer here is measured from
 * the last state change.
 */
using UnityEngine;

public class BallistaAI : MonoBehaviour
{


	public float duration = 1.0f;//How long it takes to activate ballista
	public float bulletSpeed = 2.0f;
	public float lifeTime = 30.0f;

	public bool isActive = false;
	public Vector3 activeOffset;
	public Vector3 originalPosition;
	public Vector3 endPoint;
	public float shotSpeed = 1.0f;
	private float lastFire;
	private float startTime = 0.0f;
	public GameObject ballistaBullet;
	public Vector3 bulletOffset;

	public string enemyUnitTag = "Enemy";
	public int bulletDamage = 50;
    public int bulletCrit = 0;

    private Animator animator;

	// Use this for initialization
	void Start ()
	{
		originalPosition = transform.position;
		endPoint = transform.position + activeOffset;
	
		animator = this.GetComponent<Animator>();
	
	}

	/// <summary>
	/// Damage and crit are overwritten on every call, even a deactivating one. Activating a
	/// ballista that is already active does not restart it: startTime is kept and the new lifetime
	/// is added on, so an active ballista with lifeTime 10 that gets a call with 5 now expires 15
	/// seconds after its original start.
	/// </summary>
	public void ActivateBallista (bool val, float lifetime, int dmg, int crit)
	{
		bulletDamage = dmg;
        bulletCrit = crit;
		if (val == true && isActive == false) {
			BeginActivate ();
			lifeTime = lifetime;
		} else if (val == true && isActive == true) {
			lifeTime = lifeTime+lifetime;
		}
		if (val == false) {
			BeginDeactivate ();
		}
	}

	void FixedUpdate ()
	{
		if (isActive == true) {
			if (transform.position != endPoint) {
				// The factor climbs from 0 to 1 over duration seconds after startTime. Because
				// each step lerps from the current position, the motion eases in faster than
				// linear, and once the factor reaches 1 the ballista lands exactly on endPoint.
				transform.position = Vector3.Lerp (transform.position, endPoint, ((Time.time - startTime) / duration));
			}
			// This raises the firing animation half a second before the shot. With shotSpeed 1,
			// the flag turns on 0.5 s after the last shot and the bullet leaves at 1 s. FireBullet
			// clears the flag again.
			if (Time.time - lastFire + 0.5 > shotSpeed){
				animator.SetBool("Firing", true);
			}
			if (Time.time - lastFire > shotSpeed) {
				FireBullet ();
				lastFire = Time.time;
			}

			
			// Lifetime is counted from startTime rather than from the last extension, so lifetimes
			// added through ActivateBallista stretch this one window.
			if (Time.time - startTime > lifeTime) {
				BeginDeactivate ();
			}	 		
		} else {
			if (transform.position != originalPosition) {
				transform.position = Vector3.Lerp (transform.position, originalPosition, ((Time.time - startTime) / duration));
			}
		}
	}

	void FireBullet ()
	{
		if (enemyUnitTag == "Friendly") {
			Vector3 ballistaBulletRotation = new Vector3 (0, 0, 180);
			GameObject go = Instantiate (ballistaBullet, transform.position + bulletOffset, Quaternion.Euler (ballistaBulletRotation)) as GameObject;
            go.GetComponent<BallistaBullet> ().SetWeaponStats (bulletDamage, bulletCrit);
			// The force works out to Vector3.up * -150 * bulletSpeed, which pushes friendly-side
			// bullets down, flipped 180 degrees. The other branch pushes them up and leaves them
			// unrotated.
			go.GetComponent<Rigidbody> ().AddForce ((go.transform.position + Vector3.up * -150 - go.transform.position) * bulletSpeed);

		} else {
			GameObject go = Instantiate (ballistaBullet, transform.position + bulletOffset, Quaternion.identity) as GameObject;
            go.GetComponent<BallistaBullet> ().SetWeaponStats (bulletDamage, bulletCrit);
			go.GetComponent<Rigidbody> ().AddForce ((go.transform.position + Vector3.up * 150 - go.transform.position) * bulletSpeed);
		}
		animator.SetBool("Firing", false);
	}

		
	void BeginActivate ()
	{
		startTime = Time.time;
		isActive = true;
	}

	void BeginDeactivate ()
	{
		// Resetting startTime makes the return slide in FixedUpdate start its lerp factor from
		// zero. Zeroing lifeTime means a later activation starts from the lifetime it is given.
		isActive = false;
		startTime = Time.time;
		lifeTime = 0.0f;
	}
	

}
