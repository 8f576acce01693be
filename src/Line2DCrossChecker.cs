using UnityEngine;

/// <summary>
/// Segment test on the ground plane (x, z as x, y).
/// </summary>
public static class Line2DCrossChecker
{
    static float Cross(Vector2 a, Vector2 b)
    {
        return a.x * b.y - a.y * b.x;
    }

    /// <summary>
    /// Whether the two segments cross or touch.
    /// </summary>
    public static bool CheckTwoLineCrose(Line2D line1, Line2D line2)
    {
        Vector2 r = line1.end - line1.start;
        Vector2 s = line2.end - line2.start;
        float d1 = Cross(r, line2.start - line1.start);
        float d2 = Cross(r, line2.end - line1.start);
        float d3 = Cross(s, line1.start - line2.start);
        float d4 = Cross(s, line1.end - line2.start);
        return d1 * d2 <= 0 && d3 * d4 <= 0
            && Mathf.Min(line1.start.x, line1.end.x) <= Mathf.Max(line2.start.x, line2.end.x)
            && Mathf.Min(line2.start.x, line2.end.x) <= Mathf.Max(line1.start.x, line1.end.x)
            && Mathf.Min(line1.start.y, line1.end.y) <= Mathf.Max(line2.start.y, line2.end.y)
            && Mathf.Min(line2.start.y, line2.end.y) <= Mathf.Max(line1.start.y, line1.end.y);
    }
}
