/*
 * Shows a square waiting indicator, 128 by default, kept out of layout and spread over its parent.
 */
using Data;
using UnityEngine;

using Utils = Client.Utils;

public class WaitControl : DynamicControl
{
    private readonly int _size;

    public WaitControl() : this(128)
    {
    }

    public WaitControl(int size) : base("Common/WaitControl")
    {
        IsFlexibleWidth = IsFlexibleHeight = true;
        RequireContextBinding = false;
        ExcludeFromLayout = true;
        _size = size;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // Sizes the first UITexture in the prefab; without one the prefab's size stays.
        var texture = Instance.GetComponentInChildren<UITexture>();
        if (!texture)
        {
            return;
        }

        texture.width = _size;
        texture.height = _size;
    }

    protected override void CustomUpdateLayout()
    {
        // Shifts left by the parent's full width when right-anchored, by half when centred, and
        // not at all when left-anchored. A hidden control is moved a further 10000 away. A centred
        // parent 300 wide gives -150.
        int offset = 0;
        var parentWidget = Parent.UIWidget;
        if (Client.Utils.Helper.IsRightAnchor(parentWidget))
        {
            offset -= parentWidget.width;
        }
        else if (!Client.Utils.Helper.IsLeftAnchor(parentWidget))
        {
            offset -= parentWidget.width / 2;
        }

        if( !this.Visible )
        {
            offset += 10000;
        }
        SetPositionAndRect(offset, 0, parentWidget.width, parentWidget.height, true);
    }
}
