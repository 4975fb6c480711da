/*
 * Quantity dialog for one clan store item, working in one of two modes fixed by the constructor's
 * substate. Substate 1 orders the item for the store, paid in valour points, and any other value
 * buys it, paid in loyalty points. CreateControls reads the item from the panel data, fills the
 * texts, shows the matching button and icon, then builds the slider and price. The slider's
 * maximum comes from the user's points and, when buying, the store's stock. Order and Buy check
 * the choice before sending it to the server and going back, and clan updates rebuild the slider
 * and price.
 */
using System;
public class AllianceMarketOrderBlock : DynamicControl { 
    public AllianceMarketOrderBlock(int substate) : base("AlliancePanel/AllianceMarket/AllianceMarketOrder") {
        _substate = substate;
    }
    /// <summary>
    /// Read from the panel data under the key "item" in CreateControls; every handler and price
    /// calculation dereferences it, so none may run before that.
    /// </summary>
    DictionaryInfo.Item _item;
    /// <summary>
    /// Fixed at construction; CatalogSubstate compares it with 1 to choose the mode.
    /// </summary>
    int _substate;
    protected bool _waitingForUse;
    /// <summary>
    /// Wraps the slider context so the layout can bind to it; Slider reads and writes its Value,
    /// which stays null until UpdateSlider first runs.
    /// </summary>
    public readonly EZData.VariableContext<SliderContext> SliderEzVariableContext = new EZData.VariableContext<SliderContext>(null);
    /// <summary>
    /// Set in CreateControls when the user cannot pay for even one unit, and never cleared
    /// afterwards.
    /// </summary>
    bool _notEnoughPoints;
    
    //Start Difine Property 
    private readonly EZData.Property<UnityEngine.Texture2D> _privateImageProperty = new EZData.Property<UnityEngine.Texture2D>();
    private readonly EZData.Property<string> _privateCountLabelProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateCancelButtonTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateOrderButtonTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privatePriceProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privatePriceLabelProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateItemDescriptionProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateItemNameProperty = new EZData.Property<string>();
    private readonly EZData.Property<bool> _privateOrderVisibleProperty = new EZData.Property<bool>();
    private readonly EZData.Property<bool> _privateBuyVisibleProperty = new EZData.Property<bool>();
    private readonly EZData.Property<string> _privateBuyButtonTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privatePointsIconProperty = new EZData.Property<string>();
    private readonly EZData.Property<bool> _privateDisabledBtnVisibleProperty = new EZData.Property<bool>();
    private readonly EZData.Property<bool> _privateDisabledThumbVisibleProperty = new EZData.Property<bool>();
    private readonly EZData.Property<string> _privateDisabledButtonTextProperty = new EZData.Property<string>();
    /// <summary>
    /// Each bound property pairs a private readonly EZData property, which the layout binds to,
    /// with a wrapper passing through GetValue and SetValue.
    /// </summary>
    public EZData.Property<UnityEngine.Texture2D> ImageProperty { get { return _privateImageProperty; } }
    public UnityEngine.Texture2D Image {
        get { return ImageProperty.GetValue(); }
        set { ImageProperty.SetValue(value); }
    }
    public EZData.Property<string> CountLabelProperty { get { return _privateCountLabelProperty; } }
    public string CountLabel {
        get { return CountLabelProperty.GetValue(); }
        set { CountLabelProperty.SetValue(value); }
    }
    public EZData.Property<string> CancelButtonTextProperty { get { return _privateCancelButtonTextProperty; } }
    public string CancelButtonText {
        get { return CancelButtonTextProperty.GetValue(); }
        set { CancelButtonTextProperty.SetValue(value); }
    }
    public EZData.Property<string> OrderButtonTextProperty { get { return _privateOrderButtonTextProperty; } }
    public string OrderButtonText {
        get { return OrderButtonTextProperty.GetValue(); }
        set { OrderButtonTextProperty.SetValue(value); }
    }
    public EZData.Property<string> PriceProperty { get { return _privatePriceProperty; } }
    public string Price {
        get { return PriceProperty.GetValue(); }
        set { PriceProperty.SetValue(value); }
    }
    public EZData.Property<string> PriceLabelProperty { get { return _privatePriceLabelProperty; } }
    public string PriceLabel {
        get { return PriceLabelProperty.GetValue(); }
        set { PriceLabelProperty.SetValue(value); }
    }
    public EZData.Property<string> ItemDescriptionProperty { get { return _privateItemDescriptionProperty; } }
    public string ItemDescription {
        get { return ItemDescriptionProperty.GetValue(); }
        set { ItemDescriptionProperty.SetValue(value); }
    }
    public EZData.Property<string> ItemNameProperty { get { return _privateItemNameProperty; } }
    public string ItemName {
        get { return ItemNameProperty.GetValue(); }
        set { ItemNameProperty.SetValue(value); }
    }
    public EZData.Property<bool> OrderVisibleProperty { get { return _privateOrderVisibleProperty; } }
    public bool OrderVisible {
        get { return OrderVisibleProperty.GetValue(); }
        set { OrderVisibleProperty.SetValue(value); }
    }
    public EZData.Property<bool> BuyVisibleProperty { get { return _privateBuyVisibleProperty; } }
    public bool BuyVisible {
        get { return BuyVisibleProperty.GetValue(); }
        set { BuyVisibleProperty.SetValue(value); }
    }
    public EZData.Property<string> BuyButtonTextProperty { get { return _privateBuyButtonTextProperty; } }
    public string BuyButtonText {
        get { return BuyButtonTextProperty.GetValue(); }
        set { BuyButtonTextProperty.SetValue(value); }
    }
    public EZData.Property<string> PointsIconProperty { get { return _privatePointsIconProperty; } }
    public string PointsIcon {
        get { return PointsIconProperty.GetValue(); }
        set { PointsIconProperty.SetValue(value); }
    }
    public EZData.Property<bool> DisabledBtnVisibleProperty { get { return _privateDisabledBtnVisibleProperty; } }
    public bool DisabledBtnVisible {
        get { return DisabledBtnVisibleProperty.GetValue(); }
        set { DisabledBtnVisibleProperty.SetValue(value); }
    }
    public EZData.Property<bool> DisabledThumbVisibleProperty { get { return _privateDisabledThumbVisibleProperty; } }
    public bool DisabledThumbVisible {
        get { return DisabledThumbVisibleProperty.GetValue(); }
        set { DisabledThumbVisibleProperty.SetValue(value); }
    }
    public EZData.Property<string> DisabledButtonTextProperty { get { return _privateDisabledButtonTextProperty; } }
    public string DisabledButtonText {
        get { return DisabledButtonTextProperty.GetValue(); }
        set { DisabledButtonTextProperty.SetValue(value); }
    }
    public SliderContext Slider {
        get { return SliderEzVariableContext.Value; }
        set { SliderEzVariableContext.Value = value; }
    }
    //End Define Property

    //Start Method Handler
    public void Order() { //Handler
        // The second test rejects the order when one unit alone costs more than the user's valour
        // points, even with zero selected. So with a price of 60, 50 points and nothing selected,
        // the user sees the not-enough-points alert rather than the zero-amount one.
        if (Slider.SelectedCount * _item.ValourPoints > CoreBase.Game.User.ValourPoints || _item.ValourPoints > CoreBase.Game.User.ValourPoints) {
            PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.NotEnoughPointsOfValorForMakingOrder, PanelManager.Back, Language.Common.Close);
            return;
        }
        // This check runs after the affordability check, so a zero choice reaches this alert only
        // when one unit is affordable.
        if (Slider.SelectedCount == 0) {
            PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.NecessaryPointAmountPurchasedItem, PanelManager.Back, Language.Common.Close);
            return;
        }
        // The dialog goes back right after sending; no result is awaited here.
        CoreBase.Server.Alliance.AllianceItemOrder(_item.Id, Slider.SelectedCount);
        PanelManager.Back();
    }
    public void Buy() { //Handler
        // Same checks as Order, made against loyalty points and the item's loyalty price, with a
        // warning text taken from the Warnings table.
        if (Slider.SelectedCount * _item.LoyaltyPoints > CoreBase.Game.User.LoyaltyPoints || _item.LoyaltyPoints > CoreBase.Game.User.LoyaltyPoints) {
            PanelManager.OpenAlertDialog(Language.Message.Attention, (string)Language.Message.Warnings[91], PanelManager.Back, Language.Common.Close);
            return;
        }
        if (Slider.SelectedCount == 0) {
            PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.NecessaryPointAmountPurchasedItem, PanelManager.Back, Language.Common.Close);
            return;
        }
        CoreBase.Server.Alliance.AllianceItemBuy(_item.Id, Slider.SelectedCount);
        PanelManager.Back();
    }
    public void Cancel() { //Handler
        // Only Cancel plays the close sound; Order and Buy go back without one.
        SoundManager.Instance.PlaySoundByName("window_close", string.Empty);
        PanelManager.Back();
    }
    //End Method Handler

    public override void Clean() {
        // The slider is created in CreateControls, so Clean relies on that having run.
        Slider.Dispose();
        CoreBase.Game.AllianceManager.AllianceChanged -= AllianceChangedHandler;
        base.Clean();
    }

    /// <summary>
    /// UpdatePrice passes the cost first and the owned points second, so 3 units at 100 with 500
    /// owned show 300 and 500, split by a slash, inside colour tags.
    /// </summary>
    protected virtual void SetPrice(int val1, int val2) { Price = "[ffe49c]" + Helper.FormatNumberWithSeparator(val1) + "/[febe72]" + Helper.FormatNumberWithSeparator(val2) + "[-][-]"; }

    protected override void CreateControls() {
        base.CreateControls();
        
        _item = Data.Get<DictionaryInfo.Item>("item");
        SetImage(ImageProperty, _item.IconURL);

        OrderButtonText = Language.Common.Procure;
        CancelButtonText = Language.Common.Cancel;

        BuyButtonText = Language.Common.Buy;
        // The greyed button reuses the caption of the mode's active button, so both captions must
        // be set before this line.
        DisabledButtonText = CatalogSubstate() ? OrderButtonText : BuyButtonText;

        ItemName = (string)Language.Items.Name[_item.Id];
        ItemDescription = (string)Language.Items.Description_tech[_item.Id];
        CountLabel = Language.ClanStore_Dialog.Number;
        PriceLabel = Language.ClanStore_Dialog.Cost;

        if (CatalogSubstate()) {
            OrderVisible = true;
            PointsIcon = "doblest";
        } else {
            PointsIcon = "loyalnost";
            BuyVisible = true;
        }

        // Compares the user's points in the mode's currency with the price of one unit. For
        // example, in ordering mode with 40 valour points and a price of 60, the disabled thumb is
        // shown.
        if ((CatalogSubstate() ? CoreBase.Game.User.ValourPoints : CoreBase.Game.User.LoyaltyPoints) < (CatalogSubstate() ? _item.ValourPoints : _item.LoyaltyPoints)) {
            _notEnoughPoints = true;
            DisabledThumbVisible = true;
        }

        UpdateSlider();
        UpdatePrice();

        CoreBase.Game.AllianceManager.AllianceChanged += AllianceChangedHandler;
    }

    void UpdateSlider(int selectedUnits = 0) {
        // Reuses an existing context, so a clan update re-initialises the same slider rather than
        // creating a new one.
        Slider = Slider ?? new SliderContext();
        int max;
        if (CatalogSubstate())
            max = (int)(Math.Floor((float)CoreBase.Game.User.ValourPoints) / Math.Max(_item.ValourPoints, 1));
        else {
            // A non-negative stock count also caps the maximum: 500 loyalty points at 100 each
            // with 3 in stock allows 3. A negative count leaves only the points limit.
            if (CoreBase.Game.User.AllianceMarketItems[_item.Id].Count >= 0)
                max = Math.Min((int)(Math.Floor((float)CoreBase.Game.User.LoyaltyPoints) / Math.Max(_item.LoyaltyPoints, 1)), CoreBase.Game.User.AllianceMarketItems[_item.Id].Count);
            else
                max = (int)(Math.Floor((float)CoreBase.Game.User.LoyaltyPoints) / Math.Max(_item.LoyaltyPoints, 1));
        }
        // UpdatePrice is passed to Init together with this block, so the slider can call back into
        // the price display.
        Slider.Init(selectedUnits, max, 1, this, UpdatePrice);
    }

    void AllianceChangedHandler(UpdateTypes updateType) {
        // Only Update events are handled: the slider is re-initialised with the default 0 as its
        // first argument, and the price is recomputed from fresh point totals.
        if (updateType == UpdateTypes.Update) {
            UpdateSlider();
            UpdatePrice();
        }
    }
    void UpdatePrice() {
        // Cost is the mode's unit price times the selected count, so 3 units at 100 loyalty points
        // cost 300.
        var cost = (CatalogSubstate() ? _item.ValourPoints : _item.LoyaltyPoints) * Slider.SelectedCount;
        var ownedPoints = CatalogSubstate() ? CoreBase.Game.User.ValourPoints : CoreBase.Game.User.LoyaltyPoints;

        SetPrice(cost, ownedPoints);
    }

    bool CatalogSubstate() {
        return _substate == 1;
    }

    void WaitUseCommandHandler(string message, CommandWaitingType command, int error) {
        // None is ignored and keeps the subscription in place; any other command stops waiting and
        // unsubscribes, and only End goes back.
        if (command == CommandWaitingType.None) return;
        _waitingForUse = false;
        Server.BasePlugin.Waiting -= WaitUseCommandHandler;
        if (command != CommandWaitingType.End) return;
        PanelManager.Back();
    }
}
