using UnityEngine;

/// <summary>
/// Forwards the NGUI messages of its object, as its flags allow, to the UjAddon_UIPanel of
/// panelGameobj; without one, to the nearest UjAddon_UIPanel above it. The event names fromGameObj
/// when that is set, else this object.
/// </summary>
public class UjAddon_ForwardEvents : MonoBehaviour
{
	public GameObject panelGameobj;
	// Set only from code (a clone names itself), so a prefab copy never carries another object's.
	[System.NonSerialized]
	public GameObject fromGameObj;

	public bool onClick = true;
	public bool onPress = true;
	public bool onDrag = true;
	public bool onDoubleClick = false;
	public bool onSelect = false;
	public bool onSubmit = true;
	public bool onSelectionChange = false;

	void Start()
	{
		// An input tells of a new value through its onChange list only.
		foreach (UIInput input in GetComponents<UIInput>())
		{
			EventDelegate.Add(input.onChange, OnInputChange);
		}
	}

	void OnClick() { Forward(onClick, NguiEventType.onClick, null); }
	void OnPress(bool isPressed) { Forward(onPress, NguiEventType.onPress, isPressed); }
	void OnDrag(Vector2 delta) { Forward(onDrag, NguiEventType.onDrag, delta); }
	void OnDoubleClick() { Forward(onDoubleClick, NguiEventType.onDoubleClick, null); }
	void OnSelect(bool selected) { Forward(onSelect, NguiEventType.onSelect, selected); }
	void OnSubmit() { Forward(onSubmit, NguiEventType.onSubmit, null); }
	void OnSelectionChange(string item) { Forward(onSelectionChange, NguiEventType.onSelectionChange, item); }
	void OnInputChange() { Forward(onSelectionChange, NguiEventType.onSelectionChange, UIInput.current != null ? UIInput.current.value : null); }

	private void Forward(bool on, NguiEventType type, object value)
	{
		if (!on)
		{
			return;
		}

		UjAddon_UIPanel panel = null;
		if (panelGameobj != null)
		{
			UjAddon_UIPanel[] panels = panelGameobj.GetComponents<UjAddon_UIPanel>();
			if (panels.Length > 0)
			{
				panel = panels[0];
			}
		}
		if (panel == null)
		{
			panel = GetComponentInParent<UjAddon_UIPanel>();
		}
		if (panel == null)
		{
			return;
		}

		aNguiEvent e = new aNguiEvent(fromGameObj != null ? fromGameObj : gameObject, type);
		e.value = value;
		panel.OnNguiEvent(e);
	}
}
