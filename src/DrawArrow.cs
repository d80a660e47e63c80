using UnityEngine;

/// <summary>
/// Debug drawing of a ray with an arrow head, seen in the Scene view only.
/// </summary>
public static class DrawArrow
{
    /// <summary>
    /// Draws direction from pos, then two head strokes of arrowHeadLength turned arrowHeadAngle
    /// degrees either side of the reversed direction, in the screen (x-y) plane.
    /// </summary>
    public static void ForDebug(Vector3 pos, Vector3 direction, Color color, float arrowHeadLength, float arrowHeadAngle)
    {
        Debug.DrawRay(pos, direction, color);

        Vector3 back = direction.normalized * -arrowHeadLength;
        Vector3 right = Quaternion.Euler(0f, 0f, arrowHeadAngle) * back;
        Vector3 left = Quaternion.Euler(0f, 0f, -arrowHeadAngle) * back;
        Debug.DrawRay(pos + direction, right, color);
        Debug.DrawRay(pos + direction, left, color);
    }
}
