/*
 * Keeps one set of campaign results in PlayerPrefs, under keys built from a prefix plus army,
 * campaign and difficulty joined by dashes (army 2, campaign 3, difficulty 1 gives
 * "CAMPRECturns2-3-1"). LoadRecords fixes that key triple and reads the values, and SaveRecords
 * writes all five back under the same keys. Each setter changes one field and saves everything at
 * once. GetRecords turns the fields into display text.
 */
using UnityEngine;

[System.Serializable]
public class CampaignRecords {
	public int difficulty;
	public int army;
	public int campaign;
	public float completionTime;
	public int turnsUsed;
	public int finalArmyLevel;
	public int goldEarned;
	public int totalCasualties;

	/// <summary>
	/// Call this before any setter or SaveRecords, because the key fields it assigns pick where
	/// values are written. Missing keys give 99 turns and 99999 casualties, and 0 for the rest.
	/// </summary>
	public void LoadRecords(int thearmy, int thecampaign, int dif){
		army = thearmy;
		campaign = thecampaign;
		difficulty = dif;
		completionTime = PlayerPrefs.GetFloat("CAMPRECcompletion" + army+"-"+campaign+"-"+difficulty,0);
		turnsUsed =PlayerPrefs.GetInt("CAMPRECturns"+army+"-"+campaign+"-"+difficulty,99);
		finalArmyLevel = PlayerPrefs.GetInt("CAMPRECfinalArmyLevel"+army+"-"+campaign+"-"+difficulty,0);
		goldEarned =PlayerPrefs.GetInt("CAMPRECgold"+army+"-"+campaign+"-"+difficulty,0);
		totalCasualties = PlayerPrefs.GetInt("CAMPRECcasualties"+army+"-"+campaign+"-"+difficulty,99999);

		return;
	}
	public void SaveRecords(){

		PlayerPrefs.SetFloat("CAMPRECcompletion" + army+"-"+campaign+"-"+difficulty,completionTime);
		PlayerPrefs.SetInt("CAMPRECturns"+army+"-"+campaign+"-"+difficulty,turnsUsed);
		PlayerPrefs.SetInt("CAMPRECfinalArmyLevel"+army+"-"+campaign+"-"+difficulty,finalArmyLevel);
		PlayerPrefs.SetInt("CAMPRECgold"+army+"-"+campaign+"-"+difficulty,goldEarned);
		PlayerPrefs.SetInt("CAMPRECcasualties"+army+"-"+campaign+"-"+difficulty,totalCasualties);
		// Flushes PlayerPrefs to disk at once, not only on a normal quit.
		PlayerPrefs.Save();
		return;
	}
	public string GetRecords(){
		// Cuts the time to whole seconds, so 125.7 shows as "2:05".
		int seconds = (int)completionTime;
		return "Completion Time: " + string.Format("{0}:{1:00}", seconds / 60, seconds % 60)
			+ "\nTurns Used: " + turnsUsed
			+ "\nFinal Army Level: " + finalArmyLevel
			+ "\nGold Earned: " + goldEarned
			+ "\nTotal Casualties: " + totalCasualties + "\n";
	}

	/// <summary>
	/// Overwrites the value without comparing it to the stored one.
	/// </summary>
	public void SetCompletionTime(float amt){
		completionTime = amt;
		SaveRecords();
	}
	public void SetTurnsUsed(int amt){
		turnsUsed = amt;
		SaveRecords();
	}
	public void SetFinalArmyLevel(int amt){
		finalArmyLevel = amt;
		SaveRecords();
	}
	public void SetGoldEarned(int amt){
		goldEarned = amt;
		SaveRecords();
	}
	public void SetTotalCasualties(int amt){
		totalCasualties = amt;
		SaveRecords();
	}
}
