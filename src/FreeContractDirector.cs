/*
 * Runs a screen where the player spends stored contracts to reveal up to five contract chests at a
 * time, or leaves for the Storefront scene. Each frame a touch is raycast: the deal button deals
 * another batch and the back button loads the storefront. Both are refused with a notice while any
 * visible chest's CheckStatus still returns false. Dealing takes the batch size off the shared
 * GodController.GAMEUNLOCK contract count before showing the chests and refreshing the button
 * label.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FreeContractDirector : MonoBehaviour {

	/// <summary>
	/// Chest slots read by index 0 to 4 in ShowContracts and ContractsOpened, so the array needs at
	/// least five entries.
	/// </summary>
	public ContractChest[] contractHolders;
	public TMPro.TextMeshPro contractButtonText, backButtonText;
	public TMPro.TextMeshPro notificationText;

    /// <summary>
    /// Shown instead of chests when the count has run out.
    /// </summary>
    public GameObject nocontracts;

	private NRinput NRi;

	void Start () {

		NRi = new NRinput ();

		SetNotificationText (string.Empty);
		ShowContractButtonText ();

		// The first deal goes through ContractsOpened too, so any chest left active in the scene
		// must report opened, or the first batch is refused.
		DealNextChests ();
	}
	
	void Update () {

		if (NRi.NRGetTouchDown ()) {

			Ray rayo = Camera.main.ScreenPointToRay (NRi.GetTouchLocation ());
			RaycastHit hit;

			if (Physics.Raycast (rayo, out hit)) {

				// The deal button does nothing at zero contracts, so the nocontracts object is
				// only shown by a call that does not come from a touch, such as the one in Start.
				if (hit.collider.name == "Button-Deal" && GodController.GAMEUNLOCK.contractsRemaining > 0) {
					DealNextChests ();
				} 
				else if (hit.collider.name == "Button-Back") {
					HandleBack ();
				}
			}
		}
	}

	void SetNotificationText(string wat = ""){
		notificationText.text = wat;
	}

    void DealNextChests() {
        if (!ContractsOpened()) {
            AudioDirector.current.PlayTap();
            SetNotificationText("Finish opening your current contracts before proceeding!");
        }
        else {
            SetNotificationText(string.Empty);
            // Hide every slot first so a smaller batch does not leave chests from the last batch
            // visible.
            ShowContracts(false, false, false, false, false);

            int numshow = 0;

            if (GodController.GAMEUNLOCK.contractsRemaining < 1){
                nocontracts.SetActive(true);
                return;
            }
            else if (GodController.GAMEUNLOCK.contractsRemaining > 5) {
                numshow = 5;
            }
            else {
                numshow = GodController.GAMEUNLOCK.contractsRemaining;
            }

            nocontracts.SetActive(false);
           
            // The count is deducted before the label refresh so the label shows what is left after
            // this batch.
            GodController.GAMEUNLOCK.ChangeContractRemaining(numshow * -1);
            ShowContractButtonText();

            switch (numshow) {
                case 1:
                    ShowContracts(true, false, false, false, false);
                    break;
                case 2:
                    ShowContracts(true, true, false, false, false);
                    break;
                case 3:
                    ShowContracts(true, true, true, false, false);
                    break;
                case 4:
                    // A batch of four fills slots 0, 1, 3 and 4 and leaves slot 2 empty.
                    ShowContracts(true, true, false, true, true);
                    break;
                case 5:
                    ShowContracts(true, true, true, true, true);
                    break;
                case 0:
                    nocontracts.SetActive(true);
                    break;
            }

            if (numshow > 0) {
                AudioDirector.current.PlayCash();
            }
        }
    }

    void HandleBack() {
        if (!ContractsOpened()) {
            AudioDirector.current.PlayTap();
            SetNotificationText("Finish opening your current contracts before proceeding!");
        }
        else {

            AudioDirector.current.PlayBoom();

            SceneManager.LoadScene("Storefront");
        }
      
    }

	void ShowContracts(bool s1, bool s2, bool s3, bool s4, bool s5){

		contractHolders [0].gameObject.SetActive (s1);
		contractHolders [1].gameObject.SetActive (s2);
		contractHolders [2].gameObject.SetActive (s3);
		contractHolders [3].gameObject.SetActive (s4);
		contractHolders [4].gameObject.SetActive (s5);
	}

	/// <summary>
	/// Returns false when any active slot's CheckStatus is false; inactive slots are skipped, so it
	/// returns true when no chest is shown.
	/// </summary>
	bool ContractsOpened(){

		bool isopen = true;

        if (contractHolders[0].gameObject.activeSelf && !contractHolders[0].CheckStatus()) {
            isopen = false;
        }
        if (contractHolders[1].gameObject.activeSelf && !contractHolders[1].CheckStatus()) {
            isopen = false;
        }
        if (contractHolders[2].gameObject.activeSelf && !contractHolders[2].CheckStatus()) {
            isopen = false;
        }
        if (contractHolders[3].gameObject.activeSelf && !contractHolders[3].CheckStatus()) {
            isopen = false;
        }
        if (contractHolders[4].gameObject.activeSelf && !contractHolders[4].CheckStatus()) {
            isopen = false;
        }

        return isopen;
	}

    void ShowContractButtonText() {
        // Only an exact zero gets the greyed label; any other value shows the count.
        if (GodController.GAMEUNLOCK.contractsRemaining == 0) {
            contractButtonText.text = "<color=#999999>No More Contracts</color>";
        }
        else {
            contractButtonText.text = "Open More Contracts\n(" + GodController.GAMEUNLOCK.contractsRemaining + " Remaining)";
        }
    }

    /// <summary>
    /// Initializes GodController, then sets the contract count to zero and saves it.
    /// </summary>
    void Test() {

        GodController.InitStartup();

        GodController.GAMEUNLOCK.contractsRemaining = 0;
        GodController.GAMEUNLOCK.SaveContractsRemaining();
    }
}
