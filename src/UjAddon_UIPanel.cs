using UnityEngine;
using EldaTor;

/// <summary>
/// Sits on a window's panel object and hands the events its forwarders send to that window. A
/// panel with no window of its own passes them on to the nearest panel above it.
/// </summary>
public class UjAddon_UIPanel : MonoBehaviour
{
	public WndBase wnd;

	void LateUpdate()
	{
		if (wnd != null)
		{
			wnd.AddForwardEvents();
		}
	}

	public void OnNguiEvent(aNguiEvent e)
	{
		if (wnd != null)
		{
			wnd.OnNguiWndEvent(e);
			return;
		}

		Transform parent = transform.parent;
		UjAddon_UIPanel outer = parent != null ? parent.GetComponentInParent<UjAddon_UIPanel>() : null;
		if (outer != null)
		{
			outer.OnNguiEvent(e);
		}
	}
}
