/*
 * Describes one selectable level and decides whether the player may start it. Premium is checked
 * first, then lockNum is compared with the progress value from
 * GodController.GAMEUNLOCK.CheckUnlocked(9).
 */
using System;
using UnityEngine;

public class LevelChoice : MonoBehaviour
{
	public string levelName;

	public string[] filenames = new string[]{ string.Empty, string.Empty, string.Empty };

	public string description;

	public Sprite levelPic;

	public int armyNum;

    public bool requiresPremium = false;

	public int lockNum = -1;

	private void Start()
	{
		// Turns each "[N]" marker in the description into a line break, once at start.
		this.description = this.description.Replace("[N]", "\n");
	}

	public bool RequiresPremium(){
		return this.requiresPremium;
	}

	public bool IsUnlocked()
	{
		// With the default lockNum of -1, the level counts as unlocked whenever CheckUnlocked(9)
		// returns zero or more.
		return GodController.GAMEUNLOCK.CheckUnlocked(9) >= this.lockNum;
	}

	public int CheckAllowed(){

		// Premium is checked before the unlock state, so a premium level that is also locked
		// returns -1 to an unregistered player.
		if (this.RequiresPremium () && GodController.ISREGISTERED < 1) {
			return -1;
		} 
		else if (!this.IsUnlocked ()) {
			return -2;
		}
		return 1;

	}
		
    //return 1: allowed
	// return -1: need premium
	// return -2: still locked

	public string GetPremiumErrorText(){
		return "[FF0000]Please purchase Tower Rumble Premium to play this campaign![-]\n";
	}

	public string GetUnlockedErrorText(){
		return "[FF0000]Complete previous campaign to unlock this level.[-]\n";
	}
		

}
