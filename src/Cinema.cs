using UnityEngine;

// A container class for each "page" of a Cinema in the Theater.
// A page displays a filled rect for the character dialog, holding a faded character surface, and dialog text.
// The next page is determined by which button is touched, at the bottom of the dialog box.
public class Cinema : MonoBehaviour
{
	public	int		layout;				// 0 - fullscreen view of prerendered cinema screencap
										// 1 - character dialog in a box w/ a modular character graphic 
//left
	public	Sprite		mainpic;					// full art of camera view, if available   	left
    public  CharNames    charportrait;               // which element num the character is at in the switch statement/theatermode list

// right
	public	string		portraitName;		// character name written above dialog box   right
	public	Color		nameCardColor;		// faded to flat color						right
	public	Color		dialogBoxColor;		// box behind dialog						right

	public	GameObject	characterArt;		// visible character art					right
	public	Vector3		charLocation		= Vector3.zero;		// art offset on charSlot	right
	public	Vector3		charRotation		= Vector3.zero;		// art offset on charSlot	right
	
    public  Choices[]       choices;            // array containing positional info for buttons, etc

	private TheaterMode tm;
	
	public string	cinemaPicName;

	void Awake()
	{
		// Only dialog pages (layout 1) need a TheaterMode parent. Colours always come from the
		// character template and overwrite inspector values. The name is only filled in when left
		// blank.
		if (layout == 1)
		{
			tm = transform.parent.gameObject.GetComponent<TheaterMode>();
			
			if (portraitName == string.Empty)
				portraitName = tm.charTemplates.charTemplates[GodController.GetCharacterNumber(charportrait)].portraitName;
				
			nameCardColor = tm.charTemplates.charTemplates[GodController.GetCharacterNumber(charportrait)].nameCardColor;
			
			dialogBoxColor = tm.charTemplates.charTemplates[GodController.GetCharacterNumber(charportrait)].dialogBoxColor;
		}
	}

    //returns pic for main overlay
    public Sprite GetMainPic()
    {
        return mainpic;
    }

	public string GetCinemaPicName()
	{
		return cinemaPicName;
	}

	//returns caption text
	public string ShowCaptionText(int num)
	{
		return choices[num].captionText;
	}
	
	//gets color for name card frame at the top of the dialog box
	public Color GetNameCardColor()
	{
		return nameCardColor;
	}
	
	//gets color for dialog box, the rect passages of text are on
	public Color GetDialogBoxColor()
	{
		return dialogBoxColor;
	}
	
	//returns the number of the next page in the theater
	public int FindNextPage(int num) 
    {
		return choices[num].gotoCinema;
    }
	
	//returns only if this is a cinemapage that leads to a scene transition
	public string FindNextScene(int num)
	{
		return choices[num].gotoScene;
	}

	//returns character portrait graphic name
	public string ShowCharacterPic(int num)
	{
		return choices[num].characterSprite;
	}

	//sets an on function
	public void SetGlobalFlag(int num)
	{
		// A negative flag index means no flag. A non-zero increment takes priority over setting
		// the absolute amount.
		int tmp = choices[num].setglobalflag;
		if (tmp >= 0)
		{
			Debug.Log("SET GLOBAL FLAG "+ tmp + " to : "+ choices[num].setglobalflagAmt);
			if (choices[num].setglobalflagincrement != 0)
				GodController.globalFlags[tmp] += choices[num].setglobalflagincrement;
			else
				GodController.globalFlags[tmp] = choices[num].setglobalflagAmt;
		}	
	}
}
