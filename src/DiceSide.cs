/*
 * Forwards a tap on this face to its parent die, at most once until the die unlocks its faces
 * again.
 */
using UnityEngine;

public class DiceSide : MonoBehaviour {
	public int sideNum;
	public bool sideLock = false;
	
	public void Selected()
	{
		if (!sideLock)
		{
			transform.parent.gameObject.GetComponent<DiceController>().SetSide(sideNum, gameObject.GetComponent<Renderer>().material.mainTexture);
			sideLock = true;
		}
	}

	public void SetLock(bool lck) 
	{
		sideLock = lck;
	}
}
