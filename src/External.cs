using UnityEngine;

/// <summary>
/// Checks the zone book ring asks of the rest of the game.
/// </summary>
public static class External
{
    /// <summary>
    /// Whether the zone of this index (zone id index + 1) is in the zone table.
    /// </summary>
    public static bool CheckZoneTable(int index)
    {
        return TableManager.GetItem<ZoneTable, ZoneRow>((uint)(index + 1)) != null;
    }

    /// <summary>
    /// Whether the 2D GUI is under the finger, so the ring must not take the touch.
    /// </summary>
    public static bool Check2D()
    {
        return UICamera.hoveredObject != null;
    }

    /// <summary>
    /// The ring is gone: the next ring starts with its first book in front.
    /// </summary>
    public static void OnDestroy()
    {
        Book.CurrFrontIndex = 0;
    }
}
