/*
 * Serializable data for one tutorial step: text layout, scale and position, next-step timing,
 * button state and colour, with no logic.
 */
using UnityEngine;
using System;

[Serializable]
public class Tutorial
{

    public int fontSize { get; set; }
    public float lineSpacing { get; set; }
    public string text { get; set; }
    public Vector3 localScale { get; set; }
    public Vector3 localPosition { get; set; }
    public int nextStep { get; set; }
    public float nextStepWait { get; set; }
    public bool buttonActive { get; set; }
    public Vector3 buttonPos { get; set; }
    public Color color { get; set; }
}
