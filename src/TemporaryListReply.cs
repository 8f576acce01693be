/*
 * Rebuilds the temporary item list from the table under key "0". The manager is cleared, then each
 * entry whose destroy time (field 5) still has server time left becomes a Temporary filled from
 * fields 0 to 4 and is added. Subscribers get ON_UPDATE_TEMP_REPLY with the whole reply.
 */
using UnityEngine;
using System.Collections;
using Mars;
using System;
using LitJson;

public class TemporaryListReply : NetReplyBase
{
    public TemporaryListReply()
    {
    }

    public override void OnNetReply(JsonData obj)
    {
        if (obj == null)
        {
            UnityEngine.Debug.LogError("TemporaryListReply::OnNetReply - reply is null");
            return;
        }
      
  
        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                UnityEngine.Debug.Log(string.Format("TemporaryListReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogWarning("TemporaryListReply::OnNetReply Exception:" + ex);
            }
        }
        
        // (0)Table<Temporary>
        JsonData temporaryTable = obj["0"];
        // A missing table returns before ClearAllTemporary, so the existing temporaries stay and
        // no notify is sent.
        if (temporaryTable == null)
            return;

        PlayerData.instance.temporaryMgr.ClearAllTemporary();
        JsonData temporaryData = null;
        Temporary temporary = null;
        uint destroyTime = 0;
        foreach (string key in temporaryTable.Keys)
        {
            temporaryData = temporaryTable[key];
            if (temporaryData == null)
                continue;

            // The destroy time is read first so expired entries are dropped before any object is
            // built.
            destroyTime = NetDataFunc.getUint(temporaryData, 5);
            // Zero or negative time left means the entry has already expired, so it is skipped
            // rather than stored.
            if (TimeCounter.getServerTimeLeft((int)destroyTime) <= 0)
                continue;

            temporary = new Temporary();
            temporary.UID = NetDataFunc.getUint(temporaryData, 0);
            temporary.pid = NetDataFunc.getString(temporaryData, 1);
            temporary.itemID = NetDataFunc.getInt(temporaryData, 2);
            temporary.num = NetDataFunc.getInt(temporaryData, 3);
            temporary.title = NetDataFunc.getString(temporaryData, 4);
            temporary.destroyTime = destroyTime;

            PlayerData.instance.temporaryMgr.AddTemporary(temporary);
        }

        base.SubjectNotify(eSubjectKind.ON_UPDATE_TEMP_REPLY, new ArrayList { obj});
    }
}
