/*
 * Shows a skill's column-select prompt and hides it after timeout seconds. Enabling schedules
 * TimeOutArrow, and TimeOutCols cancels it, clears activeSkill, notifies smc and disables the
 * object. In a tutorial, a timeout that was not used in time reports a failed skill.
 */
using UnityEngine;

public class ColumnSelector : MonoBehaviour {

	public int columnNumber;
	public int activeSkill = -1;
	public SkillMasterControl smc;
	public TextMesh columnSelectText;
	public float timeout = 5f;
	void OnEnable() {
		Invoke ("TimeOutArrow",timeout);
	}

	public void SetSkill(int num, string nom, Color col){
		activeSkill = num;
		WriteText(columnSelectText,nom+"\nClick Column\nTo Select", col);
	}
	void TimeOutArrow(){
		TimeOutCols(false);
	}
	public void TimeOutCols(bool usedInTime){

		if (GodController.gameType == GodController.GameType.Tutorial && !usedInTime){
			GameController.current.TutorialSkillFailed();
		}
		CancelInvoke();
		activeSkill = -1;
		smc.KillSkillWait(); 
		gameObject.SetActive(false);

	}
	/// <summary>
	/// The text goes to tm and its parent's TextMesh, but only the parent takes the color.
	/// </summary>
	void WriteText(TextMesh tm, string txt, Color col){
		tm.text = txt;
		tm.transform.parent.GetComponent<TextMesh>().text = txt;
		tm.transform.parent.GetComponent<TextMesh>().color = col;
	}
}
