/*
 * Fills one row of the conversion screen. It sets a Buy or Sell label that becomes a not-enough
 * message when the player lacks gold or the resource, picks an arrow sprite for the direction, and
 * shows the gold and resource amounts signed and marked up. KillResourceDisplay only hides the
 * arrow.
 */
using UnityEngine;
using TMPro;

public class ResourcePurchaseDisplay : MonoBehaviour {
		
	public UILabel goldAmtText;
	public UILabel resourceAmtText;
	public UISprite uisprite;
	public UILabel transactionText;
	public SpriteRenderer arrowSprites;
	public Sprite buySprite;
	public Sprite sellSprite;
	public string[] buttons = { "MetalArrow", "MetalArrowR"};
	
	public void DisplayResource (int goldAmt, int resourceAmt, int resourceNum, bool isSelling) {
		
		
		if(isSelling) {
			// When isSelling is true (the caller passes its buying flag) goldAmt is negative, so
			// negating it gives the price to compare with gold.
			if (( goldAmt * -1) <= GodController.upgradeResource.gold ) {
				transactionText.text = "Buy";
			}
			else {
				transactionText.text = "[FF0000]Not enough Gold.[-]";
			}
			arrowSprites.gameObject.SetActive(true);
			arrowSprites.sprite = buySprite;
		}
		
		else {
			if (GodController.upgradeResource.GetResource(resourceNum) != 0) {
				transactionText.text = "Sell";
			}
			else {
				transactionText.text = "[FF0000]Not enough " + GodController.upgradeResource.GetResourceName(resourceNum) + ".[-]";
			}
			arrowSprites.gameObject.SetActive(true);
			arrowSprites.sprite = sellSprite;
		}
		
		if (goldAmt > 0) {
			goldAmtText.text = "[00FF00]+" + goldAmt.ToString() + "[-]";
		}
		else {
			goldAmtText.text = "[FF0000]" + goldAmt.ToString() + "[-]";
		}
		
		if (resourceAmt >0) {
			resourceAmtText.text = "[00FF00]+" + resourceAmt.ToString() + "[-]";
		}
		else {
			resourceAmtText.text = "[FF0000]" + resourceAmt.ToString() + "[-]";
		}
	}
	
	public void KillResourceDisplay () {
		
		arrowSprites.gameObject.SetActive(false);
	}
}
