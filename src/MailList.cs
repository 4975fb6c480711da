/*
 * Shows one mail group as a paged, checkable list that loads from the newest end in pages of up to
 * 20. Subclasses supply the group, its total count and the row type. Mail enters through AddItems,
 * UpdateItems or SortAndAddItems, and row events feed a control block that tracks the checked
 * count and offers mark-read, remove, uncheck and check-all. Counter changes from the mail manager
 * trigger extra requests, and a load-more row or a no-letters block is kept in step with MailCount
 * versus the rows held.
 */
using System.Collections;
using System.Collections.Generic;
using Braredex.Vikings.Server.API;
using UnityEngine;

public class MailList : DynamicControl {
    #region Constructors

    public MailList() : base(null) {}

    #endregion

    #region Variables

    /// <summary>
    /// Number of mails already requested, counted back from the newest, and mirrored into Data
    /// under "currentStartIndex".
    /// </summary>
    protected int _currentStartIndex;

    protected Scroll _scroll;
    protected MailLoadMore _loadMore;
    protected DynamicControl _noMail;
    protected MailControlBlock _mailControl;

    /// <summary>
    /// _itemsCount counts the mail rows in the scroll; _lastMailCount is the MailCount seen at the
    /// last counter change.
    /// </summary>
    private int _itemsCount;
    private int _lastMailCount;
    private IMailListHelper _helper;

    #endregion

    #region Events

    public event ParameterHandler<Data.MailData> MailSelected;

    public event ParameterHandler<bool> MailControlVisibilityChanged;

    #endregion

    #region Properties

    /// <summary>
    /// The base list has no group, no mails and creates no rows; subclasses override all three.
    /// </summary>
    protected virtual MailGroup MailGroup {
        get { return MailGroup.None; }
    }

    protected virtual int MailCount {
        get { return 0; }
    }

    #endregion

    #region Methods

    protected virtual MailListItem CreateItem(Data.MailData data) {
        return null;
    }

    /// <summary>
    /// Walks the scroll in display order, skipping non-mail children such as the load-more row.
    /// Returns null when current is the first row or isn't present.
    /// </summary>
    public Data.MailData GetPrev(Data.MailData current) {
        Data.MailData prev = null;
        for (int i = 0; i < _scroll.ChildCount; i++) {
            var item = _scroll.GetChild(i) as MailListItem;
            if (item == null)
                continue;
            if (item.Mail.Key == current.Key)
                return prev;
            prev = item.Mail;
        }
        return null;
    }

    /// <summary>
    /// Returns the mail row after the first row with the current key, or null when current is last
    /// or absent.
    /// </summary>
    public Data.MailData GetNext(Data.MailData current) {
        var found = false;
        for (int i = 0; i < _scroll.ChildCount; i++) {
            var item = _scroll.GetChild(i) as MailListItem;
            if (item == null)
                continue;
            if (item.Mail.Key != current.Key) {
                if (found) return item.Mail;
            } else {
                found = true;
            }
            
        }
        return null;
    }

    /// <summary>
    /// Removes at most one row. The server call goes out even when no key matched, with an empty
    /// list, and the checked count is reset to 0.
    /// </summary>
    public void RemoveByKey(string key) {
        var list = new List<string>();
        for (int i = 0, count = _scroll.ChildCount; i < count; i++) {
            var item = _scroll.GetChild(i) as MailListItem;
            if (item == null) continue;
            if (item.Mail.Key != key) continue;
            list.Add(item.Mail.Key);
            item.Clean();
            --_itemsCount;
            break;
        }
        CoreBase.Server.Mail.RemoveKeys(MailGroup, list);
        _mailControl.CheckedCount = 0;
        _mailControl.UpdateState();
        HandleMailControlVisiblityChange();
    }

    /// <summary>
    /// Marks read on the server only when the mail was unread, and the request uses the Dialogs
    /// group rather than this list's MailGroup.
    /// </summary>
    public void UpdateItem(Data.MailData data) {
        for (int i = 0, count = _scroll.ChildCount; i < count; i++) {
            var item = _scroll.GetChild(i) as MailListItem;
            if (item == null)
                continue;
            if (item.Mail.Key != data.Key)
                continue;
            if (item.Mail.Unread) {
                item.Mail.Unread = false;
                CoreBase.Server.Mail.MarkRead(MailGroup.Dialogs, item.Mail.Key);
            }
            item.Unread = false;
            break;
        }
    }

    #endregion

    #region Unity methods

    /// <summary>
    /// Drops all visibility subscribers as well as the counter subscription made in CreateControls.
    /// </summary>
    public override void Clean() {
        CoreBase.Game.MailManager.CounterChanged -= MailCounterChangedHandler;
        MailControlVisibilityChanged = null;
        base.Clean();
    }

    /// <summary>
    /// The helper is resolved before the borders it adds. _lastMailCount is taken before
    /// subscribing so the first counter change compares against it, and RequestMore loads the first
    /// page.
    /// </summary>
    protected override void CreateControls() {
        base.CreateControls();
        _helper = IoCSetup.Resolve<IMailListHelper>();
        _itemsCount = 0;
        IsFlexibleHeight = IsFlexibleWidth = true;
        _helper.AddTopBorder(this);
        _scroll = AddChild<Scroll>();
        _scroll.DisableInvisibleItems = true;
        // With invisible items disabled, the scroll reports visibility changes, and each row
        // toggles its content game object in response.
        _scroll.ItemVisibleChanged += ItemVisibleChangedHandler;
        _helper.AddScrollBorder(this);
        _mailControl = AddChild<MailControlBlock>();
        _mailControl.Type = (int)MailControlBlockType.Mail;
        _mailControl.MarkRead += MarkReadHandler;
        _mailControl.Remove += RemoveHandler;
        _mailControl.Uncheck += UncheckHandler;
        _mailControl.CheckAll += CheckAllHandler;
        HandleMailControlVisiblityChange();
        _scroll.ResetPosition();
        _lastMailCount = MailCount;
        CoreBase.Game.MailManager.CounterChanged += MailCounterChangedHandler;
        RequestMore();
    }

    #endregion

    #region Protected methods

    protected void AddItems(IEnumerable list) {
        // Ignored before creation. Mails of other groups, and mails for which the subclass creates
        // no row, are skipped.
        if (!IsCreated)
            return;
        LockUpdate(true);

        foreach (var entry in list) {
            var mail = entry as Data.MailData;
            if (mail == null) continue;
            if (mail.Group != MailGroup)
                continue;
            var item = CreateItem(mail);
            if (item == null)
                continue;
            item.MailSelected += MailSelectedHandler;
            item.MailChecked += MailCheckedHandler;
            _scroll.AddChild(item, _loadMore);
            ++_itemsCount;
        }
        UpdateLoadMore();
        if (_loadMore != null)
            _loadMore.IsWaiting = false;
        LockUpdate(false);
        _scroll.ResetPosition();
    }

    protected void UpdateItems(IEnumerable list) {
        // The no-letters block is dropped up front, even if the list holds nothing new.
        if (_noMail != null)
            _noMail.Clean();
        _noMail = null;

        var updatePosition = false;
        foreach (var entry in list) {
            var mail = entry as Data.MailData;
            if (mail == null) continue;
            if (mail.Group != MailGroup)
                continue;
            var dontAdd = false;
            for (int i = 0, count = _scroll.ChildCount; i < count; i++) {
                var item = _scroll.GetChild(i) as MailListItem;
                if (item == null)
                    continue;
                if (item.Mail.Key != mail.Key)
                    continue;
                // A row with a known key is moved to the top and refreshed instead of being
                // duplicated.
                _scroll.SetChildPosition(item, 0);
                item.UpdateMail(mail);
                dontAdd = true;
                break;
            }
            if (dontAdd)
                continue;

            // The scroll is reset afterwards only if a new row arrives while AbsoluteYOffset is
            // below 90.
            updatePosition |= _scroll.AbsoluteYOffset < 90;
            // Each new mail at the top shifts paging by one, so the request index moves with it.
            Data.Set("currentStartIndex", ++_currentStartIndex);
            var newItem = CreateItem(mail);
            newItem.MailSelected += MailSelectedHandler;
            newItem.MailChecked += MailCheckedHandler;
            _scroll.AddChild(newItem, 0);
            ++_itemsCount;
        }
        UpdateLoadMore();
        Update();
        if (updatePosition)
            _scroll.ResetPosition();
    }

    /// <summary>
    /// Merges incoming mails of this group with the mails already shown into one list, sorted
    /// newest first with ties broken by key descending; the caller's list isn't modified. For
    /// example, incoming A (day 3) plus shown B (day 5) and A yields B then A, with the incoming A
    /// kept over the shown one.
    /// </summary>
    private List<T> GetAddItems<T>(List<T> list) where T : Data.MailData {
        list = new List<T>(list);
        for (int i = list.Count - 1; i >= 0; i--) {
            var item = list[i];
            if (item.Group == MailGroup)
                continue;
            list.RemoveAt(i);
        }
        if (list.Count == 0)
            return list;

        for (int i = 0; i < _scroll.ChildCount; i++) {
            var item = _scroll.GetChild(i) as MailListItem;
            if (item == null) continue;
            var found = false;
            for (int j = list.Count - 1; j >= 0; j--) {
                if (list[j].Key != item.Mail.Key)
                    continue;
                found = true;
                break;
            }
            if (found)
                continue;
            list.Add(item.Mail as T);
        }

        list.Sort((x, y) => {
            var compare = y.Date.CompareTo(x.Date);
            return compare == 0 ? y.Key.CompareTo(x.Key) : compare;
        });

        return list;
    }

    /// <summary>
    /// Full rebuild from the merged list. The scroll position is saved, rows and counters are
    /// cleared, the list is re-added, and the position is restored at the end.
    /// </summary>
    protected void SortAndAddItems<T>(List<T> list) where T : Data.MailData {
        list = GetAddItems(list);
        if (list.Count == 0)
            return;

        var position = _scroll.ScrollAbsolutePosition;

        LockUpdate(true);

        if (_loadMore != null) {
            _loadMore.Clean();
            _loadMore = null;
        }
        if (_noMail != null) {
            _noMail.Clean();
            _noMail = null;
        }

        _scroll.CleanChilds();
        _itemsCount = 0;
        _mailControl.CheckedCount = 0;
        _mailControl.UpdateState();
        HandleMailControlVisiblityChange();

        AddItems(list);

        UpdateLoadMore();
        CheckNoMore();

        LockUpdate(false);

        _scroll.ScrollToPosition(position);
    }

    /// <summary>
    /// Pages backwards from the newest mail unless a start and count are given. For example, with
    /// MailCount 45 the first call asks for 20 from 25, the next for 20 from 5 and the last for 5
    /// from 0, leaving the index at 45. Explicit requests don't move the index and remove the
    /// load-more row instead.
    /// </summary>
    protected void RequestMore(int start = -1, int messagesCount = 0) {
        if (CheckNoMore())
            return;

        var requestMessagesCount = messagesCount > 0 ? messagesCount : Mathf.Min(20, MailCount - _currentStartIndex);
        CoreBase.Server.Mail.RequestDialogs(MailGroup,
            (messagesCount > 0 ? start : MailCount - _currentStartIndex - requestMessagesCount),
            requestMessagesCount);
        if (messagesCount == 0)
            Data.Set("currentStartIndex", _currentStartIndex += requestMessagesCount);
        UpdateLoadMore(messagesCount != 0);
        if (_loadMore != null)
            _loadMore.IsWaiting = true;
    }
    /// <summary>
    /// The load-more row exists only while MailCount exceeds the rows held and no forced removal is
    /// asked for. Update runs only when the row is added or removed.
    /// </summary>
    protected void UpdateLoadMore(bool forceUpdate = false) {
        if (MailCount > _itemsCount && !forceUpdate) {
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

    /// <summary>
    /// When the group is empty, shows the no-letters block, hides the scroll and returns true;
    /// otherwise it restores the scroll and returns false.
    /// </summary>
    protected bool CheckNoMore() {
        if (MailCount == 0) {
            if (_noMail == null) {
                _noMail = AddChild(new NoBlock(Language.Mail_Dialog.NoLetters), _mailControl);
            }
            _noMail.IsFlexibleHeight = true;
            _scroll.Visible = false;
            Update();
            return true;
        }
        if (_noMail != null) {
            _noMail.Clean();
            _noMail = null;
        }
        if (!_scroll.Visible) {
            _scroll.Visible = true;
            _scroll.UpdatePosition();
            _scroll.Update();
        }
        return false;
    }

    /// <summary>
    /// Counts mail rows only, so the load-more row never adds to the checked count.
    /// </summary>
    protected void CheckAll(bool check) {
        var count = 0;
        for (int i = 0, childCount = _scroll.ChildCount; i < childCount; i++) {
            var item = _scroll.GetChild(i) as MailListItem;
            if (item == null)
                continue;
            count++;
            item.IsChecked = check;
        }
        _mailControl.CheckedCount = (check ? count : 0);
        _mailControl.MarkReadEnabled = IsAnyItemUnreadAndChecked();
        _mailControl.UpdateState();
        HandleMailControlVisiblityChange();
    }
    #endregion

    #region Event handlers

    /// <summary>
    /// Ignores other groups and unchanged counts. A drop reloads the newest 20, so 30 to 25
    /// requests 20 from 5; a rise requests only the new range, so 10 to 13 requests 3 from 10.
    /// </summary>
    protected void MailCounterChangedHandler(Data.MailCounterData data) {
        if (data.Group != MailGroup || _lastMailCount == MailCount)
            return;
        if (_lastMailCount > MailCount)
            RequestMore(Mathf.Max(MailCount - 20, 0), 20);
        else
            RequestMore(_lastMailCount, MailCount - _lastMailCount);

        _lastMailCount = MailCount;
    }

    protected void LoadMoreHandler() {
        RequestMore();
    }

    protected void MarkReadHandler() {
        var list = new List<string>();
        for (int i = 0, count = _scroll.ChildCount; i < count; i++) {
            var item = _scroll.GetChild(i) as MailListItem;
            if (item == null) continue;
            if (!item.IsChecked) continue;
            if (!item.Mail.Unread) continue;
            list.Add(item.Mail.Key);
            // Local flags are cleared before the server call, so the enable check below already
            // sees these mails as read.
            item.Unread = item.Mail.Unread = false;
        }
        _mailControl.MarkReadEnabled = IsAnyItemUnreadAndChecked();
        _mailControl.UpdateState();
        HandleMailControlVisiblityChange();
        CoreBase.Server.Mail.MarkRead(MailGroup, list);
    }

    protected void RemoveHandler() {
        var list = new List<string>();
        for (int i = 0, count = _scroll.ChildCount; i < count; i++) {
            var item = _scroll.GetChild(i) as MailListItem;
            if (item == null)
                continue;
            if (!item.IsChecked)
                continue;
            list.Add(item.Mail.Key);
            item.Clean();
            --_itemsCount;
            // Steps i and count back so the child now at this index is read next, since the
            // cleaned row is expected to leave the scroll.
            --i;
            --count;
        }

        CoreBase.Server.Mail.RemoveKeys(MailGroup, list);
        _mailControl.CheckedCount = 0;
        _mailControl.UpdateState();
        // With no rows left, the bar is hidden before the visibility event is raised.
        if (_itemsCount < 1) {
            _mailControl.Visible = false;
        }
        HandleMailControlVisiblityChange();
    }

    protected void UncheckHandler() {
        CheckAll(false);
        _mailControl.Visible = false;
        HandleMailControlVisiblityChange();
    }

    protected void CheckAllHandler() {
        _mailControl.IsAllChecked = !_mailControl.IsAllChecked;
        CheckAll(_mailControl.IsAllChecked);
    }

    protected void FireMailSelected(Data.MailData mail) {
        if (MailSelected != null)
            MailSelected.Invoke(mail);
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Raises the selection first, then marks the mail read locally only; no server call is made
    /// here.
    /// </summary>
    private void MailSelectedHandler(MailListItem item) {
        FireMailSelected(item.Mail);
        item.Mail.Unread = false;
        item.Unread = false;
        if (item.IsChecked) {
            _mailControl.MarkReadEnabled = IsAnyItemUnreadAndChecked();
            _mailControl.UpdateState();
        }
    }

    private void MailCheckedHandler(MailListItem item) {
        // For example, with 3 rows, checking the third raises CheckedCount to 3 and sets
        // IsAllChecked; unchecking any row clears it. Zero checked never counts as all, even with
        // no rows.
        _mailControl.CheckedCount += (item.IsChecked ? 1 : -1);
        _mailControl.IsAllChecked = _mailControl.CheckedCount != 0 &&
                                    _mailControl.CheckedCount == _itemsCount;
        _mailControl.MarkReadEnabled = IsAnyItemUnreadAndChecked();
        _mailControl.UpdateState();
        HandleMailControlVisiblityChange();
    }

    private bool IsAnyItemUnreadAndChecked() {
        var list = _scroll.GetChilds<MailListItem>();
        for (int i = list.Count - 1; i >= 0; i--) {
            var item = list[i];
            if (!item.IsChecked)
                continue;
            if (item.Unread)
                return true;
        }
        return false;
    }

    private void ItemVisibleChangedHandler(DynamicControl control, bool visible) {
        var mailItem = control as MailListItem;
        if (mailItem == null)
            return;
        mailItem.SetContentVisible(visible);
    }

    /// <summary>
    /// Listeners receive the inverse of the bar's visibility, true when the bar is hidden.
    /// </summary>
    private void HandleMailControlVisiblityChange() {
        if (MailControlVisibilityChanged != null)
            MailControlVisibilityChanged(!_mailControl.Visible);
    }
    #endregion
}
