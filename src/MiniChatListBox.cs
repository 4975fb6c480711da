/*
 * Lays out child widgets in a horizontal strip that the user drags, and snaps the strip to pages
 * of a fixed 660-unit width afterwards. Input handlers and public calls only change the shared
 * scroll offset and set a rebuild flag; OnUpdate then runs the snapping step when the list was not
 * dragged this frame and is not pressed, and calls Rebuild to reposition every child from the
 * offset. Reaching a page selects it, which turns auto-scroll off until the next press.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MiniChatListBox : UIWidget
{
    [Serializable]
    public enum ListDirection
    {
        LeftToRight
    }

    /// <summary>
    /// Page width for snapping and selection: page i starts at offset 660 * i, whatever the
    /// children's real widths.
    /// </summary>
    private const float ItemSize = 660;
    /// <summary>
    /// Both the drag speed that decides the snap direction and the divisor that makes each
    /// auto-scroll step a fifth of the remaining distance.
    /// </summary>
    private const float ScrollAutoSpeed = 5f;

    private readonly List<UIWidget> _childs = new List<UIWidget>();

    private bool _needRebuild;
    private float _scrollAbsolutePosition;
    private bool _needScrollRelative;
    private int _scrollItemIndex;
    private bool _needScrollToItem;
    private int _scrollFrame = -1;
    private float _scrollFix;
    private bool _pressed;
    private bool _autoScrollEnabled = true;
    private Vector2 _lastDelta;
    private bool _enabled = true;
    private int _selectedItem;
    private int _maxScrollPosition;

    public ListDirection Direction;
    public int ItemSpacing;
    public int LeftMargin = 0;

    public float ScrollFactor = 0.25f;

    public event ParameterHandler<int> ItemSelected;
    public event ParameterHandler<bool> Pressed;
    public event Parameter2Handler<float, float> Dragged;

    public List<UIWidget> Childs
    {
        get
        {
            return new List<UIWidget>(_childs);
        }
    }

    public bool IsIdle { get; private set; }    

    protected override void OnAnchor()
    {
        // Size and position are captured before base anchoring so that any change it makes marks
        // the layout for rebuilding.
        var position = this.cachedTransform.localPosition;
        var width = this.width;
        var height = this.height;

        base.OnAnchor();

        if ((position != this.cachedTransform.localPosition) || (width != this.width) || (height != this.height))
        {
            this._needRebuild = true;
        }
    }

    public void ScrollTo(float position)
    {
        position = Mathf.Clamp01(position);
    }
    public void SetEnabled(bool enabled){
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

    public void AddItem(UIWidget item, int beforePosition = -1)
    {
        item.gameObject.transform.parent = transform;
        item.gameObject.transform.localScale = Vector3.one;

        if (beforePosition == -1)
        {
            this._childs.Add(item);
        }
        else
        {
            this._childs.Insert(beforePosition, item);
        }

        // When inserting before existing items, the offset grows by the new item's width unless
        // the items ahead of it already reach past the offset, keeping the shown content in place.
        // Widths 660, no spacing, offset 1320, insert at 1: the first item ends at 660, so the
        // offset becomes 1980.
        if (beforePosition != -1)
        {
            var position = 0;
            var reposition = true;

            for (var i = 0; i < beforePosition; i++)
            {
                if (i >= this._childs.Count)
                {
                    break;
                }

                position += this._childs[i].width;

                if (i > 0)
                {
                    position += this.ItemSpacing;
                }

                if (position > this._scrollAbsolutePosition)
                {
                    reposition = false;
                    break;
                }
            }

            if (reposition)
            {
                _scrollAbsolutePosition += item.width;
            }
        }

        this._needRebuild = true;
    }

    public void RemoveItem(UIWidget item)
    {
        this._childs.Remove(item);
        // If item 0 is already selected, SelectItem returns at once and the offset stays as it is.
        SelectItem ( 0 );
        this._needRebuild = true;
    }
    public void OnScroll(float delta){
    }
    public void SelectItem(int i)
    {
        if (_selectedItem==i) return;        
        // Indexes past the end are clamped to the last one; the offset jumps to 660 * i (index 2
        // gives 1320) and auto-scroll stays off until OnPress.
        if (i > _childs.Count - 1) i = _childs.Count - 1;
        this._autoScrollEnabled = false;
        ScrollToPosition( _scrollAbsolutePosition = (float)(ItemSize * i));       
        _selectedItem = i;
        _needRebuild = true;
        if (ItemSelected != null) ItemSelected(i);
    }
    private void OnPress(bool pressed)
    {
        this._pressed = pressed;
        this._autoScrollEnabled = true;

        if (this.Pressed != null)
        {
            this.Pressed(pressed);
        }
    }

    private void ScrollInternall(float delta)
    {
        if (Mathf.Sign(delta) != Mathf.Sign(this._scrollFix))
        {
            _scrollFix = 0;
        }     

        // The delta is floored, divided by the panel scale and rounded: 12.4 at scale 2 moves 6. A
        // step leaving 0..max is dropped whole, not clamped.
        float dt  = Mathf.Floor(delta) / PanelManager.Instance.Scale;

        if (this._scrollAbsolutePosition + dt  > this._maxScrollPosition || this._scrollAbsolutePosition + dt < 0)
        {
            return;
        }
        this._scrollAbsolutePosition += ( float ) System.Math.Round(dt);
        this._needRebuild = true;
        this.IsIdle = false;
    }

    public void OnDrag(Vector2 delta)
    {
        // Recording the frame makes OnUpdate skip auto-scroll this frame; the stored delta later
        // picks the snap direction. Dragged fires even when scrolling is disabled.
        this._scrollFrame = Time.frameCount;
        this._scrollFix = 0;
        this._lastDelta = delta;

        if (this.Dragged != null)
        {
            this.Dragged(delta.x, delta.y);
        }

        if (!_enabled) return;

        // For LeftToRight the x delta is negated, so a leftward drag raises the offset.
        this.ScrollInternall((int)this.Direction == (int)ListDirection.LeftToRight ? -delta.x : delta.x);
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (this._scrollFrame != Time.frameCount && !this._pressed)
        {
            this.DoAutoScroll();
        }

        if (this._needRebuild)
        {
            this.Rebuild();
        }
    }

    private void DoAutoScroll()
    {
        if (!_autoScrollEnabled) return;

        double _position = System.Math.Round(this._scrollAbsolutePosition);
        float _dtPosition = 0;
        float _endPositionDelta = 0;

        // A last drag faster than 5 rightward snaps to the lower page, faster than 5 leftward to
        // the higher one, otherwise to the nearest; at offset 1000 floor gives 660, ceiling and
        // round give 1320.
        if (_lastDelta.x > ScrollAutoSpeed)
        {
            _dtPosition = (int)System.Math.Floor(_position / ItemSize) * ItemSize;
        }
        else if (_lastDelta.x < -ScrollAutoSpeed)
        {
            _dtPosition = (int)System.Math.Ceiling(_position / ItemSize) * ItemSize;
        }
        else
        {
            _dtPosition = (int)System.Math.Round(_position / ItemSize) * ItemSize;
        }

        if ((int)_dtPosition == (int)_position)
        {
            IsIdle = true;            
            SelectItem( (int)System.Math.Round(_position / ItemSize));           
            return;
        }

        // From 1000 toward 1320 the first step is 64, shrinking each frame; a step outside 0..max
        // leaves the list still.
        _endPositionDelta = ((int)_dtPosition - (float)_position) / ScrollAutoSpeed;
        if (this._scrollAbsolutePosition + _endPositionDelta > this._maxScrollPosition || this._scrollAbsolutePosition + _endPositionDelta < 0)
        {
            return;
        }

        this.IsIdle = false;
        this._scrollAbsolutePosition += _endPositionDelta;
        this._needRebuild = true;
    }

    private void Rebuild()
    {
        // Entries whose widgets were destroyed compare equal to null and are removed before
        // layout.
        this._needRebuild = false;

        for (var i = 0; i < this._childs.Count; i++)
        {
            if (this._childs[i] == null)
            {
                this._childs.RemoveAt(i);
                i--;
                continue;
            }
        }

        if (this._needScrollToItem)
        {
            this._needScrollRelative = false;
            this._needScrollToItem = false;

            // Index 2 with widths 660 and spacing 10: the loop adds 670 for item 0, then item 1's
            // width is added, giving 1330.
            var maxIndex = this._scrollItemIndex - 1;
            var itemsCount = this._childs.Count - 1;           

            this._scrollAbsolutePosition = 0;
            var i = 0;

            for (; i < maxIndex; i++)
            {
                if (i >= itemsCount)
                {
                    break;
                }

                this._scrollAbsolutePosition += this.Direction == ListDirection.LeftToRight ? this._childs[i].width : this._childs[itemsCount - i].width;
                this._scrollAbsolutePosition += this.ItemSpacing;
            }

            if (i < this._scrollItemIndex && i < this._childs.Count)
            {
                this._scrollAbsolutePosition += this.Direction == ListDirection.LeftToRight ? this._childs[i].width : this._childs[itemsCount - i].width;                
            }
        }

        if (this._needScrollRelative)
        {
            this._needScrollRelative = false;
            this._needScrollToItem = false;
            this._scrollAbsolutePosition = 0;
        }

        // The max offset depends only on the count: three children give 1320.
        this._maxScrollPosition = (this._childs.Count - 1) * (int)ItemSize;
        // Spacing goes before every child but the first: widths 660, spacing 10 and offset 0 place
        // them at 0, 670 and 1340. LeftMargin is written to y.
        var currentXPosition = -this._scrollAbsolutePosition;

        var spaceUsed = false;

        foreach (var child in this._childs)
        {            
            var position = child.transform.localPosition;
            position.y = this.LeftMargin;
            position.x = currentXPosition;

            if (spaceUsed)
            {
                position.x += this.ItemSpacing;
            }

            child.transform.localPosition = position;
            currentXPosition += child.width;

            if (spaceUsed)
            {
                currentXPosition += this.ItemSpacing;
            }

            spaceUsed = true;
        }
    }
}
