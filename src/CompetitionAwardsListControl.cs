/*
 * Shows one award row for a competition checkpoint. Its title is the checkpoint value with a
 * points label, and Achieved marks whether the opened competition has reached it. The first check
 * compares against Points, later UpdatePoints events compare against PointsValue, and Clean
 * removes that subscription.
 */
using Data;
using Braredex.Vikings.Server.API;

public class CompetitionAwardsListControl : DynamicControl
{
  private readonly CompetitionCheckPoint _checkPoint;

  private readonly EZData.Property<string> _privateTitleProperty = new EZData.Property<string>();
  public EZData.Property<string> TitleProperty
  {
    get { return _privateTitleProperty; }
  }

  public string Title
  {
    get { return TitleProperty.GetValue(); }
    set { TitleProperty.SetValue(value); }
  }

  private readonly EZData.Property<bool> _privateAchievedProperty = new EZData.Property<bool>();
  public EZData.Property<bool> AchievedProperty
  {
    get { return _privateAchievedProperty; }
  }

  public bool Achieved
  {
    get { return AchievedProperty.GetValue(); }
    set { AchievedProperty.SetValue(value); }
  }
	
	/// <summary>
	/// Child controls are placed under the "childs" transform rather than the control's root.
	/// </summary>
	public override UnityEngine.Transform ContentTransform
	{
		get { return Instance.transform.Find("childs"); }
	}

  public CompetitionAwardsListControl(CompetitionCheckPoint checkPoint)
    : base("Competitions/CompetitionAwardsListControl")
  {
    _checkPoint = checkPoint;
  }

  public override void Clean()
  {
    base.Clean();
    CoreBase.Game.CompetitionsManager.UpdatePoints -= EventUpdatePointsHandler;
  }

  protected override void CreateControls()
  {
    base.CreateControls();
    var competition = CoreBase.Game.User.CompetitionOpened;
    if (competition == null)
      return;
    
    Title = Helper.FormatNumberWithSeparator(_checkPoint.Value, 0, ",") + " " + Language.DailyCompetitions_Dialog.NPoints;
    // Reaching exactly the value counts: a checkpoint of 1000 with 1000 points is achieved.
    Achieved = _checkPoint.Value <= competition.Points;
    CoreBase.Game.CompetitionsManager.UpdatePoints += EventUpdatePointsHandler;
  }

  /// <summary>
  /// Uses CompetitionOpened instead of the event argument and leaves Achieved unchanged when
  /// nothing is opened.
  /// </summary>
  private void EventUpdatePointsHandler(CompetitionData competition)
  {
    competition = CoreBase.Game.User.CompetitionOpened;
    if (competition == null)
      return;
    Achieved = _checkPoint.Value <= competition.PointsValue;
  }
}
