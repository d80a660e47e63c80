/*
 * Serializable settings for one timed boss phase, applied by BossMaster.
 */
using UnityEngine;

[System.Serializable]
public class BossPhase  {
	public int timeToActivate;
	public float speedModifiers;
	public float bulletModifiers;
	public bool[] weaponsToMod;

}
