/*
 * Handles a reply that carries another player's decks. It reads a player id and six arrays, and
 * copies four deck IDs and four levels for each of the sun, star and moon decks into that player's
 * detail deck in the arena manager. It then marks the record filled and notifies listeners with
 * the id.
 */
using UnityEngine;
using System;
using System.Collections;
using Mars;
using LitJson;

public class DetailDeckReply : NetReplyBase
{
	public DetailDeckReply()
	{

	}

	public override void OnNetReply(JsonData obj)
	{
		if(obj == null)
		{
			Debug.LogError("DetailDeckReply::OnNetReply - reply is null");
			return;
		}

		if(gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("DetailDeckReply::OnNetReply {0}",obj.ToJson()));
			}
			catch(Exception ex)
			{
				Debug.LogWarning("DetailDeckReply::OnNetReply Exception:"+ex);
			}
		}

		JsonData sun_deck = null;
		JsonData star_deck = null;
		JsonData moon_deck = null;
		JsonData sun_deckLv = null;
		JsonData star_deckLv = null;
		JsonData moon_deckLv = null;

		// Key 0 is the player id. Keys 1 to 3 hold deck IDs and keys 4 to 6 the matching levels,
		// both in sun, star, moon order.
		string pid = obj["0"].ToString();
		sun_deck = obj["1"];
		star_deck = obj["2"];
		moon_deck = obj["3"];
		sun_deckLv = obj["4"];
		star_deckLv = obj["5"];
		moon_deckLv = obj["6"];

		// Only slots 0 to 3 of each array are read. Each pass writes one slot in all six arrays of
		// the same detail deck.
		for(int i=0; i<4; i++)
		{	

			PlayerData.instance.arenaMgr.GetDetailDeck(pid).sunDeckID[i] = NetDataFunc.getInt(sun_deck, i);
			PlayerData.instance.arenaMgr.GetDetailDeck(pid).starDeckID[i] = NetDataFunc.getInt(star_deck, i);
			PlayerData.instance.arenaMgr.GetDetailDeck(pid).moonDeckID[i] = NetDataFunc.getInt(moon_deck, i);
			PlayerData.instance.arenaMgr.GetDetailDeck(pid).sunDeckLv[i] = NetDataFunc.getInt(sun_deckLv, i);
			PlayerData.instance.arenaMgr.GetDetailDeck(pid).starDeckLv[i] = NetDataFunc.getInt(star_deckLv, i);
			PlayerData.instance.arenaMgr.GetDetailDeck(pid).moonDeckLv[i] = NetDataFunc.getInt(moon_deckLv, i);
		}

		// Set only after all 24 values (six arrays of four slots) have been written.
		PlayerData.instance.arenaMgr.GetDetailDeck(pid).dataFilled = true;

		int subjectID = (int) eSubjectKind.ON_DETAIL_DECK_REPLY;
		ArrayList args_Listener = new ArrayList();
		// The id goes to listeners so they can fetch this player's detail deck.
		args_Listener.Add(pid);
		SubjectNotify((eSubjectKind)subjectID, args_Listener);
	}	
}
