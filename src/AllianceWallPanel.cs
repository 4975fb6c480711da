/*
 * Captioned panel that shows an alliance wall. It sets the clan wall caption, adds a background
 * and places wall content built from the AllianceData stored under the alliance key.
 */
using static Language;

public class AllianceWallPanel : CaptionPanel
{
    public AllianceWallPanel()
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        Caption = AnotherAlliance_Information_Dialog.Tab_ClanWall;

        TopBorder();

        BackgroundControl backgroundControl = new BackgroundControl();
        AddChild(backgroundControl);

        Data.AllianceData allianceData = Data.Get<Data.AllianceData>("alliance");

        backgroundControl.AddChild(IoCSetup.Resolve<AllianceWallPanelContent>(allianceData));
    }

    /// <summary>
    /// Empty hook for subclasses to add a top border.
    /// </summary>
    protected virtual void TopBorder()
    {
    }
}
