/*
 * Component describing one quest map: name, location, known flag, sprites, victory space and its
 * map spaces.
 */
using UnityEngine;

public class QuestMap : MonoBehaviour {
	public string mapName; 
	public int locationNum;
	public bool isKnown;
	public string	questDescription;
	public int questType;

	
	public int victorySpace;
	public Sprite backGroundSpriteName;
	public Sprite mapSpriteName;
	public MapSpace[] mapSpaces;
}
