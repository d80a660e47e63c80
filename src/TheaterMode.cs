using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Pages through cutscene entries; pageNum indexes cinemas, and any index outside the array ends
/// the cutscene.
/// </summary>
public class TheaterMode : MonoBehaviour {
	
	public int pageNum;
	public Cinema[] cinemas;
	public Color defaultDialogColor;
	public Color defaultCharacterColor;
	public CharacterTemplateContainer charTemplates;


	//Return Layout of next page
	public int GetNextLayout() {
		return GetLayout(pageNum);
	}


	//Returns portrait name for current page
	public string GetCharPortraitName() {
		// Maps the page's portrait enum to an asset name; unlisted values give an empty string.
		switch(cinemas[pageNum].charportrait) {
			case CharNames.EvilDwarf: 
				return "King Ragnar Ron";
			case CharNames.EvilGoblin: 
				return "EvilGoblin";
			case CharNames.GoblinGirl: 
				return "GoblinGirl";
			case CharNames.GoodDwarf: 
				return "Bart Gemshaker";
			case CharNames.PrinceEdgewyn: 
				return "GoodHuman";
			case CharNames.Grimlin: 
				return "Grimlin";
			case CharNames.JellyGirl: 
				return "JellyGirl";
			case CharNames.KingRedwhine: 
				return "KingDrunk";
			case CharNames.KingSaltpeter: 
				return "KingShort";
			case CharNames.LordWindy: 
				return "LordWindymere";
			case CharNames.ChampMaceboom: 
				return "ChampionGuy";
			case CharNames.ChampYada: 
				return "ChampionGuy2";
			case CharNames.Liveenya: 
				return "PrincessLiveenya";
			case CharNames.PurpleGuard: 
				return "PageBoy";
			case CharNames.Horn: 
				return "Horn";
			case CharNames.Sally: 
				return "Sally";
			case CharNames.LordTurtlemont: 
				return "Lord Turtlemont";
			case CharNames.WiseStranger: 
				return "Wise Stranger";
			case CharNames.Slimes: 
				return "Slime Sisters";
			case CharNames.Shrooms: 
				return "Shrooms";
			case CharNames.Titan: 
				return "Titan";
			case CharNames.Potty: 
				return "Potty";
			case CharNames.Toad: 
				return "Toad";
			case CharNames.CarnageCompany: 
				return "CarnageCompany";
			case CharNames.TotallyHuman: 
				return "TotallyHuman";
			case CharNames.Cthulu: 
				return "Elderslime";
			case CharNames.WizardKing: 
				return "WizardKing";
		}
		return string.Empty;
	}
	

	//Gets main character image for given page
	public Sprite GetMainPic(int num) {
		return cinemas[num].GetMainPic();
	}


	//Gets cinema picture based on given page
	public string GetCinemaPicName(int num) {
		return cinemas[num].GetCinemaPicName();
	}
	
	//Gets namecard text color
	public Color GetNameCardColor(int num) {
		return cinemas[num].GetNameCardColor();
	}
	
	//Gets dialog text color
	public Color GetDialogBoxColor(int num) {
		return cinemas[num].GetDialogBoxColor();
	}


	//Gets scene pattern
	public int GetLayout(int num) {
		return cinemas[num].layout;
	}
	
	//Gets the choice set length for this batch of pages
	public int GetChoicesLength() {
		return cinemas[pageNum].choices.Length;
	}

	//Grabs the text
	public string ShowCaptionText(int num) {
		// Uses the current page; num selects a caption within it.
		return cinemas[pageNum].ShowCaptionText(num);
	}


	//Gets the character's name for the name card
	public string ShowCharacterName() {
		return cinemas[pageNum].portraitName;
	}

	
	//Returns character pic image name for current page
	public string ShowCharacterPic(int num) {
		return cinemas[pageNum].ShowCharacterPic(num);
	}


	//Loads next page or ejects back to level
	public bool NextPage(int num) {
		// The next scene is read before pageNum changes, because afterwards pageNum may be out of
		// range.
		string nextScene = cinemas[pageNum].FindNextScene(num);
		pageNum = cinemas[pageNum].FindNextPage(num);
		// Any out-of-range page, negative or past the end, loads the scene chosen by the page just
		// left.
		if(pageNum >= cinemas.Length || pageNum < 0) {
			SceneManager.LoadScene(nextScene);
			return false;
		}
		return true;
	}

	//Ends cinema and loads the last page's next scene
	public void EndCinema() {
		// Always uses choice 0 of the last entry, whatever page is showing.
		string nextScene = cinemas[cinemas.Length-1].FindNextScene(0);
		SceneManager.LoadScene(nextScene);
	}

	public void SetGlobalFlag(int num) {
		cinemas[pageNum].SetGlobalFlag(num);
	}

	public int GetPageNum() {
		return pageNum;
	}
}
