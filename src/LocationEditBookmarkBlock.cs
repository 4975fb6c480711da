/*
 * Drives the bookmark dialog for one world map point. CreateControls looks up any bookmark already
 * stored at Data.WorldLocationPoint, fills the bound EZData properties with localized text and
 * preselects a color. It also subscribes to the limit-change event and to the comment input's
 * focus events, and Clean later unsubscribes them. The five tile methods keep exactly one color
 * flag set and record its type number 1–5 in _selectedBookmarkType, which SaveBookmark sends to
 * the server as an add or an update. When the user is at the bookmark limit and the point has no
 * bookmark, the controls are disabled and MoreBookmarksClick offers to raise the limit; a limit
 * change reopens the whole dialog.
 */
using System;
using System.Linq;
using System.Collections.Generic;

public class LocationEditBookmarkBlock : DialogControl
{
	private readonly EZData.Property<string> _privateTitleProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateLocationTextProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateLocationPositionProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateCommentaryTitleProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateCommentaryDescriptionProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateCommentaryTextProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateColorBlockTitleProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateSaveBtnTextProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateRemoveBtnTextProperty = new EZData.Property<string>();
	private readonly EZData.Property<bool> _privateRedSelectedProperty = new EZData.Property<bool>();
	private readonly EZData.Property<bool> _privateGreenSelectedProperty = new EZData.Property<bool>();
	private readonly EZData.Property<bool> _privatePurpleSelectedProperty = new EZData.Property<bool>();
	private readonly EZData.Property<bool> _privateOrangeSelectedProperty = new EZData.Property<bool>();
	private readonly EZData.Property<bool> _privateBrownSelectedProperty = new EZData.Property<bool>();
	private readonly EZData.Property<int> _privateButtonsBlockStateProperty = new EZData.Property<int>();
	private readonly EZData.Property<string> _privateMoreBookmarksBtnTextProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateLimitDescriptionProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateLimitTitleProperty = new EZData.Property<string>();
	private readonly EZData.Property<bool> _privateControlsDisabledProperty = new EZData.Property<bool>();
	/// <summary>
	/// Color type sent with the bookmark, as set by the tile methods: 1 red, 2 green, 3 purple, 4
	/// orange, 5 brown. It stays 0 until one of those methods runs.
	/// </summary>
	private int _selectedBookmarkType;
	/// <summary>
	/// Comment input found in CreateControls, kept so Clean can detach the focus handlers from the
	/// same object.
	/// </summary>
	private UIInputEx _input;
	/// <summary>
	/// Bookmark already stored at this point when the dialog was built, or null when adding one; it
	/// is read once in CreateControls and never refreshed.
	/// </summary>
	private Data.BookmarkData _bookmark;

	/// <summary>
	/// The prefab is chosen once, at construction, from the bookmark count. With 10 bookmarks and a
	/// limit of 10 the limit variant is loaded; with 9 the plain edit block is loaded. Because the
	/// choice is fixed per instance, a limit change has to reopen the dialog, which
	/// BookmarkQuantityUpdateHandler does.
	/// </summary>
	public LocationEditBookmarkBlock()
		: base(CoreBase.Game.User.Bookmarks.Values.Count >= CoreBase.Game.User.BookmarkQuantity ? "BookmarksPanel/LocationAddBookmarkWithLimitBlock" : "BookmarksPanel/LocationEditBookmarkBlock")
	{
	}

	public EZData.Property<string> TitleProperty
	{
		get
		{
			return _privateTitleProperty;
		}
	}

	public string Title
	{
		get
		{
			return TitleProperty.GetValue();
		}
		set
		{
			TitleProperty.SetValue(value);
		}
	}

	public EZData.Property<string> LocationTextProperty
	{
		get
		{
			return _privateLocationTextProperty;
		}
	}

	public string LocationText
	{
		get
		{
			return LocationTextProperty.GetValue();
		}
		set
		{
			LocationTextProperty.SetValue(value);
		}
	}

	public EZData.Property<string> LocationPositionProperty
	{
		get
		{
			return _privateLocationPositionProperty;
		}
	}

	public string LocationPosition
	{
		get
		{
			return LocationPositionProperty.GetValue();
		}
		set
		{
			LocationPositionProperty.SetValue(value);
		}
	}

	public EZData.Property<string> CommentaryTitleProperty
	{
		get
		{
			return _privateCommentaryTitleProperty;
		}
	}

	public string CommentaryTitle
	{
		get
		{
			return CommentaryTitleProperty.GetValue();
		}
		set
		{
			CommentaryTitleProperty.SetValue(value);
		}
	}

	public EZData.Property<string> CommentaryDescriptionProperty
	{
		get
		{
			return _privateCommentaryDescriptionProperty;
		}
	}

	public string CommentaryDescription
	{
		get
		{
			return CommentaryDescriptionProperty.GetValue();
		}
		set
		{
			CommentaryDescriptionProperty.SetValue(value);
		}
	}

	public EZData.Property<string> CommentaryTextProperty
	{
		get
		{
			return _privateCommentaryTextProperty;
		}
	}

	public string CommentaryText
	{
		get
		{
			return CommentaryTextProperty.GetValue();
		}
		set
		{
			CommentaryTextProperty.SetValue(value);
		}
	}

	public EZData.Property<string> ColorBlockTitleProperty
	{
		get
		{
			return _privateColorBlockTitleProperty;
		}
	}

	public string ColorBlockTitle
	{
		get
		{
			return ColorBlockTitleProperty.GetValue();
		}
		set
		{
			ColorBlockTitleProperty.SetValue(value);
		}
	}

	public EZData.Property<string> SaveBtnTextProperty
	{
		get
		{
			return _privateSaveBtnTextProperty;
		}
	}

	public string SaveBtnText
	{
		get
		{
			return SaveBtnTextProperty.GetValue();
		}
		set
		{
			SaveBtnTextProperty.SetValue(value);
		}
	}

	public EZData.Property<string> RemoveBtnTextProperty
	{
		get
		{
			return _privateRemoveBtnTextProperty;
		}
	}

	public string RemoveBtnText
	{
		get
		{
			return RemoveBtnTextProperty.GetValue();
		}
		set
		{
			RemoveBtnTextProperty.SetValue(value);
		}
	}

	public EZData.Property<bool> RedSelectedProperty
	{
		get
		{
			return _privateRedSelectedProperty;
		}
	}

	public bool RedSelected
	{
		get
		{
			return RedSelectedProperty.GetValue();
		}
		set
		{
			RedSelectedProperty.SetValue(value);
		}
	}

	public EZData.Property<bool> GreenSelectedProperty
	{
		get
		{
			return _privateGreenSelectedProperty;
		}
	}

	public bool GreenSelected
	{
		get
		{
			return GreenSelectedProperty.GetValue();
		}
		set
		{
			GreenSelectedProperty.SetValue(value);
		}
	}

	public EZData.Property<bool> PurpleSelectedProperty
	{
		get
		{
			return _privatePurpleSelectedProperty;
		}
	}

	public bool PurpleSelected
	{
		get
		{
			return PurpleSelectedProperty.GetValue();
		}
		set
		{
			PurpleSelectedProperty.SetValue(value);
		}
	}

	public EZData.Property<bool> OrangeSelectedProperty
	{
		get
		{
			return _privateOrangeSelectedProperty;
		}
	}

	public bool OrangeSelected
	{
		get
		{
			return OrangeSelectedProperty.GetValue();
		}
		set
		{
			OrangeSelectedProperty.SetValue(value);
		}
	}

	public EZData.Property<bool> BrownSelectedProperty
	{
		get
		{
			return _privateBrownSelectedProperty;
		}
	}

	public bool BrownSelected
	{
		get
		{
			return BrownSelectedProperty.GetValue();
		}
		set
		{
			BrownSelectedProperty.SetValue(value);
		}
	}

	public EZData.Property<int> ButtonsBlockStateProperty
	{
		get
		{
			return _privateButtonsBlockStateProperty;
		}
	}

	public int ButtonsBlockState
	{
		get
		{
			return ButtonsBlockStateProperty.GetValue();
		}
		set
		{
			ButtonsBlockStateProperty.SetValue(value);
		}
	}

	public EZData.Property<string> MoreBookmarksBtnTextProperty
	{
		get
		{
			return _privateMoreBookmarksBtnTextProperty;
		}
	}

	public string MoreBookmarksBtnText
	{
		get
		{
			return MoreBookmarksBtnTextProperty.GetValue();
		}
		set
		{
			MoreBookmarksBtnTextProperty.SetValue(value);
		}
	}

	public EZData.Property<string> LimitDescriptionProperty
	{
		get
		{
			return _privateLimitDescriptionProperty;
		}
	}

	public string LimitDescription
	{
		get
		{
			return LimitDescriptionProperty.GetValue();
		}
		set
		{
			LimitDescriptionProperty.SetValue(value);
		}
	}

	public EZData.Property<string> LimitTitleProperty
	{
		get
		{
			return _privateLimitTitleProperty;
		}
	}

	public string LimitTitle
	{
		get
		{
			return LimitTitleProperty.GetValue();
		}
		set
		{
			LimitTitleProperty.SetValue(value);
		}
	}

	public EZData.Property<bool> ControlsDisabledProperty
	{
		get
		{
			return _privateControlsDisabledProperty;
		}
	}

	public bool ControlsDisabled
	{
		get
		{
			return ControlsDisabledProperty.GetValue();
		}
		set
		{
			ControlsDisabledProperty.SetValue(value);
		}
	}

	/// <summary>
	/// Finds the dictionary item that raises the bookmark limit by scanning for a Special-group
	/// entry of type BookmarkLimitDialogCommand; if several match, the last one enumerated is kept.
	/// If the user owns at least one, a confirmation is shown, and Yes closes it and uses one item
	/// in the current city. Otherwise the shop opens for one of that item.
	/// </summary>
	public void MoreBookmarksClick()
	{
		DictionaryInfo.Item item = null;

		foreach (KeyValuePair<int, DictionaryInfo.Item> entry in CoreBase.Game.Dictionary.Items)
		{
			if (entry.Value.ItemGroup != Braredex.Vikings.Server.API.Dictionary.ItemGroup.Special)
			{
				continue;
			}

			if (entry.Value.Type != Braredex.Vikings.Server.API.Dictionary.ItemType.BookmarkLimitDialogCommand)
			{
				continue;
			}

			item = entry.Value;
		}

		var bookmarkItem = DataHelper.GetUserItem(item.Id);
		// A null result from GetUserItem means the user owns none, so the count becomes 0 and the
		// shop branch is taken.
		int itemCount = bookmarkItem != null ? bookmarkItem.Count : 0;

		if (itemCount > 0)
		{
			PanelManager.OpenAlertDialog(
				Language.Message.Attention,
				string.Format(Language.Bookmarks_Dialog.YouAreSureIncreaseAmountBookmarks, 10),
				() =>
				{
					PanelManager.Back();
					CoreBase.Server.Item.UseItem(CoreBase.Game.User.CurrentCityId, item.Id, 1);
				},
				Language.Common.Yes,
				PanelManager.Back,
				Language.Common.Noo);
		}
		else
		{
			PanelManager.OpenRequirementItemShop(item, 1);
		}
	}

	/// <summary>
	/// Each tile method returns early when its color is already selected, so a repeat click neither
	/// plays the sound nor changes state. Otherwise it sets its own flag, clears the other four so
	/// exactly one stays true, and stores its type number.
	/// </summary>
	public void RedTileSelected()
	{
		if (RedSelected)
		{
			return;
		}

		RedSelected = true;
		BrownSelected = OrangeSelected = PurpleSelected = GreenSelected = false;
		_selectedBookmarkType = 1;
		SoundManager.Instance.PlaySoundByName("click_base", false, string.Empty);
	}

	public void GreenTileSelected()
	{
		if (GreenSelected)
		{
			return;
		}

		GreenSelected = true;
		BrownSelected = OrangeSelected = PurpleSelected = RedSelected = false;
		_selectedBookmarkType = 2;
		SoundManager.Instance.PlaySoundByName("click_base", false, string.Empty);
	}

	public void PurpleTileSelected()
	{
		if (PurpleSelected)
		{
			return;
		}

		PurpleSelected = true;
		BrownSelected = OrangeSelected = RedSelected = GreenSelected = false;
		_selectedBookmarkType = 3;
		SoundManager.Instance.PlaySoundByName("click_base", false, string.Empty);
	}

	public void OrangeTileSelected()
	{
		if (OrangeSelected)
		{
			return;
		}

		OrangeSelected = true;
		BrownSelected = RedSelected = PurpleSelected = GreenSelected = false;
		_selectedBookmarkType = 4;
		SoundManager.Instance.PlaySoundByName("click_base", false, string.Empty);
	}

	public void BrownTileSelected()
	{
		if (BrownSelected)
		{
			return;
		}

		BrownSelected = true;
		RedSelected = OrangeSelected = PurpleSelected = GreenSelected = false;
		_selectedBookmarkType = 5;
		SoundManager.Instance.PlaySoundByName("click_base", false, string.Empty);
	}

	/// <summary>
	/// With controls disabled the Save button reads Close, so in that case the method only
	/// dismisses the dialog.
	/// </summary>
	public void SaveBookmark()
	{
		if (ControlsDisabled)
		{
			PanelManager.Back();
			return;
		}

		// The limit check compares the count with == and applies only when adding; editing an
		// existing bookmark never counts against the limit.
		if (CoreBase.Game.User.Bookmarks.Count == CoreBase.Game.User.BookmarkQuantity && _bookmark == null)
		{
			PanelManager.OpenAlertDialog(
				Language.Message.Attention,
				Language.Message.Warnings[30].Value,
				PanelManager.Back,
				Language.Common.Cancel);
		}
		else
		{
			// Strips the placeholder so it is never sent as the comment.
			if (CommentaryText.Equals(Language.Bookmarks_Dialog.YourComment))
			{
				CommentaryText = string.Empty;
			}

			// Looks the bookmark up again instead of using _bookmark, so the choice between add
			// and update follows the current bookmark list.
			var bookmark = DataHelper.GetBookmark(this.Data.WorldLocationPoint);

			if (bookmark == null)
			{
				// The name is built from the type, so type 3 gives "bookmark3".
				CoreBase.Server.User.AddBookmark(this.Data.WorldLocationPoint, _selectedBookmarkType, "bookmark" + _selectedBookmarkType, CommentaryText);
			}
			else
			{
				CoreBase.Server.User.UpdateBookmark(bookmark.Key, _selectedBookmarkType, CommentaryText);
			}

			SoundManager.Instance.PlaySoundByName("click_base", false, string.Empty);
			PanelManager.Back();
		}
	}

	/// <summary>
	/// Deletes the bookmark at this point if one exists; when none does, it only plays the click
	/// and closes.
	/// </summary>
	public void RemoveBookmark()
	{
		var bookmark = DataHelper.GetBookmark(this.Data.WorldLocationPoint);

		if (bookmark != null)
		{
			CoreBase.Server.User.RemoveBookmark(bookmark.Key);
		}

		SoundManager.Instance.PlaySoundByName("click_base", false, string.Empty);
		PanelManager.Back();
	}

	/// <summary>
	/// Detaches the handlers attached in CreateControls, so a closed dialog no longer reacts to
	/// limit changes or to input focus.
	/// </summary>
	public override void Clean()
	{
		base.Clean();

		CoreBase.Game.UserManager.BookmarkQuantityUpdate -= BookmarkQuantityUpdateHandler;

		if (_input != null)
		{
			_input.InputDeselected -= InputDeselectedHandler;
			_input.InputSelected -= InputSelectedHandler;
		}
	}

	/// <summary>
	/// Virtual hook for the coordinate label, so derived dialogs can override it to format the
	/// point differently.
	/// </summary>
	protected virtual string GetFormatForLocationCoords(Point point)
	{
		return Helper.CoordToUIString(point, false);
	}

	protected override void CreateControls()
	{
		base.CreateControls();

		CoreBase.Game.UserManager.BookmarkQuantityUpdate += BookmarkQuantityUpdateHandler;
		// Subscribed before the rest of setup; Clean removes it.
		_bookmark = DataHelper.GetBookmark(this.Data.WorldLocationPoint);

		LocationText = Language.Stronghold_Dialog.Coordinates;
		LocationPosition = GetFormatForLocationCoords(this.Data.WorldLocationPoint);
		// A new bookmark starts with the localized placeholder as its comment. The input focus
		// handlers hide the placeholder while the field is being edited and restore it if the
		// field is left empty.
		CommentaryText = _bookmark != null ? _bookmark.Description : Language.Bookmarks_Dialog.YourComment;
		CommentaryDescription = Language.Bookmarks_Dialog.YourCommentMax40;
		CommentaryTitle = Language.Bookmarks_Dialog.YourComment + ":";
		ColorBlockTitle = Language.Bookmarks_Dialog.ColourOfBookmark;
		SaveBtnText = Language.Common.Save;
		RemoveBtnText = Language.Common.Delete;
		LimitDescription = Language.Bookmarks_Dialog.LimitBookmarksPlayerCanIncreaseAmount;
		// Appends the used/limit pair after the label, so 7 bookmarks out of 10 gives " 7/10".
		LimitTitle = Language.Bookmarks_Dialog.AmountBookmarks + string.Format(" {0}/{1}",
		                                                                       Helper.FormatNumberWithSeparator(CoreBase.Game.User.Bookmarks.Values.Count, 0, " ", false),
		                                                                       Helper.FormatNumberWithSeparator(CoreBase.Game.User.BookmarkQuantity, 0, " ", false));
		MoreBookmarksBtnText = Language.Bookmarks_Dialog.BtnIncrease;

		if (_bookmark != null)
		{
			Title = Language.Bookmarks_Dialog.YouCanChangeCommentAndColour;

			// Restores the saved color by calling the matching tile method, which also plays the
			// click sound. A type outside 1–5 leaves no tile selected and _selectedBookmarkType at
			// 0.
			switch (_bookmark.Type)
			{
				case 5:
					BrownTileSelected();
					break;
				case 2:
					GreenTileSelected();
					break;
				case 4:
					OrangeTileSelected();
					break;
				case 3:
					PurpleTileSelected();
					break;
				case 1:
					RedTileSelected();
					break;
			}
		}
		else
		{
			Title = Language.Bookmarks_Dialog.YouCanAddBookmarkAndComment;
			// New bookmarks default to red, type 1.
			RedTileSelected();
		}

		// 1 selects the button layout for editing an existing bookmark, 0 the layout for adding
		// one.
		ButtonsBlockState = _bookmark != null ? 1 : 0;

		// Takes the UIInputEx object that Unity finds in the scene as the comment field and
		// attaches the focus handlers to it.
		_input = UnityEngine.Object.FindObjectOfType<UIInputEx>();
		_input.InputSelected += InputSelectedHandler;
		_input.InputDeselected += InputDeselectedHandler;

		// Adding at the limit: controls are disabled and Save becomes Close, so SaveBookmark only
		// dismisses the dialog.
		if (_bookmark == null && CoreBase.Game.User.Bookmarks.Values.Count == CoreBase.Game.User.BookmarkQuantity)
		{
			ControlsDisabled = true;
			SaveBtnText = Language.Common.Close;
		}
	}

	/// <summary>
	/// Runs when the bookmark limit changes. The location, edit flag and point are read before
	/// Back() closes this dialog. A fresh dialog is then opened with them, so its constructor picks
	/// the prefab and texts from the new limit.
	/// </summary>
	private void BookmarkQuantityUpdateHandler()
	{
		var location = this.Data.WorldLocation;
		bool bookmarkEdit = this.Data.Get<bool>("BookmarkEdit");
		var worldLocationPoint = this.Data.WorldLocationPoint;

		PanelManager.Back();
		PanelManager.ShowWorldLocationEditBookmarkDialog(location, bookmarkEdit, worldLocationPoint);
	}

	/// <summary>
	/// Clears the placeholder when the field gains focus, but only while no bookmark exists at the
	/// point, so a saved comment is left as it is.
	/// </summary>
	private void InputSelectedHandler(object sender, System.EventArgs e)
	{
		var bookmark = DataHelper.GetBookmark(this.Data.WorldLocationPoint);

		if (bookmark == null && CommentaryText.Equals(Language.Bookmarks_Dialog.YourComment))
		{
			CommentaryText = string.Empty;
		}
	}

	/// <summary>
	/// Restores the placeholder when a new bookmark's comment is left empty as the field loses
	/// focus.
	/// </summary>
	private void InputDeselectedHandler(object sender, System.EventArgs e)
	{
		if (CommentaryText.Length == 0 && _bookmark == null)
		{
			CommentaryText = Language.Bookmarks_Dialog.YourComment;
		}
	}
}
