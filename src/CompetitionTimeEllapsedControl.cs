/*
 * Countdown strip for the competition the user currently has open. CreateControls takes
 * CompetitionOpened, draws the label for its status, and subscribes to the competitions manager's
 * Opened and UpdateStatus events; Clean removes both subscriptions. FrameUpdate looks the
 * competition up again by timer id in the user's Competitions dictionary on each frame and writes
 * its remaining time. The first Opened event replaces the tracked competition and redraws; later
 * status changes redraw through UpdateStatus.
 */
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using Braredex.Vikings.Server.API;

public class CompetitionTimeEllapsedControl : DynamicControl
{
    /// <summary>
    /// Only TimerId is read from this object. Fresh data is fetched from the user's Competitions
    /// dictionary each time. It is null when no competition is open.
    /// </summary>
    private CompetitionData _competitionData;
    private readonly Property<string> _privateTextProperty = new Property<string>();
    private readonly Property<string> _privateTimeValueProperty = new Property<string>();
    private readonly Property<bool> _privateTimerEnabledProperty = new Property<bool>();
    private readonly Property<string> _privateCaptionProperty = new Property<string>();

    public CompetitionTimeEllapsedControl()
      : base("Competitions/CompetitionTimeEllapsedControl")
    {
    }

    public Property<string> TextProperty
    {
      get
      {
        return _privateTextProperty;
      }
    }

    public string Text
    {
      get
      {
        return TextProperty.GetValue();
      }
      set
      {
        TextProperty.SetValue(value);
      }
    }

    public Property<string> TimeValueProperty
    {
      get
      {
        return _privateTimeValueProperty;
      }
    }

    public string TimeValue
    {
      get
      {
        return TimeValueProperty.GetValue();
      }
      set
      {
        TimeValueProperty.SetValue(value);
      }
    }

    public Property<bool> TimerEnabledProperty
    {
      get
      {
        return _privateTimerEnabledProperty;
      }
    }

    public bool TimerEnabled
    {
      get
      {
        return TimerEnabledProperty.GetValue();
      }
      set
      {
        TimerEnabledProperty.SetValue(value);
      }
    }

    public Property<string> CaptionProperty
    {
      get
      {
        return _privateCaptionProperty;
      }
    }

    public string Caption
    {
      get
      {
        return CaptionProperty.GetValue();
      }
      set
      {
        CaptionProperty.SetValue(value);
      }
    }

    public override void Clean()
    {
      base.Clean();
      CoreBase.Game.CompetitionsManager.Opened -= EventOpenedHandler;
      CoreBase.Game.CompetitionsManager.UpdateStatus -= EventUpdateStatusHandler;
    }

    protected override void CreateControls()
    {
      base.CreateControls();
      // The view is drawn before the handlers are subscribed, so the first render uses whatever
      // CompetitionOpened holds at build time.
      _competitionData = CoreBase.Game.User.CompetitionOpened;
      UpdateView();
      CoreBase.Game.CompetitionsManager.Opened += EventOpenedHandler;
      CoreBase.Game.CompetitionsManager.UpdateStatus += EventUpdateStatusHandler;
    }

    protected override void FrameUpdate()
    {
      base.FrameUpdate();

      // If there is no tracked competition, no user, no dictionary, or the timer id is missing,
      // the frame is skipped and the last shown time remains.
      if (_competitionData == null || CoreBase.Game.User == null || CoreBase.Game.User.Competitions == null || !CoreBase.Game.User.Competitions.ContainsKey(_competitionData.TimerId))
        return;

      CompetitionData competitionData = CoreBase.Game.User.Competitions[_competitionData.TimerId];
      if (competitionData == null)
        return;

      TimeValue = Helper.SecondsToString(competitionData.RemainingTime, " ");

    }

    private void UpdateView()
    {
      if (_competitionData == null)
        return;

      // When the user's dictionary no longer holds this competition, the events list panel is
      // opened instead of drawing the view.
      if (!CoreBase.Game.User.Competitions.ContainsKey(_competitionData.TimerId))
      {
        PanelManager.OpenEventsListPanel();
        return;
      }

      CompetitionData competitionData = CoreBase.Game.User.Competitions[_competitionData.TimerId];
      if (competitionData == null)
        return;

      // The timer is shown only while the competition is Started or Ready.
      TimerEnabled = competitionData.CompetitionStatus == CompetitionStatus.Started || competitionData.CompetitionStatus == CompetitionStatus.Ready;

      // A completed competition writes Caption, while Started and Ready write Text, so the two
      // states fill different bindings.
      if (competitionData.CompetitionStatus == CompetitionStatus.Completed)
      {
        Caption = Language.DailyCompetitions_Dialog.CompetitionCompleted;
            }
       else if (competitionData.CompetitionStatus == CompetitionStatus.Started)
      {
        Text = Language.DailyCompetitions_Dialog.TillEndOfCompetitionLeft;
      }
      else if (competitionData.CompetitionStatus == CompetitionStatus.Ready)
      {
        Text = Language.DailyCompetitions_Dialog.CompetitionWillStartIn;
      }
    }

    private void EventUpdateStatusHandler(CompetitionData v)
    {
      UpdateView();
    }

    private void EventOpenedHandler(CompetitionData v)
    {
      // The handler unsubscribes itself, so only the first Opened event rebinds. Removing it again
      // in Clean is a no-op for a delegate that is already gone.
      CoreBase.Game.CompetitionsManager.Opened -= EventOpenedHandler;
      _competitionData = CoreBase.Game.User.CompetitionOpened;
      UpdateView();
    }
}
