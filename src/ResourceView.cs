/*
 * Writes gold and the four resources of an UpgradeResource into five labels in that order, or
 * "MAX" into all five when given null.
 */
using UnityEngine;
using TMPro;

public class ResourceView : MonoBehaviour {


	public UILabel[] resourceText;
	
	// Use this for initialization
	void Start () {
	
	}
	
	public void UpdateResources (UpgradeResource res) {
		
		if (res == null)  {
			resourceText[0].text = resourceText[1].text = resourceText[2].text = resourceText[3].text= resourceText[4].text = "MAX";
		}
		else {
			resourceText[0].text = res.gold.ToString();
			resourceText[1].text = res.winwood.ToString();
			resourceText[2].text = res.trimetal.ToString();
			resourceText[3].text = res.chronoseal.ToString();
			resourceText[4].text = res.bossbeam.ToString();
		}
		
	}
	
}
