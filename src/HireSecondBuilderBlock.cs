/*
 * Offers hiring a second builder: the constructor sets the localized hire text, and OnHireClick
 * opens the HireSecondBuilderPanel type resolved through IoCSetup. It passes a PanelData whose
 * CityId is the current city's Id.
 */
using Braredex.Vikings.Server.API.Dictionary;

public class HireSecondBuilderBlock : DynamicControl
{
    #region Properties
    
    public EZData.Property<string> DescriptionProperty
    {
        get { return _privateDescriptionProperty; }
    }
    private readonly EZData.Property<string> _privateDescriptionProperty = new EZData.Property<string>();
    
    public string Description
    {
        get { return DescriptionProperty.GetValue(); }
        set { DescriptionProperty.SetValue(value); }
    }
    
    #endregion

	public HireSecondBuilderBlock() : base("BuildingsStorePanel/HireSecondBuilder")
	{
	    Description = Language.Message.HireSecondConstructor;
	}
	
	public void OnHireClick()
	{
	    var data = new PanelData();
	    var currentCity = CoreBase.Game.User.CurrentCity;
	    // The city Id is the only value the panel data carries here.
	    data.CityId = currentCity.Id;
	    PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<HireSecondBuilderPanel>(), data, -1f);
	}
}
