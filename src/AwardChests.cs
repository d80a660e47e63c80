/*
 * Drives one reward chest. OnEnable clears its texts and caches the renderer and animator,
 * ClosedChest shows the good or bad chest sprite, and OpenChest or OpenChestPlain plays the open
 * animation with effects, text and sound. ResetChest returns the tint and animation to closed. All
 * text goes through WriteText, which writes to both the given TextMesh and the TextMesh on its
 * parent.
 */
using UnityEngine;

public class AwardChests : MonoBehaviour
{
    private SpriteRenderer chestGraphic;
    public TextMesh awardText;
    public Color fadeColor;
    public GameObject confetti, badfetti, startPoof;            //Confetti FX

    public Sprite goodChest, badChest;

    public bool beenClicked;

    public AudioClip coinSound, chestSound, deathSound;

    public Animator anim;

    public SpriteRenderer skillAwardSprite;

    void OnEnable()
    {
        if(skillAwardSprite != null)
        {
            skillAwardSprite.sprite = null;
        }
        
        WriteText(awardText, "", Color.black);
        if (anim == null)
        {
            anim = gameObject.GetComponent<Animator>();
        }
        // chestGraphic is cached only here, so ClosedChest, OpenChest and ResetChest need the
        // object to have been enabled first; only SetChestColor checks it for null.
        chestGraphic = gameObject.GetComponent<SpriteRenderer>();
        startPoof.SetActive(true);
    }

    public void ClosedChest(bool result)
    {
        if (result)
        {
            chestGraphic.sprite = goodChest;
        }
        else
        {
            chestGraphic.sprite = badChest;
        }
        WriteText(awardText, "", Color.black);
    }

    public void OpenChest(bool result, string award, bool isGold, bool isTroops)
    {
        beenClicked = true;
        anim.SetBool("isOpen", true);
        if (result)
        {
            confetti.SetActive(true);
            chestGraphic.color = fadeColor;
            // Gold and troop awards share the coin sound and differ only in text color, yellow or
            // cyan; any other win is green and plays the chest sound.
            if(isGold)
            {
                WriteText(awardText, award, Color.yellow);
                AudioDirector.current.PlaySoundUnlimited(coinSound);
            }
            else if (isTroops)
            {
                WriteText(awardText, award, Color.cyan);
                AudioDirector.current.PlaySoundUnlimited(coinSound);
            }
            else
            {
                WriteText(awardText, award, Color.green);
                AudioDirector.current.PlaySoundUnlimited(chestSound);
            }
        }
        else
        {
            badfetti.SetActive(true);
            chestGraphic.color = fadeColor;
            WriteText(awardText, award, Color.red);
            AudioDirector.current.PlaySoundUnlimited(deathSound);
        }
    }

    public void SetChestColor(Color col)
    {
        if(chestGraphic != null)
        {
            chestGraphic.color = col;
        }
    }

    public void OpenChestPlain(bool sprinkles)
    {
        beenClicked = true;
        anim.SetBool("isOpen", true);
        if (sprinkles)
        {
            confetti.SetActive(true);
        }
        chestGraphic.color = fadeColor;
    }

    void WriteText(TextMesh tm, string txt, Color col)
    {
        // Black serves as a keep-color value: callers that only clear the text pass it so the
        // parent keeps its last color, while the given TextMesh's own color is never changed.
        if (col != Color.black)
        {
            tm.gameObject.transform.parent.GetComponent<TextMesh>().color = col;
        }
        tm.gameObject.transform.parent.GetComponent<TextMesh>().text = tm.text = txt;

    }

    public void ResetChest()
    {
        chestGraphic.color = Color.white;
        anim.SetBool("isOpen", false);
        if(confetti != null)
        {
            confetti.SetActive(false);
        }
        
    }
}
