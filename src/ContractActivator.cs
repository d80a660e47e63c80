/*
 * Runs the player's unlocked contracts during a match. Start gathers, in index order, each
 * contract whose contractUsed count is above zero and that is not a special event, and applies
 * tower HP boosts. CheckTimer then runs each second, counts seconds only while
 * GodController.UNDERWAY is set, and fires any contract whose next time has come. Firing a
 * contract shows an effect for 4 seconds and triggers the game action for that contract type.
 */
using UnityEngine;

public class ContractActivator : MonoBehaviour
{
    /// <summary>
    /// Indexed in step with GAMEUNLOCK.contractUsed, so it needs at least as many entries as that
    /// array.
    /// </summary>
    public Contract[] contracts;
    public Contract[] usedContracts;
    public GameObject showFX;

    int timeCounter;
    // Use this for initialization
    void Start()
    {
        showFX.SetActive(false);
        int number = CountActiveContracts();
        if (number == 0)
        {
            // The rest of Start still runs after this, so tower HP boosts apply even when there
            // are no timed contracts.
            this.gameObject.SetActive(false);
        }
        else
        {
            usedContracts = new Contract[number];
            FillContracts();
        }
        ActivateSpecialEvents();
        InvokeRepeating("CheckTimer", 0f, 1f);
    }

    void CheckTimer()
    {
        if (GodController.UNDERWAY)
        {
            timeCounter++;
            CheckForActivation();
        }

    }

    void CheckForActivation()
    {
        for (int i = 0; i < usedContracts.Length; i++)
        {
            // A contract fires once its next time is reached, then moves contractRepeat seconds
            // ahead: with contractStart 30 and contractRepeat 60 it fires at 30, 90 and 150. The
            // default repeat of 999999 makes a contract fire only once in a normal match.
            if (usedContracts[i].tempNextTime <= timeCounter)
            {
                usedContracts[i].tempNextTime = timeCounter + usedContracts[i].contractRepeat;
                ActivateContract(usedContracts[i].contractType);
            }
        }
    }

    int CountActiveContracts()
    {
        int count = 0;
        for (int i = 0; i < GodController.GAMEUNLOCK.contractUsed.Length; i++)
        {
            if (GodController.GAMEUNLOCK.contractUsed[i] > 0 && !contracts[i].specialEvent)
            {
                count++;
            }
        }
        return count;
    }

    void FillContracts()
    {
        int blah = 0;
        for (int i = 0; i < GodController.GAMEUNLOCK.contractUsed.Length; i++)
        {
            if (GodController.GAMEUNLOCK.contractUsed[i] > 0 && !contracts[i].specialEvent)
            {
                usedContracts[blah] = contracts[i];
                // tempNextTime is stored on the Contract component itself, so this also writes
                // into the entries of contracts.
                usedContracts[blah].tempNextTime = contracts[i].contractStart;
                blah++;
            }
        }
    }

    void ActivateSpecialEvents()
    {
        // Only one tower bonus applies: contract 17 triples starting HP and takes precedence, and
        // contract 14 doubles it only when 17 is not set.
        if (GodController.GAMEUNLOCK.contractUsed[17] > 0) //FL 3x Tower hp
        {
            ShowFX();
            if (GameController.current.friendTower1 != null)
            {
                GameController.current.friendTower1.GetComponent<TowerAI>().MultiplyStartingHP(3f);
            }
            if (GameController.current.friendTower2 != null)
            {
                GameController.current.friendTower2.GetComponent<TowerAI>().MultiplyStartingHP(3f);
            }
            if (GameController.current.friendTower3 != null)
            {
                GameController.current.friendTower3.GetComponent<TowerAI>().MultiplyStartingHP(3f);
            }
        }
        else if (GodController.GAMEUNLOCK.contractUsed[14] > 0) // Gold 2x Tower hp
        {
            ShowFX();
            if (GameController.current.friendTower1 != null)
            {
                GameController.current.friendTower1.GetComponent<TowerAI>().MultiplyStartingHP(2f);
            }
            if (GameController.current.friendTower2 != null)
            {
                GameController.current.friendTower2.GetComponent<TowerAI>().MultiplyStartingHP(2f);
            }
            if (GameController.current.friendTower3 != null)
            {
                GameController.current.friendTower3.GetComponent<TowerAI>().MultiplyStartingHP(2f);
            }
        }
    }

    void ShowFX()
    {
        showFX.SetActive(true);
        // Cancelling first restarts the 4-second timer, so the effect stays up until 4 seconds
        // after the latest activation.
        CancelInvoke("StopFXDisplay");
        Invoke("StopFXDisplay", 4f);
    }

    void ActivateContract(int num)
    {
        ShowFX();
        // Types with no case, such as 10 to 14, only show the effect.
        switch (num)
        {
            case 0: // MINE CART
                GameController.current.SetNextChampion("Friendly", 99);
                break;
            case 1: // BALLISTA VOLLEY
                GameController.current.RezBallistas(20f, 50, 1, "Friendly", 99);
                break;
            case 2: // SPEED!
                GameController.current.pudm.AddEffect(7);
                GameController.current.pumc.ActivateSpeed(0.15f, 10f, "Friendly");
                break;
            case 3: // RALLY!
                GameController.current.pumc.ActivateChampions(15f);
                break;
            case 4: // CATAPULT!
                GameController.current.ActivateCatapult("Friendly");
                break;
            case 5: // SEEDS!
                GameController.current.pudm.AddEffect(3);
                GameController.current.pumc.ActivateSlow(-10f, 7f, "Friendly");
                break;
            case 6: // LIFE-EXPIRIENCE!
                GameController.current.pudm.AddEffect(4);
                GameController.current.pumc.ActivateHeal(15f, 7f, "Friendly");
                break;
            case 7: // SCRIBBLE DOODLE INSIDE ATTACK
                PowerUpBonus pub = new PowerUpBonus();
                // The same PowerUpBonus instance is passed to both chest spawns.
                GameController.current.pumc.SpawnChest(pub);
                GameController.current.pumc.SpawnChest(pub);
                break;
            case 8: // ALCHEMY!
                GameController.current.pudm.AddEffect(5);
                GameController.current.pumc.ActivatePoison(-15f, 7f, "Friendly", false);
                break;
            case 9: // MINECART SWARM!
                GameController.current.RezBallistas(99999f, 50, 1, "Friendly", 99);
                break;
            case 15: // FL BALISTA VOLLEY
                GameController.current.RezBallistas(99999f, 50, 1, "Friendly", 99);
                break;

        }
    }

    void StopFXDisplay()
    {
        showFX.SetActive(false);
    }

    
    void Test()
    {
        // Sets up global state and marks contract 14 as used, which makes ActivateSpecialEvents
        // double tower HP when 17 is not also set.
        GodController.InitStartup();
        GodController.GAMEUNLOCK.contractUsed[14] = 1;
    }



}
