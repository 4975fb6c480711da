/*
 * Builds the bookmarks panel body: filter checkboxes, the quota block and a scrolling list. The
 * list is rebuilt whenever the filter mask or the user's bookmarks change. Rows are
 * BookmarkItemContent placeholders whose heavy BookmarkItem exists only while the scroll reports
 * them visible. When no bookmark passes the filter, the scroll is torn down and a warning message
 * takes its place; the scroll is recreated on the next non-empty rebuild. Clean must run to drop
 * the subscriptions to the shared user manager.
 */
using System.Collections.Generic;
using Data;
using UnityEngine;

public class BookmarksContent : VerticalDynamicContent
{
    private int _selectedFiltersMask;
    private BookmarksFiltersPanel _bookmarksFiltersPanel;
    private Scroll _scroll;
    private WarningMessageBlock _messageBlock;
    private BookmarksMoreItemsBlock _bookmarksMoreItemsBlock;
    private VBottomBorderSpacingControl _vBottomBorderSpacingControl;

    public BookmarksContent()
        : base("EmptyControlWithBackground", 768)
    {
    }

    public override void Clean()
    {
        base.Clean();

        CoreBase.Game.UserManager.BookmarkChanged -= BookmarkChangedHandler;
        CoreBase.Game.UserManager.BookmarkQuantityUpdate -= BookmarkQuantityUpdateHandler;

        // The scroll can be null here, because an empty list tears it down.
        if (_scroll != null)
        {
            _scroll.ItemVisibleChanged -= ItemVisibleChangedHandler;
        }

        if (_bookmarksFiltersPanel != null) _bookmarksFiltersPanel.FilterClicked -= FilterClickHandler;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        IsFlexibleHeight = IsFlexibleWidth = true;

        AddUpSpacing();
        _bookmarksFiltersPanel = new BookmarksFiltersPanel();
        AddChild(_bookmarksFiltersPanel);

        AddBetweenBlocksSpacing();
        _bookmarksMoreItemsBlock = IoCSetup.Resolve<BookmarksMoreItemsBlock>();
        AddChild(_bookmarksMoreItemsBlock);

        AddBetweenBlocksSpacing();
        _scroll = AddChild<Scroll>();
        _scroll.DisableInvisibleItems = true;
        _scroll.ItemVisibleChanged += ItemVisibleChangedHandler;

        // Created before AddBottomSpacing so that an override and UpdateBookmarks share one
        // instance. UpdateBookmarks passes this control when re-adding a recreated scroll.
        _vBottomBorderSpacingControl = new VBottomBorderSpacingControl(12);
        AddBottomSpacing();

        _bookmarksFiltersPanel.FilterClicked += FilterClickHandler;
        // Runs the first build by hand with the panel's current mask, so the list exists before
        // any click. This also plays the click sound.
        FilterClickHandler(_bookmarksFiltersPanel.result);

        CoreBase.Game.UserManager.BookmarkChanged += BookmarkChangedHandler;
        CoreBase.Game.UserManager.BookmarkQuantityUpdate += BookmarkQuantityUpdateHandler;
    }

    protected virtual void AddUpSpacing()
    {
        AddChild(new SpacingControl(0, 16));
    }

    protected virtual void AddBetweenBlocksSpacing()
    {
        AddChild(new VBorderSpacingControl(4));
    }

    protected virtual void AddBottomSpacing()
    {
        AddChild(_vBottomBorderSpacingControl);
    }

    private void UpdateBookmarks()
    {
        if (CoreBase.Game.User.Bookmarks.Values.Count > 0)
        {
            if (_messageBlock != null)
            {
                _messageBlock.Clean();
                _messageBlock = null;
            }

            if (_scroll == null)
            {
                _scroll = new Scroll();
                _scroll.DisableInvisibleItems = true;
                _scroll.ItemVisibleChanged += ItemVisibleChangedHandler;
                AddChild(_scroll, _vBottomBorderSpacingControl);
            }

            _scroll.CleanChilds();
            _scroll.ResetPosition(new Vector2(0, 0));

            foreach (var bookmarkData in CoreBase.Game.User.Bookmarks.Values)
            {
                // Bit 0 is the All filter and admits every bookmark; otherwise bit 1 << Type must
                // be set. For example, Red and Purple checked gives mask 2 + 8 = 10: a purple
                // bookmark (type 3, bit 8) passes, and a green one (type 2, bit 4) does not.
                if ((_selectedFiltersMask & 1) <= 0 && (_selectedFiltersMask & (1 << bookmarkData.Type)) <= 0)
                    continue;

                _scroll.AddChild(IoCSetup.Resolve<BookmarkItemContent>(bookmarkData));
            }

            _scroll.Update();
        }

        // Reached when the user has no bookmarks or when the filter removed every row. The message
        // text says which of the two it is.
        if (CoreBase.Game.User.Bookmarks.Values.Count <= 0 || _scroll == null || _scroll.ChildCount <= 0)
        {
            if (_scroll != null)
            {
                _scroll.ItemVisibleChanged -= ItemVisibleChangedHandler;
                _scroll.CleanChilds();
                _scroll.ResetPosition(new Vector2(0, 0));
                _scroll.Clean();
                _scroll = null;
            }

            if (_messageBlock != null)
            {
                _messageBlock.Clean();
                _messageBlock = null;
            }

            var messageText = CoreBase.Game.User.Bookmarks.Values.Count > 0
                ? Language.Bookmarks_Dialog.NoBookmarkMatchesParameters
                : Language.Bookmarks_Dialog.NoBookmarksAreMade;

            _messageBlock = new WarningMessageBlock(messageText);
            AddChild(_messageBlock);
            _messageBlock.IsFlexibleHeight = true;
        }

        BookmarkQuantityUpdateHandler();
        Update();
        Parent.Update();
    }

    private void ItemVisibleChangedHandler(DynamicControl control, bool isVisible)
    {
        var item = control as BookmarkItemContent;
        if (item == null) return;

        if (isVisible)
            item.Create();
        else
            item.Remove();

        // Heavy rows exist only while visible, and hiding also deactivates the placeholder's
        // GameObject.
        item.Instance.SetActive(isVisible);
    }

    private void FilterClickHandler(int selectedFiltersMask)
    {
        _selectedFiltersMask = selectedFiltersMask;
        UpdateBookmarks();
        SoundManager.Instance.PlaySoundByName("click_base");
    }

    private void BookmarkChangedHandler(UpdateTypes type, List<int> v)
    {
        UpdateBookmarks();
    }

    private void BookmarkQuantityUpdateHandler()
    {
        // The quota block appears once the user is within five of the limit. For example, with a
        // limit of 50 it shows from 45 bookmarks on.
        _bookmarksMoreItemsBlock.Visible =
            CoreBase.Game.User.Bookmarks.Values.Count >= CoreBase.Game.User.BookmarkQuantity - 5;

        _bookmarksMoreItemsBlock.UpdateBookmarks();
    }
}
