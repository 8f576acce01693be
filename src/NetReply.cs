/*
 * Server reply handlers for game actions, each a NetReplyBase subclass whose OnNetReply receives
 * the decoded LitJson reply. A handler drops a null reply, dumps the JSON in Develop mode, reads
 * positional fields keyed "0", "1" and so on, and writes them into managers on the shared
 * PlayerData.instance. Most then call SubjectNotify with their own eSubjectKind, passing the whole
 * reply, a single value, an empty list or null. State is written before the notification, so
 * observers already read the updated data. Several handlers also set ServerSayEnableShowResult on
 * UIFacade.InGameUI, and the deck list handler sets a bit in DefConst.loadState.
 */
using System.Collections.Generic;
using Mars;

/// <summary>
/// Handles the arena completion reply: it reads no fields, only sets the result flag on the in-game
/// UI and forwards the whole reply to local observers.
/// </summary>
public class CompleteArenaReply: NetReplyBase
{
	public CompleteArenaReply() {}
	public override void OnNetReply(LitJson.JsonData obj)
	{
		// A null reply is logged as an error and dropped, so no state changes and no observer is
		// notified; every handler in this file starts with the same guard.
		if (obj == null) {
			UnityEngine.Debug.LogError("CompleteArenaReply::OnNetReply - reply is null");
			return;
		}
		
		// The reply is dumped only in Develop mode; the try/catch turns a failure inside ToJson
		// into a warning, so the handler still goes on to apply the reply.
		if (gDefines.GameMode == gDefines.eGameMode.Develop) {
			try
			{ UnityEngine.Debug.Log(string.Format("CompleteArenaReply::OnNetReply {0}", obj.ToJson())); }
			catch (System.Exception e) {
				UnityEngine.Debug.LogWarning("CompleteArenaReply::OnNetReply Exception:" + e);
			}
		}
		
		// The flag is set before SubjectNotify so observers reacting to the notification already
		// see it; with no in-game UI the step is skipped and the notification still goes out.
		if (UIFacade.InGameUI != null)
			UIFacade.InGameUI.ServerSayEnableShowResult = true;

        // 送訊息給本地端
        eSubjectKind kind = eSubjectKind.ON_COMPLETE_ARENA_REPLY;
        // Observers receive the raw reply as element 0 of the list and must read its fields
        // themselves.
        System.Collections.ArrayList param = new System.Collections.ArrayList();
        param.Add(obj);
        this.SubjectNotify(kind, param);
	}
}

/// <summary>
/// Handles the boss completion reply like the arena one, except that observers get a null parameter
/// list instead of the reply.
/// </summary>
public class CompleteBossReply: NetReplyBase
{
	public CompleteBossReply() {}
	public override void OnNetReply(LitJson.JsonData obj)
	{
		if (obj == null) {
			UnityEngine.Debug.LogError("CompleteBossReply::OnNetReply - reply is null");
			return;
		}
		
		if (gDefines.GameMode == gDefines.eGameMode.Develop) {
			try
			{ UnityEngine.Debug.Log(string.Format("CompleteBossReply::OnNetReply {0}", obj.ToJson())); }
			catch (System.Exception e) {
				UnityEngine.Debug.LogWarning("CompleteBossReply::OnNetReply Exception:" + e);
			}
		}
		
		if (UIFacade.InGameUI != null)
			UIFacade.InGameUI.ServerSayEnableShowResult = true;
		
		this.SubjectNotify(eSubjectKind.ON_COMPLETE_BOSS_REPLY, null);
	}
}

/// <summary>
/// Applies the dungeon completion reply: the server names the finished dungeon and the map and
/// dungeon that are now available, and the current area and random events are reset.
/// </summary>
public class CompleteDungeonReply: NetReplyBase
{
	public CompleteDungeonReply() {}
	public override void OnNetReply(LitJson.JsonData obj)
	{
		if (obj == null) {
			UnityEngine.Debug.LogError("CompleteDungeonReply::OnNetReply - reply is null");
			return;
		}
		
		if (gDefines.GameMode == gDefines.eGameMode.Develop) {
			try
			{ UnityEngine.Debug.Log(string.Format("CompleteDungeonReply::OnNetReply {0}", obj.ToJson())); }
			catch (System.Exception e) {
				UnityEngine.Debug.LogWarning("CompleteDungeonReply::OnNetReply Exception:" + e);
			}
		}


        // 同步資料
        int dungeonID	= (int)obj["0"];
        // Keys "0", "1" and "2" are positional and the int casts expect integer JSON values; for
        // example {"0":5,"1":2,"2":6} records dungeon 5 as completed and makes map 2, dungeon 6
        // available.
        int noticeMapID	= (int)obj["1"];
        int noticeDungeonID	= (int)obj["2"];
        PlayerData.instance.dungeonMgr.availableMap	    = noticeMapID;
        PlayerData.instance.dungeonMgr.availableDungeon	= noticeDungeonID;
        PlayerData.instance.dungeonMgr.currCompleteDungeon = dungeonID;
        // The area index goes back to 0 and pending random events are discarded, so the next run
        // starts without leftovers from this one.
        PlayerData.instance.dungeonMgr.currDungeonArea = 0;
        PlayerData.instance.dungeonMgr.randomEvents.Clear();
		
		// 送訊息給本地端
        eSubjectKind kind = eSubjectKind.ON_COMPLETE_DUNGEON_REPLY;
		System.Collections.ArrayList param = new System.Collections.ArrayList();
		param.Add(obj);
		this.SubjectNotify(kind, param);
	}
}
/// <summary>
/// Records the dungeon and area reported after an area is cleared; e.g. {"0":5,"1":3} sets the
/// current dungeon to 5 and the current area to 3, then forwards the reply.
/// </summary>
public class CompleteDungeonAreaReply: NetReplyBase
{
	public CompleteDungeonAreaReply() {}
	public override void OnNetReply(LitJson.JsonData obj)
	{
		if (obj == null) {
			UnityEngine.Debug.LogError("CompleteDungeonAreaReply::OnNetReply - reply is null");
			return;
		}
		
		if (gDefines.GameMode == gDefines.eGameMode.Develop) {
			try
			{ UnityEngine.Debug.Log(string.Format("CompleteDungeonAreaReply::OnNetReply {0}", obj.ToJson())); }
			catch (System.Exception e) {
				UnityEngine.Debug.LogWarning("CompleteDungeonAreaReply::OnNetReply Exception:" + e);
			}
		}
		
        // 同步資料
        int dungeonID	= (int)obj["0"];
        int dungeonArea = (int)obj["1"];
        PlayerData.instance.dungeonMgr.currDungeon          = dungeonID;
        PlayerData.instance.dungeonMgr.currDungeonArea		= dungeonArea;
		

		// 送訊息給本地端
        eSubjectKind kind = eSubjectKind.ON_COMPLETE_DUNGEON_AREA_REPLY;
		System.Collections.ArrayList param = new System.Collections.ArrayList();
		param.Add(obj);
		this.SubjectNotify(kind, param);
	}
}

/// <summary>
/// Handles the PVP completion reply: only the result flag on the in-game UI is set and observers
/// get a null parameter list.
/// </summary>
public class CompletePVPReply: NetReplyBase
{
	public CompletePVPReply() {}
	public override void OnNetReply(LitJson.JsonData obj)
	{
		if (obj == null) {
			UnityEngine.Debug.LogError("CompletePVPReply::OnNetReply - reply is null");
			return;
		}
		
		if (gDefines.GameMode == gDefines.eGameMode.Develop) {
			try
			{ UnityEngine.Debug.Log(string.Format("CompletePVPReply::OnNetReply {0}", obj.ToJson())); }
			catch (System.Exception e) {
				UnityEngine.Debug.LogWarning("CompletePVPReply::OnNetReply Exception:" + e);
			}
		}
		
		if (UIFacade.InGameUI != null)
			UIFacade.InGameUI.ServerSayEnableShowResult = true;

        // 送訊息給本地端
        this.SubjectNotify(eSubjectKind.ON_COMPLETE_PVP_REPLY, null);
	}
}

/// <summary>
/// Applies the sub-zone completion reply and, for some sub-zone types, asks the zone data
/// controller to recheck progress before observers are told.
/// </summary>
public class CompleteSubZoneReply: NetReplyBase
{
	public CompleteSubZoneReply() {}
	public override void OnNetReply(LitJson.JsonData obj)
	{
		if (obj == null) {
			UnityEngine.Debug.LogError("CompleteSubZoneReply::OnNetReply - reply is null");
			return;
		}
		
		if (gDefines.GameMode == gDefines.eGameMode.Develop) {
			try
			{ UnityEngine.Debug.Log(string.Format("CompleteSubZoneReply::OnNetReply {0}", obj.ToJson())); }
			catch (System.Exception e) {
				UnityEngine.Debug.LogWarning("CompleteSubZoneReply::OnNetReply Exception:" + e);
			}
		}

        // 同步資料
        int subZoneID	    = (int)obj["0"];
        int noticeMapID	    = (int)obj["1"];
        int noticeSubZoneID = (int)obj["2"];
        // Index 1 becomes the available zone and index 2 the available sub-zone; the current
        // sub-zone and area are reset to 0, so no sub-zone stays selected.
        PlayerData.instance.subZoneMgr.availableZone    = noticeMapID;
        PlayerData.instance.subZoneMgr.availableSubZone = noticeSubZoneID;
        PlayerData.instance.subZoneMgr.currSubZone = 0;
        PlayerData.instance.subZoneMgr.currArea	   = 0;

        // The completed sub-zone ID from index 0 is looked up in SubZoneTable; only rows whose
        // type is 2 or lower run CheckSubZoneProgress with true, so a row of type 1 runs the check
        // and a row of type 3 skips it.
        SubZoneRow subZoneReference = TableManager.GetItem<SubZoneTable, SubZoneRow>((uint)subZoneID);
        if (subZoneReference.type <= 2)
        {
            Main.Instance.zoneDataController.CheckSubZoneProgress((uint)subZoneID, true);
        }

		// 送訊息給本地端
        eSubjectKind kind = eSubjectKind.ON_COMPLETE_SUB_ZONE_REPLY;
		System.Collections.ArrayList param = new System.Collections.ArrayList();
		param.Add(obj);
		this.SubjectNotify(kind, param);
	}
}

/// <summary>
/// Rebuilds the player's war state from the completion reply, then clears rival data and notifies
/// observers with an empty list rather than null.
/// </summary>
public class CompleteWarReply: NetReplyBase
{
	public CompleteWarReply() {}
	public override void OnNetReply(LitJson.JsonData obj)
	{
		if (obj == null) {
			UnityEngine.Debug.LogError("CompleteWarReply::OnNetReply - reply is null");
			return;
		}
		
		if (gDefines.GameMode == gDefines.eGameMode.Develop) {
			try
			{ UnityEngine.Debug.Log(string.Format("CompleteWarReply::OnNetReply {0}", obj.ToJson())); }
			catch (System.Exception e) {
				UnityEngine.Debug.LogWarning("CompleteWarReply::OnNetReply Exception:" + e);
			}
		}
		
		// When field 0 is the text "NG", both war IDs are reset to 0 and fields 1 to 5 are not
		// read, so winCount, dailyScore, dailyProperty and score keep whatever they held.
		if(obj["0"].ToString() == "NG")
		{
			PlayerData.instance.warMgr.nowWarID = 0;
			PlayerData.instance.warMgr.nowDailyWarID = 0;
		}
		else
		{
			//每日副本積分
			PlayerData.instance.warMgr.nowDailyWarID = System.Convert.ToInt32(obj["1"].ToString());
			//已經勝利的敵人唯一編號
			PlayerData.instance.warMgr.winCount.Clear();
			// Field 2 maps an outer key to an object whose values are IDs; inner keys are dropped,
			// so {"3":{"a":"15","b":"22"}} yields winCount[3] = [15, 22]. Clearing the old
			// dictionary first also empties it for any code still holding a reference to it, and
			// non-numeric text makes Convert.ToInt32 throw FormatException.
			Dictionary<int, List<int>> tempwinCount = new Dictionary<int, List<int>>();
			if(obj["2"].Count > 0){
				foreach(string key in obj["2"].Keys){
					List<int> keys = new List<int>();
					foreach(string ikey in obj["2"][key].Keys){
						keys.Add(System.Convert.ToInt32(obj["2"][key][ikey].ToString()));
					}
					tempwinCount.Add(System.Convert.ToInt32(key), keys);
				}
			}
			PlayerData.instance.warMgr.winCount = tempwinCount;
			
			//每日副本各層擊敗的怪物數量，結構如下
			/*
				[怪物類型]
				[該怪物類型(唯一編號)剩餘血量]
			*/
			PlayerData.instance.warMgr.dailyScore.Clear();
			// Field 3 keeps both key levels: {"1":{"101":"500"}} becomes dailyScore[1][101] = 500.
			// Dictionary.Add throws if two keys convert to the same integer, such as "7" and "07".
			Dictionary<int, Dictionary<int, int>> tempdailyScore = new Dictionary<int, Dictionary<int, int>>();
			if(obj["3"].Count > 0){
				foreach(string key in obj["3"].Keys){
					Dictionary<int, int> keys = new Dictionary<int, int>();
					foreach(string ikey in obj["3"][key].Keys){
						keys.Add(System.Convert.ToInt32(ikey), System.Convert.ToInt32(obj["3"][key][ikey].ToString()));
					}
					tempdailyScore.Add(System.Convert.ToInt32(key), keys);
				}
			}
			PlayerData.instance.warMgr.dailyScore = tempdailyScore;
			
			// Fields 4 and 5 are read only when field 1 gave a positive daily war ID; with 0 or a
			// negative value dailyProperty and score stay as they were.
			if(PlayerData.instance.warMgr.nowDailyWarID > 0)
			{
				PlayerData.instance.warMgr.dailyProperty.Clear();
				Dictionary<int, int> tempdailyProperty = new Dictionary<int, int>();
				// Field 4 is a flat map, so {"2":"30"} gives dailyProperty[2] = 30.
				if(obj["4"].Count > 0){
					foreach(string key in obj["4"].Keys){
						tempdailyProperty.Add(System.Convert.ToInt32(key), System.Convert.ToInt32(obj["4"][key].ToString()));
					}
				}
				PlayerData.instance.warMgr.dailyProperty = tempdailyProperty;
				PlayerData.instance.warMgr.score = System.Convert.ToInt32(obj["5"].ToString());
			}
		}
		
		// Rival data and the rival deck are cleared in both branches, including the NG case.
		PlayerData.instance.warMgr._rivalData.Clear();
		PlayerData.instance.warMgr.rivalDeck.Clear();
		
		if(UIFacade.InGameUI != null)
			UIFacade.InGameUI.ServerSayEnableShowResult = true;
		
		SubjectNotify(eSubjectKind.ON_COMPLETE_WAR_REPLY, new System.Collections.ArrayList());
	}
}

/// <summary>
/// Handles the guild contribution reply by logging it in Develop mode only; it changes no state and
/// sends no notification.
/// </summary>
public class ContributeGuildReply: NetReplyBase
{
	public ContributeGuildReply() {}
	
	public override void OnNetReply(LitJson.JsonData obj)
	{
		if (obj == null) {
			UnityEngine.Debug.LogError("ContributeGuildReply::OnNetReply - reply is null");
			return;
		}
		
		if (gDefines.GameMode == gDefines.eGameMode.Develop) {
			try
			{ UnityEngine.Debug.Log(string.Format("ContributeGuildReply::OnNetReply {0}", obj.ToJson())); }
			catch (System.Exception e) {
				UnityEngine.Debug.LogWarning("ContributeGuildReply::OnNetReply Exception:" + e);
			}
		}
	}
}

/// <summary>
/// Applies server-sent GUI settings, treating each key of field 0 as a property name on
/// guiControlbyServer.
/// </summary>
public class ControlGuibyServerReply : NetReplyBase
{
	public ControlGuibyServerReply() 
    {}
	
	public override void OnNetReply(LitJson.JsonData obj)
	{
        if (obj == null) {
            UnityEngine.Debug.LogError("ControlGuibyServerReply::OnNetReply - reply is null");
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            { UnityEngine.Debug.Log(string.Format("ControlGuibyServerReply::OnNetReply {0}", obj.ToJson())); }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogWarning("ControlGuibyServerReply::OnNetReply Exception:" + e);
            }
        }

        if (obj["0"].Count > 0)
        {
            foreach (string key in obj["0"].Keys)
            {
                // GetProperty is case-sensitive and sees public properties only; an unknown name
                // is logged as a warning and skipped, so one bad key does not stop the remaining
                // keys from being applied.
                if (typeof(guiControlbyServer).GetProperty(key) == null)
                {
                    UnityEngine.Debug.LogWarning("undefine property name = "+key);
                    continue;
                }
                // The raw JsonData value is handed over; no conversion to the property's type
                // happens in this handler.
                guiControlbyServer.setPropertybyName(key, obj["0"][key]);
            }
        }

        // Observers are notified after all properties are applied, and also when field 0 is empty.
        this.SubjectNotify(eSubjectKind.ON_CONTROL_GUI_BY_SERVER_REPLY, null);
	}
}

/// <summary>
/// Builds a Boss from the creation reply, stores it in the boss manager and tells observers its
/// UID.
/// </summary>
public class CreateBossReply: NetReplyBase
{
	public CreateBossReply() {}
	public override void OnNetReply(LitJson.JsonData obj)
	{
		if (obj == null) {
			UnityEngine.Debug.LogError("CreateBossReply::OnNetReply - reply is null");
			return;
		}
		
		if (gDefines.GameMode == gDefines.eGameMode.Develop) {
			try
			{ UnityEngine.Debug.Log(string.Format("CreateBossReply::OnNetReply {0}", obj.ToJson())); }
			catch (System.Exception e) {
				UnityEngine.Debug.LogWarning("CreateBossReply::OnNetReply Exception:" + e);
			}
		}
		
		// Field 0 must be a JSON string for the cast; field 1 is an array whose positions 0 to 8
		// fill owner ID, owner nickname, boss ID, level, remaining HP, the three times and
		// conquernum, in that order.
		string bossUID				=	(string)obj["0"];			
		LitJson.JsonData bossData	=	obj["1"];	
						
		Boss oData					=	new Boss();		
		oData.bossUID				=	bossUID;						
		oData.ownerPID				=	NetDataFunc.getString(bossData, 0);	
		oData.ownerNickname			= 	NetDataFunc.getString(bossData, 1);	
		oData.bossID				=	NetDataFunc.getInt(bossData, 2);		
		oData.level					=	NetDataFunc.getInt(bossData, 3);							
		oData.remainHp				=	NetDataFunc.getInt(bossData, 4);					
		oData.validTime				=	NetDataFunc.getUint(bossData, 5);				
		oData.destroyTime			=	NetDataFunc.getUint(bossData, 6);				
		oData.createTime			=	NetDataFunc.getUint(bossData, 7);		
		oData.conquernum            =   NetDataFunc.getInt(bossData, 8);	
        // The boss is added before the notification, so observers can look it up by the UID they
        // receive.
        PlayerData.instance.bossMgr.addBoss(oData);
		
		
		// 送訊息給本地端
		eSubjectKind kind = eSubjectKind.ON_CREATE_BOSS_REPLY;
		System.Collections.ArrayList param = new System.Collections.ArrayList();
		param.Add(bossUID);
		this.SubjectNotify(kind, param);
	}
}

/// <summary>
/// Hands the dungeon reward reply to a new NormalPara under GameEventType.DEFAULT and then sets its
/// eventID to -1; nothing is sent to observers from this handler.
/// </summary>
public class CreateDungeonRewardReply: NetReplyBase
{
	public CreateDungeonRewardReply() {}
	public override void OnNetReply(LitJson.JsonData obj)
	{
		if (obj == null) {
			UnityEngine.Debug.LogError("CreateDungeonRewardReply::OnNetReply - reply is null");
			return;
		}
		
		if (gDefines.GameMode == gDefines.eGameMode.Develop) {
			try
			{ UnityEngine.Debug.Log(string.Format("CreateDungeonRewardReply::OnNetReply {0}", obj.ToJson())); }
			catch (System.Exception e) {
				UnityEngine.Debug.LogWarning("CreateDungeonRewardReply::OnNetReply Exception:" + e);
			}
		}
		
		NormalPara para			= new NormalPara();
		para.ProcessNetReply(GameEventType.DEFAULT, obj);	
		para.eventID			= -1;
	}
}

/// <summary>
/// Reads the success flag at index 0 through NetDataFunc and forwards only that boolean to
/// observers.
/// </summary>
public class CreateGuildReply: NetReplyBase
{
	public CreateGuildReply() {}
	
	public override void OnNetReply(LitJson.JsonData obj)
	{
		if (obj == null) {
			UnityEngine.Debug.LogError("CreateGuildReply::OnNetReply - reply is null");
			return;
		}
		
		if (gDefines.GameMode == gDefines.eGameMode.Develop) {
			try
			{ UnityEngine.Debug.Log(string.Format("CreateGuildReply::OnNetReply {0}", obj.ToJson())); }
			catch (System.Exception e) {
				UnityEngine.Debug.LogWarning("CreateGuildReply::OnNetReply Exception:" + e);
			}
		}
		
		bool isSuccess = NetDataFunc.getBoolean(obj, 0);
		
		// 送訊息給本地端
		eSubjectKind kind = eSubjectKind.ON_CREATE_GUILD_REPLY;
		System.Collections.ArrayList param = new System.Collections.ArrayList();
		param.Add(isSuccess);
		this.SubjectNotify(kind, param);
	}
}

/// <summary>
/// Handles the sub-zone reward reply the same way as the dungeon reward reply, through a new
/// NormalPara and without notifying observers.
/// </summary>
public class CreateSubZoneRewardReply: NetReplyBase
{
	public CreateSubZoneRewardReply() {}
	public override void OnNetReply(LitJson.JsonData obj)
	{
		if (obj == null) {
			UnityEngine.Debug.LogError("CreateSubZoneRewardReply::OnNetReply - reply is null");
			return;
		}
		
		if (gDefines.GameMode == gDefines.eGameMode.Develop) {
			try
			{ UnityEngine.Debug.Log(string.Format("CreateSubZoneRewardReply::OnNetReply {0}", obj.ToJson())); }
			catch (System.Exception e) {
				UnityEngine.Debug.LogWarning("CreateSubZoneRewardReply::OnNetReply Exception:" + e);
			}
		}
		
		NormalPara para			= new NormalPara();
		para.ProcessNetReply(GameEventType.DEFAULT, obj);	
		para.eventID			= -1;
	}
}

/// <summary>
/// Replaces the daily mission list with the server's list and works out which missions can be
/// claimed.
/// </summary>
public class DailyMissionListReply: NetReplyBase
{
	public DailyMissionListReply() {}
	public override void OnNetReply(LitJson.JsonData obj)
	{
		if (obj == null) {
			UnityEngine.Debug.LogError("DailyMissionListReply::OnNetReply - reply is null");
			return;
		}
		
		if (gDefines.GameMode == gDefines.eGameMode.Develop) {
			try
			{ UnityEngine.Debug.Log(string.Format("DailyMissionListReply::OnNetReply {0}", obj.ToJson())); }
			catch (System.Exception e) {
				UnityEngine.Debug.LogWarning("DailyMissionListReply::OnNetReply Exception:" + e);
			}
		}
		
		// server資料
		LitJson.JsonData list = obj["0"];
		// A null list leaves the current missions untouched and sends no notification; otherwise
		// the old missions are cleared first, so the manager holds exactly what the reply lists.
		if (list == null)
			return;
		
		// 清空紀錄
		PlayerData.instance.dailyMissionMgr.clearAllDailMission();
		
		int DID				= 0;
		DailyMissionRow dRow		= null;
		DailyMission oData		= null;
		LitJson.JsonData oRow	= null;
		
		// 全部資料
        foreach (string key in list.Keys)
        {
	        oRow	= list[key];
	        if (oRow == null)
		        continue;
	
	        // 對應每日任務列表
	        DID			= System.Convert.ToInt32(key);
	        dRow		= TableManager.GetItem<DailyMissionTable,DailyMissionRow>((uint)DID);
	        if (dRow == null)
		        continue;
	
			// 設定每日任務
	        oData			        = new DailyMission();
	        oData.ID 		        = DID;
	        // Indices 0, 1 and 2 of each entry hold the progress count, the received flag and a
	        // server parameter; the mission type comes from the table row, not from the reply.
	        oData.count 	        = NetDataFunc.getInt(oRow, 0);
	        oData.received 	        = NetDataFunc.getBoolean(oRow, 1);
			oData.param				= NetDataFunc.getInt(oRow, 2);
            oData.type              = dRow.type;

            // 副本數量與PVP勝利數量可檢查今天已完成
            if((dRow.type == (int)DailyMission.enuType.enumType_Pvp) ||
               (dRow.type == (int)DailyMission.enuType.enumType_Dungeon))
            {

            }
            // 其他部分才需要在這邊檢查完成狀態
            // 如果count大於parame的數值就會變成有可以領取獎勵的狀態
            else if(oData.count >= dRow.param)
	        {
		        oData.canComplete	= true;
	        }
			else
			{
				oData.canComplete	= false;
			}

	        PlayerData.instance.dailyMissionMgr.addDailyMission(oData);
        }
				
		
		// 送訊息給本地端
		eSubjectKind kind = eSubjectKind.ON_DAILY_MISSION_LIST_REPLY;
		this.SubjectNotify(kind, null);
	}
}

/// <summary>
/// Replaces all decks with the server's deck list, marks the deck data as loaded in
/// DefConst.loadState and forwards the reply.
/// </summary>
public class DeckListReply: NetReplyBase
{
	public DeckListReply() {}
	
	public override void OnNetReply(LitJson.JsonData obj)
	{
		if (obj == null) {
			UnityEngine.Debug.LogError("DeckListReply::OnNetReply - reply is null");
			return;
		}
		
		if (gDefines.GameMode == gDefines.eGameMode.Develop) {
			try
			{ UnityEngine.Debug.Log(string.Format("DeckListReply::OnNetReply {0}", obj.ToJson())); }
			catch (System.Exception e) {
				UnityEngine.Debug.LogWarning("DeckListReply::OnNetReply Exception:" + e);
			}
		}
		
		// server資料
		LitJson.JsonData list	= obj["0"];
		// A null list returns before the decks are cleared, so the load-state bit is not set and
		// no observer is notified.
		if (list == null)
			return;
		
		// 清除資料
		PlayerData.instance.deckMgr.ClearAllDeck();

        Deck oData = null;
        LitJson.JsonData oJson = null;

        // 轉換資料
        foreach (string key in list.Keys)
        {
	        oJson = list[key];
	        if (oJson == null)
		        continue;

	        // The key is the deck ID and positions 0 to 3 of each entry become members 0 to 3;
	        // e.g. "2":[11,12,0,14] makes deck 2 with those four values.
	        oData = new Deck();
            oData.ID = System.Convert.ToInt32(key);
	        oData.SetMember(0, NetDataFunc.getInt(oJson, 0));
	        oData.SetMember(1, NetDataFunc.getInt(oJson, 1));
	        oData.SetMember(2, NetDataFunc.getInt(oJson, 2));
	        oData.SetMember(3, NetDataFunc.getInt(oJson, 3));
	        PlayerData.instance.deckMgr.AddDeck(oData);
        }
				
		// OR-ing sets bit 2 (value 4) and keeps the other bits, so a loadState of 3 becomes 7; it
		// happens only after every deck has been added.
		DefConst.loadState	|=	(1<<2);

		// 送訊息給本地端
		eSubjectKind kind = eSubjectKind.ON_DECK_LIST_REPLY;
		System.Collections.ArrayList param = new System.Collections.ArrayList();
		param.Add(obj);
		this.SubjectNotify(kind, param);
	}
}

/// <summary>
/// Removes the boss named by the string UID in field 0 and sends that UID to observers.
/// </summary>
public class DeleteBossReply: NetReplyBase
{
	public DeleteBossReply() {}
	public override void OnNetReply(LitJson.JsonData obj)
	{
		if (obj == null) {
			UnityEngine.Debug.LogError("DeleteBossReply::OnNetReply - reply is null");
			return;
		}
		
		if (gDefines.GameMode == gDefines.eGameMode.Develop) {
			try
			{ UnityEngine.Debug.Log(string.Format("DeleteBossReply::OnNetReply {0}", obj.ToJson())); }
			catch (System.Exception e) {
				UnityEngine.Debug.LogWarning("DeleteBossReply::OnNetReply Exception:" + e);
			}
		}
		
		string bossUID		= (string)obj["0"];
		PlayerData.instance.bossMgr.removeBoss(bossUID);
		
		// 送訊息給本地端
		eSubjectKind kind = eSubjectKind.ON_DELETE_BOSS_REPLY;
		System.Collections.ArrayList param = new System.Collections.ArrayList();
		param.Add(bossUID);
		this.SubjectNotify(kind, param);
	}
}

/// <summary>
/// Removes one card and forwards the whole reply to observers.
/// </summary>
public class DeleteCardReply: NetReplyBase
{
	public DeleteCardReply() {}
	public override void OnNetReply(LitJson.JsonData obj)
	{
		if (obj == null) {
			UnityEngine.Debug.LogError("RemoveCardReply::OnNetReply - reply is null");
			return;
		}
		
		if (gDefines.GameMode == gDefines.eGameMode.Develop) {
			try
			{ UnityEngine.Debug.Log(string.Format("RemoveCardReply::OnNetReply {0}", obj.ToJson())); }
			catch (System.Exception e) {
				UnityEngine.Debug.LogWarning("RemoveCardReply::OnNetReply Exception:" + e);
			}
		}
		
		// Field 0 is read as a long and narrowed to uint; in the default unchecked context an
		// out-of-range value wraps, so -1 becomes 4294967295.
		uint pcID		=	(uint)((long)obj["0"]);
		PlayerData.instance.pcMgr.RemovePC(pcID);

		// 送訊息給本地端
		eSubjectKind kind = eSubjectKind.ON_DEL_CARD_REPLY;
		System.Collections.ArrayList param = new System.Collections.ArrayList();
		param.Add(obj);
		this.SubjectNotify(kind, param);
	}
}
/// <summary>
/// Removes the friend whose player ID is the string in field 0, then forwards the whole reply.
/// </summary>
public class DeleteFriendReply: NetReplyBase
{
	public DeleteFriendReply() {}
	public override void OnNetReply(LitJson.JsonData obj)
	{
		if (obj == null) {
			UnityEngine.Debug.LogError("DeleteFriendReply::OnNetReply - reply is null");
			return;
		}
		
		if (gDefines.GameMode == gDefines.eGameMode.Develop) {
			try
			{ UnityEngine.Debug.Log(string.Format("DeleteFriendReply::OnNetReply {0}", obj.ToJson())); }
			catch (System.Exception e) {
				UnityEngine.Debug.LogWarning("DeleteFriendReply::OnNetReply Exception:" + e);
			}
		}
		
		string pID	=	(string)obj["0"];
        PlayerData.instance.friendMgr.RemoveFriend(pID);
		
		// 送訊息給本地端
		eSubjectKind kind = eSubjectKind.ON_DELETE_FRIEND_REPLY;
		System.Collections.ArrayList param = new System.Collections.ArrayList();
		param.Add(obj);
		this.SubjectNotify(kind, param);
	}
}

public class DeleteGiftReply: NetReplyBase
{
	public DeleteGiftReply() {}
	public override void OnNetReply(LitJson.JsonData obj)
	{
		if (obj == null) {
			UnityEngine.Debug.LogError("DeleteGiftReply::OnNetReply - reply is null");
			return;
		}
		
		if (gDefines.GameMode == gDefines.eGameMode.Develop) {
			try
			{ UnityEngine.Debug.Log(string.Format("DeleteGiftReply::OnNetReply {0}", obj.ToJson())); }
			catch (System.Exception e) {
				UnityEngine.Debug.LogWarning("DeleteGiftReply::OnNetReply Exception:" + e);
			}
		}
		
		// The int ID is cast to uint for RemoveGift while observers get the original int; a
		// negative ID wraps to a large uint in the default unchecked context.
		int		sID		=	(int)obj["0"];		
        PlayerData.instance.giftMgr.RemoveGift((uint)sID);
		
		// 送訊息給本地端
		eSubjectKind kind = eSubjectKind.ON_DELETE_GIFT_REPLY;
		System.Collections.ArrayList param = new System.Collections.ArrayList();
		param.Add(sID);
		this.SubjectNotify(kind, param);
	}
}
/// <summary>
/// Removes an invite and forwards the whole reply, unlike the gift and notice handlers, which send
/// only the ID.
/// </summary>
public class DeleteInviteReply: NetReplyBase
{
	public DeleteInviteReply() {}
	public override void OnNetReply(LitJson.JsonData obj)
	{
		if (obj == null) {
			UnityEngine.Debug.LogError("DeleteInviteReply::OnNetReply - reply is null");
			return;
		}
		
		if (gDefines.GameMode == gDefines.eGameMode.Develop) {
			try
			{ UnityEngine.Debug.Log(string.Format("DeleteInviteReply::OnNetReply {0}", obj.ToJson())); }
			catch (System.Exception e) {
				UnityEngine.Debug.LogWarning("DeleteInviteReply::OnNetReply Exception:" + e);
			}
		}
		
        // Field 0 must be an integer JSON value; it is cast to uint the same way as the gift ID.
        uint ID         =  (uint)((int)obj["0"]);
		PlayerData.instance.inviteMgr.RemoveInvite(ID);
		
		// 送訊息給本地端
		eSubjectKind kind = eSubjectKind.ON_DELETE_INVITE_REPLY;
		System.Collections.ArrayList param = new System.Collections.ArrayList();
		param.Add(obj);
		this.SubjectNotify(kind, param);
	}
}
/// <summary>
/// Removes every card listed in field 0 and then forwards the whole reply.
/// </summary>
public class DeleteMultiCardReply: NetReplyBase
{
	public DeleteMultiCardReply() {}
	public override void OnNetReply(LitJson.JsonData obj)
	{
		if (obj == null) {
			UnityEngine.Debug.LogError("RemoveMultiCardReply::OnNetReply - reply is null");
			return;
		}
		
		if (gDefines.GameMode == gDefines.eGameMode.Develop) {
			try
			{ UnityEngine.Debug.Log(string.Format("DeleteMultiCardReply::OnNetReply {0}", obj.ToJson())); }
			catch (System.Exception e) {
				UnityEngine.Debug.LogWarning("DeleteMultiCardReply::OnNetReply Exception:" + e);
			}
		}


        // 卡片列表
        LitJson.JsonData list = obj["0"];
        if (list == null)
            return;

        // 全部資料
        foreach (string key in list.Keys)
        {
            // Only the values of the list are card IDs, and the keys are ignored; each card is
            // removed before observers are notified, and a null list returns without notifying.
            uint pcID = (uint)((int)list[key]);
            PlayerData.instance.pcMgr.RemovePC(pcID);
        }

		// 送訊息給本地端
		eSubjectKind kind = eSubjectKind.ON_DEL_MULTI_CARD_REPLY;
		System.Collections.ArrayList param = new System.Collections.ArrayList();
		param.Add(obj);
		this.SubjectNotify(kind, param);
	}
}
public class DeleteNoticeReply: NetReplyBase
{
	public DeleteNoticeReply() {}
	public override void OnNetReply(LitJson.JsonData obj)
	{
		if (obj == null) {
			UnityEngine.Debug.LogError("DeleteNoticeReply::OnNetReply - reply is null");
			return;
		}
		
		if (gDefines.GameMode == gDefines.eGameMode.Develop) {
			try
			{ UnityEngine.Debug.Log(string.Format("DeleteNoticeReply::OnNetReply {0}", obj.ToJson())); }
			catch (System.Exception e) {
				UnityEngine.Debug.LogWarning("DeleteNoticeReply::OnNetReply Exception:" + e);
			}
		}
		
		// The notice ID is cast to uint for removal while observers receive the int from the
		// reply.
		int		sID		=	(int)obj["0"];				
        PlayerData.instance.noticeMgr.RemoveNotice((uint)sID);
		
		// 送訊息給本地端
		eSubjectKind kind = eSubjectKind.ON_DELETE_NOTICE_REPLY;
		System.Collections.ArrayList param = new System.Collections.ArrayList();
		param.Add(sID);
		this.SubjectNotify(kind, param);
	}
}
public class DeleteTemporaryReply: NetReplyBase
{
	public DeleteTemporaryReply() {}
	public override void OnNetReply(LitJson.JsonData obj)
	{
		if (obj == null) {
			UnityEngine.Debug.LogError("DeleteTemporaryReply::OnNetReply - reply is null");
			return;
		}
		
		if (gDefines.GameMode == gDefines.eGameMode.Develop) {
			try
			{ UnityEngine.Debug.Log(string.Format("DeleteTemporaryReply::OnNetReply {0}", obj.ToJson())); }
			catch (System.Exception e) {
				UnityEngine.Debug.LogWarning("DeleteTemporaryReply::OnNetReply Exception:" + e);
			}
		}
		
		// The temporary entry ID is handled like the notice ID: uint for removal, the original int
		// for observers.
		int		sID		=	(int)obj["0"];		
        PlayerData.instance.temporaryMgr.RemoveTemporary((uint)sID);
		
		// 送訊息給本地端
		eSubjectKind kind = eSubjectKind.ON_DELETE_TEMP_REPLY;
		System.Collections.ArrayList param = new System.Collections.ArrayList();
		param.Add(sID);
		this.SubjectNotify(kind, param);
	}
}
/// <summary>
/// Forwards only the boolean at index 0 to observers; no local guild state changes in this handler.
/// </summary>
public class DemolishGuildReply: NetReplyBase
{
	public DemolishGuildReply() {}
	
	public override void OnNetReply(LitJson.JsonData obj)
	{
		if (obj == null) {
			UnityEngine.Debug.LogError("DemolishGuildReply::OnNetReply - reply is null");
			return;
		}
		
		if (gDefines.GameMode == gDefines.eGameMode.Develop) {
			try
			{ UnityEngine.Debug.Log(string.Format("DemolishGuildReply::OnNetReply {0}", obj.ToJson())); }
			catch (System.Exception e) {
				UnityEngine.Debug.LogWarning("DemolishGuildReply::OnNetReply Exception:" + e);
			}
		}
		
		// 送訊息給本地端
		eSubjectKind kind = eSubjectKind.ON_DEMOLISH_GUILD_REPLY;
		System.Collections.ArrayList param = new System.Collections.ArrayList();
		param.Add(NetDataFunc.getBoolean(obj, 0));
		this.SubjectNotify(kind, param);
	}
}

/// <summary>
/// Like the demolish handler, only the boolean at index 0 reaches observers and local guild data is
/// left as it was.
/// </summary>
public class DemoteGuildReply: NetReplyBase
{
	public DemoteGuildReply() {}
	
	public override void OnNetReply(LitJson.JsonData obj)
	{
		if (obj == null) {
			UnityEngine.Debug.LogError("DemoteGuildReply::OnNetReply - reply is null");
			return;
		}
		
		if (gDefines.GameMode == gDefines.eGameMode.Develop) {
			try
			{ UnityEngine.Debug.Log(string.Format("DemoteGuildReply::OnNetReply {0}", obj.ToJson())); }
			catch (System.Exception e) {
				UnityEngine.Debug.LogWarning("DemoteGuildReply::OnNetReply Exception:" + e);
			}
		}
		
		// 送訊息給本地端
		eSubjectKind kind = eSubjectKind.ON_DEMOTE_GUILD_MEMBER_REPLY;
		System.Collections.ArrayList param = new System.Collections.ArrayList();
		param.Add(NetDataFunc.getBoolean(obj, 0));
		this.SubjectNotify(kind, param);
	}
}
