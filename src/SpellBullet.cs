/*
 * A one-shot spell projectile that acts once and removes itself. LaunchBullet builds tempBul from
 * a BulletStats entry chosen by bulletType and sets the ray direction from the target faction. It
 * then infects that faction's soldiers and damages towers along the ray before destroying the
 * object. The direction follows SkillMove's convention: targeting Friendly casts downward and any
 * other faction casts upward.
 */
using UnityEngine;

public class SpellBullet : MonoBehaviour
{
    /// <summary>
    /// Values 0 to 3 choose the stats in LaunchBullet. Other values leave tempBul cleared.
    /// </summary>
    public int bulletType;
    public bool hitSoldier;
    public bool hitRock;
    public bool hitTower;
    public Vector3 chargeDirection;
    public Vector3 offset;
    string enemyFaction;
    public bool showBulletEffect = true;
    public float rayLength = 10f;
    /// <summary>
    /// Read only by bulletType 3, which passes it to the catapult call. SetColumn assigns it.
    /// </summary>
    public int column = 1;
    private const int SOLDIERLAYER = 9;
    private const int ROCKLAYER = 14;
    private const int TOWERLAYER = 10;
    public BulletBonus tempBul = new BulletBonus();



    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Used only for Spell effect Bullet, like Tailwind.
    /// </summary>
    /// <param name="enemyFaction"></param>
    public void LaunchBullet(string enemyFaction)
    {
        // Clearing first keeps stats from an earlier launch out of Clone's result.
        tempBul.ClearStats();

        if (bulletType == 0)
        {
            // Type 0 is entry 4 after ApplyBonuses(3), plus 150 damage. Type 3 uses the same base
            // with 250 instead.
            tempBul.Clone(GodController.BulletStats[4]);
            tempBul.ApplyBonuses(3);
            tempBul.damage += 150;
            showBulletEffect = true;
        }
        else if (bulletType == 1)
        {
            tempBul.Clone(GodController.BulletStats[10]);
            tempBul.ApplyBonuses(3);
            // Type 1 adds 5 more healing loss and 10 more seconds of duration to entry 10.
            tempBul.bnsHeal -= 5;
            tempBul.duration += 10;
            showBulletEffect = true;
        }
        else if (bulletType == 2)
        {
            tempBul.Clone(GodController.BulletStats[7]);
            showBulletEffect = true;
        }
        else if (bulletType == 3)
        {
            tempBul.Clone(GodController.BulletStats[4]);
            tempBul.ApplyBonuses(3);            
            tempBul.damage += 250;
            showBulletEffect = true;
            // Type 3 hands its damage to GameController's catapult for this column.
            GameController.current.ActivateCatapult(enemyFaction, tempBul.damage, column, 100);
            Destroy(gameObject);
        }


        SetFaction(enemyFaction);
        DrawArrow.ForDebug(transform.position + offset, chargeDirection * rayLength, Color.cyan, .25f, 20f);
        RaycastHit[] hits;
        hits = Physics.RaycastAll(transform.position + offset, chargeDirection, rayLength);
        for (int i = 0; i < hits.Length; i++)
        {
            // The literal 9 is the same layer as SOLDIERLAYER, and only hits tagged with the
            // target faction count.
            if (hits[i].collider.tag == enemyFaction && hits[i].collider.gameObject.layer == 9 && hitSoldier)
            {
                hits[i].collider.gameObject.GetComponent<PlayerAI>().InfectUnit(tempBul, showBulletEffect);
            }
            if (hits[i].collider.gameObject.layer==TOWERLAYER && hitTower && tempBul.damage>0)
            {
                // Towers take damage plus 100 with attacker code 99. TowerAI.Damage uses that code
                // to play the hit sound twice and to record the fireball medal on a kill.
                hits[i].collider.gameObject.GetComponent<TowerAI>().Damage(tempBul.damage + 100, tempBul.bnsCrit, 99,tempBul.hitSound);
            }
        }
        Destroy(gameObject);
    }

    public void SetColumn(int who)
    {
        column = who;
    }

    string ReverseFaction(string faction)
    {
        if (faction == "Friendly")
            return "Enemy";
        return "Friendly";
    }

    void SetFaction(string faction)
    {
        if (faction == "Friendly")
            chargeDirection = Vector3.down;
        else
            chargeDirection = Vector3.up;
    }
}
