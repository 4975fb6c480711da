/*
 * Centered horizontal layout on the "LayoutControl" prefab that reports a preferred width of 768.
 */
using UnityEngine;

public class FlexibleHorizontalLayout : HorizontalLayout
{
    public FlexibleHorizontalLayout() :
        base(HorizontalAnchor.Center, "LayoutControl")
    {
    }

    public override Point PreferableSize
    {
        get
        {
            return new Point(768, 0, 0);
        }
    }
}
