/*
 * PowerUp objects sit under a PowerUpSpawner and each holds one of its numbered location slots. A
 * pickup either pays gold or forwards a bonus to that spawner, adds to the arcade score, frees its
 * slot and destroys itself. It is triggered by a CommandBullet entering the trigger, which credits
 * the bullet's faction, or by ActivateTrap, which credits Friendly. Outside the tutorial, an
 * unclaimed one frees its slot and vanishes after lifetime seconds. SendStats must run after
 * spawning so that trapID names the slot to free.
 */
using UnityEngine;

public class PowerUp : MonoBehaviour {
	public PowerUpBonus pup;
	/// <summary>
	/// Guards against a second trigger paying out again before Destroy takes effect at the end of
	/// the frame.
	/// </summary>
	bool used;
	public int trapID = -1;
	public float lifetime = 15f;

	// Use this for initialization
	void Start () {
		if (GodController.gameType != GodController.GameType.Tutorial) {
			Invoke ("DeRezSpawn", lifetime);
		}
	}
	
	void OnTriggerEnter (Collider col) {
		if (col.gameObject.tag == "CommandBullet" && !used) {

			if (GodController.gameType == GodController.GameType.Tutorial) {
				GameController.current.TutorialGotPowerup();
			}

			used = true;
			//perform powerup stuff
			//add to array in the controller of stats
			if (pup.isCoin) {
				if (pup.coinAmt<1) {
					// Integer Random.Range excludes the upper bound, so an unset coin pays 1 or 2.
					pup.coinAmt = Random.Range (1,3);
				}
				transform.parent.gameObject.GetComponent<PowerUpSpawner>().PayGold (pup.coinAmt, col.gameObject.GetComponent<BulletCommand>().faction);
				GodController.arcScore += pup.coinAmt;
			}else {
				// Non-coin pickups score 10 per difficulty step, counting from 1; for example,
				// difficulty 2 gives 30.
				GodController.arcScore += 10*(GodController.difficulty+1);
				transform.parent.gameObject.GetComponent<PowerUpSpawner>().SendBonus (pup, col.gameObject.GetComponent<BulletCommand>().faction);
			}
			transform.parent.gameObject.GetComponent<PowerUpSpawner>().CheckInSlot (trapID);
			Destroy (gameObject);

		}
	}

	public void SendStats (PowerUpBonus pu, int num) {
		pup.Clone(pu);
		trapID = num;
	}

	void DeRezSpawn () {
		transform.parent.gameObject.GetComponent<PowerUpSpawner>().CheckInSlot(trapID);
		Destroy (gameObject);
	}

	public void ActivateTrap () {

		if (GodController.gameType == GodController.GameType.Tutorial) {
			GameController.current.TutorialGotPowerup();
		}

		used = true;
		//perform powerup stuff
		//add to array in the controller of stats
		if (pup.isCoin) {
			if (GodController.gameType == GodController.GameType.Campaign) {
				// In Campaign this always replaces any preset amount with 1 or 2 plus the army's
				// goldfind.
				pup.coinAmt = Random.Range (1,3)+(OverWorldDataLoader.camp.adventure.tempArmy.goldfind);
			}else if (pup.coinAmt<1) {
				pup.coinAmt = Random.Range (1,3);
			}
			transform.parent.gameObject.GetComponent<PowerUpSpawner>().PayGold (pup.coinAmt, "Friendly");
			GodController.arcScore += pup.coinAmt;
		}else {
			GodController.arcScore += 10*(GodController.difficulty+1);
			transform.parent.gameObject.GetComponent<PowerUpSpawner>().SendBonus (pup, "Friendly");
		}
		transform.parent.gameObject.GetComponent<PowerUpSpawner>().CheckInSlot (trapID);
		Destroy (gameObject);

	}

	public void SetID (int num) {
		trapID = num;
	}

}
