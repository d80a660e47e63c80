/*
 * Shows the high-score screen: an arcade page and five campaign pages, each viewed at one of three
 * difficulties and picked by two wrapping indices. Start loads every campaign record, prepares
 * GodController's hall-of-fame data, then draws the current page. Each left or right handler steps
 * one index, redraws through DisplayCategory and plays a tap. DisplayCategory fills the labels
 * either from GodController's arcade arrays or from one campRecords entry.
 */
using UnityEngine;

public class HallofFameDirector : MonoBehaviour
{
	string[] DIFFICULTIES = new string[] { "[00FF00]Difficulty: Easy[-]", "[FFFF00]Difficulty: Medium[-]", "[FF6666]Difficulty: Hard[-]"};
	const int TOTALARMIES = 1;
	const int TOTALCAMPAIGNS = 5;
	private int difficultyIndex;
	private int gameTypeIndex;
	/// <summary>
	/// Flattened as army, campaign, difficulty: index = army*15 + campaign*3 + difficulty, so one
	/// army gives 15 slots.
	/// </summary>
	public CampaignRecords[] campRecords = new CampaignRecords[TOTALARMIES * TOTALCAMPAIGNS * 3];
	

	public UILabel bodyText;
	public UILabel headerText;
	public UILabel difficultyText;
	public Color[] textColor;
	public AudioClip clickSound;

	void Start ()
	{
		if (MedalSystem.current != null)
			MedalSystem.current.AnalyticsReportScreen ("High Scores");

		LoadRecords();
		ClearAll();
		GodController.InitHallofFame();
		DisplayCategory();
	}

	void Test()
	{
		GodController.InitHallofFame();
	}

	void DisplayCategory()
	{
		ClearAll();
		WriteText(difficultyText, DIFFICULTIES[difficultyIndex], Color.white);
		if (gameTypeIndex == 0 && difficultyIndex < 3) {
			WriteText(headerText, "[FF0000]Arcade Mode[-]", Color.white);
			ShowScores(difficultyIndex);
		}else if(gameTypeIndex > 0){
			WriteText(headerText, "[FFFF00]Campaign 1-" + gameTypeIndex.ToString() + "[-]", Color.white);
			ShowCampaignScores ();
		}
	}

	void WriteDescription(TextMesh tt, string txt, Color color)
	{
		tt.transform.parent.GetComponent<TextMesh>().color = color;
		tt.transform.parent.GetComponent<TextMesh>().text = txt;
		tt.text = txt;
	}
	
	/// <summary>
	/// Only the header and difficulty labels are emptied; bodyText keeps its text until ShowScores
	/// or ShowCampaignScores overwrites it.
	/// </summary>
	void ClearAll()
	{
		WriteText(headerText, string.Empty, Color.white);
		WriteText(difficultyText, string.Empty, Color.white);
	}

	void ShowCampaignScores(){
		// Campaign pages start at 1, so one is subtracted before flattening: campaign 2 on Medium
		// gives (2-1)*3+1 = 4, the slot LoadRecords filled with LoadRecords(2, 2, 1).
		WriteText(bodyText,campRecords[((gameTypeIndex-1)*3)+difficultyIndex].GetRecords() , textColor[difficultyIndex]);
	}

	void ShowScores(int ind)
	{
		if(ind < 3){
			// Fastest time is cut to whole seconds and split into minutes and zero-padded seconds,
			// so 125.7 shows as 2:05.
			WriteText(bodyText, "Best Score: " + GodController.AThighestScore[ind] + 
					"\nHighest Level: " + GodController.ATlevelReached[ind]
					+ "\nMost Gold: " + GodController.ATmostGoldCollected[ind] +
				    "\nMost Towers: " + GodController.ATtowersDestroyed[ind] +
			          "\nMost Total Victories: " + GodController.ATtotalVictories[ind] +
				    "\nFastest Level: " + string.Format("{0}:{1:00}", ((int)GodController.ATfastestTime[ind]/60), ((int)GodController.ATfastestTime[ind]%60)), textColor[ind]);
		}
	}

	public void HandleGametypeLeft()
	{
		gameTypeIndex --;
		if (gameTypeIndex < 0) {
			// The cycle is 0 for arcade and 1 to 5 for campaigns; going past 5 would index beyond
			// campRecords.
			gameTypeIndex = 5;
		}
		
		DisplayCategory();
		AudioDirector.current.PlayTap();
	}
	public void HandleGametypeRight()
	{
		gameTypeIndex ++;
		if (gameTypeIndex > 5) {
			gameTypeIndex = 0;
		}
		
		DisplayCategory();
		AudioDirector.current.PlayTap();
	}

	public void HandleDifficultyLeft()
	{
		difficultyIndex --;
		if (difficultyIndex < 0) {
			difficultyIndex = 2;
		}

		DisplayCategory();
		AudioDirector.current.PlayTap();
	}
	public void HandleDifficultyRight()
	{
		difficultyIndex ++;
		if (difficultyIndex > 2) {
			difficultyIndex = 0;
		}
		
		DisplayCategory();
		AudioDirector.current.PlayTap();
	}

	public void HandleBack()
	{
		AudioDirector.current.PlayBoom();
		GodController.LoadLevel("StartGame");
	}
	
	
	public void HandleWorldwide()
	{
		AudioDirector.current.PlayBoom();
		// Invoke finds DoWorldwide by its name after half a second, so renaming that method stops
		// the call without any error.
		Invoke("DoWorldwide", 0.5f);
	}

	public void HandleAchievement()
	{
		AudioDirector.current.PlayBoom();
		Invoke("DoAchievement", 0.5f);
	}

	void DoWorldwide(){
		MedalSystem.current.ShowLeaderboards();
	}

	void DoAchievement()
	{
		MedalSystem.current.ShowAchievements();
	}

	void LoadRecords(){
		for (int i = 0; i < TOTALARMIES; i++){
			for (int j = 0; j < TOTALCAMPAIGNS; j++){
				for (int k = 0; k < 3; k++){
					campRecords[(i*(TOTALCAMPAIGNS*3))+(j*3)+k].LoadRecords(j+1, j+1, k);
				}
			}
		}
	}

	void WriteText(UILabel uil, string txt, Color col){
		uil.color = col;
		uil.text = txt;
	}
}
