/*
 * Holds editor settings for an area: folder paths for area and mask textures, a mask prefab path,
 * and two flags whose properties only store the value.
 */
using UnityEngine;

public class AreaSetter : MonoBehaviour 
{
	private const string maskPrefabPath = "Assets/_prefab/editUse/AreaSetting/emptyMask.prefab";

	public string areaTextureFolderPath = string.Empty;
	public string maskTextureFolderPath = string.Empty;
	
	Transform colliderPathTrans;
	Transform maskTrans;

	bool showEmptyRange = false;
	public bool ShowEmptyRange
	{
		get	{	return showEmptyRange;	}
		set
		{
			showEmptyRange = value;
		}
	}

	public bool bSelectingState = false;
	public bool SelectingState
	{
		get { return bSelectingState; }
		set { bSelectingState = value; }
	}
}
