/*
 * Confirms appointing a clan member as the new leader: the caption over
 * AllianceSetMemberAsLeaderDialogContent, which reads "userData" and "leaveAlliance".
 */
public class AllianceSetMemberAsLeaderDialog : DynamicDialog
{
    public AllianceSetMemberAsLeaderDialog() : base("EmptyDialogWithShading", new Point(570, 500, 0))
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        AddChild(new DialogCaptionControl(Language.Message.Attention) { CloseButtonVisible = false });
        AddChild(IoCSetup.Resolve<AllianceSetMemberAsLeaderDialogContent>());
    }
}
