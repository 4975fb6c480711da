/*
 * Handing the clan's leadership to another member (PanelData "leaveAlliance": the leader leaves
 * the clan afterwards): the clan's other members, each with a button that asks for confirmation in
 * AllianceSetMemberAsLeaderDialog.
 */
public class AllianceGiveLeadershipPanel : CaptionPanel
{
    public AllianceGiveLeadershipPanel()
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        Caption = Language.Alliance_PlayerIn_TransferPower_Screen.Win_Name;

        var background = AddChild(new BackgroundControl());
        background.AddChild(new VBorderSpacingControl());
        // The scroll sits between the top and bottom spacers, and every member row and button goes
        // into it.
        var scroll = background.AddChild<Scroll>();
        background.AddChild(new VBottomBorderSpacingControl());

        var members = CoreBase.Game.User.AllianceMembers;
        // Counts only the members actually listed, and decides whether the empty-clan text is
        // shown.
        int count = 0;
        if (members != null)
        {
            foreach (var member in members.List)
            {
                // Entries without a user, and the current player, are skipped, so a clan of only
                // the leader gives count 0 and the message below.
                if (member.User == null || member.User.Id == CoreBase.Game.User.Id)
                    continue;

                ++count;
                scroll.AddChild(new AllianceMemberInfoControl(member, false, false));
                var button = (CommonButton)scroll.AddChild(new CommonButton("Common/RedBigButton", Language.Common.AppointLeader, true));
                // Copied so that each button's handler keeps its own member instead of the loop
                // variable.
                var chosen = member;
                button.Clicked += () => ChooseMember(chosen);
            }
        }

        // Reached both when AllianceMembers is null and when no other member exists.
        if (count == 0)
            scroll.AddChild(new SimpleTextBlock(Language.Alliance_PlayerIn_TransferPower_Screen.NoMembersInClan));
    }

    private void ChooseMember(Data.AllianceMemberData member)
    {
        var data = new PanelData();
        data.Set("userData", member);
        // The dialog's "leaveAlliance" is taken unchanged from this panel's own data, so the
        // choice made by whoever opened it carries through to the confirmation.
        data.Set("leaveAlliance", Data.Get<bool>("leaveAlliance"));
        PanelManager.Instance.OpenPanel(typeof(AllianceSetMemberAsLeaderDialog), data);
    }
}
