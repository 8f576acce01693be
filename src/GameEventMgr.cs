/*
 * Holds one GameEventProcessor per map area, indexed by area, and drives their lifecycle.
 * LoadAllEvents fills the array from the map area transforms and queues event names with
 * EventLoader; RegisterAllEventResource and the LoadRegistedResource coroutine register and load
 * models, effects, audio and icons while moving the loading bar. Per-area calls then prepare,
 * start, continue and dispose events. Most accessors check the index through CheckEventIndex, so
 * calls before loading or out of range return null or false, or do nothing. Awake sets the static
 * instance and OnDestroy clears it.
 */
using System.Collections;
using UnityEngine;

public class GameEventMgr : MonoBehaviour
{
	private static GameEventMgr _instance;
	public static GameEventMgr Instance
	{
		get { return _instance; }
	}

	/// <summary>
	/// True only once the processor array exists and EventLoader has finished.
	/// </summary>
	public bool AllEventsLoadFinished
	{
		get
		{
			if (_eventProcessors == null)
			{
				return false;
			}
			return EventLoader.Instance.IsLoadFinish;
		}
	}

	private void OnDestroy()
	{
		if (_eventProcessors != null)
		{
			for (var i = 0; i < _eventProcessors.Length; i++)
			{
				_eventProcessors[i] = null;
			}

			_eventProcessors = null;
		}

		_instance = null;
	}

	private void Awake()
	{
		_instance = this;
		enabled = false;
	}

	public void DisposeResource()
	{
		if (_eventProcessors != null)
		{
			for (var i = 0; i < _eventProcessors.Length; i++)
			{
				if (_eventProcessors[i] != null)
				{
					_eventProcessors[i].disposeResource();
				}
			}
		}
		GameEventResource.ReleaseStaticResource();
	}

	public GameEventProcessor GetEventProcessor(int areaIndex)
	{
		if (!CheckEventIndex(areaIndex))
		{
			return null;
		}
		return _eventProcessors[areaIndex];
	}

	/// <summary>
	/// An event named "None" marks an area with no event; an invalid index or an empty slot gives
	/// false.
	/// </summary>
	public bool IsEventEmptyInArea(int areaIndex)
	{
		if (!CheckEventIndex(areaIndex))
		{
			return false;
		}
		return _eventProcessors[areaIndex] != null && _eventProcessors[areaIndex].eventName == "None";
	}

	/// <summary>
	/// The array covers every area, but slots below startIndex stay null; every area from
	/// startIndex on must carry a GameEventProcessor. Names are queued only when not "None" and no
	/// GameTestSetting exists.
	/// </summary>
	public void LoadAllEvents(int startIndex, Transform[] mapAreas)
	{
		int length = mapAreas.Length;
		_eventProcessors = new GameEventProcessor[length];
		for (int i = startIndex; i < length; ++i)
		{
			_eventProcessors[i] = mapAreas[i].GetComponent<GameEventProcessor>();
			_eventProcessors[i].SetEventInfo(i);
			if (_eventProcessors[i].eventName != "None"
				&& GameTestSetting.Instance == null)
			{
				// game test setting instance exists, means we are using editor to test, so we'll NOT load anything
				EventLoader.Instance.register(_eventProcessors[i].eventName);
			}
		}
		EventLoader.Instance.startLoad();
	}

	public void RegisterAllEventResource()
	{
		// Magic 21 is the one GameEventClipMgr plays when continuing a battle.
		MagicPlayer.RegisterMagic(21);// revive 
		MagicPlayer.RegisterMagic(31);
		MagicPlayer.RegisterMagic(9015);
		MagicPlayer.RegisterMagic(170);
		for (int i = 0; i < _eventProcessors.Length; i++)
		{
			if (_eventProcessors[i] != null)
			{
				_eventProcessors[i].RegisterEventResource();
			}
		}
	}
    
	/// <summary>
	/// Disposes old models, starts the loaders, creates a generator for each queued model and polls
	/// every frame until all report ConfigReady. It then cleans up, restarts the loaders and waits
	/// for effects, audio and icons in turn, moving the bar from 0.6 to 0.9.
	/// </summary>
	public IEnumerator LoadRegistedResource()
	{
		ChaModelGenerator.DisposeAllResource();
		yield return 0;
		UFXObjectLoader.Instance.startLoad();
		GameAudioLoader.Instance.startLoad();
		IconLoader.Instance.startLoad();
		var modelGeneratorList = new System.Collections.Generic.List<ChaModelGenerator>();

		for(int i = 0; i < GameEventResource.AllChaModelNeedLoadList.Count; i ++)
		{
			ChaModelGenerator generator = ChaModelGenerator.CreateWithDataID(GameEventResource.AllChaModelNeedLoadList [i], true);
			generator.RegistResourcesInExploreMode(false);
			modelGeneratorList.Add(generator);
		}


		int tempIndex = 0;
		bool allChaModelLoadFinished = false;
		while (!allChaModelLoadFinished)
		{
			allChaModelLoadFinished = true;
			tempIndex = 0;
			while (tempIndex < modelGeneratorList.Count)
			{
				if (!modelGeneratorList[tempIndex].ConfigReady)
				{
					allChaModelLoadFinished = false;
				}
				tempIndex++;
			}
			yield return 0;
		}

		EldaTor.MainBaseBehaviour.procMgr.SetLoadingBarValue(0.6f);
		ChaModelGenerator.RemoveUnusedAnimFromChaBase();
		GameEventResource.ClearChaRegistData();
		ChaModelGenerator.DisposeAbFetcher();
		GameAudioLoader.Instance.startLoad();
		UFXObjectLoader.Instance.startLoad();
		IconLoader.Instance.startLoad();
		while (!UFXObjectLoader.Instance.IsLoadFinish)
		{
			yield return 0;
		}
		EldaTor.MainBaseBehaviour.procMgr.SetLoadingBarValue(0.7f);
		while (!GameAudioLoader.Instance.IsLoadFinish)
		{
			yield return 0;
		}
		EldaTor.MainBaseBehaviour.procMgr.SetLoadingBarValue(0.8f);
		while (!IconLoader.Instance.IsLoadFinish)
		{
			yield return 0;
		}

		UFXObjectLoader.Instance.prePlayEvent += GameEventResource.PrePlaySItem;
		UFXObjectLoader.Instance.prePlayEvent += CommonEffectMgr.Instance.PrePlayEffect;

		UFXObjectLoader.Instance.PrePlayUFX();
		EldaTor.MainBaseBehaviour.procMgr.SetLoadingBarValue(0.9f);
		yield return new WaitForSeconds(0.1f);
       
		Mars.UjUtils.MemFree(Mars.UjUtils.eMemFree.Normal);
	}

	public void PrepareEventResource(int areaIndex)
	{
        // Unlike the other per-area calls, this one checks the array and slot directly rather than
        // through CheckEventIndex.
        if (_eventProcessors != null 
			&& areaIndex < _eventProcessors.Length 
			&& _eventProcessors[areaIndex] != null)
      {
            _eventProcessors[areaIndex].PrepareEventResource();
      }
	}
	
    public void StartEvent(int areaIndex)
    {
        if (!CheckEventIndex(areaIndex))
            return;
        if (_eventProcessors[areaIndex] != null)
            _eventProcessors[areaIndex].GameEventStart();
    }
    
	public void ContinueBattle(int areaIndex)
	{
		if (!CheckEventIndex(areaIndex))
			return;
		if (_eventProcessors[areaIndex] != null)
			_eventProcessors[areaIndex].ContinueBattle();
	}

	public void DisposeEventResource(int eventIndex)
    {
        if (!CheckEventIndex(eventIndex))
            return;
        if (_eventProcessors[eventIndex] != null)
            _eventProcessors[eventIndex].disposeResource();
    }

	/// <summary>
	/// A valid index only proves the slot exists; the processor in it may still be null.
	/// </summary>
	private bool CheckEventIndex(int eventIndex)
	{
		if (_eventProcessors == null)
		{
			return false;
		}
		if (eventIndex >= _eventProcessors.Length || eventIndex < 0)
		{
			return false;
		}
		return true;
	}

	#region Field

	private GameEventProcessor[] _eventProcessors;

	#endregion
}
