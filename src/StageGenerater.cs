using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the stage scene of a battle additively next to the GameLoad scene. The children of the
/// stage root (tag "RootStage") are the stage parts of the areas in order, so a part can be
/// dropped once the party has left its area.
/// </summary>
public class StageGenerater
{
    static StageGenerater _instance;

    bool _isReady = false;
    List<GameObject> stageList = new List<GameObject>();

    public static StageGenerater instance
    {
        get
        {
            if (_instance == null)
                _instance = new StageGenerater();
            return _instance;
        }
    }

    public bool isReady
    {
        get { return _isReady; }
    }

    /// <summary>
    /// Coroutine, started by StartGame.
    /// </summary>
    public IEnumerator loadingScene(string level)
    {
        _isReady = false;
        stageList.Clear();

        AsyncOperation async = Application.LoadLevelAdditiveAsync(level);
        while (!async.isDone)
        {
            yield return 0;
        }

        GameObject rootStage = GameObject.FindGameObjectWithTag(StageDefine.stageRootTag);
        if (rootStage != null)
        {
            StageDefine.rootStage = rootStage;
            Transform rootTrans = rootStage.transform;
            for (int i = 0; i < rootTrans.childCount; i++)
                stageList.Add(rootTrans.GetChild(i).gameObject);
        }
        _isReady = true;
    }

    public void DeleteStageByAreaID(int areaID)
    {
        if (areaID < 0 || areaID >= stageList.Count || stageList[areaID] == null)
            return;

        Object.Destroy(stageList[areaID]);
        stageList[areaID] = null;
    }

    public void Dispose()
    {
        stageList.Clear();
        StageDefine.rootStage = null;
        _isReady = false;
    }
}
