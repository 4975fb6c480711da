/// <summary>
/// Tab indexes of AlliancePanel ("tabIndex" in its data). For a player without a clan the tabs are
/// Create, Search clans and Requests; Rating is the clans list, the same index that
/// WorldKingdomsBattleAllianceBlock opens for its clans button.
/// </summary>
public enum AlliancePanelTabs
{
    Rating = 1
}
