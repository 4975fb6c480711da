/*
 * Choosing a title for a jarl (PanelData "selectedUser"): the titles not yet given, from which
 * the list content assigns one.
 */
public class DignitySelectPanel : CaptionPanel
{
    public DignitySelectPanel()
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        Caption = Language.PlaceOfPower_Title_Dialog.Connected_Win_Name_AssignTitle;

        var background = AddChild(new BackgroundControl());
        background.AddChild(IoCSetup.Resolve<DignityListContent>(false));
        background.AddChild(new VBottomBorderSpacingControl());
    }
}
