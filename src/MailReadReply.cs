/*
 * Refreshes one mail already in mailMgr with the full record from the reply. Field "0" is the UID
 * to look up and field "1" is the record. If the record is missing or no mail has that UID,
 * nothing changes. Otherwise the mail's fields are overwritten in place and passed to UpdateMail
 * under the record's UID.
 */
using UnityEngine;
using Mars;

public class MailReadReply : NetReplyBase
{
    public MailReadReply()
    {
    }

    override public void OnNetReply(LitJson.JsonData obj)
    {
        if (obj == null)
        {
            Debug.LogError("MailGetListReply::OnNetReply - reply is null");
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log(string.Format("MailGetListReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("MailGetListReply::OnNetReply Exception:" + e);
            }
        }

        //////////////////////////////////////////////////////////////////////////

        uint mailUid = (uint)((long)obj["0"]);

        LitJson.JsonData mailObj = obj["1"];
        if (mailObj == null)
            return;

        // Only a mail that is already listed is refreshed; this reply never adds a new one.
        Mail mail = PlayerData.instance.mailMgr.GetMail(mailUid);
        if (mail == null)
            return;

        // The UID is overwritten from the record too, so UpdateMail uses the record's UID, which
        // may differ from the one in field "0".
        mail.UID = NetDataFunc.getUint(mailObj, (int)eMailType.UID);
        mail.sendPid = NetDataFunc.getString(mailObj, (int)eMailType.SEND_PID);
        mail.sendNickname = NetDataFunc.getString(mailObj, (int)eMailType.SEND_NICKNAME);
        mail.title = NetDataFunc.getString(mailObj, (int)eMailType.TITLE);
        mail.content = NetDataFunc.getString(mailObj, (int)eMailType.CONTENT);
        mail.destroyTime = NetDataFunc.getUint(mailObj, (int)eMailType.DESTROY_TIME);

        PlayerData.instance.mailMgr.UpdateMail(mail.UID, mail);
    }
}
