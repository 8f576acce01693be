/*
 * Rebuilds the notice list in noticeMgr from field "0" of the reply, a map of records indexed by
 * eNoticeType. Notices whose server time left is zero or less are dropped. A missing field leaves
 * the list unchanged and sends no notification. Otherwise ON_UPDATE_NOTICE_REPLY listeners get the
 * raw reply after the rebuild.
 */
using UnityEngine;
using System.Collections;
using Mars;

public class NoticeListReply : NetReplyBase
{
    public NoticeListReply()
    {
    }

    override public void OnNetReply(LitJson.JsonData obj)
    {
        if (obj == null)
        {
            Debug.LogError("NoticeListReply::OnNetReply - reply is null");
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log(string.Format("NoticeListReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("NoticeListReply::OnNetReply Exception:" + e);
            }
        }

        //////////////////////////////////////////////////////////////////////////

        LitJson.JsonData noticeListObj = obj["0"];
        if (noticeListObj == null)
            return;

        // The list is cleared only after the null check.
        PlayerData.instance.noticeMgr.ClearAllNotice();
        LitJson.JsonData noticeObj = null;
        Notice notice = null;
        uint deleteTime = 0;
        foreach (string key in noticeListObj.Keys)
        {
            noticeObj = noticeListObj[key];

            if (noticeObj == null)
                continue;

            // The destroy time is read before anything is allocated, so expired records cost no
            // Notice object.
            deleteTime = NetDataFunc.getUint(noticeObj, (int)eNoticeType.DESTROY_TIME);
            
            // The uint time is cast to int for getServerTimeLeft; a result of 0 or less counts as
            // expired and the record is skipped.
            if (TimeCounter.getServerTimeLeft((int)deleteTime) <= 0)
                continue;

            notice = new Notice();
            notice.UID = NetDataFunc.getUint(noticeObj, (int)eNoticeType.UID);
            notice.pid = NetDataFunc.getString(noticeObj, (int)eNoticeType.SEND_PID);
            notice.itemID = NetDataFunc.getInt(noticeObj, (int)eNoticeType.ITEM_ID);
            notice.num = NetDataFunc.getInt(noticeObj, (int)eNoticeType.NUM);
            notice.title = NetDataFunc.getString(noticeObj, (int)eNoticeType.TITLE);
            // Reuses the time read for the expiry check instead of reading it from the record
            // again.
            notice.destroyTime = deleteTime;
            PlayerData.instance.noticeMgr.AddNotice(notice);
        }

        SubjectNotify(eSubjectKind.ON_UPDATE_NOTICE_REPLY,
                      new ArrayList() { obj }
                      );
    }
}
