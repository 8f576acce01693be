/*
 * Replaces the player's skill items with those in a server reply. Once the map under key "0" is
 * present, the skill item manager is emptied. Each entry is read into a SkillItem with UID, skill
 * id, active flag, level and experience, and ON_UPDATE_SKILL_ITEM_REPLY is sent with the raw
 * reply.
 */
using System;
using System.Collections;
using UnityEngine;
using DALMEBEX.MarsNet;
using LitJson;
using Mars;

public class UpdateSkillItemReply :NetReplyBase
{
    public UpdateSkillItemReply()
        : base()
	{ 
        
	}

    public override void OnNetReply(JsonData obj)
    {
        if (obj == null)
        {
            Debug.LogError("UpdateSkillItemReply::OnNetReply - reply is null");
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log(string.Format("UpdateSkillItemReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (Exception e)
            {
                Debug.LogWarning("UpdateSkillItemReply::OnNetReply Exception:" + e);
            }
        }

        JsonData data = obj["0"];
        if (data == null)
        {
            return;
        }

        PlayerData.instance.skillItemMgr.ClearAllSkillItem();

        // Entries are looked up by the keys "0" to Count - 1, so they must be numbered
        // consecutively from 0; with keys "0", "1" and "3" the entry "3" is never read.
        for (int i = 0; i < data.Count; i++)
        {
            if (data[i.ToString()] != null)
            {
                SkillItem skillItemData = new SkillItem();
                // The UID arrives as a signed int and is reinterpreted as uint.
                skillItemData.UID = (uint)((int)data[i.ToString()]["0"]);
                skillItemData.skillID = (int)data[i.ToString()]["1"];
                skillItemData.isActive = (bool)data[i.ToString()]["2"];
                skillItemData.level = (int)data[i.ToString()]["3"];
                skillItemData.exp = (int)data[i.ToString()]["4"];

                PlayerData.instance.skillItemMgr.AddSkillItem(skillItemData);
            }
        }

        int mesgID = (int)eSubjectKind.ON_UPDATE_SKILL_ITEM_REPLY;

        ArrayList al = new ArrayList();
        al.Add(obj);

        SubjectNotify((eSubjectKind)mesgID, al);
    }
}
