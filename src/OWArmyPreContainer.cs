/*
 * Shows one army's banner, portrait, level and three troop counts, and animates the shown counts
 * toward the live counts of the army in the shared loader. LoadArmyInfo fills in the fixed parts
 * and can seed the shown counts from the army's old values. Update then calls WriteValues every
 * frame while isActive, and WriteValues steps each count toward its target through CheckDelta.
 * Once no count moved in a frame and all three live counts are zero, it stops and marks the army
 * destroyed or defeated.
 */
using UnityEngine;

public class OWArmyPreContainer : MonoBehaviour {
	
	public TextMesh armyText;
	public SpriteRenderer bannerRend;
	public SpriteRenderer portraitRend;
	public TextMesh armyLevel;
	public TextMesh defeatedText;
	/// <summary>
	/// Counts now on screen, one per troop column; WriteValues moves them toward col1num, col2num
	/// and col3num step by step instead of jumping.
	/// </summary>
	public int[] tempCol = new int[3];
	public bool isActive = true;
	
	void OnEnable(){
		// Clears the defeat label on each enable, so a label KillArmy set earlier does not linger.
		WriteText(defeatedText, string.Empty, Color.red);
	}
	
	void Update () {
		if(isActive)WriteValues();
	}
	
	public void LoadArmyInfo (int num, bool isPre) {
		bannerRend.sprite = OverWorldDataLoader.camp.adventure.army.bannerImg;
		portraitRend.sprite = OverWorldDataLoader.camp.adventure.army.heroImg;
		WriteText(armyLevel, "Level "+OverWorldDataLoader.camp.adventure.army.armyLevel.ToString(), Color.yellow);
		// Only outside the preview: seeding from oldValues makes the display count from the old
		// totals to the current ones.
		if(!isPre){
			Debug.Log("SET ARMY");
			tempCol[0] = OverWorldDataLoader.camp.adventure.army.oldValues[0];
			tempCol[1] = OverWorldDataLoader.camp.adventure.army.oldValues[1];
			tempCol[2] = OverWorldDataLoader.camp.adventure.army.oldValues[2];
		}
		WriteValues();
	}
	
	/// <summary>
	/// Steps one shown count toward its target, where delta is shown minus target: down by 50, 10
	/// or 1 when above, up by 50, 20 or 1 when below. Example: shown 75 and target 0 give 25, 15,
	/// 5, 4 and then one less each frame.
	/// </summary>
	void CheckDelta(int delta, int armNum){
		
		if(delta > 50)tempCol[armNum] -= 50;
		else if(delta > 10)tempCol[armNum] -= 10;
		else if(delta >= 1)tempCol[armNum] -= 1;
		else if(delta < -50)tempCol[armNum] += 50;
		else if(delta < -20)tempCol[armNum] += 20;
		else if(delta <= -1)tempCol[armNum] += 1;
		
	}
	
	void WriteValues(){
		bool countsChanged = false;
		bool countsMoving = false;
		int delta = tempCol[0]- OverWorldDataLoader.camp.adventure.army.col1num;
		
		if(delta != 0){
			CheckDelta(delta, 0);
			countsChanged = true; countsMoving = true;
		}
			
		delta = tempCol[1]- OverWorldDataLoader.camp.adventure.army.col2num;
		
		if(delta != 0){
			CheckDelta(delta, 1);
			countsChanged = true;countsMoving = true;
		}
			
		delta = tempCol[2]- OverWorldDataLoader.camp.adventure.army.col3num;
		
		if(delta!=0){
			CheckDelta(delta, 2);
			countsChanged = true;countsMoving = true;
		}
		
		if(countsChanged)WriteText(armyText, tempCol[0].ToString()+" | "+tempCol[1].ToString()+" | "+tempCol[2].ToString(), Color.white);
		// Stops only after a frame in which no column moved, so the final zeros are already on
		// screen before the army is marked lost.
		if( !countsMoving &&
			OverWorldDataLoader.camp.adventure.army.col1num == 0 &&
			OverWorldDataLoader.camp.adventure.army.col2num == 0 &&
			OverWorldDataLoader.camp.adventure.army.col3num == 0){
				isActive = false;
				KillArmy(OverWorldDataLoader.camp.adventure.army.reserves);
		}
	}
	
	void KillArmy(int res){
		if(res == 0)WriteText(defeatedText, "DESTROYED", Color.red);
		else WriteText(defeatedText, "DEFEATED", Color.yellow);
		if(res == 0)WriteText(armyLevel, string.Empty, Color.white);
		else WriteText(armyLevel ,"Remain: "+res.ToString(), Color.grey);
		portraitRend.color = Color.grey;
		bannerRend.color = Color.grey;
	}
		
	/// <summary>
	/// Writes the same text to tm and to the TextMesh on its parent, but colours only the parent;
	/// the parent must carry a TextMesh.
	/// </summary>
	void WriteText(TextMesh tm, string txt, Color col){
		tm.transform.parent.GetComponent<TextMesh>().color = col;
		tm.transform.parent.GetComponent<TextMesh>().text = tm.text = txt;
	}
}
