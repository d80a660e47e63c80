using UnityEngine;

// A container class for each character element that can appear on Theatre Mode Cinema panels.
// Contains all information customizable for a style element - palette, name, character graphic.
[System.Serializable]
public class CharacterTemplate
{
	public	string	portraitName;	// character name written above dialog box
	public	Color	nameCardColor;	// faded to flat color, start of gradient surrounding name
	public	Color	dialogBoxColor;	// box behind main dialog
	public	string  characterSpriteName;	// visible character art
}

// Maintains an array of CharacterTemplates. Singleton per Theater/TheatreMode scene.
public class CharacterTemplateContainer : MonoBehaviour
{
	/// <summary>
	/// Indexed through GodController.GetCharacterNumber from each page's CharNames value.
	/// </summary>
	public CharacterTemplate[] charTemplates;	// each color/name/art combination needed for the scene sequence
}
