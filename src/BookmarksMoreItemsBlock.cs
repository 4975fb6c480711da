/*
 * Shows how many bookmarks the user has against the limit and offers a button that raises the
 * limit with a bookmarks item. The counts refresh on creation and on every BookmarkChanged, which
 * this block subscribes to itself and drops in Clean. They also refresh whenever the owner calls
 * UpdateBookmarks. The button either uses an owned item after confirmation or sends the player to
 * the shop.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;

public class BookmarksMoreItemsBlock : DynamicControl
{
    private readonly EZData.Property<string> _privateUsedBookmarksProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateTotalBookmarksProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateMoreBookmarkLabelProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateMoreBookmarksBtnTextProperty = new EZData.Property<string>();

    public BookmarksMoreItemsBlock()
        : base("BookmarksPanel/BookmarksMoreItemsBlock")
    {
    }

    public EZData.Property<string> UsedBookmarksProperty
    {
        get { return _privateUsedBookmarksProperty; }
    }

    public string UsedBookmarks
    {
        get { return UsedBookmarksProperty.GetValue(); }
        set { UsedBookmarksProperty.SetValue(value); }
    }

    public EZData.Property<string> TotalBookmarksProperty
    {
        get { return _privateTotalBookmarksProperty; }
    }

    public string TotalBookmarks
    {
        get { return TotalBookmarksProperty.GetValue(); }
        set { TotalBookmarksProperty.SetValue(value); }
    }

    public EZData.Property<string> MoreBookmarkLabelProperty
    {
        get { return _privateMoreBookmarkLabelProperty; }
    }

    public string MoreBookmarkLabel
    {
        get { return MoreBookmarkLabelProperty.GetValue(); }
        set { MoreBookmarkLabelProperty.SetValue(value); }
    }

    public EZData.Property<string> MoreBookmarksBtnTextProperty
    {
        get { return _privateMoreBookmarksBtnTextProperty; }
    }

    public string MoreBookmarksBtnText
    {
        get { return MoreBookmarksBtnTextProperty.GetValue(); }
        set { MoreBookmarksBtnTextProperty.SetValue(value); }
    }

    /// <summary>
    /// Picks the bookmarks item from the game dictionary by group and type. With several matches,
    /// the last one enumerated wins.
    /// </summary>
    public void MoreBookmarksBtnClick()
    {
        DictionaryInfo.Item bookmarksItem = null;
        foreach (var item in CoreBase.Game.Dictionary.Items)
        {
            if (item.Value.ItemGroup != ItemGroup.Bookmarks)
                continue;
            if (item.Value.Type != ItemType.Bookmarks)
                continue;
            bookmarksItem = item.Value;
        }

        var userAmount = DataHelper.GetUserItem(bookmarksItem.Id);

        // A missing user item counts as zero owned.
        var amount = userAmount != null ? userAmount.Count : 0;

        // With at least one owned, the confirmation's Yes closes the dialog and uses one item on
        // the current city. With none owned, the shop opens asking for one item.
        if (amount > 0)
        {
            PanelManager.OpenAlertDialog(Language.Message.Attention,
                string.Format(Language.Bookmarks_Dialog.YouAreSureIncreaseAmountBookmarks, 10),
                () =>
                {
                    PanelManager.Back();
                    CoreBase.Server.Item.UseItem(CoreBase.Game.User.CurrentCityId, bookmarksItem.Id, 1);
                }, Language.Common.Yes, PanelManager.Back, Language.Common.Noo, false);
        }
        else
        {
            PanelManager.OpenRequirementItemShop(bookmarksItem, 1);
        }
    }

    /// <summary>
    /// Each label is the localized caption followed by the number with separators, filled into the
    /// virtual format strings so subclasses can restyle them.
    /// </summary>
    public virtual void UpdateBookmarks()
    {
        UsedBookmarks = string.Format(GetFormatUsedBookmarks(), Language.Bookmarks_Dialog.UseBookmarks,
            Helper.FormatNumberWithSeparator(CoreBase.Game.User.Bookmarks.Values.Count));
        TotalBookmarks = string.Format(GetFormatTotalBookmarks(), Language.Bookmarks_Dialog.MaximumBookmarks,
            Helper.FormatNumberWithSeparator(CoreBase.Game.User.BookmarkQuantity));
    }

    public override void Clean()
    {
        base.Clean();
        CoreBase.Game.UserManager.BookmarkChanged -= UserManagerOnBookmarkChanged;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        MoreBookmarkLabel = Language.Bookmarks_Dialog.YouCanIncreaseAmountBookmarks;
        MoreBookmarksBtnText = Language.Bookmarks_Dialog.BtnIncrease;

        UpdateBookmarks();
        CoreBase.Game.UserManager.BookmarkChanged += UserManagerOnBookmarkChanged;
    }

    private void UserManagerOnBookmarkChanged(UpdateTypes type, List<int> data)
    {
        UpdateBookmarks();
    }

    /// <summary>
    /// NGUI colour markup where {0} is the caption and {1} the number, each closed by "[-]".
    /// </summary>
    protected virtual string GetFormatUsedBookmarks()
    {
        return "[DCA563]{0}[-][FFE49C]{1}[-]";
    }

    protected virtual string GetFormatTotalBookmarks()
    {
        return "[DCA563]{0}[-][FFE49C]{1}[-]";
    }
}
