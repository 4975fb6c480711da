/*
 * Lists the members of the player's alliance with their points in one competition, identified by
 * "timerId" in the panel data. CreateControls builds the background and lays out the empty frame.
 * If the user's competitions lack that id, it opens the events list panel instead. Otherwise it
 * subscribes and requests the members from the server. The one-shot reply handler sorts members by
 * points, highest first, and fills a scroll with one row each, or shows a message when the list is
 * empty.
 */
using System;

public class CompetitionAllianceMembersPanel : CaptionPanel
{
    protected BackgroundControl _background;
    private Scroll _scroll;

    public CompetitionAllianceMembersPanel()
    {
    }

    public override void Clean()
    {
        base.Clean();
        // Drops the subscription so a member reply arriving after the panel is cleaned is not
        // handled.
        CoreBase.Server.Competitions.CompetitionAllianceMembers -= CompetitionAllianceMembersHandler;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        IsFlexibleHeight = IsFlexibleWidth = true;
        PanelCaption = Language.DailyCompetitions_Dialog.Connected_Win_Name_PointsMemberClan;

        TopBorder();

        _background = AddChild<BackgroundControl>();

        AddTopSpacing();

        Update();

        var timerId = Data.Get<int>("timerId");
        // An unknown timer id means the competition is no longer in the user's list, so the panel
        // falls back to the events list and never sends a request.
        if (!CoreBase.Game.User.Competitions.ContainsKey(timerId))
        {
            PanelManager.OpenEventsListPanel();
            return;
        }

        // Subscribing before the request ensures the reply cannot arrive unhandled.
        CoreBase.Server.Competitions.CompetitionAllianceMembers += CompetitionAllianceMembersHandler;
        CoreBase.Server.Competitions.GetAllianceMembers(timerId);
    }

    protected virtual void TopBorder()
    {
    }

    protected virtual void AddTopSpacing()
    {
        _background.AddChild(new VBorderSpacingControl(16));
    }

    protected virtual void AddBottomSpacing()
    {
        _background.AddChild(new VBorderSpacingControl(16));
    }

    private void CompetitionAllianceMembersHandler(CompetitionData competition)
    {
        // Unsubscribes first, so only the first member reply builds rows.
        CoreBase.Server.Competitions.CompetitionAllianceMembers -= CompetitionAllianceMembersHandler;

        var members = competition.Members;

        if (members.Count > 0)
        {
            // Comparing y to x sorts in descending order, e.g. members with 50, 20 and 35 points
            // appear as 50, 35, 20.
            members.Sort(
                (x, y) => y.Points.CompareTo(x.Points)
            );

            _scroll = _background.AddChild<Scroll>();
            // With invisible items disabled, the scroll reports visibility changes, which
            // ItemVisibleChangedHandler turns into activating or deactivating each row.
            _scroll.DisableInvisibleItems = true;
            _scroll.ItemVisibleChanged += ItemVisibleChangedHandler;

            foreach (var member in members)
            {
                _scroll.AddChild(new CompetitionAllianceMemberControl(member));
            }
        }
        else
        {
            var messageBlock = new MessageBlock(
                Language.DailyCompetitions_Dialog.YouClanHasnotYetEarnedPointsInThisCompetition
            );
            _background.AddChild(messageBlock);
            messageBlock.IsFlexibleHeight = true;
        }

        // Spacing goes after the rows or message, then Update relays out the filled panel.
        AddBottomSpacing();
        Update();
    }

    private void ItemVisibleChangedHandler(DynamicControl control, bool isVisible)
    {
        var memberControl = control as CompetitionAllianceMemberControl;
        if (memberControl != null)
        {
            // Activates or deactivates the row's Unity GameObject as it enters or leaves the
            // visible area.
            memberControl.Instance.SetActive(isVisible);
        }
    }
}
