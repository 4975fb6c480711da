/*
 * The alert shown when the hero cannot take more experience: a caption over HeroAddExpAlertContent.
 */
public class HeroAddExpAlertDialog : CompactDialog
{
    private DialogCaptionControl _caption;

    public HeroAddExpAlertDialog() : base("EmptyDialogWithShading")
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        _caption = new DialogCaptionControl(Language.Message.Attention);
        // This handler is removed in Clean, so every subscription made here has a matching
        // removal.
        _caption.CloseClicked += PanelManager.Back;
        AddCompactControl(AddChild(_caption));
        // The content is resolved from the container, so whichever subclass is registered for
        // HeroAddExpAlertContent supplies the texts.
        AddCompactControl(AddChild(IoCSetup.Resolve<HeroAddExpAlertContent>()));
    }

    public override void Clean()
    {
        // The null check covers Clean running before CreateControls.
        if (_caption != null)
            _caption.CloseClicked -= PanelManager.Back;
        _caption = null;
        base.Clean();
    }
}
