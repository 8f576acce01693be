/*
 * A battle phase that ends when every enemy NPC present at start is dead, apart from NPCs listed
 * by UID as exceptions. startClip snapshots the enemy array and resolves the UIDs. Each battle
 * frame, UpdateBattle scans the snapshot and calls MarkClipEnded when no non-exception enemy is
 * still alive.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaitEnemyNPCDeadClip : BattleClip {
    public List<int> exceptionNPCUIDList = new List<int>();
    private List<NPCControl> exceptionNPCList = new List<NPCControl>();

    NPCControl[] allEnemyNPCs;

    private bool bFinished = false;
    private bool isException;
    public WaitEnemyNPCDeadClip() {
	}

    protected override void UpdateBattle() {
        bFinished = true;
        for(int i = 0; i < allEnemyNPCs.Length; ++i) {

            isException = false;
            for (int j = 0; j < exceptionNPCList.Count; ++j) {
                if (allEnemyNPCs[i] == exceptionNPCList[j]) {
                    isException = true;
                    break;
                }
            }

            if (isException) {
                continue;
            }
            // Null entries count as finished; any one living non-exception enemy keeps the clip
            // running.
            if (allEnemyNPCs[i] != null && !allEnemyNPCs[i].IsTrulyDead) {
                bFinished = false;
                break;
            }
        }

        if (bFinished) {
            MarkClipEnded();
        }
    }

    public override void startClip() {
        base.startClip();
        allEnemyNPCs = resource.GetNPCs(CharacterLegion.Enemy);

        // With no enemies at start, the clip ends immediately without enabling itself.
        if (allEnemyNPCs.Length == 0) {
            MarkClipEnded();
            return;
        }

        int tempUID = -1;
        for (int i = 0; i < exceptionNPCUIDList.Count; ++i) {
            tempUID = exceptionNPCUIDList[i];
            NPCControl tempNPC = resource.GetNPC(tempUID); 

            // UIDs with no matching NPC are dropped and have no effect.
            if (tempNPC != null) {
                exceptionNPCList.Add(tempNPC);
            }
        }

        enabled = true;
    }

    protected override void SetClipEnded() {
        // The snapshot and the exception list are cleared so a later start builds them again.
        allEnemyNPCs = null;
        exceptionNPCList.Clear();
        base.SetClipEnded();
    }
}
