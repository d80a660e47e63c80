/*
 * Holds the data for one army option on the arcade screen, together with its lock overlays. Unlock
 * checks go to GodController.GAMEUNLOCK, using lockNumber for the army or a given number for a
 * skin. ShowLock and ShowSkinLock toggle their overlay and write the verbose unlock text into the
 * shared lockLabel, clearing it when the overlay is hidden. Both overlays start hidden.
 */
using UnityEngine;

public class ArcadeChoice : MonoBehaviour {

	public int[] defaultSkills = new int[]{-1,-1,-1,-1};
	public string armyName;
	public Sprite armyPic;
	public string description;

	public int armyNum;

	public SkinChoice[] skinchoices;

	public LevelChoice[] levels;

	public GameObject lockObject;
	public int lockNumber;
	public UILabel lockLabel;

	public GameObject skinLockObject;

	void Start() {
		if (lockObject != null)
			lockObject.SetActive(false);
		if (skinLockObject != null)
			skinLockObject.SetActive(false);
	}

	public void ShowLock(bool show) {
      lockObject.SetActive(show);
	  if (!show)
	    WritePage(string.Empty);
	  else
		WritePage(CheckUnlockVerbose());
	}
	
	public void ShowSkinLock(bool show, int which) {
      skinLockObject.SetActive(show);
	  if (!show)
		WritePage(string.Empty);
	  else
		WritePage(CheckUnlockVerboseWhich(which));
	}

	public void WritePage(string txt) {
		lockLabel.text = txt;
	}

	public int CheckUnlocked() {
	  return GodController.GAMEUNLOCK.CheckUnlocked(lockNumber);
	}
	
	public int CheckSkinUnlock(int which) {
		return GodController.GAMEUNLOCK.CheckUnlocked(which);
	}
	
	public string CheckUnlockVerbose() {
	  return GodController.GAMEUNLOCK.CheckUnlockedVerbose(lockNumber);
	}
	
	public string CheckUnlockVerboseWhich(int num) {
      return GodController.GAMEUNLOCK.CheckUnlockedVerbose(num);
	}
}
