/*
 * Records one claimed login bonus. The ID in field "0" is added to loginBonusMgr's record and
 * removed from its bonus list, and then ON_UPDATE_LOGIN_BONUS_REPLY listeners receive that ID
 * alone.
 */
using UnityEngine;
using System.Collections;
using Mars;

public class LoginBonusReply : NetReplyBase
{
    public LoginBonusReply()
    {
    }
    
    override public void OnNetReply(LitJson.JsonData obj)
    {
        if (obj == null)
        {
            Debug.LogError("LoginBonusReply::OnNetReply - reply is null");
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log(string.Format("LoginBonusReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("LoginBonusReply::OnNetReply Exception:" + e);
            }
        }

        int LBID = (int)obj["0"];
        PlayerData.instance.loginBonusMgr.addRecord(LBID);
        PlayerData.instance.loginBonusMgr.removeBonusByID(LBID);

        // The payload is the int ID, not the reply object.
        SubjectNotify(eSubjectKind.ON_UPDATE_LOGIN_BONUS_REPLY,
                      new ArrayList() { LBID }
                     );
    }
}
