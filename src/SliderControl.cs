/*
 * Shows one sprite from an ordered row, chosen by a fractional value.
 */
using UnityEngine;

public class SliderControl : MonoBehaviour {
    public Sprite[] sliderValues;
    public SpriteRenderer displaySprite;

    void Start ()
	{
		
	}

    private void ClearAll()
    {
        displaySprite.enabled = false;
    }

    /// <summary>
    /// Picks the highest i with val &gt;= i/Length. With 5 sprites, 0.5 fails 0.8 and 0.6 but
    /// passes 0.4, giving sprite 2; anything below 0.2 gives sprite 0.
    /// </summary>
    public void ShowValue(float val)
    {
        for(int i=sliderValues.Length-1; i>0; i--)
        {
            if(val>= (float)i/sliderValues.Length)
            {
                DisplaySprite(i);
                return;
            }
        }
        DisplaySprite(0);
    }

    private void DisplaySprite(int x)
    {
        displaySprite.sprite = sliderValues[x];
        displaySprite.enabled = true;
    }
    
}
