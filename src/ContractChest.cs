/*
 * Shows a free contract chest that either opens as soon as it is enabled or waits for a tap on its
 * own collider. The redeemed flag limits opening to once per enable; opening rolls a contract
 * number, saves it through GAMEUNLOCK.AddContract, then shows that contract's art, name and
 * description from contractList. Numbers from either pool index contractList, so it needs at least
 * 24 entries.
 */
using UnityEngine;
using TMPro;

public class ContractChest : MonoBehaviour
{
    bool redeemed;
    int contractNum = -1;
    public bool openImmediately;

    public TextMeshPro contractHeaderText;
    public TextMeshPro contractFooterText;

    // For the chest 
    public Contract[] contractList;
    public GameObject tinyContractFX;
    public GameObject bigContractHolder;
    public SpriteRenderer contractSprite;
    public SpriteRenderer contractBGpic;
    public TextMeshPro bigContractNameText;
    public TextMeshPro bigContractDescription;
    public GameObject bigContractFX;
    public TextMeshPro bigRareText;
    public GameObject bigSmokeFX;

    private NRinput NRi;

    /// <summary>
    /// The two pools split the contract numbers 0 to 23 evenly, 12 each.
    /// </summary>
    private int[] commonContracts = { 0, 1, 2, 6, 7, 8, 12, 13, 14, 18, 19, 20 };
    private int[] rareContracts = { 3, 4, 5, 9, 10, 11, 15, 16, 17, 21, 22, 23 };
    private int RARECHANCE = 7;
    public int extraRareBonus;
    // Use this for initialization
    void Start()
    {
        NRi = new NRinput();
    }

    void OnEnable()
    {
        // Each enable starts a fresh chest, so a reused object can be redeemed again.
        redeemed = false;
        if (openImmediately)
        {
            HandleOpen();
        }
        else
        {
            ShowReady();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // NRi is created in Start, which runs before the first Update. A tap opens the chest only
        // when the ray's first hit is this object.
        if (NRi.NRGetTouchDown())
        {
            Ray ray = Camera.main.ScreenPointToRay(NRi.GetTouchLocation());

            RaycastHit hit;

            if ((Physics.Raycast(ray, out hit)) && (hit.collider.gameObject == this.gameObject))
            {
                HandleOpen();
            }
        }
    }

    public bool CheckStatus()
    {
        return redeemed;
    }



    private void ShowReady()
    {
        redeemed = false;

        bigSmokeFX.SetActive(false);
        tinyContractFX.SetActive(true);

        bigContractHolder.SetActive(false);

        contractHeaderText.text = "Free Contract Available!";
        contractFooterText.text = "Tap to collect!";
    }

    public void HandleOpen()
    {
        if (redeemed) return;
        redeemed = true;

        contractNum = RollContract();

        SaveContract();
        ShowContract();
    }

    int RollContract()
    {
        AudioDirector.current.PlayCash();
        AudioDirector.current.PlayBoom();
        int chance = Random.Range(0, 100);
        // chance runs from 0 to 99, so the rare rate is RARECHANCE + extraRareBonus percent: 7
        // percent with no bonus, and every roll is rare once the sum reaches 100.
        if (chance < RARECHANCE + extraRareBonus)
        {
            // Random.Range with int bounds excludes 12, so the index runs from 0 to 11.
            return rareContracts[Random.Range(0, 12)];
        }
        else
        {
            return commonContracts[Random.Range(0, 12)];
        }
    }

    private void ShowContract()
    {
        tinyContractFX.SetActive(false);
        bigSmokeFX.SetActive(true);

        bigContractHolder.SetActive(true);

        contractBGpic.sprite = contractList[contractNum].contractPic;
        contractBGpic.gameObject.transform.localPosition = contractList[contractNum].contractPos;
        contractBGpic.gameObject.transform.localScale = contractList[contractNum].contractScale;

        // The rare display follows the contract's isGold flag, not the pool the number came from.
        if (contractList[contractNum].isGold)
        {
            AudioDirector.current.PlayEnchant();
            contractSprite.color = Color.yellow;
            bigContractFX.SetActive(true);
            bigRareText.text = "RARE CONTRACT!";

            bigContractNameText.text = "<color=yellow>" + contractList[contractNum].contractName + "</color>";
            bigContractDescription.text = "<color=#ffffcc>" + contractList[contractNum].description + "</color>";

        }
        else
        {
            contractSprite.color = Color.white;
            bigContractFX.SetActive(false);
            bigRareText.text = "NEW CONTRACT!";

            bigContractNameText.text = "<color=#00ffff>" + contractList[contractNum].contractName + "</color>";
            bigContractDescription.text = contractList[contractNum].description;
        }


    }

    void SaveContract()
    {
        // A number below zero means nothing has been rolled yet.
        if(contractNum<0)
        {
            return;
        }
        GodController.GAMEUNLOCK.AddContract(contractNum);
    }

    public void HideChest()
    {
        this.gameObject.SetActive(false);
    }

    void Test()
    {
        GodController.InitStartup();
    }



}
