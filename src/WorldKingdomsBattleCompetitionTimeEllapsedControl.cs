/*
 * Shows the countdown for the kingdom-battle competition. CreateControls reads the competition
 * once and subscribes to CompetitionsManager.UpdateStatus, so every status change runs UpdateView
 * again, which sets the caption, visibility and timer. FrameUpdate then refreshes the time text
 * every frame, and Clean removes the subscription.
 */
using System;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class WorldKingdomsBattleCompetitionTimeEllapsedControl : DynamicControl
{
    private readonly Property<string> _privateTextProperty = new Property<string>();
    private readonly Property<string> _privateTimeValueProperty = new Property<string>();
    private readonly Property<bool> _privateTimerEnabledProperty = new Property<bool>();
    private readonly Property<string> _privateCaptionProperty = new Property<string>();

    /// <summary>
    /// Looked up by the kingdom-battle competition id; null when the user has no such entry, and
    /// then neither FrameUpdate nor UpdateView changes anything.
    /// </summary>
    private CompetitionData _competitionData;

    public WorldKingdomsBattleCompetitionTimeEllapsedControl()
    : base("World/KingdomsBattle/WorldKingdomsBattleCompetitionTimeEllapsedControl")
    {
    }

    public Property<String> TextProperty
    {
        get { return _privateTextProperty; }
    }

    public String Text
    {
        get { return TextProperty.GetValue(); }
        set { TextProperty.SetValue(value); }
    }

    public Property<String> TimeValueProperty
    {
        get { return _privateTimeValueProperty; }
    }

    public String TimeValue
    {
        get { return TimeValueProperty.GetValue(); }
        set { TimeValueProperty.SetValue(value); }
    }

    public Property<bool> TimerEnabledProperty
    {
        get { return _privateTimerEnabledProperty; }
    }

    public bool TimerEnabled
    {
        get { return TimerEnabledProperty.GetValue(); }
        set { TimerEnabledProperty.SetValue(value); }
    }

    public Property<String> CaptionProperty
    {
        get { return _privateCaptionProperty; }
    }

    public String Caption
    {
        get { return CaptionProperty.GetValue(); }
        set { CaptionProperty.SetValue(value); }
    }

    public override void Clean()
    {
        base.Clean();
        CoreBase.Game.CompetitionsManager.UpdateStatus -= EventUpdateStatusHandler;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        UpdateView();
        CoreBase.Game.CompetitionsManager.UpdateStatus += EventUpdateStatusHandler;

    }

    protected override void FrameUpdate()
    {
        base.FrameUpdate();
        if (_competitionData == null) return;

        // The timer is shown only while the competition's TimerId is also a key in the user's
        // competitions; otherwise the last value stays.
        if ((CoreBase.Game.User == null) || (CoreBase.Game.User.Competitions == null) || (!CoreBase.Game.User.Competitions.ContainsKey(_competitionData.TimerId)))
            return;

        TimeValue = Helper.SecondsToString(_competitionData.RemainingTime);
    }

    private void UpdateView()
    {
        CoreBase.Game.User.Competitions.TryGetValue(CoreBase.Game.CompetitionsManager.KingdomBattleCompetitionId, out _competitionData);
        if (_competitionData == null) return;

        // The timer runs for InProgress and ToCompletion; a Completed competition sets its caption
        // and hides the whole control.
        TimerEnabled = (_competitionData.CompetitionStatus == CompetitionStatus.InProgress || _competitionData.CompetitionStatus == CompetitionStatus.ToCompletion);

        if (_competitionData.CompetitionStatus == CompetitionStatus.Completed)
        {
            Caption = Language.DailyCompetitions_Dialog.CompetitionCompleted;
            Visible = false;
        }
        else if (_competitionData.CompetitionStatus == CompetitionStatus.InProgress)
        {
            Text = Language.KingdomsWar.KingdomsCompetitionEndsIn;
            Visible = true;
        }
        else if (_competitionData.CompetitionStatus == CompetitionStatus.ToCompletion)
        {
            Text = Language.DailyCompetitions_Dialog.CompetitionWillStartIn;
            Visible = true;
        }

        // Fills the time straight away so the first frame does not show an empty value before
        // FrameUpdate runs.
        if ((CoreBase.Game.User != null) && (CoreBase.Game.User.Competitions != null) && (CoreBase.Game.User.Competitions.ContainsKey(_competitionData.TimerId)))
            TimeValue = Helper.SecondsToString(_competitionData.RemainingTime);

        // Applies the changed properties to the view.
        Update();
    }

    private void EventUpdateStatusHandler(CompetitionData v)
    {
        UpdateView();
    }
}
