/*
 * Shows a fixed localized description and, when hire is clicked, opens the hire-second-researcher
 * panel for the player's current city. It passes that city's id in a new PanelData.
 */
using Assets.Scripts.NGUIScripts;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;

public class HireSecondResearcherBlock : DynamicControl
{
    public HireSecondResearcherBlock()
        : base("BuildingsStorePanel/HireSecondBuilder")
    {
        Description = Language.Items_Store_Dialog.Connected_Win_Name_Prophet;
    }

    private readonly Property<string> _privateDescriptionProperty = new Property<string>();
    public Property<string> DescriptionProperty
    {
        get { return _privateDescriptionProperty; }
    }
    public string Description
    {
        get { return DescriptionProperty.GetValue(); }
        set { DescriptionProperty.SetValue(value); }
    }

    public void OnHireClick()
    {
        PanelData data = new PanelData();
        CityData currentCity = CoreBase.Game.User.CurrentCity;
        data.CityId = currentCity.Id;
        // The panel type is resolved through IoCSetup, and the city id travels in the PanelData
        // passed with it.
        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<HireSecondResearcherPanel>(), data);
    }
}
