/*
 * Lines its children up from left to right on the "LayoutControl" prefab, as a group at the left,
 * in the center or at the right of its width, which it takes from its parent.
 */
public class HorizontalLayout : DynamicControl
{
    private readonly HorizontalAnchor _anchor;

    public HorizontalLayout(HorizontalAnchor anchor, string prefabName = "LayoutControl") : base(prefabName)
    {
        _layoutType = LayoutType.Horizontal;
        _anchor = anchor;
        IsFlexibleWidth = true;
        _layoutAlign = anchor == HorizontalAnchor.Left ? 0f : anchor == HorizontalAnchor.Right ? 1f : 0.5f;
    }

    protected override void CreateControls()
    {
        switch (_anchor)
        {
            case HorizontalAnchor.Left:
                UIWidget.pivot = global::UIWidget.Pivot.Left;
                break;
            case HorizontalAnchor.Right:
                UIWidget.pivot = global::UIWidget.Pivot.Right;
                break;
            default:
                UIWidget.pivot = global::UIWidget.Pivot.Center;
                break;
        }
        base.CreateControls();
    }
}
