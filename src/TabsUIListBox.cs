/*
 * Scrolls a row of widgets by dragging and snaps to pages of a fixed 768-unit item size. Requests
 * such as ScrollToPosition, ScrollToItem and NextPage or PrevPage only store a value and set
 * _needRebuild. OnUpdate then runs Rebuild, which applies pending requests and places every child
 * from _scrollAbsolutePosition. OnDrag moves the position through ScrollInternall. In frames with
 * no drag and no press, DoAutoScroll eases toward a page edge and, once there, calls SelectItem,
 * which raises ItemSelected.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TabsUIListBox : UIWidget
{
    [Serializable]
    public enum ListDirection
    {
        LeftToRight
    }

    private List<UIWidget> _childs = new List<UIWidget>();

    public ListDirection Direction;
    public float ScrollFactor = 0.25f;

    public int ItemSpacing;
    public int LeftMargin;

    #region Delegates

    public event ParameterHandler<int> ItemSelected;
    public event ParameterHandler<bool> Pressed;
    public event Parameter2Handler<float, float> Dragged;

    #endregion Delegates

    #region Properties

    /// <summary>
    /// Returns a copy, so changing the returned list does not change the items.
    /// </summary>
    public List<UIWidget> Childs { get { return new List<UIWidget>(_childs); } }

    #endregion Properties

    private bool _needRebuild;
    private float _scrollAbsolutePosition;
    
    private bool _needScrollRelative;
    private float _scrollRelative;

    private int _scrollItemIndex;
    private bool _needScrollToItem;

    private int _currentPageIndex;
    private bool _needScrollToPageIndex;

    private int _scrollFrame = -1;
    private float _scrollFix;
    private bool _pressed;
    private Vector2 _lastDelta;
    /// <summary>
    /// Page width used for snapping, selection and the scroll limit, whatever the children's
    /// widths.
    /// </summary>
    private float _itemSize = 768;
    /// <summary>
    /// Starts at 0, so a first SelectItem(0) is ignored and raises no event.
    /// </summary>
    private float _selectedItem;
    private float _scrollAutoSpeed = 5f;

    private bool _autoScrollEnabled = true;
    private bool _enabled = true;

    private int _minScrollPosition = 0;
    /// <summary>
    /// Computed only in Rebuild, so it is 0 before the first rebuild and every drag step is refused
    /// until then.
    /// </summary>
    private int _maxScrollPosition = 0;

    protected override void OnAnchor()
    {
        var localPosition = cachedTransform.localPosition;
        var oldWidth = width;
        var oldHeight = height;
        base.OnAnchor();

        // Rebuilds only when anchoring moved or resized the widget.
        if (localPosition != cachedTransform.localPosition || oldWidth != width || oldHeight != height)
        {
            _needRebuild = true;
        }
    }

    public void ScrollTo(float position)
    {
        position = Mathf.Clamp01(position);
    }

    public void SetEnabled(bool enabled)
    {
        _enabled = enabled;
    }

    public void ScrollToPosition(float position)
    {
        _scrollAbsolutePosition = position;
        _needRebuild = true;
    }

    public void ScrollToItem(int index)
    {
        _scrollItemIndex = index;
        _needScrollToItem = true;
        _needRebuild = true;
    }

    public void NextPage()
    {
        _currentPageIndex++;
        _needScrollToPageIndex = true;
        _needRebuild = true;
    }

    public void PrevPage()
    {
        _currentPageIndex--;
        _needScrollToPageIndex = true;
        _needRebuild = true;
    }

    public void AddItem(UIWidget item, int beforePosition = -1)
    {
        // Items are reparented under this widget and their scale is reset to one.
        item.gameObject.transform.parent = transform;
        item.gameObject.transform.localScale = Vector3.one;

        if (beforePosition == -1)
        {
            _childs.Add(item);
        }
        else
        {
            _childs.Insert(beforePosition, item);
        }

        // Inserting ahead of the scroll offset shifts the offset by the new item's width. Example:
        // scroll 800, spacing 0, items 768 wide, insert at 1: the prefix 768 does not exceed 800,
        // so scroll becomes 800 + 768 = 1568. Inserting at 0 always shifts, because the loop does
        // not run.
        if (beforePosition != -1)
        {
            var pos = 0;
            var allBeforeWithinScroll = true;
            // Only the items before the insert point are summed; after Insert,
            // _childs[beforePosition] is the new item.
            for (var i = 0; i < beforePosition && i < _childs.Count; i++)
            {
                pos += _childs[i].width;
                if (i > 0)
                {
                    pos += ItemSpacing;
                }

                if (pos > _scrollAbsolutePosition)
                {
                    allBeforeWithinScroll = false;
                    break;
                }
            }

            if (allBeforeWithinScroll)
            {
                _scrollAbsolutePosition += item.width;
            }
        }

        _needRebuild = true;
    }

    public void RemoveItem(int index)
    {
        _needRebuild = true;
    }

    public void OnScroll(float delta)
    {

    }

    /// <summary>
    /// Jumps the scroll to page i and turns auto-scroll off until the next OnPress; ItemSelected
    /// gets i truncated to int. Repeating the current index does nothing.
    /// </summary>
    public void SelectItem(float i)
    {
        if (_selectedItem == i)
        {
            return;
        }

        _autoScrollEnabled = false;
        ScrollToPosition(_scrollAbsolutePosition = _itemSize * i);
        _selectedItem = i;
        _needRebuild = true;

        if (ItemSelected != null)
        {
            ItemSelected((int)i);
        }
    }

    /// <summary>
    /// Any press or release turns auto-scroll back on.
    /// </summary>
    public void OnPress(bool pressed)
    {
        _pressed = pressed;
        _autoScrollEnabled = true;

        if (Pressed != null)
        {
            Pressed(pressed);
        }
    }

    private void ScrollInternall(float delta)
    {
        if (Mathf.Sign(delta) != Mathf.Sign(_scrollFix))
        {
            _scrollFix = 0;
        }

        // Example: a drag of 10.7 at scale 2 moves 10 / 2 = 5 units. A step that would leave the
        // range 0 to _maxScrollPosition is dropped whole, not clamped.
        float newDelta = Mathf.Floor(delta) / PanelManager.Instance.Scale;
        if (_scrollAbsolutePosition + newDelta > _maxScrollPosition || _scrollAbsolutePosition + newDelta < 0)
        {
            return;
        }

        _scrollAbsolutePosition += newDelta;
        _needRebuild = true;
    }

    public void OnDrag(Vector2 delta)
    {
        // Recording the frame keeps DoAutoScroll from running in the same frame as a drag.
        _scrollFrame = Time.frameCount;
        _scrollFix = 0;
        _lastDelta = delta;

        if (Dragged != null)
        {
            // Raised even when scrolling is turned off through SetEnabled.
            Dragged(delta.x, delta.y);
        }

        if (_enabled)
        {
            ScrollInternall(Direction == ListDirection.LeftToRight ? delta.x : -delta.x);
        }
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (_scrollFrame != Time.frameCount && !_pressed)
        {
            DoAutoScroll();
        }

        if (_needRebuild)
        {
            Rebuild();
        }
    }

    private void DoAutoScroll()
    {
        if (!_autoScrollEnabled)
        {
            return;
        }
        var roundedPosition = Math.Round(_scrollAbsolutePosition);
        float newPos = 0;
        var step = 0f;

        // The last drag picks the snap target: a move right by more than 5 rounds down to a page
        // edge, a move left by more than 5 rounds up, anything smaller rounds to the nearest.
        // Example: position 900 after a drag of 8 gives floor(900 / 768) = 1, so the target is
        // 768.
        if (_lastDelta.x > 5f)
        {
            newPos = (int)(Math.Floor(roundedPosition / _itemSize)) * _itemSize;
        }
        else if (_lastDelta.x < -5f)
        {
            newPos = (int)(Math.Ceiling(roundedPosition / _itemSize)) * _itemSize;
        }
        else
        {
            newPos = (int)(Math.Round(roundedPosition / _itemSize)) * _itemSize;
        }

        if ((int)newPos == (int)roundedPosition)
        {
            // Arrived at a page edge: selects the page at the rounded position, e.g. 768 / 768
            // gives item 1.
            SelectItem((int)(Math.Round(roundedPosition / _itemSize)));
            return;
        }

        // Moves a fifth of the remaining distance per frame: (int)(768 - 900) / 5 = -26.4, so the
        // approach slows near the target.
        step = ((int)(newPos - roundedPosition)) / _scrollAutoSpeed;

        if (_scrollAbsolutePosition + step > _maxScrollPosition || _scrollAbsolutePosition + step < 0)
        {
            return;
        }
        _scrollAbsolutePosition += step;
        _needRebuild = true;
    }

    private void Rebuild()
    {
        _needRebuild = false;

        var totalSize = 0;
        // Null or destroyed children are removed here, and i steps back so the next child is not
        // skipped.
        for (var i = 0; i < _childs.Count; i++)
        {
            if (_childs[i] != null)
            {
                totalSize += _childs[i].width;
            }
            else
            {
                _childs.RemoveAt(i);
                i--;
            }
        }

        if (_childs.Count > 0)
        {
            totalSize += (_childs.Count - 1) * ItemSpacing;
        }

        // Pending requests are checked in this order and each clears all three flags, so a page
        // request overrides a pending item request. The page position is the widget width times
        // the page index.
        if (_needScrollToPageIndex)
        {
            _needScrollToPageIndex = false;
            _needScrollRelative = false;
            _needScrollToItem = false;
            _scrollAbsolutePosition = width * _currentPageIndex;
        }

        if (_needScrollToItem)
        {
            _needScrollToPageIndex = false;
            _needScrollRelative = false;
            _needScrollToItem = false;

            _scrollAbsolutePosition = 0;
            // Sums the widths and spacing of the items before the target. Example: index 2, widths
            // 100, spacing 10: the loop adds 100 + 10, then the item at n = 1 adds 100, for 210.
            var stopIndex = _scrollItemIndex - 1;
            var last = _childs.Count - 1;
            var n = 0;
            for (n = 0; n < stopIndex && n < last; n++)
            {
                _scrollAbsolutePosition += (Direction == ListDirection.LeftToRight ? _childs[n].width : _childs[last - n].width);
                _scrollAbsolutePosition += ItemSpacing;
            }

            if (n < _scrollItemIndex && n < _childs.Count)
            {
                _scrollAbsolutePosition += (Direction == ListDirection.LeftToRight ? _childs[n].width : _childs[last - n].width);
            }
        }

        if (_needScrollRelative)
        {
            _needScrollToPageIndex = false;
            _needScrollRelative = false;
            _needScrollToItem = false;
            _scrollAbsolutePosition = (int)(totalSize * _scrollRelative);
        }

        // Example: three children give 2 * 768 = 1536, whatever their widths.
        _maxScrollPosition = (_childs.Count - 1) * (int)_itemSize;

        if (Direction == ListDirection.LeftToRight)
        {
            // Child i gets x equal to the scroll minus the widths of the children before it minus
            // i times ItemSpacing. With scroll 0, widths of 768 and no spacing, that gives 0, -768
            // and -1536. Its y is set to LeftMargin.
            var pos = -_scrollAbsolutePosition;
            var addSpacing = false;

            for (int i = 0; i < _childs.Count; i++)
            {
                var localPos = _childs[i].transform.localPosition;
                localPos.y = LeftMargin;
                localPos.x = -pos;
                if (addSpacing)
                {
                    localPos.x -= ItemSpacing;
                }

                _childs[i].transform.localPosition = localPos;

                pos += _childs[i].width;
                if (addSpacing)
                {
                    pos += ItemSpacing;
                }

                addSpacing = true;
            }
        }
        else
        {
            var posR = width + _scrollAbsolutePosition;
            var addSpacingR = false;

            for (int i = 0; i < _childs.Count; i++)
            {
                var localPos = _childs[i].transform.localPosition;
                localPos.y = LeftMargin;
                localPos.x = -posR;
                if (addSpacingR)
                {
                    localPos.x += ItemSpacing;
                }

                localPos.x += _childs[i].width;

                _childs[i].transform.localPosition = localPos;

                posR -= _childs[i].width;
                if (addSpacingR)
                {
                    posR -= ItemSpacing;
                }

                addSpacingR = true;
            }
        }
    }
}
