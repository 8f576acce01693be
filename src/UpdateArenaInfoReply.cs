/*
 * Replaces the arena state from a reply. Key "0" holds the player's own record and key "1" maps
 * opponent pids to their summaries. After clearing, each opponent becomes an ArenaData plus an
 * empty ArenaDeck at the next detail-deck index. Then isWaitingData is cleared, the data is sorted
 * by point, and ON_UPDATE_ARENA_INFO_REPLY is sent with the reply.
 */
using UnityEngine;
using System.Collections;
using Mars;
using System;
using LitJson;

public class UpdateArenaInfoReply : NetReplyBase
{
    public UpdateArenaInfoReply()
    {
    }

    public override void OnNetReply(JsonData obj)
    {
        if (obj == null)
        {
            UnityEngine.Debug.LogError("UpdateArenaInfoReply::OnNetReply - reply is null");
            return;
        }
      
  
        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                UnityEngine.Debug.Log(string.Format("UpdateArenaInfoReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogWarning("UpdateArenaInfoReply::OnNetReply Exception:" + ex);
            }
        }
        
        // Clearing happens before the null check, so a reply missing either key leaves the arena
        // data empty, isWaitingData unchanged and no notify sent.
        PlayerData.instance.arenaMgr.clearAllArenaData();
        ArenaData arenaData = null;
        JsonData playerData = null;

        JsonData res = obj["0"];
        JsonData ecllipsePlayer = obj["1"];
        if (res == null || ecllipsePlayer == null)
            return;

        PlayerData.instance.arenaMgr.winCount = NetDataFunc.getInt(res, 0);
        PlayerData.instance.arenaMgr.loseCount = NetDataFunc.getInt(res, 1);
        PlayerData.instance.arenaMgr.combo = NetDataFunc.getInt(res, 2);
        PlayerData.instance.arenaMgr.selectedPid = NetDataFunc.getString(res, 3);
        PlayerData.instance.arenaMgr.arenaState = NetDataFunc.getInt(res, 4);
        PlayerData.instance.arenaMgr.point = NetDataFunc.getInt(res, 5);
        PlayerData.instance.arenaMgr.rank = NetDataFunc.getInt(res, 6);
        PlayerData.instance.arenaMgr.sunResult = NetDataFunc.getInt(res, 7);
        PlayerData.instance.arenaMgr.starResult = NetDataFunc.getInt(res, 8);
        PlayerData.instance.arenaMgr.moonResult = NetDataFunc.getInt(res, 9);
        
        // nIndex counts only non-null entries, so the detail-deck slots fill from 0 without gaps
        // whatever the keys are.
        int nIndex = 0;
        PlayerData.instance.arenaMgr.ClearDetailDeck();

        foreach (string key in ecllipsePlayer.Keys)
        {
            playerData = ecllipsePlayer[key];
            if (playerData == null)
                continue;
            
            arenaData = new ArenaData();
            // The opponent's pid comes from the dictionary key, not from the entry's fields.
            arenaData.pid = key;

            ArenaDeck pcData = new ArenaDeck();
            pcData.pid = key;
            PlayerData.instance.arenaMgr.SetDetailDeckByIndex(nIndex, pcData);
            nIndex++;


            // Positions 0 to 12 hold nickname, level, rank, point, the all/sun/star/moon leader
            // ids, their levels, and adjustPoint.
            arenaData.nickname = NetDataFunc.getString(playerData, 0);
            arenaData.level = NetDataFunc.getInt(playerData, 1);
            arenaData.rank = NetDataFunc.getInt(playerData, 2);
            arenaData.point = NetDataFunc.getInt(playerData, 3);
            arenaData.allLeaderID = NetDataFunc.getInt(playerData, 4);
            arenaData.sunLeaderID = NetDataFunc.getInt(playerData, 5);
            arenaData.starLeaderID = NetDataFunc.getInt(playerData, 6);
            arenaData.moonLeaderID = NetDataFunc.getInt(playerData, 7);
            arenaData.allLeaderLv = NetDataFunc.getInt(playerData, 8);
            arenaData.sunLeaderLv = NetDataFunc.getInt(playerData, 9);
            arenaData.starLeaderLv = NetDataFunc.getInt(playerData, 10);
            arenaData.moonLeaderLv = NetDataFunc.getInt(playerData, 11);
            arenaData.moonLeaderLv = NetDataFunc.getInt(playerData, 11);
            arenaData.adjustPoint = NetDataFunc.getInt(playerData, 12);

            // 잘못된 정보 처리
            if (arenaData.allLeaderID == 0)
            {
                // A zero all-leader id is replaced by DefaultCha[0]'s hero at level 1; the sun,
                // star and moon leaders are not patched.
                arenaData.allLeaderID = gDefines.DefaultCha[0].heroID;
                arenaData.allLeaderLv = 1;
            }

            PlayerData.instance.arenaMgr.addArenaData(arenaData);
        }

        // The flag is cleared only after a full parse; the early return above leaves it as it was.
        PlayerData.instance.arenaMgr.isWaitingData = false;

        PlayerData.instance.arenaMgr.sortDataByPoint();

        base.SubjectNotify(eSubjectKind.ON_UPDATE_ARENA_INFO_REPLY, new ArrayList { obj});
    }
}
