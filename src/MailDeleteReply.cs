/*
 * Removes one mail from mailMgr by the UID in field "0" of the reply and notifies no listener.
 */
using UnityEngine;
using Mars;

public class MailDeleteReply : NetReplyBase
{
    public MailDeleteReply()
    {
    }
    
    override public void OnNetReply(LitJson.JsonData obj)
    {
        if (obj == null)
        {
            Debug.LogError("MailDeleteReply::OnNetReply - reply is null");
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log(string.Format("MailDeleteReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("MailDeleteReply::OnNetReply Exception:" + e);
            }
        }

        //////////////////////////////////////////////////////////////////////////
        
        uint UID = System.Convert.ToUInt32(obj["0"].ToString());

        // The UID is parsed from the field's string form, so Convert.ToUInt32 throws on text that
        // is negative or not a number.
        PlayerData.instance.mailMgr.RemoveMail(UID);
    }
}
