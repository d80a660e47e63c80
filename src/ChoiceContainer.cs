/*
 * Groups the UI references for one dialogue layout; CinemaDirector picks an instance by layout
 * index.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ChoiceContainer
{
	public GameObject skipButton;
	public GameObject totalContainer;
	
	/// <summary>
	/// Indexed by choice number, parallel to dialogText.
	/// </summary>
	public UISprite[] portrait;
	
	public UILabel[] characterName;
	public UILabel[] dialogText;
	
	public UIButton characterBox;
	public UIButton dialogBox;
}
