/// <summary>
/// Column header row for the purchase history list, built from its named layout resource. After
/// base setup, it sets four bound string properties to localized captions for the date, player
/// name, action and cost columns.
/// </summary>
public class AllianceMarketHistoryListTitleBlock : DynamicControl {
    public AllianceMarketHistoryListTitleBlock() : base("AlliancePanel/AllianceMarket/AllianceMarketHistoryTitle") { }
    //Start Difine Property 
    private readonly EZData.Property<string> _privateDateLabelProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateUserNameLabelProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateItemLabelProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privatePriceLabelProperty = new EZData.Property<string>();
    /// <summary>
    /// Each string label pairs a private readonly EZData property, which the layout binds to, with
    /// a plain getter and setter passing through GetValue and SetValue.
    /// </summary>
    public EZData.Property<string> DateLabelProperty { get { return _privateDateLabelProperty; } }
    public string DateLabel {
        get { return DateLabelProperty.GetValue(); }
        set { DateLabelProperty.SetValue(value); }
    }
    public EZData.Property<string> UserNameLabelProperty { get { return _privateUserNameLabelProperty; } }
    public string UserNameLabel {
        get { return UserNameLabelProperty.GetValue(); }
        set { UserNameLabelProperty.SetValue(value); }
    }
    public EZData.Property<string> ItemLabelProperty { get { return _privateItemLabelProperty; } }
    public string ItemLabel {
        get { return ItemLabelProperty.GetValue(); }
        set { ItemLabelProperty.SetValue(value); }
    }
    public EZData.Property<string> PriceLabelProperty { get { return _privatePriceLabelProperty; } }
    public string PriceLabel {
        get { return PriceLabelProperty.GetValue(); }
        set { PriceLabelProperty.SetValue(value); }
    }
    //End Define Property

    //Start Define Field 
    private readonly EZData.Property<int> _privateBackgroundHeightProperty = new EZData.Property<int>();
    /// <summary>
    /// This integer property is public, so code outside the class can set it, and the layout can
    /// bind to it like the labels; this class never assigns it.
    /// </summary>
    public EZData.Property<int> BackgroundHeightProperty { get { return _privateBackgroundHeightProperty; } }
    public int BackgroundHeight {
        get { return BackgroundHeightProperty.GetValue(); }
        set { BackgroundHeightProperty.SetValue(value); }
    }
    //End Define Field

    protected override void CreateControls() {
        base.CreateControls();
        
        DateLabel = Language.ClanStore_Dialog.Date;
        UserNameLabel = Language.ClanStore_Dialog.PlayerName;
        // The column under this caption holds the item and its count in each row, yet its caption
        // is the Action text.
        ItemLabel = Language.ClanStore_Dialog.Action;
        PriceLabel = Language.ClanStore_Dialog.Cost;
    }
}
