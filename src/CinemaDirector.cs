/*
 * Plays a scripted cutscene. Start instantiates the TheaterMode prefab named by
 * GodController.cinemaName, and ProcessNext renders its current page. The layout number chosen by
 * TheaterMode selects which ChoiceContainer is shown: layout 0 shows a picture, layout 1 a name
 * card with colours and portrait, and higher layouts show one portrait per choice. Button handlers
 * advance TheaterMode and re-render only when NextPage returns true.
 */
using UnityEngine;

public class CinemaDirector : MonoBehaviour {

	public string testScene;

	public SpriteRenderer canvas;

	public TheaterMode tm;

	public ChoiceContainer[] cc;

	public GameObject[] characterTemplates;

	GameObject characterRezzed;
	GameObject characterRezzed2;

	int layerstyle = -1;

	public AudioClip swipeSound;



	// Use this for initialization
	void Start () {

		// Loads from Resources by name, so cinemaName must match a prefab under data/cinema.
		GameObject tmDummy = Instantiate(Resources.Load("data/cinema/" + GodController.cinemaName)) as GameObject;
		tm = tmDummy.GetComponent<TheaterMode>();

		ProcessNext();
	}

	public void ProcessNext()
	{

		// Page number is read before GetNextLayout, and every per-page lookup below uses this
		// value.
		int pageNum = tm.GetPageNum();

		HideAll();

		// Used directly as an index into cc, so it must be below cc.Length.
		layerstyle = tm.GetNextLayout();

		cc[layerstyle].totalContainer.SetActive(true);

		if (characterRezzed != null)
		{ Destroy(characterRezzed); }
		if (characterRezzed2 != null)
		{ Destroy(characterRezzed2); }

		
		Sprite tempCanvasImage = tm.GetMainPic(pageNum);
		// A null picture keeps the previous page's background.
		if (tempCanvasImage != null)
		{canvas.sprite = tempCanvasImage;}

		if (layerstyle == 1)
		{
			cc[layerstyle].characterName[0].text = tm.ShowCharacterName();

			Color tempColor = tm.GetNameCardColor(pageNum);
			// A colour with alpha 0 means no colour for this page, so the theatre default is used.
			if (tempColor.a != 0)
			{ cc[layerstyle].characterBox.defaultColor = cc[layerstyle].characterBox.hover = tm.GetNameCardColor(pageNum);}
			else
			{cc[layerstyle].characterBox.defaultColor = cc[layerstyle].characterBox.hover = tm.defaultCharacterColor;}

			tempColor = tm.GetDialogBoxColor(pageNum);
			if (tempColor.a != 0)
			{ cc[layerstyle].dialogBox.defaultColor = cc[layerstyle].dialogBox.hover = tm.GetDialogBoxColor(pageNum);}
			else
			{cc[layerstyle].dialogBox.defaultColor = cc[layerstyle].dialogBox.hover = tm.defaultDialogColor;}

			string PortraitName = tm.GetCharPortraitName();
			if (PortraitName != null)
			{characterRezzed = Instantiate(Resources.Load("data/characters/" + PortraitName ) ) as GameObject;}

			if (tm.GetCinemaPicName(pageNum) != string.Empty )
			{
				characterRezzed2 = Instantiate(Resources.Load("data/characters/" + tm.GetCinemaPicName(pageNum)) ) as GameObject;
			}
		}

		if (layerstyle == 0)
		{
			if (tm.GetCinemaPicName(pageNum) != string.Empty )
			{
				characterRezzed = Instantiate(Resources.Load("data/characters/" + tm.GetCinemaPicName(pageNum)) ) as GameObject;
			}
		}

		int chlen = tm.GetChoicesLength();
		// Per-choice portraits are set only for layouts above 1, and cc[layerstyle].portrait needs
		// at least chlen entries.
		if (layerstyle > 1)
		{
			for (int i = 0; i < chlen; i++)
			{
				cc[layerstyle].portrait[i].spriteName = tm.ShowCharacterPic(i);
			}
		}


		// Every layout fills one caption per choice, so dialogText also needs chlen entries.
		for (int i = 0; i < chlen; i++)
		{
			
			cc[layerstyle].dialogText[i].text = tm.ShowCaptionText(i);
		}
	}
	
	public void HideAll()
	{
		for (int i = 0; i < cc.Length; i++)
		{
			cc[i].totalContainer.SetActive(false);
		}

		if (characterRezzed != null)
		{ Destroy(characterRezzed); }
	}
	
	public void NextClick()
	{
		AudioDirector.current.PlayTap();
		// Choice 0 advances the page; the view rebuilds only when TheaterMode reports a change.
		bool resetDialog = tm.NextPage(0);
		if (resetDialog)
		{ cc[layerstyle].totalContainer.SetActive(false);
			ProcessNext();
		}
	}

	public void SelectOne()
	{
		AudioDirector.current.PlayClick();
		// The choice index is recorded as a global flag before the page advances with the same
		// index.
		tm.SetGlobalFlag(0);
		bool resetDialog = tm.NextPage(0);
		if (resetDialog)
		{ cc[layerstyle].totalContainer.SetActive(false);
			ProcessNext();
		}
	}
	
	public void SelectTwo()
	{
		AudioDirector.current.PlayClick();
		tm.SetGlobalFlag(1);
		bool resetDialog = tm.NextPage(1);
		if (resetDialog)
		{ cc[layerstyle].totalContainer.SetActive(false);
			ProcessNext();
		}
	}

	public void SelectThree()
	{
		AudioDirector.current.PlayClick();
		tm.SetGlobalFlag(2);
		bool resetDialog = tm.NextPage(2);
		if (resetDialog)
		{ cc[layerstyle].totalContainer.SetActive(false);
			ProcessNext();
		}
	}

	public void ActivateSkipButton()
	{
		AudioDirector.current.PlayClick();
		tm.EndCinema();
	}

	void Test()
	{ GodController.cinemaName = testScene;
		GodController.musicVolume = 0.0f;
	}
}
