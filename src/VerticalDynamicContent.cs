/*
 * A content block that stacks its children from the top. Size holds the width it asks for and, when
 * set, its height; with no height it is as tall as its visible children (or flexible, when marked so).
 */
public class VerticalDynamicContent : DynamicControl
{
    public Point Size { get; protected set; }

    public VerticalDynamicContent(string prefabName, int width = PanelManager.BaseWidth) : base(prefabName)
    {
        _layoutType = LayoutType.Vertical;
        Size = new Point(width, 0);
    }

    public override Point PreferableSize
    {
        get
        {
            if (IsSizedByController)
                return base.PreferableSize;
            if (Size.Y > 0)
                return new Point(Size.X, Size.Y);
            return new Point(Size.X, IsFlexibleHeight ? 0 : base.PreferableSize.Y);
        }
    }
}
