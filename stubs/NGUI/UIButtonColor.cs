// Stand-in for NGUI's UIButtonColor (not available here): a button's colours.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public Color defaultColor = Color.white;
    public Color hover = Color.white;
}
