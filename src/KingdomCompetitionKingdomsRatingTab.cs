/*
 * Tab that hosts the kingdom rating content. When no competition is open, it reads timerId from
 * Data. If the user lacks that competition it falls back to the events list; otherwise it requests
 * the open info and waits for the Opened event. When a competition is already open, the content is
 * built immediately.
 */
using Braredex.Vikings.Server.API;

public class KingdomCompetitionKingdomsRatingTab : DynamicControl
{
  public KingdomCompetitionKingdomsRatingTab()
    : base("EmptyControlWithBackground")
  {
  }

  public override void Clean()
  {
    base.Clean();
    CoreBase.Game.CompetitionsManager.Opened -= EventOpenHandler;
  }

  protected override void CreateControls()
  {
    base.CreateControls();

    IsFlexibleHeight = IsFlexibleWidth = true;

    if (CoreBase.Game.User.CompetitionOpened == null)
    {
      var timerId = Data.Get<int>("timerId");

      if (!CoreBase.Game.User.Competitions.ContainsKey(timerId))
      {
        PanelManager.OpenEventsListPanel();
        return;
      }

      // Subscribing before GetOpenInfo means a reply that arrives during the call is still
      // handled.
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
    CompetitionData competitionData = CoreBase.Game.User.CompetitionOpened;
    if (competitionData == null)
      return;

    // check kingdom participation
    CompetitionData currentCompetitionData;
    // Content is added only when the opened competition also appears in the user's dictionary.
    if (!CoreBase.Game.User.Competitions.TryGetValue(competitionData.TimerId, out currentCompetitionData))
      return;

    AddChild(new KingdomCompetitionContent());
  }

  private void EventOpenHandler(CompetitionData competitionData)
  {
    // One-shot handler. Clean removes it as well in case the reply never arrives.
    CoreBase.Game.CompetitionsManager.Opened -= EventOpenHandler;
    Initialize();
    Update();
  }
}
