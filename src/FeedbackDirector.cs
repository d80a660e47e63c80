/*
 * Sends free-text feedback, the device model and the current game step to a web endpoint, then
 * shows the outcome in a StorefrontPopup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class FeedbackDirector : MonoBehaviour
{
	public UIInput inputbox;
	public UILabel descriptionLabel;
	public StorefrontPopup popup;

	// Use this for initialization
	void Start ()
	{
		// The popup stays hidden until there is a message to show.
		popup.gameObject.SetActive(false);
	}

	public void HandleBack ()
	{
		AudioDirector.current.PlayClick();
		GodController.nextLevel = "StartGame";
		SceneManager.LoadScene("Loading");
	}
	
	public void HandleSubmit ()
	{
		AudioDirector.current.PlayClick();
		
		if (inputbox.value == string.Empty)
		{
			popup.gameObject.SetActive(true);
			popup.SetText("Please enter text and try again.");
			return;
		}
		
		WWWForm form = new WWWForm();
		form.AddField("comment", WWW.EscapeURL(inputbox.value));
		form.AddField("device", WWW.EscapeURL(SystemInfo.deviceModel));
		form.AddField("currentstep", WWW.EscapeURL(GodController.currentStep));
		
		string url = "http://feedback.example/towercharge.php";
		
		WWW www = new WWW(url, form);
		StartCoroutine(WaitForRequest(www));			
	}

	private IEnumerator WaitForRequest (WWW www)
	{
		yield return www;
		
		// Any request that completes without an error counts as success; the reply body is not
		// read.
		popup.gameObject.SetActive(true);
		// check for errors
		if (www.error == null)
		{
			popup.SetText("Thank you for your feedback!");
			// On failure the text stays in the box for another attempt.
			inputbox.value = string.Empty;
		}
		else 
		{
			// error happened
			popup.SetText("There was an error submitting your feedback. Please make sure you have internet access and try again.");
		}
	}

	/// <summary>
	/// Reached through StorefrontPopup.HandleClose when this object is the popup's parentobject, so
	/// closing the popup then leaves the screen.
	/// </summary>
	void HandleStoreClose ()
	{
		HandleBack();
	}
}
