/// <summary>
/// Wraps NotEnoughPowerBlock in a captioned modal dialog, with spacers above and below that
/// subclasses can override to change the spacing.
/// </summary>
internal class NotEnoughPowerPanel : CompactDialog
{
    public NotEnoughPowerPanel() : base("EmptyDialogWithShading")
    { }

    protected virtual void AddTopBorder(DynamicControl bg)
    {
        AddCompactControl(bg.AddChild(new VBorderSpacingControl(17)));
    }

    protected virtual void AddBottomBorder(DynamicControl bg)
    {
        AddCompactControl(bg.AddChild(new VBorderSpacingControl(20)));
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        AddCompactControl(AddChild(new DialogCaptionControl(Language.InvadersReport_Dialog.NotEnoughEnergy, null, 570)));

        DynamicControl modal = AddChild(new ModalBackground());
        
        AddTopBorder(modal);
        AddCompactControl(modal.AddChild(new NotEnoughPowerBlock()));
        AddBottomBorder(modal);
    }
}
