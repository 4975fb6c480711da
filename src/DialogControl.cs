/*
 * Base for dialog child controls. They stretch to flexible width, and a real change of visibility
 * calls Update on the parent panel, while setting the same value again does nothing.
 */
using System;
using Object = System.Object;

public class DialogControl : DynamicControl
{
    protected DialogControl(string prefabName = null) : base(prefabName)
    {
        IsFlexibleWidth = true;
    }

    public override bool Visible
    {
        set
        {
            if (base.Visible == value)
                return;

            base.Visible = value;

            DynamicPanel pp = ParentPanel;
            if (pp != null)
                pp.Update();
        }
    }
}
