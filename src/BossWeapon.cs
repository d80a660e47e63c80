/*
 * Carries out one boss attack in two steps. StartAttack begins it by turning on invincibility and
 * then either placing a pooled bullet or spawning a unit; Attack finishes it by running the first
 * matching mode among bullet, hit everything, hit everything with towers last, heal allies, doom,
 * multiple targets and single target. Bullet attacks need StartAttack first, because SetupBullet
 * stores the bullet that ShootBullet later fires. Melee damage is damage plus the parent's weapon
 * bonus, and crit is critical plus its crit bonus; when no unit is struck, HurtTower may hit the
 * lane's tower.
 */
using UnityEngine;

public class BossWeapon : MonoBehaviour
{
    public bool isBullet;
    public bool isSpawner;
    public bool isReaper;
    public bool hurtEverything;
    public bool hurtEverythingTowerLast;
    public bool healAllies;
    public bool isDoom;
    public bool hasShake;
    public bool multipleTargets;
    public bool towerCheck;
    public int damage = 100;
    public float bulletDamage = 1;
    public int critical = 10000;
    public Vector3 offset;
    /// <summary>
    /// Ray reach for the single-target hit and the debug arrow; AttackMultiple overwrites it with
    /// 3, and that value then also applies to later AttackSingle calls.
    /// </summary>
    public float rayLength = 0.505f;
    public Vector3 chargeDirection = Vector3.down;
    public AudioClip[] hitSounds;
    public AudioClip smashSound;
    public Animator anim;
    public BossElement parentStats;

    public ParticleSystem hitfx;

    public bool invincibleWhileAttacking = false;
    
    private GameObject launchedBullet;
    public BulletBonus bc;
    public ObjectPooler commandBullet;
    public int[] bulletTypes;
    public int bulletDmgForEmptyTower;
    public BossSpawner bossSpawner;
    public AudioClip weaponActionSound;
    public float animLength = 1f;
    public GameObject healingFX;
    /// <summary>
    /// Lane number from 1 to 3: it picks tower 1, 2 or 3 and indexes GodController.friendCol at
    /// towerRow-1, so values below 1 index outside that array.
    /// </summary>
    public int towerRow = 1;

    public void Start()
    {
    }

    void Update()
    {
        DrawArrow.ForDebug(transform.position + offset, chargeDirection * rayLength, Color.cyan, 0.25f, 20f);
    }

    public void StartAnim()
    {
        if (anim != null)
        {
            PlayActiveSound();
            anim.SetInteger("animState", 1);
            // StopAnim sets animState back to 0 after animLength seconds, so each call plays the
            // attack animation once.
            Invoke("StopAnim", animLength);
        }
    }

    public void SetPhase(int pha)
    {
        anim.SetInteger("phase", pha);
        // Setting hurtEverything here changes Attack's choice for all later attacks, and this
        // class never sets it back when the phase changes again.
        if ((GodController.bossName == "PortalBot") && (pha == 2))
        {
            hurtEverything = true;
        }
    }

    public void StartAttack()
    {
        // Invincibility lasts from here until Attack turns it off, so StartAttack and Attack must
        // come in pairs.
        if(invincibleWhileAttacking)
        {
            parentStats.SetInvincible(true);
        }
        if (isBullet)
        {
            SetupBullet();
        }
        else if(bossSpawner != null)
        {
            bossSpawner.SpawnUnit(0, towerRow);
        }
    }

    void StopAnim()
    {
        anim.SetInteger("animState", 0);
    }

    public void Attack()
    {
        if (invincibleWhileAttacking)
        {
            parentStats.SetInvincible(false);
        }
        if (hitfx != null)
        {
            hitfx.Play();
        }
        // Only the first true flag in this chain runs, so a weapon with several flags set behaves
        // as the earliest one; with none set it hits a single target.
        if (isBullet)
        {
            ShootBullet();
        }
        else if (hurtEverything)
        {
            AttackEverything(false);
        }
        else if (hurtEverythingTowerLast)
        {
            AttackEverything(true);
        }
        else if (healAllies)
        {
            HealAllies();
        }
        else if (isDoom)
        {
            DeployDoom();
        }
        else if (multipleTargets)
        {
            AttackMultiple();
        }
        else
        {
            AttackSingle();
        }
    }

    public void PlayActiveSound()
    {
        if (weaponActionSound != null)
        {
            AudioDirector.current.PlaySoundUnlimited(weaponActionSound);
        }
    }

    public void DeployDoom()
    {
        GameObject[] friends = GameObject.FindGameObjectsWithTag("Friendly");
        GameController.current.pudm.AddEffect(13);
        BulletBonus dice = new BulletBonus
        {
            name = "dice-doom",
            isBoon = false,
            lifetime = 10f,
            dieOnImpact = false,
            targetType = 0,
            bnsHeal = -1f,
            duration = 10f,
            overTime = true,
            fxNum = 10,
            colorGroup = "orange",
            isDoom = true

        };

        // Each Friendly-tagged object must carry a PlayerAI, or GetComponent returns null and the
        // call throws.
        foreach (GameObject la in friends)
        {
            la.GetComponent<PlayerAI>().InfectUnit(dice, false);
        }

        if (healingFX)
        {
            healingFX.SetActive(true);
        }
        ShakeCam();
    }

    public void HealAllies()
    {
        Debug.Log("HEALING ALLIES");
        if (GodController.bossName == "ElderSlime")
        {
            BossMaster bm = FindObjectOfType<BossMaster>();

            // Only the ElderSlime boss heals, and for any other boss this method only logs. The
            // loop stops at Length - 1, so the last entry of bm.elements gets no infection.
            for (int i = 0; i < bm.elements.Length - 1; i++)
            {
                bm.elements[i].InfectUnit(GodController.EnemyBulletStats[11], true);
            }
           
        }
    }

    public void AttackEverything(bool towerslast)
    {
        int dmgToDo = damage + parentStats.totalBonus.bnsWeapon;
        int critToDo = critical + parentStats.totalBonus.bnsCrit;

        GameObject[] friends = GameObject.FindGameObjectsWithTag("Friendly");
        int count = 0;
        foreach(GameObject la in friends)
        {
            count++;
            // A hit sound is drawn at random for each target, so hitSounds needs at least one
            // clip.
            la.GetComponent<PlayerAI>().Damage(dmgToDo, critToDo, hitSounds[Random.Range(0, hitSounds.Length)], 0);
        }
        // With towerslast, towers are hit only when the search found no friendly units: with 3
        // units only those 3 take damage, and with 0 units every standing tower does. Without it,
        // units and towers are all hit.
        if(!towerslast || (towerslast && count==0))
        {
            if (GameController.current.friendTower1 != null)
            {
                GameController.current.friendTower1.GetComponent<TowerAI>().Damage(dmgToDo, critToDo, TowerAI.CRITEFFECT.NONE, hitSounds[Random.Range(0, hitSounds.Length)]);
            }
            if (GameController.current.friendTower2 != null)
            {
                GameController.current.friendTower2.GetComponent<TowerAI>().Damage(dmgToDo, critToDo, TowerAI.CRITEFFECT.NONE, hitSounds[Random.Range(0, hitSounds.Length)]);
            }
            if (GameController.current.friendTower3 != null)
            {
                GameController.current.friendTower3.GetComponent<TowerAI>().Damage(dmgToDo, critToDo, TowerAI.CRITEFFECT.NONE, hitSounds[Random.Range(0, hitSounds.Length)]);
            }
        }

        ShakeCam();
    }

    public void AttackSingle()
    {
        int dmgToDo = damage + parentStats.totalBonus.bnsWeapon;
        int critToDo = critical + parentStats.totalBonus.bnsCrit;
        DrawArrow.ForDebug(transform.position + offset, chargeDirection * rayLength, Color.cyan, 0.25f, 20f);
        RaycastHit hit;
        // The ray starts at position plus offset and runs along chargeDirection for rayLength. A
        // hit on anything not tagged Friendly does nothing; only a miss goes on to HurtTower.
        bool didHit = Physics.Raycast(transform.position + offset, chargeDirection, out hit, rayLength);
        if (didHit)
        {
            if (hit.collider.tag == "Friendly")
            {
                if (isReaper)
                {
                    // Reapers apply BulletStats[7] as an infection instead of direct damage.
                    hit.collider.gameObject.GetComponent<PlayerAI>().InfectUnit(GodController.BulletStats[7], true);
                }
                else
                {
                    hit.collider.gameObject.GetComponent<PlayerAI>().Damage(dmgToDo, critToDo, hitSounds[Random.Range(0, hitSounds.Length)], 0);
                }
                AudioDirector.current.PlaySoundUnlimited(hitSounds[0]);
            }
        }
        else
        {
            HurtTower(dmgToDo, critToDo);
        }
        ShakeCam();
    }

    void HurtTower(int dmgToDo, int critToDo)
    {
        if(!towerCheck)
        {
            return;
        }
        // The tower is struck only when friendCol for this lane is 0; if the lane's tower
        // reference is null, smashSound plays instead, when one is set.
        if (GodController.friendCol[towerRow-1] == 0)
        {
            if (towerRow == 1 && GameController.current.friendTower1 != null)
            {
                GameController.current.friendTower1.GetComponent<TowerAI>().Damage(dmgToDo, critToDo, TowerAI.CRITEFFECT.NONE, hitSounds[Random.Range(0, hitSounds.Length)]);
            }
            else if (towerRow == 2 && GameController.current.friendTower2 != null)
            {
                GameController.current.friendTower2.GetComponent<TowerAI>().Damage(dmgToDo, critToDo, TowerAI.CRITEFFECT.NONE, hitSounds[Random.Range(0, hitSounds.Length)]);
            }
            else if (towerRow == 3 && GameController.current.friendTower3 != null)
            {
                GameController.current.friendTower3.GetComponent<TowerAI>().Damage(dmgToDo, critToDo, TowerAI.CRITEFFECT.NONE, hitSounds[Random.Range(0, hitSounds.Length)]);
            }
            else if (smashSound != null)
            {
                AudioDirector.current.PlaySoundUnlimited(smashSound);
            }
        }
    }

    public void AttackMultiple()
    {
        int dmgToDo = damage + parentStats.totalBonus.bnsWeapon;
        int critToDo = critical + parentStats.totalBonus.bnsCrit;

        // This assignment stays on the field, so after one multi-target attack the single-target
        // ray and the debug arrow in Update also reach 3.
        rayLength = 3f;

        DrawArrow.ForDebug(transform.position + offset, chargeDirection * rayLength, Color.cyan, 0.25f, 20f);
        // RaycastAll returns every collider along the ray, in no guaranteed order, so each
        // friendly unit in the line is hit.
        RaycastHit[] ray = Physics.RaycastAll(transform.position + offset, chargeDirection, rayLength);
        
        bool didHit = false;
        for(int i = 0; i < ray.Length; i++)
        {
            if(ray[i].collider.tag == "Friendly")
            {
                didHit = true;
                if(isReaper)
                {
                    ray[i].collider.gameObject.GetComponent<PlayerAI>().InfectUnit(GodController.BulletStats[7], true);
                }
                else if(i<ray.Length && ray[i].collider != null)
                {
                    ray[i].collider.gameObject.GetComponent<PlayerAI>().Damage(dmgToDo, critToDo, hitSounds[Random.Range(0, hitSounds.Length)], 0);
                }
            }
        }
        // As in AttackSingle, the tower is tried only when no friendly unit was in the line.
        if(!didHit)
        {
            HurtTower(dmgToDo, critToDo);
        }
        ShakeCam();
    }

    public void SetupBullet()
    {

        launchedBullet = commandBullet.GetPooledObject();
        // The bullet starts 1.5 units along Vector3.back from the boss with zero velocity. It is
        // owned by this object and the Enemy faction, and is then activated.
        launchedBullet.transform.position = transform.position + (Vector3.back * 1.5f);
        launchedBullet.transform.rotation = Quaternion.identity;
        launchedBullet.GetComponent<Rigidbody>().velocity = Vector3.zero;
        launchedBullet.GetComponent<BulletCommand>().creator = this.gameObject;
        launchedBullet.GetComponent<BulletCommand>().faction = "Enemy";
        launchedBullet.SetActive(true);
    }

    void ShootBullet()
    {
        // The aim point is one unit below the bullet, so the force applied below points straight
        // down with a size equal to GetSpeed, since the offset has length 1.
        Vector3 target = launchedBullet.transform.position + (Vector3.down * 1);

        // Here friendCol is indexed by towerRow-1, as in HurtTower;
        // an empty lane gets bullet type 4 with bulletDmgForEmptyTower.
        if(GodController.friendCol[towerRow-1] < 1)
        {
            bc.Clone(GodController.EnemyBulletStats[4]);
            bc.damage = bulletDmgForEmptyTower;
        }
        else
        {
            // Occupied lanes get a random type from bulletTypes, whose entries index
            // EnemyBulletStats.
            bc.Clone(GodController.EnemyBulletStats[bulletTypes[Random.Range(0, bulletTypes.Length)]]);
        }

        // bulletDamage scales both damage and bnsHeal, and the int cast drops the fraction: with
        // bulletDamage 1.25, damage 30 becomes (int)37.5 = 37.
        if (bulletDamage != 1)
        {
            bc.damage = (int)(bc.damage * bulletDamage);
            bc.bnsHeal = bc.bnsHeal * bulletDamage;
        }
        int color = 2;
        
        launchedBullet.GetComponent<BulletCommand>().SetBonusColor(Color.white, color);
        launchedBullet.GetComponent<BulletCommand>().SendBulletStats(bc, "Enemy");
        launchedBullet.GetComponent<Rigidbody>().AddForce((target - launchedBullet.transform.position) * launchedBullet.GetComponent<BulletCommand>().GetSpeed());
        ShakeCam();
    }

    public void SetBulletDamage(float amt)
    {
        // This adds to the multiplier rather than setting it, so two calls of 0.25 move it from 1
        // to 1.5.
        bulletDamage += amt;
    }

    public void ShakeCam()
    {
        if (hasShake)
        {
            GameController.current.ShakeCamSmall();
        }
    }
}
