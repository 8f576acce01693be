/*
 * Loads the player's main profile from the server reply into PlayerData and its managers. Field
 * "0" is the pid, field "1" is the nickname, and field "2" is a record that NetDataFunc reads by
 * ePlayerSet index. If field "2" is missing, nothing changes, not even the pid or nickname. After
 * storing the values, the handler sets the PLAYER bit in DefConst.loadState, creates a
 * TimeCounter, and sends the raw reply to ON_LOAD_INFO_REPLY listeners.
 */
using UnityEngine;
using System.Collections;
using Mars;

public class LoadInfoReply : NetReplyBase
{
    public LoadInfoReply()
    {
    }
    
    override public void OnNetReply(LitJson.JsonData obj)
    {
        if (obj == null)
        {
            Debug.LogError("LoadInfoReply::OnNetReply - reply is null");
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log(string.Format("LoadInfoReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (System.Exception e)
            { Debug.LogWarning("LoadInfoReply::OnNetReply Exception:" + e); }
        }

        //////////////////////////////////////////////////////////////////////////

        LitJson.JsonData json = obj["2"];

        // This check runs before the pid and nickname are written. A reply without the record
        // leaves the earlier profile whole, leaves loadState unmarked and sends no notification.
        if (json == null)
            return;

        // LitJson's explicit string conversion throws InvalidCastException when the field is not a
        // JSON string, and this happens before any other value is stored.
        PlayerData.instance.pid = (string)obj["0"];
        PlayerData.instance.nickname = (string)obj["1"];
        // Each getInt call reads the value at the ePlayerSet member's integer position in the
        // record. Changing an enum member's value therefore changes which server field lands in
        // each property.
        PlayerData.instance.lastLoginTime = NetDataFunc.getInt(json, (int)ePlayerSet.LAST_LOGIN);
        PlayerData.instance.level = NetDataFunc.getInt(json, (int)ePlayerSet.LV);
        PlayerData.instance.exp = NetDataFunc.getInt(json, (int)ePlayerSet.EXP);   
        PlayerData.instance.headID = NetDataFunc.getInt(json, (int)ePlayerSet.HEAD_ID);
        PlayerData.instance.ep = NetDataFunc.getInt(json, (int)ePlayerSet.EP);
        PlayerData.instance.epLastUpdate = NetDataFunc.getInt(json, (int)ePlayerSet.EP_LAST);
        PlayerData.instance.bp = NetDataFunc.getInt(json, (int)ePlayerSet.BP);
        PlayerData.instance.bpLastUpdate = NetDataFunc.getInt(json, (int)ePlayerSet.BP_LAST);
        PlayerData.instance.ip = NetDataFunc.getInt(json, (int)ePlayerSet.IP);
        PlayerData.instance.ipLastUpdate = NetDataFunc.getInt(json, (int)ePlayerSet.IP_LAST);
        PlayerData.instance.ap = NetDataFunc.getInt(json, (int)ePlayerSet.AP);
        PlayerData.instance.apLastUpdate = NetDataFunc.getInt(json, (int)ePlayerSet.AP_LAST);
        PlayerData.instance.cp = NetDataFunc.getInt(json, (int)ePlayerSet.CP);
        PlayerData.instance.cpLastUpdate = NetDataFunc.getInt(json, (int)ePlayerSet.CP_LAST);
        PlayerData.instance.money = NetDataFunc.getInt(json, (int)ePlayerSet.MONEY);       
        PlayerData.instance.buyMoneyCount = NetDataFunc.getInt(json, (int)ePlayerSet.BUY_MONEY_COUNT);
        PlayerData.instance.ticket = NetDataFunc.getInt(json, (int)ePlayerSet.TICKET);                
		PlayerData.instance.honor = NetDataFunc.getInt(json, (int)ePlayerSet.HONOR);
        PlayerData.instance.epLimit = NetDataFunc.getInt(json, (int)ePlayerSet.EP_LIMIT);
        PlayerData.instance.bpLimit = NetDataFunc.getInt(json, (int)ePlayerSet.BP_LIMIT);
        PlayerData.instance.apLimit= NetDataFunc.getInt(json, (int)ePlayerSet.AP_LIMIT);                
        PlayerData.instance.cpLimit= NetDataFunc.getInt(json, (int)ePlayerSet.CP_LIMIT);                
        PlayerData.instance.friendLimit = NetDataFunc.getInt(json, (int)ePlayerSet.FRIEND_LIMIT);
        PlayerData.instance.supportLimit = NetDataFunc.getInt(json, (int)ePlayerSet.SUPPORT_LIMIT);
        PlayerData.instance.cardLimit = NetDataFunc.getInt(json, (int)ePlayerSet.CARD_LIMIT);
        PlayerData.instance.deckLimit = NetDataFunc.getInt(json, (int)ePlayerSet.DECK_LIMIT);
        PlayerData.instance.itemLimit = NetDataFunc.getInt(json, (int)ePlayerSet.ITEM_LIMIT);
        PlayerData.instance.chipLimit = NetDataFunc.getInt(json, (int)ePlayerSet.CHIP_LIMIT);        
        PlayerData.instance.skillLimit = NetDataFunc.getInt(json, (int)ePlayerSet.SKILL_LIMIT);
        PlayerData.instance.buyCardLimitCount = NetDataFunc.getInt(json, (int)ePlayerSet.BUY_CARD_LIMIT_COUNT);
        PlayerData.instance.buyDeckLimitCount = NetDataFunc.getInt(json, (int)ePlayerSet.BUY_DECK_LIMIT_COUNT);
        PlayerData.instance.buyItemLimitCount = NetDataFunc.getInt(json, (int)ePlayerSet.BUY_ITEM_LIMIT_COUNT);
        PlayerData.instance.buySkillLimitCount = NetDataFunc.getInt(json, (int)ePlayerSet.BUY_SKILL_LIMIT_COUNT);
        PlayerData.instance.rank = NetDataFunc.getInt(json, (int)ePlayerSet.RANK);
        PlayerData.instance.point = NetDataFunc.getInt(json, (int)ePlayerSet.POINT);
        PlayerData.instance.vipTime = NetDataFunc.getInt(json, (int)ePlayerSet.VIP_DUE_DATE);
        // Tutorial progress goes to TutorialSectionRecorder's static fields instead of PlayerData,
        // and the int read is cast to uint.
        TutorialSectionRecorder.CurRecord = (uint)NetDataFunc.getInt(json, (int)ePlayerSet.TUTORIAL_NUM);
        TutorialSectionRecorder.ServerReadyRecord = (uint)NetDataFunc.getInt(json, 28);
        // Only the pid of the current support entry is set; the other fields of currSupportData
        // keep their earlier values.
        PlayerData.instance.supportMgr.currSupportData.pid = NetDataFunc.getString(json, (int)ePlayerSet.SELECTED_SUPPORT);
        // Instead of reading deck choices from the reply, each load calls SetCurrDeckID with 0 as
        // the first argument for each second argument from 0 through 3.
        PlayerData.instance.deckMgr.SetCurrDeckID(0, 0);
        PlayerData.instance.deckMgr.SetCurrDeckID(0, 1);
        PlayerData.instance.deckMgr.SetCurrDeckID(0, 2);
        PlayerData.instance.deckMgr.SetCurrDeckID(0, 3);
        PlayerData.instance.subZoneMgr.currSubZone = NetDataFunc.getInt(json, (int)ePlayerSet.PROGRESS_SUB_ZONE);
        PlayerData.instance.subZoneMgr.currArea = NetDataFunc.getInt(json, (int)ePlayerSet.PROGRESS_SUB_ZONE_AREA);
        PlayerData.instance.subZoneMgr.availableZone = NetDataFunc.getInt(json, (int)ePlayerSet.AVAILABLE_ZONE);
        PlayerData.instance.subZoneMgr.availableSubZone = NetDataFunc.getInt(json, (int)ePlayerSet.AVAILABLE_SUB_ZONE);
        PlayerData.instance.dungeonMgr.currDungeon    = NetDataFunc.getInt(json, (int)ePlayerSet.PROGRESS_DUNGEON);
        PlayerData.instance.dungeonMgr.currDungeonArea = NetDataFunc.getInt(json, (int)ePlayerSet.PROGRESS_DUNGEON_AREA);
        PlayerData.instance.dungeonMgr.availableMap   = NetDataFunc.getInt(json, (int)ePlayerSet.AVAILABLE_MAP);
        PlayerData.instance.dungeonMgr.availableDungeon = NetDataFunc.getInt(json, (int)ePlayerSet.AVAILABLE_DUNGEON);
        PlayerData.instance.recommender = NetDataFunc.getString(json, (int)ePlayerSet.RECOMMENDER);
        PlayerData.instance.presenteeCount = NetDataFunc.getInt(json, (int)ePlayerSet.PRESENTEE_COUNT);
		// recommenderBonus is read as a list of ints with getIntList, unlike the single values
		// around it.
		PlayerData.instance.recommenderBonus = NetDataFunc.getIntList(json, (int)ePlayerSet.RECOMMENDER_BONUS);
		PlayerData.instance.guildcoin = NetDataFunc.getInt(json, (int)ePlayerSet.GUILDCOIN);
        PlayerData.instance.guildMgr.guildID = NetDataFunc.getString(json, (int)ePlayerSet.GUILD);
                
        // The bitwise OR adds the PLAYER flag and keeps any load flags that other replies have
        // already set.
        DefConst.loadState |= (int)eLoadState.PLAYER;
        // The one-second tick of the points and the managers runs from the player's load on.
        new TimeCounter();
        // The notification comes after every PlayerData field is written, so listeners see the
        // full profile; the whole reply is the single element of the ArrayList.
        SubjectNotify(eSubjectKind.ON_LOAD_INFO_REPLY, 
                      new ArrayList() { obj }
                     );
    }
}
