/*
 * Only checks and logs the reply: a null reply logs an error, and in Develop mode the reply's JSON
 * is logged, with any exception from serializing it caught and logged as a warning. No player
 * state changes and no listener is notified.
 */
using UnityEngine;
using Mars;

public class LoadLocalNotificationReply : NetReplyBase
{   
    public LoadLocalNotificationReply()
    {
    }

    override public void OnNetReply(LitJson.JsonData obj)
    {
        if (obj == null)
        {
            Debug.LogError("LoadLocalNotificationReply::OnNetReply - reply is null");
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log(string.Format("LoadLocalNotificationReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (System.Exception e)
            { Debug.LogWarning("LoadLocalNotificationReply::OnNetReply Exception:" + e); }
        }
    }
}
