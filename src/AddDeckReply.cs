using System;
using System.Collections;
using UnityEngine;
using LitJson;

public class AddDeckReply : Mars.NetReplyBase
{
	public AddDeckReply()   
	{
	}
	
	public override void OnNetReply(LitJson.JsonData obj)
    {
		if(obj == null) 
		{
			Debug.LogError("AddDeckReply::OnNetReply - reply is null");
			return;
		}
		
		if( gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try {
				Debug.Log(string.Format("AddDeckReply::OnNetReply {0}", obj.ToJson()));
			}
			catch ( System.Exception ex) {
				Debug.LogWarning("AddDeckReply::OnNetReply Exception:" + ex);
			}
		}
		
		// Creates a deck from the reply, with the ID in field "0" and four member values in field
		// "1", adds it to the deck manager, and notifies ON_ADD_DECK_REPLY observers.
		int deckID = (int)obj["0"];
		JsonData data = obj["1"];
		if (data == null)
		{
			return;
		}

		Deck deck = new Deck();
        deck.ID = deckID;
		// Member slots 0 to 3 come from the same positions in the data array. No more than four
		// are read.
		deck.SetMember(0, NetDataFunc.getInt(data, 0));
		deck.SetMember(1, NetDataFunc.getInt(data, 1));
		deck.SetMember(2, NetDataFunc.getInt(data, 2));
		deck.SetMember(3, NetDataFunc.getInt(data, 3));
		
		PlayerData.instance.deckMgr.AddDeck(deck);
		
        SubjectNotify(eSubjectKind.ON_ADD_DECK_REPLY, new ArrayList() { obj}); 
	}

}
