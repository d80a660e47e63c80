/*
 * Tracks one damageable part of a multi-part boss: its hit points, incoming damage, timed buffs
 * and debuffs, health-bar sprite and attacks. Damage rolls, scales, crits and reduces a hit by
 * armor before subtracting hp. InfectUnit sends status bullets either into Damage or into
 * totalBonus, whose stats feed armor, crit, attack speed and healing. Timed bonuses stay in
 * conditionList until CheckBulletExpiration reverses them, and Update drives that check together
 * with heal-over-time. On death the part reports to its BossMaster through SetElementStatus, and
 * the master in turn calls Attack on its own schedule.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossElement : MonoBehaviour {
	public BossMaster bossmaster;
	public int bossPartNum;
	
    /// <summary>
    /// Overwritten by hp in Start, so the hp set in the Inspector becomes the starting maximum.
    /// </summary>
    public float maxHP = 10000.0f;
    public float hp = 10000.0f;
	public bool isEssential;
	public bool extraAnim;
	public int armor;
	
	public SpriteRenderer healthBar;
	public BossDamageIndicator[] damageIndicators;
	public Deactivator health;

    /// <summary>
    /// Health-bar bucket last shown; -1 means none yet, so the first SetHealthBar call with
    /// positive health always redraws.
    /// </summary>
    private int lastHealthPos = -1;
	/// <summary>
	/// Time.time of the last heal-over-time tick; since it starts at 0, the first tick waits until
	/// Time.time exceeds healthDelay.
	/// </summary>
	private float lastHealth;
	
	//DAMAGE
    public float regularDamageTaken = 1.0f;
    public float fireDamageTaken = 1.0f;
    public float healPoisonTaken = 1.0f;
    public float spikeDamageTaken = 1.0f;

	//BONUSES
    public float weaponBonusMod = 1.0f;
    public float armorBonusMod = 1.0f;
    public float critBonusMod = 1.0f;
    public float speedBonusMod = 1.0f;
    public float reaperDamageMod = 1.0f;

	private List<BulletBonus> conditionList;
	public BulletBonus totalBonus;
	private BulletCounter bulletCounter;

	public AudioClip[] hitSounds;
    public AudioClip[] missSounds;
	public AudioClip[] enchantSound;
	public AudioClip[] buildingSound;

    private float interval = 0.4f;

	public float healthDelay = 2.0f;
	public StatusEffectManager statusFXManager;
	/// <summary>
	/// Part that takes all incoming Damage while this part's hp is below zero.
	/// </summary>
	public BossElement damageRedirector;
	public BossWeapon bossWeapon;
	public GameObject childSprite;
	
	public float attackDelay = 1.2f;
	/// <summary>
	/// Attack is skipped while totalBonus.bnsSpeed is below this; with speedBonusMod 1, two -0.5
	/// slows give exactly -1.0 and still attack, but a third stops attacks.
	/// </summary>
	public float attackMissThreshold = -1.0f;

	private float timer;
    private float usedInterval;

	//=================================================
	public bool invincible;
	public BoxCollider collide;
	public Vector3[] preInvincible;
	public Vector3[] postInvincible;
	
	public float animationDelay;
	public GameObject[] activeImages;
	public Animator deathAnim;
	private string originalTag;
	private bool isDead;
	
	void Start () {
		originalTag = gameObject.tag;
		maxHP = hp;
		InitializeBullets();
	}
	
	// Update is called once per frame
	void Update () {
	
		// The checks run only once timer has reached the larger of interval and this frame's
		// deltaTime.
		usedInterval = interval;
        if (Time.deltaTime > usedInterval) { usedInterval = Time.deltaTime; }

		if (timer >= usedInterval) {
			CheckBulletExpiration();
			CheckForHealthChange();
		}

		timer += Time.deltaTime;

	}
	
	/// <summary>
	/// overrided lets the attack run even when hp is not positive. Weapon start and launch are
	/// queued by method name with Invoke, so renaming BeginAttackAfterAnimation or LaunchAttack
	/// breaks them.
	/// </summary>
	public void Attack(bool overrided) {
		if (totalBonus.bnsSpeed < attackMissThreshold) {
			return;
		}
		
		if (hp > 0 || overrided) {
			if (extraAnim) {
				bossmaster.SetExtraAttackAnim(1);
			}
			bossWeapon.StartAnim();
			Invoke("BeginAttackAfterAnimation", animationDelay);
			Invoke("LaunchAttack", attackDelay);
		}
	}
	
	private void BeginAttackAfterAnimation() {
		bossWeapon.StartAttack();
	}
	
	/// <summary>
	/// Resets the extra attack animator state to 0 after attackDelay; Attack set it to 1.
	/// </summary>
	private void LaunchAttack() {
		if (extraAnim) {
			bossmaster.SetExtraAttackAnim(0);
		}
		if (bossWeapon != null) {
			bossWeapon.Attack();
		}
	}

	//=================================================  DEFINITIVE EDIT COLLAPSING

	public void Damage(int dmg, int crit, AudioClip hitFX, int dmgType) {

		if (invincible) { return; }

		// Only strictly negative hp forwards the hit; a part at exactly 0 still takes it itself.
		if (hp < 0 && damageRedirector != null) {
			damageRedirector.Damage(dmg, crit, hitFX, dmgType);
			return;
		}

		// Rolls 1 to dmg inclusive, since the int Random.Range excludes its upper bound, then
		// scales by the taken-multiplier for type 0 regular, 1 fire or 2 spike; type 3 skips the
		// roll and uses dmg exactly.
		int actualDamage = Random.Range(1, dmg + 1);
        if (dmgType == 0) { actualDamage = (int)(actualDamage * regularDamageTaken); }
        else if (dmgType == 1) { actualDamage = (int)(actualDamage * fireDamageTaken); }
        else if (dmgType == 2) { actualDamage = (int)(actualDamage * spikeDamageTaken); }
        else if (dmgType == 3) { actualDamage = dmg; }

		if (hitFX != null && hp > 0) { AudioDirector.current.PlaySound(hitFX); }

		// A roll within crit of the maximum doubles: with dmg 10 and crit 2, rolls of 8 to 10
		// become 16 to 20, and lower rolls play a miss sound instead. Type 3 never doubles,
		// because with crit 0 it would always qualify.
		if (actualDamage >= dmg - crit) { if (dmgType != 3) { actualDamage *= 2; } }
        else {
            if (missSounds.Length > 0) { AudioDirector.current.PlaySound(missSounds[Random.Range(0, missSounds.Length)]); }
        }

		// Positive total armor (part armor plus bonus armor) subtracts armor plus one, so 16
		// damage against armor 3 leaves 12, and damage below the armor drops to 1. Negative armor
		// adds its size to non-maximal hits, capped at dmg.
		if ((totalBonus.bnsArmor + armor) > 0) { 
            if (actualDamage < (totalBonus.bnsArmor + armor)) { actualDamage = 1; }
            else { actualDamage -= ((totalBonus.bnsArmor + armor) + 1); }
        }
        else if ((totalBonus.bnsArmor + armor) < 0 && actualDamage < dmg) {
            actualDamage += ((armor + totalBonus.bnsArmor) * -1);
            if (actualDamage > dmg) { actualDamage = dmg; }
        }

        if (actualDamage < 0) { actualDamage = 1; }

        hp -= actualDamage;
        if (hp <= 0.0f) { Dead(); }
        SetHealthBar(hp / maxHP);
	}

	private void SetHealthBar(float pct) {

        if (healthBar == null) { return;}

		if (hp <= 0.0f) { 
			healthBar.gameObject.SetActive(false); 
			return;
		}

		int currHPPos = 0;

		// Health is split into buckets of pct times 11, so 50% maps to 5 and full health to 11,
		// which is then clamped to the last towerHitPoints sprite.
		if (pct > 0.0f) { currHPPos = (int)(pct * 11); }
        else { currHPPos = -1; }

		// Sprite, indicators and health counter are touched only when the bucket changes, not on
		// every hit.
		if (currHPPos != lastHealthPos) {
			if (pct > 0.0f) { 
                if (damageIndicators.Length > 0) { DisplayDamageIndicator(1.0f - pct); } // 1.0f, because the indicators are from 0 to 1 going left to right *shrug*
                if (currHPPos >= GameController.current.towerHitPoints.Length) { currHPPos = (GameController.current.towerHitPoints.Length - 1); }
				healthBar.gameObject.SetActive(true); 
				health.SetCounter(0);
				healthBar.sprite = GameController.current.towerHitPoints[currHPPos];
				lastHealthPos = currHPPos;
			}
			else { lastHealthPos = currHPPos; }
		}
	}
	
	private void ClearActiveImages() {
		for (int i=0; i<activeImages.Length; i++) {
			if (activeImages[i] != null) { activeImages[i].SetActive(false); }
		}
	}

	//health percentage, yes
    private void DisplayDamageIndicator(float pct) {

        // Expects damageIndicators sorted by ascending percentage and pct as the fraction lost:
        // with 0.25, 0.5, 0.75 and pct 0.5 it paints the first two and returns at 0.75. If every
        // indicator qualifies, the loop ends and the last one is painted again.
        for (int i = 0; i < damageIndicators.Length; i++) {
			if (damageIndicators[i].percentage <= pct) { damageIndicators[i].PaintDamage(); }
			else if (damageIndicators[i].percentage > pct) { return; }
        }
		damageIndicators[damageIndicators.Length - 1].PaintDamage();
    }

	private void Dead() {
		// isDead keeps repeated lethal hits and heal ticks from reporting death to the master more
		// than once.
		if (isDead) { return; }
		if (activeImages.Length != 0) { ClearActiveImages(); }
		if (deathAnim != null) { deathAnim.SetBool("isDying", true); }
		// Passes false, which BossMaster stores in alive for this part index.
		bossmaster.SetElementStatus(false, bossPartNum);
		isDead = true;
		if (childSprite != null) {
			childSprite.GetComponent<SpriteRenderer>().color = Color.black;
		}
	}
	
	
	
	
	//BONUS STUFFS
    //============================================
	
	private void InitializeBullets() {
		// Start calls this; InfectUnit, CheckBulletExpiration and Attack all read these objects.
		conditionList = new List<BulletBonus>();
        totalBonus = new BulletBonus();
        totalBonus.name = "TOTAL";
        totalBonus.targetType = 0;
        totalBonus.bnsArmor = 0;
        bulletCounter = new BulletCounter();
        bulletCounter.boonCounter = 0;
        bulletCounter.baneCounter = 0;
	}
	
	public void InfectSlow() {
		Debug.Log("TEST SLOW");
	}
	
	
	public void InfectUnit(BulletBonus bul, bool show ) {
		
		if (invincible) { return; }
		
		int oldBaneCounter = bulletCounter.baneCounter;
        int oldBoonCounter = bulletCounter.boonCounter;

        // Works on a new BulletBonus filled by Clone from bul, so timeStart and list membership
        // are set on this instance rather than on bul.
        BulletBonus bil = new BulletBonus();
        bil.Clone(bul);

		// Counted for every hit that passes the invincibility check, pure damage bullets included;
		// CheckBulletExpiration later recounts from conditionList.
		CountBaneBoon(bil.isBoon, 1);

        // Damage above 99999 is a reaper effect. With reaperDamageMod of 1 or more it kills
        // outright. Otherwise it deals that fraction of current hp as exact type 3 damage: 4000 hp
        // at 0.25 takes 1000 before armor.
        if (bil.damage > 99999 && reaperDamageMod >= 1.0f) { //reaper siphon only, rest of them are bad enough to die full
            AudioDirector.current.PlaySound(bil.hitSound);
            if (bil.soldierEffect) { Instantiate(bil.soldierEffect, transform.position + Vector3.back, Quaternion.identity); }
            else { statusFXManager.AddEffect(bil.fxNum); }
            hp = 0;
            Dead();
        }
        else if (bil.damage > 99999) { //reaper wraith
            AudioDirector.current.PlaySound(bil.hitSound);
            Damage((int)(hp * reaperDamageMod), 0, bil.hitSound, 3);
        } 
		//damage happens within this function for EnemyElements
		else if (bil.damage > 0) {		
            AudioDirector.current.PlaySound(bil.hitSound);
            Damage(bil.damage, totalBonus.bnsCrit, bil.hitSound, 1);
        }
		//bonus goes only to towers
		else {
            // Bonus bullets have no effect on a dead part.
            if (hp <= 0.0f) { return; }
			CheckForBonuses(bil, 1); //old function, but needed to be *1
			// Only over-time bonuses are stored, and CheckBulletExpiration reverses them with mod
			// -1 after duration seconds; instant ones stay in totalBonus.
			if (bil.overTime) {
				bil.timeStart = Time.time;
				conditionList.Add(bil);
				
				if (bil.damage < 1) {
					if (bil.isBoon) { AudioDirector.current.PlaySound(enchantSound[0]); }
					else { AudioDirector.current.PlaySound(enchantSound[1]); }
				}
			}
            // Nullify 1 strips everything. Nullify 2 strips the effects hostile to the part when
            // the bullet's faction matches its tag, and the favorable ones otherwise. If nothing
            // was stripped, it grants a speed buff or debuff instead through a further InfectUnit
            // call.
            if (bil.isNullify != 0) {
                if (bil.isNullify == 1) { RemoveBuffs(true, true); } //both
                else if (bil.isNullify == 2) {
                    //remove opposing to faction
                    if (bil.faction == gameObject.tag) { if (RemoveBuffs(false, true) == 0) { MakeFastBuff(); } }
                    //remove favorable for faction
                    else { if (RemoveBuffs(true, false) == 0) { MakeSlowDebuff(); } }
                }
            }
            // Compares against the counters from before this call, so the bane and boon visuals
            // toggle only when a count moves between zero and non-zero.
            SendFX(oldBaneCounter, oldBoonCounter);
		}

		if (show) {
            if ((bil.soldierEffect != null || bil.fxNum > -1) && bil.dieOnImpact) {
                if (bil.soldierEffect) { Instantiate(bil.soldierEffect, statusFXManager.transform.position + Vector3.back, Quaternion.identity); }
                else { statusFXManager.AddEffect(bil.fxNum); }
            }
            else if ((bil.soldierEffect != null || bil.fxNum > -1) && bil.isNullify != 2) {
                if (bil.soldierEffect) { GameObject temp = Instantiate(bil.soldierEffect, transform.position + Vector3.back, Quaternion.identity) as GameObject; temp.transform.parent = gameObject.transform;}
                else { statusFXManager.AddEffect(bil.fxNum); }
            }
		}
	}

    private void MakeSlowDebuff() {
        BulletBonus buff = new BulletBonus { name = "dice-speedDOWN", isBoon = false, lifetime = 3.0f, dieOnImpact = false, targetType = 0, bnsSpeed = -0.5f, duration = 10.0f, overTime = true, fxNum = 8, colorGroup = "orange" };
        InfectUnit(buff, true);
    }

    private void MakeFastBuff() {
        BulletBonus buff = new BulletBonus { name = "dice-SPEEDup", isBoon = true, lifetime = 3.0f, dieOnImpact = false, targetType = 0, bnsSpeed = 0.1f, duration = 10.0f, overTime = true, fxNum = 9, colorGroup = "green" };
        InfectUnit(buff, true);
    }
	
	//==================================================================
	
	private void CountBaneBoon(bool isBoon, int mod) {
		if (isBoon) { bulletCounter.boonCounter += (1 * mod); }
		if (!isBoon) { bulletCounter.baneCounter += (1 * mod); }
	}
	
	//boss bulletbonus modifiers exist here
	private void CheckForBonuses(BulletBonus bil, int mod) {
        // mod is 1 to apply and -1 to revert. Weapon, armor and crit are truncated to int
        // symmetrically: bnsArmor 3 with armorBonusMod 0.5 adds (int)1.5 = 1 and later removes
        // (int)-1.5 = -1.
        if (bil.bnsWeapon != 0) { totalBonus.bnsWeapon += (int)(bil.bnsWeapon * mod * weaponBonusMod); }
        if (bil.bnsArmor != 0) { totalBonus.bnsArmor += (int)(bil.bnsArmor * mod * armorBonusMod); }
        if (bil.bnsCrit != 0) { totalBonus.bnsCrit += (int)(bil.bnsCrit * mod * critBonusMod); }
        if (bil.bnsSpeed != 0.0f) { totalBonus.bnsSpeed += (bil.bnsSpeed * mod * speedBonusMod); }
		if (bil.bnsHeal != 0.0f) { totalBonus.bnsHeal += (bil.bnsHeal * mod); }
	}
	
	private int RemoveBuffs(bool boon, bool bane) {
        int returnSum = 0;
        // Entries are not removed here. Setting timeStart to 0 makes them count as expired once
        // Time.time exceeds their duration, so the next CheckBulletExpiration reverses their
        // stats. Entries with isNullify set are left alone, and an empty list instead clears
        // totalBonus outright.
        if (conditionList.Count > 0) {
		    foreach (BulletBonus bil in conditionList) { 
                if ((bil.isBoon == true && boon == true) || (bil.isBoon == false && bane == true)) {
                    if (bil.isNullify == 0) {//so we don't overwrite as the mechanism sets retarting the duration for other effects of the same category
                        returnSum += 1;
                        bil.timeStart = 0.0f;
                    }
                }
            }
        }
        else { totalBonus.ClearStats(); }
        return returnSum;
	}
	
	private void SendFX(int oldbane, int oldboon) {
		if (childSprite == null) { return; }
		if (bulletCounter.baneCounter > 0 && oldbane == 0) { childSprite.GetComponent<SolderFX>().SetBane(true); }
		else if (oldbane > 0 && bulletCounter.baneCounter == 0) { childSprite.GetComponent<SolderFX>().SetBane(false); }
		
		if (bulletCounter.boonCounter > 0 && oldboon == 0) { childSprite.GetComponent<SolderFX>().SetBoon(true); }
		else if (oldboon > 0 && bulletCounter.boonCounter == 0) { childSprite.GetComponent<SolderFX>().SetBoon(false); }
	}
	
	private void CheckBulletExpiration() {
		if (conditionList.Count > 0) {
            int oldBaneCounter = bulletCounter.baneCounter;
            int oldBoonCounter = bulletCounter.boonCounter;
            // Counters are rebuilt from the stored entries on each pass.
            bulletCounter.baneCounter = bulletCounter.boonCounter = 0;
			foreach (BulletBonus bil in conditionList) { 
				// At most one expired entry is handled per call. The return is needed because
				// removing from a List inside its foreach would throw on the next iteration.
				if ((Time.time - bil.timeStart) > bil.duration) { 
					CheckForBonuses(bil, -1); 
					conditionList.Remove(bil); 
                    SendFX(oldBaneCounter, oldBoonCounter);
					return; // so that it gets out of the foreach
				}
				else { CountBaneBoon(bil.isBoon, 1); }
			}
            SendFX(oldBaneCounter, oldBoonCounter);
		}
	}
	
	private void CheckForHealthChange() {
		// Heal and poison share bnsHeal: a positive sum heals and a negative one damages, scaled
		// by healPoisonTaken and truncated, at most once every healthDelay seconds.
		if (totalBonus.bnsHeal != 0.0f) {
			if ((Time.time - lastHealth) > healthDelay) {
				hp += (int)(totalBonus.bnsHeal * healPoisonTaken);
				lastHealth = Time.time;
			}
			if (hp > maxHP) { hp = maxHP; }
			if (hp < 1) { Dead(); }
			SetHealthBar((float)hp / (float)maxHP);
		}
	}

    //UTILITIES
    //=========================================================
	public void SetInvincible(bool var) {
		invincible = var;
		// Element 0 of preInvincible and postInvincible is the collider center and element 1 its
		// size. The tag Miss is set while invincible, and the tag saved in Start is restored
		// after.
		if (preInvincible.Length > 0) {
			if (var == false) { 
				collide.center = preInvincible[0]; 
				collide.size = preInvincible[1]; 
				gameObject.tag = originalTag;
			}
			else if (var == true) { 
				collide.center = postInvincible[0]; 
				collide.size = postInvincible[1]; 
				gameObject.tag = "Miss";
			}
		}
	}
	
	public void SetArmor(int val) {
		armor = val;
	}
}
