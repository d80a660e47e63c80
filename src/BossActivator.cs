/*
 * Runs a once-per-second timer for a boss battle, starting ten seconds after Start, and disables
 * its object at once when no boss name is set. Every fifth tick it counts friendly troops. Once
 * none remain it stops counting and instead damages each surviving friendly tower every five
 * ticks. BossDamageIndicator pairs a sprite renderer with a color that PaintDamage applies.
 */
using UnityEngine;

public class BossActivator : MonoBehaviour {
	public AudioClip[] hitSounds;
	int currentTime;
	bool noMoreSoldiers;
	/// <summary>
	/// Starts far out so no tower is hurt until CheckForTroops finds no troops and resets this to
	/// 0, which makes the very next tick deal damage.
	/// </summary>
	int nextTowerKill = 999999;
	int TOWERKILLINTERVAL = 5; //every 5 seconds

	void Start() {
		if(GodController.bossName == string.Empty) { this.gameObject.SetActive(false); return; }
		InvokeRepeating("DoTimer", 10.0f, 1.0f);
	}

	void DoTimer() {
		currentTime++;
		if(noMoreSoldiers) {
			if(currentTime >= nextTowerKill) {
				HurtTower(200, 1);
				nextTowerKill = currentTime + TOWERKILLINTERVAL;
			}
			return;
		}

		//Check for Troops
		if(currentTime % 5 == 0) {
			// Troops are counted only on ticks divisible by five, such as 5, 10 and 15.
			if(CheckForTroops() < 1) {
				noMoreSoldiers = true;
				nextTowerKill = 0;
			}
		}
	}

	int CheckForTroops() {
		int count = 0;
		if(GameController.current.friendTower1 != null) { count += GodController.friendCol[0]; }
		if(GameController.current.friendTower2 != null) { count += GodController.friendCol[1]; }
		if(GameController.current.friendTower3 != null) { count += GodController.friendCol[2]; }
		// When the tower columns add up to zero, any object still tagged Friendly counts as one
		// troop, so the boss keeps waiting.
		if(count < 1) {
			GameObject go = GameObject.FindGameObjectWithTag("Friendly");
			Debug.Log("TROOP: "+go);
			if(go != null) { return 1; }
		}
		return count;
	}

	void HurtTower(int dmgToDo, int critToDo) {
		GameController.current.ShakeCamSmall();
		if(GameController.current.friendTower1 != null) {
			// Each tower gets its own random clip, so hitSounds must hold at least one clip for
			// the index to be valid.
			GameController.current.friendTower1.GetComponent<TowerAI>().Damage(dmgToDo, critToDo, 0, hitSounds[Random.Range(0, hitSounds.Length)]);
		}

		if(GameController.current.friendTower2 != null) {
			GameController.current.friendTower2.GetComponent<TowerAI>().Damage(dmgToDo, critToDo, 0, hitSounds[Random.Range(0, hitSounds.Length)]);
		}

		if(GameController.current.friendTower3 != null) {
			GameController.current.friendTower3.GetComponent<TowerAI>().Damage(dmgToDo, critToDo, 0, hitSounds[Random.Range(0, hitSounds.Length)]);
		}
	}
}

[System.Serializable]
public class BossDamageIndicator {
	public float percentage;
	public SpriteRenderer spriteRend;
	public Color spriteColor = Color.white;

	public void PaintDamage() {
		spriteRend.color = spriteColor;
	}
}
