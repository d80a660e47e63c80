using UnityEngine;

/// <summary>
/// Paints a unit's health bar sprite and its status overlays. PlayerAI passes the health sprite
/// picked from the hp fraction, and the armor, weapon, speed and crit bonuses and doom flag of its
/// total bonus.
/// </summary>
public class StatusPainter : MonoBehaviour
{
    public SpriteRenderer healthBar;

    // One overlay per stat: hidden at 0, boonColor above 0, baneColor below 0.
    public SpriteRenderer armorFX;
    public SpriteRenderer weaponFX;
    public SpriteRenderer speedFX;
    public SpriteRenderer critFX;
    // The doom mark (a skull over the unit) shows while doom is set.
    public SpriteRenderer doomFX;

    public Color boonColor = Color.green;
    public Color baneColor = Color.red;

    public void PaintHealth(Sprite healthSprite)
    {
        healthBar.sprite = healthSprite;
    }

    public void PaintFX(int armor, int weapon, float speed, int crit, bool doom)
    {
        PaintStat(armorFX, armor);
        PaintStat(weaponFX, weapon);
        PaintStat(speedFX, speed);
        PaintStat(critFX, crit);
        doomFX.enabled = doom;
    }

    void PaintStat(SpriteRenderer overlay, float bonus)
    {
        overlay.enabled = bonus != 0f;
        if (bonus > 0f) overlay.color = boonColor;
        else overlay.color = baneColor;
    }
}
