using UnityEngine;

/// <summary>
/// One NGUI event as a window receives it: what happened, on which object, and the event's value
/// (the press state for onPress, the delta for onDrag, the selection for onSelect and
/// onSelectionChange; null for a click).
/// </summary>
public class aNguiEvent
{
	public NguiEventType eventType;
	public GameObject fromGameObj;
	public object value;

	public aNguiEvent(GameObject from, NguiEventType type)
	{
		fromGameObj = from;
		eventType = type;
	}
}
