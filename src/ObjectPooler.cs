/*
 * Reuses inactive copies of a prefab. Start makes pooledAmount copies and deactivates them, and
 * GetPooledObject hands out the first inactive one. When every copy is in use and willGrow is set,
 * the pool grows on demand.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPooler : MonoBehaviour
{
	public GameObject pooledObject;
	public int pooledAmount = 6;
	public bool willGrow = true;
	
	List<GameObject> pooledObjects;

	// Use this for initialization
	void Start ()
	{
		InitPool();
	}

	public GameObject GetPooledObject () 
	{
		for (int i= 0; i< pooledObjects.Count; i++)
		{
			if(!pooledObjects[i].activeInHierarchy)
			{
				return pooledObjects[i];
			}
		}
		
		if (willGrow)
		{
			GameObject obj = (GameObject)Instantiate(pooledObject);
			pooledObjects.Add(obj);
			return obj;
		}

		// With willGrow off and every copy active, callers get null and must handle it.
		return null;
	}
	
	public void SetObject (string which)
	{
		pooledObject = Resources.Load(which) as GameObject;
		// Builds a fresh list from the newly loaded prefab, so later requests hand out only copies
		// of it.
		InitPool();
	}
	
	void InitPool ()
	{
		pooledObjects = new List<GameObject>();
		for (int i=0; i<pooledAmount; i++)
		{
			GameObject obj = (GameObject)Instantiate(pooledObject);
			obj.SetActive(false);
			pooledObjects.Add(obj);
		}		
	}

}
