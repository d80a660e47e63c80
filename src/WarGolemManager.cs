/*
 * Runs a golem round mode once GodController.UNDERWAY is true. LateUpdate counts frames, knocks
 * down the towers, spawns a pair of golems twice and, later, checks whether a side has no units
 * left. Each round deals 14 random runes onto coords and lasts roundTimer seconds. It then tallies
 * Decider runes to choose which side the mega attack hits, and the next round begins 10 seconds
 * after EndRound. megaSmasherLoyalty, liveRunes and places are shared between these delayed calls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WarGolemManager : MonoBehaviour {
	
	
	public Vector3[] coords;
	public GameObject[] runes;
	public bool started = false;
	public int minGood;
	public int maxGood = 3;
	public int minPoison = 3;
	public int maxPoison = 5;
	public int minDecider = 3;
	public int maxDecider = 5;

	public Animator megaAnimator;
	public int megaDmg = 1000;
	public int megaCrit = 1000;
	int megaSmasherLoyalty = 0;
	public AudioClip[] hitSounds;
	public AudioClip megaFireSound;
	public AudioClip towerExplodeSound;

	public GameObject[] pillarsToKill;
	public Animator[] towersToDestroy;
	public TowerAnimControl[] smokePillarsToMake;

	public GameObject spawnerFriendly;
	public GameObject spawnerEnemy;
	public GameObject golemFriendlyPrefab;
	public GameObject golemEnemyPrefab;

	int towerCounter = 0;
	int timekeeper = 0;
	int totalspawned = 0;
	bool gameover = false;
	/// <summary>
	/// Holds 14 prefab indexes into runes, from 0 to 3. Entry i is placed at coords[i], so coords
	/// needs at least 14 entries.
	/// </summary>
	int[] places = new int[] { -1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1 };	
	List<Rune> liveRunes = new List<Rune>();
	public float roundTimer = 30;
	public GameObject[] skullEffects;
	private Vector3 offset;
	private Vector3 offsetFriendly = new Vector3(0f, 0f, -0.05f);

	void Start () {
		
	}

	void LateUpdate () {
		if(GodController.UNDERWAY) {
			// The tower animation begins once timekeeper has passed 50 frames, and the first round
			// starts 3 seconds later.
			if(!started && timekeeper > 50) {
				started = true;
				StartTowerDestroyAnim ();
				Invoke("BeginRound",3f);
			}
			timekeeper++;
			// The first spawn happens at timekeeper 1 and the second at 101. After that,
			// CheckAlive runs every 100 frames from 1100.
			if(timekeeper > 100 * totalspawned && totalspawned < 2) {
				totalspawned++;
				SpawnUnits ();
			} else if(timekeeper > 1000 && timekeeper % 100 == 0) {
				CheckAlive();
			}
		}
	}

	void BeginRound () {
		AudioDirector.current.PlayBoom();		
		megaSmasherLoyalty = 0;
		DealRunes();

		Invoke("EndRound",roundTimer);
	}

	void SpawnUnits () {
		
		GameObject go = Instantiate(golemEnemyPrefab, spawnerEnemy.transform.position + offset, Quaternion.Euler(0,0,180)) as GameObject;
		go.GetComponent<PlayerAI>().rowRef = 2;
		// Each spawn shifts the next spawn's z slightly, so stacked golems get distinct depths.
		offset.z = offset.z + 0.00001f;

		go = Instantiate(golemFriendlyPrefab, spawnerFriendly.transform.position + offsetFriendly, Quaternion.identity) as GameObject;
		go.GetComponent<PlayerAI>().rowRef = 2;
		offsetFriendly.z = offsetFriendly.z - 0.00001f;
		
	}

	void EndRound () {
		// A positive tally makes the attack hit Enemy-tagged units. Zero or negative hits Friendly
		// ones. For example, 3 friendly and 4 other deciders give -1.
		if(CountDeciders() > 0) {
			megaSmasherLoyalty = 1;
			skullEffects[0].SetActive(true);
		} else {
			megaSmasherLoyalty = -1;
			skullEffects[1].SetActive(true);
		}

		KillAllRunes ();

		Invoke("MegaSmasherAnim",1f);
		Invoke("BeginRound",10f);
	}

	void StartTowerDestroyAnim () {
		AudioDirector.current.PlaySound(towerExplodeSound);
		for(int i = 0; i < pillarsToKill.Length; i++) {
			pillarsToKill[i].SetActive(false);
		}
		GameController.current.ShakeCam();
		// The first tower falls after 0.04–0.08 s. Each later tower falls 0.04–0.12 s after the
		// previous one.
		Invoke("KillSingleTower", UnityEngine.Random.Range(1f,2f) * 0.04f);
	}

	void KillSingleTower () {
		if(towerCounter < towersToDestroy.Length) {
			towersToDestroy[towerCounter].SetInteger("TowerState", 2);
			smokePillarsToMake[towerCounter].SpawnSmoke();
			towerCounter++;
			Invoke("KillSingleTower", UnityEngine.Random.Range(1f,3f) * 0.04f);
		}
	}

	void MegaSmasherAnim () {
		AudioDirector.current.PlaySound(megaFireSound);
		// The animator reads loyalty as 1 or -1. MegaSmasherDamage sets it back to 0.
		megaAnimator.SetInteger("firing",megaSmasherLoyalty);
		Invoke("MegaSmasherDamage",1f);
	}

	void MegaSmasherDamage () {
		megaAnimator.SetInteger("firing",0);
		GameObject[] gos;
		if(megaSmasherLoyalty > 0) {
			gos = GameObject.FindGameObjectsWithTag("Enemy");
		} else {
			gos = GameObject.FindGameObjectsWithTag("Friendly");
		}

		foreach(GameObject go in gos) {
			if(go != null) {
				// The integer Range excludes its upper bound, so the index always stays within
				// hitSounds.
				go.GetComponent<PlayerAI>().Damage(megaDmg, megaCrit, hitSounds[UnityEngine.Random.Range(0,hitSounds.Length)], 0);
			}
		}

	}

	void CheckAlive () {
		if(gameover == false) {
			int ecount = 0;
			GameObject[] gos = GameObject.FindGameObjectsWithTag("Enemy");
			int i;
			for(i = 0; i < gos.Length; i++) {
				ecount++;
			}
			// Enemies are checked first, so if both sides are empty the enemy towers are killed.
			// The gameover flag stops further checks.
			if(ecount < 1) {
				gameover = true;
				GameController.current.KillEnemyTowers();
				return;
			}
			gos = GameObject.FindGameObjectsWithTag("Friendly");
			int fcount = 0;
			for(i = 0; i < gos.Length; i++) {
				fcount++;
			}
			if(fcount < 1) {
				gameover = true;
				GameController.current.KillFriendlyTowers();
				return;
			}

		}		
	}

	public int CountDeciders () {
		int tally = 0;

		foreach(var rune in liveRunes) {
			// A Decider tagged "Friendly" adds one. Any other tag subtracts one.
			if(rune.runeType == Rune.types.Decider) {
				if(rune.tagValue == "Friendly") {
					tally++;
				}  else {
					tally--;
				}
			}
		}

		return tally;
	}
	
	private void KillAllRunes () {
		foreach (var rune in liveRunes) {
			if(rune != null) {
				rune.KillRune ();
			}
		}
		liveRunes.Clear ();
	}
	
	public void DealRunes() {

		// Fills places, shuffles it, then places the runes. The list is already empty after
		// KillAllRunes.
		PopulateRunes();
		ShuffleArray<int>( places );
		liveRunes.Clear ();
		PlaceRunes();
	}


	/// <summary>
	/// Integer Range excludes its maximum, hence the +1. For example, rolls of 2, 4 and 3 fill
	/// slots 0–1 with 0, slots 2–5 with 1 and slots 6–8 with 2. The remaining slots 9–13 get 3.
	/// </summary>
	public void PopulateRunes () {
		int total = 0;
		int roll = UnityEngine.Random.Range (minGood, maxGood+1);
		int i = 0;
		int m = 0;
		for(i = 0; i < roll; i++) {
			places[i] = 0;
			total++;
		}
		roll = UnityEngine.Random.Range (minPoison, maxPoison+1);
		m = total + roll;
		for(i = total; i < m; i++) {
			places[i] = 1;
			total++;
		}

		roll = UnityEngine.Random.Range (minDecider, maxDecider+1);
		m = total + roll;
		for(i = total; i < m; i++) {
			places[i] = 2;
			total++;
		}

		for(i = total; i < 14; i++) {
			places[i] = 3;
			total++;
		}
	}

	private void PlaceRunes () {
		for(int i = 0; i < places.Length; i++) {
			GameObject go = Instantiate(runes[places[i]], coords[i], Quaternion.identity) as GameObject;
			Rune rc = go.GetComponent<Rune>();
			liveRunes.Add(rc);
		}
	}



	/// <summary>
	/// Walks from the end and swaps each position i with a random index from 0 to i−1, so every
	/// visited position receives an element from earlier in the array.
	/// </summary>
	private void ShuffleArray<T>(T[] arr) {
		int i;
		for (i = arr.Length - 1; i > 0; i--) {
			int n = UnityEngine.Random.Range (0, i);
			T temp = arr [i];
			arr [i] = arr [n];
			arr [n] = temp;
		}
	}
}
