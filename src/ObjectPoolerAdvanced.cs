/*
 * Pools copies of several prefabs and hands them out by prefab name. Start fills the pool with
 * copies of the first prefab only; copies of other prefabs are created on first request when
 * willGrow is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPoolerAdvanced : MonoBehaviour
{
	public GameObject[] pooledObject;
	public int pooledAmount = 6;
	public bool willGrow = true;
	
	List<GameObject> pooledObjects;

	// Use this for initialization
	void Start ()
	{
		if (pooledObject != null)
		{
			pooledObjects = new List<GameObject>();
			for (int i=0; i<pooledAmount; i++)
			{
				GameObject obj = MakeAnother(pooledObject[0].name);
				obj.SetActive(false);
			}		
		}
	}

	public GameObject GetPooledObjectName (string nom) 
	{
		for (int i= 0; i< pooledObjects.Count; i++)
		{
			Debug.Log(nom + "vs. " + pooledObjects[i].name + " enabled: " + pooledObjects[i].activeInHierarchy);
			// Instantiate names each copy after its prefab plus (Clone), so the name Orc matches
			// an inactive object named Orc(Clone).
			if(!pooledObjects[i].activeInHierarchy && nom + "(Clone)" == pooledObjects[i].name)
			{
				// find the name that matches
				return pooledObjects[i];
			}
		}
		
		if (willGrow)
		{
			return MakeAnother(nom);
		}
		
		return null;
	}

	GameObject MakeAnother (string nom)
	{
		for (int i=0; i< pooledObject.Length; i++)
		{
			if (pooledObject[i].name == nom)
			{
				GameObject obj = (GameObject)Instantiate(pooledObject[i]);
				pooledObjects.Add(obj);
				return obj;
			}
		}

		// Returns null when no prefab has that name.
		return null;
		
	}
}
