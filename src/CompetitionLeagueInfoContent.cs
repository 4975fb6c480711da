/*
 * Shows the standings of the competition the user has open: a timer, a league tab bar and a scroll
 * of ranked rows loaded page by page from the server. The constructor only stores a league type.
 * CreateControls builds the layout and sends the first rating request. Every reply arrives through
 * EventRatingHandler, which appends rows and adds a load-more footer while rows are still missing.
 * Clicking the footer calls LoadMoreHandler, which requests the next page. Choosing another tab
 * runs LeagueSelectedHandler, which empties the scroll and restarts paging at offset 0.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;

public class CompetitionLeagueInfoContent : DynamicControl
{
    private Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType _leagueType;
    private CompetitionData _competitionData;
    /// <summary>
    /// Offset of the next page to request, and the page size. Both are set to 0 and 10 in
    /// CreateControls and again on every league switch.
    /// </summary>
    private int _from;
    private int _membersPerPage;
    private Scroll _scroll;
    /// <summary>
    /// Footer button kept as the last child of the scroll. It is null while no footer is shown, and
    /// each path that drops it also unhooks its Clicked handler first.
    /// </summary>
    private CompetitionLoadMoreControl _loadMore;
    private bool _awaitingReply;
    private int _staleReplies;
    
    public CompetitionLeagueInfoContent(Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType leagueType) : base(null)
    {
        _leagueType = leagueType;
    }

    protected virtual void AddBorderSpacing()
    {
        AddChild(new VBorderSpacingControl(16));
    }

    protected virtual void AddSmallSpacing()
    {
        AddChild(new VBorderSpacingControl(7));
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        IsFlexibleHeight = true;
        IsFlexibleWidth = true;
        // Both the opened competition and its entry in User.Competitions must exist. Otherwise the
        // content stays empty and no server request is sent.
        _competitionData = CoreBase.Game.User.CompetitionOpened;
        if (_competitionData == null)
        {
            return;
        }
        var competitionData = CoreBase.Game.User.Competitions[_competitionData.TimerId];
        if (competitionData == null)
        {
            return;
        }

        AddBorderSpacing();
        
        _from = 0;
        _membersPerPage = 10;
        // Unknown is mapped to League1 before the tab bar is built, so the tab bar and the rating
        // request both get a real league.
        if (_leagueType == Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType.Unknown)
        {
            _leagueType = Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType.League1;
        }

        this.AddChild<CompetitionTimeEllapsedControl>();
        AddSmallSpacing();
        var leaguesList = (CompetitionLeaguesListControl) AddChild(IoCSetup.Resolve<CompetitionLeaguesListControl>(_leagueType));
        leaguesList.LeagueSelected += LeagueSelectedHandler;
        AddSmallSpacing();
        _scroll = this.AddChild<Scroll>();
        _scroll.Sticked = false;
        _scroll.DisableInvisibleItems = true;
        _scroll.ItemVisibleChanged += ItemVisibleChangedHandler;
        AddBorderSpacing();
        // The footer starts in waiting state, as a loading indicator for the first page.
        _loadMore = _scroll.AddChild<CompetitionLoadMoreControl>();
        _loadMore.LoadingText = Language.Mail_Dialog.LoadingMessages;
        _loadMore.IsWaiting = true;
        Update();
        // Subscribing before the request means the reply cannot be missed. The handler
        // unsubscribes itself, so each request is answered exactly once.
        CoreBase.Server.Competitions.EventRating += EventRatingHandler;
        _awaitingReply = true;
        CoreBase.Server.Competitions.GetRatingInfo(_competitionData.TimerId, _leagueType, _from, _membersPerPage, true, _competitionData.TimerId == CoreBase.Game.CompetitionsManager.KingdomBattleCompetitionId);
    }

    private void AddMembers()
    {
        // The competition type comes from User.Competitions, while the rows come from
        // _competitionData, which EventRatingHandler replaces with the server reply.
        var competitionData = CoreBase.Game.User.Competitions[_competitionData.TimerId];
        if (competitionData == null)
        {
            return;
        }
        switch (competitionData.CompetitionsType)
        {
            case Braredex.Vikings.Server.API.Dictionary.CompetitionsType.PersonalArena:
                AddSoloCompetitionMembers(competitionData.CompetitionsType);
                break;
            case Braredex.Vikings.Server.API.Dictionary.CompetitionsType.ClansArena:
            case Braredex.Vikings.Server.API.Dictionary.CompetitionsType.EventTournament:
                AddAllianceCompetitionMembers(competitionData.CompetitionsType);
                break;
        }
    }

    private void AddSoloCompetitionMembers(Braredex.Vikings.Server.API.Dictionary.CompetitionsType type)
    {
        // Sorts the reply's list in place by ascending Place, so rows are added top-down in rank
        // order.
        _competitionData.Members.Sort((x, y) => x.Place.CompareTo(y.Place));
        var members = _competitionData.Members;
        for (int i = 0; i < members.Count; i++)
        {
            var rating = IoCSetup.Resolve<CompetitionRatingItemsList>(members[i], _competitionData, type);
            _scroll.AddChild(rating);
        }
    }

    private void AddAllianceCompetitionMembers(Braredex.Vikings.Server.API.Dictionary.CompetitionsType type)
    {
        _competitionData.Alliances.Sort((x, y) => x.Place.CompareTo(y.Place));
        var alliances = _competitionData.Alliances;
        for (int i = 0; i < alliances.Count; i++)
        {
            var rating = IoCSetup.Resolve<CompetitionRatingItemsList>(alliances[i], _competitionData, type);
            _scroll.AddChild(rating);
        }
    }

    private void EventRatingHandler(CompetitionData competitionData)
    {
        // One-shot handler: it must be hooked again before each new request.
        if (_staleReplies > 0)
        {
            _staleReplies--;
            return;
        }
        CoreBase.Server.Competitions.EventRating -= EventRatingHandler;
        _awaitingReply = false;
        _competitionData = competitionData;
        // The footer is removed before rows are appended, so the new rows follow the rows already
        // shown.
        if (_loadMore != null)
        {
            _loadMore.Clicked -= LoadMoreHandler;
            _loadMore.Clean();
            _loadMore = null;
        }
        _from += _membersPerPage;
        if (_from > _competitionData.Total)
        {
            _membersPerPage = _from - _competitionData.Total;
        }
        AddMembers();
        _scroll.Update();

        // ChildCount counts only rating rows here, because the footer was just removed. For
        // example, with Total 25 and 10 rows shown, a clickable footer is added; once 25 rows are
        // shown, none is.
        if (_scroll.ChildCount < _competitionData.Total)
        {
            _loadMore = _scroll.AddChild<CompetitionLoadMoreControl>();
            _loadMore.Clicked += LoadMoreHandler;
            _loadMore.IsWaiting = false;
        }
        Helper.Wait1Frame(Update);
    }
    
    private void LoadMoreHandler()
    {
        if (_loadMore != null)
        {
            _loadMore.IsWaiting = true;
        }
        CoreBase.Server.Competitions.EventRating += EventRatingHandler;
        _awaitingReply = true;
        // The count is capped at the rows remaining. For example, with _from 20, page size 10 and
        // Total 25, it requests 5.
        CoreBase.Server.Competitions.GetRatingInfo(_competitionData.TimerId, _leagueType, _from, _from + _membersPerPage <= _competitionData.Total ? _membersPerPage : _competitionData.Total - _from, true, _competitionData.TimerId == CoreBase.Game.CompetitionsManager.KingdomBattleCompetitionId);
    }

    private void LeagueSelectedHandler(Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType leagueType)
    {
        _leagueType = leagueType;
        // A league switch discards all rows, scrolls back to the top and restarts paging from
        // offset 0 with a fresh waiting footer.
        _scroll.CleanChilds();
        _scroll.ResetPosition(new UnityEngine.Vector2());
        if (_loadMore != null)
        {
            _loadMore.Clicked -= LoadMoreHandler;
            _loadMore.Clean();
            _loadMore = null;
        }
        _from = 0;
        _membersPerPage = 10;
        _loadMore = _scroll.AddChild<CompetitionLoadMoreControl>();
        _loadMore.LoadingText = Language.Mail_Dialog.LoadingMessages;
        _loadMore.IsWaiting = true;
        Helper.Wait1Frame(Update);
        if (_awaitingReply)
        {
            _staleReplies++;
        }
        CoreBase.Server.Competitions.EventRating -= EventRatingHandler;
        CoreBase.Server.Competitions.EventRating += EventRatingHandler;
        _awaitingReply = true;
        CoreBase.Server.Competitions.GetRatingInfo(_competitionData.TimerId, _leagueType, _from, _membersPerPage, true, _competitionData.TimerId == CoreBase.Game.CompetitionsManager.KingdomBattleCompetitionId);
    }
    
    private void ItemVisibleChangedHandler(DynamicControl control, bool visible)
    {
        // Only RatingListItem rows react to visibility changes from the scroll; the footer and
        // other children are ignored.
        var listItem = control as RatingListItem;
        if (listItem == null)
        {
            return;
        }
        listItem.SetContentVisible(visible);
    }
}
