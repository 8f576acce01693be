/*
 * Plays a magic effect where each configured NPC lies dead. registResource registers the magic
 * IDs. After the delay, a single update checks every entry, spawns a holder object for each dead
 * NPC, plays its magic and ends the clip. releaseResource destroys those holders.
 */
using UnityEngine;
using System.Collections.Generic;

public class MagicNPCKilledClip : GameEventClip
{
	[System.Serializable]
	public class MagicNPCKilledData
	{
		public int npUID;
		public int magicID;
	}

	public List<MagicNPCKilledData> magicSettingList = new List<MagicNPCKilledData>();

	private List<IChaControl> magicPlayerChaList = new List<IChaControl>();

	public override void releaseResource()
	{
		base.releaseResource();

		for (int i = 0; i < magicPlayerChaList.Count; i++)
		{
			if (magicPlayerChaList[i] != null && magicPlayerChaList[i].MyGameObj != null)
			{
				Destroy(magicPlayerChaList[i].MyGameObj);
			}
		}

		magicPlayerChaList.Clear();
	}

	public override void registResource(GameEventResource _resource)
	{
		base.registResource(_resource);

		for (int i = 0; i < magicSettingList.Count; i++)
		{
			GameEventResource.RegisterMagic(magicSettingList[i].magicID);
		}
	}

	protected override void updateClip()
	{
		for (int i = 0; i < magicSettingList.Count; i++)
		{
			CharaControl cha = resource.GetNPC(magicSettingList[i].npUID);
			// Checked only once, so NPCs still alive or missing at that moment get no effect.
			if (cha != null && cha.IsDead)
			{
				GameObject sceneMagicPlayerGameObj = new GameObject("SceneMagicPlayer");
				ItemControl sceneMagicPlayer  = sceneMagicPlayerGameObj.AddComponent<ItemControl>();

                // Uses the bip01 bone position when the model has one, otherwise the character
                // root; rotation always follows the root.
                if (cha.ModelHandler.bip01 != null)
                {
                    sceneMagicPlayer.MyTrans.position = cha.ModelHandler.bip01.position;
                }
                else
                {
                    sceneMagicPlayer.MyTrans.position = cha.MyTrans.position;
                }
				sceneMagicPlayer.MyTrans.rotation = cha.MyTrans.rotation;
				magicPlayerChaList.Add(sceneMagicPlayer);
				sceneMagicPlayer.MyMagicPlayer.PlayMagic(magicSettingList[i].magicID);
			}
		}

        SetClipEnded();
	}
}
