/*
 * Shows the achievements block for the competition the user has opened. It chooses a caption and
 * help text by competition type and shows the league and the formatted points. It also draws a
 * three-stage progress bar with checkpoint markers and a marker for the current position.
 * CreateControls reads CoreBase.Game.User.CompetitionOpened into _competitionData, fills the view
 * through UpdatePoints and UpdateView, then subscribes to competition manager events and, for clan
 * types, to alliance add and remove events. Clean removes those handlers. Point events redraw the
 * bar from the larger of Points and PointsValue, status events refresh the league, and alliance
 * events only re-evaluate whether the details button is enabled.
 */
using System;
using Data;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class CompetitionAchievementsBlock : DynamicControl
{
  /// <summary>
  /// Snapshot of the opened competition; the points and opened handlers re-read it from
  /// CoreBase.Game.User.CompetitionOpened, and most methods return early while it is null.
  /// </summary>
  protected CompetitionData _competitionData;

  #region Properties
  /// <summary>
  /// Every bindable value below repeats one pattern: a readonly EZData.Property field, a getter
  /// exposing that property object for binding, and a typed wrapper that calls GetValue and
  /// SetValue on it.
  /// </summary>
  private readonly EZData.Property<string> _privateCaptionProperty = new EZData.Property<string>();
  public EZData.Property<string> CaptionProperty
  {
    get { return _privateCaptionProperty; }
  }

  public string Caption
  {
    get { return CaptionProperty.GetValue(); }
    set { CaptionProperty.SetValue(value); }
  }
  
  private readonly EZData.Property<string> _privateTextProperty = new EZData.Property<string>();
  public EZData.Property<string> TextProperty
  {
    get { return _privateTextProperty; }
  }

  public string Text
  {
    get { return TextProperty.GetValue(); }
    set { TextProperty.SetValue(value); }
  }

  private readonly EZData.Property<string> _privateLeagueTextProperty = new EZData.Property<string>();
  public EZData.Property<string> LeagueTextProperty
  {
    get { return _privateLeagueTextProperty; }
  }

  public string LeagueText
  {
    get { return LeagueTextProperty.GetValue(); }
    set { LeagueTextProperty.SetValue(value); }
  }

  private readonly EZData.Property<string> _privateLeagueTitleProperty = new EZData.Property<string>();
  public EZData.Property<string> LeagueTitleProperty
  {
    get { return _privateLeagueTitleProperty; }
  }

  public string LeagueTitle
  {
    get { return LeagueTitleProperty.GetValue(); }
    set { LeagueTitleProperty.SetValue(value); }
  }

  /// <summary>
  /// Holds the integer cast of the competition's LeagueType enum, written only by UpdateView.
  /// </summary>
  private readonly EZData.Property<int> _privateLeagueTypeProperty = new EZData.Property<int>();
  public EZData.Property<int> LeagueTypeProperty
  {
    get { return _privateLeagueTypeProperty; }
  }

  public int LeagueType
  {
    get { return LeagueTypeProperty.GetValue(); }
    set { LeagueTypeProperty.SetValue(value); }
  }

  private readonly EZData.Property<string> _privateScoresTextProperty = new EZData.Property<string>();
  public EZData.Property<string> ScoresTextProperty
  {
    get { return _privateScoresTextProperty; }
  }

  public string ScoresText
  {
    get { return ScoresTextProperty.GetValue(); }
    set { ScoresTextProperty.SetValue(value); }
  }

  private readonly EZData.Property<string> _privateScoresValueProperty = new EZData.Property<string>();
  public EZData.Property<string> ScoresValueProperty
  {
    get { return _privateScoresValueProperty; }
  }

  public string ScoresValue
  {
    get { return ScoresValueProperty.GetValue(); }
    set { ScoresValueProperty.SetValue(value); }
  }

  /// <summary>
  /// Fill fraction of the first bar segment; UpdatePoints keeps it between 0 and 1 for non-negative
  /// points, as it does for the second and third segments.
  /// </summary>
  private readonly EZData.Property<float> _privateScrollValue1Property = new EZData.Property<float>();
  public EZData.Property<float> ScrollValue1Property
  {
    get { return _privateScrollValue1Property; }
  }

  public float ScrollValue1
  {
    get { return ScrollValue1Property.GetValue(); }
    set { ScrollValue1Property.SetValue(value); }
  }

  private readonly EZData.Property<float> _privateScrollValue2Property = new EZData.Property<float>();
  public EZData.Property<float> ScrollValue2Property
  {
    get { return _privateScrollValue2Property; }
  }

  public float ScrollValue2
  {
    get { return ScrollValue2Property.GetValue(); }
    set { ScrollValue2Property.SetValue(value); }
  }

  private readonly EZData.Property<float> _privateScrollValue3Property = new EZData.Property<float>();
  public EZData.Property<float> ScrollValue3Property
  {
    get { return _privateScrollValue3Property; }
  }

  public float ScrollValue3
  {
    get { return ScrollValue3Property.GetValue(); }
    set { ScrollValue3Property.SetValue(value); }
  }

  /// <summary>
  /// The three marker positions are fixed by UpdatePoints at x 193, 429 and 665, which are 236
  /// units apart, the same width the bar segments use.
  /// </summary>
  private readonly EZData.Property<Vector3> _privateCheckPoint1PositionProperty = new EZData.Property<Vector3>();
  public EZData.Property<Vector3> CheckPoint1PositionProperty
  {
    get { return _privateCheckPoint1PositionProperty; }
  }

  public Vector3 CheckPoint1Position
  {
    get { return CheckPoint1PositionProperty.GetValue(); }
    set { CheckPoint1PositionProperty.SetValue(value); }
  }

  private readonly EZData.Property<Vector3> _privateCheckPoint2PositionProperty = new EZData.Property<Vector3>();
  public EZData.Property<Vector3> CheckPoint2PositionProperty
  {
    get { return _privateCheckPoint2PositionProperty; }
  }

  public Vector3 CheckPoint2Position
  {
    get { return CheckPoint2PositionProperty.GetValue(); }
    set { CheckPoint2PositionProperty.SetValue(value); }
  }

  private readonly EZData.Property<Vector3> _privateCheckPoint3PositionProperty = new EZData.Property<Vector3>();
  public EZData.Property<Vector3> CheckPoint3PositionProperty
  {
    get { return _privateCheckPoint3PositionProperty; }
  }

  public Vector3 CheckPoint3Position
  {
    get { return CheckPoint3PositionProperty.GetValue(); }
    set { CheckPoint3PositionProperty.SetValue(value); }
  }

  private readonly EZData.Property<string> _privateCheckPoint1TextProperty = new EZData.Property<string>();
  public EZData.Property<string> CheckPoint1TextProperty
  {
    get { return _privateCheckPoint1TextProperty; }
  }

  public string CheckPoint1Text
  {
    get { return CheckPoint1TextProperty.GetValue(); }
    set { CheckPoint1TextProperty.SetValue(value); }
  }

  private readonly EZData.Property<string> _privateCheckPoint2TextProperty = new EZData.Property<string>();
  public EZData.Property<string> CheckPoint2TextProperty
  {
    get { return _privateCheckPoint2TextProperty; }
  }

  public string CheckPoint2Text
  {
    get { return CheckPoint2TextProperty.GetValue(); }
    set { CheckPoint2TextProperty.SetValue(value); }
  }

  private readonly EZData.Property<string> _privateCheckPoint3TextProperty = new EZData.Property<string>();
  public EZData.Property<string> CheckPoint3TextProperty
  {
    get { return _privateCheckPoint3TextProperty; }
  }

  public string CheckPoint3Text
  {
    get { return CheckPoint3TextProperty.GetValue(); }
    set { CheckPoint3TextProperty.SetValue(value); }
  }

  /// <summary>
  /// X position of the current-points marker, interpolated inside the segment the points fall into.
  /// </summary>
  private readonly EZData.Property<Vector3> _privateCurrentPositionProperty = new EZData.Property<Vector3>();
  public EZData.Property<Vector3> CurrentPositionProperty
  {
    get { return _privateCurrentPositionProperty; }
  }

  public Vector3 CurrentPosition
  {
    get { return CurrentPositionProperty.GetValue(); }
    set { CurrentPositionProperty.SetValue(value); }
  }

  /// <summary>
  /// True only with an alliance and a kingdom competition or a COMPL or Awrn status; computed in
  /// CreateControls and UpdateAllianceView.
  /// </summary>
  private readonly EZData.Property<bool> _privateDetailsEnableProperty = new EZData.Property<bool>();
  public EZData.Property<bool> DetailsEnableProperty
  {
    get { return _privateDetailsEnableProperty; }
  }

  public bool DetailsEnable
  {
    get { return DetailsEnableProperty.GetValue(); }
    set { DetailsEnableProperty.SetValue(value); }
  }

  private readonly EZData.Property<string> _privateDetailsButtonTextProperty = new EZData.Property<string>();
  public EZData.Property<string> DetailsButtonTextProperty
  {
    get { return _privateDetailsButtonTextProperty; }
  }

  public string DetailsButtonText
  {
    get { return DetailsButtonTextProperty.GetValue(); }
    set { DetailsButtonTextProperty.SetValue(value); }
  }

  /// <summary>
  /// Set to true for clan and kingdom competitions in CreateControls and never set back to false in
  /// this class.
  /// </summary>
  private readonly EZData.Property<bool> _privateAllianceTypeProperty = new EZData.Property<bool>();
  public EZData.Property<bool> AllianceTypeProperty
  {
    get { return _privateAllianceTypeProperty; }
  }

  public bool AllianceType
  {
    get { return AllianceTypeProperty.GetValue(); }
    set { AllianceTypeProperty.SetValue(value); }
  }
  #endregion

  public CompetitionAchievementsBlock()
    : base("Competitions/CompetitionAchievementsBlock")
  {
  }

  /// <summary>
  /// Handles the details button. It does nothing, not even the click sound, without opened
  /// competition data or without an alliance. For kingdom competitions it switches the enclosing
  /// TabControl to index 3, where CompetitionInfoPanel appends its clansmen points tab. For other
  /// types it opens CompetitionAllianceMembersPanel with the competition's timerId.
  /// </summary>
  public void DetailsButtonClick()
  {
		if(_competitionData == null || CoreBase.Game.User.Alliance == null)
			return;
		
		SoundManager.Instance.PlaySoundByName("click_base");
		
		var competition = CoreBase.Game.User.Competitions[_competitionData.TimerId];
		if(competition == null)
			return;

    if (competition.CompetitionsType == CompetitionsType.ALLIANCEKINGDOM)
    {
      var tabControl = FindParent<TabControl>();
      if (tabControl != null)
        tabControl.SetSelectedIndex(3);
    }
    else
    {
      var data = new PanelData();
      data.Set("timerId", _competitionData.TimerId);
      PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<CompetitionAllianceMembersPanel>(), data);
    }
  }

  /// <summary>
  /// Removes every handler CreateControls may add; the alliance handlers are removed even for
  /// personal competitions, which is harmless because removing a delegate that was never added has
  /// no effect.
  /// </summary>
  public override void Clean()
  {
    base.Clean();
    CoreBase.Game.CompetitionsManager.UpdatePoints -= EventUpdatePointsHandler;
    CoreBase.Game.CompetitionsManager.Opened -= EventOpenedHandler;
    CoreBase.Game.CompetitionsManager.UpdateStatus -= EventUpdateStatusHandler;
    CoreBase.Server.Alliance.AllianceAdded -= AllianceAddedHandler;
    CoreBase.Server.Alliance.AllianceRemoved -= AllianceRemovedHandler;
  }
	
  /// <summary>
  /// Returns before any subscription when nothing is opened or the opened competition's entry in
  /// User.Competitions is null, so nothing is then attached for Clean to remove.
  /// </summary>
  protected override void CreateControls()
  {
    base.CreateControls();
    _competitionData = CoreBase.Game.User.CompetitionOpened;
    if (_competitionData == null)
      return;

		var competition = CoreBase.Game.User.Competitions[_competitionData.TimerId];
		if(competition == null)
			return;

		// Shows the larger of the two point fields; Math.Round on a double rounds halves to even,
		// so 12.5 displays as 12 and 13.5 as 14.
		var finalPoints = _competitionData.Points > _competitionData.PointsValue ? _competitionData.Points : _competitionData.PointsValue;
    UpdatePoints(Math.Round(finalPoints));
    UpdateView();
    
    // Only PERSONAL, ALLIANCE and ALLIANCEKINGDOM set caption texts; any other type leaves them
    // empty but still gets the competition manager subscriptions below.
    switch (competition.CompetitionsType)
    {
      case CompetitionsType.PERSONAL:
        Caption = Language.DailyCompetitions_Dialog.Achievements;
        Text = Language.DailyCompetitions_Dialog.EarnPointsByCompletingFollowingTasksDependingOnNumberOfCompletedTasksAndAsResultScoredPointsWillChangeSizeOfRewardYouGetAfterCompletionOfCompetition;
        ScoresText = Language.DailyCompetitions_Dialog.Points+":";
        break;
      case CompetitionsType.ALLIANCE:
      case CompetitionsType.ALLIANCEKINGDOM:
        AllianceType = true;
        Caption = Language.DailyCompetitions_Dialog.ClanAchievements;
        Text = Language.DailyCompetitions_Dialog.EarnPointsByCompletingQuestsSizeOfAwardsWillDependOnTotalPointsEarnedByAllParticipantsOfYourClanInCourseOfTheCompetition;
        ScoresText = Language.DailyCompetitions_Dialog.ClanPoints+":";
        // The same rule as UpdateAllianceView, evaluated once here and again whenever alliance
        // membership changes.
        DetailsEnable = CoreBase.Game.User.Alliance != null && (competition.CompetitionsType == CompetitionsType.ALLIANCEKINGDOM || competition.CompetitionStatus == CompetitionStatus.COMPL || competition.CompetitionStatus == CompetitionStatus.Awrn);
        DetailsButtonText = Language.Common.Information;
        // Alliance events matter only for clan types, since they only change DetailsEnable.
        CoreBase.Server.Alliance.AllianceAdded += AllianceAddedHandler;
        CoreBase.Server.Alliance.AllianceRemoved += AllianceRemovedHandler;
      	break;
    }
    
    CoreBase.Game.CompetitionsManager.UpdatePoints += EventUpdatePointsHandler;
    CoreBase.Game.CompetitionsManager.Opened += EventOpenedHandler;
    CoreBase.Game.CompetitionsManager.UpdateStatus += EventUpdateStatusHandler;
  }

  /// <summary>
  /// Formats the points with a comma separator and maps them onto three 236-unit bar segments
  /// starting at the checkpoint markers. Once CheckPoints is non-empty it reads entries 1, 2 and 3.
  /// Points are capped at the third checkpoint and then at float.MaxValue, so the float casts stay
  /// finite. Example: with checkpoints 100, 300 and 600 and 200 points, the second branch sets
  /// ScrollValue1 to 1 and ScrollValue2 to (200-100)/(300-100) = 0.5, and places the marker at 193
  /// + 236*0.5 = 311.
  /// </summary>
  private void UpdatePoints(double points)
  {
    ScoresValue = Helper.FormatNumberWithSeparator(points, 0, ",");

    if (_competitionData.CheckPoints.Count > 0)
    {
      var point1 = _competitionData.CheckPoints[1].Value;
      var point2 = _competitionData.CheckPoints[2].Value;
      var point3 = _competitionData.CheckPoints[3].Value;
      
      
      CheckPoint1Text = Helper.FormatNumberWithSeparator(point1, 0, ",");
      CheckPoint2Text = Helper.FormatNumberWithSeparator(point2, 0, ",");
      CheckPoint3Text = Helper.FormatNumberWithSeparator(point3, 0, ",");


      CheckPoint1Position = new Vector3(193,0,0);
      CheckPoint2Position = new Vector3(429,0,0);
      CheckPoint3Position = new Vector3(665,0,0);
      
      if(points > point3)
        points = point3;
      if( points > float.MaxValue)
        points = float.MaxValue;

      // First segment: 50 of 100 points gives ScrollValue1 0.5 and a marker at 236*0.5 - 39 = 79.
      if(points <= point1)
      {
        ScrollValue1 = (float)points / point1;
        CurrentPosition = new Vector3(236 * (float)points/point1 - 39,0,0);
      }
      else if(points <= point2)
      {
        ScrollValue1 = 1f;
        ScrollValue2 = (float)(points - point1) / (point2 - point1);
        CurrentPosition = new Vector3(CheckPoint1Position.x + 236 * ((float)points - point1)/(point2 - point1),0,0);
      }
      else
      {
        ScrollValue1 = 1f;
        ScrollValue2 = 1f;
        // Third segment: 450 points with checkpoints 300 and 600 gives ScrollValue3 0.5 and x =
        // 429 + 118 = 547; the cap above keeps this at most 1.
        ScrollValue3 = (float)(points - point2) / (point3 - point2);
        CurrentPosition = new Vector3(CheckPoint2Position.x + 236 * ((float)points - point2)/(point3 - point2),0,0);
      }
    }
    
    // Runs after all property writes, including when there are no checkpoints and only ScoresValue
    // changed.
    Update();
  }

  /// <summary>
  /// Refreshes the league label, title and type. If the user's Competitions no longer has the
  /// opened timerId, it opens the events list panel and sets nothing; a key that is present with a
  /// null value just returns.
  /// </summary>
  private void UpdateView() 
  {
    if(_competitionData == null)
      return;

		if(!CoreBase.Game.User.Competitions.ContainsKey(_competitionData.TimerId))
    {
			PanelManager.OpenEventsListPanel();
      return;
    }

		var competition = CoreBase.Game.User.Competitions[_competitionData.TimerId];
		if(competition == null)
			return;

    LeagueText = Language.DailyCompetitions_Dialog.YourLeague+":";
    // The enum value serves both as an index into the localized LeagueName list and as the bound
    // LeagueType number.
    LeagueTitle = (string)Language.DailyCompetitions_Dialog.LeagueName[(int)_competitionData.LeagueType];
    LeagueType = (int)_competitionData.LeagueType;
  }
  
  /// <summary>
  /// Recomputes only DetailsEnable, with the same fallback to the events list as UpdateView when
  /// the competition has left the user's Competitions.
  /// </summary>
  private void UpdateAllianceView()
  {
    if(_competitionData == null)
      return;

    if(!CoreBase.Game.User.Competitions.ContainsKey(_competitionData.TimerId))
    {
      PanelManager.OpenEventsListPanel();
      return;
    }

    var competition = CoreBase.Game.User.Competitions[_competitionData.TimerId];
    if(competition == null)
      return;

    DetailsEnable = CoreBase.Game.User.Alliance != null && (competition.CompetitionsType == CompetitionsType.ALLIANCEKINGDOM || competition.CompetitionStatus == CompetitionStatus.COMPL || competition.CompetitionStatus == CompetitionStatus.Awrn);
  }

  /// <summary>
  /// Ignores its argument and re-reads CompetitionOpened, so the bar follows whichever competition
  /// is currently opened; the league text is not refreshed here.
  /// </summary>
  private void EventUpdatePointsHandler(CompetitionData competitionData)
  {
    _competitionData = CoreBase.Game.User.CompetitionOpened;

    if (_competitionData == null)
      return;

    var finalPoints = _competitionData.Points > _competitionData.PointsValue ? _competitionData.Points : _competitionData.PointsValue;
    UpdatePoints(Math.Round(finalPoints));
  }

  private void EventUpdateStatusHandler(CompetitionData competitionData)
  {
    UpdateView();
  }

  /// <summary>
  /// Unsubscribes itself first, so only the first Opened event after CreateControls reloads
  /// _competitionData and the league view.
  /// </summary>
  private void EventOpenedHandler(CompetitionData competitionData)
  {
    CoreBase.Game.CompetitionsManager.Opened -= EventOpenedHandler;

    _competitionData = CoreBase.Game.User.CompetitionOpened;
    UpdateView();
  }

  private void AllianceAddedHandler(AllianceData allianceData)
  {
    UpdateAllianceView();
  }

  private void AllianceRemovedHandler()
  {
    UpdateAllianceView();
  }
}
