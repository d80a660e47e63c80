/*
 * Holds the settings of one contract, which the activator, chest and portrait read.
 */
using UnityEngine;

public class Contract : MonoBehaviour
{
    public int contractType;
    public int contractStart;
    public int contractRepeat = 999999;
    public string contractName;
    public string description;
    public bool isGold;
    public bool specialEvent;
    public bool campaignOnly;
    public Sprite contractPic;
    public Color contractColor;
    public Vector3 contractPos;
    public Vector3 contractScale;

    /// <summary>
    /// Next activation time in seconds, written by ContractActivator.
    /// </summary>
    public int tempNextTime;


}
