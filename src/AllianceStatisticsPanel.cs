/// <summary>
/// Captioned panel that shows the statistics of the alliance whose id arrives in panel data under
/// "allianceId".
/// </summary>
public class AllianceStatisticsPanel : CaptionPanel
{
    protected override void CreateControls()
    {
        base.CreateControls();

        Caption = Language.Alliance_PlayerIn_Dialog.Statistics;

        int allianceId = this.Data.Get<int>("allianceId");

        AddChild(IoCSetup.Resolve<AllianceStatisticsPanelContent>(allianceId, true));
    }
}
