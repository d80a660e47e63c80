/*
 * Holds a column's LevelUpBar buttons and count text, with no behaviour of its own.
 */
using UnityEngine;
using TMPro;

public class SoldierColumnManager : MonoBehaviour {
	public LevelUpBar[] buttons;
	public TextMeshPro countText;
}
