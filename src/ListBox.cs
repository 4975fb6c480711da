/*
 * A scrolling list of controls on a UIListBox: its children are sized to the list's width and their
 * preferable heights, and the UIListBox stacks and scrolls them. A position can be saved under a key
 * and restored when the list is built again. With DisableInvisibleItems, the rows scrolled out of
 * sight are switched off (weakly: they keep their place) and ItemVisibleChanged tells of each change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ListBox : DynamicControl
{
    /// <summary>
    /// Static, so it is shared by every ListBox and outlives a list that is cleaned and built
    /// again; it is keyed by PositionKey, not by the instance.
    /// </summary>
    private static readonly Dictionary<string, int> _savedPositions = new Dictionary<string, int>();

    private UIListBox _list;
    private HorizontalAnchor _anchor = HorizontalAnchor.Center;
    private UIListBox.ListDirection _direction = UIListBox.ListDirection.TopToBottom;
    private bool _sticked = true;
    private bool _allowScroll = true;
    private bool _allowAnyScrollPosition;
    private float _decelerationAmount = 0.9f;
    private int _leftMargin;

    public event Parameter2Handler<DynamicControl, bool> ItemVisibleChanged;
    /// <summary>
    /// Children added but not yet passed through UpdateItemsVisibility; AddChild adds them, and the
    /// first visibility pass or RemoveChild takes them out.
    /// </summary>
    private readonly HashSet<DynamicControl> _untold = new HashSet<DynamicControl>();
    public event Parameter2Handler<bool, ListBox> ScrollPositionChanged;

    public ListBox() : this(null)
    {
    }

    /// <summary>
    /// A null or empty prefab name falls back to the "ListBox" prefab.
    /// </summary>
    public ListBox(string prefabName) : base(string.IsNullOrEmpty(prefabName) ? "ListBox" : prefabName)
    {
        IsFlexibleWidth = IsFlexibleHeight = true;
    }

    #region Properties

    public UIListBox UIListBox
    {
        get { return _list; }
    }

    public override Transform ContentTransform
    {
        // Before CreateControls has found the UIListBox, or when that UIListBox has no content
        // transform, children go under the base control's content transform.
        get { return _list && _list.ContentTransform ? _list.ContentTransform : base.ContentTransform; }
    }

    /// <summary>
    /// Its setter does not call Apply; the change shows at the next UpdateItemsVisibility, on
    /// layout or on scroll.
    /// </summary>
    public bool DisableInvisibleItems { get; set; }

    /// <summary>How far past the visible area (a share of the list's height) a row still counts as seen.</summary>
    public float DisableInvisibleItemsOffset { get; set; }

    public HorizontalAnchor Anchor
    {
        get { return _anchor; }
        set
        {
            // Each setter stores the value and calls Apply; before the control is created Apply
            // returns at once, and CreateControls applies all the stored values later.
            _anchor = value;
            Apply();
        }
    }

    public UIListBox.ListDirection ListDirection
    {
        get { return _direction; }
        set
        {
            _direction = value;
            Apply();
        }
    }

    public bool Sticked
    {
        get { return _sticked; }
        set
        {
            _sticked = value;
            Apply();
        }
    }

    public bool AllowScroll
    {
        get { return _allowScroll; }
        set
        {
            _allowScroll = value;
            Apply();
        }
    }

    public bool AllowAnyScrollPosition
    {
        get { return _allowAnyScrollPosition; }
        set
        {
            _allowAnyScrollPosition = value;
            Apply();
        }
    }

    public float DecelerationAmount
    {
        get { return _decelerationAmount; }
        set
        {
            _decelerationAmount = value;
            Apply();
        }
    }

    public int LeftMargin
    {
        get { return _leftMargin; }
        set
        {
            _leftMargin = value;
            Apply();
        }
    }

    public int ScrollAbsolutePosition
    {
        get { return _list ? _list.ScrollAbsolutePosition : 0; }
    }

    public int MaxScrollAbsolutePosition
    {
        get { return _list ? _list.MaxScrollPosition : 0; }
    }

    #endregion

    #region Children

    public override DynamicControl AddChild(DynamicControl control, int beforePosition = -1)
    {
        if (control == null)
            return null;
        // Taking the control out of the UIListBox first keeps a control that is added again from
        // appearing there twice.
        if (_list)
            _list.RemoveItem(control);
        var result = base.AddChild(control, beforePosition);
        _untold.Add(control);
        // Only a created control that ended up parented here reaches the UIListBox; a
        // beforePosition outside the UIListBox's own item count becomes -1, which appends the
        // control.
        if (_list && control.IsCreated && control.Parent == this)
            _list.AddItem(control, beforePosition >= 0 && beforePosition < _list._childs.Count ? beforePosition : -1);
        return result;
    }

    public override void RemoveChild(DynamicControl control)
    {
        // The control is also dropped from _untold, so a row removed before its first visibility
        // pass is not reported later.
        base.RemoveChild(control);
        _untold.Remove(control);
        if (_list && control != null)
            _list.RemoveItem(control);
    }

    public override void SetChildPosition(DynamicControl control, int position)
    {
        base.SetChildPosition(control, position);
        SyncOrder();
    }

    /// <summary>
    /// List.Sort is not stable, so ties fall back to each row's old index: for rows A, B, C where A
    /// equals C and both come after B, the result is B, A, C.
    /// </summary>
    public void SortChilds(Comparison<DynamicControl> comparison)
    {
        var sorted = new List<DynamicControl>(_childs);
        // A stable sort: equal rows keep their order.
        var order = new Dictionary<DynamicControl, int>();
        for (int i = 0; i < sorted.Count; i++)
            order[sorted[i]] = i;
        sorted.Sort((a, b) =>
        {
            int result = comparison(a, b);
            return result != 0 ? result : order[a].CompareTo(order[b]);
        });
        _childs.Clear();
        _childs.AddRange(sorted);
        SyncOrder();
    }

    /// <summary>
    /// Rebuilds the UIListBox's item list from _childs in their current order, leaving out rows
    /// that are not created or are excluded from layout, then asks it to rebuild sizes and
    /// positions.
    /// </summary>
    private void SyncOrder()
    {
        if (!_list)
            return;
        _list._childs.Clear();
        foreach (var child in _childs)
        {
            if (child.IsCreated && !child.ExcludeFromLayout)
                _list._childs.Add(child);
        }
        _list.RequestRebuild();
        _list.RequestPositionsRebuild();
    }

    /// <summary>Hands the children of type T to the pool, to be taken again by the next list.</summary>
    public void AddChildsToPool<T>() where T : DynamicControl
    {
        foreach (var child in GetChilds<T>())
            PoolManager.Instance.AddControl(child);
    }

    #endregion

    #region Scrolling

    public void ScrollToPosition(int position)
    {
        if (_list)
            _list.ScrollToPosition(position);
    }

    public void ScrollToItem(int index)
    {
        if (_list)
            _list.ScrollToItem(index);
    }

    /// <summary>Brings the item at the index into view (TaskBlock shows the row under an opened one).</summary>
    public void ShowItem(int index)
    {
        ScrollToItem(index);
    }

    public void SavePosition(string key)
    {
        _savedPositions[PositionKey(key)] = ScrollAbsolutePosition;
    }

    public void RestorePosition(string key)
    {
        int position;
        if (_savedPositions.TryGetValue(PositionKey(key), out position))
            ScrollToPosition(position);
    }

    public void ErasePosition(string key)
    {
        _savedPositions.Remove(PositionKey(key));
    }

    /// <summary>
    /// Builds keys of the form panel type/list type/key: a ListBox in a MailPanel saving "inbox"
    /// uses "MailPanel/ListBox/inbox", so equal keys in different panels do not collide; a list
    /// with no parent panel gives a key starting with "/".
    /// </summary>
    private string PositionKey(string key)
    {
        var panel = ParentPanel;
        return (panel != null ? panel.GetType().Name : string.Empty) + "/" + GetType().Name + "/" + key;
    }

    #endregion

    #region Life

    protected override void CreateControls()
    {
        // A UIListBox already in the prefab is reused; only when there is none is one added to the
        // instance.
        _list = Instance.GetComponentInChildren<UIListBox>();
        if (!_list)
            _list = Instance.AddComponent<UIListBox>();
        // Clean removes this handler again.
        _list.ScrollPositionChanged += ListScrollPositionChanged;
        Apply();
        base.CreateControls();
    }

    private void Apply()
    {
        if (!_list)
            return;
        _list.Direction = _direction;
        _list.Sticked = _sticked;
        _list.DecelerationAmount = _decelerationAmount;
        _list.LeftMargin = _leftMargin;
        _list.AllowAnyScrollPosition = _allowAnyScrollPosition;
        // DragEnabled and LockScroll both follow AllowScroll, always as opposites.
        _list.DragEnabled = _allowScroll;
        _list.LockScroll = !_allowScroll;
        // Left and Right pin the list's top corner; Center and any other anchor use the top
        // middle.
        switch (_anchor)
        {
            case HorizontalAnchor.Left:
                _list.pivot = UIWidget.Pivot.TopLeft;
                break;
            case HorizontalAnchor.Right:
                _list.pivot = UIWidget.Pivot.TopRight;
                break;
            default:
                _list.pivot = UIWidget.Pivot.Top;
                break;
        }
    }

    protected override void RectChanged()
    {
        base.RectChanged();
        // Only when the UIListBox is a separate widget from the control's own does it need
        // resizing to match.
        if (_list && UIWidget && _list != UIWidget)
            _list.SetSize(UIWidget.width, UIWidget.height);
    }

    /// <summary>Gives each shown row the list's width (or its own) and its preferable height; the UIListBox places them.</summary>
    protected override void UpdateLayout()
    {
        if (!_list)
        {
            base.UpdateLayout();
            return;
        }
        if (UIWidget && _list != UIWidget)
            _list.SetSize(UIWidget.width, UIWidget.height);

        // For example, a list 600 wide with LeftMargin 20 gives 580 to each flexible row.
        int width = _list.width - _leftMargin;
        // Runs over a copy, so the loop is not affected if _childs changes during a child's
        // Update.
        foreach (var child in _childs.ToArray())
        {
            if (!child.IsCreated || !child.Visible || child.Parent != this)
                continue;
            // Excluded rows keep the size they have but are still updated.
            if (child.ExcludeFromLayout)
            {
                child.Update();
                continue;
            }
            var size = child.PreferableSize;
            // A flexible row, or one with no preferred width, takes the list's width; the height
            // is the preferred one, else the row's current widget height, else 0.
            int w = child.IsFlexibleWidth || size.X <= 0 ? width : size.X;
            int h = size.Y > 0 ? size.Y : (child.UIWidget ? child.UIWidget.height : 0);
            child.SetRect(w, h);
            child.Update();
        }
        _list.RequestRebuild();
        _list.RequestPositionsRebuild();
        CustomUpdateLayout();
        PostUpdateLayout();
        // Runs last, so it measures rows with the heights just set.
        UpdateItemsVisibility();
    }

    private void ListScrollPositionChanged(bool byUser)
    {
        UpdateItemsVisibility();
        if (ScrollPositionChanged != null)
            ScrollPositionChanged(byUser, this);
    }

    /// <summary>
    /// A row counts as seen while any part of it lies in the window from the scroll position minus
    /// the margin to the scroll position plus the height plus the margin; with height 800, offset
    /// 0.5 and scroll 1000 the window runs from 600 to 2200, so a row at 500 that is 80 high
    /// (ending at 580) is switched off.
    /// </summary>
    private void UpdateItemsVisibility()
    {
        if (!DisableInvisibleItems || !_list)
            return;
        int height = _list.height;
        float margin = height * DisableInvisibleItemsOffset;
        float top = ScrollAbsolutePosition - margin;
        float bottom = ScrollAbsolutePosition + height + margin;
        // Row tops are summed from 0 in list order, adding each height and the spacing; for any
        // direction other than top-to-bottom the children are walked from the last.
        int y = 0;
        for (int i = 0; i < _childs.Count; i++)
        {
            var child = _childs[_direction == UIListBox.ListDirection.TopToBottom ? i : _childs.Count - 1 - i];
            if (!child.IsCreated || !child.Visible || child.ExcludeFromLayout)
                continue;
            int itemHeight = child.UIWidget ? child.UIWidget.height : 0;
            bool visible = y + itemHeight >= top && y <= bottom;
            y += itemHeight + _list.ItemSpacing;
            // A row is told of its visibility once it is first placed, then of each change; one placed in
            // sight is shown from hidden, as one scrolled in (BaseMessage.SetActive acts on a change only).
            bool placed = _untold.Remove(child);
            if (placed && visible && ItemVisibleChanged != null)
                ItemVisibleChanged(child, false);
            // A row whose state has not changed is skipped, except on its first pass, which always
            // applies its state and reports it.
            if (child.WeakVisible == visible && !placed)
                continue;
            child.ApplyWeakVisible(visible);
            if (ItemVisibleChanged != null)
                ItemVisibleChanged(child, visible);
        }
    }

    public override void Clean()
    {
        if (_list)
            _list.ScrollPositionChanged -= ListScrollPositionChanged;
        // With _list set to null, Apply, the scroll methods and the visibility pass do nothing
        // until CreateControls runs again.
        _list = null;
        base.Clean();
    }

    #endregion
}
