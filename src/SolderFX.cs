using UnityEngine;

/// <summary>
/// Boon and bane overlays on a soldier's sprite. PlayerAI and BossElement switch them when their
/// boon or bane count goes from zero to above zero and back.
/// </summary>
public class SolderFX : MonoBehaviour
{
    public GameObject boonFX;
    public GameObject baneFX;

    public void SetBoon(bool on)
    {
        boonFX.SetActive(on);
    }

    public void SetBane(bool on)
    {
        baneFX.SetActive(on);
    }
}
