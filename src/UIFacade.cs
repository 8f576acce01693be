/*
 * Gives scene-wide static access to the in-game UI process and holds a FIFO queue of pending UI
 * modes. Awake stores the latest instance and fetches the process from MainBaseBehaviour.procMgr.
 * Modes are added and later applied one per ShowNextUIMode call. The remaining methods forward to
 * procMgr or the process.
 */
using UnityEngine;
using System.Collections.Generic;
using EldaTor;

public class UIFacade : MonoBehaviour
{
	static UIFacade instance;
	public static UIFacade Instance
	{
		get
		{
			return instance;
		}
	}
	/// <summary>
	/// Stays null if procMgr did not exist when Awake ran.
	/// </summary>
	static ProcInGame procInGame; // the instance is MainBaseBehaviour.procMgr.getProc(eProcID.InGame) as ProcInGame
	public static ProcInGame InGameUI
	{
		get
		{
			return procInGame;
		}
	}

	/// <summary>
	/// Pending modes in arrival order. Index 0 is the next to apply.
	/// </summary>
	List<ProcInGame.InGameUIMode> nextUIModeList = new List<ProcInGame.InGameUIMode>();
	public int NextUICount
	{
		get
		{
			return nextUIModeList.Count;
		}
	}

	#region Unity Function
	void OnDestroy()
	{
		nextUIModeList.Clear();
		instance = null;
		procInGame = null;
	}

	void Awake()
	{
		instance = this;

		if(MainBaseBehaviour.procMgr != null)
		{
			procInGame = MainBaseBehaviour.procMgr.getProc(eProcID.InGame) as ProcInGame;
		}
	}
	#endregion
	#region Interface

	/// <summary>
	/// Peeks without removing. An empty queue reports HideAll.
	/// </summary>
	public ProcInGame.InGameUIMode GetNextUIMode()
	{
		if(nextUIModeList.Count > 0)
		{
			return nextUIModeList[0];
		}
		return ProcInGame.InGameUIMode.HideAll;
	}

	public void AddNextUIMode(ProcInGame.InGameUIMode uiMode)
	{
		nextUIModeList.Add(uiMode);
	}


	public void ClearNextUIMode()
	{
		nextUIModeList.Clear();
	}

	// 因為是先Switch才ShowLight，所以ShowNextUIMode會在procInGame影響UI顯示前執行
	// 先記起來，等procInGame執行完後做ShowNextUImode
	public bool ShowNextUIMode()
	{
		if(nextUIModeList.Count > 0)
		{
			// Needs procInGame to have been set in Awake. Each call applies and removes one mode,
			// returning false when nothing is queued.
			procInGame.SwitchInGameUIMode(nextUIModeList[0]);
			nextUIModeList.RemoveAt(0);
			return true;
		}
		return false;
	}

	public void SetEnableShowPlayerInfo(bool enableShow)
	{
		MainBaseBehaviour.procMgr.SetPlayerInfoTweenPlay(enableShow);
	}

	public void SetPlayerInfoVisibleState(bool visibleState)
	{
		MainBaseBehaviour.procMgr.SetPlayerInfoVisible(visibleState);
	}

	public void PlayItemPickUpEffect(GameEventType eventType)
	{
		MainBaseBehaviour.procMgr.PlayItemPickUpEffect(eventType);
	}

	/// <summary>
	/// Forwards directly, so this also requires procInGame to be set.
	/// </summary>
	public void UpdateBossHP(float hpValue)
	{
		procInGame.UpdateBossHP(hpValue);
	}
	#endregion
}
