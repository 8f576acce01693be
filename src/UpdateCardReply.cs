/*
 * Applies an update to one card held by pcMgr. Key "0" is its uid and key "1" a positional array
 * of stats and skills. An unknown uid or a missing body changes nothing. When the character id
 * differs, the GoodGuy row and its model row are swapped in. The stats, three active and three
 * passive skills, force and lock state are then written, UpdateActiveSkillReloadTimel runs, and
 * ON_UPDATE_CARD_REPLY is sent with the uid.
 */
using UnityEngine;
using System.Collections;
using Mars;
using System;
using LitJson;

public class UpdateCardReply : NetReplyBase
{
    public UpdateCardReply()
    {
    }

    public override void OnNetReply(JsonData obj)
    {
        if (obj == null)
        {
            UnityEngine.Debug.LogError("UpdateCardReply::OnNetReply - reply is null");
            return;
        }
      
  
        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                UnityEngine.Debug.Log(string.Format("UpdateCardReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogWarning("UpdateCardReply::OnNetReply Exception:" + ex);
            }
        }
        
        // (0)(uint)pcUID
        uint pcUID = (uint)(int)obj["0"];
        
        // (1)(PC)pcData
        JsonData pcData = obj["1"];
        if (pcData == null)
            return;

        PC pc = PlayerData.instance.pcMgr.GetPC(pcUID);
        if (pc == null)
            return;

        ///////////////////////////////////////////////
        int id = NetDataFunc.getInt(pcData, 0);
        // The design rows are swapped only when the id changed, and both must exist; otherwise the
        // method returns before any stat or skill is written.
        if (pc.ID != id)
        {
            var cha = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)id);
            if (cha == null)
                return;

            ModelRow model = TableManager.GetItem<ModelTable, ModelRow>((uint)cha.modelID);
            if (model == null)
                return;
            
            pc.ID = id;
            pc.chaData = cha;
            pc.modelData = model;            
        }
        ///////////////////////////////////////////////
        pc.level = NetDataFunc.getInt(pcData, 1);
        pc.exp = NetDataFunc.getInt(pcData, 2);
        pc.combine1 = NetDataFunc.getInt(pcData, 3);
        pc.combine2 = NetDataFunc.getInt(pcData, 4);
        pc.combine3 = NetDataFunc.getInt(pcData, 5);
        pc.combine4 = NetDataFunc.getInt(pcData, 6);
        pc.combine5 = NetDataFunc.getInt(pcData, 7);
        pc.tag1 = NetDataFunc.getInt(pcData, 8);
        pc.tag2 = NetDataFunc.getInt(pcData, 9);
        pc.tag3 = NetDataFunc.getInt(pcData, 10);
        pc.tag4 = NetDataFunc.getInt(pcData, 11);
        pc.modHp = NetDataFunc.getInt(pcData, 12);
        pc.modAtk = NetDataFunc.getInt(pcData, 13);
        pc.modDef = NetDataFunc.getInt(pcData, 14);
        pc.modAtkSpd = NetDataFunc.getInt(pcData, 15);
        pc.modRange = NetDataFunc.getInt(pcData, 16);
        pc.modMove = NetDataFunc.getInt(pcData, 17);
        // Combo is the only field read as a float.
        pc.modCombo = NetDataFunc.getFloat(pcData, 18);
        pc.modComboDmg = NetDataFunc.getInt(pcData, 19);
        pc.modShock = NetDataFunc.getInt(pcData, 20);
        pc.modAntishock = NetDataFunc.getInt(pcData, 21);
        pc.modRecover = NetDataFunc.getInt(pcData, 22);
        // Skills use three positions each: active slot s has its id at 23+3s, level at 24+3s and
        // exp at 25+3s, while passive slots start at 32, so passive slot 1 reads 35, 36 and 37.
        pc.SetActiveSkill(0, NetDataFunc.getInt(pcData, 23));
        pc.SetActiveSkillLevel(0, NetDataFunc.getInt(pcData, 24));
        pc.SetActiveSkillExp(0, NetDataFunc.getInt(pcData, 25));
        pc.SetActiveSkill(1, NetDataFunc.getInt(pcData, 26));
        pc.SetActiveSkillLevel(1, NetDataFunc.getInt(pcData, 27));
        pc.SetActiveSkillExp(1, NetDataFunc.getInt(pcData, 28));
        pc.SetActiveSkill(2, NetDataFunc.getInt(pcData, 29));
        pc.SetActiveSkillLevel(2, NetDataFunc.getInt(pcData, 30));
        pc.SetActiveSkillExp(2, NetDataFunc.getInt(pcData, 31));
        pc.SetPassiveSkill(0, NetDataFunc.getInt(pcData, 32));
        pc.SetPassiveSkillLevel(0, NetDataFunc.getInt(pcData, 33));
        pc.SetPassiveSkillExp(0, NetDataFunc.getInt(pcData, 34));
        pc.SetPassiveSkill(1, NetDataFunc.getInt(pcData, 35));
        pc.SetPassiveSkillLevel(1, NetDataFunc.getInt(pcData, 36));
        pc.SetPassiveSkillExp(1, NetDataFunc.getInt(pcData, 37));
        pc.SetPassiveSkill(2, NetDataFunc.getInt(pcData, 38));
        pc.SetPassiveSkillLevel(2, NetDataFunc.getInt(pcData, 39));
        pc.SetPassiveSkillExp(2, NetDataFunc.getInt(pcData, 40));
        pc.force = NetDataFunc.getInt(pcData, 41);
        pc.isLocked = NetDataFunc.getBoolean(pcData, 42);

        // Called after every skill setter, so it sees the ids and levels just written.
        pc.UpdateActiveSkillReloadTimel();

        base.SubjectNotify(eSubjectKind.ON_UPDATE_CARD_REPLY, new ArrayList { pcUID});
    }
}
