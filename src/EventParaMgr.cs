/*
 * Keeps event parameter objects in a lazily created shared instance, so code can add them and
 * later take them out by event ID; each lookup removes what it returns.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventParaMgr
{
	private static EventParaMgr _instance;

	private List<EventParaBase> eventParaList = new List<EventParaBase>();

	public static EventParaMgr Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new EventParaMgr();
			}
			return _instance;
		}
	}

	public void Dispose()
	{
		eventParaList.Clear();
		// Clearing the field makes the next Instance access build a new, empty manager.
		_instance = null;
	}

	public void AddEventPara(EventParaBase eventPara)
	{
		eventParaList.Add(eventPara);
	}

	public EventParaBase GetEventPara(int eventID)
	{
		EventParaBase result = null;
		for (int i = 0; i < eventParaList.Count; i++)
		{
			if (eventParaList[i].eventID == eventID)
			{
				result = eventParaList[i];
				// With duplicate IDs, the earliest added entry is returned and the others stay
				// queued for later calls; the break stops the loop right after the removal.
				eventParaList.RemoveAt(i);
				break;
			}
		}
		return result;
	}
}
