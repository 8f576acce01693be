// Stand-in for NGUI: layout (UIGrid, UITable, UIScrollView, UIDragScrollView, SpringPanel, UIDraggableCamera, UIDragCamera, UIViewport).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool animateSmoothly;
	public bool hideInactive = true;
	public bool keepWithinPanel;
	protected bool mReposition;

	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	public List<Transform> GetChildList()
	{
		List<Transform> list = NGUITools.ChildList(transform, hideInactive);
		if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		return list;
	}

	protected virtual void Start()
	{
		Reposition();
		enabled = false;
	}

	protected virtual void Update()
	{
		if (mReposition) Reposition();
		enabled = false;
	}

	// Places the children cell by cell from the grid's origin, maxPerLine to a line (0: one line).
	public virtual void Reposition()
	{
		// animateSmoothly, keepWithinPanel and the Custom sorting are ignored here, so children
		// jump straight to their cells. NGUI's grid springs them into place when animateSmoothly
		// is set.
		mReposition = false;
		int x = 0, y = 0;
		foreach (Transform t in GetChildList())
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UITable : UIWidgetContainer
{
	public enum Direction { Down, Up }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public int columns;
	public Direction direction = Direction.Down;
	public Sorting sorting = Sorting.None;
	public bool hideInactive = true;
	public bool keepWithinPanel;
	public Vector2 padding = Vector2.zero;
	protected bool mReposition;

	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	public List<Transform> GetChildList()
	{
		List<Transform> list = NGUITools.ChildList(transform, hideInactive);
		// Only Alphabetic sorting is applied. NGUI's table also sorts by position for Horizontal
		// and Vertical and uses a custom comparer for Custom, while here those leave the children
		// in hierarchy order.
		if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}

	protected virtual void Start()
	{
		Reposition();
		enabled = false;
	}

	protected virtual void Update()
	{
		if (mReposition) Reposition();
		enabled = false;
	}

	// Rows of `columns` children (0: one column); each cell is as large as the child's widgets.
	public virtual void Reposition()
	{
		mReposition = false;
		List<Transform> children = GetChildList();
		int cols = columns > 0 ? columns : 1;
		float rowStart = 0f;
		for (int i = 0; i < children.Count; i += cols)
		{
			float x = 0f, rowHeight = 0f;
			for (int c = i; c < i + cols && c < children.Count; ++c)
			{
				Transform t = children[c];
				Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t, t);
				float top = direction == Direction.Down ? -rowStart - padding.y - b.max.y : rowStart + padding.y - b.min.y;
				t.localPosition = new Vector3(x + padding.x - b.min.x, top, t.localPosition.z);
				x += b.size.x + padding.x * 2f;
				rowHeight = Mathf.Max(rowHeight, b.size.y);
			}
			rowStart += rowHeight + padding.y * 2f;
		}
	}
}

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
	public enum DragEffect { None, Momentum, MomentumAndSpring }
	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public bool restrictWithinPanel = true;
	public bool disableDragIfFits;
	public bool smoothDragStart = true;
	public float momentumAmount = 35f;
	public Vector2 customMovement = new Vector2(1f, 0f);
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	public OnDragNotification onMomentumMove;
	public OnDragNotification onStoppedMoving;

	protected Transform mTrans;
	protected UIPanel mPanel;
	protected Vector3 mMomentum = Vector3.zero;
	protected Bounds mBounds;
	protected bool mCalculatedBounds;

	public UIPanel panel { get { return mPanel; } }
	public bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); } }
	public bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); } }
	public Vector3 currentMomentum { get { return mMomentum; } set { mMomentum = value; } }

	public virtual Bounds bounds
	{
		get
		{
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				mBounds = NGUIMath.CalculateRelativeWidgetBounds(mTrans, mTrans);
			}
			return mBounds;
		}
	}

	protected virtual void Awake()
	{
		mTrans = transform;
		mPanel = GetComponent<UIPanel>();
		if (mPanel.clipping == UIDrawCall.Clipping.None)
		{
			mPanel.clipping = UIDrawCall.Clipping.ConstrainButDontClip;
			// A scroll view from a blank placeholder gets a screen-sized view so that its rows are laid out.
			if (mPanel.baseClipRegion.z == 0f && mPanel.baseClipRegion.w == 0f)
				mPanel.baseClipRegion = new Vector4(0f, 0f, Screen.width, Screen.height);
		}
	}

	public void DisableSpring()
	{
		foreach (SpringPanel sp in GetComponents<SpringPanel>()) sp.enabled = false;
	}

	public virtual void UpdateScrollbars(bool recalculateBounds)
	{
		// Only the cached bounds are marked stale. NGUI's method also sets the attached scroll
		// bars' values from the content's position, and here horizontalScrollBar and
		// verticalScrollBar are never updated.
		if (recalculateBounds) mCalculatedBounds = false;
	}

	// x and y run from 0 (left, top) to 1 (right, bottom) of the content; the view's centre moves there.
	public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		if (mPanel == null) Awake();
		Bounds b = bounds;
		Vector4 clip = mPanel.finalClipRegion;
		float cx = Mathf.Lerp(b.min.x + clip.z * 0.5f, b.max.x - clip.z * 0.5f, x);
		float cy = Mathf.Lerp(b.max.y - clip.w * 0.5f, b.min.y + clip.w * 0.5f, y);
		if (b.size.x <= clip.z) cx = b.center.x;
		if (b.size.y <= clip.w) cy = b.center.y;
		Vector3 relative = new Vector3(canMoveHorizontally ? clip.x - cx : 0f, canMoveVertically ? clip.y - cy : 0f, 0f);
		Shift(relative);
		if (updateScrollbars) UpdateScrollbars(false);
	}

	public void ResetPosition()
	{
		mCalculatedBounds = false;
		SetDragAmount(0f, 0f, false);
		SetDragAmount(0f, 0f, true);
	}

	// Moves the content by `relative`: the panel moves and its clip offset moves back, so the view stays put.
	public virtual void MoveRelative(Vector3 relative)
	{
		if (mPanel == null) Awake();
		Shift(relative);
		UpdateScrollbars(false);
	}

	void Shift(Vector3 relative)
	{
		mTrans.localPosition += relative;
		Vector2 co = mPanel.clipOffset;
		co.x -= relative.x;
		co.y -= relative.y;
		mPanel.clipOffset = co;
	}
}

public class UIDragScrollView : MonoBehaviour
{
	/// <summary>
	/// The field is all there is. NGUI's component forwards the object's press, drag and scroll
	/// events to the scroll view, but this one has no handlers, so dragging it moves nothing.
	/// </summary>
	public UIScrollView scrollView;
}

// Moves its panel towards `target` on the frame loop, then calls onFinished.
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public static SpringPanel current;

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;
	[System.NonSerialized] UIPanel mPanel;
	[System.NonSerialized] UIScrollView mDrag;
	[System.NonSerialized] bool mBegun;

	protected virtual void Update()
	{
		// A spring that Begin never started (one a placeholder made up) stays idle.
		if (!mBegun) { enabled = false; return; }
		Transform t = transform;
		Vector3 before = t.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * RealTime.deltaTime));
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done) after = target;
		t.localPosition = after;
		Vector3 offset = after - before;
		if (mPanel != null)
		{
			Vector2 co = mPanel.clipOffset;
			co.x -= offset.x;
			co.y -= offset.y;
			mPanel.clipOffset = co;
		}
		if (mDrag != null) mDrag.UpdateScrollbars(false);
		if (done)
		{
			enabled = false;
			mBegun = false;
			if (onFinished != null)
			{
				current = this;
				onFinished();
				current = null;
			}
		}
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = null;
		foreach (SpringPanel s in go.GetComponents<SpringPanel>()) { sp = s; break; }
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		foreach (UIPanel p in go.GetComponents<UIPanel>()) { sp.mPanel = p; break; }
		foreach (UIScrollView d in go.GetComponents<UIScrollView>()) { sp.mDrag = d; break; }
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.mBegun = true;
		sp.enabled = true;
		return sp;
	}
}

public class UIDraggableCamera : MonoBehaviour
{
	public Transform rootForBounds;
	public Vector2 scale = Vector2.one;
	public float scrollWheelFactor;
	public bool smoothDragStart = true;
}

public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;
}

public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// Only the fields are kept. NGUI's viewport sets its camera's rect and size from the two
	/// corners every frame, and no camera is changed here.
	/// </summary>
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;
}
