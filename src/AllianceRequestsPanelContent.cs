/*
 * Shows, in a scroll, a paged list of alliance requests of a single MessageType. CreateControls
 * shows a waiting row, subscribes to three alliance server events and asks for the requests. Each
 * RequestsInfo event appends unseen requests, newest first, to _requestDatas.
 * LoadMoreClickedHandler then turns up to PageSize of them into row controls and adds a load-more
 * row while some are still hidden. The removal events drop both the control and the data entry by
 * Key. When no rows remain, the next page is loaded or a "no applications" message replaces the
 * scroll. Clean reports the remaining count and unsubscribes.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API;

public class AllianceRequestsPanelContent : AllianceChangeInfoControl
{
    #region Private stuff

    /// <summary>
    /// Maximum number of rows added per load. With 45 stored requests, successive loads show 20,
    /// then 40, then 45, and the last load leaves no load-more row.
    /// </summary>
    const int PageSize = 20;

    /// <summary>
    /// Requests of any other type in incoming events are ignored.
    /// </summary>
    readonly MessageType _requestType;

    Scroll _scroll;
    /// <summary>
    /// Holds either the non-clickable waiting row from CreateControls or the clickable load-more
    /// row from CheckNoMore. IsWaiting tells them apart, and the field is null when neither is
    /// shown.
    /// </summary>
    MailLoadMore _isLoading;
    /// <summary>
    /// Shown row controls keyed by request Key. LoadMoreClickedHandler uses its Count as the index
    /// of the next entry in _requestDatas to display.
    /// </summary>
    Dictionary<string, AllianceRequestsControl> _requests;
    /// <summary>
    /// Every kept request, shown or not. Each arriving batch is sorted newest first and then
    /// appended after the earlier ones.
    /// </summary>
    List<Data.AllianceRequestData> _requestDatas;
    /// <summary>
    /// Invoked from Clean with the number of requests still held, if anyone has assigned it.
    /// </summary>
    public ParameterHandler<int> UpdateCounters;

    public AllianceRequestsPanelContent(MessageType requestType)
        : base("EmptyControlWithBackground")
    {
        _requestType = requestType;
    }

    public override void Clean()
    {
        base.Clean();
        if (UpdateCounters != null)
        {
            UpdateCounters(_requestDatas.Count);
        }
        CoreBase.Server.Alliance.RequestsInfo -= RequestsInfoHandler;
        CoreBase.Server.Alliance.RequestsRemove -= RequestsRemoveHandler;
        CoreBase.Server.Alliance.RequestsByRemove -= RequestsByRemoveHandler;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        IsFlexibleWidth = IsFlexibleHeight = true;

        CreateScroll();
        // The waiting row has no Clicked handler. It is replaced when the first page is built, or
        // removed when the empty message is shown.
        _isLoading = _scroll.AddChild<MailLoadMore>();
        _isLoading.LoadingText = Language.Mail_Dialog.LoadingMessages;
        _isLoading.IsWaiting = true;

        _requests = new Dictionary<string, AllianceRequestsControl>();
        _requestDatas = new List<Data.AllianceRequestData>();

        // Subscribing before GetAllianceRequests ensures the reply is handled even if it arrives
        // right away.
        CoreBase.Server.Alliance.RequestsInfo += RequestsInfoHandler;
        CoreBase.Server.Alliance.RequestsRemove += RequestsRemoveHandler;
        CoreBase.Server.Alliance.RequestsByRemove += RequestsByRemoveHandler;
        CoreBase.Server.Alliance.GetAllianceRequests();
    }

    void AddRequests(Data.AllianceRequestEventData allianceRequestData)
    {
        List<Data.AllianceRequestData> requests = new List<Data.AllianceRequestData>();

        foreach (Data.AllianceRequestData request in allianceRequestData.List)
        {
            if (request.Type != _requestType)
                continue;

            // Requests already held are matched by Key and skipped, so repeated info events do not
            // add duplicate rows.
            bool finded = false;
            foreach (Data.AllianceRequestData reference in _requestDatas)
            {
                if (request.Key != reference.Key)
                    continue;

                finded = true;
                break;
            }

            if (!finded)
                requests.Add(request);
        }
        
        // Only the new batch is sorted, in descending Date order. Requests that are already held
        // keep their positions.
        requests.Sort((x, y) => y.Date.CompareTo(x.Date));
        _requestDatas.AddRange(requests);

        if (_requestDatas.Count != 0)
        {
            // With no rows yet, the first page is built, which also removes the waiting row.
            // Otherwise only a load-more row may be needed for the newly added data.
            if (_requests.Count == 0)
            {
                LoadMoreClickedHandler();
            }
            else
            {
                LockUpdate(true);
                CheckNoMore();
                LockUpdate(false);
            }
        }
        else
        {
            // Reached when nothing matching the type has ever been kept. The scroll is replaced by
            // the empty message.
            LockUpdate(true);
            AddMessage();
            LockUpdate(false);
        }
    }

    void CreateScroll()
    {
        // A new Scroll is created only when none exists, which is the case after AddMessage has
        // set _scroll to null.
        if (_scroll == null)
            _scroll = new Scroll();

        AddTopScrollSpacing();
        AddChild(_scroll);
        AddBottomScrollSpacing();

        // Together with ItemVisibleChanged, this lets each row hide its content and load its
        // avatar on demand as it scrolls in and out of view.
        _scroll.DisableInvisibleItems = true;
        _scroll.ItemVisibleChanged += ItemVisibleChangedHandler;
    }

    protected virtual void AddTopScrollSpacing()
    {
        AddChild(new VBorderSpacingControl(14));
    }

    protected virtual void AddBottomScrollSpacing()
    {
        AddChild(new VBorderSpacingControl(14));
    }

    void CheckNoMore()
    {
        // Adds a clickable load-more row only when some requests are still undisplayed and no
        // loading row exists yet.
        if (_requests.Count < _requestDatas.Count && _isLoading == null)
        {
            _isLoading = _scroll.AddChild<MailLoadMore>();
            _isLoading.Clicked += LoadMoreClickedHandler;
            _isLoading.IsWaiting = false;
        }
    }

    void RemoveLoading()
    {
        if (_isLoading == null)
            return;

        // The row is cleaned and detached, and its click handler is dropped, before the reference
        // is cleared. This leaves no row or handler attached once the field is null.
        _isLoading.Clean();
        if (_scroll != null)
            _scroll.RemoveChild(_isLoading);
        _isLoading.Clicked -= LoadMoreClickedHandler;
        _isLoading = null;
    }

    void LoadMoreClickedHandler()
    {
        // After AddMessage the panel holds only the message block. Its children are cleared and a
        // fresh scroll is built before any rows are added.
        if (_scroll == null)
        {
            CleanChilds();
            CreateScroll();
        }

        // The scroll offset is captured before the loading row is removed and new rows are added,
        // and it is restored at the end, so the view does not jump.
        int scrollPos = _scroll.ScrollAbsolutePosition;

        LockUpdate(true);

        RemoveLoading();

        for (int i = 0; i < PageSize && _requests.Count < _requestDatas.Count; i++)
        {
            // Because _requests.Count grows by one on each pass, this picks the next undisplayed
            // request in order.
            Data.AllianceRequestData requestData = _requestDatas[_requests.Count];

            AllianceRequestsControl allianceRequestControl = new AllianceRequestsControl(requestData);
            _requests.Add(requestData.Key, allianceRequestControl);
            _scroll.AddChild(allianceRequestControl);
        }

        CheckNoMore();

        LockUpdate(false);

        _scroll.ScrollToPosition(scrollPos);
    }

    void RemoveRequests(Data.AllianceRequestEventData data)
    {
        if (_requests == null)
            return;

        for (int i = 0; i < data.List.Count; i++)
        {
            Data.AllianceRequestData dataItem = data.List[i];

            // A request that has not been shown yet has no control, but its data entry is still
            // removed below.
            if (_requests.ContainsKey(dataItem.Key))
            {
                _requests[dataItem.Key].Clean();
                _requests.Remove(dataItem.Key);
            }

            // Removing from the list inside foreach is followed immediately by break. Continuing
            // to enumerate after the removal would throw.
            foreach (Data.AllianceRequestData request in _requestDatas)
            {
                if (request.Key != dataItem.Key) continue;
                _requestDatas.Remove(request);
                break;
            }
        }

        // When the last shown row disappears, the next page is loaded if a clickable load-more row
        // exists, and otherwise the empty message is shown. For example, with 25 stored requests
        // and 20 shown, removing all 20 brings in the remaining 5.
        if (_scroll != null && _requests.Count == 0)
        {
            if (_isLoading != null && !_isLoading.IsWaiting)
                LoadMoreClickedHandler();
            else AddMessage();
        }

        // Asks the parent to refresh its layout after rows have been removed.
        Parent.Update();
    }

    void AddMessage()
    {
        // The handler is detached before the scroll is discarded, so the old scroll no longer
        // calls back into this panel.
        if (_scroll != null)
            _scroll.ItemVisibleChanged -= ItemVisibleChangedHandler;

        RemoveLoading();

        CleanChilds();
        _scroll = null;

        DynamicControl message = AddChild(new MessageBlock(Language.Alliance_PlayerIn_Dialog.NoApplications));
        message.IsFlexibleHeight = true;
    }

    void RequestsInfoHandler(Data.AllianceRequestEventData allianceRequestData)
    {
        CoreBase.Log("Add requests INFO HANDLER");
        AddRequests(allianceRequestData);
    }

    void RequestsRemoveHandler(Data.AllianceRequestEventData data)
    {
        CoreBase.Log("REMOVE REQUEST");
        RemoveRequests(data);
    }

    /// <summary>
    /// Both removal events are handled the same way, by Key.
    /// </summary>
    void RequestsByRemoveHandler(Data.AllianceRequestEventData data)
    {
        CoreBase.Log("REMOVE REQUEST");
        RemoveRequests(data);
    }

    void ItemVisibleChangedHandler(DynamicControl control, bool visible)
    {
        AllianceRequestsControl allianceRequestsControl = control as AllianceRequestsControl;
        // Children that are not request rows, such as the load-more row, have no content to
        // toggle.
        if (allianceRequestsControl == null) return;

        allianceRequestsControl.SetContentVisible(visible);
    }

    #endregion
}
