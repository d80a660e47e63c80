/*
 * Holds a row of child tutorial windows and shows one at a time. On Awake it shows the first
 * window and hides the barrier.
 */
using UnityEngine;

public class NRTutHolder : MonoBehaviour
{
	private void Awake()
	{
		this.SetBarrier(false);
		this.ShowTut(0);
	}

	public void SetBarrier(bool which)
	{
		this.barrier.gameObject.SetActive(which);
	}

	public void HandleNext(string nextScene)
	{
		// A non-empty scene name only writes a log line here; no scene is loaded.
		if (nextScene != string.Empty)
		{
			Debug.Log("LOADING NEXT SCENE FROM HOLDER");
		}
	}

	public void ShowTut(int which)
	{
		// Activates the window at index which and deactivates the rest; an out-of-range index
		// hides every window.
		for (int i = 0; i < this.NRtuts.Length; i++)
		{
			if (which == i)
			{
				this.NRtuts[i].gameObject.SetActive(true);
			}
			else
			{
				this.NRtuts[i].gameObject.SetActive(false);
			}
		}
	}

	public NRTutWindow[] NRtuts;

	public GameObject barrier;
}
