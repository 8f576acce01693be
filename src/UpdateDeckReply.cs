/*
 * Applies a pushed update of one deck's four member slots to the deck manager and then notifies
 * listeners.
 */
using System;
using System.Collections;
using LitJson;
using UnityEngine;
using Mars;

public class UpdateDeckReply : NetReplyBase
{
    public UpdateDeckReply()
    {
    }

    //-- 改成接收JsonNetwork回送的JsonData
    public override void OnNetReply(JsonData obj)
    {
        if (obj == null)
        {
            UnityEngine.Debug.LogError("UpdateDeckReply::OnNetReply - reply is null");
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                UnityEngine.Debug.Log( string.Format( "UpdateDeckReply::OnNetReply {0}", obj.ToJson() ) );
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogWarning( "UpdateDeckReply::OnNetReply Exception:" + ex );
            }
        }

        
        // Key "0" is the deck ID, and key "1" is an array whose positions 0 to 3 fill member slots
        // 0 to 3 in order.
        int _deckID = (int)obj["0"];
        JsonData _deckData = obj["1"];
        if (_deckData == null) return;

        Deck deck = PlayerData.instance.deckMgr.GetDeck(_deckID);
        // A deck the manager does not hold is skipped, and then no notice is sent.
        if (deck != null)
        {
            //-- Json解析
            deck.SetMember(0, NetDataFunc.getInt(_deckData, 0)); //-- heroid
            deck.SetMember(1, NetDataFunc.getInt(_deckData, 1)); //-- soldierID
            deck.SetMember(2, NetDataFunc.getInt(_deckData, 2)); //-- itemId
            deck.SetMember(3, NetDataFunc.getInt(_deckData, 3)); //-- skillID
            
            int kind = (int)eSubjectKind.ON_UPDATE_DECK_REPLY;
            ArrayList info = new ArrayList();
            info.Add( obj );            //-- 這邊再直接Send一次JsonData，保留之前刷新方式

            SubjectNotify( (eSubjectKind)kind, info );
        }
    }
}
