/*
 * Shows a text message and, on close, calls HandleStoreClose on its parentobject through
 * SendMessage before hiding itself.
 */
using UnityEngine;

public class StorefrontPopup : MonoBehaviour {

	public UILabel popupText;
	

	public GameObject parentobject;
	
	// Use this for initialization
	void Start () {
		
	}
	
	public void SetText (string txt)
	{
		popupText.text = txt;
	}
	
	public void HandleClose ()
	{
		if (parentobject != null)
		{
			parentobject.SendMessage("HandleStoreClose");
		}
		
		this.gameObject.SetActive(false);
	}
	
}
