/// <summary>
/// Stacks children vertically in a flexible-size layout, setting the widget's pivot from the anchor
/// before base creation. Top and GameTop map to the top pivot, Center to the centre, and Bottom and
/// GameBottom to the bottom. Any other anchor leaves the pivot as the prefab has it.
/// </summary>
public class VerticalLayout : DynamicControl
{
    private readonly VerticalAnchor _anchor;

    public VerticalLayout(VerticalAnchor anchor = VerticalAnchor.Center, string prefabName = "LayoutControl")
        : base(prefabName)
    {
        this._layoutType = LayoutType.Vertical;
        this._anchor = anchor;
        this.IsFlexibleWidth = true;
        this.IsFlexibleHeight = true;
    }

    protected override void CreateControls()
    {
        switch (this._anchor)
        {
            case VerticalAnchor.GameTop:
            case VerticalAnchor.Top:
                this.UIWidget.pivot = global::UIWidget.Pivot.Top;
                break;

            case VerticalAnchor.Center:
                this.UIWidget.pivot = global::UIWidget.Pivot.Center;
                break;

            case VerticalAnchor.GameBottom:
            case VerticalAnchor.Bottom:
                this.UIWidget.pivot = global::UIWidget.Pivot.Bottom;
                break;
        }

        base.CreateControls();
    }
}
