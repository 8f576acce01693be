/*
 * Component placed on each pooled clone by ScrollList. It keeps the owning list and its logical
 * item index, and passes drag, drop and click messages to that list; until SetManager runs, these
 * messages are ignored.
 */
using UnityEngine;


public class ScrollListItem : MonoBehaviour
{
    public ScrollListItem() {; }

    ScrollList  _scroll;
    Transform   _cacheTrans;

    int _index = -1;

    public int itemIndex
    {
        get
        {
            return (_index >= 0)?_index:-1;
        }
        set
        {
            // Any negative value is stored as -1, meaning unbound.
            _index = (value < 0) ? -1 : value;
        }
    }

    public Transform cacheTrans { get { return _cacheTrans; } }

    public void SetManager(ScrollList scroll)
    {
        _scroll = scroll;
        _cacheTrans = transform;
    }

    void OnDrag(Vector2 delta)
    {
        if (_scroll == null)
            return;

        _scroll.OnDrag(delta);
    }

    void OnDrop()
    {
        if (_scroll == null)
            return;

        _scroll.OnDrop();
    }


    void OnClick()
    {
        if (_scroll == null)
            return;
        _scroll.OnClickItem(this);
    }
}
