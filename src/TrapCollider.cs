/*
 * Directional hit zone owned by a Trap. While active, it casts a ray each frame from the parent's
 * position along every chargeDirection. The first unit tagged Friendly, Enemy or EnemyBoss gets a
 * BulletBonus from the rune, or from GodController.BulletStats at the trap's trapType. The zone
 * then switches itself off.
 */
using UnityEngine;

public class TrapCollider : MonoBehaviour {

	public Trap mother;
    
	public Vector3[] chargeDirection;
	public bool isEnabled;
    public float rayLength = 1.5f;

    // Update is called once per frame
    void Update()
    {
        if(isEnabled)
        {
            for (int i = 0; i < chargeDirection.Length; i++)
            {
                RayCastCheck(chargeDirection[i]);

            }
        }
        

    }


    void RayCastCheck(Vector3 charge)
    {
        RaycastHit hit;
        bool hitting = Physics.Raycast(transform.parent.position, charge, out hit, rayLength);

        if (hitting)
        {

          

            if (hit.collider.tag == "Friendly" || hit.collider.tag == "Enemy" || hit.collider.tag == "EnemyBoss") {
                
                // A fresh BulletBonus is filled per hit, so the unit is not handed the shared
                // stats object itself.
                BulletBonus newBonus = new BulletBonus();
                if (mother.theRune != null)
                {
                    newBonus.Clone(mother.theRune.bullet);
                }
                else
                {
                    newBonus.Clone(GodController.BulletStats[mother.trapType]);
                }


                    // Bosses are always infected. Otherwise targetType 0 hits any unit, 1 only
                    // units whose tag equals faction, and 2 only units whose tag differs.
                    if (hit.collider.tag == "EnemyBoss")
                {
                    hit.collider.gameObject.GetComponent<BossElement>().InfectUnit(newBonus, true);
                }
                else if (newBonus.targetType == 0)
                {
                    hit.collider.gameObject.GetComponent<PlayerAI>().InfectUnit(newBonus, true);
                }
                else if (hit.collider.tag == newBonus.faction && newBonus.targetType == 1)
                {
                    hit.collider.gameObject.GetComponent<PlayerAI>().InfectUnit(newBonus, true);
                }
                else if (hit.collider.tag != newBonus.faction && newBonus.targetType == 2)
                {
                    hit.collider.gameObject.GetComponent<PlayerAI>().InfectUnit(newBonus, true);
                }
               

                // The zone closes after any qualifying tag, even when the target rules skipped
                // infection.
                gameObject.SetActive(false);
			}
            
            
        }
        DrawArrow.ForDebug(transform.parent.position, charge * rayLength, Color.cyan, 0.25f, 20.0f);
    }

    /// <summary>
    /// isEnabled follows the active state, and Trap.ShowTraps is what activates the zone.
    /// </summary>
    void OnEnable()
    {
        isEnabled = true;
    }

    void OnDisable()
    {
        isEnabled = false;
    }


}
