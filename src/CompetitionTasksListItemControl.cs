/*
 * One row of the task list. It shows the localized name of a competition rule type and the points
 * that rule is worth, both fixed by the constructor and written once in CreateControls.
 */
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class CompetitionTasksListItemControl : DynamicControl
{
    #region Constructors

    /// <summary>
    /// Both values are read only in CreateControls, so a row cannot change after construction.
    /// </summary>
    private readonly CompetitionRuleType _ruleType;
    private readonly int _ruleValue;

    public CompetitionTasksListItemControl(CompetitionRuleType ruleType, int ruleValue)
        : base("Competitions/CompetitionTasksListItemControl")
    {
        _ruleType = ruleType;
        _ruleValue = ruleValue;
    }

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

    #endregion

    #region Methods

    protected override void CreateControls()
    {
        base.CreateControls();
        Title = LanguageHelper.GetCompetitionRuleType(_ruleType);
        // For example, a rule worth 2500 points shows 2500 as formatted by
        // Helper.FormatNumberWithSeparator.
        Points = Helper.FormatNumberWithSeparator(_ruleValue, countAfterZero: 0);
    }

    #endregion
}
