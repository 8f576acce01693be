/*
 * Replaces five login bonus collections in loginBonusMgr, using fields "0" to "4" of the reply.
 * Each collection is cleared just before its field is read. Fields "0" to "3" are maps whose
 * values are int IDs, and only those values are used. Field "4" maps an integer key to an int
 * value, and both go to addBonus. No listener is notified.
 */
using UnityEngine;
using Mars;

public class LoginBonusListReply : NetReplyBase
{
    public LoginBonusListReply()
    {
    }
    
    override public void OnNetReply(LitJson.JsonData obj)
    {
        if (obj == null)
        {
            Debug.LogError("LoginBonusListReply::OnNetReply - reply is null");
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log(string.Format("LoginBonusListReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("LoginBonusListReply::OnNetReply Exception:" + e);
            }
        }

        //////////////////////////////////////////////////////////////////////////

        PlayerData.instance.loginBonusMgr.clearRecord();
        LitJson.JsonData json = obj["0"];
        // Each value is read through obj["0"][key], which is the same node as json[key] here.
        foreach (string key in json.Keys)
            PlayerData.instance.loginBonusMgr.addRecord((int)obj["0"][key]);

        PlayerData.instance.loginBonusMgr.clearNewbinBonus();
        json = obj["1"];
        foreach (string key in json.Keys)
            PlayerData.instance.loginBonusMgr.addNewbinBonus((int)obj["1"][key]);

        PlayerData.instance.loginBonusMgr.clearComboBonus();
        json = obj["2"];
        foreach (string key in json.Keys)
            PlayerData.instance.loginBonusMgr.addComboBonus((int)obj["2"][key]);

        PlayerData.instance.loginBonusMgr.clearAssignBonus();
        json = obj["3"];
        foreach (string key in json.Keys)
            PlayerData.instance.loginBonusMgr.addAssignBonus((int)obj["3"][key]);

        PlayerData.instance.loginBonusMgr.clearBonus();
        json = obj["4"];
        foreach (string key in json.Keys)
            PlayerData.instance.loginBonusMgr.addBonus(System.Convert.ToInt32(key), (int)obj["4"][key]);
        
    }
}
