/*
 * A battle phase that spawns monsters wave by wave. startClip ends at once when the resource
 * disallows enemy creation. Otherwise it subscribes to the stop event, runs the battle setup, and
 * removes spawn points whose straight path to the area root crosses a stage collider line. Each
 * battle frame, UpdateBattle waits until fewer than minMonsterNum monsters remain, then fires the
 * next spawner once its delay has passed. After the last spawner it ends the clip when no monsters
 * are left.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterWaveClip : BattleClip {
    public List<MonsterSpawner> spawnerList = new List<MonsterSpawner>();
    public List<BornRange> bornRangeList = new List<BornRange>();
    /// <summary>
    /// With 1, the next spawner fires only when every monster is gone; with 3, it fires while up to
    /// 2 remain.
    /// </summary>
    public int minMonsterNum = 1;
    private int spawnerIndex;
    protected override void UpdateBattle() {
        if (resource.GetMonsterNum() >= minMonsterNum) {
            // 当前波次的怪还存在，先不产出下一波怪物
            return;
        }

        if (spawnerIndex < spawnerList.Count) {
            MonsterSpawner spawner = spawnerList[spawnerIndex];
            // The IsDelayFinish getter advances that spawner's timer on each read, so its delay
            // only counts frames in which the monster count is below the threshold and it is the
            // current spawner; index 0 may fire without waiting.
            if (spawner.IsDelayFinish || spawnerIndex == 0) {
                // rangeID indexes bornRangeList; an out-of-range ID passes null, so the spawner
                // creates nothing but still counts as fired.
                if (spawner.rangeID < bornRangeList.Count) {
                    spawner.bornMonster(resource, areaEventRoot, bornRangeList[spawner.rangeID].rangePosList);
                }
                else {
                    Debug.LogWarning("spawner.rangeID >= bornRangeList.Count " + spawner.rangeID);
                    spawner.bornMonster(resource, areaEventRoot, null);
                }
                ++spawnerIndex;
            }

        }
        else {
            // All spawners have fired; the clip ends once the monster count reaches zero.
            if (resource.GetMonsterNum() <= 0) {
                MarkClipEnded();
            }
        }
    }

    public override void registResource(GameEventResource _resource) {
        base.registResource(_resource);
        GameAudioLoader.Instance.register("a2d_monster_001");
        for (int i = 0; i < spawnerList.Count; ++i) {
            GameEventResource.RegistChaWithDataString(spawnerList[i].dataIDStr);
        }
    }

    public override void startClip() {
        if (!resource.EnableCreateEnemy) {
            SetClipEnded();
            return;
        }
        // StopCreateMonster clears the remaining spawners and ends the battle through
        // MarkClipEnded.
        resource.stopCreateEnemyEvent += StopCreateMonster;
        base.startClip();
        filterOutSideBornPos();
        enabled = true;
    }

    private void StopCreateMonster() {
        spawnerList.Clear();
        MarkClipEnded();
    }

    private void filterOutSideBornPos() {
        // The parent of areaEventRoot is expected to carry AreaControl and to be the point spawn
        // paths are tested against.
        Transform rootArea = areaEventRoot.parent;
        AreaControl areaControl = rootArea.GetComponent<AreaControl>();

        if (areaControl.stageID == -1) {
            Debug.LogWarning("Can't find area's stage!!");
            return;
        }

        GameObject stageRootGO = GameObject.FindGameObjectWithTag("RootStage");
        Transform stageRootTrans = stageRootGO.transform;
        Transform stageTrans = stageRootTrans.FindChild("Stage_" + areaControl.stageID.ToString());
        if (stageTrans == null) {
            Debug.LogError("stage == null Stage_" + areaControl.stageID.ToString());
            return;
        }

        ColliderPath[] pathArray = stageTrans.GetComponentsInChildren<ColliderPath>();
        List<Line2D> stageColliderLine2DList = new List<Line2D>();
        for (int i = 0; i < pathArray.Length; ++i) {
            List<Line2D> curColliderLineList =  pathArray[i].getPathLine2D();
            for (int j = 0; j < curColliderLineList.Count; ++j) {
                stageColliderLine2DList.Add(curColliderLineList[j]);
            }
        }

        Transform conroller = this.transform.parent.parent;
        List<Vector3> needToRemovePos = new List<Vector3>();
        for (int i = 0; i < bornRangeList.Count; ++i) {
            for (int j = 0; j < bornRangeList[i].rangePosList.Count; ++j) {
                // Spawn points are local to the clip's grandparent, the same transform as
                // areaEventRoot, and are tested in world XZ.
                Vector3 bornPos = conroller.TransformPoint(bornRangeList[i].rangePosList[j]);
                Line2D line1;
                line1.start = new Vector2(bornPos.x, bornPos.z);
                line1.end = new Vector2(rootArea.position.x, rootArea.position.z);
                for (int k = 0; k < stageColliderLine2DList.Count; ++k) {

                    // A point is added once per crossing collider line, so it can appear several
                    // times in needToRemovePos.
                    if (Line2DCrossChecker.CheckTwoLineCrose(line1, stageColliderLine2DList[k])) {
                        needToRemovePos.Add(bornRangeList[i].rangePosList[j]);
                    }

                }
            }

            // needToRemovePos keeps growing across ranges, so a position removed from one range is
            // also removed from later ranges holding an equal vector.
            for (int j = 0; j < needToRemovePos.Count; ++j ) {
                if (bornRangeList[i].rangePosList.Contains(needToRemovePos[j])) {
                    bornRangeList[i].rangePosList.Remove(needToRemovePos[j]);
                }
            }

        }
    }

}
