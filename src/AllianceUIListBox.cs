/*
 * Implements a horizontal, wrap-around carousel of fixed 95-unit slots. Drags from items arrive
 * through OnDrag, move an absolute scroll offset and leave a momentum value that OnUpdate decays
 * each frame while nothing is pressed. Once the momentum drops under the threshold, CheckDelta
 * snaps to the item sitting in the third slot and raises ItemSelected. Rebuild lays all children
 * out from the offset and wraps those that run off either end, and is usually deferred through
 * _needRebuild. _dispatch marks a pending snap and blocks clicks until it completes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AllianceUIListBox : UIWidget
{
    private bool _needRebuild;
    /// <summary>
    /// Scroll offset in whole units. Before wrapping, item i sits at i * _itemWidth minus this
    /// value.
    /// </summary>
    private float _scrollAbsolutePosition;
    /// <summary>
    /// Fractional part of drag deltas, carried to the next ScrollInternall call.
    /// </summary>
    private float _scrollFix;
    /// <summary>
    /// Frame of the last drag, so that auto-scroll does not run in the same frame as a manual drag.
    /// </summary>
    private int _scrollFrame;
    private bool _pressed;
    /// <summary>
    /// Momentum. This is the last scrolled delta, which is decayed by DoAutoScroll and tested
    /// against _deltaDiff.
    /// </summary>
    private float _lastDelta;
    /// <summary>
    /// True while a snap is pending. CheckDelta runs only then, and clicks are ignored.
    /// </summary>
    private bool _dispatch;

    private readonly List<UIWidget> _childs = new List<UIWidget>();

    public event ParameterHandler<int> ItemSelected;

    public ListDirection Direction;

    /// <summary>
    /// Slot stride in UI units. The selected item sits at x = 2 * _itemWidth, which is 190.
    /// </summary>
    private int _itemWidth = 95;
    /// <summary>
    /// Momentum below this magnitude stops auto-scroll and allows a snap.
    /// </summary>
    private float _deltaDiff = 95;

    #region Unity callbacks

    protected override void OnAnchor()
    {
        base.OnAnchor();
        _needRebuild = true;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        // Order matters here. Momentum is applied first, then the snap check sees the decayed
        // value, then the layout is rebuilt once for all changes of the frame.
        if (_scrollFrame != UnityEngine.Time.frameCount && !_pressed)
        {
            DoAutoScroll();
        }

        if (_dispatch)
        {
            CheckDelta();
        }

        if (_needRebuild)
        {
            Rebuild();
        }
    }

    #endregion

    #region Public methods of ListBox

    public void AddItem(DynamicControl child)
    {
        // Every child must be an AllianceCrestItem, because the cast throws otherwise. Its click
        // is routed here for selection.
        var crest = (AllianceCrestItem)child;
        crest.Clicked += CrestItemClickedHandler;

        child.UIWidget.gameObject.transform.parent = transform;
        child.UIWidget.gameObject.transform.localScale = Vector3.one;
        _childs.Add(child.UIWidget);
    }

    private void CrestItemClickedHandler(UIWidget widget)
    {
        if (_dispatch)
            return;

        for (int i = 0; i < _childs.Count; i++)
        {
            // The clicked widget is located by its x position rounded to an integer rather than by
            // reference. The first child with the same rounded x wins.
            if (Convert.ToInt32(_childs[i].transform.localPosition.x) == Convert.ToInt32(widget.transform.localPosition.x))
            {
                // Marks a snap in progress, so further clicks are ignored until CheckDelta
                // confirms the item and clears the flag.
                _dispatch = true;
                SelectItem(i);
                Rebuild();
                break;
            }
        }
    }

    public void OnScroll(float delta)
    {
    }

    public void OnDrag(Vector2 delta)
    {
        _scrollFrame = UnityEngine.Time.frameCount;
        _scrollFix = 0f;
        _dispatch = true;

        // The screen drag is divided by the panel scale to get UI units. Only x counts.
        float offset = delta.x / PanelManager.Instance.Scale;

        ScrollInternall(Direction == ListDirection.LeftToRight ? offset : -offset);
    }

    public void SelectItem(int i)
    {
        // Puts item i into the third slot. For i = 3 the offset is 3*95 - 190 = 95, so Rebuild
        // places item 0 at -95 and item 3 at 190.
        _scrollAbsolutePosition = i * _itemWidth - _itemWidth * 2;

        if (ItemSelected != null)
            ItemSelected(i);

        _needRebuild = true;
    }

    public void LockDispatch(bool value)
    {
        _dispatch = value;
    }

    #endregion

    #region Private methods of ListBox

    public void SetPressed(bool value)
    {
        _pressed = value;
    }

    private void OnPress(bool pressed)
    {
        _pressed = pressed;
    }

    private void ScrollInternall(float delta)
    {
        _lastDelta = delta;

        // The carried fraction is dropped when the drag direction flips. Mathf.Sign treats zero as
        // positive.
        if (Mathf.Sign(delta) != Mathf.Sign(_scrollFix))
        {
            _scrollFix = 0f;
        }

        delta += _scrollFix;
        // Truncates toward zero and keeps the remainder. 10.6 scrolls 10 and carries 0.6. A
        // following 2.7 becomes 3.3, scrolls 3 and carries 0.3. A following -2.7 resets the carry,
        // scrolls -2 and carries -0.7.
        float deltaInt = delta < 0f ? Mathf.Ceil(delta) : Mathf.Floor(delta);
        _scrollFix = delta - deltaInt;

        _needRebuild = true;
        _scrollAbsolutePosition += deltaInt;
    }

    private void DoAutoScroll()
    {
        // Momentum shrinks by 10% per frame, and each step is scrolled. A last drag of 200 yields
        // steps 180, 162, 145.8 and so on down to 86.1, after which the magnitude is under 95 and
        // scrolling stops.
        if (Mathf.Abs(_lastDelta) < _deltaDiff)
        {
            return;
        }

        _lastDelta *= 0.9f;
        ScrollInternall(_lastDelta);
    }

    private void CheckDelta()
    {
        // Snaps only after momentum has died down and no press is active. A drag slower than the
        // threshold therefore snaps on release.
        if (Mathf.Abs(_lastDelta) < _deltaDiff && !_pressed)
        {
            _pressed = false;
            int needItem = -1;

            for (int i = 0; i < _childs.Count; i++)
            {
                // Looks for the first child in the middle band of the third slot. With width 95
                // and an integer half of 47, the band is 142 to 238 inclusive, around the target x
                // of 190.
                if (Convert.ToInt32(_childs[i].transform.localPosition.x) >= _itemWidth + _itemWidth / 2 && 
                        Convert.ToInt32(_childs[i].transform.localPosition.x) <= _itemWidth * 3 - _itemWidth / 2)
                {
                    needItem = i;
                    break;
                }
            }

            // When no child is in the band, _dispatch stays set, so the check repeats next frame.
            if (needItem == -1)
            {
                return;
            }

            _scrollAbsolutePosition = needItem * _itemWidth - _itemWidth * 2;
            _dispatch = false;

            if (ItemSelected != null)
            {
                ItemSelected(needItem);
            }
        }
    }

    private void Rebuild()
    {
        _needRebuild = false;

        // Fewer than five items are never positioned here; their transforms keep whatever
        // positions they had.
        if (_childs.Count < 5)
        {
            return;
        }

        int width = _childs.Count * _itemWidth;
        // Plain layout before wrapping: consecutive slots starting at the negated offset.
        float shift = -_scrollAbsolutePosition;

        foreach (var control in _childs)
        {
            var pos = control.transform.localPosition;
            pos.x = shift;
            control.transform.localPosition = pos;
            shift += _itemWidth;
        }

        var child = _childs[0];
        var childPos = child.transform.localPosition;
        // Integer division makes this positive only once the first item's x reaches width -
        // _itemWidth. Combined with x > width, the first item is shifted back by one width and
        // that x is stored as the offset.
        var childDeltaPosFactorized = Convert.ToInt32(childPos.x) / (width - _itemWidth) * (width - _itemWidth);
            
        if (childDeltaPosFactorized > 0 && childPos.x > width)
        {
            childPos.x = childPos.x - width;
            _scrollAbsolutePosition = Convert.ToInt32(childPos.x);
            child.transform.localPosition = childPos;
        }

        {
            // A first item right of zero leaves a gap on the left, so the last item is moved one
            // slot before it.
            if (childPos.x > 0)
            {
                var lastChild = _childs[_childs.Count - 1];
                var lastChildPos = lastChild.transform.localPosition;
                lastChildPos.x = childPos.x - _itemWidth;
                lastChild.transform.localPosition = lastChildPos;
            }
        }

        // Walking backwards, each item with positive x pulls its predecessor to the slot just left
        // of it, overriding the plain layout.
        for (int i = _childs.Count - 1; i >= 1; i--)
        {
            var lastchild = _childs[i];
            var lastchildPos = lastchild.transform.localPosition;
            if (lastchildPos.x > 0)
            {
                var preChild = _childs[i - 1];
                var preChildPos = preChild.transform.localPosition;
                preChildPos.x = lastchildPos.x - _itemWidth;
                preChild.transform.localPosition = preChildPos;
            }
        }

        child = _childs[_childs.Count - 1];
        childPos = child.transform.localPosition;
            
        // If the last item is more than one slot left of zero, the offset is reset. The new value
        // is used by the next Rebuild.
        if (childPos.x < -_itemWidth)
        {
            _scrollAbsolutePosition = 0;
        }

        // Mirror of the left wrap. While the last item is left of x = 380, the first item goes one
        // slot after it, and the loop below pulls each item after any item left of 380. With six
        // items and offset 285, the plain layout is -285, -190, -95, 0, 95, 190. Item 0 moves to
        // 285, item 1 moves to 380, and items 2 to 5 stay.
        if (childPos.x < 4 * _itemWidth)
        {
            var lastChild = _childs[0];
            var lastChildPos = lastChild.transform.localPosition;
            lastChildPos.x = childPos.x + _itemWidth;
            lastChild.transform.localPosition = lastChildPos;
        }

        for (int i = 0; i < _childs.Count - 1; i++)
        {
            var preChild = _childs[i];
            var preChildPos = preChild.transform.localPosition;
                
            if (preChildPos.x < 4 * _itemWidth)
            {
                var nextChild = _childs[i + 1];
                var nextChildPos = nextChild.transform.localPosition;
                    
                nextChildPos.x = preChildPos.x + _itemWidth;
                nextChild.transform.localPosition = nextChildPos;
            }
        }
    }

    #endregion

    #region Subtypes

    [Serializable]
    public enum ListDirection
    {
        LeftToRight
    }

    #endregion
}
