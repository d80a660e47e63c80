/*
 * A debug console screen that sends the typed command, a password, the device model and the
 * current step to a web endpoint. The command is applied to saved game data only if the server
 * replies OK. Commands take the form key=value: L sets the campaign pointer and T sets the turn
 * number. Tour raises a fixed set of unlocks.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class DebugDirector : MonoBehaviour
{
	public UIInput inputbox;
	public UIInput passwordbox;
	public UILabel descriptionLabel;

	// Use this for initialization
	void Start ()
	{
		descriptionLabel.text = string.Empty;
	}

	public void HandleBack ()
	{
		AudioDirector.current.PlayClick();
		// Reloading the active scene resets the screen's fields and label.
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}
	
	public void HandleSubmit ()
	{
		AudioDirector.current.PlayClick();
		
		// An empty command is rejected before any request is made.
		if (inputbox.value == string.Empty)
		{
			descriptionLabel.text = "Please enter text and try again.";
			return;
		}
		
		WWWForm form = new WWWForm();
		form.AddField("p", WWW.EscapeURL(passwordbox.value));
		form.AddField("comment", WWW.EscapeURL(inputbox.value));
		form.AddField("device", WWW.EscapeURL(SystemInfo.deviceModel));
		form.AddField("currentstep", WWW.EscapeURL(GodController.currentStep));
		
		string url = "https://games.example/debugdirector.php";
		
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
			
			// The reply is trimmed first, so a trailing newline from the server still counts as
			// OK.
			if (tmp == "OK")
			{
				// For the input L=12 the split gives L and 12, and campaignPointer becomes 12. The
				// key letter may be either case, but Tour must match exactly.
				string [] cmd = inputbox.value.Split('=');

				if ((cmd[0] == "L" || cmd[0] == "l") && cmd.Length > 1)
				{
					Debug.Log(cmd[0] + "=" + cmd[1]);
					OverWorldDataLoader.camp.adventure.campaignPointer = int.Parse(cmd[1]);
					OverWorldDataLoader.camp.adventure.SaveGame();
					descriptionLabel.text = "LVL changed to " + cmd[1];
				}
				else if ((cmd[0] == "T" || cmd[0] == "t") && cmd.Length > 1)
				{
					OverWorldDataLoader.camp.adventure.turnNum = int.Parse(cmd[1]);
					OverWorldDataLoader.camp.adventure.SaveGame();
					descriptionLabel.text = "TURN changed to " + cmd[1];
				}
				else if (cmd[0] == "Tour")
				{
					GodController.GAMEUNLOCK.SetUnlockIfHigher(1, 999);
					GodController.GAMEUNLOCK.SetUnlockIfHigher(2, 999);
					GodController.GAMEUNLOCK.SetUnlockIfHigher(3, 999);
					GodController.GAMEUNLOCK.SetUnlockIfHigher(4, 999);
					GodController.GAMEUNLOCK.SetUnlockIfHigher(5, 999);
					GodController.GAMEUNLOCK.SetUnlockIfHigher(6, 999);
					GodController.GAMEUNLOCK.SetUnlockIfHigher(16, 34858125);
					GodController.GAMEUNLOCK.SetUnlockIfHigher(25, 999);

					GodController.GAMEUNLOCK.SaveGame();
					descriptionLabel.text = "UNULOCKS MADE";

				}
				else
				{
					descriptionLabel.text = "Unknown command";
				}
			}
			else
			{
				descriptionLabel.text = "ERR: " + www.text;
			}
			
			// The box is cleared after any server reply, including a rejection, but kept when the
			// request itself failed.
			inputbox.value = string.Empty;
		}
		else 
		{
			// error happened
			descriptionLabel.text = "ERROR: Please make sure you have internet access and try again.";
		}
	}
}
