/*
 * Serializable data for one choice option: targets, a global flag change, costs and an override.
 * gotoCinema and setglobalflag start at -1.
 */
using UnityEngine;

[System.Serializable]
public class Choices {
	public int gotoCinema = -1;
	public int setglobalflag = -1;
	public int setglobalflagAmt;
	public int setglobalflagincrement;
	public Sprite buttonpic;
	public string characterSprite;
	public string captionText;
	public string gotoScene = string.Empty;
	public int goldcost;
	public int turncost;
	public int specialevent;
	public Campaign campaignOverride;
}
