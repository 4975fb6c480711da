/*
 * Shows how points are earned in the opened competition, with text chosen by its type, and
 * refreshes it on Opened and UpdateStatus events. PreferableSize measures the text's widget bounds
 * and passes the height to the size controller. UpdateView runs once at creation with whatever
 * competition is already open. The Opened subscription is dropped after its first event, while
 * UpdateStatus stays subscribed until Clean.
 */
using EZData;
using UnityEngine;

public class CompetitionSimpleDescriptionControl : DynamicControl
{
    #region Constructors

    public CompetitionSimpleDescriptionControl()
        : base("Competitions/CompetitionSimpleDescriptionControl")
    {
    }

    #endregion

    #region Properties

    private readonly Property<string> _privateTextProperty = new Property<string>();
    public Property<string> TextProperty
    {
        get { return _privateTextProperty; }
    }
    public string Text
    {
        get { return TextProperty.GetValue(); }
        set { TextProperty.SetValue(value); }
    }

    #endregion

    #region Fields

    /// <summary>
    /// Height of the last measurement, passed to the size controller as "messageHeight".
    /// </summary>
    private int _messageHeight;
    private CompetitionData _competitionData;

    #endregion

    #region Methods

    /// <summary>
    /// Unlike CompetitionDescriptionControl, this takes the relative bounds of all widgets under
    /// "Text" and truncates the height instead of rounding it.
    /// </summary>
    public override Point PreferableSize
    {
        get
        {
            var t = Instance.transform.Find("Text");
            var b = NGUIMath.CalculateRelativeWidgetBounds(t);
            _messageHeight = (int)b.size.y;
            _preferableSizeController.SetParameter("messageHeight", _messageHeight);
            return base.PreferableSize;
        }
    }

    /// <summary>
    /// Removes both subscriptions, including Opened if it never fired.
    /// </summary>
    public override void Clean()
    {
        base.Clean();
        CoreBase.Game.CompetitionsManager.Opened -= EventOpenedHandler;
        CoreBase.Game.CompetitionsManager.UpdateStatus -= EventUpdateStatusHandler;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        UpdateView();
        CoreBase.Game.CompetitionsManager.Opened += EventOpenedHandler;
        CoreBase.Game.CompetitionsManager.UpdateStatus += EventUpdateStatusHandler;
    }

    private void UpdateView()
    {
        _competitionData = CoreBase.Game.User.CompetitionOpened;
        if (_competitionData == null)
        {
            return;
        }

        // The stored entry is looked up by TimerId, so the text follows User.Competitions rather
        // than the opened object.
        CompetitionData competition = CoreBase.Game.User.Competitions[_competitionData.TimerId];

        if (competition == null)
        {
            return;
        }

        // Types not listed leave the previous text in place.
        switch (competition.CompetitionsType)
        {
            case Braredex.Vikings.Server.API.Dictionary.CompetitionsType.Solo:
                Text = Language.DailyCompetitions_Dialog.EarnPointsByCompletingFollowingTasksDependingOnNumberOfCompletedTasksAndAsResultScoredPointsWillChangeSizeOfRewardYouGetAfterCompletionOfCompetition;
                break;
            case Braredex.Vikings.Server.API.Dictionary.CompetitionsType.Alliance:
                Text = Language.DailyCompetitions_Dialog.EarnPointsByCompletingQuestsSizeOfAwardsWillDependOnTotalPointsEarnedByAllParticipantsOfYourClanInCourseOfTheCompetition;
                break;
            case Braredex.Vikings.Server.API.Dictionary.CompetitionsType.Kingdoms:
                Text = Language.DailyCompetitions_Dialog.ThisCompetitionBetweenKingdomsWhichAnyJarl_Task_Text;
                break;
        }
    }

    /// <summary>
    /// The event argument is ignored; the view always re-reads the opened competition.
    /// </summary>
    private void EventUpdateStatusHandler(CompetitionData competitionData)
    {
        UpdateView();
    }

    private void EventOpenedHandler(CompetitionData competitionData)
    {
        //Отписываемся от прослушивания, чтобы потом не отрабатывало
        CoreBase.Game.CompetitionsManager.Opened -= EventOpenedHandler;
        _competitionData = CoreBase.Game.User.CompetitionOpened;
        UpdateView();
    }
    #endregion
}
