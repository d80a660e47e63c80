/*
 * Drives a level-up row: the bar sprite through LevelUpBar, plus cost and bonus text.
 */
using UnityEngine;

public class LevelUpButtons : MonoBehaviour {

	public LevelUpBar levelUpBar;
	public TextMesh costText;
	public TextMesh altBar;

	// Use this for initialization
	void Awake () {
	
		// Starts with empty cost text.
		SetCost(string.Empty,Color.yellow);
	}

	public void SetLevels(int num)
	{ levelUpBar.SetSprite(num);}

	/// <summary>
	/// Writes the same text and colour to the parent TextMesh and to costText, keeping the pair in
	/// step.
	/// </summary>
	public void SetCost(string txt, Color col)
	{ costText.transform.parent.GetComponent<TextMesh>().text = txt;
		costText.transform.parent.GetComponent<TextMesh>().color = col;
		costText.text = txt;
	}

	public void SetBarNum(int txt)
	{ string barTxt = "+" + txt.ToString();
	  	altBar.transform.parent.GetComponent<TextMesh>().text = barTxt;
	     altBar.text = barTxt; }
}
