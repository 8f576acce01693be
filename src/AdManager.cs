/*
 * Holds the free video count and the next video time, and raises the ad timer notice on
 * PlayerData's shared updater.
 */
using UnityEngine;

public class AdManager
{
	public static bool loadedRewarded = false;
	// ProcHome listens for ON_UPDATE_AD_TIME on PlayerData's updater, so the timer is raised there.
	private GameDataUpdater _gameDataUpdater { get { return PlayerData.instance.gameDataUpdater; } }

	private int _videoFreeCount = 0;
	private uint _videoNextTime = 0;
	
	public GameDataUpdater gameDataUpdater
	{
		get
		{
			return _gameDataUpdater;
		}
	}

	public int videoFreeCount
	{
		get
		{
			return _videoFreeCount;
		}
		set
		{
			_videoFreeCount = value;
		}
	}

	public uint videoNextTime
	{
		get
		{
			return _videoNextTime;
		}
		set
		{
			_videoNextTime = value;
		}
	}

	/// <summary>
	/// Notifies with a null argument, so listeners for this event must not expect a list.
	/// </summary>
	public void checkTime() {
		_gameDataUpdater.notify(eGameDataUpdate.ON_UPDATE_AD_TIME, null);
	}
}
