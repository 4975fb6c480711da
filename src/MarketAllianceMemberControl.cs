/*
 * Shows one clan member's row. The constructor only keeps the member; CreateControls copies their
 * name, palace level and power into the three bound properties the prefab shows. Click opens the
 * resource-sending panel for that member from the player's current city.
 */
using Data;
using EZData;

/// <summary>
/// A clan member's row in the market's MarketContent: name, palace level and power; a tap opens
/// SendResourcesPanel to send that member resources from the current city.
/// </summary>
public class MarketAllianceMemberControl : DynamicControl
{
    private readonly AllianceMemberData _member;

    /// <summary>
    /// Each visible value is a string property the prefab binds to; the plain accessors read and
    /// write through it.
    /// </summary>
    private readonly Property<string> _privateNameProperty = new Property<string>();
    public Property<string> NameProperty { get { return _privateNameProperty; } }
    public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

    private readonly Property<string> _privateLevelProperty = new Property<string>();
    public Property<string> LevelProperty { get { return _privateLevelProperty; } }
    public string Level { get { return LevelProperty.GetValue(); } set { LevelProperty.SetValue(value); } }

    private readonly Property<string> _privatePowerProperty = new Property<string>();
    public Property<string> PowerProperty { get { return _privatePowerProperty; } }
    public string Power { get { return PowerProperty.GetValue(); } set { PowerProperty.SetValue(value); } }

    public MarketAllianceMemberControl(AllianceMemberData member) : base("BuildingsPanel/Market/MarketAllianceMemberControl")
    {
        _member = member;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        Name = _member.User.Name;
        Level = _member.User.CityLevel.ToString();
        // Power goes through the shared number formatter with a comma separator.
        Power = Helper.FormatNumberWithSeparator(_member.User.PowerTotal, 0, ",", false);
    }

    public void Click()
    {
        PanelManager.OpenSendResourcePanel(_member, CoreBase.Game.User.CurrentCityId);
    }
}
