/*
 * A modal back panel that stretches both ways and keeps its inner "content" widget narrower than
 * itself by the padding on each side.
 */
using UnityEngine;

public class AlertBackgroundControl : DynamicControl
{
    private readonly int _paddings;

    public AlertBackgroundControl()
        : this(0)
    {
    }

    public AlertBackgroundControl(int padding)
        : base("EnemyPlayerPanel/Modal/DialogBack")
    {
        _paddings = padding;
        IsFlexibleWidth = IsFlexibleHeight = true;
    }

    public override Transform ContentTransform
    {
        get { return Instance ? Instance.transform.Find("content") : null; }
    }

    /// <summary>
    /// Example: a 600-wide widget with padding 10 gives content 600 - 2*10 = 580.
    /// </summary>
    protected override void RectChanged()
    {
        base.RectChanged();
        var content = ContentTransform.GetComponent<UIWidget>();
        content.width = UIWidget.width - 2*_paddings;
    }
}
