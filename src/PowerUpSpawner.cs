/*
 * A PowerUpSpawner manages 14 spawn slots, indexed into locations and tracked in done. Each spawn
 * method takes a slot from the caller or from FindEmpty, checks it out, then instantiates at
 * locations[slot]. Spawned power-ups free their slot through CheckInSlot when picked up or
 * expired. PayGold and SendBonus send rewards to the friendly controller, or to the enemy
 * controller outside Campaign, and play a sound. Start fills epuc only in TwoPlayer.
 */
using UnityEngine;

public class PowerUpSpawner : MonoBehaviour {
	const int CATAPULTNUM = 7;
	const int POISONNUM = 8;
	public GameObject[] powerUps;
	public GameObject powerupController;
	PowerUpMasterControl puc;
    public GameObject enemyPowerupController;
    PowerUpMasterControl epuc;
    public GameObject tutorialArrow;
	public Vector3[] locations;
	public float topRange = 6.913526f;
	public float botRange = 3.20461f;
	public AudioClip goldSound, chestSound;
	public GameObject trapObject;
	public Sprite[] trapIcons;
	public Sprite[] trapDirections;
	/// <summary>
	/// True means the slot is occupied; the size of 14 matches the 0–13 range that FindEmpty scans.
	/// </summary>
	public bool[] done = new bool[14];
	/// <summary>
	/// Indexed by the trap number chosen in SpawnTrap, giving the type passed to Trap.LoadTrap.
	/// </summary>
	public int[] trapTypes = { 11,9,3,8,7,10,4 };
	/// <summary>
	/// Trap numbers listed here take their direction sprite from the first 8 entries of
	/// trapDirections, and all others are offset by 8.
	/// </summary>
	public int[] harmfulTraps = { 3,4,5,6 };
	public GameObject[] runes;

	// Use this for initialization
	void Start () {
		puc = powerupController.GetComponent<PowerUpMasterControl>();
        if (GodController.gameType == GodController.GameType.TwoPlayer) {
            epuc = enemyPowerupController.GetComponent<PowerUpMasterControl>();
        }
	}

	public void PayGold (int amt, string faction) {
        if (faction == "Friendly") {
            puc.GetGold(amt);
        } else if (GodController.gameType != GodController.GameType.Campaign) {
            epuc.GetGold(amt);
        }
		AudioDirector.current.PlaySound (goldSound);
	}

	public void SendBonus (PowerUpBonus pu, string faction) {
		if (faction == "Friendly") {
			puc.SavePowerUp (pu); 
		} else if (GodController.gameType != GodController.GameType.Campaign) {
            epuc.SavePowerUp(pu);
        }
		AudioDirector.current.PlaySound (chestSound);
	}

	public void SpawnObject (PowerUpBonus pu, bool tutorial) {
		int numha = FindEmpty ();
		// When every slot is taken, nothing spawns and the request is dropped.
		if (numha < 0) {
			return;
		}
		CheckOutSlot (numha);
		GameObject puObject = Instantiate (pu.powerUpObject, locations[numha], Quaternion.identity) as GameObject;
		// Passes the slot index so the PowerUp can check it back in on pickup or expiry.
		puObject.GetComponent<PowerUp> ().SendStats (pu, numha);
		puObject.transform.parent = gameObject.transform;
        if (tutorial) {
			Quaternion newRot = Quaternion.Euler(0,0,180);
			// The tutorial arrow sits one unit below the power-up, turned 180° about z. It is
			// parented to the power-up, so it is destroyed along with it.
			GameObject puArrow = Instantiate (tutorialArrow, puObject.transform.position+Vector3.down, newRot) as GameObject;
			puArrow.transform.parent = puObject.transform;
		}
	}

    public void SpawnObjectTutorial(PowerUpBonus pu, float pos, int num)
    {
		int numha = num;
		if (numha < 0) {
			return;
		}
		CheckOutSlot (numha);
		GameObject puObject = Instantiate (pu.powerUpObject, locations[numha], Quaternion.identity) as GameObject;
		// The id of -1 makes the PowerUp's CheckInSlot a no-op, so slot num stays checked out
		// after this item is gone.
		puObject.GetComponent<PowerUp> ().SendStats (pu, -1);
		puObject.transform.parent = gameObject.transform;
	}

	public void SpawnTrap () {
		// A value of -1 asks for a random slot, trap and facing, and extra 0 selects a normal
		// directional trap.
		SpawnTrap (-1,-1,-1,0);
	}

	public void SpawnTrap (int pos, int num, int face) {
		SpawnTrap (pos,num,face,0);
	}

	public void SpawnRune (int type, int which, int uses, float timeramt, float traplifetime) {
		if (which < 0) {
			which = FindEmpty ();
		}
		if (which < 0) {
			return;
		}
		CheckOutSlot (which);
		GameObject runeObject = Instantiate (runes [type], locations[which], Quaternion.identity) as GameObject; 
		runeObject.GetComponent<Rune>().ConfigureRune (uses, timeramt, traplifetime);
	}

	public void SpawnPortalRunes (int type, int which, int which2, int uses, float timeramt, float traplifetime) {
		if (which < 0) {
			which = FindEmpty ();
		}
		if (which < 0) {
			return;
		}
		CheckOutSlot (which);
		Debug.Log ("WHICH1: "+which);
		Rune rune1;
		GameObject runeObject = Instantiate (runes [type], locations[which], Quaternion.identity) as GameObject; 
		rune1 = runeObject.GetComponent<Rune> ();
		rune1.ConfigureRune (uses, timeramt, traplifetime);

		if (which2 < 0) {
			which2 = FindEmpty ();
		}
		// If no second slot is found, the first rune is left configured with no sisterRune.
		if (which2 < 0) {
			return;
		}
		CheckOutSlot (which2);
		Debug.Log ("WHICH2: "+which2);
		Rune rune2;
		GameObject runeObject2 = Instantiate (runes [type], locations[which2], Quaternion.identity) as GameObject; 
		rune2 = runeObject2.GetComponent<Rune> ();
		// The two runes are linked both ways before the second is configured.
		rune1.sisterRune = rune2;
		rune2.sisterRune = rune1;
		rune2.ConfigureRune (uses, timeramt, traplifetime);
	}

	public void SpawnTrap (int pos, int num, int face, int extra) {
		// Traps never spawn in TwoPlayer games.
		if (GodController.gameType == GodController.GameType.TwoPlayer) {
			return;
		}
		int which;
		if (pos == -1) {
			which = FindEmpty ();
		}else {
			which = pos;
		}
		if (which < 0) {
			return;
		}
		CheckOutSlot (which);
		int whichTrap;
		if (num == -1) {
			// This picks a trap number from 0 to 6, and the facing below is picked from 0 to 7.
			whichTrap = Random.Range (0, 7);
		}else {
			whichTrap = num;
		}
		int whichFacing;
		if (face == -1) {
			whichFacing = Random.Range(0,8);
		}else {
			whichFacing = face;
		}
		int adda = 0;
		if (!IsTrapHarmful(whichTrap)) {
			// For a non-harmful trap with facing 3, the direction sprite is trapDirections[11].
			adda = 8; 
		}
		GameObject trapTest = Instantiate (trapObject, locations[which], Quaternion.identity) as GameObject;
		// Extra 1 and 2 override the chosen trap with the catapult or poison number. They pass no
		// direction sprite and 10f in place of the normal 30f.
		if (extra == 1) {
			whichTrap = CATAPULTNUM;
			trapTest.GetComponent<Trap>().LoadTrap(trapIcons[whichTrap],null,whichFacing,trapTypes[whichTrap],1f,which,10f,extra);
		}else if (extra == 2) {
			whichTrap = POISONNUM;
			trapTest.GetComponent<Trap>().LoadTrap(trapIcons[whichTrap],null,whichFacing,trapTypes[whichTrap],1f,which,10f,extra);
		}else {
			trapTest.GetComponent<Trap>().LoadTrap(trapIcons[whichTrap],trapDirections[whichFacing+adda],whichFacing,trapTypes[whichTrap],1f,which,30f, extra);
		}
		trapTest.transform.parent = gameObject.transform;
	}

	bool IsTrapHarmful (int num) {
		for (int i=0; i<harmfulTraps.Length; i++) {
			if (num == harmfulTraps[i]) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// When bossName is empty, the search starts at a random slot and steps forward, wrapping from
	/// 13 to 0, for at most 14 probes. For example, starting at 12 with 12 and 13 taken, it returns
	/// 0. During a boss fight, only slots 4, 5, 6, 11, 12 and 13 are tried, starting at a random
	/// one. In both cases it returns -1 when no free slot is probed.
	/// </summary>
	int FindEmpty () {
        if (GodController.bossName == string.Empty)
        {
            int add = 0;
            int rn = Random.Range(0, 14);
            while (add < 14)
            {
                add++;
                if (!done[rn])
                {
                    return rn;
                }
                else
                {
                    rn++;
                }
                if (rn > 13)
                {
                    rn = 0;
                }
            }
            return -1;
        }else {
            int[] numbs = new int[] {4,5,6,11,12,13};
            //trap locations during bossfight
            int add = 0;
            int rn2 = numbs[Random.Range(0, numbs.Length)];
            int rn = rn2;
            while (add < 14)
            {
                add++;
                if (!done[rn])
                {
                    return rn;
                }
                else
                {
                    rn2++;
                    if (rn2 < numbs.Length) {
                        rn = numbs[rn2];
                    }else {
                        rn2 = 0;
                        rn = numbs[rn2];
                    }
                }
            }
            return -1;
        }
	}

	public void CheckInSlot (int num) {
		// Negative ids, such as those of tutorial items, leave done untouched.
		if (num < 0) {
			return;
		}
		done [num] = false;
	}

	public void CheckOutSlot (int num) {
		if (num < 0) {
			return;
		}
		done [num] = true;
	}

	void Test () {
		for (int i=0; i<locations.Length; i++) {
			Instantiate (trapObject, locations[i],Quaternion.identity);
		}
	}
}
