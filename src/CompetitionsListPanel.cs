/*
 * Groups the user's competitions into sections and rebuilds the whole list when the competitions
 * manager reports an added, deleted or status-changed competition. UpdateEvents clears the
 * background and, if any competition's status is not None, adds a new scroll and fills it through
 * AddEventsList. Otherwise it shows a no-events message. AddEventsList buckets competitions by
 * status and type, sorts each bucket, and adds dungeon and PvP special rows first. Active,
 * Upcoming and Ended sections follow, each behind a separator. _events maps timer ids to their
 * rows, so deletions of competitions that are not shown cause no rebuild.
 */
using System.Collections.Generic;
using Assets.Core.Scripts.NGUIScripts.Dynamic.Panels.CompetitionsPanel.Controls;
using EZData;
using UnityEngine;

public class CompetitionsListPanel : CaptionPanel
{
    private BackgroundControl _background;
    protected Scroll _scroll;
    private DynamicControl _messageBlock;
    /// <summary>
    /// Maps a timer id to its row. It is replaced on every AddEventsList call and read by
    /// EventDeleteHandler.
    /// </summary>
    private Dictionary<int, DynamicControl> _events;

    public CompetitionsListPanel()
    {
    }

    public override void Clean()
    {
        base.Clean();

        CoreBase.Game.CompetitionsManager.Added -= EventsAddedHandler;
        CoreBase.Game.CompetitionsManager.Deleted -= EventDeleteHandler;
        CoreBase.Game.CompetitionsManager.UpdatePoints -= EventUpdatePointsHandler;
        CoreBase.Game.CompetitionsManager.UpdateStatus -= EventUpdateStatusHandler;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        IsFlexibleHeight = IsFlexibleWidth = true;
        DontCleanPanel = true;

        PanelCaption = Language.DailyCompetitions_Dialog.Win_Name;

        TopBorder();

        _background = AddChild<BackgroundControl>();

        TopBackgroundSpacing();

        // The list is built once before subscribing; every later change goes through UpdateEvents
        // again.
        UpdateEvents();

        CoreBase.Game.CompetitionsManager.Added += EventsAddedHandler;
        CoreBase.Game.CompetitionsManager.Deleted += EventDeleteHandler;
        CoreBase.Game.CompetitionsManager.UpdatePoints += EventUpdatePointsHandler;
        CoreBase.Game.CompetitionsManager.UpdateStatus += EventUpdateStatusHandler;
    }

    protected virtual void TopBorder()
    {
    }

    protected virtual void TopBackgroundSpacing()
    {
        _background.AddChild(new VBorderSpacingControl(26));
    }

    protected virtual void TopBorderSpacing()
    {
        _background.AddChild(new VBorderSpacingControl(16));
    }

    protected virtual void BottomBorderSpacing()
    {
        _background.AddChild(new VBorderSpacingControl(16));
    }

    protected virtual void ScrollSpacing()
    {
        _scroll.AddChild(new VBorderSpacingControl(6));
    }

    private void UpdateEvents()
    {
        if (_background != null)
        {
            // Clears the background's children before rebuilding, then adds the top spacing first.
            _background.CleanChilds();
            TopBorderSpacing();
        }

        // Counts competitions whose status is not None. If every status is None, or there are
        // none, the message block is shown instead of a scroll.
        var nonFinishedCount = 0;

        foreach (var competitionDataItem in CoreBase.Game.User.Competitions)
        {
            if (competitionDataItem.Value.CompetitionStatus == Braredex.Vikings.Server.API.Dictionary.CompetitionStatus.None)
            {
                continue;
            }

            nonFinishedCount++;
        }

        if (nonFinishedCount > 0)
        {
			// The old scroll's children are cleaned, then _scroll is replaced by a new scroll
			// added to the background.
			if (_scroll != null)
			{
				_scroll.CleanChilds();
			}

			if (_background != null)
			{
				_scroll = _background.AddChild<Scroll>();
				_scroll.Sticked = false;
				_scroll.ItemVisibleChanged += ItemVisibleChangedHandler;
				_scroll.DisableInvisibleItems = true;
			}

			// Coming from the empty state, the previous message block is cleaned and the new
			// scroll is reset to its origin.
			if (_messageBlock != null)
            {
                _messageBlock.Clean();
                _messageBlock = null;

                if (_scroll != null)
                {
                    _scroll.ResetPosition(new Vector2());
                }
            }

            if (_scroll != null)
            {
                ScrollSpacing();
            }

            AddEventsList();
        }
        else
        {
            if (_events != null)
            {
                _events.Clear();
            }

            // The old reference is replaced by the new message block created just below.
            if (_messageBlock != null)
            {
                _messageBlock = null;
            }

            if (_background != null)
            {
                _messageBlock = _background.AddChild(new MessageBlock(Language.DailyCompetitions_Dialog.NoDailyQuests));
            }

            if (_messageBlock != null)
            {
                _messageBlock.IsFlexibleHeight = true;
            }

        }

        // Refreshes the scroll layout after its rows are added; bottom spacing then closes the
        // background.
        if (_scroll != null)
        {
            _scroll.Update();
        }

        if (_background != null)
        {
            BottomBorderSpacing();
        }

        Update();
    }

    private void AddEventsList()
    {
        if (_events != null)
        {
            _events.Clear();
        }

        // A fresh dictionary is built on every call, so removed competitions drop out of _events.
        _events = new Dictionary<int, DynamicControl>();

        var activeEvents = new List<CompetitionData>();
        var upcomingEvents = new List<CompetitionData>();
        var endedEvents = new List<CompetitionData>();
        var pvpSpecialEvents = new List<CompetitionData>();
        var specialDungeonEvents = new List<CompetitionData>();

        foreach (var competitionData in CoreBase.Game.User.Competitions)
        {
            // Turn competitions are skipped before any bucket, including DungeonSpecial.
            if (competitionData.Value.CompetitionStatus == Braredex.Vikings.Server.API.Dictionary.CompetitionStatus.Turn)
            {
                continue;
            }

            // The buckets are not exclusive. A PvpDonate competition in DateBegin lands in both
            // activeEvents and pvpSpecialEvents, and a DungeonSpecial one also lands in its status
            // bucket.
            if (competitionData.Value.CompetitionStatus == Braredex.Vikings.Server.API.Dictionary.CompetitionStatus.DateBegin)
            {
                activeEvents.Add(competitionData.Value);
            }

            if (competitionData.Value.CompetitionStatus == Braredex.Vikings.Server.API.Dictionary.CompetitionStatus.TimeStart)
            {
                upcomingEvents.Add(competitionData.Value);
            }

            // PvpIron competitions never appear in the Ended section.
            if (competitionData.Value.CompetitionStatus == Braredex.Vikings.Server.API.Dictionary.CompetitionStatus.DateFinish &&
                competitionData.Value.CompetitionsType != Braredex.Vikings.Server.API.Dictionary.CompetitionsType.PvpIron)
            {
                endedEvents.Add(competitionData.Value);
            }

            if (competitionData.Value.CompetitionsType == Braredex.Vikings.Server.API.Dictionary.CompetitionsType.PvpIron ||
                competitionData.Value.CompetitionsType == Braredex.Vikings.Server.API.Dictionary.CompetitionsType.PvpDonate)
            {
                if (competitionData.Value.CompetitionStatus == Braredex.Vikings.Server.API.Dictionary.CompetitionStatus.DateBegin)
                {
                    pvpSpecialEvents.Add(competitionData.Value);
                }
            }

            if (competitionData.Value.CompetitionsType == Braredex.Vikings.Server.API.Dictionary.CompetitionsType.DungeonSpecial)
            {
                specialDungeonEvents.Add(competitionData.Value);
            }
        }

        // Ascending remaining time puts the soonest-ending competition first. Ended ones are
        // ordered by finish time, earliest first.
        activeEvents.Sort(
            (x, y) => x.RemainingTime.CompareTo(y.RemainingTime)
        );
        upcomingEvents.Sort(
            (x, y) => x.RemainingTime.CompareTo(y.RemainingTime)
        );
        endedEvents.Sort(
            (x, y) => x.FinishTime.CompareTo(y.FinishTime)
        );
        specialDungeonEvents.Sort(
            (x, y) => x.RemainingTime.CompareTo(y.RemainingTime)
        );
        pvpSpecialEvents.Sort(
            (x, y) => x.RemainingTime.CompareTo(y.RemainingTime)
        );

        // Special rows come first. If a timer id also gets a regular row below, the later
        // assignment overwrites its _events entry.
        foreach (var specialDungeonEvent in specialDungeonEvents)
        {
            _events[specialDungeonEvent.TimerId] = _scroll.AddChild(IoCSetup.Resolve<SpecialCompetitionListItemContainer>(specialDungeonEvent));
        }

        foreach (var pvpSpecialEvent in pvpSpecialEvents)
        {
            _events[pvpSpecialEvent.TimerId] = _scroll.AddChild(IoCSetup.Resolve<SpecialCompetitionListItemContainer>(pvpSpecialEvent));
        }

        // The header depends on the bucket count, which includes types that IsViewableType filters
        // out below.
        if (activeEvents.Count > 0)
        {
            _scroll.AddChild(new CompetitionListSeparator(Language.DailyCompetitions_Dialog.Active, true));

            if (_scroll != null)
            {
                ScrollSpacing();
            }
        }

        foreach (var activeEvent in activeEvents)
        {
            if (IsViewableType(activeEvent.CompetitionsType))
            {
                var competitionListItemContainer =
                    IoCSetup.Resolve<CompetitionListItemContainer>(activeEvent);
                _events[activeEvent.TimerId] =
                    _scroll.AddChild(competitionListItemContainer);
            }
        }

        if (upcomingEvents.Count > 0)
        {
            _scroll.AddChild(new CompetitionListSeparator(Language.DailyCompetitions_Dialog.Upcoming));

            if (_scroll != null)
            {
                ScrollSpacing();
            }
        }

        foreach (var upcomingEvent in upcomingEvents)
        {
            if (IsViewableType(upcomingEvent.CompetitionsType))
            {
                var competitionListItemContainer =
                    IoCSetup.Resolve<CompetitionListItemContainer>(upcomingEvent);
                _events[upcomingEvent.TimerId] =
                    _scroll.AddChild(competitionListItemContainer);
            }
        }

        if (endedEvents.Count > 0)
        {
            _scroll.AddChild(new CompetitionListSeparator(Language.DailyCompetitions_Dialog.Ended));

            if (_scroll != null)
            {
                ScrollSpacing();
            }
        }

        foreach (var endedEvent in endedEvents)
        {
            if (IsViewableType(endedEvent.CompetitionsType))
            {
                var competitionListItemContainer =
                    IoCSetup.Resolve<CompetitionListItemContainer>(endedEvent);
                _events[endedEvent.TimerId] =
                    _scroll.AddChild(competitionListItemContainer);
            }
        }
    }

    /// <summary>
    /// Only these three types get regular rows in the Active, Upcoming and Ended sections.
    /// </summary>
    private bool IsViewableType(Braredex.Vikings.Server.API.Dictionary.CompetitionsType type)
    {
        return type == Braredex.Vikings.Server.API.Dictionary.CompetitionsType.Alliance ||
               type == Braredex.Vikings.Server.API.Dictionary.CompetitionsType.PrivatePvpDonate ||
               type == Braredex.Vikings.Server.API.Dictionary.CompetitionsType.AllianceCumulative;
    }

    private void EventsAddedHandler(List<int> keys)
    {
        UpdateEvents();
    }

    private void EventDeleteHandler(int timerId)
    {
        // A deleted competition that has no row here causes no rebuild.
        if (_events == null || !_events.ContainsKey(timerId))
        {
            return;
        }

        UpdateEvents();
    }

    /// <summary>
    /// Point updates do not rebuild the list.
    /// </summary>
    private void EventUpdatePointsHandler(CompetitionData competitionData)
    {
    }

    private void EventUpdateStatusHandler(CompetitionData competitionData)
    {
        UpdateEvents();
    }

    private void ItemVisibleChangedHandler(DynamicControl control, bool isVisible)
    {
        // Separators and spacers do not implement ICompetitionItemContainer and are ignored; item
        // containers are enabled or disabled as they scroll into or out of view.
        var eventView = control as ICompetitionItemContainer;
        if (eventView == null)
        {
            return;
        }

        if (isVisible)
        {
            eventView.Enable();
        }
        else
        {
            eventView.Disable();
        }
    }
}
