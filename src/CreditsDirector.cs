/*
 * Handles the credits buttons: each plays a click, then opens an external page or loads a scene.
 */
using UnityEngine;

public class CreditsDirector : MonoBehaviour {

	public void HandleFacebook()
	{ AudioDirector.current.PlayClick();
		Application.OpenURL ("https://www.facebook.com/examplegamepage");
	}

	public void HandleTwitter()
	{ AudioDirector.current.PlayClick();
		Application.OpenURL ("https://twitter.com/examplestudio");
	}

	public void HandleBack()
	{ AudioDirector.current.PlayClick();
		Application.LoadLevel("StartGame");
	}

	public void HandleFeedback()
	{ AudioDirector.current.PlayClick();
		Application.LoadLevel("Feedback");
	}

	public void HandleWWW()
	{ AudioDirector.current.PlayClick();
		Application.OpenURL ("http://www.game-site.example");
	}
}
