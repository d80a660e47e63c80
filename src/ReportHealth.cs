/*
 * Holds an array of health-level sprites for a SetHealth entry point that takes a fraction.
 */
using UnityEngine;

public class ReportHealth : MonoBehaviour {

    
    public Sprite[] healthLevel;

    void Start () {
    }
	
	void Update () {
	
	}

    public void SetHealth(float value)
    {
        if (value > 0.75f)
        {
        }
    }
}
