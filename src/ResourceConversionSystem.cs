/*
 * Drives a buy/sell screen that trades gold for four resources at fixed base prices scaled down by
 * the levels in GodController.buyValue. The buy and sell buttons flip isBuying and redraw every
 * ResourcePurchaseDisplay row. Each resource handler calls BuyResource with an index from 1 to 4,
 * which checks the player can pay, changes GodController.upgradeResource, refreshes the parent
 * UpgradeDirector and redraws this screen. ShowResources runs ComputeMult on each redraw, and
 * BuyResource uses the endMult from the last redraw.
 */
using UnityEngine;
using TMPro;
public class ResourceConversionSystem : MonoBehaviour {

	
	public ResourcePurchaseDisplay[] displays;
	public UIButton[] buttons;
	public UpgradeDirector parentdirector;
	public Color[] colors;

	public GameObject buyFX;
	public GameObject sellFX;
	public GameObject[] purchaseFX;

	/// <summary>
	/// Price scale from ComputeMult, read by ShowResources and BuyResource.
	/// </summary>
	private float endMult;
	
	public const int buyWinwood = 250;
	public const int buyChrono = 4000;
	public const int buyTrimetal = 1000;
	public const int buyBossbeam = 10000;
	
	/// <summary>
	/// Order is winwood, trimetal, chronoseal, bossbeam, matching the 1-to-4 indexes from the
	/// handlers and display row i+1.
	/// </summary>
	private int[] buyResource = new int[] { buyWinwood, buyTrimetal, buyChrono, buyBossbeam};
	private float[] buyMult = new float[] { 1f, 1f,  1f, 1f};
	private float[] sellMult = new float[] { 1f, 1f,  1f, 1f};

	public bool isBuying = true;

	// Use this for initialization
	void Start () {
	}


	
	public void HandleBuyButton () {
		
		isBuying = true;
		ShowResources();
	}

	public void HandleSellButton () {
		
		isBuying = false;
		ShowResources();
	}
	
	public void KillDisplay () {
		
		for (int i = 0; i < displays.Length; i++) {
			displays[i].KillResourceDisplay();
		}
		buyFX.SetActive(false);
		sellFX.SetActive(false);
	}
	
	/// <summary>
	/// For endMult, buyValue levels of 10, 20, 0 and 30 give 1 - 60/2000 = 0.97, so a 1000 price
	/// becomes 970.
	/// </summary>
	void ComputeMult () {
		
		//1% bonus for each level in sell boost
		float dd = 1+((float) GodController.sellValue.winwood/100);
		sellMult[0] = dd;
		dd = 1+((float) GodController.sellValue.trimetal/100);
		sellMult[1] = dd;
		dd = 1+((float) GodController.sellValue.chronoseal/100);
		sellMult[2] = dd;
		dd = 1+((float) GodController.sellValue.bossbeam/100);
		sellMult[3] = dd;
		
		dd = 1-((float) GodController.buyValue.winwood/500);
		buyMult[0] = dd;
		dd = 1-((float) GodController.buyValue.trimetal/500);
		buyMult[1] = dd;
		dd = 1-((float) GodController.buyValue.chronoseal/500);
		buyMult[2] = dd;
		dd = 1-((float) GodController.buyValue.bossbeam/500);
		buyMult[3] = dd;
		
		//total discount, dividing by 2000 to account for the fact that bonuses are computed per point in each resource.
		endMult = 1-((float) (GodController.buyValue.trimetal + GodController.buyValue.winwood + GodController.buyValue.chronoseal + GodController.buyValue.bossbeam)/2000);
		
	}
	
	public void ShowResources () {
		parentdirector.headerLabel.text = "[00FF00]Currency Conversion[-]";
		
		ShowButtons();
		
		ComputeMult();

		if (isBuying) {
			buyFX.SetActive(true);
			sellFX.SetActive(false);
			for (int i = 0; i < displays.Length; i++) {
				
				// Negated for buying: a 250 base at 0.97 truncates 242.5 to 242 and shows -242.
				displays[i].DisplayResource((int)((float)buyResource[i] * endMult) * -1, 1 , i+1, isBuying);
			}
		}
		
		else {
			buyFX.SetActive(false);
			sellFX.SetActive(true);
			for (int i = 0; i < displays.Length; i++) {
				
				// Selling shows that same truncated price as a gain.
				displays[i].DisplayResource((int)((float)buyResource[i] * endMult) * 1, 1 , i+1, isBuying);
			}
		}
	}
	
	public void HandleBuyBossbeam () {
		BuyResource (4);
	}

	public void HandleBuyChrono () {
		BuyResource (3);
	}
	
	public void HandleBuyTrimetal () {
		BuyResource (2);
	}
	
	public void HandleBuyWinwood () {
		BuyResource (1);
	}
	
	void BuyResource (int which) {
		
		if (isBuying) {
			float mycost = ((float)buyResource[which-1] * endMult);
			
			if (GodController.upgradeResource.gold >= (int)mycost) {
				purchaseFX[which-1].SetActive(true);
				GodController.upgradeResource.IncrementResource(which, 1, (int) mycost);
				AudioDirector.current.PlayCash();
				parentdirector.ShowResources();
				ShowResources();
			}
		}
		
		else {
			// Negated, so IncrementResource receives a negative gold amount with -1 of the
			// resource.
			float mycost = ((float)buyResource[which-1] * endMult* -1f);
			
			// Selling needs at least one unit; buying checks only gold.
			if (GodController.upgradeResource.GetResource(which) >= 1 ) {
				purchaseFX[which-1].SetActive(true);
				GodController.upgradeResource.IncrementResource(which, -1, (int) mycost);
				AudioDirector.current.PlayCash();
				parentdirector.ShowResources();
				ShowResources();
			}
		}
	}
	
	/// <summary>
	/// The button at index 0 gets colors[0] while buying, and index 1 gets it while selling.
	/// </summary>
	public void ShowButtons () {
		if (isBuying) {
			buttons[0].defaultColor = colors[0];
			buttons[1].defaultColor = colors[1];
			
		}
		else {
			buttons[0].defaultColor = colors[1];
			buttons[1].defaultColor = colors[0];
			
		}
	}
	
	/// <summary>
	/// Hides every row's arrow and both mode effects.
	/// </summary>
	void OnDisable () {
		KillDisplay();
	}
}
