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
        int value = Mathf.RoundToInt(targetPos.y * MaxScrollAbsolutePosition);
        ScrollToPosition(value);
    }

    public void UpdatePosition()
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        this.ListDirection = global::UIListBox.ListDirection.TopToBottom;
        this.Anchor = HorizontalAnchor.Center;
    }
}
