/*
 * Fills one contract tile with its count and name. Gold contracts are tinted yellow, and when the
 * count is zero or less the image fades to 10 percent alpha and the text turns dark.
 */
using UnityEngine;
using TMPro;


public class ContractPortrait : MonoBehaviour
{
    public SpriteRenderer contractImage;
    public GameObject checkBox;
    public GameObject boxFX;
    public TextMeshPro contractText;


    public void DisplayBox(Contract con, int qty, int used)
    {
        contractText.text = qty.ToString() + "x\n" + con.contractName;
        if (con.isGold)
        {
            // Non-gold contracts keep whatever color the image already had; only its alpha is
            // changed below.
            contractImage.color = Color.yellow;
            if (qty > 0)
            {
                boxFX.SetActive(true);
            }
        }
        Color tempCol = contractImage.color;
        
        if (qty <= 0)
        {
            tempCol.a = 0.1f;
            boxFX.SetActive(false);
            contractText.color = GodController.darkblack;
        }
        else
        {
            tempCol.a = 1f;
            contractText.color = Color.white;
        }
        contractImage.color = tempCol;
    }


}
