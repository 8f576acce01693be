/*
 * Shared constants for stage objects: names, tags, the event root name, stage offsets, the empty
 * stage prefab path and a static reference to the root stage.
 */
using UnityEngine;

public class StageDefine{
    public const string rootStageName = "RootStage";
    public const string stageName = "Stage";
    public const string stageMeshName = "StageMesh";

    /// <summary>
    /// Same value as rootStageName; MagicGameMgr finds the root stage by this tag text.
    /// </summary>
    public const string stageRootTag = "RootStage";
    public const string stageDataCollectionTag = "StageDataCollection";
    public const string eventRootName = "eventRoot";

    public const int stageOffsetX = 14;
    public const int stageOffsetY = 21;

    public const string stage0Path = "Assets/_prefab/editUse/AreaSetting/emptyStage.prefab";
    public const string stageDefName = "EmptyStage";

    public static GameObject rootStage;
}
