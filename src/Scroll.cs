/*
 * Wraps ListBox as a vertical, centred scroll list. It exposes the scroll position as an absolute
 * Y offset, as a drag amount and through a fraction-based reset.
 */
using UnityEngine;

public class Scroll : ListBox
{
    public Scroll()
    {
    }

    public Scroll(string prefabName)
        : base(prefabName)
    {
    }

    public int AbsoluteYOffset
    {
        get
        {
            return ScrollAbsolutePosition;
        }
    }

    public Vector2 DragAmount
    {
        get
        {
            return new Vector2(0, ScrollAbsolutePosition);
        }
    }

    public void ResetPosition(Vector2 targetPos = new Vector2())
    {
        // targetPos.y is a fraction of the full range: with a maximum of 400, y = 0.5 scrolls to
        // 200, and the default (0,0) scrolls to position 0.
        int value = Mathf.RoundToInt(targetPos.y * MaxScrollAbsolutePosition);
        ScrollToPosition(value);
    }

    public void UpdatePosition()
    {
    }

    /// <summary>Moves the list's scroll bar (its "ScrollBar" part) this far to the right of its place in the prefab.</summary>
    public int ScrollBarXOffset
    {
        get { return _scrollBarXOffset; }
        set
        {
            // Moves the bar by the difference from the stored offset, so setting 10 and then 15
            // shifts it 5 more; with no instance the value is only stored.
            var bar = Instance != null ? Instance.transform.Find("ScrollBar") : null;
            if (bar != null)
                bar.localPosition += new Vector3(value - _scrollBarXOffset, 0, 0);
            _scrollBarXOffset = value;
        }
    }

    private int _scrollBarXOffset;

    protected override void CreateControls()
    {
        base.CreateControls();
        this.ListDirection = global::UIListBox.ListDirection.TopToBottom;
        this.Anchor = HorizontalAnchor.Center;
    }
}
