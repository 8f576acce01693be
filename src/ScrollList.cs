/*
 * Implements a recycling grid scroll list driven by drag messages. A fixed pool of cloned item
 * objects, two lines more than the view holds, is reused as the user scrolls, and the owner fills
 * each reused object through the IScrillListCB callback. WndRouser builds the pool and must run
 * before the other methods; ClearItems and repeated NewItem calls then set the logical item count.
 * Drags forwarded by ScrollListItem move the lines through MoveVScroll or MoveHScroll, which
 * rotate the pool's head index and rebind items. OnDrop and Update turn the last drag speed into a
 * decelerating fling, then align to a line boundary.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// Callback registered with SetCallback: SetItemData runs whenever a pooled object is bound to a
/// logical item index, and OnSelectItem runs when a bound item is clicked.
/// </summary>
public interface IScrillListCB
{
    void SetItemData(int nIdx, GameObject gObjItem);
    void OnSelectItem(int nIdx, GameObject gObjItem);
}

public class ScrollList : MonoBehaviour
{
    public enum EScrollType
    {
        EScroll_Vertical,
        EScroll_Horizontal,
    }
    /// <summary>
    /// Default fling deceleration in units per second squared; a fling that would take longer than
    /// CMaxScrollTime to stop gets a stronger deceleration instead, as set in OnDrop.
    /// </summary>
    const float CMinScrollAcceleration = 2000.0f;
    const float CMaxScrollTime = 1.25f;

    public EScrollType  _mode;
    public bool         _supportVelociety   = true;
    public bool         _supportAlignment   = true;

    public int          _scrollWidth;
    public int          _scrollHeight;

    public int          _itemWidth;
    public int          _itemHeight;

    public int          _itemCols;
    public int          _itemRows;

    /// <summary>
    /// Pool of reusable item objects, ordered in lines of _itemCols (vertical) or _itemRows
    /// (horizontal); _nHeadIndex marks the slot holding the first displayed line, so the array is
    /// used as a ring.
    /// </summary>
    ScrollListItem [] _items;
    IScrillListCB _callback;

    //Compute by scrollwidth,widthheight,width*cols,itemidth*rows
    private float       _itemColSpace;
    private float       _itemRowSpace;
    private float       _itemSpaceX;        //Column Space with itemColSpace
    private float       _itemSpaceY;        //Row Space with itemRowSpace

    private int         _nTotalItem;        //Total number of items in list
    private int         _nHeadIndex;        //The index of head originItems array
    private int         _nListLines;        //Number of items in view
    private int         _nBeginItemIndex;   //The item index of _beginItem
    private int         _nEndItemIndex;     //The item index of _endItem
    /// <summary>
    /// Leading edge of the first displayed line; in vertical mode y grows upward, so 0 means
    /// aligned at the top and a positive value means scrolled up.
    /// </summary>
    private float       _fBeginPos;         
    /// <summary>
    /// Trailing edge of the last displayed line, negative y in vertical mode and positive x in
    /// horizontal mode; compared with -_scrollHeight or _scrollWidth to detect the end of the view.
    /// </summary>
    private float       _fEndPos;          
    private float       _scrollVelociety;   //Scroll Velociety
    private float       _scrollAcceleration;//Scroll Acceleration
    private float       _scrollTime;        //Scroll Time
    private float       _fScrollDist;       //prepare to scroll offset
    private int         _lastDragFrameCount;//Total frames begin drag
    private float       _lastDragVelociety; //Last frame Drag Velociety
    private float       _fScrollBarRange;   //ScrollBar's Range, Lines
    private float       _fScrollBarPos;     //ScrollBar's pos,   Lines


    /// <summary>
    /// Raw vertical drag total and net count of vertical line recycles (+1 forward, -1 back),
    /// replayed by AutoDragToLastPosition.
    /// </summary>
    private float _totalDragsYOffset = 0.0f;
    private int rotateCount = 0;

    // handles dragging offset x device resolution x rotate
    private UIRoot  s_root = null;

    // finds prefab by Unity's file loader
    public void WndRouser(string strItem)
    {

        GameObject gObjItem = null;
        string strPath = string.Empty;

        if (gObjItem == null)
        {
            // When not loading from asset bundles, the prefab is first looked up by its full
            // project asset path; otherwise, or if that lookup fails, Resources.Load under
            // gui_prefabs is tried.
            if (!UjApplicationSetting.IsLoadFromAssetBundle)
            {   // load resource item
                strPath = string.Format("Assets/{0}/gui_prefabs/{1}.prefab", UjApplicationSetting.DefaultNguiPath, strItem);
                gObjItem = (GameObject)Resources.LoadAssetAtPath(strPath, typeof(GameObject));
            }
        }

        if (gObjItem == null)
        {
            strPath = string.Format("gui_prefabs/{0}", strItem);
            gObjItem = (GameObject)Resources.Load(strPath, typeof(GameObject));
        }

        WndRouser(gObjItem);
    }

    //Item 생성
    public void WndRouser(GameObject gObjItem)
    {
        //예외처리
        bool bInvalid = _scrollWidth <= 0 || _scrollHeight <= 0 || _itemWidth <= 0 || _itemHeight <= 0 || 
           _itemCols <= 0 || _itemRows <= 0;

        // A line of items must fit inside the view: 4 columns of width 120 need a _scrollWidth of
        // at least 480.
        if (_itemWidth * _itemCols > _scrollWidth)
        {
            bInvalid = true;
        }

        if (_itemHeight * _itemRows > _scrollHeight)
        {
            bInvalid = true;
        }

        if (bInvalid)
        {
            Debug.LogError("ScrollList invalid params");
            gameObject.SetActive(false);
            return;
        }

        //Column, Row간격 계산
        if (_itemCols > 1)
        {
            // Spreads the spare width evenly between columns; the division is on integers, so
            // width 500, item 100 and 4 columns give (500-400)/3 = 33. With one column the gap
            // stays 0.
            _itemColSpace =  (float)Math.Round( (float)((_scrollWidth - _itemWidth * _itemCols) / ( _itemCols - 1))  );
        }
        // Horizontal pitch from one item's origin to the next; with the field still 0 and the
        // numbers above it becomes 133.
        _itemSpaceX += _itemColSpace + _itemWidth;

        if (_itemRows > 1)
        {
            _itemRowSpace = (float)Math.Round((float)((_scrollHeight - _itemHeight * _itemRows) / (_itemRows - 1)));
        }
        _itemSpaceY = _itemRowSpace + _itemHeight;

        //item 생성
        GameObject gItem;
        int nCount = 0;
        if(_mode == EScrollType.EScroll_Vertical)
        {
            // The pool holds two spare lines beyond the visible ones, so an incoming line can be
            // filled before an outgoing one leaves; 3 columns by 4 rows gives 3 * 6 = 18 clones.
            nCount = (_itemCols) * (_itemRows + 2);
        }
        else
        {
            nCount = (_itemRows) * (_itemCols + 2);
        }
        
        //clone item
        if (gObjItem == null)
        {
            Debug.LogError("ScrollListItem name error");
            gameObject.SetActive(false);
            return;
        }

        // attach ScrollListItem component
        if (gObjItem.GetComponent<ScrollListItem>() == null)
            gObjItem.AddComponent<ScrollListItem>();

        //clone
        for (int i = 0; i < nCount; i++ )
        {
            gItem = Instantiate(gObjItem) as GameObject;
            gItem.transform.parent = gameObject.transform;
            gItem.transform.localScale = Vector3.one;
        }

        //Put Item in originItems
        List<ScrollListItem> originItems = new List<ScrollListItem>();
        // Collects every child holding a ScrollListItem, including any that were under this object
        // before cloning, binds it to this list and hides it until NewItem shows it.
        foreach (Transform tr in gameObject.transform)
        {
            ScrollListItem item = tr.gameObject.GetComponent<ScrollListItem>();
            if (item != null)
            {
                item.SetManager(this);
                item.gameObject.SetActive(false);
                originItems.Add(item);
            }
        }
            
        //Clear unnecessary items
        {
            int nCount2 = _itemCols * _itemRows;
            // Minimum pool size accepted: the visible cells plus _itemRows more in vertical mode
            // or _itemCols more in horizontal mode.
            nCount2 += (_mode == EScrollType.EScroll_Vertical ? _itemRows : _itemCols);

            if (originItems.Count < nCount2)
                Destroy(this);

            int removeNameCount;
            // Trims the tail so the pool length is a whole number of lines, as the line-by-line
            // ring arithmetic in the move methods expects; 19 items with 3 columns drops 1.
            if (_mode == EScrollType.EScroll_Vertical)
                removeNameCount = (originItems.Count % _itemCols);
            else
                removeNameCount = (originItems.Count % _itemRows);

            if (removeNameCount != 0)
            {//leave list as multiple of _itemCols from last
                originItems.RemoveRange(originItems.Count - removeNameCount, removeNameCount);
            }
            _items = originItems.ToArray();
        }

        ResetPosition();
    }

    private void ResetPosition()
    {
        //updates all items and centering them in the middle zone of each row or col.
        if (_mode == EScrollType.EScroll_Vertical)
        {
            int lineCount = (_items.Length / _itemCols);
            int index = 0;
            for (int i = 0; i < lineCount; i++)
            {
                // Line i sits i pitches below the origin, and within a line each item steps right
                // by _itemSpaceX.
                Vector3 localPos = new Vector3(0, -i * _itemSpaceY, 0);

                for (int j = 0; j < _itemCols; j++)
                {
                    // Locate item.
                    _items[index].cacheTrans.localPosition = localPos;

                    // Next item position.
                    localPos.x += _itemSpaceX;
                    ++index;
                }
            }
        }
        else
        {
            int lineCount = (_items.Length / _itemRows);
            int index = 0;
            for (int i = 0; i < lineCount; i++)
            {
                // Line i sits i pitches right of the origin, and within a line each item steps
                // down by _itemSpaceY.
                Vector3 localPos = new Vector3(i * _itemSpaceX, 0, 0);

                for (int j = 0; j < _itemRows; j++)
                {
                    // Locate item.
                    _items[index].cacheTrans.localPosition = localPos;

                    // Next item position.
                    localPos.y -= _itemSpaceY;
                    ++index;
                }
            }
        }

    }

    /// <summary>
    /// Runs the fling: expires a stale drag velocity, advances the decelerating scroll by the
    /// distance covered this frame, and aligns once it stops.
    /// </summary>
    void Update()
    {
        // OnDrag sets _lastDragFrameCount one frame ahead, so the recorded velocity is cleared
        // from the next frame on unless another drag renews it. A drop after the pointer rests
        // therefore gives no fling.
        if (_lastDragVelociety != 0.0f && Time.frameCount >= _lastDragFrameCount)
        {
            _lastDragVelociety = 0.0f;
        }

        if (_scrollVelociety != 0.0f)
        {
            float   fDeltaTime =  Time.deltaTime;
            float   fBackupTime = _scrollTime;
            // Time at which v + a*t reaches zero; v and a have opposite signs, so v=1000 and
            // a=-2000 give 0.5 s.
            float   fStopTime = -(_scrollVelociety) / _scrollAcceleration;
            _scrollTime += Time.deltaTime;
            if (_scrollTime > fStopTime)
            {
                // The last step is cut at the stop time so the list does not run past the
                // zero-velocity point.
                fDeltaTime = fStopTime - fBackupTime;
            }
            // Distance under constant deceleration over [t0, t0+dt] is dt*(v + a*(t0 + dt/2));
            // v=1000, a=-2000, t0=0.1 and dt=0.02 give 0.02*(1000-2000*0.11) = 15.6.
            float fDist = fDeltaTime * (_scrollVelociety + 0.5f * _scrollAcceleration * (2 * fBackupTime + fDeltaTime));

            if (_mode == EScrollType.EScroll_Vertical)
            {
                MoveVScroll(fDist);
            }
            else
            {
                MoveHScroll(fDist);
            }

            if (_scrollTime > fStopTime)
            {
                _scrollVelociety = 0.0f;
                if (_supportAlignment)
                {
                    if(_mode == EScrollType.EScroll_Vertical)
                    {
                        ScrollVAlign();
                    }
                    else
                    {
                        ScrollHAlign();
                    }
                }
            }
        }
    }

    /// <summary>
    ///  Convert coordinate of drag offset to fit ScrollList's rendering call made in 2dGUIRoot
    /// </summary>
    /// <param name="offset"></param>
    /// <returns>curresponding with true/false</returns>
    public bool ConvertDragOffset(ref Vector2 offset)
    {
        // Without a UIRoot the offset is left unchanged and false is returned.
        if (s_root == null)
            return false;

        // 2dGUIRoot's layer scale rate
        float fScale = (float)s_root.activeHeight / (float)Screen.height;

        // offset = offset containgin rotated coordinates.
        offset = offset*fScale;

        return true;
    }

    public void OnDrag(Vector2 delta)
    {
        // find UIRoot for converting screen homography
        s_root = Main.Instance.gameObject.transform.Find("2dGUIRoot").GetComponent<UIRoot>();

        // Accumulated before unit conversion, in screen pixels, for AutoDragToLastPosition.
        _totalDragsYOffset += delta.y;

        // NOTE: delta is diff with prev point.
        
        // Converts screen dragging offset compatible to 2dGUIRoot's rendering call.

        ConvertDragOffset(ref delta);

        float fValue = 0.0f;
        if(_mode == EScrollType.EScroll_Vertical)
        {
            fValue = delta.y;
            MoveVScroll(delta.y);
        }
        else
        {
            fValue = delta.x;
            MoveHScroll(delta.x);
        }

        if (_supportVelociety)
        {
            _lastDragFrameCount = Time.frameCount+1;
            // Turns the per-frame delta into units per second, counting at most 30 frames per
            // second; 6 units in a 1/60 s frame become 6 * 30 = 180.
            float fFrameTime = 1.0f / Mathf.Max( 0.033333335f, Time.deltaTime );
            // A velocity that rounds to 0 does not overwrite the previous one.
            if (Mathf.Round(fValue * fFrameTime) != 0.0f)
            {
                _lastDragVelociety = fValue * fFrameTime;
            }
        }
    }

    public void OnDrop()
    {
        // A recent drag velocity starts a fling; otherwise the list only snaps to the nearest line
        // when alignment is on.
        if (_lastDragVelociety != 0.0f)
        {
            _scrollVelociety = _lastDragVelociety;
            _scrollTime = 0.0f;
            _lastDragVelociety = 0.0f;
            // Time to stop at the default deceleration. Within ±1.25 s, 2000 is applied against
            // the motion. Beyond that, the deceleration is set so the list stops in exactly 1.25
            // s: v=3000 gives 1.5 s, so a=-2400.
            float fScrollTime = _scrollVelociety / CMinScrollAcceleration;
            if (fScrollTime <= CMaxScrollTime && fScrollTime >= -CMaxScrollTime)
            {
                _scrollAcceleration = (_scrollVelociety > 0.0f) ? -CMinScrollAcceleration : CMinScrollAcceleration;
            }
            else
            {
                _scrollAcceleration = -_scrollVelociety / CMaxScrollTime;
            }
        }
        else if (_supportAlignment)
        {
            if(_mode == EScrollType.EScroll_Vertical)
            {
                ScrollVAlign();
            }
            else
            {
                ScrollHAlign();
            }
        }
    }

    void MoveVScroll(float dy)
    {
        // Clamped to one item height so that at most one line is recycled per call.
        if( dy > _itemHeight )
        {
            dy = _itemHeight;
        }
        if( dy < -_itemHeight)
        {
            dy = -_itemHeight;
        }

        // Nothing scrolls while the lines in use don't exceed the visible rows.
        if (_nListLines <= _itemRows)
        {
            return;
        } 

        // Sub-unit movement accumulates in _fScrollDist and only whole units are applied: two
        // drags of 0.4 move 0, then 1, leaving -0.2.
        _fScrollDist += dy;     
        float fScrollY = (float)Math.Round(_fScrollDist);
        if (fScrollY == 0.0f)
        {
            return;
        }
        _fScrollDist -= fScrollY;

        bool bApply = true;
        if (fScrollY > 0.0f)
        {
            // Positive dy moves content up; the bottom edge of the last line must not rise above
            // the view's bottom at -_scrollHeight.
            float fEnd = -_scrollHeight;
            if (_fEndPos + fScrollY > fEnd)
            {
                // Recycles the top line: positions shift back by one pitch, and the old head
                // line's slots take the indices following _nEndItemIndex; indices at or past
                // _nTotalItem are hidden.
                if (_nEndItemIndex + 1 <= _nTotalItem)
                {
                    //preapre to spare current listItems and appear another new.
                    _fBeginPos += fScrollY - _itemSpaceY;
                    _fEndPos += fScrollY - _itemSpaceY;

                    rotateCount++;

                    for (int i = 0; i < _itemCols; i++)
                    {
                        int nListItem = (_nHeadIndex + i) % _items.Length;
                        ScrollListItem item = _items[nListItem];
                        item.itemIndex = _nEndItemIndex + i;
                        if (item.itemIndex < _nTotalItem)
                        {
                            item.gameObject.SetActive(true);

                            if (_callback != null)
                            {
                                _callback.SetItemData(item.itemIndex, item.gameObject);
                            }
                        }
                        else
                        {
                            item.gameObject.SetActive(false);
                        }
                    }
                    // The head advances one line around the ring; with a pool of 18 and 3 columns,
                    // head 15 becomes 0.
                    _nHeadIndex = (_nHeadIndex + _itemCols) % _items.Length;
                    _nBeginItemIndex += _itemCols;
                    _nEndItemIndex += _itemCols;
                }
                else
                {
                    //Adjust 가능한지여부 판단
                    fScrollY = Math.Abs(_fEndPos - fEnd);
                    if (Math.Round(fScrollY) > 0.0f)
                    {
                        // With the last line at fEnd, the first line's edge is _nListLines pitches
                        // higher, less the trailing row gap.
                        _fBeginPos = fEnd + _itemSpaceY * _nListLines - _itemRowSpace;
                        _fEndPos = fEnd;
                    }
                    else
                    {
                        bApply = false;
                    }
                }
            }
            else
            {
                _fBeginPos += fScrollY;
                _fEndPos += fScrollY;
            }
        }
        else
        {
            // Negative dy moves content down. When the first line would drop below the top and
            // earlier items exist, the head steps back one line and those slots are bound to the
            // preceding indices.
            if (_fBeginPos + fScrollY < 0.0f)
            {
                if (_nBeginItemIndex - _itemCols >= 0)
                {

                    rotateCount--;

                    _fBeginPos += fScrollY + _itemSpaceY;
                    _fEndPos += fScrollY + _itemSpaceY;
                    // Adding _items.Length before the modulo keeps the head non-negative: head 0,
                    // 3 columns and a pool of 18 give 15.
                    _nHeadIndex = (_nHeadIndex - _itemCols + _items.Length) % _items.Length;
                    _nBeginItemIndex -= _itemCols;
                    _nEndItemIndex -= _itemCols;

                    for (int i = 0; i < _itemCols; ++i)
                    {
                        int nListItem = (_nHeadIndex + i) % _items.Length;
                        ScrollListItem item = _items[nListItem];
                        item.itemIndex = _nBeginItemIndex + i;
                        item.gameObject.SetActive(true);

                        if (_callback != null)
                        {
                            _callback.SetItemData(item.itemIndex, item.gameObject);
                        }
                    }
                }
                else
                {
                    // At the first item the top is pinned to 0 and the end is recomputed from the
                    // line count.
                    fScrollY = Math.Abs(_fBeginPos);
                    if (Math.Round(fScrollY) > 0.0f)
                    {
                        _fBeginPos = 0.0f;
                        _fEndPos = -1 * _itemSpaceY * _nListLines + _itemRowSpace;
                    }
                    else
                    {
                        bApply = false;
                    }
                }
            }
            else
            {
                _fBeginPos += fScrollY;
                _fEndPos += fScrollY;
            }
        }
         //end of if (fScrollY > 0.0f)

		//Apply scroll property
        if (bApply)
        {
            // Lays out each used line from the head slot downward, one pitch apart, changing only
            // y.
            float fY = _fBeginPos;
            int nListItem = _nHeadIndex;
            for (int i = 0; i < _nListLines; ++i)
            {
                for (int j = 0; j < _itemCols; ++j)
                {
					ScrollListItem item = _items[nListItem + j];
                    Vector3 localPos = item.cacheTrans.localPosition;
                    localPos.y = fY;
                    item.cacheTrans.localPosition = localPos;
                }
                nListItem = (nListItem + _itemCols) % _items.Length;
                fY -= _itemSpaceY;
            }
        }

        // ceil(total / cols) lines, so 11 items in 2 columns make 6.
        int nLines = (_nTotalItem + _itemCols - 1) / _itemCols;
        if (nLines > _itemRows)
        {
            // Scroll position in lines is the first line's index plus the fractional offset: begin
            // index 6 with 2 columns and _fBeginPos 40 at pitch 80 gives 3.5.
            _fScrollBarPos = _nBeginItemIndex / _itemCols + _fBeginPos / _itemSpaceY;
        }
        else
        {
            _fScrollBarPos = 0.0f;
        }
    }

    private void ScrollVAlign()
    {
        // Remainder of the top offset within one pitch. Past half an item height the list moves on
        // to the next boundary, otherwise back: pitch 100, height 90 and offset 60 move +40.
        float fOffset = _fBeginPos % _itemSpaceY;
        if (fOffset > 0.0f)
        {
            float fHeight = 0.5f * _itemHeight;
            if (fOffset > fHeight)
            {
                MoveVScroll(_itemSpaceY - fOffset);
            }
            else
            {
                MoveVScroll(-fOffset);
            }
        }
    }

    /// <summary>
    /// Horizontal counterpart of MoveVScroll with x growing to the right: positive dx reveals
    /// earlier columns at the left, negative dx reveals later ones, and the view ends at
    /// _scrollWidth.
    /// </summary>
    void MoveHScroll(float dx)
    {
        if (_nListLines <= _itemCols)
        {
            return;
        }

        _fScrollDist += dx;
        float fScrollX = (float)Math.Round(_fScrollDist);
        if (fScrollX == 0.0f)
        {
            return;
        }
        _fScrollDist -= fScrollX;

        bool bApply = true;
        if (fScrollX > 0.0f)
        {
            // The first column's left edge would pass right of 0. The head steps back a line if
            // earlier items exist; otherwise the edge is pinned to 0.
            if (_fBeginPos + fScrollX > 0.0f)
            {
                if (_nBeginItemIndex - _itemRows >= 0)
                {
                    _fBeginPos += fScrollX - _itemSpaceX;
                    _fEndPos += fScrollX - _itemSpaceX;

                    _nHeadIndex = (_nHeadIndex - _itemRows + _items.Length) % _items.Length;
                    _nBeginItemIndex -= _itemRows;
                    _nEndItemIndex -= _itemRows;

                    for (int i = 0; i < _itemRows; i++)
                    {
                        int nListItem = (_nHeadIndex + i) % _items.Length;
                        ScrollListItem item = _items[nListItem];
                        item.itemIndex = _nBeginItemIndex + i;
                        item.gameObject.SetActive(true);
                        if (_callback != null)
                        {
                            _callback.SetItemData(item.itemIndex, item.gameObject);
                        }
                    }
                }
                else
                {
                    fScrollX = Math.Abs(_fBeginPos);
                    if (Math.Round(fScrollX) > 0.0f)
                    {
                        _fBeginPos = 0.0f;
                        // Adds the column spacing per line with one column gap _itemColSpace
                        // subtracted, mirroring the vertical branch.
                        _fEndPos = _itemSpaceX * _nListLines - _itemColSpace;
                    }
                    else
                    {
                        bApply = false;
                    }

                }
            }
            else
            {
                _fBeginPos += fScrollX;
                _fEndPos += fScrollX;
            }
        }
        else
        {
            // The last column's right edge would come left of the view width. The first line is
            // recycled onto the end, or at the end of the data the edge is pinned to _scrollWidth.
            float fEnd = _scrollWidth;
            if (_fEndPos + fScrollX < fEnd)
            {
                if (_nEndItemIndex + 1 <= _nTotalItem)
                {
                    _fBeginPos += fScrollX + _itemSpaceX;
                    _fEndPos += fScrollX + _itemSpaceX;
                    for (int i = 0; i < _itemRows; ++i)
                    {
                        int nListItem = (_nHeadIndex + i) % _items.Length;
                        ScrollListItem item = _items[nListItem];
                        item.itemIndex = _nEndItemIndex + i;
                        if (item.itemIndex < _nTotalItem)
                        {
                            item.gameObject.SetActive(true);

                            if (_callback != null)
                            {
                                _callback.SetItemData(item.itemIndex, item.gameObject);
                            }
                        }
                        else
                        {
                            item.gameObject.SetActive(false);
                        }
                    }
                    _nHeadIndex = (_nHeadIndex + _itemRows) % _items.Length;
                    _nBeginItemIndex += _itemRows;
                    _nEndItemIndex += _itemRows;
                }
                else
                {
                    fScrollX = Math.Abs(_fEndPos - fEnd);
                    if (Math.Round(fScrollX) > 0.0f)
                    {
                        _fBeginPos = fEnd - _itemSpaceX * _nListLines + _itemColSpace;
                        _fEndPos = fEnd;
                    }
                    else
                    {
                        bApply = false;
                    }
				}
            }
            else
            {
                _fBeginPos += fScrollX;
                _fEndPos += fScrollX;
            }
        }
		//end of if (fScrollX > 0.0f)

		//Apply scroll property
        if (bApply)
        {
            float fX = _fBeginPos;
            int nListItem = _nHeadIndex;
            for (int i = 0; i < _nListLines; ++i)
            {
                for (int j = 0; j < _itemRows; ++j)
                {
					ScrollListItem item = _items[nListItem + j];
                    Vector3 localPos = item.cacheTrans.localPosition;
                    localPos.x = fX;
                    item.cacheTrans.localPosition = localPos;
                }
                nListItem = (nListItem + _itemRows) % _items.Length;
                fX += _itemSpaceX;
            }
        }

        int nLines = (_nTotalItem + _itemRows - 1) / _itemRows;
        if (nLines > _itemCols)
        {
            // _fBeginPos is at most 0 while scrolled, so subtracting it adds the fractional
            // column.
            _fScrollBarPos = _nBeginItemIndex / _itemRows - _fBeginPos / _itemSpaceX;
        }
        else
        {
            _fScrollBarPos = 0.0f;
        }
    }

    private void ScrollHAlign()
    {
        // Measured on the negated begin position, since horizontal scrolling moves the first
        // column into negative x.
        float fOffset = -_fBeginPos % _itemSpaceX;
        if (fOffset > 0.0f)
        {
            float fHeight = 0.5f * _itemWidth;
            if (fOffset > fHeight)
            {
                MoveHScroll(fOffset - _itemSpaceX);
            }
            else
            {
                MoveHScroll(fOffset);
            }
        }
    }



    /// <summary>
    /// Forwards a click with the item's current logical index, which ClearItems sets to -1.
    /// </summary>
    public void OnClickItem(ScrollListItem item)
    {
        if (_callback != null)
        {
            _callback.OnSelectItem(item.itemIndex, item.gameObject);
        }
    }

    /// <summary>
    /// Both values are in lines: scrollRange is the number of lines beyond the visible ones, set by
    /// NewItem; scrollPosition is kept by the move methods.
    /// </summary>
    public float scrollRange{get{ return _fScrollBarRange; }}    
    public float scrollPosition{get{ return _fScrollBarPos; }}

    public void SetCallback(IScrillListCB cb)
    {
        _callback = cb;
    }

    //Clear Current Items
    public void ClearItems()
    {
        // Restores the grid layout before the pool is hidden and the counters are zeroed, so
        // NewItem can rebuild from the origin.
        ResetPosition();//gotta start at the beginning position to get on working

        for (int i = 0; i < _items.Length; i++)
        {
            _items[i].itemIndex = -1;
            _items[i].gameObject.SetActive(false);
        }
        _nTotalItem = 0;
        _nHeadIndex = 0;
        _nListLines = 0;
        _nBeginItemIndex = 0;
        _nEndItemIndex = 0;
        _fBeginPos = 0.0f;
        _fEndPos = 0.0f;
        _fScrollBarRange = 0.0f;
        _fScrollBarPos = 0.0f;
    }

    //Create New Item
    public int NewItem()
    {
        ScrollListItem item = null;
        int nColCount = 0;
        int nRowCount = 0;
        float fcolspace = 0.0f;
        float ffirstSpace = 0.0f;

        // In horizontal mode rows and columns swap roles: a line is a column of _itemRows items
        // extending in +x.
        if (_mode == EScrollType.EScroll_Vertical)
        {
            nColCount = _itemCols;
            nRowCount = _itemRows;
            fcolspace = -_itemSpaceY;
            ffirstSpace = -_itemHeight;
        }
        else
        {
            nColCount = _itemRows;
            nRowCount = _itemCols;
            fcolspace = _itemSpaceX;
            ffirstSpace = _itemWidth;
        }

        int nIndex = _nTotalItem;
        _nTotalItem++;

        //Display
        if (nIndex >= _nBeginItemIndex && nIndex < _nEndItemIndex)
        {
            int nListItem = (_nHeadIndex + nIndex - _nBeginItemIndex) % _items.Length;
            item = _items[nListItem];
        }
        //Increase scroll bar and setup item info.
        else if (_nTotalItem <= _items.Length)
        {
            int nListItem = (_nHeadIndex + _nListLines * nColCount) % _items.Length;
            for (int i = 0; i < nColCount; ++i)
            {
                _items[nListItem + i].itemIndex = _nEndItemIndex + i;
            }
            item = _items[nListItem];

            _nListLines += 1;
            _nEndItemIndex += nColCount;

            if (_nListLines > 1)
            {
                _fEndPos += fcolspace;
            }
            else
            {
                _fEndPos += ffirstSpace;
            }
        }

        //Activate
        if (item != null)
        {
            item.gameObject.SetActive(true);

            if (_callback != null)
            {
                _callback.SetItemData(item.itemIndex, item.gameObject);
            }
        }

        //Scroll
        int nLines = (_nTotalItem + nColCount - 1) / nColCount;
        if (nLines > nRowCount)
        {
            _fScrollBarRange = nLines - nRowCount;
        }
        else
        {
            _fScrollBarRange = 0.0f;
        }

        return nIndex;
    }
    //Get a Item by Index
    public ScrollListItem GetItem(int nIdx)
    {
        // Maps a logical index to its pool slot relative to the head: head 4, begin 6, index 9 and
        // a pool of 10 give slot 7. Outside the bound range null is returned.
        if (nIdx >= _nBeginItemIndex && nIdx < _nEndItemIndex)
        {
            int nListItem = (_nHeadIndex + nIdx - _nBeginItemIndex) % _items.Length;
            return _items[nListItem];
        }
        return null;
    }
    public int getListCount()
    {
        return _nTotalItem;
    }

    public int GetRawItemCount()
    {
        return _items.Length;
    }

    /// <summary>
    /// The index is a pool slot, not a logical item index.
    /// </summary>
    public ScrollListItem GetRawItem(int nIdx)
    {
        return _items[nIdx];
    }

    /// <summary>
    /// Clears the recorded drag history without moving the list.
    /// </summary>
    public void ReseetAutoDragSetting()
    {
        rotateCount = 0;
        _totalDragsYOffset = 0.0f;
    }

    public void AutoDragToLastPosition()
    {
        // Snapshots and resets the recorded line count and drag offset, then replays them in a
        // coroutine started on Main's instance.
        int temp_rotateCount = rotateCount;
        float temp_totalDragsYOffset = _totalDragsYOffset;

        rotateCount = 0;
        _totalDragsYOffset = 0.0f;

        Main.Instance.StartCoroutine(co_autoRotate(temp_rotateCount, temp_totalDragsYOffset));
    }

    private IEnumerator co_autoRotate(int loopCount, float dragYOffset)
    {
        // One line of drag, converted from UI units back to screen units because OnDrag converts
        // it again; its sign follows the recorded line count.
        Vector2 rotateOnceVector = new Vector2(_itemWidth, _itemHeight);
        
        InConvertDragOffset(ref rotateOnceVector);

        Vector2 dragDelta = new Vector2(0, 0);

        bool bMinus = false;

        if (loopCount < 0)
        {
            loopCount = -loopCount;
            rotateOnceVector.y = -rotateOnceVector.y;
        }

        // Leftover drag: the magnitude of the recorded offset in UI units, reduced by one item
        // height per replayed line, then given its sign back.
        dragDelta.y = (float)dragYOffset;
        
        if (dragYOffset < 0)
        {
            bMinus = true;
            dragDelta.y = -dragDelta.y;
        }

        ConvertDragOffset(ref dragDelta);

        for (int cnt = 1; cnt <= loopCount; cnt++)
        {
            // Each step goes through OnDrag, so clamping, recycling and fling velocity apply as
            // for a real drag.
            OnDrag(rotateOnceVector);

            yield return new WaitForSeconds(0.01f);

            dragDelta.y -= _itemHeight;
        }

        // 마지막 놈은 좀 어색하니까.... 마지막 놈 드레그
        if (bMinus)
        {
            dragDelta.y = -dragDelta.y;
        }

        InConvertDragOffset(ref dragDelta);
        
        OnDrag(dragDelta);

        yield break;
    }

    /// <summary>
    /// Inverse of ConvertDragOffset: converts UI units to screen pixels, and returns false when no
    /// UIRoot has been found yet.
    /// </summary>
    public bool InConvertDragOffset(ref Vector2 offset)
    {
        if (s_root == null)
            return false;

        // 2dGUIRoot's layer scale rate
        float fScale = (float)s_root.activeHeight / (float)Screen.height;

        // offset = offset containgin rotated coordinates.
        offset = offset/fScale;

        return true;
    }
}
