/*
 * The shaded body of a dialog under its caption: it fills the dialog and stacks the dialog's
 * blocks from the top.
 */
public class ModalBackground : DynamicControl
{
    public ModalBackground() : base("ModalBackground")
    {
        _layoutType = LayoutType.Vertical;
        IsFlexibleWidth = IsFlexibleHeight = true;
    }
}
