/*
 * Asks the player to rate the game (PanelData "reason": why it was asked); the stars are in
 * RateUsContent.
 */
public class RateUsDialog : CompactDialog
{
    private DialogCaptionControl _caption;

    public RateUsDialog()
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        _caption = new DialogCaptionControl(Language.Message.Connected_Win_Name_RateGame);
        _caption.CloseClicked += PanelManager.Back;
        AddCompactControl(AddChild(_caption));
        AddCompactControl(AddChild(new RateUsContent(Data.Get<int>("reason"))));
    }

    public override void Clean()
    {
        if (_caption != null)
            _caption.CloseClicked -= PanelManager.Back;
        _caption = null;
        base.Clean();
    }
}
