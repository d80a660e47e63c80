/*
 * Shows slides[0] on start and advances one slide per touch. After the last slide, the next touch
 * loads "StartGame". For example, with 3 slides the third touch raises the counter to 3 and
 * changes scene.
 */
using UnityEngine;

public class TutorialDirector : MonoBehaviour {

    private NRinput NRi;
    public Sprite[] slides;
    private int slideCounter = 0;

	// Use this for initialization
	void Start () {
        NRi = new NRinput();
        GetComponent<SpriteRenderer>().sprite = slides[0];


    }

    // Update is called once per frame
    void Update () {
	    if (NRi.NRGetTouchDown()) 
        {
            slideCounter++;

            if (slideCounter >= slides.Length)
            {
                GodController.LoadLevel("StartGame");
            }
            else 
            {
                GetComponent<SpriteRenderer>().sprite = slides[slideCounter];
            }
        }	
	}
}
