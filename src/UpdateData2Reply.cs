/*
 * Applies server pushes that carry a kind number and two integers to the shared
 * PlayerData.instance state. The constructor builds a table that maps kinds 1 to 18 to handler
 * methods. OnNetReply reads keys "0", "1" and "2" of the reply, looks up the kind, and calls its
 * handler with the two numbers in order. Handlers overwrite player fields directly, and several
 * then publish an eSubjectKind notice through SubjectNotify so listeners can refresh. Kinds
 * missing from the table are ignored.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using Mars;
using System;
using System.Collections.Generic;

public class UpdateData2Reply : NetReplyBase
{
    /// <summary>
    /// Maps each kind number to its handler. The collection initializer adds entries with Add, so a
    /// repeated key throws while the constructor runs.
    /// </summary>
    private Dictionary<int, Delegate> _updateDataDict = null;
    /// <summary>
    /// Only the &lt;int, int&gt; form is stored, and OnNetReply casts every entry back to
    /// ParseDelegate&lt;int, int&gt;. A handler registered with other type arguments would
    /// therefore fail that cast with InvalidCastException.
    /// </summary>
    private delegate void ParseDelegate<T1, T2>(T1 param, T2 param2);

    public UpdateData2Reply()
    {
        if (_updateDataDict == null)
        {
            // Each kind maps to one method whose two parameters take the reply's "1" and "2"
            // values in that order. For example, kind 2 calls updateData2Ep with the new ep and
            // its last-update time.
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

    /// <summary>
    /// Entry point for a two-value update reply. The JSON dump is built only in Develop mode, and a
    /// failure while dumping is logged as a warning so it cannot stop the update.
    /// </summary>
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

        // All three values are cast to int before the kind is checked. A reply whose "0" to "2"
        // values are not JSON integers fails here, even when the kind is unknown.
        var kind = (int)obj["0"];
        var param1 = (int)obj["1"];
        var param2 = (int)obj["2"];
        // Unknown kinds are dropped silently, with no warning and no notice.
        if (_updateDataDict.ContainsKey(kind))
        {
            Delegate handler = _updateDataDict[kind];
            ParseDelegate<int, int> _handler = (ParseDelegate<int, int>)handler;
            _handler(param1, param2);
        }
    }

    /// <summary>
    /// Sets the held count of an existing item to itemNum and reports it. An item the manager does
    /// not already know is not created: the update is logged and dropped, and no notice is sent.
    /// </summary>
    private void updateData2Item(int itemID, int itemNum)
    {
        var item = PlayerData.instance.itemMgr.GetItem(itemID);
        if (item == null)
        {
            UnityEngine.Debug.LogWarning("UpdateData2Reply::updateData2Item item is null");
            return;
        }

        // The item count is moved to the absolute value itemNum through add or remove by the
        // difference. For example, holding 3 with itemNum of 5 adds 2, and with itemNum of 1 removes
        // 2.
        if (itemNum >= item.num)
        {
            PlayerData.instance.itemMgr.AddItem(itemID, itemNum - item.num);
        }
        else
        {
            PlayerData.instance.itemMgr.RemoveItem(itemID, item.num - itemNum);
        }

        // The notice carries the item ID and the new absolute count, not the change.
        var kind = (int)eSubjectKind.ON_UPDATE_ITEM_REPLY;
        ArrayList info = new ArrayList();
        info.Add(itemID);
        info.Add(itemNum);
        SubjectNotify((eSubjectKind)kind, info);
    }

    /// <summary>
    /// Kinds 2, 3, 10, 15 and 16 share one pattern. The first value is the new amount and the
    /// second its last-update time; both are stored as given, and no notice is sent.
    /// </summary>
    private void updateData2Ep(int ep, int lastUpdate)
    {
        PlayerData.instance.ep = ep;
        PlayerData.instance.epLastUpdate = lastUpdate;
    }

    private void updateData2Bp(int bp, int lastUpdate)
    {
        PlayerData.instance.bp = bp;
        PlayerData.instance.bpLastUpdate = lastUpdate;
    }

    private void updateData2Ip(int ip, int lastUpdate)
    {
        PlayerData.instance.ip = ip;
        PlayerData.instance.ipLastUpdate = lastUpdate;
    }

    private void updateData2Ap(int ap, int lastUpdate)
    {
        PlayerData.instance.ap = ap;
        PlayerData.instance.apLastUpdate = lastUpdate;
    }

    private void updateData2Cp(int cp, int lastUpdate)
    {
        PlayerData.instance.cp = cp;
        PlayerData.instance.cpLastUpdate = lastUpdate;
    }

    /// <summary>
    /// Stores the reachable zone and sub-zone first, then asks the zone controller to check
    /// progress for the sub-zone. The int is cast to uint, so a negative value would wrap to a
    /// large number.
    /// </summary>
    private void updateData2Zone(int zone, int subZone)
    {
        PlayerData.instance.subZoneMgr.availableZone = zone;
        PlayerData.instance.subZoneMgr.availableSubZone = subZone;

        Main.Instance.zoneDataController.CheckSubZoneProgress((uint)subZone);
    }

    /// <summary>
    /// Kinds 5 to 8 each pair a storage limit with a purchase count and store both without a
    /// notice.
    /// </summary>
    private void updateData2CardLimit(int cardLimit, int buyCount)
    {
        PlayerData.instance.cardLimit = cardLimit;
        PlayerData.instance.buyCardLimitCount = buyCount;
    }

    private void updateData2DeckLimit(int deckLimit, int buyCount)
    {
        PlayerData.instance.deckLimit = deckLimit;
        PlayerData.instance.buyDeckLimitCount = buyCount;
    }

    private void updateData2ItemLimit(int itemLimit, int buyCount)
    {
        PlayerData.instance.itemLimit = itemLimit;
        PlayerData.instance.buyItemLimitCount = buyCount;
    }

    private void updateData2SkillLimit(int skillLimit, int buyCount)
    {
        PlayerData.instance.skillLimit = skillLimit;
        PlayerData.instance.buySkillLimitCount = buyCount;
    }

    /// <summary>
    /// Routes a point value by type: 4 goes to the player, 5 to the boss manager, 6 to the PvP
    /// manager and 9 to the arena manager. Any other type, such as 7, changes nothing, yet
    /// ON_UPDATE_POINT is still sent. That notice has no payload, so listeners must reread the
    /// fields they show.
    /// </summary>
    private void updateData2Point(int pointType, int point)
    {
        switch (pointType)
        {
            case 4:
                PlayerData.instance.point = point;
                break;
            case 5:
                PlayerData.instance.bossMgr.point = point;
                break;
            case 6:
                PlayerData.instance.pvpMgr.point = point;
                break;
            case 9:
                PlayerData.instance.arenaMgr.point = point;
                break;
        }

        SubjectNotify(eSubjectKind.ON_UPDATE_POINT);
    }

    /// <summary>
    /// Kinds 11 and 12 store nothing. They only forward both values, in the order received, to
    /// listeners of their exchange subjects.
    /// </summary>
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

    /// <summary>
    /// Gold is overwritten whatever purchaseDone holds; only the value 1 triggers the purchase
    /// report.
    /// </summary>
    private void updateData2Gold(int gold, int purchaseDone)
    {
        PlayerData.instance.gold = gold;

        // A purchaseDone of 1 marks a completed store purchase. The selected item is reported and then
        // cleared so the same purchase is not reported twice, and the waiting UI closes.
        if (purchaseDone == 1)
        {
            PartyDef.sendPayment(PlayerData.instance.storeGoodsDataManager.selectedItemName,
                                 PlayerData.instance.storeGoodsDataManager.selectedItemPrice);
            PlayerData.instance.storeGoodsDataManager.selectedItemName = string.Empty;
            PlayerData.instance.storeGoodsDataManager.selectedItemPrice = 0;
            EldaTor.MainBaseBehaviour.procMgr.showWaiting(false);
        }

        // The gold notice fires on every gold update, purchase or not, and carries only the new
        // amount.
        var kind = (int)eSubjectKind.ON_UPDATE_GOLD_REPLY;
        ArrayList info = new ArrayList();
        info.Add( gold );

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

    /// <summary>
    /// Only ranking types 5, 6 and 9 reach the ranking manager, each passing its own type as the
    /// key. Any other type is dropped without a notice.
    /// </summary>
    private void updateData2Ranking(int rankingType, int myOrder)
    {
        switch (rankingType)
        {
            case 5:
                PlayerData.instance.rankingMgr.setMyOrder(rankingType, myOrder);
                break;
            case 6:
                PlayerData.instance.rankingMgr.setMyOrder(rankingType, myOrder);
                break;
            case 9:
                PlayerData.instance.rankingMgr.setMyOrder(rankingType, myOrder);
                break;
        }
    }

    /// <summary>
    /// Stores the free video count and the next-available time, then sends a notice without
    /// payload. The time is cast to uint, so a negative value would wrap.
    /// </summary>
    private void updateData2RewardVideo(int freeCount, int nextTime)
    {
        PlayerData.instance.adMgr.videoFreeCount = freeCount;
        PlayerData.instance.adMgr.videoNextTime = (uint)nextTime;
        SubjectNotify(eSubjectKind.ON_UPDATE_REWARD_VIDEO_REPLY);
    }
}
