// Stand-in for NGUI: controls (UIButtonColor, UIButton, UIToggle, UIProgressBar, UISlider, UIInput, UIPopupList).
using System.Collections.Generic;
using UnityEngine;

// Not abstract here, so that a placeholder object can hold one.
public class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	public float duration = 0.2f;
	protected State mState = State.Normal;

	public State state { get { return mState; } set { SetState(value, false); } }
	public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

	/// <summary>
	/// Only the state is stored. NGUI's SetState also tweens the tweenTarget's colour towards the
	/// colour of the new state, and nothing here does that.
	/// </summary>
	public virtual void SetState(State state, bool instant) { mState = state; }

	// No colours are drawn; the state is what is kept.
	public void UpdateColor(bool instant) { }

	protected virtual void OnPress(bool isPressed)
	{
		if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal, false);
	}
}

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public bool dragHighlight;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	bool mDisabled;

	public override bool isEnabled
	{
		get { return enabled && !mDisabled; }
		set
		{
			if (isEnabled == value) return;
			mDisabled = !value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		EventDelegate.Execute(onClick);
		current = null;
	}
}

public class UIToggle : UIWidgetContainer
{
	public static List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;

	public int group;
	public UIWidget activeSprite;
	public bool startsActive;
	public bool instantTween;
	public bool optionCanBeNone;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[System.NonSerialized] bool mIsActive = true;
	[System.NonSerialized] bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	public bool isChecked { get { return value; } set { this.value = value; } }

	public static UIToggle GetActiveToggle(int group)
	{
		foreach (UIToggle t in list) if (t != null && t.group == group && t.mIsActive) return t;
		return null;
	}

	protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	protected virtual void OnDisable() { list.Remove(this); }

	protected virtual void Start()
	{
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive, false);
	}

	protected virtual void OnClick()
	{
		if (enabled) value = !value;
	}

	void Set(bool state, bool notify = true)
	{
		if (!mStarted)
		{
			mIsActive = state;
			startsActive = state;
			if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
			return;
		}
		if (mIsActive == state) return;

		// Turning one toggle of a group on turns the group's others off.
		if (group != 0 && state)
		{
			foreach (UIToggle t in list.ToArray())
				if (t != this && t != null && t.group == group) t.Set(false);
		}
		mIsActive = state;
		// The sprite's alpha changes at once. NGUI's toggle tweens it unless instantTween is set,
		// so instantTween has no effect in this stub.
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;

		if (notify && current == null)
		{
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
	}
}

public class UIProgressBar : UIWidgetContainer
{
	public delegate void OnDragFinished();

	public static UIProgressBar current;

	public OnDragFinished onDragFinished;
	public Transform thumb;
	public UIWidget foregroundWidget;
	public UIWidget backgroundWidget;
	public int numberOfSteps;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	protected float mValue = 1f;

	public float value
	{
		get
		{
			if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return mValue;
		}
		set
		{
			float before = this.value;
			mValue = Mathf.Clamp01(value);
			if (before == this.value) return;
			// Only a foreground that is a UIBasicSprite gets a new fill amount. NGUI's progress
			// bar also resizes other foreground widgets and moves the thumb, and this stub leaves
			// both alone.
			if (foregroundWidget is UIBasicSprite) ((UIBasicSprite)foregroundWidget).fillAmount = this.value;
			if (current == null && gameObject.activeInHierarchy)
			{
				current = this;
				EventDelegate.Execute(onChange);
				current = null;
			}
		}
	}

	public float alpha
	{
		get { return foregroundWidget != null ? foregroundWidget.alpha : 1f; }
		set
		{
			if (foregroundWidget != null) foregroundWidget.alpha = value;
			if (backgroundWidget != null) backgroundWidget.alpha = value;
		}
	}
}

public class UISlider : UIProgressBar
{
	public float sliderValue { get { return value; } set { this.value = value; } }
}

public class UIInput : MonoBehaviour
{
	public enum InputType { Standard, AutoCorrect, Password }

	public static UIInput current;
	public static UIInput selection;

	public UILabel label;
	public InputType inputType = InputType.Standard;
	public int characterLimit;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	// Without a prefab the old-style receiver is the input's own object, where the project's forwarder sits.
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";
	string mValue = "";
	string mDefaultText = "";

	public string defaultText { get { return mDefaultText; } set { mDefaultText = value ?? ""; UpdateLabel(); } }

	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? "";
			if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
			if (mValue == v) return;
			mValue = v;
			UpdateLabel();
			if (current == null)
			{
				current = this;
				EventDelegate.Execute(onChange);
				current = null;
			}
		}
	}

	public string text { get { return value; } set { this.value = value; } }
	public bool isSelected { get { return selection == this; } set { selection = value ? this : (selection == this ? null : selection); } }

	public void Submit()
	{
		if (current != null) return;
		current = this;
		EventDelegate.Execute(onSubmit);
		GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
		if (!string.IsNullOrEmpty(functionName)) receiver.SendMessage(functionName, mValue, SendMessageOptions.DontRequireReceiver);
		current = null;
	}

	public void RemoveFocus() { if (selection == this) selection = null; }

	void UpdateLabel()
	{
		if (label == null)
		{
			UILabel[] labels = GetComponentsInChildren<UILabel>(true);
			if (labels.Length == 0) return;
			label = labels[0];
		}
		if (string.IsNullOrEmpty(mValue)) label.text = mDefaultText;
		else label.text = inputType == InputType.Password ? new string('*', mValue.Length) : mValue;
	}
}

public class UIPopupList : UIWidgetContainer
{
	public static UIPopupList current;

	// The modified copy's font that replaces every popup list's font (set by the game's font manager).
	public static Font newTrueTypeFont;

	public Font trueTypeFont;
	public int fontSize = 16;
	public UILabel textLabel;
	public List<string> items = new List<string>();
	public List<object> itemData = new List<object>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	// Without a prefab the old-style receiver is the list's own object, where the project's forwarder sits.
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";
	string mSelectedItem;
	bool mExecuting;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			mSelectedItem = value;
			if (textLabel != null) textLabel.text = value;
			if (value != null) TriggerCallbacks();
		}
	}

	public string selection { get { return value; } set { this.value = value; } }

	public object data
	{
		get { int i = items.IndexOf(mSelectedItem); return i >= 0 && i < itemData.Count ? itemData[i] : null; }
	}

	/// <summary>
	/// This is always false here, because no popup is ever shown. NGUI's property reports whether
	/// the list's popup is currently open.
	/// </summary>
	public bool isOpen { get { return false; } }

	public void Clear() { items.Clear(); itemData.Clear(); }

	public void AddItem(string text) { items.Add(text); itemData.Add(null); }
	public void AddItem(string text, object data) { items.Add(text); itemData.Add(data); }

	protected void TriggerCallbacks()
	{
		if (mExecuting) return;
		mExecuting = true;
		UIPopupList old = current;
		current = this;
		if (EventDelegate.IsValid(onChange)) EventDelegate.Execute(onChange);
		else
		{
			GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
			if (!string.IsNullOrEmpty(functionName)) receiver.SendMessage(functionName, mSelectedItem, SendMessageOptions.DontRequireReceiver);
		}
		current = old;
		mExecuting = false;
	}
}
