/*
 * Drives a contract picker that shows contracts twelve at a time on portrait slots and opens a
 * detail view for one of them. Update turns touches into raycasts, and the name of the hit
 * collider picks the handler, so slot and button names in the scene must match the switch. Page
 * and contract indices, the list/detail mode flag and the shared unlock counters in GodController
 * together decide what is drawn and whether hiring is allowed. Start fills the boxes and then
 * closes the detail view, so the popup opens in list mode. Hiring either consumes a contract in
 * place or, for campaign-only contracts, loads another scene.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ContractSelectorPopup : MonoBehaviour 
{
	public Contract[] contractList;
	public ContractPortrait[] contractPortraits;
	/// <summary>
	/// Highest zero-based page index, not a page count: with 1 there are two pages and (1+1)*12 =
	/// 24 contract slots, the range used for wrapping and for the 'Contract [n/24]' label.
	/// </summary>
	private int MAXPAGES = 1;
	/// <summary>
	/// Portraits per page; FillContractBoxes and TogglePortraitFX map an index to its portrait slot
	/// with a literal % 12, so this must stay 12.
	/// </summary>
	private int PERPAGE = 12;
	private int pageNum;
	/// <summary>
	/// Index of the contract in the detail view; HandleHire acts on this value, so ShowContract
	/// must set it first.
	/// </summary>
	private int contractNum;
	public GameObject hireButtonHolder;
	public TMPro.TextMeshPro pageNumText;

	/// <summary>
	/// True while the detail view is open; it switches the arrow buttons between paging and
	/// stepping through contracts, and it picks the page label format.
	/// </summary>
	private bool inBigContractScreen;
	public GameObject bigContractHolder;
	public SpriteRenderer contractSprite;
	public SpriteRenderer contractBGpic;
	public TMPro.TextMeshPro bigContractNameText;
	public TMPro.TextMeshPro bigContractDescription;
	public TMPro.TextMeshPro bigContractQtyRemaining;
	public GameObject bigContractFX;
	public GameObject hiredText;
	public TMPro.TextMeshPro hireButtonText;
	public GameObject hiredFX;
	
	private NRinput NRi;

	public GameObject tutorialPopup;
	
	// Use this for initialization
	private void Start () 
	{
		NRi = new NRinput();
		FillContractBoxes();
		CloseBigContractWindow();
	}
	
	// Update is called once per frame
	private void Update ()
	{
		if (NRi.NRGetTouchDown())
		{
			// Only colliders tagged ArcadeButton react, and the collider's object name picks the
			// action.
			Ray ray = Camera.main.ScreenPointToRay(NRi.GetTouchLocation());
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit))
			{
				if (hit.collider.tag == "ArcadeButton")
				{
					switch (hit.collider.name)
					{
						// Portrait slots are page-relative, so the contract index is slot +
						// page*12; for example Portrait3 on the second page (pageNum 1) opens
						// contract 15.
						case "Portrait0": HandleContract(0 + (pageNum * PERPAGE)); break;
						case "Portrait1": HandleContract(1 + (pageNum * PERPAGE)); break;
						case "Portrait2": HandleContract(2 + (pageNum * PERPAGE)); break;
						case "Portrait3": HandleContract(3 + (pageNum * PERPAGE)); break;
						case "Portrait4": HandleContract(4 + (pageNum * PERPAGE)); break;
						case "Portrait5": HandleContract(5 + (pageNum * PERPAGE)); break;
						case "Portrait6": HandleContract(6 + (pageNum * PERPAGE)); break;
						case "Portrait7": HandleContract(7 + (pageNum * PERPAGE)); break;
						case "Portrait8": HandleContract(8 + (pageNum * PERPAGE)); break;
						case "Portrait9": HandleContract(9 + (pageNum * PERPAGE)); break;
						case "Portrait10": HandleContract(10 + (pageNum * PERPAGE)); break;
						case "Portrait11": HandleContract(11 + (pageNum * PERPAGE)); break;
						// The NextButton object acts as the back button.
						case "NextButton": HandleBack(); break;
						case "ButtonStore": HandleStore(); break;
						case "ButtonHire": HandleHire(); break;
						case "MetalArrow": HandleLeft(); break;
						case "MetalArrowR": HandleRight(); break;
						case "HelpTutorialButton": StartTutorial(); break;
					}
				}
			}
		}
	}

	public void HandleHire()
	{
		// Refuses in exactly the cases where ShowContract labels the button with something other
		// than HIRE: none left, already used, a type clash, campaign-only outside a campaign, or,
		// inside a campaign, depleted mines or no ready artifact.
		if (GodController.GAMEUNLOCK.contractQty[contractNum] < 1 || GodController.GAMEUNLOCK.contractUsed[contractNum] > 0 ||
			(contractList[contractNum].campaignOnly && OverWorldDataLoader.camp == null || CheckTypeDuplicate(contractNum) ||
			 OverWorldDataLoader.camp != null && !CheckMineLevel(contractNum) || OverWorldDataLoader.camp != null && !CheckArtifactReady(contractNum)))
		{
			return;
		}
		
		// special Campaign Freebies
		if (contractList[contractNum].campaignOnly)
		{
			// Campaign-only contracts are recognised by fixed index. 18, 20, 21 and 23 consume the
			// contract and load the Unlocks scene with the unlock key set. 19 and 22 mark the
			// current quest step finished with result 1 and load CampaignArtifact. A campaign-only
			// contract at any other index falls through with nothing consumed.
			switch (contractNum)
			{
				case 18:
					AudioDirector.current.PlayBoom();
					GodController.GAMEUNLOCK.UseContract(contractNum);
					GodController.unlockWHICH = "TROOP60";
					SceneManager.LoadScene("Unlocks");
					break;
				case 21:
					AudioDirector.current.PlayBoom();
					GodController.GAMEUNLOCK.UseContract(contractNum);
					GodController.unlockWHICH = "TROOP200";
					SceneManager.LoadScene("Unlocks");
					break;
				case 20:
					AudioDirector.current.PlayBoom();
					GodController.GAMEUNLOCK.UseContract(contractNum);
					GodController.unlockWHICH = "MINING1X";
					SceneManager.LoadScene("Unlocks");
					break;
				case 23:
					AudioDirector.current.PlayBoom();
					GodController.GAMEUNLOCK.UseContract(contractNum);
					GodController.unlockWHICH = "MINING2X";
					SceneManager.LoadScene("Unlocks");
					break;
				case 19:
					GodController.GAMEUNLOCK.UseContract(contractNum);
					AudioDirector.current.PlayBoom();
					GodController.finishedQuestStep = true;
					GodController.latestResult = 1;
					SceneManager.LoadScene("CampaignArtifact");
					break;
				case 22:
					GodController.GAMEUNLOCK.UseContract(contractNum);
					AudioDirector.current.PlayBoom();
					GodController.finishedQuestStep = true;
					GodController.latestResult = 1;
					// Only contract 22 also moves the adventure to its last artifact step.
					OverWorldDataLoader.camp.adventure.SetLastArtifactStep();
					SceneManager.LoadScene("CampaignArtifact");
					break;
			}
		}
		else
		{
			AudioDirector.current.PlayBoom();
			// Ordinary contracts are consumed in place: the hired banner and effect turn on, then
			// ShowContract redraws the detail view from the updated counters.
			hiredText.SetActive(true);
			hiredFX.SetActive(true);
			GodController.GAMEUNLOCK.UseContract(contractNum);
			ShowContract(contractNum);
		}
		
	}
	
	public void HandleContract(int which)
	{
		ShowContract(which);
	}

	public void ShowContract(int which)
	{
		// The hire button is shown and the gold portrait effects are hidden before the bounds
		// check. An index past the end of contractList therefore still switches those, but it is
		// stored in contractNum with the detail view left closed and the mode unchanged.
		AudioDirector.current.PlayClick();
		
		WriteContractButtons();
		TogglePortraitFX(false);
		
		contractNum = which;
		if (contractNum >= contractList.Length)
		{
			return;
		}
		
		bigContractHolder.SetActive(true);
		inBigContractScreen = true;
		bigContractNameText.text = "<color=yellow>" + contractList[contractNum].contractName + "</color>";
		bigContractDescription.text = contractList[contractNum].description;
		
		// Quantity text is green and plural by default; exactly 1 gives 'Contract', and 0 or less
		// turns it grey, e.g. '0 Contracts Remaining'.
		string qtyColor = "<color=green>";
		string noun = "Contracts";
		if (GodController.GAMEUNLOCK.contractQty[contractNum] == 1)
		{
			noun = "Contract";
		}
		// The button label comes from the first failing check, in this order. HandleHire tests the
		// same conditions, so any label other than HIRE means a tap on the hire button does
		// nothing.
		if (GodController.GAMEUNLOCK.contractQty[contractNum] < 1)
		{
			qtyColor = "<color=#999999>";
			hireButtonText.text = "<color=#999999>No Contracts Available</color>";
		} else if (GodController.GAMEUNLOCK.contractUsed[contractNum] > 0)
		{
			hireButtonText.text = "<color=#99ff99>Already Hired</color>";
		} else if (CheckTypeDuplicate(contractNum)) 
		{
			hireButtonText.text = "<color=#99ff99>Type Already Hired</color>";
		} else if (contractList[contractNum].campaignOnly && OverWorldDataLoader.camp == null)
		{
			hireButtonText.text = "<color=#999999>Only Available in Campaign</color>";
		} else if (OverWorldDataLoader.camp != null && !CheckMineLevel(contractNum))
		{
			hireButtonText.text = "<color=#999999>Mines Depleted</color>";
		} 
		else if (OverWorldDataLoader.camp != null && !CheckArtifactReady(contractNum))
		{
			hireButtonText.text = "<color=#999999>No Artifact Selected</color>";
		}
		else
		{
			hireButtonText.text = "<color=green>HIRE</color>";
		}

		// Gold contracts get the large effect and a yellow tint; others reset to white so a
		// previous gold contract's look does not carry over.
		if (contractList[contractNum].isGold)
		{
			bigContractFX.SetActive(true);
			contractSprite.color = Color.yellow;
		}
		else
		{
			contractSprite.color = Color.white;
			bigContractFX.SetActive(false);
		}
		
		bigContractQtyRemaining.text = qtyColor + GodController.GAMEUNLOCK.contractQty[contractNum] + " " + noun + " Remaining</color>";
		// Each contract can bring its own background picture with position, scale and tint;
		// without one the sprite is cleared and the previous transform stays.
		if (contractList[contractNum].contractPic != null)
		{
			contractBGpic.sprite = contractList[contractNum].contractPic;
			contractBGpic.gameObject.transform.localPosition = contractList[contractNum].contractPos;
			contractBGpic.gameObject.transform.localScale = contractList[contractNum].contractScale;
			contractBGpic.color = contractList[contractNum].contractColor;
		}
		else
		{
			contractBGpic.sprite = null;
		}

		// The hired banner shows for values above 0, the same values on which HandleHire blocks.
		if (GodController.GAMEUNLOCK.contractUsed[contractNum] > 0)
		{
			hiredText.SetActive(true);
		}
		else
		{
			hiredText.SetActive(false);
		}
		
		// Shows 'Contract [n/24]' because inBigContractScreen is now true.
		PageDisplay();
	}

	public bool CheckTypeDuplicate(int which)
	{
		// Reports a clash when the candidate's type is already taken. The paired checks compare
		// the type with the used counter of a fixed contract index: type 1 is blocked by contract
		// 4, type 15 by contract 1, type 0 by contract 3 and type 3 by contract 0.
		int contractType = contractList[which].contractType;
		
		//if PowerUpDamage then check if PowerUpSpeed has been used and vice versa
		//if Cage8Sec then check if CageLen has been used and vice versa
		
		if (contractType == 1 && GodController.GAMEUNLOCK.contractUsed[4] > 0 ||
		    contractType == 15 && GodController.GAMEUNLOCK.contractUsed[1] > 0 || 
		    contractType == 0 && GodController.GAMEUNLOCK.contractUsed[3] > 0 ||
		    contractType == 3 && GodController.GAMEUNLOCK.contractUsed[0] > 0) 
		{
			return true;
		}
		
		//check if type has been used, in which case return true
		for (int i = 0; i < GodController.GAMEUNLOCK.contractUsed.Length; i++)
		{
			// The candidate matches its own type, so a contract that has been used also reports a
			// duplicate; the loop reads contractList at every index of contractUsed, so
			// contractList must be at least as long.
			if (GodController.GAMEUNLOCK.contractUsed[i] > 0 && 
			    contractList[i].contractType == contractType)
			{
				return true;
			}
		}
		return false;
	}

	private bool CheckMineLevel(int which)
	{
		// Only the mining boost contracts 20 and 23 depend on the mine level, and every other
		// index passes; callers check that OverWorldDataLoader.camp is non-null first, because
		// this reads it directly.
		if ((which == 20 || which == 23))
		{
			if (OverWorldDataLoader.camp.adventure.miningLevel > OverWorldDataLoader.camp.adventure.maxMineLevel)
			{
				//can't boost mining; mines are falling apart!
				return false;
			}
		}
		return true;
	}

	private bool CheckArtifactReady(int which)
	{
		// Only artifact contracts 19 and 22 need a ready artifact; like CheckMineLevel, it is only
		// called with a campaign loaded.
		if (which == 19 || which == 22)
		{
			if (!OverWorldDataLoader.camp.adventure.ArtifactIsReady())
			{
				//can't get artifact info without an artifact!
				return false;
			}
		}
		return true;
	}

	public void HandleBack()
	{
		//close the ContractSelectorScreen or this screen
		if (inBigContractScreen)
		{
			CloseBigContractWindow();
			AudioDirector.current.PlayClick();
		}
		else
		{
			// In a campaign the PreBattleDirector's window is shown again before this popup hides
			// itself.
			if (OverWorldDataLoader.camp != null)
			{
				PreBattleDirector PBD = FindObjectOfType<PreBattleDirector>();
				PBD.SetUIWindow(true);
			}
			AudioDirector.current.PlayBoom();
			gameObject.SetActive(false);
		}
	}
	
	public void HandleStore()
	{
		//load Storefront Scene teaching how to reload
		//come back in to wherever you were
		AudioDirector.current.PlayBoom();
		// The scene to return to is stored in GodController.nextLevel before Storefront loads, and
		// from ArcadeVictory the ARCTIME unlock key is also set; from any other scene only the
		// sound plays.
		if (SceneManager.GetActiveScene().name == "ArcadeVictory")
		{
			GodController.nextLevel = "ArcadeVictory";
			GodController.unlockWHICH = "ARCTIME";
			SceneManager.LoadScene("Storefront");
		}
		else if (SceneManager.GetActiveScene().name == "CampaignPreBattle")
		{
			GodController.nextLevel = "CampaignPreBattle";
			SceneManager.LoadScene("Storefront");
		}
	}
	
	public void HandleLeft()
	{
		AudioDirector.current.PlayTap();
		// List mode pages backwards and wraps from page 0 to MAXPAGES; detail mode steps the
		// contract index and wraps from 0 to 23 without changing pageNum.
		if (!inBigContractScreen)
		{
			pageNum--;
			if (pageNum < 0)
			{
				pageNum = MAXPAGES;
			}
			
			FillContractBoxes();
			PageDisplay();
		}
		else
		{
			contractNum--;
			if (contractNum < 0)
			{
				contractNum = (MAXPAGES+1)*PERPAGE-1;
			}
			ShowContract(contractNum);
		}
		
	}
	
	public void HandleRight()
	{
		AudioDirector.current.PlayTap();
		// Mirror of HandleLeft: pages wrap from MAXPAGES back to 0, contract indices from 23 back
		// to 0.
		if (!inBigContractScreen)
		{
			pageNum++;
			if (pageNum > MAXPAGES)
			{
				pageNum = 0;
			}
			
			FillContractBoxes();
			PageDisplay();
		}
		else
		{
			contractNum++;
			if (contractNum > (((MAXPAGES + 1) * PERPAGE) - 1))
			{
				contractNum = 0;
			}
			ShowContract(contractNum);
		}
	}
	
	private void FillContractBoxes()
	{
		// Turns off the detail view's gold effect, then feeds indices pageNum*12 to pageNum*12+11
		// into portrait slots 0 to 11 (e.g. contract 17 goes to slot 5); contractList and both
		// GodController arrays need at least 24 entries.
		bigContractFX.SetActive(false);
		for (int i = (pageNum * PERPAGE); i < (PERPAGE * (pageNum+1)); i++)
		{
			contractPortraits[i % 12].DisplayBox(contractList[i],GodController.GAMEUNLOCK.contractQty[i],GodController.GAMEUNLOCK.contractUsed[i]);
		}
	}

	private void CloseBigContractWindow()
	{
		// Restores the gold portrait effects that ShowContract hid, hides the hire button and
		// redraws the list and page label.
		TogglePortraitFX(true);
		hiredText.SetActive(false);
		bigContractHolder.SetActive(false);
		inBigContractScreen = false;
		FillContractBoxes();
		WriteNormalButtons();
		PageDisplay();
	}

	private void WriteNormalButtons()
	{
		// The hire button is only visible in the detail view.
		hireButtonHolder.SetActive(false);
	}
	
	private void WriteContractButtons()
	{
		hireButtonHolder.SetActive(true);
	}
	
	private void PageDisplay()
	{
		if (!inBigContractScreen)
		{
			pageNumText.text = "Page [" + (pageNum+1).ToString() + "/" + (MAXPAGES+1).ToString() + "]";
		}
		else
		{
			pageNumText.text = "Contract [" + (contractNum+1).ToString() + "/" + (((MAXPAGES+1) * PERPAGE)).ToString() + "]";
		}
	}

	private void StartTutorial()
	{
		tutorialPopup.SetActive(true);
	}

	private void TogglePortraitFX(bool which)
	{
		// Only gold contracts on the current page have their portrait effect switched; the others
		// are left as they are.
		for (int i = (pageNum * PERPAGE); i < (PERPAGE * (pageNum+1)); i++)
		{
			if (contractList[i].isGold)
			{
				contractPortraits[i % 12].boxFX.SetActive(which);
			}
		}
	}

	private void Test()
	{
		GodController.InitStartup();
		GodController.GAMEUNLOCK.ClearUsedContracts();
	}
}
