/*
 * Runs one row's tower: it spawns soldiers or champions, takes damage, shows its health and
 * destroys itself. Update spawns every speed seconds while the match is underway and the exit is
 * clear. garrisoned is set after each spawn, and GarrisonCheck clears it again once no soldier of
 * soldierType is inside the trigger. Damage rolls and scales each hit and reduces hp, then
 * refreshes the visuals. On a kill it notifies GameController and schedules LaunchDeathFX, which
 * scores, updates the campaign column counts and removes the tower. In Campaign, spawns draw on
 * GodController.friendCol or enemyCol at towerNumber - 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class TowerAI : MonoBehaviour
{
    public static class CRITEFFECT { public const int NONE = 0; }   // attacker 0: the boss-hit cap, as BossActivator passes
    /// <summary>
    /// 1-based row number. It indexes the column arrays at towerNumber - 1 and is copied to each
    /// spawned unit's rowRef.
    /// </summary>
    public int towerNumber;
    public GameObject spawnUnit;
    public GameObject championUnit;
    public GameObject towerTop;
    public ParticleSystem deathFX;
    /// <summary>
    /// Seconds between spawns. DecreaseSpeed adds to it, so larger values spawn more slowly.
    /// </summary>
    public float speed = 30f;
    float speedTime;
    public bool garrisoned;
    int nextNumber;
    Vector3 offset;
    /// <summary>
    /// Set true by OnTriggerStay and cleared each FixedUpdate, so it stays true only while a
    /// matching soldier remains in the trigger.
    /// </summary>
    public bool isColliding;
    public GameObject ballistaRef;
    public float hp = 100f;
    /// <summary>
    /// Baseline for the health ratio and for the first-hit ballista check.
    /// </summary>
    private float startingHP;
    public string soldierType = string.Empty;
    private float lastSpawnTime;
    private float checkTime = 2f;
    public Animator columns;
    /// <summary>
    /// Chance out of 100. Random.Range(0, 100) yields 0 to 99, so a rate of 2 gives a champion on
    /// rolls 0 and 1.
    /// </summary>
    public int championSpawnRate = 2;
    public GameObject catapultAmmo;
    public Vector3 bulletOffset;
    public AudioClip deathSound;
    public bool nextSpawnChampion;
    int bonusChampChance;
    public Sprite[] towerDamage;
    public bool championsOnly;
    public SpriteRenderer spriteRend;
    public GameObject towerHitFX;
    public TowerAnimControl tac;
    public SpriteRenderer healthBar;
    public GameObject towerEffect;
    public Animator towerEffectAnim;    
    public GameObject towerDeathNotifyer;
    /// <summary>
    /// No health index equals -99, so the first DisplayTowerHealth always assigns a sprite.
    /// </summary>
    int lastHealthPos = -99;
    public Vector3 towerEffectPos=Vector3.zero;
    // Use this for initialization
    void Start()
    {
        //Spawns in the Tower Effect.
        if (towerEffect != null)
        {
            GameObject tpos = Instantiate(towerEffect, Vector3.zero,Quaternion.identity) as GameObject;
            // Assigning transform.parent keeps the world rotation. The later localRotation reset
            // makes the effect take on the tower's own rotation instead.
            tpos.transform.parent = transform;            
            tpos.transform.localPosition = towerEffectPos;            
            towerEffectAnim = tpos.GetComponentInChildren<Animator>();
            if (gameObject.tag=="EnemyTower" && GodController.gameType==GodController.GameType.TwoPlayer)
            {
                tpos.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
        }

        tac = towerTop.GetComponent<TowerAnimControl>();

        // Takes whatever hp holds when Start runs, which makes this the 100% point for the health
        // display.
        startingHP = hp;
        // Enemy towers spawn 1 unit above themselves and home towers 1 unit below. The z values
        // set the draw depth.
        if (gameObject.tag == "EnemyTower")        
            offset = new Vector3(0, 1f, -.1f);        
        else        
            offset = new Vector3(0, -1f, -.29f);

        // Starts a loop that re-invokes itself every checkTime seconds.
        Invoke("GarrisonCheck", checkTime);
    }

    void GarrisonCheck()
    {
        // Releases the garrison only when no matching soldier is in the trigger, so a blocked exit
        // delays the next spawn.
        if (!isColliding && garrisoned)        
            garrisoned = false;

        Invoke("GarrisonCheck", checkTime);
    }

    // Update is called once per frame
    void Update()
    {
        // Spawning needs the match underway, no garrison and no soldier at the exit.
        if (GodController.UNDERWAY && !garrisoned && !isColliding)
        {
            //Spawns in unit. Testing Speedup
            if (Time.time - lastSpawnTime > speed)
            {
                lastSpawnTime = Time.time;
                RezUnit();
                // Spawning blocks further spawns until GarrisonCheck or LeaveHome clears
                // garrisoned.
                garrisoned = true;
            }

            speedTime += 1f;
        }
    }

    /// <summary>
    /// Giveth health.
    /// </summary>
    public void RepairTower()
    {
        // Raises the maximum by 10% and fully heals. For example, startingHP 100 and hp 40 both
        // become 110.
        startingHP = hp = startingHP * 1.1f;
        DisplayTowerHealth();
    }

    void FixedUpdate()
    {
        if (isColliding)
        {            
            // OnTriggerStay runs after the physics step that follows FixedUpdate, so it sets the
            // flag again while a soldier stays inside.
            isColliding = false;
        }
    }

    void OnTriggerStay(Collider target)
    {
        if (target.tag == soldierType)
        {
            isColliding = true;
        }
    }

    void OnTriggerExit(Collider target)
    {
        if (target.tag == soldierType)
        {
            isColliding = false;
        }
    }

    public void SetNextSpawnChampion(bool which)
    {
        nextSpawnChampion = which;
        if (which)
            ShowChampReadyEffect();
    }

    void ShowChampEffect()
    {
        if (towerEffectAnim)
        {
            towerEffectAnim.SetInteger("towereffect", 1);
            // The champion effect returns to state 0 after one second.
            Invoke("KillTowerEffect", 1f);
        }
    }

    void ShowTowerAttackEffect()
    {
        if (towerEffectAnim)
        {
            towerEffectAnim.SetBool("isAttacked", true);
            Invoke("KillTowerAttackEffect", 1f);
        }
    }

    void KillTowerAttackEffect()
    {
        if (towerEffectAnim)
        {
            towerEffectAnim.SetBool("isAttacked", false);
        }
    }

    //Displays the shining effect for champion unit spawn.
    void ShowChampReadyEffect()
    {
        if (towerEffectAnim)
        {
            towerEffectAnim.SetInteger("towereffect", 2);
        }
    }

    void ShowHealEffect()
    {

    }

    void KillTowerEffect()
    {
        if (towerEffectAnim)
        {
            towerEffectAnim.SetInteger("towereffect", 0);
        }
    }

    /// <summary>
    /// Negative values lower the bonus, which is clamped at 0.
    /// </summary>
    public void IncreaseChampChance(int val)
    {
        bonusChampChance += val;
        if (bonusChampChance < 0)
            bonusChampChance = 0;
    }

    /// <summary>
    /// Instantiates next Unit for spawning.
    /// </summary>
    void RezUnit()
    {
        GameObject spawn;
        int champChance = Random.Range(0, 100);
        // A forced champion consumes the flag but leaves bonusChampChance untouched.
        if (nextSpawnChampion)
        {
            spawn = championUnit;
            nextSpawnChampion = false;
            ShowChampEffect();
        }
        else if (championsOnly || champChance<championSpawnRate +bonusChampChance)
        {
            // For example, with a rate of 2 and a bonus of 5, rolls 0 to 6 give a champion and the
            // bonus resets to 0.
            bonusChampChance = 0;
           spawn = championUnit;
            ShowChampEffect();
        }
        else
        {
            spawn = spawnUnit;
        }
        if (gameObject.tag == "EnemyTower")
        {
            if (GodController.gameType == GodController.GameType.Campaign)
            {
                // Each campaign spawn uses one reserved unit. With none left the tower stops
                // spawning, and garrisoned is still set in Update.
                if (GodController.enemyCol[towerNumber - 1] >= 1)//We've got more units to speed
                {
                    GodController.enemyCol[towerNumber - 1]--;
                }
                else
                { //End Spawners
                    return;
                }
            }
            // Enemy units are rotated 180 degrees so they face down the row.
            GameObject oob = Instantiate(spawn, transform.position + offset, Quaternion.Euler(0, 0, 180f)) as GameObject;
            oob.GetComponent<PlayerAI>().rowRef = towerNumber;
            // Each spawn shifts the z offset slightly, so successive units sit at distinct depths.
            offset.z += .00001f;
        }
        else
        {
            if (GodController.gameType == GodController.GameType.Campaign)
            {
                if (GodController.friendCol[towerNumber - 1] >= 1)//We've got more units to speed
                {
                    GodController.friendCol[towerNumber - 1]--;
                    // Casualty feedback appears once fewer than 10 reserve units remain in the
                    // row.
                    if (GodController.friendCol[towerNumber - 1] <  10)                    
                        GameController.current.ShowCasualty(towerNumber);                    
                }
                else
                { //End Spawners
                    return;
                }
            }
            GameObject oob = Instantiate(spawn, transform.position + offset, Quaternion.identity) as GameObject;
            oob.GetComponent<PlayerAI>().rowRef = towerNumber;
            nextNumber++;
            offset.z -= .00001f;
        }
    }

    /// <summary>
    /// Forces this tower to interact only with champions.
    /// </summary>
    /// <param name="var"></param>
    public void SetChampionsOnly(bool var)
    {
        championsOnly = var;
    }

    public void LeaveHome()
    {
        garrisoned = false;
    }

    public void Damage(int dmg, int crit, int attacker, AudioClip sound)
    {
        // Passes a minimum damage of 1 to the main overload.
        Damage(dmg, crit, attacker, sound, 1);
    }
    /// <summary>
    /// Deal game business to towers. Each tower receives damage and management here. 
    /// </summary>
    /// <param name="dmg"></param>
    /// <param name="crit"></param>
    /// <param name="attacker"></param>
    /// <param name="sound"></param>
    public void Damage(int dmg, int crit, int attacker, AudioClip sound, int mindmg)
    {
        if (GodController.DOCILE)        
            return;
        

        // The integer Random.Range excludes its maximum. For example, with dmg 40, crit 1 and
        // mindmg 1, the roll is 1 to 39, and only 39 meets 40 - 1, doubling to 78.
        int actDam = UnityEngine.Random.Range(mindmg, dmg);
        ShowTowerAttackEffect();
        if (actDam >= dmg - crit)        
            actDam *= 2;        

        // Attacker code 0 caps the hit at 100.
        if (attacker == 0)        
            actDam = Mathf.Clamp(actDam, 0, 100);        

        if (actDam > 2)        
            AudioDirector.current.PlaySound(sound);        

        // Codes 1 and 99 layer two extra unlimited plays of the hit sound.
        if (attacker == 1|| attacker ==99)
        {
            AudioDirector.current.PlaySoundUnlimited(sound);
            AudioDirector.current.PlaySoundUnlimited(sound);
        }
        // Triggers only while hp equals startingHP, so it fires on the first hit and again after
        // any RepairTower or SetStartingHP. The ballista stays up 5 seconds with damage 40 +
        // level.
        if (startingHP == hp)
        {
            //No ballista until sector 5 or beyond        
            if (GodController.level>5 || GodController.difficulty>0)
           RezBallisa(5f, 40+GodController.level, 1);
        }

        hp -= actDam;

        DisplayTowerDamage();
        DisplayTowerHealth();

        // The IsInvoking check keeps the death sequence from starting twice during the 0.5-second
        // wait before LaunchDeathFX.
        if (hp <= 0 && !IsInvoking("LaunchDeathFX"))
        {
            if (attacker==99)
            {
                MedalSystem.current.ProcessTowerFireball(true);
            }
            // The medal needs a timer object whose countdown reads 1 when an enemy tower falls.
            if (GameController.current.timer!=null && gameObject.tag=="EnemyTower" && GameController.current.timer.GetComponent<CountdownText>().countdown==1)
            {
                MedalSystem.current.ProcessTowerSecond(true);
            }


            // Tells GameController which row and soldier tag fell before the delayed effects and
            // removal.
            GameController.current.ExplodeTowers(towerNumber, soldierType);            
            tac.SetAnimation(2);
            columns.SetInteger("TowerHealth", 0);
            Invoke("LaunchDeathFX", .5f);
            AudioDirector.current.PlaySound(deathSound);
            AudioDirector.current.PlaySound(deathSound);
            AudioDirector.current.PlaySound(deathSound);
        }
    }

    private void DisplayTowerDamage()
    {
        if (towerHitFX)
        {
            if (gameObject.tag == "EnemyTower")
            {
                towerHitFX.SetActive(true);
            }
            else
            {
                towerHitFX.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Instantiates a mini-explosion for a nice effect.
    /// </summary>
    void LaunchDeathFX()
    {
        if (gameObject.tag == "EnemyTower")
        {
            Instantiate(deathFX, transform.position + offset, Quaternion.Euler(0, 0, 180f));
            if (GodController.gameType != GodController.GameType.TwoPlayer)
            {
                // The notifier is rotated 180 degrees only in TwoPlayer.
                Instantiate(towerDeathNotifyer, transform.position + offset, Quaternion.identity);
            }
            else
            {
                Instantiate(towerDeathNotifyer, transform.position + offset, Quaternion.Euler(0,0,180f));
            }
            // For example, level 3 on difficulty 1 adds 3 × 500 × 2 = 3000. The running tower
            // count is saved under a key per difficulty.
            GodController.arcScore += (GodController.level * 500 * (GodController.difficulty + 1));
            GodController.thisTowersDestroyed++;
            PlayerPrefs.SetInt("SAVEtowerskilled" + GodController.difficulty.ToString(), GodController.thisTowersDestroyed);
            
        }
        else
        {
            Instantiate(deathFX, transform.position + offset, Quaternion.identity);
            Instantiate(towerDeathNotifyer, transform.position + offset, Quaternion.identity);            
        }

        //Reset Columns and Spawners in Campaign
        if (GodController.gameType == GodController.GameType.Campaign)
        {
            // Enemy towers report towerNumber + 3 to ShowCasualty, and home towers report
            // towerNumber. A home tower with 5 or fewer reserve units has its count zeroed.
            if (gameObject.tag=="EnemyTower" && GodController.enemyCol[this.towerNumber-1]>5) //We destroyed a tower in our sector
            {
                GameController.current.ShowCasualty((this.towerNumber) + 3);
            }
            else if (gameObject.tag == "EnemyTower" && GodController.enemyCol[this.towerNumber - 1] <= 5) //We destroyed a tower, but they have more units. No collapse.
            {
                GameController.current.ShowCasualty((this.towerNumber) + 3);
            }
            else if ((gameObject.tag == "HomeTower" && GodController.friendCol[this.towerNumber - 1] > 5)) //They destroyed a tower with units still inside
            {
                GameController.current.ShowCasualty(this.towerNumber);
            }
            else if ((gameObject.tag == "HomeTower" && GodController.friendCol[this.towerNumber - 1] <= 5)) //They destroyed a tower, and its empty. Collapses.
            {
                GodController.friendCol[this.towerNumber - 1] = 0;
                GameController.current.ShowCasualty(this.towerNumber);
            }
        }

        if (GodController.gameType == GodController.GameType.Campaign)
            GameController.current.GameCheck();


        GameController.current.ShakeCam();
        // Removes the linked ballista together with the tower. OnDestroy then updates the
        // TwoPlayer tower counts.
        Destroy(ballistaRef);
        Destroy(gameObject);
    }

    /// <summary>
    /// Instantiates a new Ballista with new stats.
    /// </summary>
    public void RezBallisa(float lifetime, int dmg, int crit)
    {        
        // Requires ballistaRef to hold a BallistaAI.
        ballistaRef.GetComponent<BallistaAI>().ActivateBallista(true, lifetime, dmg, crit);
    }

    /// <summary>
    /// Returns a Ballista to its sunkeness.
    /// </summary>
    public void KillBallista()
    {
        // Lowers the ballista with zero lifetime and crit.
        ballistaRef.GetComponent<BallistaAI>().ActivateBallista(false, 0, 20, 0);
    }

    public void SetChampSpawnRate(int rate)
    {
        championSpawnRate = rate;
    }

    public void SetStartingHP(float HP)
    {
        startingHP = hp = HP;
        DisplayTowerHealth();
    }

    public void MultiplyStartingHP(float mult)
    {
        // Scales the current hp, not the old maximum. For example, a damaged tower at 50
        // multiplied by 2 has hp and startingHP set to 100.
        Debug.Log("OLD HP: " + hp);
        startingHP = hp = hp * mult;
        Debug.Log("NEW HP: " + hp);
        DisplayTowerHealth();
    }

    public void SetSpeed(float num)
    {
        speed = num;
    }

    public void DecreaseSpeed(float num)
    {
        speed += num;
    }

    /// <summary>
    /// Composite way of swapping out spritesheets depending on rate of health. Primitive, but effective,
    /// since we don't have really nice tower hit effects.
    /// </summary>
    public void DisplayTowerHealth()
    {
        // The ratio picks a column sprite state of 3, 2 or 1 and a tenth-step bar index. For
        // example, 55 of 100 gives state 2 and index 5. Full health reads towerHitPoints[10], and
        // hp at or below 0 reads index 0.
        float num = hp / startingHP;
        if (num > .67f)
        {
            columns.SetInteger("TowerHealth", 3);
        }
        else if (num > .34f)
        {
            columns.SetInteger("TowerHealth", 2);
        }
        else
        {
            columns.SetInteger("TowerHealth", 1);
        }
        int towerHealthPos = 0;
        if (num > 0)
        {
            towerHealthPos = (int)(num * 10f);
        }
        // The bar sprite is reassigned only when the tenth-step index changes.
        if (towerHealthPos != lastHealthPos)
        {
            healthBar.sprite = GameController.current.towerHitPoints[towerHealthPos];
            lastHealthPos = towerHealthPos;
        }
    }

    public void FireCatapult(int bulletDamage, int bulletCrit, int mindmg)
    {
        GameObject oob;
        if (gameObject.tag == "EnemyTower")
        {
            Vector3 thisRot = new Vector3(0, 0, 180f);
            oob = Instantiate(catapultAmmo, transform.position + bulletOffset, Quaternion.Euler(thisRot)) as GameObject;
            oob.GetComponent<BallistaBullet>().SetWeaponStats(bulletDamage, bulletCrit, mindmg);
            // The position terms cancel, leaving a force of 400 along the y axis: downward for
            // enemy towers and upward for home towers.
            oob.GetComponent<Rigidbody>().AddForce((oob.transform.position + Vector3.up * -40 - oob.transform.position) * 10f);
        }
        else
        {
            oob = Instantiate(catapultAmmo, transform.position + bulletOffset, Quaternion.identity) as GameObject;
            oob.GetComponent<BallistaBullet>().SetWeaponStats(bulletDamage, bulletCrit, mindmg);
            oob.GetComponent<Rigidbody>().AddForce((oob.transform.position + Vector3.up * 40 - oob.transform.position) * 10f);
        }
    }

    public void SetStats(float thp, int spawnRate, float tspeed)
    {
        // Resets hp and maximum together, so the health ratio starts again at 1.
        hp = startingHP = thp;
        championSpawnRate = spawnRate;
        speed = tspeed;
    }

    void OnDestroy()
    {

        // Tower counts change only in TwoPlayer while the match is underway.
        if (GodController.gameType==GodController.GameType.TwoPlayer && GodController.UNDERWAY)
        {
            if (gameObject.tag == "EnemyTower")            
                GodController.enemyTowers--;            
            else            
                GodController.friendlyTowers--;            
        }
    }

    public void LoadUnits(string soldier, string champ)
    {
        // Prefabs load by name from Resources under soldiers/2Player. A name that is not found
        // leaves the field null.
        championUnit = Resources.Load("soldiers/2Player/" + champ) as GameObject;
        spawnUnit = Resources.Load("soldiers/2Player/" + soldier) as GameObject;
    }

    public void SetChamp(string nom)
    {
        championUnit = Resources.Load("soldiers/2Player/" + nom) as GameObject;
    }

    public void SetSoldier(string nom)
    {
        spawnUnit = Resources.Load("soldiers/2Player/" + nom) as GameObject;
    }
}
