using UnityEngine;

/// <summary>
/// The artifact page of the level-up screen: lists the acquired artifacts of the campaign army,
/// one page of slots at a time (picture and short description with its rarity colour).
/// </summary>
public class ArtifactUnit : MonoBehaviour
{
    public SpriteRenderer[] portraits;
    public UILabel[] descriptions;      // same length as portraits

    private int pageNum = 0;

    public void ShowPage(int page)
    {
        pageNum = page;
        Adventure adventure = OverWorldDataLoader.camp.adventure;
        int count = adventure.GetArtifactAcquiredCount();
        for (int i = 0; i < portraits.Length; i++)
        {
            int num = pageNum * portraits.Length + i;
            if (num < count)
            {
                portraits[i].sprite = adventure.LoadArtifactPortait(num);
                descriptions[i].text = adventure.LoadArtifactText(num);
            }
            else
            {
                portraits[i].sprite = null;
                descriptions[i].text = string.Empty;
            }
        }
    }

    /// <summary>
    /// dir +1 scrolls down a page, -1 up; stays within the pages that hold artifacts.
    /// </summary>
    public void TurnPage(int dir)
    {
        int count = OverWorldDataLoader.camp.adventure.GetArtifactAcquiredCount();
        int lastPage = 0;
        if (count > 0)
        {
            lastPage = (count - 1) / portraits.Length;
        }
        ShowPage(Mathf.Clamp(pageNum + dir, 0, lastPage));
    }

    public void ResetPageNum()
    {
        pageNum = 0;
    }

    /// <summary>
    /// Blanks every slot when the player leaves the artifact page.
    /// </summary>
    public void ClearAll()
    {
        for (int i = 0; i < portraits.Length; i++)
        {
            portraits[i].sprite = null;
            descriptions[i].text = string.Empty;
        }
    }
}
