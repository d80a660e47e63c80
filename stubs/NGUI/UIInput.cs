// Stand-in for NGUI's UIInput (not available here): the text typed into a field.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public string value = string.Empty;
}
