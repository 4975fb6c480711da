/*
 * The reward for linking the profile to Facebook: the award block in a dialog with its caption.
 */
public class FBConnectAwardPanel : CompactDialog
{
    private DialogCaptionControl _caption;

    public FBConnectAwardPanel()
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        _caption = new DialogCaptionControl(Language.FB_Connect_Dialog.Win_Name);
        _caption.CloseClicked += PanelManager.Back;
        AddCompactControl(AddChild(_caption));
        AddCompactControl(AddChild(new FBConnectAwardBlock()));
    }

    public override void Clean()
    {
        if (_caption != null)
            _caption.CloseClicked -= PanelManager.Back;
        _caption = null;
        base.Clean();
    }
}
