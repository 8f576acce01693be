/*
 * Data for monster waves. BornRange holds spawn positions local to the area event root, with copy
 * helpers. MonsterSpawner creates one monster from its data string at a random position in its
 * range once its delay has passed.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BornRange {
    public int UID;
    public List<Vector3> rangePosList = new List<Vector3>();

    /// <summary>
    /// Returns a new list; Vector3 is a value type, so editing the copy leaves rangePosList
    /// unchanged.
    /// </summary>
    public List<Vector3> CloneRangePos() {
        List<Vector3> retList = new List<Vector3>();
        for (int i = 0; i < rangePosList.Count; ++i) {
            retList.Add(rangePosList[i]);
        }
        return retList;
    }

    /// <summary>
    /// Replaces the contents in place, so any holder of the same rangePosList sees the new points.
    /// </summary>
    public void SetRangePos(List<Vector3> newRangePosList) {
        rangePosList.Clear();
        for (int i = 0; i < newRangePosList.Count; ++i) {
            rangePosList.Add(newRangePosList[i]);
        }
    }
}

[System.Serializable]
public class MonsterSpawner {
    public string dataIDStr;
    public float delayTime;
    public int rangeID = 0;

    private float curDelayime = 0.0f;
    private bool bMonsterWasBorn = false;
    public bool IsDelayFinish {
        get {
            curDelayime += Time.deltaTime;
            // Example: delayTime 2 returns true once reads have accumulated at least 2.5 seconds
            // of frame time; frames without a read add nothing.
            return (curDelayime >= (delayTime + 0.5f));
        }
    }

    public void bornMonster(GameEventResource resource, Transform areaEventRoot, List<Vector3> bornLocalPos) {
        // Each spawner creates at most one monster; later calls do nothing.
        if (bMonsterWasBorn == true) {
            return;
        }

        // Null or empty positions spawn nothing but still mark the spawner as used.
        if (bornLocalPos != null && bornLocalPos.Count > 0) {
            CharaControl monster = resource.CreateMonster(dataIDStr);

            monster.DataSourceType = ChaDataSourceType.FromNPCTable;
            ChaAttriChecker.Instance.AddNormalNPC(monster);

            GameAudioMgr.Instance.PlaySound(GameAudioLoader.Instance.GetAudio("a2d_monster_001"));
            monster.Performer.PerformAppearance();
            monster.AI.Go(true);
            // Random.Range with int arguments excludes the maximum, so any index from 0 to Count-1
            // can be picked.
            Vector3 localPos = bornLocalPos[Random.Range(0, bornLocalPos.Count)];
            monster.MyTrans.position = areaEventRoot.TransformPoint(localPos);
            CommonEffectMgr.Instance.Show(CommonEffectType.Born, monster.MyTrans.position, null);
            monster.LookAt(areaEventRoot);
        }
        bMonsterWasBorn = true;
    }
}
