/*
 * Applies a take-off-equipment reply. If key "1" is present, its value is passed to
 * clearHeroEquipment. Each pair under key "2" is then written into equipItemDic as an int key and
 * int value, and ON_TAKEOFFEQUIPMENT_REPLY is sent with an empty list.
 */
using UnityEngine;
using System.Collections;
using Mars;
using System;
using LitJson;

public class TakeOffEquipmentReply : NetReplyBase
{
    public TakeOffEquipmentReply()
    {
    }

    public override void OnNetReply(JsonData obj)
    {
        if (obj == null)
        {
            UnityEngine.Debug.LogError("TakeOffEquipmentReply::OnNetReply - reply is null");
            return;
        }
      
  
        // The JSON dump runs only in Develop mode, and the try keeps a failing ToJson from
        // stopping the handler.
        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                UnityEngine.Debug.Log(string.Format("TakeOffEquipmentReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogWarning("TakeOffEquipmentReply::OnNetReply Exception:" + ex);
            }
        }
        
        // (1)(int)Kind
        if (obj["1"] != null)
        {
            PlayerData.instance.equipMgr.clearHeroEquipment(Convert.ToInt32(obj["1"].ToString()));
        }
        
		if (obj["2"] != null && obj["2"].Count>0)
        {   
			foreach (string equipID in obj["2"].Keys)
			{
				// Both the key and the value go through Convert.ToInt32, which throws on
				// non-integer text, so one bad pair ends the handler before the notify.
				PlayerData.instance.equipMgr.equipItemDic[Convert.ToInt32(equipID)]=Convert.ToInt32(obj["2"][equipID].ToString());
			}            
            
        }
        
        base.SubjectNotify(eSubjectKind.ON_TAKEOFFEQUIPMENT_REPLY, new ArrayList());
    }
}
