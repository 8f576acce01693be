/*
 * Updates one boss using the uid under key "0" and the fields under key "1". When the manager has
 * no boss for that uid, a new Boss is created and added. The boss list is sorted after every
 * update, and ON_UPDATE_BOSS_REPLY subscribers receive the uid.
 */
using UnityEngine;
using System.Collections;
using Mars;
using System;
using LitJson;

public class UpdateBossReply : NetReplyBase
{
    public UpdateBossReply()
    {
    }

    public override void OnNetReply(JsonData obj)
    {
        if (obj == null)
        {
            UnityEngine.Debug.LogError("UpdateBossReply::OnNetReply - reply is null");
            return;
        }
      
  
        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                UnityEngine.Debug.Log(string.Format("UpdateBossReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogWarning("UpdateBossReply::OnNetReply Exception:" + ex);
            }
        }
        
        // (0)(string)bossUID
        string bossUID = (string)obj["0"];
        
        // (1)(Boss)bossData
        JsonData bossData = obj["1"];
        // A missing body returns before any lookup, so nothing is created, sorted or sent.
        if (bossData == null)
            return;

        // isNewbie marks a boss built here, so addBoss runs only after every field is filled and
        // never for a boss already held.
        bool isNewbie = false;
        Boss boss = PlayerData.instance.bossMgr.getBoss(bossUID);
        if (boss == null)
        {
            boss = new Boss();
            isNewbie = true;
        }

        boss.bossUID = bossUID;
        boss.ownerPID = NetDataFunc.getString(bossData, 0);
        boss.ownerNickname = NetDataFunc.getString(bossData, 1);
        boss.bossID = NetDataFunc.getInt(bossData, 2);
        boss.level = NetDataFunc.getInt(bossData, 3);
        boss.remainHp = NetDataFunc.getInt(bossData, 4);
        // Fields 5 to 7 are read as unsigned values; the other fields are int or string by
        // position.
        boss.validTime = NetDataFunc.getUint(bossData, 5);
        boss.destroyTime = NetDataFunc.getUint(bossData, 6);
        boss.createTime = NetDataFunc.getUint(bossData, 7);
        boss.conquernum = NetDataFunc.getInt(bossData, 8);

        if (isNewbie)
        {
            PlayerData.instance.bossMgr.addBoss(boss);
        }
        PlayerData.instance.bossMgr.Sort();

        base.SubjectNotify(eSubjectKind.ON_UPDATE_BOSS_REPLY, new ArrayList { bossUID});
    }
}
