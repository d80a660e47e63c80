/*
 * Plays a scripted list of combat events against GameController. Each CombatSequence entry holds a
 * firing time, an action type, a quantity and three extra values. ActivatorSequence starts ticking
 * five seconds after Start, once per second, and fires the current entry when its running counter
 * reaches that entry's seconds, then moves on. The counter is never reset, so seconds are
 * cumulative from the first tick and entries must be listed in ascending order; at most one entry
 * fires per tick. The timer stops after the last entry.
 */
using UnityEngine;

[System.Serializable]
public class CombatSequence {
	public int seconds; // Seconds until the event occurs
	public int type;
	public int qty; // Customization for how many may spawn
	public bool randomo; // Customization for spawning a 1-qty random amount
	/// <summary>
	/// -1 means unset; RandoColumn writes -1 into the two columns it does not pick.
	/// </summary>
	public int var1 = -1;
	public int var2 = -1;
	public int var3 = -1;
}

public class ActivatorSequence : MonoBehaviour {
	public CombatSequence[] sequence;
	private int internaltimer;
	private int seqIndex;
	private int seqLength;

	public GameObject FXholder;
	public AudioClip activateSound;

	void Start () {
		// The array needs at least one entry, since the first tick reads sequence[0].
		seqLength = sequence.Length;
		InvokeRepeating("ProcessTimer", 5, 1f);
	}

	void ProcessTimer() {
		internaltimer += 1;
		// Example: entries at 3, 3 and 10 fire on ticks 3, 4 and 10, that is 7, 8 and 14 seconds
		// after Start.
		if(internaltimer >= sequence[seqIndex].seconds) {
			if(sequence[seqIndex].type == 1) {
				if(sequence[seqIndex].randomo) {
					// The integer Range excludes its maximum, so this picks 1 through qty; qty 4
					// gives 1 to 4.
					GameController.current.SpawnTrapCatapult(Random.Range(1,sequence[seqIndex].qty+1));
				}
				else {
					GameController.current.SpawnTrapCatapult(sequence[seqIndex].qty);
				}
			}
			else if(sequence[seqIndex].type == 2) {
				if(sequence[seqIndex].randomo) {
					GameController.current.ActivateTraps(Random.Range(1,sequence[seqIndex].qty+1));
				}
				else {
					GameController.current.ActivateTraps(sequence[seqIndex].qty);
				}
			}
			else if(sequence[seqIndex].type == 3) {
				for(int i = 0; i < sequence[seqIndex].qty; i++) {
					// Each catapult picks 1, 2 or 3 independently.
					GameController.current.ActivateCatapult("Enemy",75,Random.Range(1,4),50);
				}
			}
			else if(sequence[seqIndex].type == 4) {
				if(sequence[seqIndex].randomo) {
					// Each RandoColumn call overwrites var1 to var3 on this entry, so with several
					// calls only the last random pick reaches ActivateColumnModifiers; the change
					// also stays in the array.
					RandoColumn(10);
				}
				if(sequence[seqIndex].qty > 1) {
					RandoColumn(10);
				}
				if(sequence[seqIndex].qty > 2) {
					RandoColumn(10);
				}
				GameController.current.ActivateColumnModifiers(sequence[seqIndex].var1,sequence[seqIndex].var2,sequence[seqIndex].var3);
			}
			else if(sequence[seqIndex].type == 5) {
				if(sequence[seqIndex].randomo) {
					GameController.current.SpawnTrapPoison(Random.Range(1,sequence[seqIndex].qty+1));
				}
				else {
					GameController.current.SpawnTrapPoison(sequence[seqIndex].qty);
				}
			}
			else if(sequence[seqIndex].type == 6) {
				GameController.current.SpawnTrapCoin(sequence[seqIndex].qty);
			}
			else if(sequence[seqIndex].type == 7) {
				GameController.current.powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnRune(0,sequence[seqIndex].qty,sequence[seqIndex].var1,sequence[seqIndex].var2,sequence[seqIndex].var3);
			}
			else if(sequence[seqIndex].type == 8) { // enemy time
				GameController.current.powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnRune(1,sequence[seqIndex].qty,sequence[seqIndex].var1,sequence[seqIndex].var2,sequence[seqIndex].var3);
			}
			else if(sequence[seqIndex].type == 9) { // random
				// Odds: the type 0 rune 5%, traps 45%, the type 1 rune 5%, and catapult and poison
				// traps 22.5% each.
				int rando1 = Random.Range(0,2);
				if(rando1 == 0) {
					int rando2 = Random.Range(0,10);
					if(rando2 == 0) {
						GameController.current.powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnRune(0,-1,-1,-1f,-1f);
					}
					else {
						GameController.current.ActivateTraps(sequence[seqIndex].qty);
					}
				}
				else {						
					int rando3 = Random.Range(0,10);
					if(rando3 == 0) {
						GameController.current.powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnRune(1,-1,-1,-1f,-1f);
					}
					else {						
						int rando4 = Random.Range(0,2);
						if(rando4 == 0) {
							GameController.current.SpawnTrapCatapult(sequence[seqIndex].qty);
						}
						else {
							GameController.current.SpawnTrapPoison(sequence[seqIndex].qty);
						}
					}
				}
			}
			else if(sequence[seqIndex].type == 10 || sequence[seqIndex].type == 12) { // soul portal sequence // 12 = soul portal instant // AD PORTAL
				int random1 = Random.Range(0,8);
				// random1 falls in 0 to 7 and random2 in 8 to 14; qty 0 sends -1 for both.
				int random2 = Random.Range(8,15);
				int type = 4;
				if(sequence[seqIndex].type == 12) {
					type = 5;
				}
				if(sequence[seqIndex].qty == 0) {
					random1 = random2 = -1;
				}
				GameController.current.powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnPortalRunes(type,random1,random2,sequence[seqIndex].var1,sequence[seqIndex].var2,sequence[seqIndex].var3);
			}
			else if(sequence[seqIndex].type == 11) { // mines
				GameController.current.powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnRune(2,sequence[seqIndex].qty,sequence[seqIndex].var1,sequence[seqIndex].var2,sequence[seqIndex].var3);
			}
			else if(sequence[seqIndex].type == 13) { // infect dice with doom
				DeployDoom();
			}
			else if(sequence[seqIndex].type == 14) { // trio catapults
				GameController.current.ActivateCatapult("Enemy",sequence[seqIndex].var1,1,sequence[seqIndex].var2);
				GameController.current.ActivateCatapult("Enemy",sequence[seqIndex].var1,2,sequence[seqIndex].var2);
				GameController.current.ActivateCatapult("Enemy",sequence[seqIndex].var1,3,sequence[seqIndex].var2);
			}
			else if(sequence[seqIndex].type == 15) { // nano multi column sequences
				if(sequence[seqIndex].randomo) {
					RandoColumn(sequence[seqIndex].qty);
				}
				GameController.current.ActivateColumnModifiers(sequence[seqIndex].var1,sequence[seqIndex].var2,sequence[seqIndex].var3);
			}

			seqIndex++;
			// Stops the tick after the final entry, so no index past the end is read.
			if(seqIndex > seqLength-1) {
				CancelInvoke();
			}
		}
	}

	void RandoColumn(int val) {
		// Range(1, 4) yields 1 to 3, so exactly one column gets val and the other two get -1.
		int which = Random.Range(1,4);
		if(which == 1) {
			sequence[seqIndex].var1 = val;
			sequence[seqIndex].var2 = sequence[seqIndex].var3 = -1;
		}
		else if(which == 2) {
			sequence[seqIndex].var2 = val;
			sequence[seqIndex].var1 = sequence[seqIndex].var3 = -1;
		}
		else if(which == 3) {
			sequence[seqIndex].var3 = val;
			sequence[seqIndex].var2 = sequence[seqIndex].var1 = -1;
		}
	}

	public void DeployDoom() {
		// Targets are the Friendly-tagged objects present at this moment; each needs a PlayerAI
		// component, and all receive the same BulletBonus instance.
		GameObject[] units = GameObject.FindGameObjectsWithTag("Friendly");
		var options = new BulletBonus
      	{
	        name = "dice-doom",
	        isBoon = false,
			lifetime = 10.0f,
			dieOnImpact = false,
	        targetType = 0, // players
	        bnsHeal = -1f,
	        duration = 10.0f,
	        overTime = true,
	        fxNum = 10, // purple smoker
	        colorGroup = "orange",
	        isDoom = true
      	};
      	// The effect prefab and sound are optional; a null one is skipped.
      	if(FXholder) {
      		Instantiate(FXholder,Vector3.zero,Quaternion.identity);
      	}
      	if(activateSound) {
			AudioDirector.current.PlaySoundUnlimited(activateSound);
      	}

      	foreach (GameObject unit in units) {
      		unit.GetComponent<PlayerAI>().InfectUnit(options,false);
      	}
      	GameController.current.pudm.AddEffect(13);
	}
}
