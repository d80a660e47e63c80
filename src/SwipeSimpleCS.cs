/*
 * Touch-tracking helpers. TouchVector pairs a start and an end point, with Vector3.zero meaning
 * not yet set. NRinput keeps 15 such slots indexed by finger id for GetTouches, and offers
 * per-frame queries on the first touch only, storing its screen position for GetTouchLocation.
 * SwipeSimpleCS is a debug view: it records each finger's start and end in world space, spawns
 * beacon objects at both, lists ended touches in a GUIText and then drops them.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]

public class TouchVector {
	public TouchVector(){
		touchStart = Vector3.zero;
		touchEnd = Vector3.zero;
		special = false;
	}
	
	public Vector3 touchStart {get;set;}
	public Vector3 touchEnd {get;set;}
	public bool special {get;set;}
	
}

[System.Serializable]
public class NRinput {
	
	public Hashtable touchList;
	public Vector3 touchLocation;
	/// <summary>
	/// One slot per finger id 0 to 14; zero vectors mark a start or end that is not set.
	/// </summary>
	public TouchVector[] tList;
	/// <summary>
	/// Number of ended touches recorded by GetTouches since the last ClearTouches.
	/// </summary>
	public int touchCount;
	
	public NRinput ()
	{
		touchList = new Hashtable ();
		tList = new TouchVector[15];
		for (int i=0; i<15; i++) {
			tList[i] = new TouchVector();
		}
	}
	
	public void ClearTouches ()
	{
		for (int i=0; i<15; i++) {
			tList[i].touchStart = Vector3.zero;
			tList[i].touchEnd = Vector3.zero;
			tList[i].touchStart = tList[i].touchEnd = Vector3.zero;
			tList[i].special = false;
		}
		touchCount = 0;
	}
	
	/// <summary>
	/// Records a start when a finger begins and its slot has no start yet, and an end when it ends
	/// and no end is stored, with z set to -10 on both. Slots are not emptied here, so ClearTouches
	/// must run before the same finger id can record a new start.
	/// </summary>
	public void GetTouches ()
	{
		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began) {
				Vector3 tempVec3 = touch.position;
				tempVec3.z = -10.0f;
				// Finger ids of 15 or more have no slot and are only logged.
				if (touch.fingerId < 15) {
					if (tList[touch.fingerId].touchStart != Vector3.zero) {
						Debug.Log ("ALREADY HAS VECTOR FOR START");
					} else {
						tList[touch.fingerId].touchStart = tempVec3;
					    tList[touch.fingerId].touchEnd = Vector3.zero;
					}
				} else {
					Debug.Log ("ERROR TOUCH FINGERID OUT OF RANGE");
				}
			} else if (touch.phase == TouchPhase.Ended) {
					if (tList[touch.fingerId].touchEnd != Vector3.zero) {
						Debug.Log ("ALREADY HAS A VECTOR FOR TOUCH END");
					} else {
						Vector3 tempVec3 = touch.position;
						tempVec3.z = -10.0f;
						tList[touch.fingerId].touchEnd = tempVec3;
						touchCount++;
					}
				}
		}
	}
	
	/// <summary>
	/// True only on the frame the first touch (index 0) ends, and its screen position is kept for
	/// GetTouchLocation. Other touches are not examined.
	/// </summary>
	public bool NRGetTouchDown() {
		
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch (0);
			if (touch.phase == TouchPhase.Ended) {
				touchLocation = touch.position;
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Same test for the Began phase; NRGetTouchDuring below does it for Stationary, so a moving
	/// finger returns false there.
	/// </summary>
	public bool NRGetTouchBegan () {
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch (0);
			if (touch.phase == TouchPhase.Began) {
				touchLocation = touch.position;
				return true;
			}
		}
		return false;
	}
	
	public bool NRGetTouchDuring () {
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch (0);
			if (touch.phase == TouchPhase.Stationary) {
				touchLocation = touch.position;
				return true;
			}
		}
		return false;
	}
	
	public Vector3 GetTouchLocation() {
			return touchLocation;
	}
}

public class SwipeSimpleCS : MonoBehaviour {
	
	public GameObject beacon;
	public GameObject beaconEnd;
	
	public GUIText messageText;
	
	private Vector3 lp;
	
	public Hashtable touchList;
	
	// Use this for initialization
	void Start () {
	  touchList = new Hashtable();
	}
	
	// Update is called once per frame
	void Update () {
	
		foreach (Touch touch in Input.touches) {
			
			if (touch.phase == TouchPhase.Began) {
				//create ts
				TouchVector tv = new TouchVector();
				// Start and end positions are converted to world space and flattened to z 0.
				Vector3 tempVec3 = Camera.main.ScreenToWorldPoint(touch.position);
				tempVec3.z = 0.0f;
				tv.touchStart = tempVec3;
				
				//store ts in touchlist
				touchList[touch.fingerId] = tv;
				
				//create test beacon
				Instantiate(beacon, tv.touchStart, Quaternion.identity);
				
			}
			
			if (touch.phase == TouchPhase.Moved) {
				lp = Camera.main.ScreenToWorldPoint(touch.position);
				lp.z = 0.0f;
			
			}
			
			if (touch.phase == TouchPhase.Ended) {
				//retrieve TS from the list
				TouchVector tv = touchList[touch.fingerId] as TouchVector;
				
				//modify the list
				Vector3 tempVec3 = Camera.main.ScreenToWorldPoint(touch.position);
				tempVec3.z = 0.0f;
				tv.touchEnd = tempVec3;
				touchList[touch.fingerId] = tv;
				
				//create beacon for testing
				Instantiate(beaconEnd, tv.touchEnd, Quaternion.identity);
				
			}
			
			
		}
		
		// On Android the Escape key, which the back button sends, quits before the list is drawn.
		if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape)) {
		   Application.Quit();
		   return;
		}
		
		DisplayTouchList();
	}
	
	/// <summary>
	/// Lists the count and every entry that has an end point, then removes those entries. Keys are
	/// gathered first because a Hashtable cannot be changed while it is being enumerated.
	/// </summary>
	private void DisplayTouchList() {
		string txt = "List: ";
		txt += touchList.Count + "\n";
		
		ArrayList endedKeys = new ArrayList();
		foreach(DictionaryEntry foo in touchList) {
			
			TouchVector tv = foo.Value as TouchVector;
			
			//CLEAR ANY ENDED TOUCHES
			if (tv.touchEnd != Vector3.zero) {
				txt += foo.Key + ":" + tv.touchEnd + "\n";
				endedKeys.Add(foo.Key);
			}
		}
		foreach (object key in endedKeys) {
			touchList.Remove(key);
		}
		messageText.text = txt;
	}
}
