/*
 * One milestone row in a competition award list. It shows "N points" and whether the user's opened
 * competition has reached N. CreateControls sets both values and subscribes to UpdatePoints, which
 * refreshes only Achieved, and Clean unsubscribes. When no competition is opened, nothing is set
 * and nothing is subscribed.
 */
using EZData;
using UnityEngine;

public class CompetitionAwardsListShortControl : DynamicControl
{
    /// <summary>
    /// Its Value is the point threshold that both Title and Achieved use.
    /// </summary>
    private readonly CompetitionCheckPoint _checkPoint;

    private readonly Property<string> _privateTitleProperty = new Property<string>();

    private readonly Property<bool> _privateAchievedProperty = new Property<bool>();

    public Property<string> TitleProperty
    {
        get
        {
            return _privateTitleProperty;
        }
    }

    public string Title
    {
        get
        {
            return _privateTitleProperty.GetValue();
        }
        set
        {
            _privateTitleProperty.SetValue(value);
        }
    }

    public Property<bool> AchievedProperty
    {
        get
        {
            return _privateAchievedProperty;
        }
    }

    public bool Achieved
    {
        get
        {
            return _privateAchievedProperty.GetValue();
        }
        set
        {
            _privateAchievedProperty.SetValue(value);
        }
    }

    public override Transform ContentTransform
    {
        get
        {
            return base.Instance.transform.Find("childs");
        }
    }

    public CompetitionAwardsListShortControl() : base("Competitions/CompetitionAwardsListShortControl")
    {
    }

    public override void Clean()
    {
        base.Clean();
        // Removes the points subscription that CreateControls added.
        CoreBase.Game.CompetitionsManager.UpdatePoints -= EventUpdatePointsHandler;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        CompetitionData competitionOpened = CoreBase.Game.User.CompetitionOpened;
        if (competitionOpened != null)
        {
            Title = _checkPoint.Value + " " + Language.DailyCompetitions_Dialog.NPoints;
            // The comparison is inclusive. With a Value of 500, 480 points give false and 500
            // points give true.
            Achieved = _checkPoint.Value <= competitionOpened.Points;
            CoreBase.Game.CompetitionsManager.UpdatePoints += EventUpdatePointsHandler;
        }
    }

    private void EventUpdatePointsHandler(CompetitionData competition)
    {
        CompetitionData competitionOpened = CoreBase.Game.User.CompetitionOpened;
        if (competitionOpened != null)
        {
            // The handler ignores its argument and re-reads the user's opened competition,
            // comparing the threshold with PointsValue.
            Achieved = _checkPoint.Value <= competitionOpened.PointsValue;
        }
    }
}
