/*
 * Stores the arena lock state from a server reply. Field "0" becomes arenaMgr.arenaState as an int
 * and field "1" becomes arenaMgr.selectedPid, and then ON_LOCK_ARENA_REPLY listeners get the raw
 * reply.
 */
using UnityEngine;
using Mars;

public class LockArenaStateReply : NetReplyBase
{
    public LockArenaStateReply()
    {
    }

    override public void OnNetReply(LitJson.JsonData obj)
    {
        if (obj == null)
        {
            Debug.LogError("LockArenaStateReply::OnNetReply - reply is null");
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log(string.Format("LockArenaStateReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("LockArenaStateReply::OnNetReply Exception:" + e);
            }
        }

        //////////////////////////////////////////////////////////////////////////

        PlayerData.instance.arenaMgr.arenaState = (int)(obj["0"]);
        // Both values are written before the notification, so listeners read the new state. If a
        // cast here throws, no notification is sent, and if only this second cast fails,
        // arenaState already holds the new value.
        PlayerData.instance.arenaMgr.selectedPid = (string)(obj["1"]);

        /////////////////////////////////////////////////////////////////////////////////   
        SubjectNotify(eSubjectKind.ON_LOCK_ARENA_REPLY,
                      new System.Collections.ArrayList() { obj }
                     );
    }

}
