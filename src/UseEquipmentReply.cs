/*
 * Updates the equipment manager from an equip reply. When key "2" is non-empty, its "equip" map of
 * numeric keys and values becomes an int dictionary stored under the id in key "1", replacing any
 * earlier one; without "equip" an empty dictionary is stored. ON_USEEQUIPMENT_REPLY is sent with
 * an empty list in every case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DALMEBEX.MarsNet;
using LitJson;
using Mars;

public class UseEquipmentReply : NetReplyBase
{
    public UseEquipmentReply()
        : base()
    {
    }

    public override void OnNetReply(JsonData obj)
    {
        if (obj == null)
        {
            Debug.LogError("UseEquipmentReply::OnNetReply - reply is null");
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log(string.Format("UseEquipmentReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (Exception e)
            {
                Debug.LogWarning("UseEquipmentReply::OnNetReply Exception:" + e);
            }
        }

        if (obj["2"] != null && obj["2"].Count > 0)
        {
            Dictionary<int, int> l_dic = new Dictionary<int, int>();
            if (obj["2"]["equip"] != null && obj["2"]["equip"].Count > 0)
            {
                foreach (string key in obj["2"]["equip"].Keys)
                {
                    // Values go through ToString and Convert.ToInt32, so numbers and numeric
                    // strings both parse; for example, "3":"1001" adds 3 mapped to 1001.
                    l_dic.Add(Convert.ToInt32(key), Convert.ToInt32(obj["2"]["equip"][key].ToString()));
                }
            }
            PlayerData.instance.equipMgr.equipEqDic[Convert.ToInt32(obj["1"].ToString())] = l_dic;
        }

        SubjectNotify(eSubjectKind.ON_USEEQUIPMENT_REPLY, new ArrayList());
    }
}
