using UnityEngine;
using System.Collections;
using LitJson;
using Mars;
using System;
using System.Collections.Generic;

/// <summary>
/// Handles two-value updates. Every message must carry int keys "0", "1" and "2", read before
/// dispatch, even when the kind is unknown.
/// </summary>
public class UpdateData2Reply : NetReplyBase
{
    private Dictionary<int, Delegate> _updateDataDict = null;
    private delegate void ParseDelegate<T1, T2>(T1 param, T2 param2);

    public UpdateData2Reply()
    {
        if (_updateDataDict == null)
        {
            _updateDataDict = new Dictionary<int, Delegate>()
            {
                { 1, new ParseDelegate<int, int>(updateData2Item) },
                { 2, new ParseDelegate<int, int>(updateData2Ep) },
                { 3, new ParseDelegate<int, int>(updateData2Bp) },
                { 4, new ParseDelegate<int, int>(updateData2Zone) },
                { 5, new ParseDelegate<int, int>(updateData2CardLimit) },
                { 6, new ParseDelegate<int, int>(updateData2DeckLimit) },
                { 7, new ParseDelegate<int, int>(updateData2ItemLimit) },
                { 8, new ParseDelegate<int, int>(updateData2SkillLimit) },
                { 9, new ParseDelegate<int, int>(updateData2Point) },
                { 10, new ParseDelegate<int, int>(updateData2Ip) },
                { 11, new ParseDelegate<int, int>(updateExchangeOK) },
                { 12, new ParseDelegate<int, int>(updateExchangeOmni) },
                { 13, new ParseDelegate<int, int>(updateData2Gold) },
                { 14, new ParseDelegate<int, int>(updateData2MallGoldActivity) },
                { 15, new ParseDelegate<int, int>(updateData2Ap) },
                { 16, new ParseDelegate<int, int>(updateData2Cp) },
                { 17, new ParseDelegate<int, int>(updateData2Ranking) },
                { 18, new ParseDelegate<int, int>(updateData2RewardVideo) }
            };
        }
    }

    public override void OnNetReply(JsonData obj)
    {
        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                UnityEngine.Debug.Log(string.Format("UpdateData2Reply::OnNetReply {0}", obj.ToJson()));
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogWarning("UpdateData2Reply::OnNetReply Exception:" + ex);
            }
        }

        var kind = (int)obj["0"];
        var param1 = (int)obj["1"];
        var param2 = (int)obj["2"];
        if (_updateDataDict.ContainsKey(kind))
        {
            Delegate handler = _updateDataDict[kind];
            // Every entry must be ParseDelegate<int,int>, or this cast throws.
            ParseDelegate<int, int> _handler = (ParseDelegate<int, int>)handler;
            _handler(param1, param2);
        }
    }

    private void updateData2Item(int param, int param2)
    {
        var item = PlayerData.instance.itemMgr.GetItem(param);
        if (item == null)
        {
            UnityEngine.Debug.LogWarning("UpdateData2Reply::updateData2Item item is null");
            return;
        }

        // The item count is moved to the absolute value param2 through add or remove by the
        // difference. For example, holding 3 with param2 of 5 adds 2, and with param2 of 1 removes
        // 2.
        if (param2 >= item.num)
        {
            PlayerData.instance.itemMgr.AddItem(param, param2 - item.num);
        }
        else
        {
            PlayerData.instance.itemMgr.RemoveItem(param, item.num - param2);
        }

        var kind = (int)eSubjectKind.ON_UPDATE_ITEM_REPLY;
        ArrayList info = new ArrayList();
        info.Add(param);
        info.Add(param2);
        SubjectNotify((eSubjectKind)kind, info);
    }

    private void updateData2Ep(int param, int param2)
    {
        PlayerData.instance.ep = param;
        PlayerData.instance.epLastUpdate = param2;
    }

    private void updateData2Bp(int param, int param2)
    {
        PlayerData.instance.bp = param;
        PlayerData.instance.bpLastUpdate = param2;
    }

    private void updateData2Ip(int param, int param2)
    {
        PlayerData.instance.ip = param;
        PlayerData.instance.ipLastUpdate = param2;
    }

    private void updateData2Ap(int param, int param2)
    {
        PlayerData.instance.ap = param;
        PlayerData.instance.apLastUpdate = param2;
    }

    private void updateData2Cp(int param, int param2)
    {
        PlayerData.instance.cp = param;
        PlayerData.instance.cpLastUpdate = param2;
    }

    private void updateData2Zone(int param, int param2)
    {
        PlayerData.instance.subZoneMgr.availableZone = param;
        PlayerData.instance.subZoneMgr.availableSubZone = param2;

        // The progress check runs after the availability fields are set, so it sees the new
        // sub-zone.
        Main.Instance.zoneDataController.CheckSubZoneProgress((uint)param2);
    }

    private void updateData2CardLimit(int param, int param2)
    {
        PlayerData.instance.cardLimit = param;
        PlayerData.instance.buyCardLimitCount = param2;
    }

    private void updateData2DeckLimit(int param, int param2)
    {
        PlayerData.instance.deckLimit = param;
        PlayerData.instance.buyDeckLimitCount = param2;
    }

    private void updateData2ItemLimit(int param, int param2)
    {
        PlayerData.instance.itemLimit = param;
        PlayerData.instance.buyItemLimitCount = param2;
    }

    private void updateData2SkillLimit(int param, int param2)
    {
        PlayerData.instance.skillLimit = param;
        PlayerData.instance.buySkillLimitCount = param2;
    }

    private void updateData2Point(int param, int param2)
    {
        // Point categories other than 4, 5, 6 and 9 change nothing but still fire the
        // notification.
        switch (param)
        {
            case 4:
                PlayerData.instance.point = param2;
                break;
            case 5:
                PlayerData.instance.bossMgr.point = param2;
                break;
            case 6:
                PlayerData.instance.pvpMgr.point = param2;
                break;
            case 9:
                PlayerData.instance.arenaMgr.point = param2;
                break;
        }

        SubjectNotify(eSubjectKind.ON_UPDATE_POINT);
    }

    private void updateExchangeOK(int param, int param2)
    {
        var kind = (int)eSubjectKind.ON_UPDATE_EXCHANGE_OK;
        ArrayList info = new ArrayList();
        info.Add( param );
        info.Add( param2 );

        SubjectNotify( (eSubjectKind)kind, info );
    }

    private void updateExchangeOmni(int param1, int param2)
    {
        var kind = (int)eSubjectKind.ON_EXCHANGE_OMNI_REPLY;
        ArrayList info = new ArrayList();
        info.Add(param1);
        info.Add(param2);
        SubjectNotify((eSubjectKind)kind, info);
    }

    private void updateData2Gold(int param1, int param2)
    {
        PlayerData.instance.gold = param1;

        // A param2 of 1 marks a completed store purchase. The selected item is reported and then
        // cleared so the same purchase is not reported twice, and the waiting UI closes.
        if (param2 == 1)
        {
            PartyDef.sendPayment(PlayerData.instance.storeGoodsDataManager.selectedItemName,
                                 PlayerData.instance.storeGoodsDataManager.selectedItemPrice);
            PlayerData.instance.storeGoodsDataManager.selectedItemName = string.Empty;
            PlayerData.instance.storeGoodsDataManager.selectedItemPrice = 0;
            EldaTor.MainBaseBehaviour.procMgr.showWaiting(false);
        }

        var kind = (int)eSubjectKind.ON_UPDATE_GOLD_REPLY;
        ArrayList info = new ArrayList();
        info.Add( param1 );

        SubjectNotify( (eSubjectKind)kind, info );
    }

    private void updateData2MallGoldActivity(int param1, int param2)
    {
        var kind = (int)eSubjectKind.ON_MALL_GOLD_ACTIVITY_2_REPLY;
        ArrayList info = new ArrayList();
        info.Add( param1 );      //-- 是否有促銷活動
        info.Add( param2 );      //-- 因為是特惠活動，因此促銷參數1為指定的itemID

        SubjectNotify( (eSubjectKind)kind, info );
    }

    private void updateData2Ranking(int param1, int param2)
    {
        // Only ranking categories 5, 6 and 9 are stored, and any other category is dropped.
        switch (param1)
        {
            case 5:
                PlayerData.instance.rankingMgr.setMyOrder(param1, param2);
                break;
            case 6:
                PlayerData.instance.rankingMgr.setMyOrder(param1, param2);
                break;
            case 9:
                PlayerData.instance.rankingMgr.setMyOrder(param1, param2);
                break;
        }
    }

    private void updateData2RewardVideo(int param1, int param2)
    {
        PlayerData.instance.adMgr.videoFreeCount = param1;
        // The server int is reinterpreted as uint, so a negative value wraps.
        PlayerData.instance.adMgr.videoNextTime = (uint)param2;
        SubjectNotify(eSubjectKind.ON_UPDATE_REWARD_VIDEO_REPLY);
    }
}
