/*
 * Blacklist screen built inside a background control: a search field on top, a scroll of
 * BlackListItemControl rows, and a BlackListBottomControl for bulk unblocking. FillData(bool)
 * rebuilds the view from the user's blacklist, either from scratch or, for a search, reusing the
 * existing controls and refiltering the rows; every BlacklistChanged event also triggers it.
 * Ticking a row enters edit mode and shows the bottom bar, whose events select or clear all rows,
 * cancel editing, or confirm and send the checked user ids to the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;

public class BlackListPanel : CaptionPanel
{
    private SearchContactControl _searchControl;
    private BlackListBottomControl _bottomControl;
    private DynamicControl _noBlock;
    private Scroll _scroll;
    /// <summary>
    /// True while the selection bar is shown after a row was ticked; any non-search refill clears
    /// it.
    /// </summary>
    private bool _editMode;
    private BackgroundControl _back;
    IBlackListPanelHelper _helper;

    public BlackListPanel()
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        _helper = IoCSetup.Resolve<IBlackListPanelHelper>();
        Caption = Language.Menu_Dialog.Blacklist;

        AddChild(_back = new BackgroundControl());
        FillData(false);

        // Any change to the blacklist triggers a full non-search refill through the
        // FillData(UpdateTypes, List<int>) overload.
        CoreBase.Game.BlacklistManager.BlacklistChanged +=FillData;
    }

    private void AddControls()
    {
        // Existing children are torn down first so repeated calls do not stack duplicate search
        // fields or bars.
        RemoveControls();
        _helper.BackTopSpacing(_back);
        _helper.AddTopControl(_back);
        _searchControl = new SearchContactControl();
        _searchControl.OnSearch += SearchItems;
        _back.AddChild(_searchControl);

        _scroll = new Scroll() {IsFlexibleHeight = true};
        _back.AddChild(_scroll);

        _bottomControl = new BlackListBottomControl();
        _bottomControl.OnChange += TotalSelectionChange;
        _bottomControl.OnUnblock += UnblockSelected;
        _bottomControl.OnCancel += CancelEdit;
        _back.AddChild(_bottomControl);
        _helper.BackBottomSpacing(_back);
    }

    private void RemoveControls()
    {
        if (_searchControl != null)
        {
            _searchControl.OnSearch -= SearchItems;
        }

        if (_bottomControl != null)
        {
            _bottomControl.OnChange -= TotalSelectionChange;
            _bottomControl.OnUnblock -= UnblockSelected;
            _bottomControl.OnCancel -= CancelEdit;
        }

        // Removes every child of the background, then nulls the fields so later code rebuilds
        // instead of reusing detached controls.
        _back.CleanChilds();

        _searchControl = null;
        _scroll = null;
        _bottomControl = null;
    }

    private void CancelEdit()
    {
        _editMode = false;
        DeselectAll();
    }

    private void UnblockSelected()
    {
        // The confirmation dialog calls UnblockUsersOk on yes and PanelManager.Back on no.
        PanelManager.OpenAlertDialog(Language.Common.DeblockChosen, Language.Message.YouSureYouWantToDeblockSelectedContacts, UnblockUsersOk, Language.Common.Yes, PanelManager.Back, Language.Common.Noo, false);
    }

    private void UnblockUsersOk()
    {
        // The ids come from the rows ticked at the moment of confirmation.
        var blackUsers = _scroll.GetChilds<BlackListItemControl>()
                .Where(child => child.IsChecked)
                .Select(child => child.UserId)
                .ToList();
        CoreBase.Server.BlackList.RemoveBlackusers(blackUsers);
        // Leaves through PanelManager.Back, the same call the no button uses.
        PanelManager.Back();
    }

    private void FillData(UpdateTypes type, List<int> data)
    {
        FillData(false);
    }

    public override void Clean()
    {
        RemoveControls();
        CoreBase.Game.BlacklistManager.BlacklistChanged -= FillData;
        base.Clean();
    }

    private void SearchItems()
    {
        DeselectAll();
        FillData(true);
    }

    private void TotalSelectionChange()
    {
        if (_scroll == null)
        {
            return;
        }

        foreach (var child in _scroll.GetChilds<BlackListItemControl>())
        {
            // Copies the bar's all-or-nothing state to every row, so after CheckAllClick either
            // all rows are ticked or none.
            child.IsChecked = _bottomControl.IsAllChecked;
        }
    }

    private void FillData(bool search)
    {
        // Edit mode survives only a search refill; any other refill turns it off.
        _editMode = search && _editMode;
        var count = 0;
        // With an empty blacklist, the whole view is replaced by a not-found placeholder and the
        // method stops. Afterwards _searchControl, _scroll and _bottomControl are null.
        if (CoreBase.Game.User.BlacklistUsers.Count == 0)
        {
            RemoveControls();
            _helper.AddTopControl(_back);
            var nb = _back.AddChild(new NoBlock(Language.Blacklist_Dialog.ContactsNotFound));
            nb.IsFlexibleHeight = true;
            _back.Update();
            return;
        }

        // A full refill rebuilds the search field, scroll and bar, and so does a search after the
        // empty-list branch removed them. Any other search keeps them, so the typed text survives.
        if (_bottomControl == null || !search)
        {
            AddControls();
        }

        if (_noBlock != null)
        {
            _noBlock.Clean();
        }
        _noBlock = null;

        // An earlier search with no matches may have dropped the scroll; it is recreated in place
        // before the bottom bar.
        if (_scroll == null)
        {
            _scroll = new Scroll() { IsFlexibleHeight = true };
            _back.AddChild(_scroll, _bottomControl);
        }

        // A non-search pass returns the whole collection and clears the search text; a search pass
        // returns only names matching the field.
        var friendList = _searchControl.Apply(CoreBase.Game.User.BlacklistUsers.Values, search);
        if (friendList.Count > 0)
        {
            _scroll.CleanChilds();
            _helper.ScrollTopSpacing(_scroll);
            foreach (var item in friendList)
            {
                var child = new BlackListItemControl(item);
                _scroll.AddChild(child);
                child.OnChange += OnItemChanged;
                count++;
            }
        }

        // With no matching rows, the scroll is replaced by a placeholder placed before the bottom
        // bar; a later search recreates the scroll.
        if (count == 0)
        {
            _back.RemoveChild(_scroll);
            _scroll.Clean();
            _scroll = null;
            _noBlock = _back.AddChild(new NoBlock(Language.Blacklist_Dialog.ContactsNotFound), _bottomControl);
            _noBlock.IsFlexibleHeight = true;
        }
        else
        {
            _scroll.UpdatePosition();
            _scroll.Update();
        }

        _back.Update();

        if (_bottomControl != null)
        {
            _bottomControl.TotalCount = count;
            // The bar's total becomes the number of rows shown, and the bar stays hidden unless
            // edit mode was kept.
            _bottomControl.Visible = _editMode;
        }
        // The search field stays visible whenever the blacklist has entries, even if the current
        // filter matched none.
        _searchControl.IsVisible = CoreBase.Game.User.BlacklistUsers.Count > 0;
    }

    private void DeselectAll()
    {
        if (_bottomControl == null)
        {
            return;
        }

        // Zeroing CurrentSelectedCount recomputes IsAllChecked as false, and TotalSelectionChange
        // then copies that to every row, unticking them.
        _bottomControl.IsAllChecked = false;
        _bottomControl.Visible = false;
        _bottomControl.CurrentSelectedCount = 0;
        TotalSelectionChange();
    }

    private void OnItemChanged()
    {
        if (_bottomControl == null)
        {
            return;
        }

        var totalCount = SelectedCount();
        // The first tick outside edit mode enters it and shows the bar; later changes only update
        // the count.
        if (!_editMode && totalCount == 1)
        {
            _editMode = true;
            _bottomControl.Visible = _editMode;
        }
        _bottomControl.CurrentSelectedCount = totalCount;
    }

    private int SelectedCount()
    {
        if (_scroll == null)
        {
            return 0;
        }
        return _scroll.GetChilds<BlackListItemControl>()
                .Where(child => child.IsChecked)
                .Count();
    }
}
