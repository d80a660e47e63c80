/*
 * Draws a skill icon with an overlay sprite that marks it as picked, locked or unavailable.
 */
using UnityEngine;

public class SkillPortrait : MonoBehaviour
{
    public SpriteRenderer skillImage;
    public SpriteRenderer overlayImage;
    public Sprite skillPicked;
    public Sprite unavailable;
    public Sprite locks;

    private void Awake()
    {
        overlayImage.sprite = null;
        // The renderer found on this object replaces whatever was assigned to skillImage in the
        // inspector.
        skillImage = GetComponent<SpriteRenderer>();
    }


    public void ShowImage(Sprite img)
    {
        skillImage.color = Color.white;
        skillImage.sprite = img;
        overlayImage.sprite = null;
    }

    public void SetImageColor(Color col)
    {
        skillImage.color = col;
    }

    /// <summary>
    /// The checks run in order: picked beats locked, which beats unavailable. So picked and locked
    /// together shows the picked marker, and none of the three clears the overlay.
    /// </summary>
    public void ShowLocks(bool isPicked, bool notAvail, bool isLocked)
    {
        if(isPicked)
        {
            overlayImage.sprite = skillPicked;
            return;
        }
        if (isLocked)
        {
            overlayImage.sprite = locks;
            return;
        }
        if (notAvail)
        {
            overlayImage.sprite = unavailable;
        }
        else
        {
            overlayImage.sprite = null;
        }

    }



}
