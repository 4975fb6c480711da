/*
 * Shows the clan store's purchase history as a paged, scrollable list. CreateControls builds the
 * header and scroll, subscribes to the alliance manager and asks the server for the first page.
 * Each page comes back through AllianceMarketHistoryAdd and is sorted and appended as rows.
 * _currentStartIndex counts records already requested, working back from the end of the user's
 * history, and _itemsCount counts rows shown. Together with the history count they decide whether
 * a load-more control ends the list, and a zero count swaps the scroll for an empty-state block.
 */
using System.Collections.Generic;

using Data;
public class AllianceMarketHistoryContent : VerticalDynamicContent {
    public AllianceMarketHistoryContent() : base("EmptyControlWithBackground", 768) {
        _layoutType = LayoutType.Vertical;
    }
    protected Scroll _scroll;
    AllianceMarketHistoryInfoBlock _topBar;

    MailLoadMore _loadMore;
    int _itemsCount;
    int _currentStartIndex = 0;
    private int HistoryCount { get { return CoreBase.Game.User.AllianceMarketHistoryCount; } }
    protected DynamicControl _noHistory;

    public override void Clean() {
        CoreBase.Game.AllianceManager.AllianceChanged -= AllianceChangedHandler;
        CoreBase.Game.AllianceManager.AllianceMarketHistoryAdd -= AllianceMarketHistoryAddHandler;
        base.Clean();
    }

    protected override void CreateControls() {
        base.CreateControls();
        TopBorder();
        AddSpacing();

        _topBar = new AllianceMarketHistoryInfoBlock();
        AddChild(_topBar);

        AddSmallSpacing();
        CreateScroll();
        AddSpacing();
        _itemsCount = 0;
        CoreBase.Game.AllianceManager.AllianceMarketHistoryAdd += AllianceMarketHistoryAddHandler;
        CoreBase.Game.AllianceManager.AllianceChanged += AllianceChangedHandler;

        // RequestMore reaches CheckNoMore, which uses _scroll, so an override of CreateScroll must
        // still assign it.
        RequestMore();
    }

    protected virtual void TopBorder() { }
    protected virtual void AddSpacing() { AddChild(new VBorderSpacingControl(11)); }
    protected virtual void AddSmallSpacing() { AddChild(new VBorderSpacingControl(3)); }
    protected virtual void AddScrollSpacing() { _scroll.AddChild(new VBorderSpacingControl(3)); }
    protected virtual void CreateScroll() {
        AddChild(new AllianceMarketHistoryListTitleBlock());
        AddSmallSpacing();
        _scroll = AddChild<Scroll>();
    }
    protected virtual void CreateHistoryTile() { }
    protected virtual void CleanHistoryTile() { }


    protected void RequestMore(int start = -1, int messagesCount = 0) {
        if (CheckNoMore())
            return;

        // Without a size, the page is at most 70 records, counted back from the end. With 100
        // records, the first call asks for 70 from 30 and sets the index to 70, and the next asks
        // for 30 from 0. A positive size fetches exactly that range and leaves the index alone.
        int take = messagesCount > 0 ? messagesCount : UnityEngine.Mathf.Min(70, HistoryCount - _currentStartIndex);
        CoreBase.Server.Alliance.AllianceShopHistory(messagesCount > 0 ? start : HistoryCount - _currentStartIndex - take, take);
        if (messagesCount == 0) _currentStartIndex += take;

        // A sized request forces the load-more control off; otherwise the control stays marked
        // waiting until FillItems clears it.
        UpdateLoadMore(messagesCount != 0);
        if (_loadMore != null)
            _loadMore.IsWaiting = true;
    }

    protected bool CheckNoMore() {
        // True only when there is no history: the empty-state block is added once and the scroll
        // is hidden. Otherwise the block is removed and a hidden scroll is shown again.
        if (HistoryCount == 0) {
            CreateHistoryTile();
            if (_noHistory == null)
                _noHistory = AddChild(new NoBlock(Language.ClanStore_Dialog.YetWasntMadeAnyPurchase));

            _noHistory.IsFlexibleHeight = true;
            _scroll.Visible = false;
            Update();
            return true;
        }
        
        CleanHistoryTile();
        if (_noHistory != null) {
            _noHistory.Clean();
            _noHistory = null;
        }

        if (!_scroll.Visible) {
            _scroll.Visible = true;
            _scroll.UpdatePosition();
            _scroll.Update();
        }
        return false;
    }

    protected void UpdateLoadMore(bool forceUpdate = false) {
        // The control is created once while more records exist than rows shown, and removed when
        // all are shown or when forced; Update runs only when something changed.
        if (HistoryCount > _itemsCount && !forceUpdate) {
            if (_loadMore != null)
                return;
            _loadMore = _scroll.AddChild<MailLoadMore>();
            _loadMore.Clicked += LoadMoreHandler;
        } else {
            if (_loadMore == null)
                return;
            _loadMore.Clean();
            _loadMore = null;
        }
        Update();
    }

    protected void LoadMoreHandler() {
        RequestMore();
    }

    protected virtual void FillItems(List<AllianceMarketHistoryData> list) {
        // The offset is saved before rows are added and restored at the end, so appending a page
        // keeps the view where it was.
        int lastPosition = _scroll.AbsoluteYOffset;
        LockUpdate(true);
        foreach (var data in list) {
            _scroll.AddChild(IoCSetup.Resolve<AllianceMarketHistoryItem>(data), _loadMore);
            AddScrollSpacing();
            _itemsCount++;
        }
        UpdateLoadMore();
        if (_loadMore != null)
            _loadMore.IsWaiting = false;
        LockUpdate(false);
        _scroll.ScrollToPosition(lastPosition);
        _scroll.Update();
    }

    protected void SortAndAddItems(List<AllianceMarketHistoryData> list) {
        if (_loadMore != null) {
            _loadMore.Clean();
            _loadMore = null;
        }
                
        if (_noHistory != null) {
            _noHistory.Clean();
            _noHistory = null;
        }

        // Sorts in place, descending by Date, since y is compared with x.
        list.Sort((x, y) => (y.Date).CompareTo(x.Date));

        FillItems(list);
        UpdateLoadMore();
        CheckNoMore();
    }

    void AllianceChangedHandler(UpdateTypes v) {
        if (v == UpdateTypes.Remove)
            PanelManager.CloseAll();
    }

    void AllianceMarketHistoryAddHandler(global::Data.AllianceMarketHistoryEventData v) { SortAndAddItems(v.Alliances); }
}
