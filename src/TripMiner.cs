/*
 * A two-sided tripwire. Each side stays armed while its status is 1 and casts a ray left or right
 * every physics step; an Enemy or EnemyBoss hit drops that side to 0. When both sides are 0 it
 * plays its death effect and deals overwhelming damage to the listed friendly towers, then asks
 * GameController to re-check the game. On Start it also checks out its power-up slots in the left
 * spawner.
 */
using UnityEngine;

public class TripMiner : MonoBehaviour {

    /// <summary>
    /// Indexed by side status, so it needs entries for at least 0 and 1.
    /// </summary>
    public Sprite[] statusSprites;
    public SpriteRenderer leftLightRender;
    public SpriteRenderer rightLightRender;

    public SpriteRenderer leftLight;
    public SpriteRenderer rightLight;

    /// <summary>
    /// Values 0–2 select friendTower1–3; other values are ignored.
    /// </summary>
    public int[] towerNumbers;

    public StaggerAnimation deathFX;

    public int[] checkOutSlots;

    public int leftStatus = 1;
    public int rightStatus = 1;
    public float rayLength = 1.5f;

    public Vector3 leftVector = new Vector3(-1f, 0f, 0f);
    public Vector3 rightVector = new Vector3(1f, 0f, 0f);

    public AudioClip explosion;

    // Use this for initialization
    void Start () {
        ShowLights();

        if(checkOutSlots.Length > 0)
        {
            CheckOutPowerUpSlots();
        }
    }

    void CheckOutPowerUpSlots()
    {
        var PowerUpSpawner = GameController.current.powerUpSpawnerL.GetComponent<PowerUpSpawner>();
        for(var i = 0; i < checkOutSlots.Length; i++)
        {
            PowerUpSpawner.CheckOutSlot(checkOutSlots[i]);
        }
    }

    private void FixedUpdate()
    {

        // A side that has dropped to 0 stops casting, so each side trips once.
        if (leftStatus == 1)
        {
            RayCastCheck(0);
        }

        if (rightStatus == 1)
        {
            RayCastCheck(1);
        }


    }

    void RayCastCheck(int direction)
    {
        Vector3 thisVector;
        if (direction == 0)
        {
            thisVector = leftVector;
        }
        else
        {
            thisVector = rightVector;
        }



        RaycastHit hit;
        bool hitting = Physics.Raycast(transform.position, thisVector, out hit, rayLength);
        if (hitting)
        {
            if (hit.collider.tag == "Enemy" || hit.collider.tag == "EnemyBoss")
            {
                if (direction == 0)
                {
                    ChangeLeftStatus(0);
                }
                else
                {
                    ChangeRightStatus(0);
                }
            }
        }
        DrawArrow.ForDebug(transform.position, thisVector * rayLength, Color.cyan, 0.25f, 20.0f);
    }

    void ShowLights()
    {

        var t = leftStatus;
        leftLightRender.sprite = leftLight.sprite = statusSprites[t];

        t = rightStatus;
        rightLightRender.sprite = rightLight.sprite = statusSprites[t];
    }

    public void ChangeLeftStatus(int val)
    {
        leftStatus = val;
        ShowLights();

        CheckForDead();
    }

    public void ChangeRightStatus(int val)
    {
        rightStatus = val;
        ShowLights();

        CheckForDead();
    }

    public void CheckForDead()
    {
        if(leftStatus == 0 && rightStatus == 0)
        {
            KillTripMiner();
        }
    }

    public void KillTripMiner()
    {

        if (deathFX != null)
        {
            deathFX.gameObject.SetActive(true);
            deathFX.PlaySequence(0);
            // Destruction is scheduled only when deathFX exists; without it the object stays in
            // the scene.
            Invoke("EndDeath", 5f);
        }



        //KILLS UNITS IN TOWER LANE
        if (towerNumbers.Length > 0)
        {
            // Each listed tower takes 999999 damage.
            for (var i = 0; i < towerNumbers.Length; i++)
            {
                switch (towerNumbers[i])
                {
                    case 0:
                        GameController.current.friendTower1.GetComponent<TowerAI>().Damage(999999, 99999, 1, explosion);
                        break;
                    case 1:
                        GameController.current.friendTower2.GetComponent<TowerAI>().Damage(999999, 99999, 1, explosion);
                        break;
                    case 2:
                        GameController.current.friendTower3.GetComponent<TowerAI>().Damage(999999, 99999, 1, explosion);
                        break;
                }
                
            }
            GameController.current.GameCheck();
        }
    }

    void EndDeath()
    {
        Destroy(gameObject);
    }

    void Test()
    {

        // Trips only the left side; CheckForDead kills only if the right side is already 0.
        ChangeLeftStatus(0);

    }


}
