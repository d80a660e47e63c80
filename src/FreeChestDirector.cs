/*
 * On load, rolls 0 to 99 to pick what the free-chest screen shows: bonus chests, bonus contracts
 * or a plain hint. With bonusPct 25, contractsPct 5 and no extra chance, 0 to 24 gives chests, 25
 * to 29 contracts and 30 to 99 the hint. GodController.freeChestBonusChance is added to both
 * limits, widening the chests band, and is reset to 0 after either bonus. A pending
 * freeChestExtraText is shown once and then cleared.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FreeChestDirector : MonoBehaviour {

	public TMPro.TextMeshPro genericText;
	public GameObject bonusChests;
	public GameObject bonusContracts;
	public TMPro.TextMeshPro bonusText;
	public int bonusPct = 25;
	public int contractsPct = 5;
	
	void Awake() {
		genericText.text = string.Empty;
		bonusChests.SetActive(false);
		bonusContracts.SetActive(false);
		
		int temp = Random.Range (0, 100);
		if (temp < bonusPct + GodController.freeChestBonusChance) {
			GodController.freeChestBonusChance = 0;
			if (GodController.freeChestExtraText != string.Empty) {
				bonusText.text = GodController.freeChestExtraText;
				GodController.freeChestExtraText = string.Empty;
			}
			bonusChests.SetActive(true);
			bonusContracts.SetActive(false);
			AudioDirector.current.PlayEnchant();
		} else if (temp < bonusPct + contractsPct + GodController.freeChestBonusChance) {
			GodController.freeChestBonusChance = 0;
			if (GodController.freeChestExtraText != string.Empty) {
				bonusText.text = GodController.freeChestExtraText;
				GodController.freeChestExtraText = string.Empty;
			}
			bonusChests.SetActive(false);
			bonusContracts.SetActive(true);
			AudioDirector.current.PlayEnchant();
		} else {
			genericText.text = "Spend these resources on Tower Upgrades on the Main Menu to enhance your game experience and unlock new skills!";
			if (GodController.freeChestExtraText != string.Empty) {
				genericText.text = GodController.freeChestExtraText;
				GodController.freeChestExtraText = string.Empty;
			}
		}
	}
	
	public void HandleContinue() {
		AudioDirector.current.PlayBoom();
		NextLevel();
	}
	
	void NextLevel() {
		SceneManager.LoadScene("Loading");
	}
}
