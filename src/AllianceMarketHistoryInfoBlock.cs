/// <summary>
/// Static header for the purchase history view. It loads its named layout and, once its controls
/// are built, fills five bound string properties with localized texts. These introduce the section,
/// the two kinds of entries (an item added to the store, an item bought from it) and the two point
/// types.
/// </summary>
class AllianceMarketHistoryInfoBlock : DynamicControl {
    public AllianceMarketHistoryInfoBlock() : base("AlliancePanel/AllianceMarket/AllianceMarketHistoryInfo") { }
    //Start Difine Property 
    private readonly EZData.Property<string> _privateInfoLabelProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateItemToMarketLabelProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateItemFromMarketLabelProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateLoyaltyPointsLabelProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateValourPointsLabelProperty = new EZData.Property<string>();
    /// <summary>
    /// Each public property exposes a read-only backing EZData property for the layout to bind to;
    /// the string wrapper below it reads and writes through GetValue and SetValue.
    /// </summary>
    public EZData.Property<string> InfoLabelProperty { get { return _privateInfoLabelProperty; } }
    public string InfoLabel {
        get { return InfoLabelProperty.GetValue(); }
        set { InfoLabelProperty.SetValue(value); }
    }
    public EZData.Property<string> ItemToMarketLabelProperty { get { return _privateItemToMarketLabelProperty; } }
    public string ItemToMarketLabel {
        get { return ItemToMarketLabelProperty.GetValue(); }
        set { ItemToMarketLabelProperty.SetValue(value); }
    }
    public EZData.Property<string> ItemFromMarketLabelProperty { get { return _privateItemFromMarketLabelProperty; } }
    public string ItemFromMarketLabel {
        get { return ItemFromMarketLabelProperty.GetValue(); }
        set { ItemFromMarketLabelProperty.SetValue(value); }
    }
    public EZData.Property<string> LoyaltyPointsLabelProperty { get { return _privateLoyaltyPointsLabelProperty; } }
    public string LoyaltyPointsLabel {
        get { return LoyaltyPointsLabelProperty.GetValue(); }
        set { LoyaltyPointsLabelProperty.SetValue(value); }
    }
    public EZData.Property<string> ValourPointsLabelProperty { get { return _privateValourPointsLabelProperty; } }
    public string ValourPointsLabel {
        get { return ValourPointsLabelProperty.GetValue(); }
        set { ValourPointsLabelProperty.SetValue(value); }
    }
    //End Define Property

    protected override void CreateControls() {
        base.CreateControls();
        
        // Within this class, the labels are assigned only here, each time the controls are
        // created.
        InfoLabel = Language.ClanStore_Dialog.ThisSectionDisplaysItemsProcuredForTheClanStoreAsWellAsItemsPurchasedByJarls;
        ItemToMarketLabel = Language.ClanStore_Dialog.ItemAddedToStore;
        ItemFromMarketLabel = Language.ClanStore_Dialog.ItemPurchasedFromStore;
        LoyaltyPointsLabel = Language.Common.PointsOfLoyalty;
        ValourPointsLabel = Language.Common.PointsOfValour;
    }
}
