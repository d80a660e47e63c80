/*
 * Runs a destructible boulder with hit points, armor and an optional melee strike. Damage rolls a
 * hit that can crit, reduces it by armor, lowers hp and redraws the health sprites through
 * DisplayHealth. At zero hp it may spawn one spell bullet for the attacker's faction, then plays
 * sounds and effects and destroys itself. Once SetHostile arms it, FixedUpdate hurts nearby
 * Friendly or Enemy units every speed seconds.
 */
using UnityEngine;

public class BoulderAI : MonoBehaviour {
	public ParticleSystem deathFX;
	public int columnNum=1;

	public Sprite[] healthSprite;	// 0 is 100%, 1 is 80%, 2 is 60%, 3 is 40%, 4 is 20%
	public bool isArmed;
	private float lastStrike=0;
	public int crit=0;

	public SpriteRenderer healthAnim=null;	// if assigned, the health bar will also animate
	/// <summary>
	/// Last index taken from GameController.current.hitPoints; the animated bar is reassigned only
	/// when this index changes.
	/// </summary>
	private int lastHealthPos=0;

	public float hp=200;
	public float startingHP=200;
	public int armor=5;
	public float speed=2;	// attack speed
	public int damage=50;	// attack damage

	public SpriteRenderer hs;

	public AudioClip[] hitSound;
	public AudioClip deathSound;

	public GameObject spellbullet=null;

	private bool shotspell=false;	// only fire once (for networking purposes)

	void Start(){
		if(hs==null){
			hs=GetComponent<SpriteRenderer>();
		}

		DisplayHealth();
	}

	void FixedUpdate(){
		// if armed, kill any people in the area
		if(isArmed){
			// strike attack
			if(Time.time-lastStrike>speed){
				// Radius 1 around the boulder; every tagged collider found must carry a PlayerAI,
				// and hitSound must not be empty.
				Collider[] hitColliders = Physics.OverlapSphere(transform.position, 1);
				for (int i = 0; i < hitColliders.Length; i++) {
					if(hitColliders[i].tag=="Friendly" || hitColliders[i].tag=="Enemy"){
						// select a hit sound
						hitColliders[i].GetComponent<PlayerAI>().Damage(damage, crit, hitSound[Random.Range(0, hitSound.Length)], 2);	// 2 is boulder attack
					}
				}
				// The timer resets even when nothing was in range, so strikes stay spaced by
				// speed.
				lastStrike=Time.time;
			}
		}
	}

	public void Damage(int dmg, int crit, AudioClip sound, string enemyFaction){
		Damage(dmg, crit, sound, enemyFaction, false);
	}

	public void Damage(int dmg, int crit, AudioClip sound, string enemyFaction, bool bullety){
		// roll crit
		int roll=Random.Range(1,dmg);
		// critical damage
		if(roll>=dmg-crit){
			roll*=2;
		}
		
		// apply damage
		if(armor>0){
			// Example with armor 5: a roll of 3 becomes 1, a roll of 20 becomes 14, and a roll of
			// exactly 5 becomes -1, which the clamp below turns into 0.
			if(roll<armor){
				roll=1;	// min damage
			}else{
				roll-=armor+1;
			}
		}

		if(roll<0){
			roll=0;	// min damage
		}

		hp-=roll;	// subtract damage from hp

		DisplayHealth();

		if(hp<=0){
			// Destroy takes effect at the end of the frame, so the flag stops a second lethal hit
			// in the same frame from spawning another bullet.
			if(spellbullet!=null && !shotspell){
				shotspell=true;
				GameObject sp=Instantiate(spellbullet, transform.position, Quaternion.identity) as GameObject;
				sp.GetComponent<SpellBullet>().SetColumn(columnNum);
				sp.GetComponent<SpellBullet>().LaunchBullet(enemyFaction);
			}

			AudioDirector.current.PlaySound(deathSound);
			AudioDirector.current.PlaySound(sound);
			LaunchDeathFX();
			Destroy(this.gameObject);
		}else{
			AudioDirector.current.PlaySound(sound);
			if(bullety){
				AudioDirector.current.PlaySoundUnlimited(sound);
			}
		}
	}

	public void SetHP(float amt, int arm){
		// Setting both keeps the bar full and makes later ratios use the new maximum.
		hp=startingHP=amt;
		armor=arm;
		DisplayHealth();
	}
	
	public void SetHostile(int dam, int cri, float spd){
		damage=dam;
		crit=cri;
		speed=spd;
		isArmed=true;
	}

	public void DisplayHealth(){
		// Example: hp 100 of 200 gives 0.5, sprite index 2 and animation index 4; a ratio of
		// exactly 0.8 falls into index 1.
		float pt=hp/startingHP;

		if(pt>0.8f){
			hs.sprite=healthSprite[0];
		}else if(pt>=0.6f){
			hs.sprite=healthSprite[1];
		}else if(pt>=0.4f){
			hs.sprite=healthSprite[2];
		}else if(pt>=0.2f){
			hs.sprite=healthSprite[3];
		}else{
			hs.sprite=healthSprite[4];
		}

		int pos=0;
		if(pt>0){
			// Truncation means only a full bar, ratio 1, reaches index 9.
			pos=(int)(pt*9f);	// 9 is max
		}

		if(pos!=lastHealthPos && healthAnim!=null){
			healthAnim.sprite=GameController.current.hitPoints[pos];
			lastHealthPos=pos;
		}
	}

	void LaunchDeathFX(){
		Instantiate(deathFX, transform.position, Quaternion.identity);
	}
}
