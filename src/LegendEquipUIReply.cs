/*
 * Holds four reply handlers, and each one writes its result into PlayerData before raising its own
 * notification. The achievement-reward handler marks one achievement as rewarded. The
 * ranking-detail handler builds a grid of units and caches it under a key made from the ranking
 * type and the nickname. The equip-hero handler replaces the stored hero levels and equipment maps
 * wholesale. The equip-item handler merges item counts into the existing dictionary and drops
 * entries whose count is zero or less.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class GetAchievementRewardReply : Mars.NetReplyBase
{
    public GetAchievementRewardReply() { }

    public override void OnNetReply(LitJson.JsonData obj)
    {
        if(obj == null)
        {
            UnityEngine.Debug.LogError("GetAchievementRewardReply::OnNetReply - reply is null");
            return;
        }
        if(gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try{ UnityEngine.Debug.Log(string.Format("GetAchievementRewardReply::OnNetReply {0}", obj.ToJson())); }
            catch(Exception ex) { UnityEngine.Debug.LogWarning("GetAchievementRewardReply::OnNetReply Exception:" + ex); }
        }

		// Only section "0" is checked for presence; sections "1" to "3" are read without a check.
		LitJson.JsonData data = (LitJson.JsonData)obj[ "0" ];
		if(data == null) return;

		int force = (int)obj[ "0" ];
		int cardID = (int)obj[ "1" ];
		int id = (int)obj[ "2" ];
		bool gs = (bool)obj[ "3" ];

		// The achievement is marked as received by setting isReceiveReward to 1, then written back
		// under the same id.
		Achievement achievement = PlayerData.instance.achievementMgr.GetAchievement( id );
		achievement.isReceiveReward = 1;

		PlayerData.instance.achievementMgr.UpdateAchievement( id, achievement );

        int subjectInt = (int)eSubjectKind.ON_GET_ACHIEVEMENT_REWARD_REPLY;
        ArrayList parms = new ArrayList();
		// The notification order is card id, force, flag. The reply order is force, card id, id,
		// flag, and the achievement id is not passed on.
		parms.Add(cardID);
		parms.Add(force);
		parms.Add(gs);
        SubjectNotify((eSubjectKind)(subjectInt), parms);
		
    }
}

public class GetDetailByRankingReply : Mars.NetReplyBase
{
    public GetDetailByRankingReply() { }

    public override void OnNetReply(LitJson.JsonData obj)
    {
        if (obj == null)
        {
            UnityEngine.Debug.LogError("GetDetailByRankingReply::OnNetReply - reply is null");
            return;
        }
        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try { UnityEngine.Debug.Log(string.Format("GetDetailByRankingReply::OnNetReply {0}", obj.ToJson())); }
            catch (Exception ex) { UnityEngine.Debug.LogWarning("GetDetailByRankingReply::OnNetReply Exception:" + ex); }
        }
        int type_id = (int)obj["0"];
        string nickName = (string)obj["1"];
        string faceIcon = (string)obj["2"];
        int level = (int)obj["3"];
        LitJson.JsonData detailData = null;
        detailData = obj["4"];

        // The grid is fixed at 5 rows by 4 columns. Row i of section "4" fills grid row i, and any
        // cell the reply does not cover stays null.
        PC[,] pcData = new PC[5, 4];
        for(int i = 0; i < detailData.Count; i++)
        {
            LitJson.JsonData innerDetailData = detailData[i];
            for(int j = 0; j < innerDetailData.Count; j++)
            {
                pcData[i, j] = PlayerData.instance.pcMgr.createPCByData(0, innerDetailData[j], null);
            }
        }
        string detailKey = string.Empty;
        // Each listed type id puts its own number in front of the nickname, so type 9 with
        // nickname "abc" gives the key "9abc". Any other type id leaves the key empty.
        switch (type_id)
        {
            case 5:
                int power = 5;
                detailKey = power.ToString() + nickName;
                break;
            case 6:
                int lv = 6;
                detailKey = lv.ToString() + nickName;
                break;
            case 9:
                int ladder = 9;
                detailKey = ladder.ToString() + nickName;
                break;
            case 8:
                int heroId = 8;
                detailKey = heroId.ToString() + nickName;
                break;
            case 10:
                int areawar = 10;
                detailKey = areawar.ToString() + nickName;
                break;
        }
        // The grid is added when the key is absent and overwritten when it is present, so a
        // repeated request replaces the earlier grid instead of throwing on a duplicate key.
        if (!PlayerData.instance.rankingMgr.detailDeckCache.ContainsKey(detailKey))
        {
            PlayerData.instance.rankingMgr.detailDeckCache.Add(detailKey, pcData);
        }
        else
        {
            PlayerData.instance.rankingMgr.detailDeckCache[detailKey] = pcData;
        }
        int subjectInt = (int)eSubjectKind.ON_GET_DETAIL_BY_RANKING_REPLY;
        ArrayList parms = new ArrayList();

        parms.Add(nickName);
        parms.Add(faceIcon);
        parms.Add(level);
        parms.Add(type_id);

        SubjectNotify((eSubjectKind)(subjectInt), parms);
    }
}

public class GetEquipHeroReply : Mars.NetReplyBase
{
    public GetEquipHeroReply() { }

    public override void OnNetReply(LitJson.JsonData obj)
    {
        if (obj == null)
        {
            UnityEngine.Debug.LogError("GetEquipHeroReply::OnNetReply - reply is null");
            return;
        }
        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try { UnityEngine.Debug.Log(string.Format("GetEquipHeroReply::OnNetReply {0}", obj.ToJson())); }
            catch (Exception ex) { UnityEngine.Debug.LogWarning("GetEquipHeroReply::OnNetReply Exception:" + ex); }
        }

        Dictionary<int, int> equipLvDic = new Dictionary<int, int>();
        Dictionary<int, Dictionary<int, int>> equipEqDic = new Dictionary<int, Dictionary<int, int>>();
        // A missing or empty section "0" leaves both dictionaries empty. They still replace the
        // manager's data, which clears it.
        if (obj["0"] != null && obj["0"].Count > 0)
        {
            foreach (string key in obj["0"].Keys)
            {
                // Each hero key maps to its "level" value and to an "equip" object of integer keys
                // and values. Every key and value is parsed from its string form with
                // Convert.ToInt32.
                equipLvDic.Add(Convert.ToInt32(key), Convert.ToInt32(obj["0"][key]["level"].ToString()));
                Dictionary<int, int> tempEqDic = new Dictionary<int, int>();
                if (obj["0"][key]["equip"] != null && obj["0"][key]["equip"].Count>0)
                {
                    foreach (string ikey in obj["0"][key]["equip"].Keys)
                    {
                        tempEqDic.Add(Convert.ToInt32(ikey), Convert.ToInt32(obj["0"][key]["equip"][ikey].ToString()));
                    }
                }
                equipEqDic.Add(Convert.ToInt32(key), tempEqDic);
            }
        }

        // Both dictionaries are swapped in whole rather than merged, so heroes missing from the
        // reply are dropped.
        PlayerData.instance.equipMgr.equipLvDic = equipLvDic;
        PlayerData.instance.equipMgr.equipEqDic = equipEqDic;
        SubjectNotify(eSubjectKind.ON_GETEQUIPHERODATA_REPLY, new ArrayList());
    }
}


public class GetEquipItemReply : Mars.NetReplyBase
{
    public GetEquipItemReply() { }

    public override void OnNetReply(LitJson.JsonData obj)
    {
        if (obj == null)
        {
            UnityEngine.Debug.LogError("GetEquipItemReply::OnNetReply - reply is null");
            return;
        }
        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try { UnityEngine.Debug.Log(string.Format("GetEquipItemReply::OnNetReply {0}", obj.ToJson())); }
            catch (Exception ex) { UnityEngine.Debug.LogWarning("GetEquipItemReply::OnNetReply Exception:" + ex); }
        }

        // This handler merges into the existing equipItemDic. Listed ids are set, and ids not in
        // the reply keep their old counts.
        if (obj["0"] != null && obj["0"].Count > 0)
        {
            foreach (string key in obj["0"].Keys)
            {
                int eid = Convert.ToInt32(key);
                PlayerData.instance.equipMgr.equipItemDic[eid] = Convert.ToInt32(obj["0"][key].ToString());
                // A count of zero or less removes the entry. For example, key "12" with value 0 is
                // first stored and then removed.
                if (PlayerData.instance.equipMgr.equipItemDic[eid] <= 0)
                {
                    PlayerData.instance.equipMgr.equipItemDic.Remove(eid);
                }
            }
        }

        SubjectNotify(eSubjectKind.ON_GETEQUIPITEMDATA_REPLY, new ArrayList());
    }
}
