/*
 * Rebuilds one ranking list from a server reply. Keys "0" to "4" carry the ranking type, the
 * player's own points, the player's own order, the map of entries and an extra parameter. The
 * type's old list is cleared and the player's values are stored. Each entry then becomes the
 * RankingData subclass for that type and is added to the ranking manager, followed by
 * ON_UPDATE_RANKING_REPLY with the raw reply.
 */
using System;
using System.Collections;
using UnityEngine;
using DALMEBEX.MarsNet;
using LitJson;
using Mars;

public class UpdateRankingReply : NetReplyBase
{
    public UpdateRankingReply()
        : base()
    {
    }

    public override void OnNetReply(JsonData obj)
    {
        if (obj == null)
        {
            Debug.LogError("UpdateRankingReply::OnNetReply - reply is null");
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log(string.Format("UpdateRankingReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (Exception e)
            {
                Debug.LogWarning("UpdateRankingReply::OnNetReply Exception:" + e);
            }
        }

        // All five reads come before the clear below, so an exception from any of them leaves the
        // previous list intact.
        int player_rankType = (int)obj["0"];
        int player_point = (int)obj["1"];
        int player_rank = (int)obj["2"];
        JsonData data = obj["3"];
        int param = (int)obj["4"];

        // The list is cleared before the null check, so a null entry map leaves it empty. In that
        // case the player's old points, order and param are kept, and no notification is sent.
        PlayerData.instance.rankingMgr.clearAllRankingData(player_rankType);
        if (data == null)
        {
            return;
        }

        PlayerData.instance.rankingMgr.setMySore(player_rankType, player_point);
        PlayerData.instance.rankingMgr.setMyOrder(player_rankType, player_rank);
        PlayerData.instance.rankingMgr.setParam(player_rankType, param);

        JsonData ranking = null;
        RankingData rankingData = null;

        foreach (string key in data.Keys)
        {
            ranking = data[key];
            if (ranking == null)
            {
                continue;
            }

            // Each accepted type reads its point from field 5 into its own subclass; BOSS, GLORY,
            // ACTIVITY, ARENA and WAR are the only types handled.
            switch (player_rankType)
            {
                case (int)gDefines.ePVP_TOP_RANK_TYPE.BOSS:
                    {
                        BossPointRankingData bossRankingData = new BossPointRankingData();
                        bossRankingData.point = NetDataFunc.getInt(ranking, 5);
                        rankingData = bossRankingData;
                    }
                    break;

                case (int)gDefines.ePVP_TOP_RANK_TYPE.GLORY:
                    {
                        PVPPointRankingData pvpRankingData = new PVPPointRankingData();
                        pvpRankingData.point = NetDataFunc.getInt(ranking, 5);
                        rankingData = pvpRankingData;
                    }
                    break;

                case (int)gDefines.ePVP_TOP_RANK_TYPE.ACTIVITY:
                    {
                        ActivityRankingData acRankingData = new ActivityRankingData();
                        acRankingData.point = NetDataFunc.getInt(ranking, 5);
                        rankingData = acRankingData;
                    }
                    break;

                case (int)gDefines.ePVP_TOP_RANK_TYPE.ARENA:
                    {
                        ArenaPointRankingData arenaRankingData = new ArenaPointRankingData();
                        arenaRankingData.point = NetDataFunc.getInt(ranking, 5);
                        rankingData = arenaRankingData;
                    }
                    break;

                case (int)gDefines.ePVP_TOP_RANK_TYPE.WAR:
                    {
                        WarRankingData warRankingData = new WarRankingData();
                        warRankingData.point = NetDataFunc.getInt(ranking, 5);
                        rankingData = warRankingData;
                    }
                    break;

                default:
                    // continue skips the shared reads below, so entries of any other type are
                    // dropped; otherwise rankingData would be null or still hold the previous
                    // entry.
                    continue;
            }

            // Fields 0 to 4 and 6 are shared by all types. For example, fields "Nick", 30, 5, 1,
            // 1001, 8800, "p42" give nickname Nick, level 30, rank 5, order 1, leader 1001, point
            // 8800 and pid p42.
            rankingData.nickname = NetDataFunc.getString(ranking, 0);
            rankingData.level = NetDataFunc.getInt(ranking, 1);
            rankingData.rank = NetDataFunc.getInt(ranking, 2);
            rankingData.order = NetDataFunc.getInt(ranking, 3);
            rankingData.leaderID = NetDataFunc.getInt(ranking, 4);
            rankingData.pid = NetDataFunc.getString(ranking, 6);
            
            PlayerData.instance.rankingMgr.addRankingData(player_rankType, rankingData);

        }

        int mesgID = (int)eSubjectKind.ON_UPDATE_RANKING_REPLY;

        ArrayList al = new ArrayList();
        al.Add(obj);

        SubjectNotify((eSubjectKind)mesgID, al);
    }
}
