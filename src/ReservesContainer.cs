/*
 * Fills the hero and banner sprites and two labels from the current campaign army when started,
 * showing the name with its level in brackets, for example "Name [3]", and the reserves count. The
 * four garrison methods return false without changing anything.
 */
using UnityEngine;

public class ReservesContainer : MonoBehaviour {

	public SpriteRenderer heroImg;
	public SpriteRenderer bannerImg;
	public TextMesh armyName;
	public TextMesh reservesText;
	public int num;


	void Start () {
		UpdateVars();
	}

	void UpdateVars() {
		heroImg.sprite = OverWorldDataLoader.camp.adventure.army.heroImg;
		bannerImg.sprite = OverWorldDataLoader.camp.adventure.army.bannerImg;
		WriteText(armyName, OverWorldDataLoader.camp.adventure.army.lname+" ["+OverWorldDataLoader.camp.adventure.army.armyLevel.ToString()+"]", Color.yellow);
		WriteText(reservesText, OverWorldDataLoader.camp.adventure.army.reserves.ToString(), Color.white);
	}

	/// <summary>
	/// Writes the same text to this mesh and to its parent's TextMesh. The color goes only to the
	/// parent, and black means the color is left as it is.
	/// </summary>
	void WriteText(TextMesh tm, string txt, Color col) {
		if(col != Color.black)
			tm.transform.parent.GetComponent<TextMesh>().color = col;
		tm.text = tm.transform.parent.GetComponent<TextMesh>().text = txt;
	}

	public bool RemoveGarrison() {
		return false;
	}

	public bool RemoveGarrisonAll() {
		return false;
	}
	
	public bool AddGarrison() {
		return false;
	}

	public bool AddGarrisonAll() {
		return false;
	}
}
