/*
 * Spawns a soldier prefab at offset above this object, rotated 180 degrees, and gives it the tower
 * row number. With soloOnly set, it refuses while a spawned unit still exists. The gate animator
 * closes on each request and reopens once FixedUpdate sees that the spawned unit has been
 * destroyed.
 */
using UnityEngine;

public class BossSpawner : MonoBehaviour {
    public GameObject[] spawnSoldier;
    public Vector3 offset;
    public GameObject spawnedUnit;
	public bool soloOnly = true;
	public Animator gateAnim;
	private bool hasSpawned;

	// Use this for initialization
	void Start () {
        offset = new Vector3(0.0f, 1.0f, -0.1f);
	}
	
    private void Test() { SpawnUnit(0, 2); }

    void FixedUpdate() {
		if (hasSpawned) {
			if (spawnedUnit == null) {
				hasSpawned = false;
				if (gateAnim) { gateAnim.SetBool("gate", true); }
			}
		}
    }
	
	//towerNumber makes it so the unit doesn't change container unnecessarily
    public void SpawnUnit(int num, int towerNumber) {
		if (gateAnim) { gateAnim.SetBool("gate", false); }
		if (soloOnly && spawnedUnit != null) { 
			return;
		}
        spawnedUnit = Instantiate(spawnSoldier[num], transform.position + offset, Quaternion.Euler(0, 0, 180.0f)) as GameObject;
		spawnedUnit.GetComponent<PlayerAI>().rowRef = towerNumber;
        offset.z += 0.00001f;
        hasSpawned = true;
    }

}
