/*
 * Lists clan members to send resources to. CreateControls lays out spacers, a search field (only
 * when the player is in a clan) and a scroll, subscribes to member events and fills the list;
 * Clean drops the subscriptions. Each rebuild shows the no-clan notice when there is no search
 * field. Otherwise it keeps the other matching members, sorts them by role and heads each run of
 * equal roles.
 */
using System.Collections.Generic;
using Data;

/// <summary>
/// The market's "help clan participants" tab (BuildingContent): the clan's members but the player,
/// ranked from the leader down under a heading for each rank, narrowed by the search field; a row
/// opens SendResourcesPanel for that member (PanelManager.OpenSendResourcePanel). Without a clan it
/// says that resources go only between clan participants; with no member left by the search it says so.
/// </summary>
public class MarketContent : DynamicControl
{
    private SearchContactControl _search;
    private Scroll _scroll;

    public MarketContent() : base("EmptyControlWithBackground")
    {
        _layoutType = LayoutType.Vertical;
    }

    public override void Clean()
    {
        base.Clean();
        CoreBase.Server.Alliance.AllianceAddMember -= AllianceAddMemberHandler;
        CoreBase.Server.Alliance.AllianceMemberRemoved -= AllianceMemberRemovedHandler;
        if (_search != null)
            _search.OnSearch -= UpdateMembersList;
    }

    /// <summary>
    /// The spacer methods are virtual so a subclass can change the gaps around the search field and
    /// list.
    /// </summary>
    protected virtual void AddTopBorder()
    {
        AddChild(new VBorderSpacingControl(14));
    }

    protected virtual void AddSearchSeparator()
    {
        AddChild(new VBorderSpacingControl(8));
    }

    protected virtual void AddRanksSeparator()
    {
        AddChild(new VBottomBorderSpacingControl(14));
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        IsFlexibleHeight = IsFlexibleWidth = true;

        AddTopBorder();
        // A clan id of 0 counts as no clan; _search then stays null, which UpdateMembersList uses
        // as its no-clan test.
        if (CoreBase.Game.User.Alliance != null && CoreBase.Game.User.Alliance.Id != 0)
        {
            _search = AddChild(new SearchContactControl()) as SearchContactControl;
            _search.OnSearch += UpdateMembersList;
            AddSearchSeparator();
        }
        _scroll = AddChild<Scroll>();
        AddRanksSeparator();

        CoreBase.Server.Alliance.AllianceAddMember += AllianceAddMemberHandler;
        CoreBase.Server.Alliance.AllianceMemberRemoved += AllianceMemberRemovedHandler;
        UpdateMembersList();
    }

    private void AllianceAddMemberHandler(AllianceMemberEventData data)
    {
        // Both membership handlers put the rebuild off by one frame rather than running it inside
        // the server event.
        Helper.Wait1Frame(UpdateMembersList, null);
    }

    private void AllianceMemberRemovedHandler(UserData data)
    {
        Helper.Wait1Frame(UpdateMembersList, null);
    }

    private void UpdateMembersList()
    {
        _scroll.CleanChilds();
        if (_search == null)
        {
            _scroll.AddChild(new AllianceMarketEmptyBlock(Language.Market_Dialog.TransferOfResourcesIsOnlyBetweenOneClanParticipantsCurrentlyYouArentInClanButYouCanCreateYourOwnOrJoinExisting));
            return;
        }

        var members = new List<AllianceMemberData>();
        var all = CoreBase.Game.User.AllianceMembers != null ? CoreBase.Game.User.AllianceMembers.List : null;
        if (all != null)
        {
            foreach (var member in all)
            {
                if (member.User.Id != CoreBase.Game.User.Id && _search.IsMatch(member.User.Name))
                    members.Add(member);
            }
        }
        // Sorting by role brings equal roles together, which the heading loop below depends on;
        // List.Sort is not stable, so the order within a role is not fixed.
        members.Sort((x, y) => x.Role.CompareTo(y.Role));

        if (members.Count == 0)
        {
            // The message depends on whether any search text was entered.
            _scroll.AddChild(new AllianceMarketEmptyBlock(string.IsNullOrEmpty(_search.SearchText)
                ? Language.Market_Dialog.NoClanMemberFound
                : Language.Market_Dialog.ForChosenCriteriaNotFoundAnyClanMember));
            return;
        }

        for (int i = 0; i < members.Count; i++)
        {
            // For roles sorted as A, A, B, the loop writes heading A, two rows, heading B, then
            // one row.
            if (i == 0 || members[i].Role != members[i - 1].Role)
                _scroll.AddChild(new AllianceRoleListControl(members[i].Role));
            _scroll.AddChild(new MarketAllianceMemberControl(members[i]));
        }
        Update();
    }
}
