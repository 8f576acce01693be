/*
 * Builds the player's reward for one ranking type and stores it in the ranking manager. Key "0" is
 * the type and key "1" a record. The type picks the RankingBonusData subclass. The shared fields 0
 * to 3 (ranking, point, item id, item count) are then filled on whichever object was chosen.
 * ON_UPDATE_RANKING_BONUS_REPLY is sent with the type as its only item.
 */
using System;
using System.Collections;
using UnityEngine;
using DALMEBEX.MarsNet;
using LitJson;
using Mars;

public class UpdateRankingBonusReply : NetReplyBase
{
    public UpdateRankingBonusReply()
        : base()
    {
    }

    public override void OnNetReply(JsonData obj)
    {
        if (obj == null)
        {
            Debug.LogError("UpdatePVPRivalReply::OnNetReply - reply is null");
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log(string.Format("UpdatePVPRivalReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (Exception e)
            {
                Debug.LogWarning("UpdatePVPRivalReply::OnNetReply Exception:" + e);
            }
        }

        int player_rankType = (int)obj["0"];
        JsonData data = obj["1"];
        
        // BOSS, GLORY and ACTIVITY get their own kind; any other type keeps the plain bonus.
        RankingBonusData rankingBonusData = new RankingBonusData();

        // GLORY also reads a rank from field 4 and ACTIVITY an activity value from field 5, while
        // BOSS adds nothing. For example, GLORY with fields 3, 1200, 501, 2, 7 stores a
        // PVPRankingBonusData with ranking 3, point 1200, item 501 twice and rank 7.
        switch (player_rankType)
        {
            case (int)gDefines.ePVP_TOP_RANK_TYPE.BOSS:
                {
                    BossRankingBonusData tempData = new BossRankingBonusData();
                    rankingBonusData = tempData;
                }
                break;

            case (int)gDefines.ePVP_TOP_RANK_TYPE.GLORY:
                {
                    PVPRankingBonusData tempData = new PVPRankingBonusData();
                    tempData.rank = NetDataFunc.getInt(data, 4);
                    rankingBonusData = tempData;
                }
                break;

            case (int)gDefines.ePVP_TOP_RANK_TYPE.ACTIVITY:
                {
                    ActivityRankingBonusData tempData = new ActivityRankingBonusData();
                    tempData.activity = NetDataFunc.getInt(data, 5);
                    rankingBonusData = tempData;
                }
                break;
        }

        rankingBonusData.ranking = NetDataFunc.getInt(data, 0);
        rankingBonusData.point = NetDataFunc.getInt(data, 1);
        rankingBonusData.itemID = NetDataFunc.getInt(data, 2);
        rankingBonusData.itemCount = NetDataFunc.getInt(data, 3);
        
        PlayerData.instance.rankingMgr.setRankingBonus(player_rankType, rankingBonusData);

        int mesgID = (int)eSubjectKind.ON_UPDATE_RANKING_BONUS_REPLY;

        ArrayList al = new ArrayList();
        al.Add(player_rankType);

        SubjectNotify((eSubjectKind)mesgID, al);
    }
}
