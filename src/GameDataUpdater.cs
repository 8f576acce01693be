/*
 * Keeps one combined delegate per eGameDataUpdate. Register adds a handler to it, Unregister takes
 * one out and drops the key once none remain, and notify calls the combined delegate with the
 * event and its argument list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Local data-change events: handlers register per eGameDataUpdate and notify calls every handler
/// registered for that event.
/// </summary>
public class GameDataUpdater
{
	Dictionary<eGameDataUpdate, Action<eGameDataUpdate, ArrayList>> _handlers = new Dictionary<eGameDataUpdate, Action<eGameDataUpdate, ArrayList>>();

	public void Register(eGameDataUpdate eventName, Action<eGameDataUpdate, ArrayList> handler)
	{
		Action<eGameDataUpdate, ArrayList> current = null;
		_handlers.TryGetValue(eventName, out current);
		// TryGetValue leaves current null for a new key, and null plus a handler gives just that
		// handler.
		_handlers[eventName] = current + handler;
	}

	public void Unregister(eGameDataUpdate eventName, Action<eGameDataUpdate, ArrayList> handler)
	{
		Action<eGameDataUpdate, ArrayList> current = null;
		if (!_handlers.TryGetValue(eventName, out current))
			return;
		// Only the last matching registration is taken off, so a handler registered twice is still
		// called once.
		current -= handler;
		if (current == null)
			_handlers.Remove(eventName);
		else
			_handlers[eventName] = current;
	}

	public void notify(eGameDataUpdate eventName, ArrayList args)
	{
		Action<eGameDataUpdate, ArrayList> current = null;
		if (_handlers.TryGetValue(eventName, out current) && current != null)
			current(eventName, args);
	}
}
