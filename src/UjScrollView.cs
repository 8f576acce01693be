/*
 * Scrolls a long or looping list on an NGUI panel by reusing a small pool of item transforms.
 * Reposition must run first: it splits the clip region into mRows pooled lines (visible lines plus
 * one) of mCols items and builds or collects the pool. SetContent then sets the item count and
 * content bounds, places the panel and binds the pool through the item callback. As the panel
 * moves, the UpdateScrollbars and SetDragAmount overrides call OnContentChanged, which rebinds
 * only newly exposed lines and, when looping, shifts the view by a block. With snapping on, a
 * finished drag springs to a whole line and reports the aligned item.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("NGUI/UI/UJ Scroll View")]
[RequireComponent(typeof(UIPanel))]
public class UjScrollView : UIScrollView
{
	/// <summary>
	/// Receives a pooled transform and its data index; Reposition passes -1 for each newly created
	/// pooled object.
	/// </summary>
	public delegate void OnItemUpdate(Transform obj, int index);

	public bool looping = false;

	public UIWidget backgroundWidget;

	public GameObject templateObject;
	/// <summary>
	/// When above zero, caps the number of items placed across each line.
	/// </summary>
	public int maxPerLine = 0;
	public float cellWidth = 200;
	public float cellHeight = 200;
	public float paddingLeft = 0;
	public float paddingTop = 0;
	/// <summary>
	/// Zero disables the curve; the sign picks which way lines bend and smaller magnitudes give a
	/// larger, flatter radius.
	/// </summary>
	[Range(-1, 1)]
	public float curvePeak = 0.0f;
	[Range(-1, 1)]
	public float curveOffset = 0.0f;
	/// <summary>
	/// Zero disables snapping; otherwise it is the fraction of a cell a drag must pass to leave the
	/// last snapped line.
	/// </summary>
	[Range(0, 0.5f)]
	public float alignThreshold;
	public OnItemUpdate onItemAligned;
	public float alignStrength = 8;

	/// <summary>
	/// Pool of item transforms; the item for data index d is always mObjs[d % mObjs.Length].
	/// </summary>
	protected Transform[] mObjs;
	/// <summary>
	/// -1 means not set up; in looping mode it is the virtual count of three blocks of mRows*mCols
	/// items.
	/// </summary>
	protected int mItemCount = -1;
	/// <summary>
	/// Items across one line; mRows counts pooled lines along the scroll axis.
	/// </summary>
	protected int mCols = 0;
	protected int mRows = 0;
	protected int mTotalRows = 0;
	/// <summary>
	/// First line currently bound to the pool.
	/// </summary>
	protected int mCurrentRow = 0;
	/// <summary>
	/// Real item count in looping mode, 0 otherwise.
	/// </summary>
	protected int mLoopCount = 0;
	/// <summary>
	/// Added to a virtual index, modulo mLoopCount, to get the real data index.
	/// </summary>
	protected int mLoopIndex = 0;
	protected int mLastDraggedRow = 0;
	protected float mOffsetLeft = 0;
	protected float mOffsetTop = 0;
	/// <summary>
	/// Signed arc radius from Reposition; 0 means no curve.
	/// </summary>
	protected float mCurveRadius = 0;
	protected float mCurveOffset = 0;
	protected OnItemUpdate onItemUpdate;

	static void defaultUpdater(Transform obj, int index) {}

	/// <summary>
	/// Does nothing but clear mItemCount if Reposition has not produced a positive mRows.
	/// </summary>
	public void SetContent(int count, OnItemUpdate setter = null, bool keepPostiton = false)
	{
		mItemCount = -1;
		if (mRows <= 0) return;
		if (count < 0) count = 0;
		if (setter == null) setter = defaultUpdater;
		onItemUpdate = setter;

		// Looping starts in the middle block. With mRows 5, mCols 2 and 25 items: mItemCount 30,
		// mCurrentRow 4, mLoopIndex 15, so virtual index 10 maps to (10+15)%25 = 0.
		if (looping && count > 0)
		{
			keepPostiton = false;
			mLoopCount = count;
			mCurrentRow = mRows - 1;
			mLastDraggedRow = mRows;
			mItemCount = mRows * mCols * 3;
			mLoopIndex = mLoopCount - mRows * mCols;
			// A count smaller than a block makes the offset negative; with 4 items it is -6,
			// wrapped to 4 - 6%4 = 2, so virtual index 10 still maps to 0.
			if (mLoopIndex < 0) mLoopIndex = mLoopCount - (-mLoopIndex) % mLoopCount;
		}
		else
		{
			mLoopCount = 0;
			mCurrentRow = 0;
			mLastDraggedRow = 0;
			mItemCount = count;
		}
		// Ceiling division: 25 items in 2 columns need 13 lines.
		mTotalRows = (mItemCount + mCols - 1) / mCols;

		var v = Vector2.zero;
		Vector3 center = Vector3.zero;
		Vector3 size = Vector3.zero;

		var sp = mPanel.baseClipRegion;
		if (this.movement == Movement.Horizontal)
		{
			// Soft clipping narrows the usable area by the softness on both sides.
			if (mPanel.clipping == UIDrawCall.Clipping.SoftClip)
				sp.z -= mPanel.clipSoftness.x + mPanel.clipSoftness.x;
			// Centres the first line half a cell inside the clip's leading edge: clip x 0, width
			// 600 and cell 200 give -200. The cross axis centres the mCols cells on the clip
			// centre.
			mOffsetLeft = sp.x - (sp.z - cellWidth) * 0.5f + paddingLeft;
			mOffsetTop = sp.y + (mCols - 1) * cellHeight * 0.5f - paddingTop;

			// Longer content extends the bounds only past the trailing edge: 1000 of content in a
			// 600 view gives centre 200, spanning -300 to 700.
			float cw = cellWidth * mTotalRows;
			float l = cw - sp.z;
			if (l > 0)
			{
				size.x = cw;
				center.x = sp.x + l * 0.5f;
			}
			else
			{
				size.x = sp.z;
				center.x = sp.x;
			}
			center.y = sp.y;
			size.y = sp.w;

			// Looping skips the first block so the view opens on the middle one.
			if (mLoopCount != 0) v.x = mRows * cellWidth;
		}
		else
		{
			if (mPanel.clipping == UIDrawCall.Clipping.SoftClip)
				sp.w -= mPanel.clipSoftness.y + mPanel.clipSoftness.y;
			mOffsetTop = sp.y + (sp.w - cellHeight) * 0.5f - paddingTop;
			mOffsetLeft = sp.x - (mCols - 1) * cellWidth * 0.5f + paddingLeft;
			
			float ch = cellHeight * mTotalRows;
			float t = ch - sp.w;
			if (t > 0)
			{
				size.y = ch;
				center.y = sp.y - t * 0.5f;
			}
			else
			{
				size.y = sp.w;
				center.y = sp.y;
			}
			center.x = sp.x;
			size.x = sp.z;

			if (mLoopCount != 0) v.y = -(mRows * cellHeight);
		}
		// Marks the bounds as calculated so the base class uses this rectangle instead of
		// measuring the pooled children.
		mCalculatedBounds = true;
		mBounds = new Bounds(center, size);

		DisableSpring();

		var co = mPanel.clipOffset;
		// Pulls a kept position back inside the new bounds: offset 500, content 800, view 600
		// gives an overflow of 300 that moves the panel back by 300.
		if (keepPostiton)
		{
			var pos = mTrans.localPosition;
			if (this.movement == Movement.Horizontal)
			{
				if (co.x < 0)
				{
					pos.x += co.x;
				}
				else
				{
					float d = co.x - size.x + sp.z;
					if (d > 0) pos.x += d;
				}
				if (mPanel.clipping == UIDrawCall.Clipping.SoftClip)
					co.x -= mPanel.clipSoftness.x;
				mCurrentRow = Mathf.FloorToInt(co.x / cellWidth);
			}
			else
			{
				if (co.y > 0)
				{
					pos.y += co.y;
				}
				else
				{
					float d = co.y + size.y - sp.w;
					if (d < 0) pos.y += d;
				}
				if (mPanel.clipping == UIDrawCall.Clipping.SoftClip)
					co.y += mPanel.clipSoftness.y;
				mCurrentRow = Mathf.FloorToInt(-co.y / cellHeight);
			}
			// Clamped so a full pool window of mRows lines still fits within the content.
			if (mCurrentRow > mTotalRows-mRows) mCurrentRow = mTotalRows-mRows;
			if (mCurrentRow < 0) mCurrentRow = 0;
			mLastDraggedRow = mCurrentRow;
			if (pos != mTrans.localPosition)
				SpringPanel.Begin(mPanel.gameObject, pos, 13f);
		}
		else if (co != v)
		{
			var pos = mTrans.localPosition;
			pos.x += co.x - v.x;
			pos.y += co.y - v.y;
			mPanel.clipOffset = v;
			mTrans.localPosition = pos;
		}

		UpdateContent();

		// Calls the base directly so the override's OnContentChanged does not run again straight
		// after UpdateContent.
		base.UpdateScrollbars(false);
		if (alignThreshold != 0 && mItemCount > 0) OnContentAligned();

		size.x -= Mathf.Abs(sp.x);
		size.y -= Mathf.Abs(sp.y);
		center.x -= sp.x * 0.5f;
		center.y += sp.y * 0.5f;

		backgroundWidget.transform.localPosition = center;
		var bw = Mathf.FloorToInt(size.x);
		var bh = Mathf.FloorToInt(size.y);
		// A collapsed or negative size hides the background instead of giving it zero dimensions.
		if (bw <= 0 || bh <= 0)
		{
			if (backgroundWidget.gameObject.activeSelf)
				backgroundWidget.gameObject.SetActive(false);
			return;
		}
		if (!backgroundWidget.gameObject.activeSelf)
			backgroundWidget.gameObject.SetActive(true);
		backgroundWidget.SetDimensions(bw, bh);

	}

	/// <summary>
	/// Returns before SetContent has run; otherwise rebinds the whole pool window and reapplies the
	/// curve.
	/// </summary>
	public void UpdateContent(OnItemUpdate updater = null)
	{
		if (mItemCount < 0) return;
		if (updater == null) updater = onItemUpdate;
		UpdateContentWithRange(mCurrentRow, mCurrentRow + mRows, updater);
		UpdatePositionWithCurve();
	}

	/// <summary>
	/// Binds lines from startIdx inclusive to endIdx exclusive; pos starts one cell back because
	/// each loop step advances it first.
	/// </summary>
	void UpdateContentWithRange(int startIdx, int endIdx, OnItemUpdate updater)
	{
		var pos = Vector3.zero;
		bool hor = this.movement == Movement.Horizontal;

		if (hor) pos.x = mOffsetLeft + (startIdx - 1) * cellWidth;
		else     pos.y = mOffsetTop  - (startIdx - 1) * cellHeight;

		int dataIdx = startIdx * mCols;
		while (++startIdx <= endIdx)
		{
			if (hor)
			{
				pos.x += cellWidth;
				pos.y = mOffsetTop;
			}
			else
			{
				pos.y -= cellHeight;
				pos.x = mOffsetLeft;
			}
			for (int i = 0; i < mCols; ++i, ++dataIdx)
			{
				// A window of mRows lines needs mRows*mCols distinct objects, so the modulo never
				// lets two visible items share one; with a pool of 10, data index 13 uses
				// mObjs[3].
				int objIdx = dataIdx % mObjs.Length;
				var obj = mObjs[objIdx];
				// Cells past the end of the data are hidden, which fills out a partial last line.
				if (dataIdx >= mItemCount)
				{
					obj.gameObject.SetActive(false);
					continue;
				}
				obj.localPosition = pos;
				obj.gameObject.SetActive(true);

				if (mLoopCount != 0)
					updater.Invoke(obj, (dataIdx + mLoopIndex) % mLoopCount);
				else
					updater.Invoke(obj, dataIdx);

				if (hor) pos.y -= cellHeight;
				else     pos.x += cellWidth;
			}
		}
	}

	/// <summary>
	/// Moves each visible line's cross-axis position onto a circle: offset = R - sqrt(R^2 - d^2), d
	/// being distance from the view centre. With R 500 and d 300 the line shifts by 100; a negative
	/// R flips the direction. Lines beyond reach keep their grid position.
	/// </summary>
	void UpdatePositionWithCurve()
	{
		if (mCurveRadius == 0) return;
		var pos = Vector3.zero;
		var sp = mPanel.baseClipRegion;
		bool isUp = (mCurveRadius < 0);
		bool isHor = (this.movement == Movement.Horizontal);

		if (isHor)
		{
			sp.x += mPanel.clipOffset.x;
			// Half the view plus half a cell is the farthest a visible line's centre can be from
			// the view centre.
			sp.z = (sp.z + cellWidth) * 0.5f;
		}
		else
		{
			sp.y += mPanel.clipOffset.y;
			sp.w = (sp.w + cellHeight) * 0.5f;
		}
		float r2 = mCurveRadius * mCurveRadius;

		int i = 0;
		while (i < mObjs.Length)
		{
			var obj = mObjs[i];
			if (!obj.gameObject.activeSelf)
			{
				// Objects are walked one line (mCols objects) at a time.
				i += mCols;
				continue;
			}
			if (isHor)
			{
				var opos = obj.localPosition;
				float x = opos.x;
				pos.x = x;
				x -= sp.x;
				if (Mathf.Abs(x) > sp.z)
				{
					i += mCols;
					continue;
				}
				x -= mCurveOffset;
				x = r2 - x * x;
				if (x < 0)
				{
					i += mCols;
					continue;
				}
				if (isUp)
					pos.y = mOffsetTop + mCurveRadius + Mathf.Sqrt(x);
				else
			        pos.y = mOffsetTop + mCurveRadius - Mathf.Sqrt(x);
			}
			else
			{
				float y = obj.localPosition.y;
				pos.y = y;
				y -= sp.y;
				if (Mathf.Abs(y) > sp.w)
				{
					i += mCols;
					continue;
				}
				y -= mCurveOffset;
				y = r2 - y * y;
				if (y < 0)
				{
					i += mCols;
					continue;
				}
				if (isUp)
					pos.x = mOffsetLeft + mCurveRadius + Mathf.Sqrt(y);
				else
			        pos.x = mOffsetLeft + mCurveRadius - Mathf.Sqrt(y);
			}
			// Gives every item in the line the same along-axis position, stepping across; an
			// inactive item ends the line and jumps to the next line's first object.
			for (int j = 0; j < mCols; ++j)
			{
				obj = mObjs[i];
				if (!obj.gameObject.activeSelf)
				{
					i += (mCols - j);
					break;
				}
				obj.localPosition = pos;
				if (isHor) pos.y -= cellHeight;
				else       pos.x += cellWidth;
				++i;
			}
		}
	}

	/// <summary>
	/// Shifts everything by one block of mRows lines while keeping the on-screen picture: clip
	/// offset, transform and every item move so their world positions cancel out. mLoopIndex moves
	/// by a block so each virtual index still maps to the same data. Horizontal, 5 lines of 200,
	/// forward gives a delta of -1000.
	/// </summary>
	void UpdatePositionWithLoop(bool forward)
	{
		float delta;
		bool hor = this.movement == Movement.Horizontal;

		if (forward)
		{
			mCurrentRow -= mRows;
			mLastDraggedRow -= mRows;
			mLoopIndex = (mLoopIndex + mRows * mCols) % mLoopCount;
			if (hor) delta = cellWidth * -mRows;
			else delta = cellHeight * mRows;
		}
		else
		{
			mCurrentRow += mRows;
			mLastDraggedRow += mRows;
			mLoopIndex -= mRows * mCols;
			if (mLoopIndex < 0)
				mLoopIndex = mLoopCount - (-mLoopIndex) % mLoopCount;
			if (hor) delta = cellWidth * mRows;
			else delta = cellHeight * -mRows;
		}
		var co = mPanel.clipOffset;
		var pos = mTrans.localPosition;
		if (hor)
		{
			co.x += delta;
			pos.x -= delta;
		}
		else
		{
			co.y += delta;
			pos.y -= delta;
		}
		mTrans.localPosition = pos;
		mPanel.clipOffset = co;
		int i = 0;
		while (i < mObjs.Length)
		{
			pos = mObjs[i].localPosition;
			if (hor) pos.x += delta;
			else pos.y += delta;
			mObjs[i++].localPosition = pos;
		}
		// A spring in progress has its target shifted too, so it keeps heading for the same
		// on-screen spot.
		var sp = GetComponent<SpringPanel>();
		if (sp != null && sp.enabled)
		{
			if (hor) sp.target.x -= delta;
			else     sp.target.y -= delta;
		}
	}

	void OnContentChanged()
	{
		// Before setup, a list built from existing children sets itself up here, reusing the child
		// count that Reposition stored.
		if (mItemCount < 0)
		{
			if (templateObject == null)
			{
				Reposition();
				SetContent(mItemCount);
			}
			return;
		}
		float elemRow, start;
		if (this.movement == Movement.Horizontal)
		{
			var sp = mPanel.baseClipRegion;
			// Visible span in lines and first visible line from the clip offset: offset 450, cell
			// 200, view 600 gives start 2.25, from 2, to 6.
			elemRow = sp.z / cellWidth;

			var co = mPanel.clipOffset;
			start = co.x;
			if (mPanel.clipping == UIDrawCall.Clipping.SoftClip)
				start -= mPanel.clipSoftness.x;
			start /= cellWidth;
		}
		else
		{
			elemRow = mPanel.baseClipRegion.w / cellHeight;
			var co = mPanel.clipOffset;
			start = co.y;
			if (mPanel.clipping == UIDrawCall.Clipping.SoftClip)
				start += mPanel.clipSoftness.y;
			start = -start / cellHeight;
		}
		int from = Mathf.FloorToInt(start);
		int to   = Mathf.CeilToInt(start + elemRow);

		// In looping mode, reaching either end jumps the view a block inward and renumbers the
		// range to match.
		if (from <= 0)
		{
			if (mLoopCount != 0)
			{
				from += mRows;
				to   += mRows;
				UpdatePositionWithLoop(false);
			}
			else from = 0;
		}
		if (to >= mTotalRows)
		{
			if (mLoopCount != 0)
			{
				from -= mRows;
				to   -= mRows;
				UpdatePositionWithLoop(true);
			}
			else to = mTotalRows;
		}

		int newCurrentRow;
		if (from >= mCurrentRow)
		{
			int currentLeft = mCurrentRow + mRows;
			if (to <= currentLeft || currentLeft >= mTotalRows) return;
			else
			{
				mCurrentRow = from;
				to = from + mRows;
				if (to > mTotalRows)
				{
					to = mTotalRows;
					mCurrentRow = mTotalRows - mRows;
				}
				if (from < currentLeft) from = currentLeft;
			}
		}
		else
		{
			from = to - mRows;
			if (from < 0) from = 0;
			if (to > mCurrentRow) to = mCurrentRow;
			mCurrentRow = from;
		}
		UpdateContentWithRange(from, to, onItemUpdate);
	}

	/// <summary>
	/// Runs when a drag ends with snapping on; projects the momentum onto a fractional line index.
	/// </summary>
	void OnContentDragged()
	{
		if (mItemCount < 0) return;
		float elemRow, before;

		Vector3 pos = mTrans.localPosition;
		float factor = momentumAmount * 0.33179176f;

		if (this.movement == Movement.Horizontal)
		{
			var sp = mPanel.baseClipRegion;
			elemRow = sp.z / cellWidth;
			var co = mPanel.clipOffset;
			before = co.x;
			// pos becomes the transform position at zero clip offset, so the target below is just
			// the line times the cell size.
			pos.x += before;
			before = (before - factor * mMomentum.x * mTrans.worldToLocalMatrix.m00) / cellWidth;
		}
		else
		{
			elemRow = mPanel.baseClipRegion.w / cellHeight;
			before = mPanel.clipOffset.y;
			pos.y += before;
			before = (factor * mMomentum.y * mTrans.worldToLocalMatrix.m11 - before) / cellHeight;
		}
		int line = Mathf.RoundToInt(before);

		if (line == mLastDraggedRow && alignThreshold > 0)
		{
			float delta = line - before;
			if (delta > alignThreshold)
				--line;
			else if (delta < -alignThreshold)
				++line;
		}

		// Without looping the line stays between 0 and the last line at which the view is still
		// full.
		if (mLoopCount == 0)
		{
			if (line <= 0)
				line = 0;
			else
			{
				int maxRow = mTotalRows - Mathf.FloorToInt(elemRow);
				if (maxRow <= 0)
					line = 0;
				else if (line > maxRow)
					line = maxRow;
			}
		}
		mLastDraggedRow = line;

		// Cleared so the base class does not keep moving the panel while the spring runs.
		mMomentum = Vector3.zero;
		if (this.movement == Movement.Horizontal)
		{
			pos.x -= line * cellWidth;
		}
		else
		{
			pos.y += line * cellHeight;
		}
		SpringPanel.Begin(gameObject, pos, alignStrength).onFinished = OnContentAligned;
	}

	/// <summary>
	/// Reports the first pooled item of the snapped line and its real data index.
	/// </summary>
	void OnContentAligned()
	{
		if (onItemAligned != null)
		{
			int dIdx = mLastDraggedRow * mCols;
			int oIdx = dIdx % mObjs.Length;
			var obj = mObjs[oIdx];
			if (mLoopCount != 0) dIdx = (dIdx + mLoopIndex) % mLoopCount;
			onItemAligned.Invoke(obj, dIdx);
		}
	}

	public void Reposition(OnItemUpdate updater = null)
	{
		// These resets leave SetContent a no-op on any early return below.
		mRows = 0;
		mItemCount = -1;
		mCurveRadius = 0;
		if (cellWidth <= 0 || cellHeight <= 0) return;
		if (updater == null) updater = defaultUpdater;
		mTrans = transform;
		mPanel = GetComponent<UIPanel>();
		if (backgroundWidget == null) return;

		// Without a template, active children other than the background, not starting with "_",
		// become both the data and the pool, ordered by name.
		if (templateObject == null)
		{
			var pivot = backgroundWidget.transform;
			List<Transform> ls = new List<Transform>(mTrans.childCount);
			for (int i = 0; i < mTrans.childCount; ++i)
			{
				var t = mTrans.GetChild(i);
				if (t == pivot) continue;
				if (!t.gameObject.activeSelf) continue;
				if (t.name.StartsWith("_")) continue;
				ls.Add(t);
				ls.Sort((a, b) => { return a.name.CompareTo(b.name); });
			}
			mItemCount = ls.Count;
			mObjs = ls.ToArray();
			for (int i = 0; i < mItemCount; ++i)
				updater.Invoke(mObjs[i], i);
		}

		var sp = mPanel.baseClipRegion;
		switch (mPanel.clipping)
		{
		case UIDrawCall.Clipping.None:
			// An unclipped panel gives nothing to measure, so mRows stays 0.
			return;
		case UIDrawCall.Clipping.SoftClip:
		default:
			break;
		}
		if (this.movement == Movement.Horizontal)
		{
			// One extra line covers partial lines at both edges: 600 / 200 gives 4.
			mRows = Mathf.CeilToInt(sp.z / cellWidth) + 1;

			if (mPanel.clipping == UIDrawCall.Clipping.SoftClip)
				sp.w -= mPanel.clipSoftness.y + mPanel.clipSoftness.y;
			mCols = Mathf.FloorToInt(sp.w / cellHeight);
		}
		else if (this.movement == Movement.Vertical)
		{
			mRows = Mathf.CeilToInt(sp.w / cellHeight) + 1;

			if (mPanel.clipping == UIDrawCall.Clipping.SoftClip)
				sp.z -= mPanel.clipSoftness.x + mPanel.clipSoftness.x;
			mCols = Mathf.FloorToInt(sp.z / cellWidth);
		}
		else return;
		if (mCols <= 1) mCols = 1;
		else if (maxPerLine > 0 && mCols > maxPerLine) mCols = maxPerLine;

		if (curvePeak != 0)
		{
			float range;
			if (this.movement == Movement.Horizontal)
				range = (sp.z + cellWidth) * 0.25f;
			else
				range = (sp.w + cellHeight) * 0.25f;
			// range is half the farthest visible distance; the radius is range*(p + 1/p). Range
			// 200 and p 0.5 give 500; p 1 gives the smallest radius, 400.
			mCurveRadius = range * curvePeak + range / curvePeak;
			range = range + range;
			// Shift of the arc centre along the scroll axis, limited to min(|R| - 2*range,
			// 2*range): with R 500 and range 200 that is 100, times curveOffset.
			mCurveOffset = Mathf.Min(Mathf.Abs(mCurveRadius) - range, range) * curveOffset;
		}

		if (alignThreshold != 0)
		{
			onDragFinished = OnContentDragged;
			if (horizontalScrollBar != null)
				horizontalScrollBar.onDragFinished = OnContentDragged;
			if (verticalScrollBar != null)
				verticalScrollBar.onDragFinished = OnContentDragged;
		}
		else
		{
			onDragFinished = null;
			if (horizontalScrollBar != null)
				horizontalScrollBar.onDragFinished = null;
			if (verticalScrollBar != null)
				verticalScrollBar.onDragFinished = null;
		}

		int objCount = mCols * mRows;
		// A child-built pool never shrinks below the child count, so mRows grows to fit it.
		if (templateObject == null && objCount < mObjs.Length)
		{
			mRows = (mObjs.Length + mCols - 1) / mCols;
			objCount = mCols * mRows;
		}
		// New objects copy the pivot's parent, pose, scale and layer, start hidden, and get the
		// updater called with -1.
		if (mObjs == null || mObjs.Length < objCount)
		{
			Array.Resize<Transform>(ref mObjs, objCount);
			Transform pivot;
			if (templateObject == null)
			{
				pivot = backgroundWidget.transform;
			}
			else
			{
				templateObject.SetActive(false);
				pivot = templateObject.transform;
			}

			for (int i = 0; i < objCount; ++i)
			{
				var obj = mObjs[i];
				if (obj != null) continue;
				GameObject go;
				if (templateObject == null) go = new GameObject();
				else go = GameObject.Instantiate(templateObject) as GameObject;
				obj = go.transform;
				obj.parent = pivot.parent;
				obj.name = "svi" + i.ToString("D2");
				obj.localPosition = pivot.localPosition;
				obj.localRotation = pivot.localRotation;
				obj.localScale = pivot.localScale;
				go.layer = pivot.gameObject.layer;
				go.SetActive(false);
				mObjs[i] = obj;

				updater.Invoke(obj, -1);
			}
		}
		else if (mObjs.Length > objCount)
		{
			for (int i = objCount; i < mObjs.Length; ++i)
				GameObject.Destroy(mObjs[i].gameObject);
			Array.Resize<Transform>(ref mObjs, objCount);
		}
	}

	/// <summary>
	/// Always recalculates with false so the bounds set by SetContent stay, then rebinds lines and
	/// reapplies the curve.
	/// </summary>
	public override void UpdateScrollbars(bool recalculateBounds)
	{
		base.UpdateScrollbars(false);

		OnContentChanged();
		UpdatePositionWithCurve();
	}

	public override void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		base.SetDragAmount(x, y, updateScrollbars);

		if (!updateScrollbars)
		{
			OnContentChanged();
			UpdatePositionWithCurve();
		}
	}
}
