/*
 * Constant atlas names. Each value is compared exactly with an atlas asset's name, so keep every
 * value as written, even where it differs from its member name.
 */
using UnityEngine;

public static class AtlasName
{
    public const string Common = "common_01";
    public const string Main = "gui_up1_main";
    public const string IconItem = "icon_item";
    public const string IconGeneral = "icon_generic";
    public const string IconBuilding = "icon_building";
    public const string IconProduct = "icon_produdct";
    public const string Deploy = "deploy";
}
