/*
 * Handles the legend-card replies. A full load builds, per chapter, a map of combine data, a list
 * of claimed reward steps and a cooldown, and replaces all three manager dictionaries. The
 * final-reward reply then resets one chapter: it sets the cooldown and empties that chapter's data
 * and reward list. The step-reward reply appends one claimed step to a chapter. The final-reward
 * reply needs the chapter already loaded by the full load.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using LitJson;


public class GetLegendCardDataReply : Mars.NetReplyBase
{
    public GetLegendCardDataReply() { }

    public override void OnNetReply(LitJson.JsonData obj)
    {
        if(obj == null)
        {
            UnityEngine.Debug.LogError("GetLegendCardDataReply::OnNetReply - reply is null");
            return;
        }
        if(gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try{ UnityEngine.Debug.Log(string.Format("GetLegendCardDataReply::OnNetReply {0}", obj.ToJson())); }
            catch(Exception ex) { UnityEngine.Debug.LogWarning("GetLegendCardDataReply::OnNetReply Exception:" + ex); }
        }
        Dictionary<int, Dictionary<int, int>> data = new Dictionary<int, Dictionary<int, int>>();
        Dictionary<int, List<int>> rewardDataDic = new Dictionary<int, List<int>>();
        Dictionary<int, int> legendCardCDDic = new Dictionary<int, int>(); 
	    // A missing or empty section still results in all three manager dictionaries being
	    // replaced with empty ones.
	    if(obj["0"]!= null)
	    {
		    if(obj["0"].Count>0)
		    {
			    JsonData initData = obj["0"];
		        foreach(string key in initData.Keys)
		        {
                    #region 如果key为null或者长度小于等于0,跳过以下代码
                    if (key == null || key.Length <= 0) continue;
                    #endregion

                    // The chapter key is parsed as an int; a key that is not numeric throws.
                    int keyInt = Convert.ToInt32(key);
			        data.Add(keyInt,new Dictionary<int, int>());
                    rewardDataDic.Add(keyInt, new List<int>());
                    // Each chapter entry must contain "cooldown", "data" and "reward". "data"
                    // becomes an int-to-int map, and "reward" becomes a list of its values in
                    // enumeration order.
                    legendCardCDDic.Add(keyInt, Convert.ToInt32(initData[key]["cooldown"].ToString()));
			        
				    foreach(string subKey in initData[key]["data"].Keys)
				    {
					    data[keyInt].Add(Convert.ToInt32(subKey),
                            Convert.ToInt32(initData[key]["data"][subKey].ToString()));
				    }
                    foreach (string subKey in initData[key]["reward"].Keys)
                    {
                        rewardDataDic[keyInt].Add(Convert.ToInt32(initData[key]["reward"][subKey].ToString()));
                    }
			    }
		    }
	    }
	    PlayerData.instance.legendCardMgr.combineData = data;
        PlayerData.instance.legendCardMgr.rewardData = rewardDataDic;
        PlayerData.instance.legendCardMgr.legendCardCD = legendCardCDDic;
 
        SubjectNotify(eSubjectKind.ON_GETLEGENDCARDDATA_REPLY, new ArrayList());
    }
}

public class GetFinalRewardReply : Mars.NetReplyBase
{
    public GetFinalRewardReply() { }

    public override void OnNetReply(LitJson.JsonData obj)
    {
        if(obj == null)
        {
            UnityEngine.Debug.LogError("GetFinalRewardReply::OnNetReply - reply is null");
            return;
        }
        if(gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try{ UnityEngine.Debug.Log(string.Format("GetFinalRewardReply::OnNetReply {0}", obj.ToJson())); }
            catch(Exception ex) { UnityEngine.Debug.LogWarning("GetFinalRewardReply::OnNetReply Exception:" + ex); }
        }
        int chapterId = Convert.ToInt32(obj["0"].ToString());
        int cdTime = Convert.ToInt32(obj["1"].ToString());
	    // The cooldown is set through the indexer, so it is added or overwritten. The two Clear
	    // calls index the chapter directly, so that chapter must already be in combineData and
	    // rewardData or the lookup throws.
	    PlayerData.instance.legendCardMgr.legendCardCD[chapterId] = cdTime;
		// Clear empties the existing collections in place, so any other reference to them also
		// sees them empty.
		PlayerData.instance.legendCardMgr.combineData[chapterId].Clear();
		PlayerData.instance.legendCardMgr.rewardData[chapterId].Clear();

        ArrayList parms = new ArrayList();
        parms.Add(chapterId);
        parms.Add(cdTime);
        SubjectNotify(eSubjectKind.ON_GETFINALREWARD_REPLY, parms);
		
    }
}

public class GetStepRewardReply : Mars.NetReplyBase
{
    public GetStepRewardReply() { }

    public override void OnNetReply(LitJson.JsonData obj)
    {
        if(obj == null)
        {
            UnityEngine.Debug.LogError("GetStepRewardReply::OnNetReply - reply is null");
            return;
        }
        if(gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try{ UnityEngine.Debug.Log(string.Format("GetStepRewardReply::OnNetReply {0}", obj.ToJson())); }
            catch(Exception ex) { UnityEngine.Debug.LogWarning("GetStepRewardReply::OnNetReply Exception:" + ex); }
        }

        int chapterId = Convert.ToInt32(obj["0"].ToString());
        int stepId = Convert.ToInt32(obj["1"].ToString());
        // If a chapter has no reward list yet, one is created, so the step id is always recorded.
        if (!PlayerData.instance.legendCardMgr.rewardData.ContainsKey(chapterId))
        {
            PlayerData.instance.legendCardMgr.rewardData[chapterId] = new List<int>();
        }
        // The step is recorded before the drop sections are checked. A reply without drop sections
        // still updates rewardData but raises no notification.
        PlayerData.instance.legendCardMgr.rewardData[chapterId].Add(stepId);
        // droplist
        JsonData itemDrops = obj["2"];
        JsonData reserveDrops = obj["3"];
        if (itemDrops == null)
            return;
        if (reserveDrops == null)
            return;

        int temdrops = 0;
        List<int> itemDropList = new List<int>();
        foreach (string key in itemDrops.Keys)
        {
            temdrops = (int)itemDrops[key];
            itemDropList.Add(temdrops);
        }


        List<int> reserveDropList = new List<int>();
        foreach (string key in reserveDrops.Keys)
        {
            temdrops = (int)reserveDrops[key];
            reserveDropList.Add(temdrops);
        }
        // Listeners read the chapter at index 0, the step at 1, the item drops at 2 and the
        // reserve drops at 3.
        ArrayList parms = new ArrayList();
        parms.Add(chapterId);
        parms.Add(stepId);
        parms.Add(itemDropList);
        parms.Add(reserveDropList);
        SubjectNotify(eSubjectKind.ON_GETSTEPREWARD_REPLY, parms);
    }
}
