/*
 * Tints one sprite renderer with either a per-level colour picked by index or a given colour.
 */
using UnityEngine;

public class Backgrounds : MonoBehaviour
{ 
    public Color[] levelColor;
    public SpriteRenderer rend;

    public void PaintBackground(int num)
    {
        rend.color = levelColor[num];
    }

    public void PaintBackground(Color col)
    {
        rend.color = col;
    }
}
