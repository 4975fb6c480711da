/*
 * Shows league information for the competition the user has opened. If no competition is marked
 * open yet, it checks "timerId" from its data, subscribes to the manager's Opened event and asks
 * the server for the open info. The one-shot handler then builds the content. Otherwise the
 * content is built immediately.
 */
using Braredex.Vikings.Server.API.Dictionary;

public class CompetitionRatingsAndAwardsTab : DynamicControl
{
    public CompetitionRatingsAndAwardsTab(string prefabName = "EmptyControlWithBackground") : base(prefabName)
    {
    }

    public override void Clean()
    {
        base.Clean();

        CoreBase.Game.CompetitionsManager.Opened -= EventOpenHandler;
    }

    protected virtual void TopBorder()
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        IsFlexibleHeight = IsFlexibleWidth = true;

        // An unknown timer id sends the user back to the events list without a request.
        if (CoreBase.Game.User.CompetitionOpened == null)
        {
            var timerId = Data.Get<int>("timerId");
            if (!CoreBase.Game.User.Competitions.ContainsKey(timerId))
            {
                PanelManager.OpenEventsListPanel();
                return;
            }

            CoreBase.Game.CompetitionsManager.Opened += EventOpenHandler;
            CoreBase.Server.Competitions.GetOpenInfo(timerId);
        }
        else
        {
            Initialize();
        }

        Update();
    }

    private void Initialize()
    {
        var comp = CoreBase.Game.User.CompetitionOpened;
        // If the opened competition is no longer in the user's list, the tab stays empty.
        if (!CoreBase.Game.User.Competitions.TryGetValue(comp.TimerId, out var competitionData))
        {
            return;
        }

        var leagueType = CompetitionLeagueType.None;

        // Equivalent to: not an Alliance competition, or the user has an alliance. An Alliance
        // competition viewed without an alliance keeps the None league.
        if ((competitionData.CompetitionsType != CompetitionsType.Alliance) ||
            (competitionData.CompetitionsType == CompetitionsType.Alliance &&
             CoreBase.Game.User.Alliance != null))
        {
            leagueType = comp.LeagueType;
        }

        TopBorder();
        AddChild(IoCSetup.Resolve<CompetitionLeagueInfoContent>(leagueType));
    }

    private void EventOpenHandler(CompetitionData competitionData)
    {
        // One-shot: later Opened events do not rebuild this tab.
        CoreBase.Game.CompetitionsManager.Opened -= EventOpenHandler;
        Initialize();
        Update();
    }
}
