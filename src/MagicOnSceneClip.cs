/*
 * Places scene effects at positions stored relative to the clip's parent transform. registResource
 * registers each entry's magic ID, whatever its effect type. After the delay, a single update
 * converts every entry to world space, spawns an ItemControl holder there, applies the entry's
 * effect and ends the clip. releaseResource destroys all holders.
 */
using UnityEngine;
using System.Collections.Generic;

public class MagicOnSceneClip : GameEventClip
{
	[System.Serializable]
	public class MagicOnSceneData
	{
        /// <summary>
        /// Selects the branch in updateClip: MagicEffect uses magicID, the final else branch uses
        /// comEffectType, and pos and rot apply to every type.
        /// </summary>
        public EffectType effectType = EffectType.MagicEffect;
        public int magicID;
        public CommonEffectType comEffectType;
        public Vector3 pos = Vector3.zero;
		public Quaternion rot = Quaternion.identity;

        public void setToAreaWorld(Transform rootTrans)
        {
            pos = rootTrans.TransformPoint(pos.x, pos.y, pos.z);
            rot = rootTrans.rotation * rot;
        }

        public void setToAreaLocal(Transform rootTrans)
        {
            pos = rootTrans.InverseTransformPoint(pos);
            rot = Quaternion.Inverse(rootTrans.rotation) * rot;
        }
	}

	public List<MagicOnSceneData> magicOnSceneDataList = new List<MagicOnSceneData>();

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

		for (int i = 0; i < magicOnSceneDataList.Count; i++)
		{
            GameEventResource.RegisterMagic(magicOnSceneDataList[i].magicID);
		}
	}

	protected override void updateClip()
	{
        Transform rootTrans = transform.parent;

		for (int i = 0; i < magicOnSceneDataList.Count; i++)
		{
            // Converts the stored entry in place; this runs only once, since the clip ends in the
            // same update.
            magicOnSceneDataList[i].setToAreaWorld(rootTrans);

			GameObject sceneMagicPlayerGameObj = new GameObject("SceneMagicPlayer");
			ItemControl sceneMagicPlayer  = sceneMagicPlayerGameObj.AddComponent<ItemControl>();
			sceneMagicPlayer.MyTrans.position = magicOnSceneDataList[i].pos;
			sceneMagicPlayer.MyTrans.rotation = magicOnSceneDataList[i].rot;
			magicPlayerChaList.Add(sceneMagicPlayer);

            if (magicOnSceneDataList[i].effectType == EffectType.MagicEffect) {
                sceneMagicPlayer.MyMagicPlayer.PlayMagic(magicOnSceneDataList[i].magicID);
            } else if (magicOnSceneDataList[i].effectType == EffectType.Sweating) {
                // Attaches the sweating effect supplied by CommonEffectMgr to the new holder.
                sceneMagicPlayer.SweatingEffectTrans = CommonEffectMgr.Instance.GetSweatingEffect();
            } else if (magicOnSceneDataList[i].effectType == EffectType.CancelSewating) {
                if (sceneMagicPlayer.SweatingEffectTrans != null)
                    GameObject.Destroy(sceneMagicPlayer.SweatingEffectTrans.gameObject);
            } else {
                // Any type other than the three above is shown through CommonEffectMgr at the
                // holder's position, with the holder's transform passed along.
                CommonEffectMgr.Instance.Show(
                    magicOnSceneDataList[i].comEffectType, sceneMagicPlayer.MyTrans.position,
                    sceneMagicPlayer.MyTrans);
            }
        }

        SetClipEnded();
	}
}
