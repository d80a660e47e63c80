/*
 * Applies a loaded skill to whatever lies on a vertical ray from this object. LoadSkill fills the
 * shared tempBul from GodController.BulletStats or from fixed values, records the skill's number
 * and target mode, and then calls ActivateSkill straight away. ActivateSkill sends some skill
 * numbers to GameController or to the campaign column counters. Every other number casts
 * RaycastAll along chargeDirection and applies tempBul, or a stat change, to each hit, chosen by
 * skillEffect and the hit's tag. The faction sets the ray direction. ActivateChampions opens a
 * timed champion window, and FixedUpdate closes it.
 */
using UnityEngine;

/// <summary>
/// Performs single modifications to soldiers directly adjacent to skill. 
/// Also can activate some Skills, like with ballistas.
/// </summary>


public class SkillMove : MonoBehaviour
{    
    /// <summary>
    /// Row index from 1 to 3. It picks the row's tower and the GodController.friendCol or enemyCol
    /// slot at columnNumber - 1.
    /// </summary>
    public int columnNumber=1;        
    public int skillnum;
    /// <summary>
    /// Filled from Skill.skillTarget in LoadSkill. ActivateSkill reads it as 0 for enemies, bosses
    /// and mines, 1 for this faction's units, and 2 for both factions plus bosses.
    /// </summary>
    public int skillType;
    public int skillEffect;
    public string faction="Friendly";
    public string enemyFaction="Enemy";
    public string enemyBoss="EnemyBoss";
    public string skillname=string.Empty;
    /// <summary>
    /// Added to transform.position to give the ray origin. rayLength is the distance the ray is
    /// cast from there.
    /// </summary>
    public Vector3 offset;
    public float rayLength = 10f;
    /// <summary>
    /// LoadSkill clears and refills this one instance on every load, so each ActivateSkill applies
    /// the most recently loaded stats.
    /// </summary>
    public BulletBonus tempBul;
    /// <summary>
    /// Friendly casts upward and every other faction casts downward. Only Awake and
    /// SetFactionDirection set it.
    /// </summary>
    private Vector3 chargeDirection = Vector3.up;
    public Vector3 startingPOS;
    /// <summary>
    /// While goChampions is true, champStart and champLifetime hold the window's start time and
    /// length in seconds.
    /// </summary>
    public bool goChampions;
    public float champStart;
    public float champLifetime;
    public bool showBulletEffect=true;
    public Animator swordAnim;
    private int animNum;

    void Awake()
    {
        // Uses the faction value present at Awake. A faction assigned later needs
        // SetFactionDirection to turn the ray.
        if (faction=="Friendly")
            chargeDirection = Vector3.up;
        else
            chargeDirection = Vector3.down;
    }

	// Use this for initialization
	void Start ()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {
        
    }    

    /// <summary>
    /// Reads in the Skill for what it does, sets it to tempBullet.
    /// </summary>
    /// <param name="theskill"></param>
    public void LoadSkill(Skill theskill)
    {
        // Resets the sword animator before the new skill's animation number is applied in
        // ActivateSkill.
        if (swordAnim!=null)
            swordAnim.SetInteger("sword", 0);

        animNum = theskill.swordNum;
        tempBul.ClearStats();

        // Numbers below 16 index BulletStats directly, and 102 reuses entry 7. 103 is built
        // inline. Any other number leaves tempBul in its cleared state, since those skills use
        // their own handlers or ModifyStats.
        if (theskill.skillNum < 16)        
            tempBul.Clone(GodController.BulletStats[theskill.skillNum]);            
        else if (theskill.skillNum ==102)
            tempBul.Clone(GodController.BulletStats[7]);    //Its champ buster       
        else if (theskill.skillNum == 103)       
        {
            // A debuff that lowers speed by 10 over 7 seconds on enemy-targeted units (targetType
            // 0).
            tempBul.name = "dice-speedDOWN";
            tempBul.isBoon = false;
            tempBul.lifetime = 3f;
            tempBul.dieOnImpact = false;
            tempBul.targetType = 0;
            tempBul.bnsSpeed = -10f;
            tempBul.duration = 7f;
            tempBul.overTime = true;
            tempBul.fxNum = 8;
            tempBul.colorGroup = "orange";
        }              

        // These fields must be set before ActivateSkill runs, because it reads skillEffect and
        // skillnum rather than the Skill object.
        skillEffect = theskill.skillTarget;
        skillname = theskill.skillname;
        skillnum = theskill.skillNum;
        ActivateSkill();        

        // The sword animation set in ActivateSkill returns to 0 after 0.85 seconds.
        Invoke("ResetAnim", .85f);
    }

    /// <summary>
    /// Reorients the Skill Collider to face the proper direction, depending on the faction of the row.
    /// </summary>
    /// <param name="fac"></param>
    public void SetFactionDirection(string fac)
    {
        // Changes only the ray direction. The faction and enemyFaction strings used for tag
        // matching stay as they are.
        if (fac == "Friendly")
            chargeDirection = Vector3.up;
        else
            chargeDirection = Vector3.down;
    }

    
    void ResetAnim()
    {
        if (swordAnim!=null)
            swordAnim.SetInteger("sword", 0);
    }

    /// <summary>
    /// This activates a skill either around the skill icon, or instantiates the ballista. There are specific values here based on 
    /// the skillnum. 
    /// </summary>
    public void ActivateSkill()
    {
        if (GodController.gameType==GodController.GameType.Tutorial)
        GameController.current.TutorialSkillUsed();

        // animNum comes from the last LoadSkill, so a direct ActivateSkill call replays that
        // skill's animation.
        if (swordAnim != null)
            swordAnim.SetInteger("sword", animNum);

        if (skillnum == 99)
        {
            //Ballistas
            GameController.current.ActivateBallistas(20f, faction, columnNumber);
        }
        else if (skillnum == 100)
        {
            //Catapults
            GameController.current.ActivateCatapult(faction, 150, columnNumber, 50);
        }
        else if (skillnum == 101)
        {//Champions
            // Marks this row's tower to spawn a champion next.
            GameController.current.SetNextChampion(faction, columnNumber);
        }
        else if (skillnum==104)
        {//Tower Repair
            GameController.current.ActivateTowerRepair(faction, columnNumber);
        }
        else if (skillnum==108)
        {
            //Reinforcements. Adds 1 unit to the row they are in;
            if (GodController.gameType == GodController.GameType.Campaign)
            {
                // Reinforcements only count in Campaign and only while the row's tower still
                // exists. For example, columnNumber 2 with friendTower2 alive increments
                // friendCol[1]; TowerAI.RezUnit later spends that count.
                if (faction == "Friendly")
                {
                    if ((columnNumber == 1 && GameController.current.friendTower1 != null) || (columnNumber == 2 && GameController.current.friendTower2 != null) || (columnNumber == 3 && GameController.current.friendTower3 != null))
                        GodController.friendCol[columnNumber-1]++;
                }
                else
                {
                    if ((columnNumber == 1 && GameController.current.enemyTower1 != null) || (columnNumber == 2 && GameController.current.enemyTower2 != null) || (columnNumber == 3 && GameController.current.enemyTower3 != null))
                        GodController.enemyCol[columnNumber - 1]++;
                }
        }
        }
        else
        {
            RaycastHit[] hits;
            // Collects every collider along the ray, not just the first, so all units in the row
            // within rayLength are affected. The order of the hits is not relied on.
            hits = Physics.RaycastAll(transform.position + offset, chargeDirection, rayLength);
            for (int i = 0; i < hits.Length; i++)
            {
                if (skillEffect == 0 && hits[i].collider.tag == enemyFaction)
                {
                    //shrink, transform, enlarge, bonusHealth, bonusSpeed, boons, slow, stun, weaken, overTime
                    if (skillnum==102)                    
                    {                        
                        // Skill 102 only affects enemy units whose PlayerAI.isChampion is set.
                        if (hits[i].collider.gameObject.GetComponent<PlayerAI>().isChampion)                        
                        hits[i].collider.gameObject.GetComponent<PlayerAI>().InfectUnit(tempBul, showBulletEffect);                        
                    }
                    else                    
                    hits[i].collider.gameObject.GetComponent<PlayerAI>().InfectUnit(tempBul, showBulletEffect);
                }
                else if ((skillEffect == 0 && hits[i].collider.tag == enemyBoss) || (skillEffect == 2 && hits[i].collider.tag == enemyBoss))
                {
                    // Bosses are hit in mode 0 and mode 2 through BossElement rather than
                    // PlayerAI.
                    hits[i].collider.gameObject.GetComponent<BossElement>().InfectUnit(tempBul, showBulletEffect);
                }
                else if (skillEffect == 1 && hits[i].collider.tag == faction)
                {
                    // Skills 120 to 125 change stats directly instead of applying tempBul. Going
                    // by the inline comments, 1 leaves a stat unchanged and 1.2 raises it by 20%,
                    // while the fourth and fifth arguments add damage and armor.
                    if (skillnum==120)
                    {
                        //Damage up
                        hits[i].collider.gameObject.GetComponent<PlayerAI>().ModifyStats(1, 1, 1, 2, 0, true);
                    }
                    else if (skillnum == 121)
                    {
                        //Armor up
                        hits[i].collider.gameObject.GetComponent<PlayerAI>().ModifyStats(1, 1, 1, 0, 2, true); 
                    }
                    else if (skillnum == 122)
                    {
                        //attack buff
                        hits[i].collider.gameObject.GetComponent<PlayerAI>().ModifyStats(1.2f, 1, 1, 0, 0,  true);
                    }
                    else if (skillnum == 123)
                    {
                        //attack Speed buff
                        hits[i].collider.gameObject.GetComponent<PlayerAI>().ModifyStats(1, 1.2f, 1, 0, 0,  true);
                    }
                    else if (skillnum == 124)
                    {
                        //move speed buff
                        hits[i].collider.gameObject.GetComponent<PlayerAI>().ModifyStats(1, 1, 1.2f, 0, 0,  true);
                    }
                    else if (skillnum==125)
                    {
                        //super buff
                        hits[i].collider.gameObject.GetComponent<PlayerAI>().ModifyStats(1.2f, 1.2f, 1.2f, 2, 2, true);
                    }

                    else
                    hits[i].collider.gameObject.GetComponent<PlayerAI>().InfectUnit(tempBul, showBulletEffect);                   
                }
                else
                {
                    // Mode 2 applies tempBul to units of both factions. The continue skips the
                    // mine and boulder checks for that hit.
                    if (skillEffect == 2)//all effect
                    {                   
                        //shrink, transform, enlarge, bonusHealth, bonusSpeed, boons, slow, stun, weaken, overTime
                        if (hits[i].collider.tag == faction || hits[i].collider.tag == enemyFaction)
                        {
                            hits[i].collider.gameObject.GetComponent<PlayerAI>().InfectUnit(tempBul,showBulletEffect);
                            continue;
                        }        
                    }

                    //non-unit effects
                    if (skillEffect ==0 && hits[i].collider.tag == "Mine")
                    {
                        // Mining uses tempBul's miner flag, amount, faction and hit sound, so it
                        // depends on the stats loaded for this skill.
                        hits[i].collider.gameObject.GetComponent<MineCrystal>().MineIt(tempBul.isMiner, tempBul.amount, tempBul.faction, tempBul.hitSound);
                        //GO mining.                    
                    }
                    else if ((skillnum==13 ||skillnum==14) && hits[i].collider.tag == "Neutral")
                    {
                        // Only skills 13 and 14 damage boulders tagged Neutral.
                        hits[i].collider.gameObject.GetComponent<BoulderAI>().Damage(tempBul.isMiner, tempBul.isMiner, tempBul.hitSound, tempBul.faction, true);
                    }
                }
            }
        }
    }   

    /// <summary>
    /// An open window is extended rather than restarted. For example, with lifetime 10 active, a
    /// call with 5 makes it 15 seconds from the original champStart.
    /// </summary>
    void ActivateChampions(float lifetime)
    {
        if (goChampions)
        {
            champLifetime += lifetime;
        }
        else
        {
            goChampions = true;
            champStart = Time.time;
            champLifetime = lifetime;
            GameController.current.SetChampionSpawnRate(true, faction, columnNumber);            
        }
    }

    void ActivateKillChamp(string faction)
    {
        // A bnsHeal of -999999 over a 100-second overtime effect is enough to drain any champion
        // it lands on.
        BulletBonus kill = new BulletBonus
        {
            name = "dice-healthDOWN",
            isBoon = false,
            lifetime = 3f,
            dieOnImpact = false,
            targetType = 0,
            bnsHeal = -999999f,
            duration = 100f,
            overTime = true,
            fxNum = 10,
            colorGroup = "orange"
        };

        GameObject[] target;

        // The parameter shadows the field. "Friendly" targets Enemy-tagged objects, and any other
        // value targets Friendly-tagged ones.
        if (faction =="Friendly")        
            target = GameObject.FindGameObjectsWithTag("Enemy");        
        else        
            target = GameObject.FindGameObjectsWithTag("Friendly");

        foreach (GameObject who in target)
        {
            if (who.GetComponent<PlayerAI>().IsChampion())
            {
                who.GetComponent<PlayerAI>().InfectUnit(kill, false);
            }
        }

    }

    void FixedUpdate()
    {
        if (goChampions)
        {
            // For example, with champStart 10 and champLifetime 15, the window closes on the first
            // physics step after time 25 and restores the tower's normal champion rate.
            if (Time.time - champStart > champLifetime)
            {
                goChampions = false;
                champStart = champLifetime = 0;
                GameController.current.SetChampionSpawnRate(false, faction, columnNumber);                
            }
        }
    }


    /// <summary>
    /// Currently only used for spell effects, like Tailwind.
    /// </summary>
    /// <param name="bul"></param>
    public void UseBullet(BulletBonus bul)
    {
        RaycastHit[] hits;
        // The mask 1 << 9 limits hits to layer 9, the soldier layer in SpellBullet. Units of both
        // factions on that layer receive bul.
        hits = Physics.RaycastAll(transform.position + offset, chargeDirection, rayLength, 1 << 9);
        for (int i = 0; i < hits.Length; i++)      
        hits[i].collider.gameObject.GetComponent<PlayerAI>().InfectUnit(bul, true);          
    }
}
