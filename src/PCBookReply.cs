/*
 * Adds or updates one entry in the player's PC book from field "0" of the reply. The entry's uid,
 * new flag and evaluated flag are read by ePCBookSet index, and the hero ID is that record's own
 * field "0". If HavePC reports no entry for the hero ID, a new PCBookData is added; otherwise the
 * existing entry is updated in place. Listeners are notified with a null list.
 */
using UnityEngine;

public class PCBookReply : Mars.NetReplyBase
{    
    public PCBookReply()
    {
    }
    
    override public void OnNetReply(LitJson.JsonData obj)
    {
        if (obj == null)
        {
            Debug.LogError("PCBookReply::OnNetReply - reply is null");
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log(string.Format("PCBookReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("PCBookReply::OnNetReply Exception:" + e);
            }
        }

        //////////////////////////////////////////////////////////////////////////
        uint hID = (uint)((int)obj["0"]["0"]);

        LitJson.JsonData pcbookData = obj["0"];
        if (pcbookData == null)
            return;

        uint uid = Mars.NetDataFunc.getUint(pcbookData, (int)ePCBookSet.UID);
        bool isnew = Mars.NetDataFunc.getBoolean(pcbookData, (int)ePCBookSet.ISNEW);
        bool isEvaluated = Mars.NetDataFunc.getBoolean(pcbookData, (int)ePCBookSet.ISEVALUATE);

        bool haveItem = PlayerData.instance.pcBook.HavePC(hID);
        PCBookData pcbook = null;

        if (false == haveItem)
        {
            // The constructor takes the uid read from the record along with both flags.
            pcbook = new PCBookData(uid, isnew, isEvaluated);
            PlayerData.instance.pcBook.AddPC(pcbook);
        }
        else
        {
            // The stored object is changed in place, so it does not need to be added again.
            pcbook = PlayerData.instance.pcBook.GetPCBookData(hID);
            pcbook.uintID = uid;
            pcbook.bIsNew = isnew;
            pcbook.bHasEvaluated = isEvaluated;
        }

        // Listeners get no payload and must read the book from PlayerData.
        SubjectNotify(eSubjectKind.ON_UPDATE_PCBOOK_REPLY, null);
    }
}
