/*
 * Kingdom competition page that loads the rating in pages. CreateControls lays out spacing, the
 * countdown control and a scroll containing a waiting load-more control, then subscribes to
 * EventRating and requests the first page of ten. Each EventRating reply unsubscribes, removes the
 * load-more control, and either fills the scroll once according to clan membership or refreshes
 * the existing pairs list. It then adds a fresh load-more control while fewer children than Total
 * are shown. LoadMoreHandler re-subscribes and requests the next page from _from.
 */
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;

public class KingdomCompetitionContent : DynamicControl
{
  private CompetitionData _competitionData;

  /// <summary>
  /// _from is the offset for the next request and _membersPerPage is the page size. Both start at 0
  /// and 10 in CreateControls.
  /// </summary>
  private int _from;
  private int _membersPerPage;

  private Scroll _scroll;

  private CompetitionLoadMoreControl _loadMore;
  private KingdomsCompetitionOtherWars _otherPairs;

  public KingdomCompetitionContent()
    : base(null)
  {
  }

  public override void Clean()
  {
    base.Clean();
    CoreBase.Server.Competitions.EventRating -= EventRatingHandler;
  }

  protected override void CreateControls()
  {
    base.CreateControls();

    IsFlexibleHeight = IsFlexibleWidth = true;

    _competitionData = CoreBase.Game.User.CompetitionOpened;
    if (_competitionData == null)
      return;

    // check kingdoms participation
    CompetitionData competitionData;
    // If the opened competition is not in the user's dictionary, the page stays empty.
    if (!CoreBase.Game.User.Competitions.TryGetValue(_competitionData.TimerId, out competitionData))
      return;

    //Add border spacing
    AddChild(new VBorderSpacingControl(16));

    _from = 0;
    _membersPerPage = 10;

    AddChild<CompetitionTimeEllapsedControl>();

    AddChild(new VBorderSpacingControl(7));

    _scroll = AddChild<Scroll>();
    _scroll.Sticked = false;

    AddChild(new VBorderSpacingControl(16));

    _loadMore = _scroll.AddChild<CompetitionLoadMoreControl>();
    _loadMore.LoadingText = Language.Mail_Dialog.LoadingMessages;
    _loadMore.IsWaiting = true;

    // Lays out before the request, so the waiting load-more control is visible while the reply is
    // pending.
    Update();

    CoreBase.Server.Competitions.EventRating += EventRatingHandler;
        CoreBase.Server.Competitions.GetRatingInfo(_competitionData.TimerId, CompetitionLeagueType.Ordinary, _from,
      _membersPerPage, false, false);
  }

  private void EventRatingHandler(CompetitionData competitionData)
  {
    // The subscription is one-shot. Each request in CreateControls and LoadMoreHandler subscribes
    // again before calling the server.
    CoreBase.Server.Competitions.EventRating -= EventRatingHandler;
    _competitionData = competitionData;

    if (_loadMore != null)
    {
      _loadMore.Clicked -= LoadMoreHandler;
      _loadMore.Clean();
      _loadMore = null;
    }

    // Moves the offset past the page just received. If it overshoots Total, the page size becomes
    // the overshoot. For example, with Total 25 the third reply gives _from 30, so _membersPerPage
    // becomes 5.
    _from += _membersPerPage;
    if (_from > _competitionData.Total)
    {
      _membersPerPage = _from - _competitionData.Total;
    }

    // The blocks are added to the scroll only on the first reply; later replies only refresh the
    // pairs block.
    if (_otherPairs == null)
    {
        if (CoreBase.Game.CompetitionsManager.KingdomCompetitionIsMember)
      {
        // current clan is member > show pairs for members
        _scroll.AddChild<KingdomsCompetitionRatingInfoBlock>();
        _scroll.AddChild(new VBorderSpacingControl(8));
        _scroll.AddChild<KingdomCompetitionStatisticsList>();
        _scroll.AddChild(new VBorderSpacingControl(12));
      }
      else
      {
        // current clan is not member
        _scroll.AddChild<KingdomsCompetitionIsNotParticipateBlock>();
        _scroll.AddChild(new VBorderSpacingControl(8));
      }

      _otherPairs = _scroll.AddChild<KingdomsCompetitionOtherWars>();
    }
    else
    {
      _otherPairs.UpdateView();
    }

    _scroll.Update();
        
    // More pages are offered while the pairs block holds fewer children than Total.
    if (_otherPairs.ChildCount < _competitionData.Total)
    {
      _loadMore = _scroll.AddChild<CompetitionLoadMoreControl>();
      _loadMore.Clicked += LoadMoreHandler;
      _loadMore.IsWaiting = false;
    }

    Update();
  }

  private void LoadMoreHandler()
  {
    if (_loadMore != null)
    {
      _loadMore.IsWaiting = true;
    }

    CoreBase.Server.Competitions.EventRating += EventRatingHandler;
        // Requests a full page when it fits within Total, otherwise the remainder. For example,
        // Total 25 with _from 20 and a page of 10 requests 5.
        CoreBase.Server.Competitions.GetRatingInfo(_competitionData.TimerId, CompetitionLeagueType.Ordinary, _from,
      _from + _membersPerPage <= _competitionData.Total ? _membersPerPage : _competitionData.Total - _from, false, false);
  }
}
