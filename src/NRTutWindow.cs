/*
 * One tutorial window. It raycasts each touch and, when the hit collider's name equals this
 * GameObject's name, passes its nextScene to the parent NRTutHolder and hides itself.
 */
using UnityEngine;

public class NRTutWindow : MonoBehaviour
{
	public void Awake()
	{
		this.NRi = new NRinput();
	}

	public void Update()
	{
		if (this.NRi.NRGetTouchDown())
		{
			Ray ray = Camera.main.ScreenPointToRay(this.NRi.GetTouchLocation());
			RaycastHit raycastHit;
			// The match is by name only, so any collider with the same name as this window also
			// advances it.
			if (Physics.Raycast(ray, out raycastHit) && raycastHit.collider.name == base.name)
			{
				Debug.Log("CLICKED");
				this.HandleNext();
			}
		}
	}

	private void HandleNext()
	{
		this.parentHolder.HandleNext(this.nextScene);
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// The parent is looked up on each enable. The window must be a direct child of an object with
	/// NRTutHolder, or HandleNext throws on a null parentHolder.
	/// </summary>
	private void OnEnable()
	{
		this.parentHolder = base.transform.parent.GetComponent<NRTutHolder>();
	}

	public string tutText;

	public Vector3 windowPos;

	public float secondsUntilNext;

	public bool isSkippable;

	/// <summary>
	/// Empty by default, which makes the holder's HandleNext do nothing.
	/// </summary>
	public string nextScene = string.Empty;

	public GameObject[] animObject;

	public Vector3[] animObjectPos;

	public Vector3[] animObjectRot;

	public GameObject[] tempObjects;

	public bool deleteObjectsOnExit = true;

	public bool hideDice;

	public bool usePacify;

	public bool useEnemyTowerSettings;

	public int eTowerHP = -1;

	public float eTowerChampSpawnRate;

	public float eTowerSpeed;

	public bool useFriendTowerSettings;

	public int fTowerHP = -1;

	public float fTowerChampSpawnRate;

	public float fTowerSpeed;

	private NRTutHolder parentHolder;

	private NRinput NRi;
}
