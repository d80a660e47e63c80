// Stand-in for NGUI's UIWidget (not available here): a widget's colour.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
}
