/*
 * Redeems promo codes. The code goes to a web endpoint, and a reply of the form
 * OK=code=chance=text=FC sets a free-chest bonus, records the code as used and opens the
 * FreeChests scene. Used codes are kept in PlayerPrefs under PROMO as a semicolon-joined list and
 * checked before a reply is applied.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class PromoCodeDirector : MonoBehaviour 
{
	public UIInput inputbox;
	public UILabel descriptionLabel;

	string pw = "YOUR_PROMO_PASSWORD";

// Use this for initialization
	void Start () 
	{
	}

	public void HandleBack ()
	{
		AudioDirector.current.PlayClick();
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}
	
	public void HandleSubmit ()
	{
		AudioDirector.current.PlayClick();
		
		if (inputbox.value == string.Empty)
		{
			descriptionLabel.text = "Please enter text and try again.";
			return;
		}
		
		WWWForm form = new WWWForm();
		form.AddField("p", WWW.EscapeURL(pw));
		form.AddField("code", WWW.EscapeURL(inputbox.value));
		form.AddField("device", WWW.EscapeURL(SystemInfo.deviceModel));
		form.AddField("currentstep", WWW.EscapeURL(GodController.currentStep));
		
		string url = "https://games.example/promocod.php";
		
		WWW www = new WWW(url, form);
		StartCoroutine(WaitForRequest(www));			
	}
	
	private IEnumerator WaitForRequest (WWW www)
	{
		yield return www;

		// check for errors
		if (www.error == null)
		{
			string tmp = www.text.Trim();
			String [] cmd = tmp.Split('=');

			Debug.Log(cmd[0] + " vs OK");

			// A reply with fewer than four parts, or with a first part other than OK, is reported
			// as code not found.
			if (cmd.Length >= 4 && cmd[0] == "OK")
			{
				if (cmd[1] != string.Empty)
				{
					if(CheckUsedCode(cmd[1]))
					{
						descriptionLabel.text = "This code has already been redeemed.";
					}
					else
					{
						// An empty chance part leaves the label unchanged.
						if (cmd[2] != string.Empty)
						{
							GodController.freeChestBonusChance = int.Parse(cmd[2]);
							GodController.freeChestExtraText = cmd[3];

							// The bonus values stay set only when a fifth part reads FC; otherwise
							// they are reset to zero and an empty string.
							if (cmd.Length > 4 && cmd[4] == "FC")
							{
								SaveUsedCode(cmd[1]);
								descriptionLabel.text = "CODE REDEEMED!";
								GoChests();
							}
							else
							{
								GodController.freeChestBonusChance = 0;
								GodController.freeChestExtraText = string.Empty;
								descriptionLabel.text = "Error redeeming code.";

							}
						}
					}
				}
				else
				{
					descriptionLabel.text = "Unknown code";
				}
			}
			else
			{
				descriptionLabel.text = "ERROR: Code not found";
			}
			
			inputbox.value = string.Empty;
    		Debug.Log("WWW: " + www.text);
		}
		else 
		{
			// error happened
			descriptionLabel.text = "ERROR: Please make sure you have internet access and try again.";
		}
	}

	bool CheckUsedCode (string target)
	{
		string data = PlayerPrefs.GetString("PROMO", string.Empty);
		
		// Saved data starts with a separator, so the first segment is empty: ;ABC splits into an
		// empty string and ABC.
		string [] segments = data.Split(';');
		
		foreach (string s in segments)
		{
			if (target == s)
				return true;
		}
		
		return false;
	}

	void SaveUsedCode (string target)
	{
		string data = PlayerPrefs.GetString("PROMO", string.Empty);
		data = data + ";" + target;
		PlayerPrefs.SetString("PROMO", data);
	}

	void GoChests ()
	{
		SceneManager.LoadScene("FreeChests");
	}
}
