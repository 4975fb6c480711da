/*
 * One tab of the DailyCompetitions window. On creation it checks that the "timerId" parameter
 * names one of the user's competitions; if it doesn't, it returns to the events list. Otherwise it
 * subscribes to Opened and asks the server for the open info. When that event arrives, the handler
 * unsubscribes, keeps the data, and UpdateView builds the layout: spacing, the elapsed timer, then
 * a scroll holding the image, type-specific point blocks, a description, and a main block with
 * tasks and awards. For Alliance and Kingdoms competitions, UpdateView also subscribes to alliance
 * changes: joining rebuilds the view, and leaving goes back to the list.
 */
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

/// <summary>
/// Вкладка окна DailyCompetitions.
/// </summary>
public class CompetitionInfoTab : DynamicControl
{
    #region Constructors

    public CompetitionInfoTab()
        : base("EmptyControlWithBackground")
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Removes all three subscriptions, covering a tab closed before the open info arrived or while
    /// the alliance handlers are attached.
    /// </summary>
    public override void Clean()
    {
        base.Clean();
        CoreBase.Game.CompetitionsManager.Opened -= EventOpenHandler;
        CoreBase.Server.Alliance.AllianceAdded -= AllianceAddedHandler;
        CoreBase.Server.Alliance.AllianceRemoved -= AllianceRemovedHandler;
    }
    #endregion

    #region Fields

    /// <summary>
    /// Non-null once a view has been built, which tells UpdateView to tear the old one down first.
    /// </summary>
    protected Scroll _scroll;

    private DynamicControl _mainInfoBlock;

    #endregion

    #region Protected methods

    /// <summary>
    /// These virtual hooks let subclasses change spacing and the top controls without touching
    /// UpdateView's order.
    /// </summary>
    protected virtual void TopBorder()
    {
    }

    protected virtual void AddScrollSpacing()
    {
        _scroll.AddChild(new VBorderSpacingControl(7));
    }

    protected virtual void CreateElapsedControl()
    {
        AddChild<CompetitionTimeEllapsedControl>();
        AddChild(new VBorderSpacingControl(7));
    }

    protected virtual void AddBorderSpacing()
    {
        AddChild(new VBorderSpacingControl(16));
    }

    protected virtual void CreateTopControls()
    {
        _scroll.AddChild(new CompetitionImageControl());
    }

    /// <summary>
    /// Called only between award items, never after the last one.
    /// </summary>
    protected virtual void AddAwardSeparator(DynamicControl control)
    {
    }

    #endregion

    #region Methods

    protected override void CreateControls()
    {
        base.CreateControls();

        IsFlexibleHeight = IsFlexibleWidth = true;

        //Создаем связь между id cоревнования полученным в параметрах и cоревнованием в пользователе
        var id = Data.Get<int>("timerId");
        // An id not present in the user's competitions opens the events list, and no subscription
        // or request is made.
        if (!CoreBase.Game.User.Competitions.ContainsKey(id))
        {
            PanelManager.OpenEventsListPanel();
            return;
        }

        // Subscribing before the request means a reply raised during GetOpenInfo still reaches the
        // handler.
        CoreBase.Game.CompetitionsManager.Opened += EventOpenHandler;
        CoreBase.Server.Competitions.GetOpenInfo(id);
    }

    /// <summary>
    /// Virtual hook used for alliance-based competitions when the user has no alliance.
    /// </summary>
    protected virtual void CreateCompetitionDescription(CompetitionData data)
    {
        _scroll.AddChild(new CompetitionAllianceDescriptionControl(data.CompetitionsType));
    }

    /// <summary>
    /// The rules are copied into a new list, then each rule becomes one row with its type and point
    /// value.
    /// </summary>
    private void AddTasks()
    {
        var control = _mainInfoBlock.AddChild<CompetitionTasksListControl>();
        var rules = new List<CompetitionData.RuleData>(_competitionData.Rules);

        foreach (var rule in rules)
        {
            control.AddChild(new CompetitionTasksListItemControl(rule.Type, rule.Value));
        }
    }

    /// <summary>
    /// Each checkpoint gets its own list control, and its presents are resolved through IoCSetup.
    /// With three presents, separators are added after the first and second only.
    /// </summary>
    private void AddAwards()
    {
        foreach (var checkPoint in _competitionData.CheckPoints)
        {
            var checkPointControl = _mainInfoBlock.AddChild(new CompetitionAwardsListControl(checkPoint.Value));
            for (int i = 0; i < checkPoint.Value.Presents.Count; i++)
            {
                checkPointControl.AddChild(IoCSetup.Resolve<CompetitionAwardsListItemControl>(checkPoint.Value.Presents[i]));
                if (i < checkPoint.Value.Presents.Count - 1)
                {
                    AddAwardSeparator(checkPointControl);
                }
            }
        }
    }

    #endregion

    private CompetitionData _competitionData;

    /// <summary>
    /// Needs _competitionData from the Opened event. The competition shown is looked up again in
    /// User.Competitions by TimerId.
    /// </summary>
    private void UpdateView()
    {
        if (_competitionData == null)
        {
            return;
        }

        CompetitionData competition = CoreBase.Game.User.Competitions[_competitionData.TimerId];

        if (competition == null)
        {
            return;
        }

        //Очищаем контрол, если нужно
        if (_scroll != null)
        {
            // On a rebuild, the alliance handlers are removed first so the subscription at the end
            // doesn't attach them twice. Then the scroll, the main block and all remaining
            // children are cleaned.
            CoreBase.Server.Alliance.AllianceAdded -= AllianceAddedHandler;
            CoreBase.Server.Alliance.AllianceRemoved -= AllianceRemovedHandler;
            _scroll.Clean();
            _scroll = null;

            if (_mainInfoBlock != null)
            {
                _mainInfoBlock.Clean();
                _mainInfoBlock = null;
            }

            CleanChilds();
        }

        // Children are added in this order, so moving a call changes where its control appears.
        TopBorder();

        //Верхний текст
        AddBorderSpacing();
        CreateElapsedControl();
        _scroll = AddChild<Scroll>();
        CreateTopControls();
        AddScrollSpacing();

        // A Kingdoms member gets the kingdom points and achievement blocks, and a non-member gets
        // a not-participating notice. Alliance gets only the achievement block, and Solo gets
        // none.
        if (competition.CompetitionsType == CompetitionsType.Kingdoms)
        {
            if (CoreBase.Game.CompetitionsManager.KingdomCompetitionIsMember)
            {
                _scroll.AddChild<KingdomsCompetitionPointsBlock>();
                AddScrollSpacing();
                _scroll.AddChild<CompetitionPointsAchieveInfoBlock>();
            } else
            {
                _scroll.AddChild<KingdomsCompetitionIsNotParticipateBlock>();
            }
        }
        else if (competition.CompetitionsType == CompetitionsType.Alliance)
        {
            _scroll.AddChild<CompetitionPointsAchieveInfoBlock>();
        }

        AddScrollSpacing();

        // The user has no alliance when Alliance is null or its Id is 0. For Alliance and Kingdoms
        // that case gets the hook description. Every other case gets the general description, plus
        // kingdom bonuses while the kingdom competition is active or in preview and presents are
        // not yet received.
        if ((competition.CompetitionsType == CompetitionsType.Alliance ||
             competition.CompetitionsType == CompetitionsType.Kingdoms)
            && (CoreBase.Game.User.Alliance == null || CoreBase.Game.User.Alliance.Id == 0))
        {
            CreateCompetitionDescription(competition);
        }
        else
        {
            _scroll.AddChild(new CompetitionDescriptionControl(competition.CompetitionsType));

            if (competition.CompetitionsType == CompetitionsType.Kingdoms)
            {
                if (CoreBase.Game.CompetitionsManager.KingdomCompetitionIsActive ||
                    CoreBase.Game.CompetitionsManager.KingdomCompetitionIsPreview)
                {
                    //Бонусы королевству
                    if (!competition.ReceivedPresents)
                    {
                        AddScrollSpacing();
                        _scroll.AddChild<KingdomsCompetitionBonusItemsBlock>();
                    }
                }
            }
        }

        AddScrollSpacing();

        //Описание задания
        _mainInfoBlock = _scroll.AddChild<CompetitionMainInfoControl>();
        // The same no-alliance test chooses a plain explanation over the achievements block.
        if ((competition.CompetitionsType == CompetitionsType.Alliance ||
             competition.CompetitionsType == CompetitionsType.Kingdoms)
            && (CoreBase.Game.User.Alliance == null || CoreBase.Game.User.Alliance.Id == 0))
        {
            _mainInfoBlock.AddChild(new CompetitionSimpleDescriptionControl());
        }
        else
        {
            _mainInfoBlock.AddChild(new CompetitionAchievementsBlock());
        }

        //Добавляем задания
        AddTasks();

        //Добавляем заголовок для "Награды"
        _mainInfoBlock.AddChild(new CompetitionTitleControl(Language.DailyCompetitions_Dialog.Reward));

        //Добавляем ячейки с наградами
        AddAwards();

        AddBorderSpacing();

        Update();

        // Alliance changes can only alter the layout for alliance-based types, so only those
        // subscribe.
        if(competition.CompetitionsType == CompetitionsType.Alliance ||
             competition.CompetitionsType == CompetitionsType.Kingdoms)
        {
            CoreBase.Server.Alliance.AllianceAdded += AllianceAddedHandler;
            CoreBase.Server.Alliance.AllianceRemoved += AllianceRemovedHandler;
        }
    }

    private void EventOpenHandler(CompetitionData competitionData)
    {
        //Отписываемся от прослушивания, чтобы потом не отрабатывало
        CoreBase.Game.CompetitionsManager.Opened -= EventOpenHandler;
        // UpdateView returns early until this is set.
        _competitionData = competitionData;
        UpdateView();
    }

    /// <summary>
    /// Joining an alliance rebuilds the tab so the member-only blocks replace the no-alliance ones.
    /// </summary>
    private void AllianceAddedHandler(AllianceData allianceData)
    {
        UpdateView();
    }


    /// <summary>
    /// Leaving an alliance closes the tab by opening the events list instead of rebuilding it.
    /// </summary>
    private void AllianceRemovedHandler()
    {
        PanelManager.OpenEventsListPanel();
    }
}
