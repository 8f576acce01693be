/*
 * Replaces the mail list in mailMgr from field "1" of the reply, a map of records read by
 * eMailType index. If that field is missing, the list stays as it was. Each non-null record
 * becomes a Mail added to the manager. A mail whose content parses as a negative integer is also
 * treated as an error code: it is shown in a message box or forwarded to listeners, and a delete
 * request for its UID is sent, with procMgr's message recording disabled while this happens.
 */
using UnityEngine;
using System.Collections;
using Mars;

public class MailGetListReply : NetReplyBase
{
    public MailGetListReply()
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
        
        LitJson.JsonData mailListObj = obj["1"];
        // The list is read from field "1"; field "0" is not used by this handler.
        if (mailListObj == null)
            return;

        // The list is cleared only after the null check, so a reply without a list keeps the old
        // mail.
        PlayerData.instance.mailMgr.ClearAllMail();
        LitJson.JsonData mailObj = null;
        Mail mail = null;
        foreach (string key in mailListObj.Keys)
        {
            mailObj = mailListObj[key];

            if (mailObj == null)
                continue;

            mail = new Mail();
            mail.UID                = NetDataFunc.getUint(mailObj, (int)eMailType.UID);
            mail.sendPid            = NetDataFunc.getString(mailObj, (int)eMailType.SEND_PID);
            mail.sendNickname       = NetDataFunc.getString(mailObj, (int)eMailType.SEND_NICKNAME);
            mail.title              = NetDataFunc.getString(mailObj, (int)eMailType.TITLE);
            mail.content            = NetDataFunc.getString(mailObj, (int)eMailType.CONTENT);
            mail.destroyTime        = NetDataFunc.getUint(mailObj, (int)eMailType.DESTROY_TIME);
            
            // The mail is added before the error-code check, so even error-code mail sits in the
            // manager.
            PlayerData.instance.mailMgr.AddMail(mail);

            int ErrType;
            // For example, content "-5" goes into this branch, while "5" or non-numeric text does
            // not.
            if (int.TryParse(mail.content, out ErrType) && ErrType < 0)
            {
                // Paired with EnableRecordMsg at the end of this block; the calls between them run
                // with recording off.
                EldaTor.MainBaseBehaviour.procMgr.DisableRecordMsg();
                // 에러코드 정의 되지 않은 코드 셋업
                if (ErrorCode.getMsg(ErrType, null).Length == 0)
                {
                    // When ErrorCode has no text for the code, listeners get the raw code through
                    // ON_ERROR_CODE_REPLY instead of a message box.
                    ArrayList msgList = new ArrayList();
                    msgList.Add(ErrType);
                    SubjectNotify(
                        eSubjectKind.ON_ERROR_CODE_REPLY,
                        msgList);
                }
                else
                {
                    // The sender's nickname is passed as the one argument for the error message.
                    EldaTor.MainBaseBehaviour.procMgr.showErrorMsgBox(
                        ErrType,
                        new object[]{
                            mail.sendNickname
                        }, null);
                }
                // The delete request runs in both branches, with the uint UID cast to int.
                NetRequest.instance.requestDeleteGuildMsg((int)mail.UID);
                EldaTor.MainBaseBehaviour.procMgr.EnableRecordMsg();
            }
        }

    }
}
