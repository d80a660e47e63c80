using UnityEngine;

/// <summary>
/// A power-up: its definition in GodController.PowerUpStats (number is its index there) and, once
/// cloned into one of the eight GodController slots, the slot itself. An initTime of 0 marks an
/// empty slot; a negative spriteNum shows no icon.
/// </summary>
[System.Serializable]
public class PowerUpBonus {

	public string name;
	public string description;
	public int number;
	public int spriteNum = -1;
	public int noticeNum;
	public GameObject powerUpObject;
	public float initTime;
	public float spawntime;
	public bool isCoin;
	public int coinAmt;
	public bool isBallista;
	public bool isYellows;
	public bool isChampionSpawn;
	public float speedDownAmt;
	public float healAmt;
	public bool isKillChamps;
	public float speedUpAmt;
	public bool isTowerRepair;
	public int catapultDmg;
	public int trapNum;

	public void Clone(PowerUpBonus other) {
		name = other.name;
		description = other.description;
		number = other.number;
		spriteNum = other.spriteNum;
		noticeNum = other.noticeNum;
		powerUpObject = other.powerUpObject;
		initTime = other.initTime;
		spawntime = other.spawntime;
		isCoin = other.isCoin;
		coinAmt = other.coinAmt;
		isBallista = other.isBallista;
		isYellows = other.isYellows;
		isChampionSpawn = other.isChampionSpawn;
		speedDownAmt = other.speedDownAmt;
		healAmt = other.healAmt;
		isKillChamps = other.isKillChamps;
		speedUpAmt = other.speedUpAmt;
		isTowerRepair = other.isTowerRepair;
		catapultDmg = other.catapultDmg;
		trapNum = other.trapNum;
	}

	/// <summary>
	/// Empties the slot: no name (so no icon is restored), no sprite, number 0 (so a campaign army
	/// does not keep it) and initTime 0.
	/// </summary>
	public void Clear() {
		name = null;
		description = null;
		number = 0;
		spriteNum = -1;
		noticeNum = 0;
		powerUpObject = null;
		initTime = 0f;
		spawntime = 0f;
		isCoin = false;
		coinAmt = 0;
		isBallista = false;
		isYellows = false;
		isChampionSpawn = false;
		speedDownAmt = 0f;
		healAmt = 0f;
		isKillChamps = false;
		speedUpAmt = 0f;
		isTowerRepair = false;
		catapultDmg = 0;
		trapNum = 0;
	}
}
