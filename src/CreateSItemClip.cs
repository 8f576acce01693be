/*
 * Spawns configured pickup items, each with a ground shadow, at positions stored relative to the
 * clip's parent transform. registResource registers each item name, plus one audio for big
 * rewards. Items are created once: in PrepareResource when createBeforeEventStart is set,
 * otherwise on the first update after the delay, or on skip. Shadows are tracked in shadowList and
 * freed when an item's end callback fires or in releaseResource.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreateSItemClip : GameEventClip
{
	[System.Serializable]
	public class SItemSetting
	{
		public string name = string.Empty;
        public int UID;
		public Vector3 pos = Vector3.zero;
		public Quaternion rot = Quaternion.identity;
        public bool isBigReward;

        /// <summary>
        /// Converts pos and rot from the root's local space into world space in place;
        /// setToAreaLocal reverses it.
        /// </summary>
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

	public List<SItemSetting> sItemSettingList = new List<SItemSetting>();
	public bool createBeforeEventStart = true;
	/// <summary>
	/// Guards creation because setToAreaWorld rewrites each setting in place, so a second pass
	/// would transform world coordinates again.
	/// </summary>
	private bool bCreated = false;
    private List<Transform> shadowList = new List<Transform>();

	public override void releaseResource()
	{
		base.releaseResource();

        if (ShadowMgr.Instance != null)
        {
            for (int i = 0; i < shadowList.Count; i++)
            {
                ShadowMgr.Instance.freeShadow(shadowList[i]);
            }
        }
	}

	public override void registResource(GameEventResource _resource)
	{
		base.registResource(_resource);

		for (int i = 0; i < sItemSettingList.Count; i++)
		{
            GameEventResource.RegistSItem(sItemSettingList[i].name);

            if (sItemSettingList[i].isBigReward)
            {
                GameAudioLoader.Instance.register("a2d_others_006");
            }
		}
	}

    public override void PrepareResource()
    {
        if (createBeforeEventStart)
        { 
            CreateSItem();
        }
    }
  
	/// <summary>
	/// Enables updates without the base story-mode setup.
	/// </summary>
	public override void startClip()
	{
		enabled = true;
	}

	protected override void updateClip()
	{
        CreateSItem();
		SetClipEnded();
	}

    public override bool skipClip()
    {
        CreateSItem();
        return enableSkip;
    }

    private void CreateSItem()
    {
        if (bCreated) return;

        Transform rootTrans = transform.parent;

        for (int i = 0; i < sItemSettingList.Count; i++)
        {
            sItemSettingList[i].setToAreaWorld(rootTrans);

            GameObject sItemObj = resource.CreateSItem(sItemSettingList[i].UID, 
                    sItemSettingList[i].name, sItemSettingList[i].pos, sItemSettingList[i].rot);

            if (ShadowMgr.Instance != null)
            {
                Transform shadowTrans = ShadowMgr.Instance.getShadow;
                Transform sItemTrans = sItemObj.transform;
                // The shadow sits just above y = 0 under the item, at twice unit scale, whatever
                // the item's height.
                shadowTrans.position = new Vector3(sItemTrans.position.x, 0.05f, sItemTrans.position.z);
                shadowTrans.localScale = Vector3.one * 2f;
                shadowList.Add(shadowTrans);

                // Only items with an ItemUp get the big-reward flag and the end callback; other
                // shadows stay listed until releaseResource.
                ItemUp itemUp = sItemObj.GetComponent<ItemUp>();
                if (itemUp != null) 
                {
                    itemUp.isHugeLucky = sItemSettingList[i].isBigReward;
                    itemUp.shadow = shadowTrans;
                    itemUp.endCallback += new ItemUp.EventHandler(DestroySItemEvent);
                }
            }
        }

        bCreated = true;
    }

    /// <summary>
    /// Removing the shadow from shadowList keeps releaseResource from freeing it a second time.
    /// </summary>
    void DestroySItemEvent(ItemUp itemUp)
    {
        GameObject.Destroy(itemUp.gameObject, 0.1f);
        ShadowMgr.Instance.freeShadow(itemUp.shadow);
        shadowList.Remove(itemUp.shadow);
    }
}
