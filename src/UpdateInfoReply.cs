/*
 * Refreshes the local player's level, resources and limits from a full info reply, then notifies
 * listeners with the whole reply.
 */
using System;
using LitJson;
using UnityEngine;
using SN;
using System.Collections;
using Mars;

public class UpdateInfoReply : NetReplyBase
{

    public UpdateInfoReply()
    {
    }

    public override void OnNetReply(JsonData obj)
    {
        if (obj == null)
        {
            Debug.LogError("UpdateInfoReply::OnNetReply - reply is null");
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log( string.Format( "UpdateInfoReply::OnNetReply {0}", obj.ToJson() ) );
            }
            catch (Exception ex)
            {
                Debug.LogWarning( "UpdateInfoReply::OnNetReply Exception:" + ex );
            }
        }
        
        // The info array is checked before the player ID, so a reply without "1" returns silently.
        // A reply whose ID differs from the local pid logs an error and changes nothing.
        var _playerInfo = obj["1"];
        if (_playerInfo == null) return;

        string pid = (string)obj["0"];
        if (pid != PlayerData.instance.pid)
        {
            Debug.LogError("update data is not match");
            return;
        }

        // level
        PlayerData.instance.level = NetDataFunc.getInt(_playerInfo, 1);
        // exp
        PlayerData.instance.exp = NetDataFunc.getInt(_playerInfo, 2);
        // ep
        PlayerData.instance.ep = NetDataFunc.getInt(_playerInfo, 4);
        // ep last update
        PlayerData.instance.epLastUpdate = NetDataFunc.getInt(_playerInfo, 5);
        // bp
        PlayerData.instance.bp = NetDataFunc.getInt(_playerInfo, 6);
        //bp last update
        PlayerData.instance.bpLastUpdate = NetDataFunc.getInt(_playerInfo, 7);
        // Limits come from positions 10 to 16 and 18; positions 0, 3, 8, 9 and 17 are not read
        // here.
        PlayerData.instance.epLimit = NetDataFunc.getInt(_playerInfo, 10);
        PlayerData.instance.bpLimit = NetDataFunc.getInt(_playerInfo, 11);
        PlayerData.instance.friendLimit = NetDataFunc.getInt(_playerInfo, 12);
        PlayerData.instance.supportLimit = NetDataFunc.getInt(_playerInfo, 13);
        PlayerData.instance.cardLimit = NetDataFunc.getInt(_playerInfo, 14);
        PlayerData.instance.deckLimit = NetDataFunc.getInt(_playerInfo, 15);
        PlayerData.instance.itemLimit = NetDataFunc.getInt(_playerInfo, 16);
        PlayerData.instance.skillLimit = NetDataFunc.getInt(_playerInfo, 18);
        // force notify new
        var kind = (int)eSubjectKind.ON_UPDATE_INFO_REPLY;
        ArrayList info = new ArrayList();
        // The notice carries the whole reply, so listeners can read fields this method does not
        // store.
        info.Add( obj );
        SubjectNotify( (eSubjectKind)kind, info );
    }

}
