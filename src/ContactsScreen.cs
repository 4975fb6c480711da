/*
 * Builds the contacts tab: a search field, a scroll of checkable contact rows and a bottom delete
 * bar, or a not-found block when nothing can be shown. FillData is the single rebuild path and
 * runs on creation, on each search and on every ContactsChanged event; only non-search calls
 * recreate all controls. Checking the first row enters edit mode, which shows the bar and clears
 * FullBorderVisible. Deletion asks for confirmation before sending the checked ids to the server.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Bottom bar for the contacts list, reusing the blacklist bar with its action labelled as delete.
/// </summary>
public class ContactsBottomControl : BlackListBottomControl {
    public override Point PreferableSize {
        get {
            return new Point(768, 86, 0);
        }
    }

    protected override string ActionButtonText {
        get { return Language.Common.Delete; }
    }
}
public class ContactsContent : DynamicControl {
	#region Variables

    protected DynamicControl _control;
    private SearchContactControl _filter;
    protected Scroll _scroll;

    private ContactsBottomControl _mailControl;
    private DynamicControl _noBlock;

    /// <summary>
    /// True while the bottom bar is shown for a selection. It survives searches but is cleared by
    /// any non-search FillData and by CancelEdit.
    /// </summary>
    private bool _editMode;

	#endregion

	#region Constructors

	public ContactsContent(TabControl tab, string prefabName = null)
		: base(string.IsNullOrEmpty(prefabName) ? "EmptyControlWithBackgroundAndSpace" : prefabName)
	{
		IsFlexibleWidth = IsFlexibleHeight = true;
	}

	#endregion

    /// <summary>
    /// False while the bottom bar shows, and true again once the controls are removed.
    /// </summary>
    private readonly EZData.Property<bool> _privateFullBorderVisibleProperty =         new EZData.Property<bool>();
	public EZData.Property<bool> FullBorderVisibleProperty {
	    get { return _privateFullBorderVisibleProperty; }
	}
	public bool FullBorderVisible {
	    get { return FullBorderVisibleProperty.GetValue(); }
	    set { FullBorderVisibleProperty.SetValue(value); }
	}

    #region Events handlers

	protected virtual void AddTopBorder()
	{
	}

    protected virtual void AddSearchSpacing() {
        _control.AddChild(new VBorderSpacingControl(6));
    }

    protected virtual void AddScrollSpacing() {
        _control.AddChild(new VBorderSpacingControl(4));
    }

    protected virtual void AddNoContactsSpacing() {
        _control.AddChild(new SpacingControl(0, 26));
    }

    protected virtual void AddContactsSpacing() {
    }

    /// <summary>
    /// AddTopBorder runs before FillData so its children are added first. The ContactsChanged
    /// subscription made here is removed in Clean.
    /// </summary>
    protected override void CreateControls()
	{
		base.CreateControls();
		AddTopBorder();
        FillData(false);
        CoreBase.Game.ContactsManager.ContactsChanged += ContactsChangedHandler;
	}

	public override void Clean()
	{
	    CoreBase.Game.ContactsManager.ContactsChanged -= ContactsChangedHandler;
	    RemoveControls();
		base.Clean();
	}

	/// <summary>
	/// Recreates the layout from scratch: a flexible container with spacing, the search field, the
	/// scroll and a bottom spacer, then the bottom bar, which starts hidden.
	/// </summary>
	private void AddControls() {
        RemoveControls();
        _control = new DynamicControl(null);
        _control.IsFlexibleHeight = true;
        AddChild(_control);
        AddSearchSpacing();
        _filter = new SearchContactControl(true, true, SearchContactControl.SearchType.StartWithIgnoreCase);
        _filter.OnSearch += FilterSearchHandler;
        _control.AddChild(_filter);
        AddScrollSpacing();
        _control.AddChild(_scroll = new Scroll());
        _control.AddChild(new VBottomBorderSpacingControl(16));

        _mailControl = new ContactsBottomControl();
            _mailControl.OnUnblock += RemoveHandler;
            _mailControl.OnCancel += CancelEdit;
            _mailControl.OnChange += TotalSelectionChange;
        AddChild(_mailControl);
        IsMailControlVisible(false);
    }

    /// <summary>
    /// Unhooks every handler attached in AddControls before cleaning, and nulls the fields so
    /// FillData can tell which controls still exist.
    /// </summary>
    private void RemoveControls() {
        if (_control != null) {
            _control.CleanChilds();
            _control.Clean();
        }
        if (_filter != null) {
            _filter.OnSearch -= FilterSearchHandler;
            _filter.Clean();
        }
        if (_scroll != null) {
            _scroll.Clean();
        }
        if (_mailControl != null) {
            _mailControl.OnChange -= TotalSelectionChange;
            _mailControl.OnUnblock -= RemoveHandler;
            _mailControl.OnCancel -= CancelEdit;
            _mailControl.Clean();
        }
        _control = null;
        _filter = null;
        _scroll = null;
        _mailControl = null;

        FullBorderVisible = true;
    }

    /// <summary>
    /// Showing the bar hides the full border, and hiding the bar shows it again; the border flag is
    /// set even when no bar exists.
    /// </summary>
    private void IsMailControlVisible(bool value) {
        if (_mailControl != null) {
            _mailControl.Visible = value;
        }
        FullBorderVisible = !value;
    }

    protected void RemoveHandler() {
        PanelManager.OpenAlertDialog(Language.Common.DeleteContact,
            Language.Message.YouSureYouWantToDeleteSelectedContacts,
            DoRemove,
            Language.Common.Yes, PanelManager.Back, Language.Common.Noo, false);
    }

    /// <summary>
    /// Collects the user ids of checked rows only. No rebuild happens here; ContactsChangedHandler
    /// does that when the manager raises ContactsChanged.
    /// </summary>
    private void DoRemove() {
        var keys = (from child in _scroll.GetChilds<ContactsItem>() where child.IsChecked select child.UserId).ToList();
        CoreBase.Server.Contacts.DeleteContacts(keys);
        PanelManager.Back();
    }

	private void FilterSearchHandler()
	{
        DeselectAll();
        FillData(true);
	}

	#endregion

    #region Private methods
    private void FillData(bool search) {
        // A non-search rebuild always leaves edit mode. For example, a ContactsChanged refresh
        // while rows are checked hides the bar.
        _editMode = search && _editMode;
        int count = 0;
        // With no contacts at all, everything is replaced by a bare container holding the
        // not-found block, so the search field goes too.
        if (CoreBase.Game.User.Contacts.Count == 0) {
            RemoveControls();
            AddChild(_control = new DynamicControl(null));
            AddNoContactsSpacing();
            _noBlock = AddChild(new NoBlock(Language.Blacklist_Dialog.ContactsNotFound));
            _noBlock.IsFlexibleHeight = true;
            Update();
        } else {
            // A search keeps the existing controls, including the search field; they are recreated
            // only when missing or on a full refresh.
            if (_mailControl == null || !search) {
                AddControls();
            }
            if (_noBlock != null) {
                _noBlock.Clean();
                _noBlock = null;
            }
            // A previous search that matched nothing removed the scroll, so the scroll is put back
            // before rows are added.
            if (_scroll == null) {
                _control.AddChild(_scroll = new Scroll());
            }

            // The result of Apply is used only to decide whether rows are built. The loop below
            // walks all contacts again, keeps those whose name passes IsMatch, and counts them.
            var list = _filter.Apply(CoreBase.Game.User.Contacts.Values, search);
            if (list.Count > 0) {
                _scroll.CleanChilds();
                AddContactsSpacing();
                foreach (Data.ContactData contact in CoreBase.Game.User.Contacts.Values) {
                    if (_filter != null && !_filter.IsMatch(contact.Name))
                        continue;
                    var item = new ContactsItem(contact);
                    item.OnChange += OnItemChanged;
                    ++count;
                    _scroll.AddChild(item);
                }
            }

            // No row matched, for example 5 contacts and a search that keeps none. The scroll is
            // then dropped and a not-found block is shown instead, with the search field left in
            // place.
            if (count == 0) {
                _control.RemoveChild(_scroll);
                _scroll.Clean();
                _scroll = null;
                _noBlock = _control.AddChild(new NoBlock(Language.Blacklist_Dialog.ContactsNotFound), _mailControl);
                _noBlock.IsFlexibleHeight = true;
            } else {
                _scroll.UpdatePosition();
                _scroll.Update();
            }

            Update();

            if (_filter != null) {
                _filter.IsVisible = CoreBase.Game.User.Contacts.Count > 0;
            }

            if (_mailControl != null) {
                _mailControl.TotalCount = count;
                IsMailControlVisible(_editMode);
            }
        }
    }

    /// <summary>
    /// Edit mode starts when the selection reaches exactly one row while not editing, that is, on
    /// the first check. Unchecking rows later doesn't end it; only CancelEdit or a non-search
    /// rebuild does.
    /// </summary>
    private void OnItemChanged() {
        var selectedCount = SelectedCount();
        if (!_editMode) {
            if (selectedCount == 1) {
                _editMode = true;
                IsMailControlVisible(_editMode);
            }
        }
        _mailControl.CurrentSelectedCount = selectedCount;
    }

    private int SelectedCount() {
        return _scroll != null ? _scroll.GetChilds<ContactsItem>().Count(child => child.IsChecked) : 0;
    }

	private void ContactsChangedHandler(UpdateTypes type, List<int> keys)
	{
        FillData(false);
	}

    /// <summary>
    /// Clears the select-all flag first so that TotalSelectionChange, which copies that flag onto
    /// every row, unchecks them all.
    /// </summary>
    private void DeselectAll() {
        if (_mailControl != null) {
            _mailControl.IsAllChecked = false;
        }
        IsMailControlVisible(false);
        if (_mailControl != null) {
            _mailControl.CurrentSelectedCount = 0;
        }
        TotalSelectionChange();
    }

    private void CancelEdit() {
        _editMode = false;
        DeselectAll();
    }

    private void TotalSelectionChange() {
        if (_scroll == null) {
            return;
        }
        foreach (var contact in _scroll.GetChilds<BlackListItemControl>()) {
            contact.IsChecked = _mailControl.IsAllChecked;
        }
    }
    #endregion
}
