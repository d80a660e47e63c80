/// <summary>
/// Counts the boon and bane effects active on a unit, so the unit can switch its overlays when a
/// count crosses zero.
/// </summary>
public class BulletCounter
{
    public int boonCounter;
    public int baneCounter;
}
