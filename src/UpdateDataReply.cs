/*
 * Applies single-field server updates to PlayerData.instance and to a few global settings, using
 * handlers whose parameter types differ. The constructor maps kind numbers to Action delegates
 * that take an int, a bool, a string or a Dictionary<string, string>. OnNetReply takes the kind
 * from key "0" and turns the remaining numbered keys into plain CLR values with the
 * JsonDataExt.ImplicitConvert extension. It then calls the handler by reflection, so parameter
 * types and counts are checked only at run time. Most handlers store a value and then publish an
 * eSubjectKind notice to listeners.
 */
using System;
using LitJson;
using UnityEngine;
using SN;
using System.Collections;
using System.Reflection;
using System.Collections.Generic;
using Mars;

public class UpdateDataReply : NetReplyBase
{
    /// <summary>
    /// Maps each kind number to one handler. Values are stored as Delegate because the handlers
    /// take different parameter types. The collection initializer's Add throws on a repeated key,
    /// so a duplicate number fails in the constructor. Listing order, such as 24 before 20, has no
    /// effect.
    /// </summary>
    private Dictionary<int, Delegate> _updateDataDict = null;
    public UpdateDataReply()
    {
        if(_updateDataDict == null)
        {
            _updateDataDict = new Dictionary<int, Delegate>()
            {
                #region 欄位1開頭
                {1, new Action<int>(updateDataMoney) },
                {2, new Action<int>(updateDataEp) },
                { 3, new Action<int>(updateDataEpLastUpdate) },
                { 4, new Action<int>(updateDataBp) },
                { 5, new Action<int>(updateDataBpLastUpdate) },
                { 6, new Action<int>(updateDataGold) },
                { 7, new Action<int>(updateDataLevel) },
                { 8, new Action<int>(updateDataExp) },
                { 9, new Action<int>(updateDataHead) },
                { 10, new Action<int>(updateDataRank) },
                { 11, new Action<int>(updateDataCurrDeck) },
                { 12, new Action<string>(updateStrDataNickname) },
                { 13, new Action<int>(updateDataMallGoldActivity) },
                { 16, new Action<int>(updateBossCreateTime) },      //-- boss create time
                { 17, new Action<int>(updateRevival) },
                { 18, new Action<int>(updateMyCard) },      //-- 蔥卡更新
                { 19, new Action<int>(updateInviteCount) }, //-- API更新邀請碼資料
                { 24, new Action<int>(updateHonor) },         //-- Honor Point
                { 20, new Action<int>(updatePresenteeCount) }, //-- API更新邀請碼資料
                { 21, new Action<int>(updateDataIp) }, 

                { 22, new Action<int>(updateDataIpLastUpdate) },
                { 23, new Action<int>(updateVipTime) },

                { 35, new Action<bool>(updateGmStatus) },
                { 25, new Action<int>(updateGetAllNoticeItem) },
                { 27, new Action<int>(updateGetAllTempItem) },
                { 26, new Action<int>(updateGetAllGiftItem) },               
                { 28, new Action<int>(updateGetDailyMission) },
                { 29, new Action<int>(updateAdjustTime) },
                { 30, new Action<int>(updateBuyMoneyCount) },
                { 31, new Action<int>(updateSecretShopRefresh) },
                { 32, new Action<Dictionary<string, string>>(updatePurchaseBonus) },
#endregion

                #region 欄位2開頭
                { 14, new Action<int>(updateDataAp) },
                { 15, new Action<int>(updateDataApLastUpdate) },
                { 33, new Action<int>(updateDataCp) },
                { 34, new Action<int>(updateDataCpLastUpdate) },
#endregion
                { 36, new Action<int>(updateDataGuildCoin) },
                { 37, new Action<int>(updateDataRouletteAccessableCount) },
                { 38, new Action<string>(updateDataPassword) },
            };
        }
    }

    /// <summary>
    /// Entry point for a single-field update. The JSON dump happens only in Develop mode, and a
    /// dump failure is logged only as a warning.
    /// </summary>
    public override void OnNetReply(JsonData obj)
    {
        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                UnityEngine.Debug.Log( string.Format( "UpdateDataReply::OnNetReply {0}", obj.ToJson() ) );
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogWarning( "UpdateDataReply::OnNetReply Exception:" + ex );
            }
        }

        int _type = (int)obj["0"];
        // The parameter count is the reply's key count minus two, because the kind at "0" and one
        // other key are not parameters. A reply holding "0", "1" and one more key gives one
        // parameter, read from "1". Fewer than two keys makes the length negative and the
        // allocation throws; exactly two gives an empty array.
        object[] parms = new System.Object[obj.Count - 2];

        // A kind with no handler is ignored after the array is allocated; nothing is read and
        // nothing is sent.
        if (_updateDataDict.ContainsKey(_type))
        {
            // Parameter i comes from key i+1, so keys "1", "2" and onward fill the handler's
            // arguments in order. A null entry is passed as null; for an int or bool parameter,
            // reflection then supplies 0 or false.
            for(int i=0; i< parms.Length; i++)
            {
                if (obj[ (i+1).ToString() ] == null) parms[i] = null;
                else parms[i] = obj[ (i+1).ToString() ].ImplicitConvert();
            }
            
            try
            {
                // Reflection invokes the handler on its delegate target. A converted value whose
                // type does not match the parameter raises ArgumentException, for example a double
                // or long sent to an int handler, or an int sent to the bool GM handler. A wrong
                // number of values raises TargetParameterCountException. Both are rethrown with
                // the kind in the message and the original as the inner exception.
                _updateDataDict[_type].Method.Invoke(_updateDataDict[_type].Target, parms);
            }
            catch (ArgumentException _e)
            {
                throw new Exception(string.Format("Arguments Type={0} Wrong", _type), _e);
            }
            catch (TargetParameterCountException _e)
            {
                throw new Exception(string.Format("Arguments Type={0} Count Different", _type), _e);
            }
        }
    }

    //kind 106 money ok
    private void updateDataMoney(int param)
    {
        // The direction flag and the signed difference are computed from the old money before it
        // is overwritten. Holding 100 and receiving 80 gives b_up false and a difference of -20.
        // Receiving 100 again gives false and 0.
        bool b_up = (param > PlayerData.instance.money);
        int n_dirfTo = param - PlayerData.instance.money; //-- 計算差異

        // Money is stored as the absolute value, while the notice carries the direction and the
        // difference rather than the new total.
        PlayerData.instance.money = param;

        int kind = (int)eSubjectKind.ON_UPDATE_MONEY_REPLY;
        ArrayList info = new ArrayList();
        info.Add(b_up);
        info.Add(n_dirfTo); 
        
        SubjectNotify((eSubjectKind)kind, info);
    }

    //kind 108 ep ok
    private void updateDataEp(int param)
    {
        // Stores the new ep and sends it under its own subject. The matching time arrives
        // separately under kind 3 and is stored without a notice. Bp, ip, ap and cp follow the
        // same split between value and time.
        PlayerData.instance.ep = param;
            
        int kind = (int)eSubjectKind.ON_UPDATE_EP_REPLY;
        ArrayList info = new ArrayList();
        info.Add( param ); 

        SubjectNotify( (eSubjectKind)kind, info );
    }

    //kind 3 ep last update ok
    private void updateDataEpLastUpdate(int param)
    {
        // Only the timestamp is stored; no listener is told.
        PlayerData.instance.epLastUpdate = param;
    }

    //kind 109 bp ok
    private void updateDataBp(int param)
    {
        PlayerData.instance.bp = param;
            
        int kind = (int)eSubjectKind.ON_UPDATE_BP_REPLY;
        ArrayList info = new ArrayList();
        info.Add( param );

        SubjectNotify( (eSubjectKind)kind, info );
    }

    //kind 5 bp last update ok
    private void updateDataBpLastUpdate(int param)
    {
        PlayerData.instance.bpLastUpdate = param;
    }

    //kind 119 IP ok
    private void updateDataIp(int param)
    {
        PlayerData.instance.ip = param;

        int kind = (int)eSubjectKind.ON_UPDATE_IP_REPLY;
        ArrayList info = new ArrayList();
        info.Add(param);

        SubjectNotify((eSubjectKind)kind, info);
    }

    private void updateDataIpLastUpdate(int param)
    {
        PlayerData.instance.ipLastUpdate = param;
    }

    //kind 122 AP ok
    private void updateDataAp(int param)
    {
        PlayerData.instance.ap = param;

        int kind = (int)eSubjectKind.ON_UPDATE_AP_REPLY;
        ArrayList info = new ArrayList();
        info.Add(param);

        SubjectNotify((eSubjectKind)kind, info);
    }

    //kind 15 AP last update ok
    private void updateDataApLastUpdate(int param)
    {
        PlayerData.instance.apLastUpdate = param;
    }

    //kind 123 CP ok
    private void updateDataCp(int param)
    {
        PlayerData.instance.cp = param;

        int kind = (int)eSubjectKind.ON_UPDATE_CP_REPLY;
        ArrayList info = new ArrayList();
        info.Add(param);

        SubjectNotify((eSubjectKind)kind, info);
    }

    //kind 34 CP last update ok
    private void updateDataCpLastUpdate(int param)
    {
        PlayerData.instance.cpLastUpdate = param;
    }    

    //kind 6 gold ok
    private void updateDataGold(int param)
    {
        PlayerData.instance.gold = param;

        // Gold notifies under the gold subject, the same one UpdateData2Reply uses for gold.
        int kind = (int)eSubjectKind.ON_UPDATE_GOLD_REPLY;
        ArrayList info = new ArrayList();
        info.Add( param );

        SubjectNotify( (eSubjectKind)kind, info );
    }

    //kind 110 level ok
    private void updateDataLevel(int param)
    {
        // Level and exp notices each carry the new absolute value, not the gain.
        PlayerData.instance.level = param;

        int kind = (int)eSubjectKind.ON_UPDATE_LEVEL_REPLY;
        ArrayList info = new ArrayList();
        info.Add( param );   

        SubjectNotify((eSubjectKind)kind, info);
    }

    //kind 111 exp ok
    private void updateDataExp(int param)
    {
        PlayerData.instance.exp = param;

        int kind = (int)eSubjectKind.ON_UPDATE_EXP_REPLY;
        ArrayList info = new ArrayList();
        info.Add( param );
        
        SubjectNotify( (eSubjectKind)kind, info );
    }

    //kind 9 head ok
    private void updateDataHead(int param)
    {
        // Kinds 9 to 11 store the head ID, rank and current deck with no notice sent.
        PlayerData.instance.headID = param;
    }

    //kind 10 rank ok
    private void updateDataRank(int param)
    {
        PlayerData.instance.rank = param;
    }

    //kind 11 curr deck ok
    private void updateDataCurrDeck(int param)
    {
        PlayerData.instance.deckMgr.SetCurrDeckID(param);
    }

    //kind 12 nickname ok
    private void updateStrDataNickname(string param)
    {
        // The handler takes a string, so the reply's "1" value must be a JSON string; an int there
        // fails the reflective call.
        PlayerData.instance.nickname = param;

        int kind = (int)eSubjectKind.ON_UPDATE_NAME_REPLY;
        ArrayList info = new ArrayList();
        info.Add( param );

        SubjectNotify( (eSubjectKind)kind, info );
    }
    private void updateDataMallGoldActivity(int param)
    {
        // Stores nothing and only forwards the value to listeners.
        int kind = (int)eSubjectKind.ON_MALL_GOLD_ACTIVITY_REPLY;
        ArrayList info = new ArrayList();
        info.Add( param );

        SubjectNotify( (eSubjectKind)kind, info );
    }
    //kind 16 boss create time ok
    private void updateBossCreateTime(int param)
    {
        // The create time is kept as uint, so a negative value would wrap. Unlike most handlers,
        // this one sends its notice with null instead of an ArrayList.
        PlayerData.instance.bossMgr.selfBossCreateTime = (uint)param;
        this.SubjectNotify( eSubjectKind.ON_UPDATE_BOSSCREATE_REPLY, null );
    }
    //kind 116 revive time OK
    private void updateRevival(int param)
    {
        // Only forwards the value; no player field changes.
        int kind = (int)eSubjectKind.ON_UPDATE_REVIVAL;
        ArrayList info = new ArrayList();
        info.Add( param );

        SubjectNotify( (eSubjectKind)kind, info );
    }
    //kind 18 MyCard ok
    private void updateMyCard(int param)
    {
        // Raises gold only when the value exceeds current gold, and in that case clears
        // gDefines.useMyCard. An equal or smaller value changes nothing and sends no notice. With
        // gold at 50, a value of 80 sets gold to 80 and clears the flag, while 40 is ignored.
        if (PlayerData.instance.gold < param)
        {
            PlayerData.instance.gold = param;
            gDefines.useMyCard = false;
        }
    }
    //kind 19 Invite count ok
    private void updateInviteCount(int param)
    {
        // The count goes through the invite manager's setter before listeners are told.
        PlayerData.instance.inviteMgr.SetInviteCount(param);

        int kind = (int)eSubjectKind.ON_INVITE_COUNT_REPLY;
        ArrayList info = new ArrayList();
        info.Add( param );

        SubjectNotify( (eSubjectKind)kind, info );
    }
    private void updateHonor(int param)
    {
        PlayerData.instance.honor = param;

        int kind = (int)eSubjectKind.ON_UPDATE_HONOR_REPLY;
        ArrayList info = new ArrayList();
        info.Add(param);

        SubjectNotify((eSubjectKind)kind, info);
    }

    //kind 36 Guild coin ok
    private void updateDataGuildCoin(int param)
    {
        // Stores the guild coin total and sends it under its own subject.
        PlayerData.instance.guildcoin = param;

        int kind = (int)eSubjectKind.ON_UPDATE_GUILDCOIN_REPLY;
        ArrayList info = new ArrayList();
        info.Add(param);
        SubjectNotify((eSubjectKind)kind, info);
    }

    private void updateDataRouletteAccessableCount(int param)
    {
        // Stores nothing; the count is only forwarded to listeners.
        int kind = (int)eSubjectKind.ON_UPDATE_ROULETTE_COUNT_REPLY;
        ArrayList info = new ArrayList();
        info.Add(param);
        SubjectNotify((eSubjectKind)kind, info);
    }

    //20 presentee count ok
    private void updatePresenteeCount(int param)
    {
        // Stores the presentee count and forwards the same value in the notice.
        PlayerData.instance.presenteeCount = param;

        int kind = (int)eSubjectKind.ON_PRESENTEE_COUNT_REPLY;
        ArrayList info = new ArrayList();
        info.Add(param);

        SubjectNotify((eSubjectKind)kind, info);
    }

    /// <summary>
    /// tempVip
    /// </summary>
    /// <param name="param"></param>
    private void updateVipTime(int param)
    {
        // Stored without any notice.
        PlayerData.instance.vipTime = param;
    }

    /// <summary>
    /// GM status
    /// </summary>
    /// <param name="param"></param>
    private void updateGmStatus(bool param)
    {
        // Needs a JSON boolean. ImplicitConvert yields bool only for JsonType.Boolean, so a 0 or 1
        // sent as a number fails with ArgumentException.
        gDefines.IsGM = param;
    }

    /// <summary>
    /// 一鍵回收那個曾經在MySection_Cache.reciveAll()中使用的 message
    /// </summary>
    /// <param name="param"></param>
    private void updateGetAllNoticeItem(int param)
    {
        // Kinds 25, 26 and 27 store nothing; each forwards its value under its own subject.
        int kind = (int)eSubjectKind.ON_GET_ALL_NOTICE_ITEM_REPLY;
        ArrayList info = new ArrayList();
        info.Add( param );

        SubjectNotify( (eSubjectKind)kind, info );
    }

    /// <summary>
    /// 一鍵回收那個曾經在MySection_Cache.reciveAll()中使用的 message
    /// </summary>
    /// <param name="param"></param>
    private void updateGetAllTempItem(int param)
    {
        int kind = (int)eSubjectKind.ON_GET_ALL_TEMP_ITEM_REPLY;
        ArrayList info = new ArrayList();
        info.Add( param );

        SubjectNotify( (eSubjectKind)kind, info );
    }

    /// <summary>
    /// 一鍵回收那個曾經在MySection_Cache.reciveAll()中使用的 message
    /// </summary>
    /// <param name="param"></param>
    private void updateGetAllGiftItem(int param)
    {
        int kind = (int)eSubjectKind.ON_GET_ALL_GIFT_ITEM_REPLY;
        ArrayList info = new ArrayList();
        info.Add( param );

        SubjectNotify( (eSubjectKind)kind, info );
    }

     /// <summary>
    /// 一鍵領取所有每日任務獎勵，一樣是header_list.update_media_reward字段
    /// </summary>
    /// <param name="param"></param>
    private void updateGetDailyMission(int param)
    {
        // Only forwards the value; no player field changes here.
        int kind = (int)eSubjectKind.ON_GET_DAILY_MISSION_REPLY;
        ArrayList info = new ArrayList();
        info.Add( param );

        SubjectNotify( (eSubjectKind)kind, info );
    }

    /// <summary>
    /// 送更新timeStamp回來，必須重置header_list裡面的timeStamp，否則就會有cache不匹配問題
    /// </summary>
    /// <param name="param"></param>
    private void updateAdjustTime(int param)
    {
        // Replaces the game clock's server time with the value before the waiting UI is closed.
        GameTime.instance.serverTime = param;    

        //-- 關閉等待UI
        EldaTor.MainBaseBehaviour.procMgr.showWaiting(false);
    }

    //kind 30
    private void updateBuyMoneyCount(int param)
    {
        // Stored without any notice.
        PlayerData.instance.buyMoneyCount = param;
    }

    //kind 31
    private void updateSecretShopRefresh(int param)
    {
        // Any positive value marks a new shop list; zero or a negative value clears the flag. The
        // notice carries no payload.
        PlayerData.instance.mallMgr.NewList = ( param > 0 );
        SubjectNotify(eSubjectKind.ON_NEW_SHOP_LIST_REPLY);
    }

    //kind 32
    private void updatePurchaseBonus(Dictionary<string, string> param)
    {
        // A fresh dictionary is built on each call. It replaces the old bonus table even when
        // param is null or empty, which leaves the table empty.
        Dictionary<int, int> bonus = new Dictionary<int, int>();

        if (param != null && param.Count > 0)
        {
            foreach (string key in param.Keys)
            {
                // Keys and values must parse as Int32. Text such as "x" throws FormatException,
                // and two keys that parse to the same number, such as "1" and "01", make Add
                // throw.
                bonus.Add(Convert.ToInt32(key), Convert.ToInt32(param[key].ToString()));
            }
        }

        PlayerData.instance.purchaseBonus = bonus;
        SubjectNotify(eSubjectKind.ON_UPDATE_PURCHASEBONUS, new ArrayList());
    }

    /// <summary>
    /// 更新登入鎖
    /// </summary>
    /// <param name="param"></param>
    private void updateDataPassword(string param)
    {
        // Passes the string to LoginManager.SetPassword. The value must arrive as a JSON string to
        // match the string parameter.
        LoginManager.SetPassword(param);
    }

}

/// <summary>
/// Turns a JsonData value into the plain CLR object that the reflective call in
/// UpdateDataReply.OnNetReply needs, so each handler's parameter type can match.
/// </summary>
internal static class JsonDataExt
{
    public static object ImplicitConvert(this JsonData obj)
    {
        object result = null;

        // Scalars become a boxed bool, double, int, long or string according to their JSON type. A
        // number LitJson reads as Long stays long and will not bind to an int parameter.
        switch (obj.GetJsonType())
        {
            case JsonType.Boolean:
                result = (bool)obj;
                break;
            case JsonType.Double:
                result = (double)obj;
                break;
            case JsonType.Int:
                result = (int)obj;
                break;
            case JsonType.Long:
                result = (long)obj;
                break;
            case JsonType.String:
                result = (string)obj;
                break;
            // A JSON object becomes the Dictionary<string, string> that the purchase-bonus handler
            // takes. Each member value is flattened with JsonData.ToString.
            case JsonType.Object:
                {
                    Dictionary<string, string> dict = new Dictionary<string, string>();
                    foreach (string key in obj.Keys)
                    {
                        dict.Add(key.ToString(), obj[key].ToString());
                    }
                    result = dict;
                }
                break;
            // Arrays and any other type are returned as the JsonData itself, which none of the
            // table's handler parameter types accepts.
            default:
                result = obj;
                break;
        }

        return result;
    }
}
