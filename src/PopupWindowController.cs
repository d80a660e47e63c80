/*
 * Fills a popup's header text, header color and body, keeps a tutorial index for GetTut, and
 * destroys the popup on ClosePopup.
 */
using System;
using UnityEngine;

public class PopupWindowController : MonoBehaviour
{
	public void WritePopup(string header, Color headerColor, string body, bool tutPopup, int which)
	{
		this.headerText.text = header;
		this.headerText.color = headerColor;
		this.bodyText.text = body;
		this.whichTut = which;
        // This only turns the tutorial button on; a false tutPopup leaves the button as the prefab
        // has it.
        if (tutPopup) {
            this.tutorialButton.SetActive(true);
        }
	}

	public int GetTut()
	{
		return this.whichTut;
	}

	public void ClosePopup()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public TMPro.TextMeshPro headerText;

	public TMPro.TextMeshPro bodyText;

	public GameObject tutorialButton;

	private int whichTut;
}
