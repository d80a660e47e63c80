/*
 * Represents one tower's upgrade tree: Start copies the tower's saved level from GodController
 * according to towerNum, query calls are passed through to the node at the given index, and a
 * successful BuyUnlock raises the level by one and redraws the label.
 */
using UnityEngine;

public class TowerTree : MonoBehaviour {

	public string towerText;
	public string towerDesc;
	public int towerNum = 1;
	public UnlockNode[] nodes;
	public int level;
	public UILabel towerLabel;

	void Start() {
		ComputeLevel();
	}

	void ComputeLevel() {
		switch (towerNum) {
		case 1:
			level = GodController.towergoblin;
			break;
		case 2:
			level = GodController.towercampaign;
			break;
		case 3:
			level = GodController.towerarcane;
			break;
		// Tower 4 keeps the level set on the component and skips the label update.
		case 4:
			return;
		}
		if (towerLabel != null) {
			ShowTowerText();
		}
	}

	public void ShowUnlocks() {
		ShowTowerText();
		for (int i=0; i < nodes.Length; i++) {
			nodes[i].ShowNextUpgrade();
		}
	}

	public void ShowTowerText() {
		towerLabel.text = towerText + "\nLevel: " + level.ToString();
	}

	public int GetValue(int which) {
		return nodes[which].GetValue();
	}

	public bool CheckAvailUpgrade(int which) {
		return nodes[which].NextUpgradeAvail();
	}

	public bool BuyUnlock(int which) {
		if (nodes[which].BuyUnlock()) {
			level++;
			ShowTowerText();
			return true;
		}
		return false;
	}

}
