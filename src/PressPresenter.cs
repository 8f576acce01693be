/*
 * Runs a callback only after a press has lasted sec seconds. press hands onPresent, sec and args
 * to Main.Instance.IkRegInvoke under one shared ID, and ignores new presses while that ID is
 * registered, so the first pending press wins. Scrolling or starting a drag cancels the pending
 * press. A sec of 0 or less runs the callback at once.
 */
using Mars;
using Mars.NetLibBehaviour;
using UnityEngine;

public class PressPresenter
{
	public delegate void Present_Func(object args);

	private const string IK_ID = "PressPresenter";

	private static Present_Func _func;

	private static bool _isPressed;

	public static void press(Present_Func func, object args, float sec = 0.5f)
	{
		if (!Main.Instance.IkContain("PressPresenter"))
		{
			if (sec > 0f)
			{
				Main.Instance.IkRegInvoke(new RegInvokeData("PressPresenter", sec, onPresent, args));
				_func = func;
			}
			else
			{
				_func = func;
				onPresent(args);
			}
		}
	}

	public static void cancel()
	{
		if (Main.Instance.IkContain("PressPresenter"))
		{
			Main.Instance.IkUnRegInvoke("PressPresenter");
		}
	}

	public static bool checkPressed()
	{
		bool result = _isPressed;
		// Reading clears the flag, so each firing of onPresent is reported to exactly one
		// checkPressed call.
		_isPressed = false;
		return result;
	}

	private static void onPresent(object args)
	{
		_isPressed = true;
		_func(args);
		cancel();
	}

	public static void NGUIonScrollEvent(GameObject go, float delta)
	{
		cancel();
	}

	public static void NGUIonDragStartEvent(GameObject go)
	{
		cancel();
	}
}
