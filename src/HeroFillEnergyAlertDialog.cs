/*
 * The alert shown when the hero already has full energy: a caption over HeroFillEnergyAlertContent.
 */
public class HeroFillEnergyAlertDialog : CompactDialog
{
    /// <summary>
    /// Created in CreateControls and cleared in Clean, so it stays null if Clean runs before
    /// CreateControls.
    /// </summary>
    private DialogCaptionControl _caption;

    public HeroFillEnergyAlertDialog() : base("EmptyDialogWithShading")
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        _caption = new DialogCaptionControl(Language.Message.Attention);
        // Closing the caption goes back through PanelManager.Back; Clean removes this same
        // handler.
        _caption.CloseClicked += PanelManager.Back;
        AddCompactControl(AddChild(_caption));
        // The content comes from IoCSetup, so any registered subclass of
        // HeroFillEnergyAlertContent takes its place.
        AddCompactControl(AddChild(IoCSetup.Resolve<HeroFillEnergyAlertContent>()));
    }

    public override void Clean()
    {
        if (_caption != null)
            _caption.CloseClicked -= PanelManager.Back;
        _caption = null;
        base.Clean();
    }
}
