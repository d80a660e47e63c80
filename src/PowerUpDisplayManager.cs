using UnityEngine;

/// <summary>
/// Shows the notice when a side uses a power-up or a battle-wide effect (doom, speed...) starts.
/// Callers pass the notice number; a negative number shows it on the enemy side
/// (PowerUpMasterControl negates it for the enemy's power-ups).
/// </summary>
public class PowerUpDisplayManager : MonoBehaviour
{
    /// <summary>
    /// Notice prefabs indexed by notice number; each removes itself after showing (e.g. QuickDie).
    /// A number with no prefab shows nothing.
    /// </summary>
    public GameObject[] notices;
    public Transform friendlySide;
    public Transform enemySide;

    public void AddEffect(int effectNum)
    {
        Transform side = friendlySide;
        if (effectNum < 0)
        {
            side = enemySide;
            effectNum = -effectNum;
        }

        if (notices[effectNum] != null)
        {
            Instantiate(notices[effectNum], side.position, side.rotation);
        }
    }
}
