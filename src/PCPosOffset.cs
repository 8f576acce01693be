/*
 * Singleton that places up to four player characters around a center, using offset slots taken
 * from the children of a root transform. RotateOffsetPos moves the root onto an area's event root
 * and rebuilds the slots as world-space offsets. GetPlayerPosition then claims the nearest free
 * slot for a player and records it in offsetMapIndex, which the indexed SetPlayerOffsetPos reads.
 * ClearOffsetMap releases every claim, and a player without a claim falls back to the slot with
 * its own index. SetDefultOffset sets this object's children to exactly four.
 */
using UnityEngine;
using System.Collections.Generic;

public class PCPosOffset : MonoBehaviour {
    public static PCPosOffset Instance
    {
        get { return _instance; }
    }

    private static PCPosOffset _instance;

    /// <summary>
    /// 紀錄地圖每個profile的第幾個index.
    /// </summary>
    private int[] offsetMapIndex;
    public Transform offsetRootTrans;
    private List<Vector3> offsetPosList = new List<Vector3>();

    private void OnDestroy()
    {
        _instance = null;
    }

    void Awake()
    {
        _instance = this;
        if(offsetRootTrans == null)
        {
            offsetRootTrans = transform;
        }

        // One entry per player index, so valid player indexes are 0 to 3.
        offsetMapIndex = new int[4];
        ClearOffsetMap();
    }
    
    public void RotateOffsetPos(int areaIndex)
    {
        // Area indexes at or past the end of MapData.Areas are ignored.
        if (areaIndex >= MapData.Areas.Length)
        {
            return;
        }

        // Prefers the event manager's processor for the area and falls back to the processor on
        // the area object.
        GameEventProcessor eventProcessor = GameEventMgr.Instance.GetEventProcessor(areaIndex);
        if (eventProcessor == null)
        {
            eventProcessor = MapData.Areas[areaIndex].GetComponent<GameEventProcessor>();
        }
        Transform newEventRoot = eventProcessor.eventRoot;

        // The root is reparented and aligned to the event root, so the child slots turn with the
        // area.
        offsetRootTrans.parent = newEventRoot;
        offsetRootTrans.localPosition = Vector3.zero;        
        offsetRootTrans.rotation = newEventRoot.rotation;

        // The slot list is rebuilt on each call as world-space offsets from the rotated root, and
        // the slot claims are cleared.
        offsetPosList.Clear();
        for (int i = 0; i < offsetRootTrans.childCount; i++) {
            offsetPosList.Add(offsetRootTrans.GetChild(i).position - offsetRootTrans.position);
        }

        ClearOffsetMap();
    }

    public Vector3 GetAreaOffset(Vector3 originalPos)
    {
        return originalPos;
    }

    public void ClearOffsetMap()
    {
        for (int i = 0; i < offsetMapIndex.Length; i++)
        {
            offsetMapIndex[i] = -1;
        }
    }

    /// <summary>
    /// 依PC序設定.
    /// </summary>
    /// <param name="pcIndex"></param>
    /// <param name="center"></param>
    public void SetPlayerOffsetPos(int pcIndex, Vector3 center)
    {
        PCControl pc = SceneChaMgr.GetPC(pcIndex);
        if (pc != null)
        {
            // Uses the claimed slot, or else the player's own index; for example player 2 without
            // a claim uses slot 2.
            int index = offsetMapIndex[pcIndex];
            if (index == -1)
            {
                index = pcIndex;
            }

            Vector3 offsetPos = center + offsetPosList[index];
            // Height is fixed at 0.05 whatever the center's height.
            offsetPos.y = 0.05f;

            pc.MyTrans.position = offsetPos;
        }
    }

    public void FaceToTargetPos(Vector3 targetPos)
    {
        PCControl pc;
        for (int i = 0; i < SceneChaMgr.PcNum; i++)
        {
            pc = SceneChaMgr.GetPC(i);
            if (pc != null)
            {
                int index = offsetMapIndex[i];
                if (index == -1)
                {
                    index = i;
                }
                pc.UpadateFaceToDirection(targetPos);
            }
        }
    }


    /// <summary>
    /// 普通模式.
    /// </summary>
    /// <param name="center"></param>
    public void SetPlayerOffsetPos(Vector3 center)
    {
        // Reads slots lazily from child local positions, only when the list is empty, unlike the
        // world-space offsets that RotateOffsetPos builds.
        if (offsetPosList.Count == 0)
        {
            for (int i = 0; i < offsetRootTrans.childCount; i++)
            {
                offsetPosList.Add(offsetRootTrans.GetChild(i).localPosition);
            }
            if (offsetPosList.Count == 0)
            {
                Debug.LogWarning("offsetPosList.Count == 0");
                return;
            }
        }

        for (int i = 0; i < SceneChaMgr.PcNum; i++)
        {
            PCControl pc = SceneChaMgr.GetPC(i);
            if (pc != null)
            {
                // Player i always uses slot i here, whatever slots have been claimed.
                Vector3 offsetPos = center + offsetPosList[i];
                offsetPos.y = 0.05f;

                pc.MyTrans.position = offsetPos;
            }
        }
    }

    public void FaceNextArea(int curAreaIndex)
    {
        // Players look at the next area only when one exists; in the last area nothing changes.
        if(curAreaIndex+1 < MapData.Areas.Length)
        {
            for (int i = 0; i < SceneChaMgr.PcNum; i++)
            {
                PCControl pc = SceneChaMgr.GetPC(i);
                if (pc != null)
                {
                    pc.MyTrans.LookAt(MapData.Areas[curAreaIndex+1]);
                }
            }
        }
    }

    /// <summary>
    /// 取得離起點最近且未被佔用的位置.
    /// </summary>
    /// <param name="pcIndex"></param>
    /// <param name="centerPos"></param>
    /// <param name="fromPos"></param>
    /// <returns></returns>
    public Vector3 GetPlayerPosition(int pcIndex, Vector3 centerPos, Vector3 fromPos)
    {
        // Squared distances keep the same order without a square root: slots 1 and 4 units away
        // compare as 1 and 16.
        float minDistance;
        minDistance = float.MaxValue;

        Vector3 toPos = Vector3.zero;
        int chaMapIndex = 0;
        float distance = 0;
        for (int i = 0; i < offsetPosList.Count; i++)
        {
            toPos = centerPos + offsetPosList[i] - fromPos;
            distance = toPos.sqrMagnitude;
            if (minDistance > distance)
            {
                // A slot claimed by any player, including an earlier claim by this player, is
                // skipped.
                bool canTakeIt = true;
                for (int j = 0; j < offsetMapIndex.Length; j++)
                {
                    if (offsetMapIndex[j] == i)
                    {
                        canTakeIt = false;
                        break;
                    }
                }

                if (canTakeIt)
                {
                    chaMapIndex = i;
                    minDistance = distance;
                }
            }
        }
        // Falls back to slot 0 when no free slot is found, and the choice stays claimed until
        // ClearOffsetMap runs.
        offsetMapIndex[pcIndex] = chaMapIndex;
        return centerPos + offsetPosList[chaMapIndex];
    }



    /// <param name="pcIndex"></param>
    /// <param name="offsetPos"></param>
    public void ResetOffsetPos(int pcIndex, Vector3 offsetPos)
    {
        // Overwrites the slot this player has claimed, so a claim must already exist; an unclaimed
        // -1 is not a valid list index.
        offsetPosList[offsetMapIndex[pcIndex]] = offsetPos;
    }

    public void SetDefultOffset()
    {
        Transform tempTrans = transform;
        // For example, 6 children gives -2 and removes the last two; 1 child gives 3 and adds PC0,
        // PC1 and PC2 at local x 0, 1 and 2.
        int childNeedToAdd = 4 - tempTrans.childCount;

        if (childNeedToAdd < 0)
        {
            for (int i = childNeedToAdd; i < 0; i++)
            {
                // DestroyImmediate lowers childCount at once, so each pass removes the child that
                // is then last.
                DestroyImmediate(tempTrans.GetChild(tempTrans.childCount - 1).gameObject);
            }
        }
        else
        {
            for (int i = 0; i < childNeedToAdd; i++)
            {
                GameObject childObj = new GameObject("PC" + i.ToString());
                childObj.transform.parent = tempTrans;
                childObj.transform.localPosition = Vector3.right * i;
            }
        }
    }
}
