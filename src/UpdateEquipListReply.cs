/*
 * Registers heroes named in a pushed list with the equipment manager and notifies listeners.
 */
using System;
using UnityEngine;
using SN;
using System.Collections;
using Mars;

public class UpdateEquipListReply : NetReplyBase
{

    public UpdateEquipListReply()
    {
    }
    public override void OnNetReply(LitJson.JsonData obj)
    {
        if (obj == null)
        {
            Debug.LogError("UpdateEquipListReply::OnNetReply - reply is null");
            return;
        }
        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log(string.Format("UpdateEquipListReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (Exception ex)
            {
                Debug.LogWarning("UpdateEquipListReply::OnNetReply Exception:" + ex);
            }
        }
        
        // The values under "0", not its keys, are the hero IDs. Heroes the manager already has are
        // skipped, and each new one starts at level 1 with an empty equipment dictionary.
        if (obj["0"] != null && obj["0"].Count > 0)
        {
            foreach (string _key in obj["0"].Keys)
            {
                if (PlayerData.instance.equipMgr.hasHero(Convert.ToInt32(obj["0"][_key].ToString())))
                    continue;

                PlayerData.instance.equipMgr.equipLvDic.Add(Convert.ToInt32(obj["0"][_key].ToString()), 1);
                PlayerData.instance.equipMgr.equipEqDic.Add(Convert.ToInt32(obj["0"][_key].ToString()), new System.Collections.Generic.Dictionary<int, int>());
            }
        }

        // The notice goes out even when "0" is missing or empty.
        SubjectNotify(eSubjectKind.ON_UPDATEEQUIPLIST_REPLY, new ArrayList());
    }
}
