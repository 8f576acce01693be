/*
 * Locks or unlocks one card (PC) from a server reply. Field "0" is the PC's UID, and field "1"
 * locks it when it equals 1 and unlocks it for any other value.
 */
using UnityEngine;
using System.Collections;
using Mars;

public class LockCardReply : NetReplyBase
{
    public LockCardReply()
    {
    }

    override public void OnNetReply(LitJson.JsonData obj)
    {
        if (obj == null)
        {
            Debug.LogError("LockCardReply::OnNetReply - reply is null");
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log(string.Format("LockCardReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (System.Exception e)
            { Debug.LogWarning("LockCardReply::OnNetReply Exception:" + e); }
        }

        //////////////////////////////////////////////////////////////////////////
        uint UID = (uint)(int)(obj["0"]);
        // The UID is read as an int and then cast to uint. If GetPC finds no PC for it, the
        // handler ends with no change and no notification.
        PC pc = PlayerData.instance.pcMgr.GetPC(UID);

        if (pc == null)
            return;

        bool isLocked = ((int)(obj["1"]) == 1) ? true : false;
        pc.isLocked = isLocked;

        // Listeners get an empty list, so they must read the lock state from the PC itself.
        SubjectNotify(eSubjectKind.ON_LOCK_CARD_REPLY,
                      new ArrayList() { }
                     );
    }
}
