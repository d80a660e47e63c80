/*
 * Shows the pre-round banner and removes it on a timer. Start picks texts from GodController's
 * game type, battle type, level and difficulty and sets timeToDeath. FixedUpdate waits until
 * Time.time passes it, then marks the game underway in GameController, spawns deathFX and destroys
 * the announcer. On arcade level 1 with the tutorial on, two prompts play in turn through Invoke,
 * and Tutorial3 ends the banner either on schedule or when Update sees the skip button tapped.
 */
using UnityEngine;
using TMPro;

public class LevelAnnouncer : MonoBehaviour {

	public GameObject deathFX;
	public GameObject tutorialSwipe;
	public GameObject tutorialMatch;
	private GameObject tempGameObj;
	public float lifeTime = 5.0f;
	public string description = string.Empty;
	public TextMeshPro[] twoPlayerDesc;

	public TextMeshPro  levelText, levelNumText, descrText;
	private float timeToDeath;
	private float tut1Time = 5.0f;
	private float tut2Time = 6.0f;

	/// <summary>
	/// Indexed by GodController.difficulty together with diffTxt, so difficulty must stay within 0
	/// to 2.
	/// </summary>
	private string[] colTable = {"green","yellow","red"};
	NRinput NRi;

	void Start () {
		NRi = new NRinput();
		if (GodController.gameType == GodController.GameType.Arcade) {
			if (GodController.battleType == GodController.BattleType.Mining) {
					levelText.text = "<color=red><size=10>Level</size></color>\n\n";
					levelNumText.text = "<color=red><size=33>" + GodController.level.ToString() + "</size></color>";
					descrText.text = "<color=white><size=10>Mining Run</size>\nMine as much as you\ncan in 60 seconds\nbefore your towers fall!\nLaunch purple spells\nto mine them!</color>";
					// Mining banners stay 5 seconds longer than lifeTime, 10 seconds with the
					// default.
					timeToDeath = Time.time + lifeTime + 5f;
			}else{
						if(GodController.level == 40){
							levelText.text = "\n\n\n\n<color=red><size=20>FINAL\nLEVEL</size>";
							levelNumText.text = string.Empty;
							descrText.text = "<color="+colTable[GodController.difficulty]+">" + GodController.diffTxt[GodController.difficulty] + " Mode</color>";
							timeToDeath = Time.time + lifeTime;
						}else if(GodController.level == 1 && GodController.showTutorial){
							levelText.text = "<color=yellow><size=10>Level</size></color>\n\n";
							levelNumText.text = "<color=yellow><size=33>" + GodController.level.ToString() + "</size></color>";
							descrText.text = "<color="+colTable[GodController.difficulty]+">" + GodController.diffTxt[GodController.difficulty] + " Mode</color>";
							tempGameObj = Instantiate(tutorialMatch, transform.position + new Vector3(-3.1f, -3.4f, -1.5f), Quaternion.identity) as GameObject;
							tempGameObj.transform.parent = gameObject.transform;
							Invoke("Tutorial2", tut1Time);
							// Covers both prompts, 5 + 6 = 11 seconds; Tutorial3 can cut this
							// short by setting timeToDeath to now.
							timeToDeath = Time.time + tut1Time + tut2Time;
						}else{
							levelText.text = "<color=yellow><size=10>Level</size></color>\n\n";
							levelNumText.text = "<color=yellow><size=33>" + GodController.level.ToString() + "</size></color>";
							descrText.text = "<color="+colTable[GodController.difficulty]+">" + GodController.diffTxt[GodController.difficulty] + " Mode</color>";
				timeToDeath = Time.time + lifeTime;
			}
		}
		}else if(GodController.gameType == GodController.GameType.Campaign){
			// A campaign battle type not matched below leaves timeToDeath at its initial 0, so
			// FixedUpdate ends the banner on its first step.
			if (GodController.battleType == GodController.BattleType.Campaign) {
				if (GodController.bossName == string.Empty) {
					levelText.text = "<color=yellow><size=10>Campaign</size></color>\n\n";
					levelNumText.text = "<color=yellow><size=20>" + OverWorldDataLoader.camp.adventure.GetAreaStats() + "</size></color>";
					descrText.text = string.Empty;
				} else {
					levelText.text = "\n\n\n\n<color=red><size=20>FINAL\nBOSS</size>";
					levelNumText.text = string.Empty;
					descrText.text = "<size=10><color=red>" + GodController.bossName + "</color></size>\n\n\n\n\n\n\n\n";
				}
				timeToDeath = Time.time + lifeTime;
			}else if(GodController.battleType == GodController.BattleType.Quest){
				levelText.text = string.Empty;
				levelNumText.text = "<color=#00ffff><size=10>Artifact\nExpedition</size></color>\n\n";
				descrText.text = string.Empty;
				timeToDeath = Time.time + lifeTime;
			} else if (GodController.battleType == GodController.BattleType.Mining) {
				levelText.text = "<color=red><size=10>Level</size></color>\n\n";
				levelNumText.text = "<color=red><size=33>" + GodController.level.ToString() + "</size></color>";
				descrText.text = "<color=white><size=10>Mining Run</size>\nMine as much as you\ncan in 60 seconds\nbefore your towers fall!\nTap ores or launch purple\nspells to mine them!</color>";
				timeToDeath = Time.time + lifeTime+5f;
			}
		}else if(GodController.gameType == GodController.GameType.TwoPlayer){
			// Both twoPlayerDesc entries get the same text, so the array needs at least two
			// elements.
			for(int i=0;i<2;i++){
				// Match point when the last round is reached or either side is one win short: with
				// roundsToWin 3 and friendWins 2, 2+1 equals 3.
				if(GodController.level == GodController.numRounds || (GodController.friendWins+1 == GodController.roundsToWin) || GodController.enemyWins+1 == GodController.roundsToWin){
					twoPlayerDesc[i].text = "<color=red><size=20>MATCH\nPOINT</size></color>";
				}else{
					twoPlayerDesc[i].text = "<color=red><size=20>ROUND\n" + GodController.level.ToString() + "</size></color>";
				}
			}
			timeToDeath = Time.time + lifeTime;
		}
	}

	void Tutorial2(){
		Destroy(tempGameObj);
		tempGameObj = Instantiate (tutorialSwipe, transform.position + new Vector3 (-0.4f, -4.9f, -1.5f), Quaternion.identity) as GameObject;
		tempGameObj.transform.parent = gameObject.transform;
		// The swipe prompt lasts tut2Time, after which Tutorial3 removes it and ends the banner.
		Invoke ("Tutorial3", tut2Time);
	}

	void Tutorial3(){
		if (tempGameObj != null) {
			Destroy (tempGameObj);
		}
		// Setting timeToDeath to now makes the next FixedUpdate run the end sequence.
		timeToDeath = Time.time;
	}

	public void StopTutorial(){
		Tutorial3 ();
	}

	/// <summary>
	/// The same text goes to this TextMesh and to its parent's, but only the parent is recolored;
	/// the parent must carry a TextMesh.
	/// </summary>
	void TextWriter(TextMesh tm, string txt, Color col){
			tm.text = txt;
			tm.transform.parent.GetComponent<TextMesh>().text = txt;
			tm.transform.parent.GetComponent<TextMesh>().color = col;
	}

	void Update () {
		// A tap skips only if its ray from the main camera hits a collider that is both tagged
		// Button_Restart and named SkipTutorial.
		if (NRi.NRGetTouchDown()) {
			Ray ray = Camera.main.ScreenPointToRay (NRi.GetTouchLocation ());
			RaycastHit hit;
			if (Physics.Raycast (ray, out hit)) {
				if (hit.collider.tag == "Button_Restart" && hit.collider.name  == "SkipTutorial") {
					Tutorial3();
				}
			}
		}
	}

	void FixedUpdate () {
		if (Time.time > timeToDeath) {
			GameController.current.SetUnderway(true);
			if (GodController.gameType == GodController.GameType.Arcade || GodController.gameType == GodController.GameType.Campaign) {
				Instantiate (deathFX, transform.position + Vector3.back * 1.0f + Vector3.up * 1.0f, Quaternion.identity);
			}else if(GodController.gameType == GodController.GameType.TwoPlayer){
				// Two-player rounds get two effects: one turned 180 degrees about z above the
				// banner and an upright one 2.25 units below.
				Quaternion quat = Quaternion.Euler(0f, 0f, 180.0f);
				Instantiate (deathFX, transform.position + Vector3.back * 1.0f + Vector3.up * 1.0f, quat);
				Instantiate (deathFX, transform.position + Vector3.back * 1.0f + Vector3.down * 2.25f, Quaternion.identity);
			}
			Destroy (gameObject);
		}
	}
}
