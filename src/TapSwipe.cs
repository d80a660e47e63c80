/*
 * Shows the objects in units one at a time: each stays active for its matching waits entry in
 * seconds, then is hidden as the next appears, until the last is hidden.
 */
using UnityEngine;

public class TapSwipe : MonoBehaviour
{
    public GameObject[] units;
    public float[] waits;
    int ind = 0;

    void Start()
    {
        ClearAll();
        ShowNext();
    }

    void ClearAll()
    {
        for (int count = 0; count < units.Length; count++)
            units[count].SetActive(false);
    }

    void ShowNext()
    {
        if (ind > 0)
            units[ind - 1].SetActive(false);
        if (ind < units.Length)
        {
            units[ind].SetActive(true);
            Invoke("ShowNext", waits[ind]);
        }
        ind++;
    }


}
