/*
 * Serializable data for one hint: its text, color and sprite.
 */
using UnityEngine;

[System.Serializable]
public class HintText {
	public string hintText { get; set; }
	public Color color;
	public Sprite spriteImg { get; set; }
}
