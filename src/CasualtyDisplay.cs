/*
 * Writes a count from GodController's friendCol or enemyCol, in grey, to a TextMesh and its
 * parent's TextMesh, then hides the object after timeToDie seconds; each call restarts that timer.
 */
using UnityEngine;

public class CasualtyDisplay : MonoBehaviour {
    public TextMesh counter; 
    public float timeToDie = 1;

	void OnEnable () {
	
    }
	
    public void ShowCount(int num)
    {
        CancelInvoke();
        Invoke("Deactive", timeToDie);
        // num 1 to 3 reads friendCol[0..2]; num 4 and above reads enemyCol from 0, so 5 gives
        // enemyCol[1].
        if (num < 4)
        { WriteText(counter, GodController.friendCol[num - 1].ToString(), Color.grey); }

        else { WriteText(counter, GodController.enemyCol[num - 4].ToString(), Color.grey); }

        
    }

    void Deactive() { gameObject.SetActive(false); }

    void WriteText(TextMesh tm, string txt, Color col)
    {
        //shadow text is always black
        if (col != Color.black)
        {
            tm.transform.parent.GetComponent<TextMesh>().color = col;
        }

        tm.transform.parent.GetComponent<TextMesh>().text = tm.text = txt;
        
    }
}
