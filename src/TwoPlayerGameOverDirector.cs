/*
 * Shows the final results of a two-player match in three steps one second apart, then resets
 * GodController.level to 0. The headline texts are for the friendly side and the eheadline texts
 * are the enemy side's mirror of them. Two seconds after Start the menu button appears. Tapping it
 * or pressing Escape loads "StartGame".
 */
using UnityEngine;
using TMPro;

public class TwoPlayerGameOverDirector : MonoBehaviour {
	
	public TextMeshPro[] headline;
	public TextMeshPro[] eheadline;
	NRinput NRi;
	public GameObject menuButton;
	public GameObject sparksTop;
	public GameObject sparksBot;

	void Awake () {
		NRi = new NRinput();
	}
	void Start () {
	
		// The button appears after the last results step, which runs about two seconds after
		// Start.
		Invoke("ShowMenuButton", 2);
		Clear();
		Phase1 ();
	}

	void ShowMenuButton () {
		menuButton.SetActive(true);
	}

	void Update () {
		if(NRi.NRGetTouchDown()) 
		{
		    Ray ray = Camera.main.ScreenPointToRay(NRi.GetTouchLocation());// Build ray on finger
		    RaycastHit  hit = new RaycastHit();                                    
		    // Cast ray and retreive object tapped on          
		    if (Physics.Raycast(ray, out hit)) {
		        if(hit.collider.tag == "Button_Restart") {
		        	if(hit.collider.name == "ButtonMainMenu") {
		        		AudioDirector.current.PlayClick();
		        		GodController.LoadLevel("StartGame");
		        	}
		        } 
		    }
		}
		if (Input.GetKeyDown(KeyCode.Escape)) {
			AudioDirector.current.PlayClick();
			GodController.LoadLevel("StartGame");
		}
	}

	void Phase1 () {
		headline[0].text = eheadline[0].text = "FINAL RESULTS";
		AudioDirector.current.PlayBoom();
		Invoke("Phase2",1);
	}
	void Phase2 () {
		AudioDirector.current.PlayBoom();
		AudioDirector.current.PlayEnchant();
		// Compares total wins over all rounds. Sparks show on the winner's side: bottom for
		// friendly, top for enemy. Equal totals show a draw on both sides.
		if(GodController.friendWins > GodController.enemyWins) {
			headline[1].text = "<color=green>YOU WIN!</color>";
			eheadline[1].text = "<color=red>DEFEATED</color>";
			sparksBot.SetActive(true);
		} else if(GodController.friendWins < GodController.enemyWins) {
			eheadline[1].text = "<color=green>YOU WIN!</color>";
			headline[1].text = "<color=red>DEFEATED</color>";
			sparksTop.SetActive(true);
		} else {
			eheadline[1].text = headline[1].text = "<color=#00ffff>DRAW!</color>";
		}
		Invoke("Phase3",1);		
	}
	void Phase3 () {
		AudioDirector.current.PlayBoom();
		headline[2].text = "Wins: " + GodController.friendWins + " | Loss: " + GodController.enemyWins + "\nRounds: " + GodController.level;
		eheadline[2].text = "Wins: " + GodController.enemyWins + " | Loss: " + GodController.friendWins + "\nRounds: " + GodController.level;
		
		// Reset after the round count is printed, so the next match starts at level 0, where
		// TwoPlayerDirector shows the selectors.
		GodController.level = 0;
	
	}

	void Clear () {
		// Indexes eheadline with the loop over headline, so eheadline needs at least as many
		// entries.
		for(int i = 0; i < headline.Length; i++) {
			eheadline[i].text = headline[i].text = string.Empty;
		}
	}

	/// <summary>
	/// Sets sample scores in which friendly wins 3 to 1.
	/// </summary>
	void Test () {
		GodController.InitTwoPlayerMode();
		GodController.latestResult = 1;
		GodController.friendGold = 100;
		GodController.enemyGold = 50;

		GodController.enemyWins = 1;
		GodController.friendWins = 3;
	}
}
