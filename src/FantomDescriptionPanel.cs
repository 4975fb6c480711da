/*
 * Builds a shaded compact dialog: an attention caption, then a modal background holding the
 * description block, which gets the panel's integer "substate" data, and bottom spacing.
 */
using static Language;

internal class FantomDescriptionPanel : CompactDialog
{
    public FantomDescriptionPanel() : base("EmptyDialogWithShading")
    {}

    protected override void CreateControls()
    {
        base.CreateControls();
        AddCompactControl(AddChild(new DialogCaptionControl(Language.Message.Attention, null, 570)));
        var shaded = AddChild(new ModalBackground());
        AddCompactControl(shaded.AddChild(new FantomDescriptionBlock(Data.Get<int>("substate"))));
        AddCompactControl(shaded.AddChild(new VBorderSpacingControl(11)));
    }
}
