/*
 * Serializable record of a condition's name, description, text and shader colors, extra image and
 * tutorial redirect name.
 */
using UnityEngine;

[System.Serializable]
public class ConditionsList {
	public string conditionName;
	public string conditionDesc;
	public Color textColor;
	public Color shaderColor;
	public GameObject extraImg;
	public string tutorialRedirectName;
}
