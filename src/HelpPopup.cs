/*
 * Steps through the tutorial steps held by tutHolder, placing the window, arrow, text and
 * background tint for the current step index. Enabling the object restarts at step zero, and each
 * tap is raycast from the main camera. The hit collider's name decides whether to advance or skip,
 * and TutorialNext gives callers outside the same advance. Running past the last step, or
 * skipping, hides the barrier and window after a short delay.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class HelpPopup : MonoBehaviour {


    public GameObject tutorialBarrier;
    public SpriteRenderer tutorialBackground;
    public GameObject tutorialWindow;
    public TextMeshPro tutorialText;
    public GameObject arrow;

    /// <summary>
    /// Index into tutHolder.tutorialSteps; reset to 0 by OnEnable and raised by the next button or
    /// TutorialNext.
    /// </summary>
    private int tutorialCount = 0;


    public TutorialHolderCampaign tutHolder;


    private NRinput NRi;

    private static Dictionary<string, int> na;
    // Use this for initialization
    void Start () {
        NRi = new NRinput();
    }
	
	// Update is called once per frame
	void Update () {


        // Touch check section
        if (NRi.NRGetTouchDown())
        {
            Ray R = Camera.main.ScreenPointToRay(NRi.GetTouchLocation());


            RaycastHit hit;
            // Only the nearest collider on the ray is examined, and it is dispatched by its
            // GameObject name, so renaming those buttons in the scene disables them here.
            if (Physics.Raycast(R, out hit))
            {

                
                    switch (hit.collider.name)
                    {

                        case "TutorialButtonNext":
                            tutorialCount ++;
                            ShowTutorial();
                            break;
                        case "SkipTutorial":
                            SkipTutorial();
                            break;

                    default:
                            break;
                    }
                
            }

        }
    }

    private void OnEnable()
    {
        tutorialCount = 0;
        ShowTutorial();
    }

    void ShowTutorial()
    {
        // Passing the final step ends the tutorial the same way as the skip button. For example,
        // with 3 steps a third "next" raises the count to 3 and closes the popup.
        if(tutorialCount >= tutHolder.tutorialSteps.Length)
        {
            SkipTutorial();
        }
        else
        {
            tutorialBarrier.SetActive(true);


            //WINDOW
            tutorialWindow.transform.localPosition = tutHolder.tutorialSteps[tutorialCount].windowPos;

            //ARROW
            if (tutHolder.tutorialSteps[tutorialCount].useArrow)
            {
                // The arrow's position and Euler rotation come from the step only when useArrow is
                // set; otherwise it is hidden, so a previous step's arrow never lingers.
                arrow.gameObject.SetActive(true);
                arrow.transform.localPosition = tutHolder.tutorialSteps[tutorialCount].arrowPostion;
                var arrowRot = Quaternion.Euler(tutHolder.tutorialSteps[tutorialCount].arrowRotation);
                arrow.transform.localRotation = arrowRot;
            }
            else
            {
                arrow.gameObject.SetActive(false);
            }

            //TEXT
            tutorialText.text = tutHolder.tutorialSteps[tutorialCount].tutorialText;

            //BG
            tutorialBackground.color = tutHolder.tutorialSteps[tutorialCount].backgroundTrans;


        }

        
        


    }

    public void TutorialNext()
    {
        AudioDirector.current.PlayTap();
        tutorialCount++;
        ShowTutorial();
    }

    public void SkipTutorial()
    {
        AudioDirector.current.PlayTap();
        // Hiding is delayed 0.1 s and looked up by method name, so DestroyTutorial must keep that
        // exact name.
        Invoke("DestroyTutorial", 0.1f);
    }

    public void DestroyTutorial()
    {
        tutorialBarrier.SetActive(false);
        tutorialWindow.gameObject.SetActive(false);
    }
}
