/*
 * Stores the arena result type and point from keys "0" and "1" on the arena manager, then notifies
 * ON_TOTAL_COMPLETE_ARENA_REPLY with the reply.
 */
using UnityEngine;
using System.Collections;
using Mars;
using System;
using LitJson;

public class TotalCompleteArenaReply : NetReplyBase
{
    public TotalCompleteArenaReply()
    {
    }

    public override void OnNetReply(JsonData obj)
    {
        if (obj == null)
        {
            UnityEngine.Debug.LogError("TotalCompleteArenaReply::OnNetReply - reply is null");
            return;
        }
      
  
        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                UnityEngine.Debug.Log(string.Format("TotalCompleteArenaReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogWarning("TotalCompleteArenaReply::OnNetReply Exception:" + ex);
            }
        }
        
        // (0)(int)resultType
        PlayerData.instance.arenaMgr.resultType=(int)obj["0"];
        
        // (1)(int)resultPoint
        PlayerData.instance.arenaMgr.resultPoint=(int)obj["1"];
        
        // This line is reached only when both values cast to int. LitJson's explicit int
        // conversion throws on other JSON types, which would leave the later field unset and skip
        // this notify.
        base.SubjectNotify(eSubjectKind.ON_TOTAL_COMPLETE_ARENA_REPLY, new ArrayList { obj});
    }
}
