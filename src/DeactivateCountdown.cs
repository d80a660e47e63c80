/*
 * Hides its GameObject timeToDie seconds after each time it is enabled.
 */
using UnityEngine;

public class DeactivateCountdown : MonoBehaviour {
    public float timeToDie = 0.5f;


    void OnEnable()
    {
        Invoke("Deactive", timeToDie);

    }

    void Deactive() { gameObject.SetActive(false); }
}
