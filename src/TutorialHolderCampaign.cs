/*
 * Only holds a public array of TutorialStepsCampaign steps, with no logic.
 */
using UnityEngine;

public class TutorialHolderCampaign : MonoBehaviour {



	public TutorialStepsCampaign[] tutorialSteps;
	
}
