/*
 * Rebuilds the arena battle history and the revenge list from a server reply. Field "0" maps each
 * history key to a battle record, and field "1" maps the same key to the opponent's profile. Each
 * key becomes a two-entry list in arenaMgr.arenaHistory, with the record at index 0 and the
 * opponent at index 1. History, revenge data and revengeKey are reset first, so the reply replaces
 * all earlier arena history. For each key with an opponent entry, an ArenaData is built from the
 * index-1 strings and registered with addRevengeData under that key.
 */
using UnityEngine;
using System.Collections.Generic;
using Mars;

public class LoadArenaListReply : NetReplyBase
{
    public LoadArenaListReply()
    {
    }

    override public void OnNetReply(LitJson.JsonData obj)
    {
        if (obj == null)
        {
            Debug.LogError("LoadArenaListReply::OnNetReply - reply is null");
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log(string.Format("LoadArenaListReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (System.Exception e)
            { Debug.LogWarning("LoadArenaListReply::OnNetReply Exception:" + e); }
        }

        /////////////////////////////////////////////////////////////////////////////////    

        Dictionary<string, List<Dictionary<string, string>>> history = PlayerData.instance.arenaMgr.arenaHistory;
        // Clearing the history and the revenge data before the loop keeps both keyed the same way,
        // so a key missing from this reply leaves no stale entry in either.
        history.Clear();
        PlayerData.instance.arenaMgr.clearAllRevengeData();

        // revengeKey stays 0 unless a record's revenge field reads "2"; if several do, the last
        // key enumerated wins.
        PlayerData.instance.arenaMgr.revengeKey = 0;

        LitJson.JsonData json = obj["0"];
        LitJson.JsonData restTargetJson = obj["1"];
        ArenaData revengeData = null;
        foreach (string key in json.Keys)
        {
            history[key] = new List<Dictionary<string, string>>();
            history[key].Add(new Dictionary<string, string>());
            history[key].Add(new Dictionary<string, string>());
            history[key][0]["type"] = json[key]["type"].ToString();
            history[key][0]["attacker"] = json[key]["attacker"].ToString();
            history[key][0]["defender"] = json[key]["defender"].ToString();
            history[key][0]["winner"] = json[key]["winner"].ToString();
            history[key][0]["score"] = json[key]["score"].ToString();
            history[key][0]["revenge"] = json[key]["revenge"].ToString();
            // Convert.ToInt32 requires the history key to be a decimal integer string, for example
            // key "17" gives revengeKey 17, and it throws otherwise.
            if (json[key]["revenge"].ToString() == "2")
                PlayerData.instance.arenaMgr.revengeKey = System.Convert.ToInt32(key);

            // If the key has no opponent entry, every field here becomes an empty string, and no
            // revenge entry is built for that key.
            history[key][1]["nick"] = (restTargetJson[key] == null) ? string.Empty : restTargetJson[key]["nick"].ToString();
            history[key][1]["lv"] = (restTargetJson[key] == null) ? string.Empty : restTargetJson[key]["lv"].ToString();
            history[key][1]["rank"] = (restTargetJson[key] == null) ? string.Empty : restTargetJson[key]["rank"].ToString();
            history[key][1]["pt"] = (restTargetJson[key] == null) ? string.Empty : restTargetJson[key]["pt"].ToString();
            history[key][1]["1id"] = (restTargetJson[key] == null) ? string.Empty : restTargetJson[key]["1id"].ToString();
            history[key][1]["1lv"] = (restTargetJson[key] == null) ? string.Empty : restTargetJson[key]["1lv"].ToString();
            history[key][1]["2id"] = (restTargetJson[key] == null) ? string.Empty : restTargetJson[key]["2id"].ToString();
            history[key][1]["2lv"] = (restTargetJson[key] == null) ? string.Empty : restTargetJson[key]["2lv"].ToString();
            history[key][1]["3id"] = (restTargetJson[key] == null) ? string.Empty : restTargetJson[key]["3id"].ToString();
            history[key][1]["3lv"] = (restTargetJson[key] == null) ? string.Empty : restTargetJson[key]["3lv"].ToString();
            history[key][1]["4id"] = (restTargetJson[key] == null) ? string.Empty : restTargetJson[key]["4id"].ToString();
            history[key][1]["4lv"] = (restTargetJson[key] == null) ? string.Empty : restTargetJson[key]["4lv"].ToString();
            if (restTargetJson[key] == null)
                continue;
            revengeData = new ArenaData();
            // The revenge target is the side of the battle that is not the player: if the player's
            // pid equals the first pid, the second one is taken, otherwise the first. For example,
            // pids "A" and "B" with player "A" give "B".
            revengeData.pid = (PlayerData.instance.pid == json[key]["attacker"].ToString() ? json[key]["defender"].ToString() : json[key]["attacker"].ToString());
            revengeData.nickname = history[key][1]["nick"];
            // These conversions parse the strings stored just above, so once an opponent entry
            // exists, each of its numeric fields must hold integer text; an empty or non-numeric
            // value makes Convert.ToInt32 throw FormatException.
            revengeData.level = System.Convert.ToInt32(history[key][1]["lv"]);
            revengeData.rank = System.Convert.ToInt32(history[key][1]["rank"]);
            revengeData.point = System.Convert.ToInt32(history[key][1]["pt"]);
            revengeData.allLeaderID = System.Convert.ToInt32(history[key][1]["1id"]);
            revengeData.sunLeaderID = System.Convert.ToInt32(history[key][1]["2id"]);
            revengeData.starLeaderID = System.Convert.ToInt32(history[key][1]["3id"]);
            revengeData.moonLeaderID = System.Convert.ToInt32(history[key][1]["4id"]);
            revengeData.allLeaderLv  = System.Convert.ToInt32(history[key][1]["1lv"]);
            revengeData.sunLeaderLv  = System.Convert.ToInt32(history[key][1]["2lv"]);
            revengeData.starLeaderLv = System.Convert.ToInt32(history[key][1]["3lv"]);
            revengeData.moonLeaderLv = System.Convert.ToInt32(history[key][1]["4lv"]);

            // A leader ID of 0 is replaced with the heroID of gDefines.DefaultCha[0] at level 1,
            // so the entry shows a default leader instead of ID 0.
            if (revengeData.allLeaderID == 0)
            {
                revengeData.allLeaderID = gDefines.DefaultCha[0].heroID;
                revengeData.allLeaderLv = 1;
            }

            // Stored under the same key as the history entry, so one key finds both the battle
            // record and its revenge data.
            PlayerData.instance.arenaMgr.addRevengeData(key, revengeData);
        }

        /////////////////////////////////////////////////////////////////////////////////    
    }
}
