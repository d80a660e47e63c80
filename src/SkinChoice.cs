/*
 * Serializable data for one skin: display name, shown object, skin number and unlock number.
 */
using UnityEngine;

[System.Serializable]
public class SkinChoice {
	public string skinName;
	public GameObject skinObj;
	public int skinNum;
	public int unlockNum;
}
