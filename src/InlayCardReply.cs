/*
 * Applies an inlay result to one PC. It updates the player's ip, adds nAdd to the stat chosen by
 * ns, and publishes ON_INLAY_RESULT_REPLY with uid, ns and nAdd.
 */
using Mars;
using UnityEngine;
using System.Collections;
using LitJson;
using System;

public class InlayCardReply : NetReplyBase
{
	public InlayCardReply()
	{
	}
	
	public override void OnNetReply( JsonData obj )
	{
		if( obj == null )
		{
			Debug.LogError( "InlayCardReply::OnNetReply - reply is null" );
			return;
		}
		
		if( gDefines.GameMode == gDefines.eGameMode.Develop )
		{
			try
			{
				Debug.Log( string.Format( "InlayCardReply::OnNetReply {0}", obj.ToJson() ) ); 
			}
			catch( Exception e )
			{
				Debug.LogWarning( "InlayCardReply::OnNetReply Exception:" + e );
			}
		}

		// The uid arrives as an int and is reinterpreted as a uint.
		uint uid = (uint)(int)obj["0"];
		int ns = (int)obj["1"];
		int nAdd = (int)obj["2"];
		// ip is set before the PC lookup, so the new value is kept even when the PC is not found
		// and no notification is sent.
		PlayerData.instance.ip = (int)obj["3"];

		PC pc = PlayerData.instance.pcMgr.GetPC(uid);
		if (pc == null)
			return;

		int oldVal = 0;
		
		// ns 0 to 4 select hp, attack, defence, recover and combo damage. For example, ns 2 with
		// nAdd 5 and modDef 10 gives 15. Any other ns changes nothing but still notifies.
		switch (ns)
		{
		case 0:
		{
			oldVal = pc.modHp;
			pc.modHp = oldVal + nAdd;
		} break;
		case 1:
		{
			oldVal = pc.modAtk;
			pc.modAtk = oldVal + nAdd;
		} break;
		case 2:
		{
			oldVal = pc.modDef;
			pc.modDef = oldVal + nAdd;
		} break;
		case 3:
		{
			oldVal = pc.modRecover;
			pc.modRecover = oldVal + nAdd;
		} break;
		case 4:
		{
			oldVal = pc.modComboDmg;
			pc.modComboDmg = oldVal + nAdd;
		} break;
		default:
			break;
		}
		
		SubjectNotify( eSubjectKind.ON_INLAY_RESULT_REPLY ,
							new ArrayList{ uid , ns, nAdd} );

	}		
}
