/// <summary>
/// Info banner for the clan store main menu. It loads its named layout and, once its controls are
/// built, fills one bound string property with a localized explanation of how items enter the store
/// and who may buy them.
/// </summary>
public class AllianceMarketMainMenuInfoBlock : DynamicControl {
    public AllianceMarketMainMenuInfoBlock() : base("AlliancePanel/AllianceMarket/AllianceMarketMainMenuInfo") { }
    
    //Start Define Property 
    private readonly EZData.Property<string> _privateInfoLabelProperty = new EZData.Property<string>();
    public EZData.Property<string> InfoLabelProperty { get { return _privateInfoLabelProperty; } }
    public string InfoLabel {
        get { return InfoLabelProperty.GetValue(); }
        set { InfoLabelProperty.SetValue(value); }
    }
    //End Define Property

    protected override void CreateControls() {
        base.CreateControls();
        
        InfoLabel = Language.ClanStore_Dialog.NewItemsAreAddedToTheClanStoreFromTheCatalogueByTheDecisionOf4thAnd5thRankPlayersInExchangeForLoyaltyPoints_OnceAddedThoseItemsMayBePurchasedWithProwessPointsByAllClanMembers;
    }
}
