/*
 * Reads a friend-list reply and rebuilds the friend manager's friends, pending invites and
 * sent-gift list from it, then tells listeners. The reply has four sections. Keys of "0" become
 * friends and keys of "1" become invites. Values in "2" fill in profile fields for entries already
 * created. Values of "3" are the pids that have already been sent gifts. Friends and invites must
 * be created before the profile loop runs, because that loop only updates existing entries.
 */
using System.Collections;

public class FriendListReply : Mars.NetReplyBase{
    public FriendListReply() { }

    public override void OnNetReply(LitJson.JsonData obj){
        if(obj == null){
            UnityEngine.Debug.LogError("FriendListReply::OnNetReply - reply is null");
            return;
        }
        if (gDefines.GameMode == gDefines.eGameMode.Develop){
            try{ UnityEngine.Debug.Log(string.Format("FriendListReply::OnNetReply {0}", obj.ToJson())); }
            catch(System.Exception ex) { UnityEngine.Debug.LogWarning("FriendListReply::OnNetReply Exception:" + ex); }
        }

        // Each of the four sections is checked before anything is cleared. A reply missing any of
        // them leaves the current friend, invite and sent-gift data as it was, and raises no
        // notification.
        LitJson.JsonData friend1 = obj["0"];
        if (friend1 == null) return;

        LitJson.JsonData invite = obj["1"];
        if (invite == null) return;

        LitJson.JsonData invite_info = obj["2"];
        if (invite_info == null) return;

        LitJson.JsonData sent_gift = obj["3"];
        if (sent_gift == null) return;

        // Clearing first means the lists hold exactly what this reply names. The profile loop
        // further down needs these entries to exist already.
        PlayerData.instance.friendMgr.ClearAllFriend();
        PlayerData.instance.friendMgr.ClearAllInvite();

        Friend friend = null;
        // Only the keys of section "0" are used. Each one becomes a friend that holds just a pid,
        // and section "2" fills in the rest.
        foreach (string key in friend1.Keys){
            friend = new Friend();
            friend.pid = key;
            PlayerData.instance.friendMgr.AddFriend(friend);
        }

        LitJson.JsonData info = null;
        FriendInvite invite1 = null;
        foreach (string key in invite.Keys){
            info = invite[key];

            invite1 = new FriendInvite();
            invite1.pid = key;
            // Position 0 of each invite's value is stored as its remaining time.
            invite1.leftTime = NetDataFunc.getInt(info, 0);

            PlayerData.instance.friendMgr.AddInvite(invite1);
        }

        LitJson.JsonData data = null;
        foreach (string key in invite_info.Keys)
        {
            data = invite_info[key];
            // A pid is looked up among friends first, then among invites. Profile data for a pid
            // in both lists therefore goes to the friend only, and pids in neither list are
            // skipped.
            friend = PlayerData.instance.friendMgr.GetFriend(key);
            if (friend != null)
            {
                friend.nickname = NetDataFunc.getString(data, 0);
                friend.level = NetDataFunc.getInt(data, 1);
				friend.rank = NetDataFunc.getInt(data,2);
                friend.cardID = NetDataFunc.getInt(data, 3);
                friend.cardLevel = NetDataFunc.getInt(data, 4);
                friend.lastTime = NetDataFunc.getInt(data, 5);
                friend.cardForce = NetDataFunc.getInt(data, 6);
                friend.platformID = NetDataFunc.getString(data, 7);
                // A card id of 0 is replaced with a fixed default id before the table lookup, so a
                // face icon can still be resolved.
                if (friend.cardID == 0) friend.cardID = 11000100;
                // The card row gives a model row, and that row's face icon is registered. Loading
                // is started once for each friend whose card is found in the table.
                GoodGuyRow row = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)friend.cardID);
                if (row != null)
                {
                    ModelRow modelRow = TableManager.GetItem<ModelTable, ModelRow>((uint)row.modelID);
                    IconLoader.Instance.register(modelRow.faceIcon);
                    IconLoader.Instance.startLoad();
                }
                
            }
            else{
                invite1 = PlayerData.instance.friendMgr.GetInvite(key);
                if (invite1 != null){
                    invite1.nickname = NetDataFunc.getString(data, 0);
                    invite1.level = NetDataFunc.getInt(data, 1);
                    invite1.rank = NetDataFunc.getInt(data, 2);
                    invite1.cardID = NetDataFunc.getInt(data, 3);
                    invite1.cardLevel = NetDataFunc.getInt(data, 4);
                    invite1.lastTime = NetDataFunc.getInt(data, 5);
                    invite1.cardForce = NetDataFunc.getInt(data, 6);
                    invite1.platformID = NetDataFunc.getString(data, 7);
                }
            }
        }

        PlayerData.instance.friendMgr.clearSentGift();

        // In this section the values, not the keys, are the pids.
        foreach (string key in sent_gift.Keys){
            string pid = ((string)sent_gift[key]);
            PlayerData.instance.friendMgr.addSentGift(pid);
        }
        int key1 = (int)eSubjectKind.ON_UPDATE_FRIEND_REPLY;
        ArrayList data1 = new ArrayList();
        data1.Add(obj);
        // Listeners receive the whole raw reply as the only item in the list.
        SubjectNotify((eSubjectKind)(key1), data1);
    }
}
