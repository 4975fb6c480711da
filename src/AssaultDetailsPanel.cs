/*
 * Panel that shows one assault: an optional notice for a cross-kingdom mismatch, the top item, and
 * a scrollable list of party slots. CreateControls reads the AssaultData from the panel's data
 * under "AssaultData", subscribes to assault and alliance events, then calls AssaultOpen on the
 * server. Party lists arrive through AssaultPartyAdd. The first list builds the slot items and
 * later lists update them in place. Every assault update asks the server again, and the panel
 * closes itself when its assault is deleted or an alliance removal is reported.
 */
using System.Collections.Generic;
using static Language;
using Helper = Client.Utils.Helper;
using Braredex.Vikings.Server.API.Dictionary;

class AssaultDetailsPanel : CaptionPanel {

    #region Fields

    BackgroundControl _background;
    Scroll _scroll;
    List<AssaultPartyData> _partysList;
    AssaultData _assaultData;

    #endregion

    #region Methods

    /// <summary>
    /// Removes the four handlers added in CreateControls, so a cleaned panel no longer reacts to
    /// manager events.
    /// </summary>
    public override void Clean () {
        base.Clean();
        CoreBase.Game.AssaultManager.AssaultUpdate -= AssaultUpdateHandler;
        CoreBase.Game.AssaultManager.AssaultPartyAdd -= AssaultPartyAddHandler;
        CoreBase.Game.AssaultManager.AssaultDelete -= AssaultDeleteHandler;
        CoreBase.Game.AllianceManager.AllianceChanged -= AllianceChangedHandler;
    }

    protected override void CreateControls () {
        base.CreateControls();
        _assaultData = Data.Get<AssaultData>("AssaultData");
        IsFlexibleHeight = IsFlexibleWidth = true;
        DontCleanPanel = true;
        PanelCaption = OnslaughtMoreDetailed_Dialog.Win_Name;

        _background = AddChild<BackgroundControl>();

        AddTopBorder(_background);

        // True when exactly one of the two cities, the creator's or the current user's, has a
        // CityPhantom. This is the same test AssaultListItem uses for NotAvailable.
        if (_assaultData.UserCreator.CityPhantom != null && CoreBase.Game.User.CurrentCity.CityPhantom == null || 
            _assaultData.UserCreator.CityPhantom == null && CoreBase.Game.User.CurrentCity.CityPhantom != null) {
            _background.AddChild<AssaultInfoBlock>();
            _background.AddChild(new VBorderSpacingControl(7));
        }

        // The top item shows its action buttons only when the current user created the assault.
        _background.AddChild(IoCSetup.Resolve<AssaultDetailsListTopItem>(_assaultData, _assaultData.UserCreator.Id == CoreBase.Game.User.Id));
        
        AddMiddleSpacing(_background);
 
        _scroll = _background.AddChild<Scroll>();
        
        AddBottomBorder(_background);

        // Handlers are attached before AssaultOpen is sent, so the party list that comes back
        // through AssaultPartyAdd has a receiver.
        CoreBase.Game.AssaultManager.AssaultPartyAdd += AssaultPartyAddHandler;
        CoreBase.Game.AssaultManager.AssaultUpdate += AssaultUpdateHandler;
        CoreBase.Game.AssaultManager.AssaultDelete += AssaultDeleteHandler;
        CoreBase.Game.AllianceManager.AllianceChanged += AllianceChangedHandler;
        CoreBase.Server.Assault.AssaultOpen(_assaultData.Id);
    }

    /// <summary>
    /// Virtual spacing hooks let subclasses change the layout. The defaults are 15 at the top, 7 in
    /// the middle and 16 at the bottom.
    /// </summary>
    protected virtual void AddTopBorder (DynamicControl layout) {
        layout.AddChild(new VBorderSpacingControl(15));
    }

    protected virtual void AddMiddleSpacing (DynamicControl layout) {
        layout.AddChild(new VBorderSpacingControl(7));
    }

    protected virtual void AddBottomBorder (DynamicControl layout) {
        layout.AddChild(new VBorderSpacingControl(16));
    }
    
    void AllianceChangedHandler (UpdateTypes v) {
        if (v == UpdateTypes.Remove) {
            PanelManager.Close(this);
        }
    }

    void AssaultDeleteHandler (string v) {
        if (_assaultData.Id == v) {
            PanelManager.Close(this);
        }
    }

    /// <summary>
    /// Until the first party list has arrived there are no slots to refresh. In every case the
    /// panel calls AssaultOpen again to fetch fresh party data.
    /// </summary>
    void AssaultUpdateHandler (AssaultData v) {
        if (_partysList != null) {
            UpdateDetails();
        }
        CoreBase.Server.Assault.AssaultOpen(_assaultData.Id);
    }

    void AssaultPartyAddHandler (List<AssaultPartyData> v) {
        // Lists for another assault are ignored. An empty list cannot be checked and is always
        // accepted.
        if (v.Count > 0 && v[0].AssauiltId != _assaultData.Id) return;
        _partysList = v;
        UpdateDetails();
    }

    /// <summary>
    /// The scroll position is saved and updates are locked around the rebuild, so the list does not
    /// jump or redraw part-way through. The saved position is then restored and erased.
    /// </summary>
    void UpdateDetails () {
        _scroll.SavePosition(string.Empty);
        LockUpdate(true);
        var items = _scroll.GetChilds<AssaultPartyListItem>();
        if (items.Count == 0) {
            AddPartysList();
        } else {
            UpdatePartyList();
        }
        LockUpdate(false);
        _scroll.RestorePosition(string.Empty);
        _scroll.ErasePosition(string.Empty);
    }

    protected virtual void AddScrollSpacing (DynamicControl layout) {
        layout.AddChild(new VBorderSpacingControl(7));
    }

    /// <summary>
    /// Builds MaxMarches slots: the first _partysList.Count are Filled and clickable, and the rest
    /// are Free, flagged with whether the current user already takes part. Below the dictionary
    /// cap, one extra default item follows. For example, MaxMarches 3, one party and a cap of 5
    /// give 1 filled, 2 free and 1 extra item.
    /// </summary>
    void AddPartysList () {
        AssaultPartyListItem item;
        for (int i = 0; i < _assaultData.MaxMarches; i++) {
            if (i < _partysList.Count) {
                item = IoCSetup.Resolve<AssaultPartyListItem>(_partysList[i], _assaultData, i, AssaultPartyListItem.PartyItemState.Filled);
                item.Clicked += AssaultPartyClickHandler;
            } else {
                item = IoCSetup.Resolve<AssaultPartyListItem>(null, _assaultData, i, AssaultPartyListItem.PartyItemState.Free, Helper.IsUserInAssault(CoreBase.Game.User.Id, _partysList));
            }
            _scroll.AddChild(item);
            AddScrollSpacing(_scroll);
        }
        if (_assaultData.MaxMarches < CoreBase.Game.Dictionary.Commons[CommonConstants.AssaultPartiesMax].Value) {
            item = IoCSetup.Resolve<AssaultPartyListItem>(null, _assaultData, _assaultData.MaxMarches);
            _scroll.AddChild(item);
        }
    }

    /// <summary>
    /// Assumes the scroll items are in the order AddPartysList created them. Click handlers are
    /// added on a Free to Filled change and removed on a Filled to Free change, so each filled slot
    /// keeps exactly one subscription.
    /// </summary>
    void UpdatePartyList () {
        var items = _scroll.GetChilds<AssaultPartyListItem>();
        for (int i = 0; i < _assaultData.MaxMarches; i++) {
            if (i < _partysList.Count) {
                if (items[i].ItemState == AssaultPartyListItem.PartyItemState.Free) {
                    items[i].Clicked += AssaultPartyClickHandler;
                }
                items[i].UpdateItem(_partysList[i], _assaultData, AssaultPartyListItem.PartyItemState.Filled);
            } else {
                if (items[i].ItemState == AssaultPartyListItem.PartyItemState.Filled) {
                    items[i].Clicked -= AssaultPartyClickHandler;
                }
                items[i].UpdateItem(null, _assaultData, AssaultPartyListItem.PartyItemState.Free, Helper.IsUserInAssault(CoreBase.Game.User.Id, _partysList));
            }
        }
        // Returns when the last item is Blocked. Otherwise another extra item is appended.
        if (_assaultData.MaxMarches < CoreBase.Game.Dictionary.Commons[CommonConstants.AssaultPartiesMax].Value) {
            var lastItem = items[items.Count - 1];
            if (lastItem.ItemState == AssaultPartyListItem.PartyItemState.Blocked) return;
            var item = IoCSetup.Resolve<AssaultPartyListItem>(null, _assaultData, _assaultData.MaxMarches);
            _scroll.AddChild(item);
        }
    }

    /// <summary>
    /// Clicking a filled party only refreshes the scroll layout.
    /// </summary>
    void AssaultPartyClickHandler (AssaultPartyData v) {
        _scroll.Update();
    }

    #endregion
}
