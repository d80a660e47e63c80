/*
 * Runs one lane unit. Start scales its stats by a level taken from the game type or the campaign
 * data. Each physics step casts a short ray along the charge direction and decides whether to
 * walk, wait behind a friendly unit, fight whatever is ahead, or reach the enemy castle and be
 * destroyed. Swipe calls the target's Damage on a timer. Damage here rolls incoming hits against
 * crit and armor and repaints the health bar. InfectUnit applies BulletBonus effects: instant
 * damage or death, stat bonuses summed into totalBonus, and timed effects kept in conditionList,
 * which Update expires and uses for heal or poison ticks.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerAI : MonoBehaviour
{
    public float speed = 2f;   //consider zero
    /// <summary>
    /// Set from hp in Start and again whenever SetStats adds HP. CheckForHealthChange caps hp at
    /// this value, and SetDamage divides by it to get the health fraction.
    /// </summary>
    private float maxHP;    //used for when heal bonus goes up above current HP
    public bool IsChampion()
    {
        return isChampion;
    }
    /// <summary>
    /// On a reaper death, BuffChampTower raises the row tower's champion chance by 100 for a
    /// champion instead of the usual 25, 40 or yellows-based amount.
    /// </summary>
    public bool isChampion = false;
    public int weaponPower = 10;
    public float hp = 100;
    /// <summary>
    /// Damage uses these multipliers by type: 0 regular, 1 fire, 2 spike. Type 3 bypasses them.
    /// healPoisonTaken scales each heal or poison tick in CheckForHealthChange.
    /// </summary>
    public float regularDamageTaken = 1f;
    public float fireDamageTaken = 1f;
    public float healPoisonTaken = 1f;
    public float spikeDamageTaken = 1f;
    /// <summary>
    /// CheckForBonuses scales each incoming bonus by these mods, both when an effect is added and
    /// when it expires, using the value they hold at each of those moments.
    /// </summary>
    public float weaponBonusMod = 1f;
    public float armorBonusMod = 1f;
    public float critBonusMod = 1f;
    public float speedBonusMod = 1f;
    /// <summary>
    /// At 1 or more, a reaper bullet (damage above 99999) kills outright. Below 1, it deals this
    /// fraction of current hp as type-3 damage.
    /// </summary>
    public float reaperDamageMod = 1f;
    /// <summary>
    /// armor lowers every incoming hit in Damage. critical is added to weapon damage bounds in
    /// Swipe and passed as the crit window to the target.
    /// </summary>
    public int armor = 0, critical = 0;
    public GameObject critFX;
    public GameObject deathFX;
    /// <summary>
    /// When false, Dead takes the death effect from the shared pool. When true, it instantiates
    /// deathFX directly.
    /// </summary>
    public bool deathFXOverride = false;
    /// <summary>
    /// Swipe attacks only once more than this many seconds have passed since lastAttack. Speed
    /// bonuses shift lastAttack to shorten or lengthen the wait.
    /// </summary>
    public float attackDelay = 0.5f;
    public float healthDelay = 2f;
    public float weaponAnimationTime = 0.3f;
    public string attackAnimationName = "PurpleChamp-Attack";
    public Vector3 offset = new Vector3(0, 0.5f, 0);    //for ray offset
    /// <summary>
    /// Tag strings compared against raycast hits. opponentBase also picks the charge direction in
    /// Start.
    /// </summary>
    public string opponentUnit = "Enemy";
    public string homeUnit = "Friendly";
    public string homeBase = "HomeTower";
    public string opponentBase = "EnemyTower";
    public string opponentCastle = "EnemyCastle";
    public string enemyBoss = "EnemyBoss";
    /// <summary>
    /// FixedUpdate restarts movement only when moving, battling, atHome, atTower and colliding are
    /// all false. Setting any one of them holds the unit in place.
    /// </summary>
    public bool moving = false;
    public bool atTower = false;
    public bool battling = false;
    /// <summary>
    /// The previous y position while moving. If it is unchanged on the next clear raycast, the unit
    /// is treated as stuck and rayLength grows.
    /// </summary>
    private float lastYPosition = -10f;
    private Color rayColor = Color.red;
    public float rayLength = 0.205f;
    public bool atHome = false;
    /// <summary>
    /// Set when the ray hits a friendly unit outside battle. When the ray later comes back clear,
    /// March resumes walking.
    /// </summary>
    public bool waiting = false;
    /// <summary>
    /// Reset at the start of each FixedUpdate and then set by RaycastCheck, so it reflects only the
    /// current step.
    /// </summary>
    public bool colliding = false;
    /// <summary>
    /// Battling state from the previous step. It lets the animator's inBattle flag be set only when
    /// the state changes, not on every step.
    /// </summary>
    private bool lastBattling = false;
    /// <summary>
    /// The home tower the unit is passing through. OnTriggerExit or Dead calls LeaveHome on it.
    /// </summary>
    public GameObject atHome_ref;
    public GameObject childSprite;
    public Sprite defaultSprite, hitSprite;
    public GameObject combatant;
    /// <summary>
    /// conditionList holds timed effects, totalBonus holds the running sum of all applied bonus
    /// stats, and bulletCounter counts boons and banes for the sprite visuals.
    /// </summary>
    private List<BulletBonus> conditionList;
    private BulletBonus totalBonus;
    private BulletCounter bulletCounter;
    private Vector3 chargeDirection;
    private float lastAttack;
    private float lastHealth;
    public StatusPainter healthAnim;
    public bool useTowerHPBar;
    public AudioClip[] hitSounds;
    public AudioClip[] missSounds;
    public AudioClip[] enchantSound;
    public AudioClip[] buildingSound;
    public Animator animator;
    public StatusEffectManager statusFXManager;
    private float timer;
    private float usedInterval;
    /// <summary>
    /// Lane number 1 to 3. It is used as rowRef - 1 to index the per-row GodController arrays and
    /// to pick the row's tower.
    /// </summary>
    public int rowRef;
    /// <summary>
    /// Starts at -1 so the first SetDamage call always paints, because every computed index is 0 or
    /// more.
    /// </summary>
    private int lastHealthPos = -1;
    /// <summary>
    /// Minimum time between expiration and heal checks. Update raises it to the frame time when
    /// frames run longer.
    /// </summary>
    private float interval = 0.4f;
    public bool passBarrier = false;
    public int layerMask = 1 << 13;    //tower charmers only (rocks = 1 << 12)
    /// <summary>
    /// Subtracted from the child sprite's scale in MushroomSize after the bonus-based growth.
    /// </summary>
    public float mushroomOffset = 0f;
    private Vector3 scaleTemp = new Vector3(1f, 1f, 1f);
    /// <summary>
    /// Set when a friendly reaper bullet with a soldier effect kills this unit. InfectUnit then
    /// holds back its other effects, and Dead counts the unit as captured rather than as a casualty
    /// in campaign.
    /// </summary>
    private bool friendlyFX = false;
    
    void Start()
    {
        // With passBarrier, the mask becomes every layer except 13, so RaycastCheck ignores
        // objects on that layer.
        if (passBarrier == true) {
            layerMask = 1 << 13;
            layerMask = ~layerMask;
        }
        
        if(animator) animator.SetBool("inBattle", false);
        // Baseline maximum before scaling. SetStats sets it again after adding HP.
        maxHP = hp; //for max HP override - created cuz of healing bonus

        // Must run before the first FixedUpdate, which reads conditionList and totalBonus.
        InitializeBullets();
        // Because moving and atTower start false, March switches moving on and sets the velocity
        // right away.
        March();    //default behavior

        if (opponentBase == "HomeTower") chargeDirection = Vector3.down;
        else chargeDirection = Vector3.up;

        // Non-campaign units use GodController.level + 1. Campaign units use turnNum / 2 + 1, so
        // turn 7 gives level 4. SetStats may replace this value for campaign battle types.
        if (GodController.gameType != GodController.GameType.Campaign) {
            SetStats((GodController.level + 1));
        }
        else {
            SetStats((OverWorldDataLoader.camp.adventure.turnNum / 2) + 1);   
        }
    }
    void SetStats(int level)
    {
        // Training ground and two-player games scale directly from level. Game types outside these
        // and Campaign leave the stats unchanged.
        if (GodController.gameType == GodController.GameType.TrainingGround || GodController.gameType == GodController.GameType.TwoPlayer)
        {
            if (GodController.gameType == GodController.GameType.TrainingGround)
            {                
                // With difficulty 2 and level 3, level becomes 43. A friendly unit on the 0.70
                // tier then drops to (int)30.1, which is 30.
                level += 20 * GodController.difficulty;
                if (gameObject.tag == "Friendly")
                {
                    if (GodController.difficulty == (int)(GodController.Difficulty.Normal))
                    {
                        level = (int)(level * 0.75f);
                    }
                    else if (GodController.difficulty == (int)(GodController.Difficulty.Hard))
                    {
                        level = (int)(level * 0.70f);
                    }
                    else if (GodController.difficulty == (int)(GodController.Difficulty.VeryHard))
                    {
                        level = (int)(level * 0.60f);
                    }
                }
            }
            // At level 30 the unit gains 120 hp, 0.75 speed, 15 weapon power, 3 armor and 6 crit.
            // Integer casts drop fractions of weapon, armor and crit.
            hp += (level * 4);      
            maxHP = hp;
            speed += (level * 0.025f);      //don't ever want this to be zero or negative
            weaponPower += (int)(level * 0.5f);

            armor += (int)(level * 0.1f);
            critical += (int)(level * 0.2f);

            speed = Mathf.Clamp(speed, 0f, 8f);
        }
        else if (GodController.gameType == GodController.GameType.Campaign)
        {
            if (GodController.battleType == GodController.BattleType.Mining)
            {
                // Mining battles ignore the turn-based level and use ten times the mining level.
                level = OverWorldDataLoader.camp.adventure.miningLevel * 10;
            }
            else if (GodController.battleType == GodController.BattleType.Campaign)
            {
                // The level becomes the larger of the stage's enemyLevel and its augment plus the
                // army's combat level.
                level = OverWorldDataLoader.camp.adventure.campaign[OverWorldDataLoader.camp.adventure.campaignPointer].enemyLevel;
                if (level < (OverWorldDataLoader.camp.adventure.campaign[OverWorldDataLoader.camp.adventure.campaignPointer].enemyLevelAugment + OverWorldDataLoader.camp.adventure.army.GetArmyCombatLevel()))
                {
                    level = OverWorldDataLoader.camp.adventure.campaign[OverWorldDataLoader.camp.adventure.campaignPointer].enemyLevelAugment + OverWorldDataLoader.camp.adventure.army.GetArmyCombatLevel();
                }
            }
            else if (GodController.battleType == GodController.BattleType.Quest)
            {
                // A quest step changes the level only when its augment is positive. Otherwise the
                // turn-based level passed in is kept.
                if(OverWorldDataLoader.camp.adventure.artifacts[OverWorldDataLoader.camp.adventure.currentArtifactQuest].steps[OverWorldDataLoader.camp.adventure.currentArtifactStep].enemyLevelAugment > 0)
                    level = OverWorldDataLoader.camp.adventure.army.GetArmyCombatLevel() + OverWorldDataLoader.camp.adventure.artifacts[OverWorldDataLoader.camp.adventure.currentArtifactQuest].steps[OverWorldDataLoader.camp.adventure.currentArtifactStep].enemyLevelAugment;
            }


            // Friendly campaign units ignore level and scale from tempArmy stats times baseMod: 4
            // by default, 3.25 at difficulty 1 and 2.5 at difficulty 2.
            if (gameObject.tag == "Friendly")
            {

                float baseMod = 4;
                if (OverWorldDataLoader.camp.adventure.difficulty == 2)
                {
                    baseMod = 2.5f;
                }
                else if (OverWorldDataLoader.camp.adventure.difficulty == 1)
                {
                    baseMod = 3.25f;
                }

                hp += (OverWorldDataLoader.camp.adventure.tempArmy.hitpoints * baseMod * 4);
                maxHP = hp;
                speed += (OverWorldDataLoader.camp.adventure.tempArmy.speed * baseMod * 0.025f);
                // baseMod is cast to int here and for armor and crit, so 3.25 acts as 3 and 2.5 as
                // 2. HP and speed use the full value. For example, weapon 10 at difficulty 1 gives
                // 10 * 3 * 0.5 = 15.
                weaponPower += (int)(OverWorldDataLoader.camp.adventure.tempArmy.weapon * (int)baseMod * 0.5f);

                armor += (int)(OverWorldDataLoader.camp.adventure.tempArmy.armor * (int)baseMod * 0.1f);
                critical += (int)(OverWorldDataLoader.camp.adventure.tempArmy.critical * (int)baseMod * 0.2f);

                speed = Mathf.Clamp(speed, 0.1f, 8f);

            }
            else
            {
                // Enemy units in campaign use the same per-level formula as the non-campaign path,
                // with a minimum speed of 0.1.
                hp += (level * 4);
                maxHP = hp;
                speed += (level * 0.025f);
                weaponPower += (int)(level * 0.5f);

                armor += (int)(level * 0.1f);
                critical += (int)(level * 0.2f);

                speed = Mathf.Clamp(speed, 0.1f, 8f);
            }
        }
    }
    void Update()
    {
        usedInterval = interval;
        if (Time.deltaTime > usedInterval) usedInterval = Time.deltaTime;
        // Expiration and heal checks run only once the timer reaches the interval, not on every
        // frame.
        if (timer >= usedInterval)
        {
            CheckBulletExpiration();
            CheckForHealthChange();
        }
        timer += Time.deltaTime;
    }
    void FixedUpdate()
    {
        colliding = false;

        if(conditionList.Count == 0 && totalBonus.bnsSpeed != 0)    //error correction if we got out of sync for some reason
        {
            totalBonus.bnsSpeed = 0f;
        }

        if (battling == true)
        {
            // lastBattling is still false only on the first battling step, so the animator is told
            // once.
            if (animator && !lastBattling) animator.SetBool("inBattle", true);

            // A destroyed combatant compares equal to null in Unity. The unit then leaves battle
            // and walks again, and lastAttack is reset so the next Swipe can strike at once.
            if (combatant == null)
            {
                battling = false;
                moving = true;
                lastAttack = 0f;
                Move();
            }
            lastBattling = true;
        }
        else if (!battling && lastBattling)
        {
            if (animator) animator.SetBool("inBattle", false);
            lastBattling = false;
        }

        RaycastCheck();

        // Resumes walking only when nothing in the ray and no state flag holds the unit.
        if (moving == false && battling == false && atHome == false && atTower == false && colliding == false)
        {
            moving = true;
            Move();
        }
    }
    void RaycastCheck()
    {
        RaycastHit hit;
        // Debug visual only. The arrow turns blue once the stuck check starts lengthening the ray.
        DrawArrow.ForDebug(transform.position + offset, chargeDirection * rayLength, rayColor, 0.25f, 20.0f);
        if (passBarrier)
        {
            colliding = Physics.Raycast(transform.position + offset, chargeDirection, out hit, rayLength, layerMask);
        }
        else
        {
            colliding = Physics.Raycast(transform.position + offset, chargeDirection, out hit, rayLength);
        }
        if (colliding)
        {
            // Command bullets and trap colliders are ignored, so the unit keeps its current
            // velocity through them.
            if (hit.collider.tag != "CommandBullet" && hit.collider.tag != "TrapCollider")
            {
                // Any other hit stops the unit except its own tower. That hit marks atHome and
                // sends the unit through the tower.
                if (hit.collider.tag != homeBase) Stop();
                if (hit.collider.tag == homeUnit)
                {
                    if (battling == false)
                    {
                        // Queues behind a friendly unit. A unit already in battle keeps fighting
                        // instead of waiting.
                        waiting = true;
                    }
                }
                else if (hit.collider.tag == homeBase)
                {
                    atHome = true;
                    atHome_ref = hit.collider.gameObject;
                    // Keeps walking through its own tower unless it is queued or fighting.
                    if (waiting == false && battling == false)
                    {
                        moving = true;
                        Move();
                    }
                }
                else if (hit.collider.tag == opponentCastle)
                {
                    //opponent castle hit
                    if (GodController.gameType == GodController.GameType.Campaign)
                    {
                        if (opponentUnit == "Enemy") GodController.friendCol[rowRef - 1]++;  //collided on RIGHT side of screen
                        else GodController.enemyCol[rowRef - 1]++;  //collided on LEFT side
                    }
                    // A unit reaching the castle is destroyed without Dead, so it is not counted
                    // as a casualty. GameCheck runs first to evaluate the result.
                    GameController.current.GameCheck();
                    Destroy(gameObject);
                }
                else if (hit.collider.tag == opponentUnit || hit.collider.tag == opponentBase || hit.collider.tag == "Neutral" || hit.collider.tag == enemyBoss)
                {
                    waiting = false;
                    // atTower keeps FixedUpdate from restarting movement while the tower stands.
                    if (hit.collider.tag == opponentBase) atTower = true;

                    if (battling == false)
                    {
                        battling = true;
                    }

                    combatant = hit.collider.gameObject;
                    // Called on every physics step while the ray hits the target. Swipe throttles
                    // itself with attackDelay.
                    Swipe(hit);
                }
                else if (hit.collider.tag == "Mine")
                {
                    // Mines are struck like combatants, but battling stays false. Only the Stop
                    // above holds the unit in place.
                    combatant = hit.collider.gameObject;
                    Swipe(hit);
                }
                else if (hit.collider.tag == "MinePowerup")
                {
                    // The powerup is activated on every step in which the ray hits it, and the
                    // Stop above also halts the unit.
                    hit.collider.gameObject.GetComponent<MiningPowerup>().ActivatePowerup();
                }
            }
        }
        else
        {
            if (waiting == true)
            {
                March();
            }
            else if (moving == true)
            {
                // If y has not changed while moving, with no negative speed bonus and not docile,
                // the ray grows 0.005 per step. From 0.205 it passes 1 after about 159 stuck
                // steps, and then an extra Move is issued.
                if (transform.position.y == lastYPosition && totalBonus.bnsSpeed >= 0 && GodController.DOCILE == false)
                {
                    rayLength += 0.005f;
                    rayColor = Color.blue;
                    if (rayLength > 1f) Move();
                }
                lastYPosition = transform.position.y;
                Move();
            }
        }
    }
    void Swipe(RaycastHit hit)
    {
        if (Time.time - lastAttack > attackDelay)
        {
            // Damage is weapon power plus bonus, clamped to between 1 and three times the base.
            // For example, weaponPower 10 with bonus +25 gives 35, clamped to 30.
            int thisDmg = weaponPower + totalBonus.bnsWeapon;
            int thisCrit = critical + totalBonus.bnsCrit;
            thisDmg = Mathf.Clamp(thisDmg, 1, weaponPower * 3);
            thisCrit = Mathf.Clamp(thisCrit, 1, critical * 3);
            if (thisDmg < 1) thisDmg = 1;

            // The combatant's tag picks which component receives the hit. The chosen sound array
            // must hold at least one clip.
            if (combatant.tag == opponentBase)
            {
                if (hit.collider.gameObject)
                {
                    hit.collider.gameObject.GetComponent<TowerAI>().Damage(thisDmg, thisCrit, 0, buildingSound[Random.Range(0, buildingSound.Length)]);
                }
            }
            else if (combatant.tag == opponentUnit)
            {
                if (hit.collider.gameObject)   //forces check before throwing weird index error: ENEMY IN RACE CONDITION
                {
                    hit.collider.gameObject.GetComponent<PlayerAI>().Damage(thisDmg, thisCrit, hitSounds[Random.Range(0, hitSounds.Length)], 0);
                }
            }  
            else if (combatant.tag == enemyBoss)
            {
                hit.collider.gameObject.GetComponent<BossElement>().Damage(thisDmg, thisCrit, buildingSound[Random.Range(0, buildingSound.Length)], 0);
            }
            else if (combatant.tag == "Neutral")
            {
                hit.collider.gameObject.GetComponent<BoulderAI>().Damage(thisDmg, thisCrit, buildingSound[Random.Range(0, buildingSound.Length)], opponentUnit);
            }
            else if (combatant.tag == "Mine")
            {
                if (homeUnit == "Enemy" && GodController.gameType == GodController.GameType.Campaign)
                {
                    // Enemy miners in campaign mine miningLevel / 3 using integer division, so
                    // level 7 yields 2. Every other miner yields 1.
                    hit.collider.gameObject.GetComponent<MineCrystal>().MineIt((OverWorldDataLoader.camp.adventure.miningLevel / 3), 0, homeUnit, buildingSound[0]);
                }
                else
                {
                    hit.collider.gameObject.GetComponent<MineCrystal>().MineIt(1, 0, homeUnit, buildingSound[Random.Range(0, buildingSound.Length)]);
                }
            }

            // Speed bonus shifts the attack timer. With bnsSpeed 0.2 and attackDelay 0.5,
            // lastAttack moves 0.2s back, the next swing comes after 0.3s, and animator speed
            // becomes 1.4. With -0.5, the next swing waits 1.0s.
            float useAttInterval = Mathf.Clamp((float)totalBonus.bnsSpeed, -10f, 0.35f);

            lastAttack = Time.time - useAttInterval;

            if (useAttInterval >= 0)
            {
                animator.speed = 1 + (useAttInterval * 2);
            }
            else
            {
                useAttInterval *= -1;
                animator.speed = (useAttInterval * 2) / ((useAttInterval * 2) + 1);
            }
        }
    }
    void OnTriggerExit(Collider target)
    {
        // Leaving the unit's own tower clears its at-home state and tells the tower the unit has
        // left.
        if (target.tag == homeBase)
        {
            atHome = false;
            atHome_ref = null;
            target.gameObject.GetComponent<TowerAI>().LeaveHome();
        }
    }
    public void March()
    {
        // Toggles movement. A stopped unit not at a tower starts walking, and a moving unit stops.
        // A waiting unit is already stopped, so a call from RaycastCheck resumes it.
        if (moving == false && atTower == false)
        {
            waiting = false; moving = true;
            Move();
        }
        else if (moving == true)
        {
            moving = false;
            Stop();
        }
    }
    void DebugSoldier(string txt)
    {
        if (gameObject.name == "Friendly T3#0") //for noticing weird movement when game stops
        {
            print(txt);
        }
    }

    void Move()
    {
        float modifier = 0;
        // Velocity follows transform.up, not chargeDirection. A total of speed plus bonus below
        // zero gives zero velocity instead of backward motion.
        if (totalBonus.bnsSpeed != 0) modifier = totalBonus.bnsSpeed;
        if (speed + modifier < 0)
        {
            GetComponent<Rigidbody>().velocity = Vector3.zero; //don't want to move up too fast
        }
        else
        {
            GetComponent<Rigidbody>().velocity = transform.up * (speed + modifier);
        }
    }
    void Stop()
    {
        moving = false;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
    }
    public void Damage(int dmg, int crit, AudioClip hitFX, int dmgType)
    {
        // In docile mode the unit takes no damage at all.
        if (GodController.DOCILE) return;
        else
        {
            // The upper bound of int Random.Range is exclusive, so a dmg of 20 rolls 1 to 20.
            int newDmg = Random.Range(1, dmg + 1);  //added to prevent 1hit kills on weaklings

            if (dmgType == 0)
            {
                newDmg = (int)(newDmg * regularDamageTaken);
            }
            else if (dmgType == 1)
            {
                newDmg = (int)(newDmg * fireDamageTaken);
            }
            else if (dmgType == 2)
            {
                newDmg = (int)(newDmg * spikeDamageTaken);
            }
            else if (dmgType == 3)
            {
                // Type 3 skips both the roll and the multipliers and uses dmg exactly.
                newDmg = dmg; //base
            }

            // A crit happens when the roll is at least dmg - crit. With dmg 20 and crit 6, rolls
            // of 14 or more are doubled and play hitFX, while lower rolls play a miss sound. Type
            // 3 always lands here when crit is not negative, but is never doubled.
            if (newDmg >= dmg - crit)
            {
                if (dmgType != 3) newDmg *= 2;

                if (hitFX != null)
                {
                    AudioDirector.current.PlaySound(hitFX);
                }
            }
            else
            {
                AudioDirector.current.PlaySound(missSounds[Random.Range(0, missSounds.Length)]);
            }

            // Positive total armor turns hits below it into 1 and otherwise subtracts armor + 1,
            // so 28 with armor 5 becomes 22. Negative armor adds its size to rolls below dmg,
            // capped at dmg.
            if (totalBonus.bnsArmor + armor > 0)
            {
                if (newDmg < totalBonus.bnsArmor + armor)
                {
                    newDmg = 1;
                }
                else {
                    newDmg -= ((totalBonus.bnsArmor + armor) + 1);
                }
            }
            else if (totalBonus.bnsArmor + armor < 0)
            {
                if (newDmg < dmg)
                {
                    newDmg += (armor + totalBonus.bnsArmor) * -1;   //maximum damage before crits
                    if (newDmg > dmg) newDmg = dmg;
                }
            }

            if (newDmg <= 0)
            {
                newDmg = 1;
            }

            hp -= newDmg;

            if (hp <= 0)
            {
                // Destroy in Dead takes effect at the end of the frame, so the health bar update
                // below still runs.
                Dead();
            }
            SetDamage(hp / maxHP);
        }
    }
    void SetDamage(float pct)
    {
        // A fraction of 0 or less keeps index 0. Otherwise the fraction maps onto the sprite
        // array, so with 11 sprites a fraction of 0.57 gives index 5.
        int newHealthPos = 0;
        if (pct > 0)
        {
            if (useTowerHPBar == false) newHealthPos = (int)(pct * (GameController.current.hitPoints.Length - 1));
            else newHealthPos = (int)(pct * (GameController.current.towerHitPoints.Length - 1));
        }

        // The health bar is repainted only when the sprite index changes, not on every hit.
        if (newHealthPos != lastHealthPos)
        {
            if (useTowerHPBar == false)
            {
                // Units fighting Enemy read the friendly sprite set. All others read the enemy
                // set.
                if (opponentUnit == "Enemy") healthAnim.PaintHealth(GameController.current.hitPoints[newHealthPos]);
                else healthAnim.PaintHealth(GameController.current.enemyHitPoints[newHealthPos]);
            }
            else healthAnim.PaintHealth(GameController.current.towerHitPoints[newHealthPos]);

            lastHealthPos = newHealthPos;
        }
    }
    void BuffChampTower()
    {
        // Chance is 25 by default, 40 in two-player and 100 for a champion. Friendly non-champions
        // in campaign instead get 25 plus 4 per yellow, so 3 yellows give 37.
        int chanceIncrease = 25;
        if (GodController.gameType == GodController.GameType.TwoPlayer) chanceIncrease = 40;
        if (isChampion == true) chanceIncrease = 100;
        if (homeUnit == "Friendly")
        {
            if(GodController.gameType == GodController.GameType.Campaign && isChampion == false)
            {
                chanceIncrease = 25 + (OverWorldDataLoader.camp.adventure.tempArmy.yellows * 4);
            }
            // Only the tower of the unit's own side in the same row is buffed, and only if that
            // tower still exists.
            if (rowRef == 1 && GameController.current.friendTower1 != null)
            {
                GameController.current.friendTower1.GetComponent<TowerAI>().IncreaseChampChance(chanceIncrease);
            }
            else if (rowRef == 2 && GameController.current.friendTower2 != null)
            {
                GameController.current.friendTower2.GetComponent<TowerAI>().IncreaseChampChance(chanceIncrease);
            }
            else if (rowRef == 3 && GameController.current.friendTower3 != null)
            {
                GameController.current.friendTower3.GetComponent<TowerAI>().IncreaseChampChance(chanceIncrease);
            }
        }
        else
        {
            if (rowRef == 1 && GameController.current.enemyTower1 != null)
            {
                GameController.current.enemyTower1.GetComponent<TowerAI>().IncreaseChampChance(chanceIncrease);
            }
            else if (rowRef == 2 && GameController.current.enemyTower2 != null)
            {
                GameController.current.enemyTower2.GetComponent<TowerAI>().IncreaseChampChance(chanceIncrease);
            }
            else if (rowRef == 3 && GameController.current.enemyTower3 != null)
            {
                GameController.current.enemyTower3.GetComponent<TowerAI>().IncreaseChampChance(chanceIncrease);
            }
        }
    }
    public void InfectUnit(BulletBonus bul, bool show)
    {
        
        // Counts taken before this bullet, so SendFX can tell when boons or banes go from none to
        // some.
        int oldbane = bulletCounter.baneCounter;
        int oldboon = bulletCounter.boonCounter;

        BulletBonus newBul = new BulletBonus();
        newBul.Clone(bul);
        
        // Every bullet is counted here. CheckBulletExpiration later recounts only the stored timed
        // effects.
        CountBaneBoon(newBul.isBoon, 1);
        // The condition holds for any doom bullet and for any own-faction bullet. An own-faction
        // bullet without doom therefore clears the doom flag.
        if((newBul.isDoom == true && newBul.faction != homeUnit)
             || newBul.faction == homeUnit) {
            totalBonus.isDoom = newBul.isDoom;
        }
        if (newBul.damage > 99999 && reaperDamageMod >= 1f)
        {
            AudioDirector.current.PlaySound(newBul.hitSound);

            if (newBul.faction == homeUnit || newBul.faction == null) //faction null = reaper stone
            {
                // A reaper death from the unit's own faction, or from a reaper stone, raises the
                // row tower's champion chance.
                BuffChampTower();
                if (newBul.soldierEffect && newBul.faction != null)    //friendly death USES SAME REFERENCE BULLET
                {
                    Instantiate(GodController.statusList[2], transform.position + Vector3.back, Quaternion.identity);
                    friendlyFX = true;  //wait to throw the FX at the end so we can see the mushroom
                    
                }
                
            }
            // Death visuals: a captured unit waits for the delayed effect, otherwise the bullet's
            // prefab is spawned, and failing that the numbered status effect is shown.
            if (friendlyFX == true) { } //do nothing - wait for FX to be thrown below
            else if (newBul.soldierEffect) Instantiate(newBul.soldierEffect, transform.position + Vector3.back, Quaternion.identity);
            else statusFXManager.AddEffect(newBul.fxNum);
            // Dead destroys the object at frame end, so the rest of this method still runs on the
            // dying unit.
            hp = 0; Dead();
        }
        else if (newBul.damage > 99999)
        {
            AudioDirector.current.PlaySound(newBul.hitSound);
            // A reaper-resistant unit takes its current hp times the mod as type-3 damage. With hp
            // 80, mod 0.5 and armor 2, that is 40, then 37 after armor.
            Damage((int)(hp * reaperDamageMod), 0, newBul.hitSound, 3);
        }
        else if (newBul.damage > 0)
        {
            AudioDirector.current.PlaySound(newBul.hitSound);
            AudioDirector.current.PlaySoundUnlimited(newBul.hitSound);
            // Damaging bullets hit as fire, type 1, using the unit's own crit bonus as the crit
            // window.
            Damage(newBul.damage, totalBonus.bnsCrit, newBul.hitSound, 1); //fire damage mods are add into this function
        }

        /* TOTALBONUS CHECK PLACE HERE BEFORE STACKING */
        CheckForBonuses(newBul, 1);

        // Bonuses were just added to totalBonus for every bullet. Only timed bullets are stored,
        // so only their bonuses are subtracted again on expiry.
        if (newBul.overTime == true)
        {
            newBul.timeStart = Time.time;
            conditionList.Add(newBul);
            if(newBul.damage < 1)   //so we don't double up sound on damaging effects
            {
                if (newBul.isBoon)
                {
                    AudioDirector.current.PlaySound(enchantSound[0]);
                }
                else
                {
                    AudioDirector.current.PlaySound(enchantSound[1]);
                }
            }
        }
        if (newBul.isNullify != 0)
        {
            if (newBul.isNullify == 1)  //0 doesn't happen, 1 = both, 2 either
            {
                RemoveBuffs(true, true);    //both
            }
            else if (newBul.isNullify == 2)
            {
                if (newBul.faction == gameObject.tag)   //thrown at gameobject, ex. Ancient Urn tossed at Friendly
                {
                    // The urn strips the target side's banes, or grants a speed buff if there were
                    // none. Against the other side it strips boons, or applies a slow if there
                    // were none.
                    if (RemoveBuffs(false, true) == 0) MakeFastBuff();   //target faction
                }
                else
                {
                    if (RemoveBuffs(true, false) == 0) MakeSlowDebuff();
                }
            }
        }

        // Updates the boon and bane sprite flags only on a change between none and some, then
        // resizes the sprite.
        SendFX(oldbane, oldboon);
        if (show == true && friendlyFX == false)
        {
            if (newBul.soldierEffect != null || newBul.fxNum > -1)
            {
                // One-shot visuals spawn unattached. Lasting visuals are parented to the unit so
                // they follow it and are destroyed with it.
                if (newBul.dieOnImpact == true)
                {
                    if (newBul.soldierEffect) Instantiate(newBul.soldierEffect, transform.position + Vector3.back, Quaternion.identity);
                    else
                    {
                        statusFXManager.AddEffect(newBul.fxNum);
                        healthAnim.PaintFX(totalBonus.bnsArmor, totalBonus.bnsWeapon, totalBonus.bnsSpeed, totalBonus.bnsCrit, totalBonus.isDoom);
                    }
                }
                else
                {
                    if (newBul.soldierEffect != null || newBul.fxNum > -1)
                    if(newBul.isNullify != 2)
                    {
                        if (newBul.soldierEffect)
                        {
                            GameObject fx = Instantiate(newBul.soldierEffect, transform.position + Vector3.back, Quaternion.identity) as GameObject;
                            fx.transform.parent = gameObject.transform;
                        } 
                        else
                        {
                            statusFXManager.AddEffect(newBul.fxNum);
                            healthAnim.PaintFX(totalBonus.bnsArmor, totalBonus.bnsWeapon, totalBonus.bnsSpeed, totalBonus.bnsCrit, totalBonus.isDoom);
                        }

                    }
                }
            }

        }
    }

    void MakeSlowDebuff()
    {
        // Created when a nullify finds no boons to strip. It runs back through InfectUnit so it is
        // counted, summed and timed like any other effect: -0.5 speed for 10 seconds.
        BulletBonus newBul = new BulletBonus();
        newBul.name = "dice-speedDOWN";
        newBul.isBoon = false;
        newBul.lifetime = 3f;
        newBul.dieOnImpact = false;     //should be false anyway - has no graphics
        newBul.targetType = 0;

        newBul.bnsSpeed = -0.5f;
        newBul.duration = 10f;
        newBul.overTime = true;

        newBul.fxNum = 8;
        newBul.colorGroup = "orange";
        InfectUnit(newBul, true);    //debuff attach
    }
    void MakeFastBuff()
    {
        // The counterpart of the slow debuff when there are no banes to strip: +0.1 speed for 10
        // seconds.
        BulletBonus newBul = new BulletBonus();
        newBul.name = "dice-SPEEDup";
        newBul.isBoon = true;
        newBul.lifetime = 3f;
        newBul.dieOnImpact = false;
        newBul.targetType = 0;

        newBul.bnsSpeed = 0.1f;
        newBul.duration = 10f;
        newBul.overTime = true;

        newBul.fxNum = 9;
        newBul.colorGroup = "green";
        InfectUnit(newBul, true);    //buff attach
    }
    void InitializeBullets()
    {
        // Each unit gets its own empty effect list, bonus totals and counters.
        conditionList = new List<BulletBonus>();
        totalBonus = new BulletBonus();
        totalBonus.name = "TOTAL";
        totalBonus.targetType = 0;
        totalBonus.bnsArmor = 0; //set base armor bonus

        bulletCounter = new BulletCounter();
        bulletCounter.boonCounter = 0;
        bulletCounter.baneCounter = 0;
    }
    void Dead()
    {
        // A home tower that fell while the unit passed through it sends no OnTriggerExit.
        if (atHome == true && atHome_ref != null)
        {
            atHome_ref.GetComponent<TowerAI>().LeaveHome();
        }

        if (opponentUnit == "Friendly")   //give points!
        {
            // The unit's opponent is Friendly, so this is an enemy unit dying. At level 3 and
            // difficulty 1, the score grows by 2 * 3 * 2 = 12.
            GodController.arcScore += (2 * GodController.level * (GodController.difficulty + 1));
            GodController.eCasualties[rowRef - 1]++;
            GodController.enemyCasualties++;
            if (GodController.gameType == GodController.GameType.Campaign) GameController.current.ShowCasualty(rowRef+3 );    //+3 = enemy 1-3
        }
        else    //opponent tag is Enemy            
        {
            GodController.fCasualties[rowRef - 1]++;
            GodController.friendlyCasualties++;
            if (GodController.gameType == GodController.GameType.Campaign)
            {
                if (friendlyFX == true)     //all friendlies that die during the mushroom cloud are "captured"
                {
                    GodController.friendlyCasualties--;
                    GodController.fCasualties[rowRef - 1]--;
                    GodController.friendCol[rowRef - 1]++;
                }
                GameController.current.ShowCasualty(rowRef);  //row = friendly 1-3
            }
        }

        if (deathFX)
        {
            if (!deathFXOverride)
            {
                // The pooled effect is placed a tiny step along z from the unit. During the
                // PortalBot boss it is moved 1 unit back along z instead.
                GameObject newChamp = GameController.current.deathFXManager.GetPooledObject();
                newChamp.transform.position = transform.position + (Vector3.forward * 0.00001f);
                if (GodController.gameType == GodController.GameType.Campaign && GodController.bossName == "PortalBot")
                {
                    newChamp.transform.position = transform.position + (Vector3.forward * -1.0f);
                }
                newChamp.SetActive(true);

            }
            else Instantiate(deathFX, transform.position + Vector3.forward * 0.1f, Quaternion.identity);
        }
 
        Destroy(gameObject);
    }
    int RemoveBuffs(bool boon, bool bane)   //boon/bane/either/both
    {
        // Matching effects are not removed here. Their timeStart is set to 0, so later expiration
        // checks drop them and subtract their bonuses. Nullify effects are never touched. An empty
        // list clears every total, including bonuses from untimed bullets.
        int counter = 0;
        if (conditionList.Count > 0)    //catch all statement at end to fix errors     
        {
            foreach (BulletBonus curInfo in conditionList)
            {
                if ((curInfo.isBoon == true && boon == true)
                    || (curInfo.isBoon == false && bane == true))
                {
                    if (curInfo.isNullify == 0)
                    {
                        counter++;
                        curInfo.timeStart = 0f;
                    }
                }
            }   //don't backtrack - everything that has nullify shouldn't be removed later!
        }
        else
        {
            totalBonus.ClearStats();
        }

        healthAnim.PaintFX(totalBonus.bnsArmor, totalBonus.bnsWeapon, totalBonus.bnsSpeed, totalBonus.bnsCrit, totalBonus.isDoom);

        return counter;
    }

    void CheckBulletExpiration()
    {
        if (conditionList.Count > 0)
        {
            int oldbane = bulletCounter.baneCounter;
            int oldboon = bulletCounter.boonCounter;
            // Counters are rebuilt from the stored effects on each pass. Only the first expired
            // effect is handled per call, and the return ends the loop before the list is read
            // again after Remove.
            bulletCounter.baneCounter = bulletCounter.boonCounter = 0;
            foreach (BulletBonus curInfo in conditionList)
            {
                if (Time.time - curInfo.timeStart > curInfo.duration)
                {
                    CheckForBonuses(curInfo, -1);     //remove effects
                    if (curInfo.isDoom == true && totalBonus.isDoom == true)    //if this has expired - check for other dooms
                    {                                                           //then clear the totalBonus doom designation
                        Damage(999999, 999999, AudioDirector.current.reaperSound, 1);   //this is if the total bonus had more than one reaper
                    }
                    conditionList.Remove(curInfo);
                    SendFX(oldbane, oldboon);
                    return;
                }
                else CountBaneBoon(curInfo.isBoon, 1);

            }

            SendFX(oldbane, oldboon);

            healthAnim.PaintFX(totalBonus.bnsArmor, totalBonus.bnsWeapon, totalBonus.bnsSpeed, totalBonus.bnsCrit, totalBonus.isDoom);
        }
    }

    void SendFX(int oldbane, int oldboon) {

        if (bulletCounter.baneCounter > 0 && oldbane == 0)
        {
            // The child sprite's bane and boon visuals switch only when a counter moves between
            // zero and nonzero.
            childSprite.GetComponent<SolderFX>().SetBane(true);
        }
        else if (oldbane > 0 && bulletCounter.baneCounter == 0)
        {
            childSprite.GetComponent<SolderFX>().SetBane(false);
        }
        if (bulletCounter.boonCounter > 0 && oldboon == 0)
        {
            childSprite.GetComponent<SolderFX>().SetBoon(true);
        }
        else if (oldboon > 0 && bulletCounter.boonCounter == 0)
        {
            childSprite.GetComponent<SolderFX>().SetBoon(false);
        }

        MushroomSize();
    }
    void MushroomSize()
    {
        // Each bonus adds growth: weapon 10 and speed 0.2 give 1 + 1 = 2, so scale is 1.06 minus
        // the offset. The clamp at ±15 keeps scale between 0.55 and 1.45 before the offset.
        float sizeMod = totalBonus.bnsCrit / 20f + totalBonus.bnsWeapon / 10f + totalBonus.bnsSpeed / 0.2f + totalBonus.bnsHeal / 5f + totalBonus.bnsArmor / 15f;

        scaleTemp.x = scaleTemp.y = Mathf.Clamp(sizeMod, -15f, 15f) * 0.03f + 1f - mushroomOffset;
        childSprite.transform.localScale = scaleTemp;

    }
    void CountBaneBoon(bool isBoon, int mod)
    {
        // mod is +1 at every call site here, so counters only rise until CheckBulletExpiration
        // resets them.
        if (isBoon == true) bulletCounter.boonCounter += 1 * mod;
        else if (isBoon == false) bulletCounter.baneCounter += 1 * mod;
    }
    void CheckForBonuses(BulletBonus bil, int mod)
    {
        // mod is +1 to apply and -1 to remove. Casting truncates toward zero, so bnsWeapon 5 with
        // mod 1.5 adds 7 and later removes 7.
        if (bil.bnsWeapon != 0) totalBonus.bnsWeapon += (int)(bil.bnsWeapon * mod * weaponBonusMod);
        if (bil.bnsArmor != 0) totalBonus.bnsArmor += (int)(bil.bnsArmor * mod * armorBonusMod);
        if (bil.bnsCrit != 0) totalBonus.bnsCrit += (int)(bil.bnsCrit * mod * critBonusMod);
        if (bil.bnsSpeed != 0) totalBonus.bnsSpeed += (bil.bnsSpeed * mod * speedBonusMod);

        if (bil.bnsHeal != 0) totalBonus.bnsHeal += (bil.bnsHeal * mod);
    }

    void CheckForHealthChange()
    {
        // A positive heal bonus heals and a negative one poisons, each once per healthDelay
        // seconds. Since lastHealth starts at 0, the first tick comes at once. Results are capped
        // at maxHP, and a value below 1 kills the unit.
        if (totalBonus.bnsHeal != 0)
        {
            if (Time.time - lastHealth > healthDelay)
            {
                hp += (int)(totalBonus.bnsHeal * healPoisonTaken);
                lastHealth = Time.time;
            }
            if (hp > maxHP) hp = maxHP;
            if (hp < 1) Dead();

            SetDamage(hp / maxHP);
        }
    }

    public void SetStatsDetailed(float thp, int tweap, float tspeed, int tarmor, int tcrit)
    {
        // maxHP is left as it was, so the health fraction and the heal cap still use the earlier
        // maximum.
        hp = thp;
        weaponPower = tweap;
        speed = tspeed;
        armor = tarmor;
        critical = tcrit;
    }

    public void ModifyStats(float hpVal, float weapVal, float speedVal, int armorBns, int critBns, bool playsound)
    {
        // HP and maxHP are multiplied together, keeping the health fraction. With hpVal 1.5, 100
        // of 200 becomes 150 of 300.
        hp *= hpVal;
        maxHP *= hpVal;
        weaponPower = (int)(weaponPower * weapVal);
        speed *= speedVal;
        armor += armorBns;
        critical += critBns;

        statusFXManager.AddEffect(13);

        if (playsound)
        {
            AudioDirector.current.PlayEnchant();
        }

    }


}
