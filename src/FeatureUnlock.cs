/*
 * Holds an integer value and an UpgradeResource cost; CheckCost and BuyFeature hand that cost to
 * GodController.upgradeResource to test it or pay it.
 */
using UnityEngine;

public class FeatureUnlock : MonoBehaviour {
	
	public int value;
	
	public UpgradeResource cost;
	
	public string GetValue() {
		return value.ToString();
	}
	
	public int GetValueInt(){
		return value;
	}
	
	public bool CheckCost() {
		return GodController.upgradeResource.CheckIfEnough(cost);
	}
	
	public bool BuyFeature() {
		
		return GodController.upgradeResource.PayForResources(cost);
		
	}
	
}
