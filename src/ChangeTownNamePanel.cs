/*
 * Compact dialog that shows a caption and an alert background holding ChangeTownNameBlock; the
 * caption and the block are both registered through AddCompactControl, the block as a child of the
 * background.
 */

internal class ChangeTownNamePanel : CompactDialog
{
    public ChangeTownNamePanel() : base(null)
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        AddCompactControl(AddChild(new DialogCaptionControl(Language.Stronghold_Dialog.Connected_Win_Name_ChangeCityName, null, 570)));
        var alertBackground = AddChild(new AlertBackgroundControl());
        // The block is added under the background rather than directly to the dialog, so it sits
        // inside it.
        AddCompactControl(alertBackground.AddChild(new ChangeTownNameBlock()));
    }
}
