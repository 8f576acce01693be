using UnityEngine;

/// <summary>
/// The areas of the stage being played. Area objects are named by their number ("Area1",
/// "Area2" ... or plain "1", "2" ...), counted from 1.
/// </summary>
public static class MapData
{
    public static Transform[] Areas;

    /// <summary>
    /// Centre of the current area, set when the area starts.
    /// </summary>
    public static Vector3 AreaCenterPos = Vector3.zero;

    /// <summary>
    /// The number at the end of an area's name; 0 when it has none.
    /// </summary>
    public static int GetAreaNum(string areaName)
    {
        int start = areaName.Length;
        while (start > 0 && char.IsDigit(areaName[start - 1]))
            start--;
        int num;
        if (!int.TryParse(areaName.Substring(start), out num))
            return 0;
        return num;
    }

    /// <summary>
    /// The name of the area after the named one ("Area1" gives "Area2").
    /// </summary>
    public static string AreaNext(string areaName)
    {
        int start = areaName.Length;
        while (start > 0 && char.IsDigit(areaName[start - 1]))
            start--;
        return areaName.Substring(0, start) + (GetAreaNum(areaName) + 1);
    }
}
