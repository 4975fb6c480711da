/// <summary>
/// Wraps NotStudiedResearchBlock in a captioned modal dialog, with fixed spacers of 17 above the
/// block and 20 below it.
/// </summary>
internal class NotStudiedResearchPanel : CompactDialog
{
    public NotStudiedResearchPanel() : base("EmptyDialogWithShading")
    { }

    

    protected override void CreateControls()
    {
        base.CreateControls();

        AddCompactControl(AddChild(new DialogCaptionControl(Language.Message.Attention, null, 570)));

        DynamicControl modal = AddChild(new ModalBackground());
        AddCompactControl(modal.AddChild(new VBorderSpacingControl(17)));
        AddCompactControl(modal.AddChild(new NotStudiedResearchBlock()));
        AddCompactControl(modal.AddChild(new VBorderSpacingControl(20)));
    }
}
