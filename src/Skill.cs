/*
 * Holds a skill's settings and its cooldown timing against an outside integer clock; ProcessTime
 * becomes non-negative once cooldown has passed since lastused.
 */
using UnityEngine;

public class Skill :MonoBehaviour 
{
	public string skillname;
	public string description;
	public int category;
	public int skillTarget;
	public bool ready;
	public bool isColumn;
	public Sprite skillPic;
	public int skillNum;
	public int cooldown;
	public int lastused;

	public int swordNum;
	public int bulletNum = -1; 
	public int trapRez = -1;
	public int powerUP = -1;

	void Awake()
	{
		// Starts half-cooled: cooldown 10 gives lastused -5, so ProcessTime(5) returns 0.
		lastused = cooldown / -2;
	}

	public int ProcessTime(int cooldownClock)
	{
		return cooldownClock - cooldown - lastused;
	}

	public void MakeClick(int timestamp)
	{
		lastused = timestamp;
		ready = false;
	}

	public void ForceReady()
	{
		// With lastused 0, ProcessTime reaches 0 once the clock reaches cooldown.
		lastused = 0;
	}
}
