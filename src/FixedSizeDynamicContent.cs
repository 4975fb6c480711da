/*
 * A block of a set size: PreferableSize is its Size, which the owner may change in place
 * (a spacing grows to fill what is left of a panel, for example). Its children stack from the top.
 */
public class FixedSizeDynamicContent : DynamicControl
{
    public Point Size { get; set; }

    public FixedSizeDynamicContent(string prefabName, Point size) : base(prefabName)
    {
        _layoutType = LayoutType.Vertical;
        Size = size ?? new Point();
    }

    public override Point PreferableSize
    {
        get { return Size; }
    }
}
