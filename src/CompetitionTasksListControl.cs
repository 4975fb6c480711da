/*
 * Header for the competition task list. It fills in the localized "tasks" and "points" captions,
 * and task rows added to it go under the "childs" transform.
 */
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class CompetitionTasksListControl : DynamicControl
{
    #region Constructors

    public CompetitionTasksListControl()
        : base("Competitions/CompetitionTasksListControl")
    {}

    #endregion

    #region Properties

    private readonly Property<string> _privateTitleProperty = new Property<string>();
    public Property<string> TitleProperty
    {
        get { return _privateTitleProperty; }
    }
    public string Title
    {
        get { return TitleProperty.GetValue(); }
        set { TitleProperty.SetValue(value); }
    }

    private readonly Property<string> _privatePointsProperty = new Property<string>();
    public Property<string> PointsProperty
    {
        get { return _privatePointsProperty; }
    }
    public string Points
    {
        get { return PointsProperty.GetValue(); }
        set { PointsProperty.SetValue(value); }
    }

    /// <summary>
    /// CompetitionInfoTab adds the task rows here, so they land under "childs".
    /// </summary>
    public override Transform ContentTransform
    {
        get { return Instance.transform.Find("childs"); }
    }

    #endregion

    #region Methods

    protected override void CreateControls()
    {
        base.CreateControls();
        Title = Language.DailyCompetitions_Dialog.Tasks;
        Points = Language.DailyCompetitions_Dialog.Points;
    }

    #endregion
}
