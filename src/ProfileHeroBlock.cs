/*
 * Shows the current city's hero name, level and skin icon, and reloads them on every HeroChanged
 * event. ClickHeroDetails opens the first PalaceWarrior building of the current city on its hero
 * tab, or shows an alert if there is none. Subscribing in the constructor and unsubscribing only
 * in Clean means the block keeps receiving events until Clean is called.
 */
using EZData;
using UnityEngine;
using Data;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;

public class ProfileHeroBlock : DynamicControl
{
	private readonly Property<string> _privateHeroNameProperty = new Property<string>();
	private readonly Property<string> _privateheroLevelProperty = new Property<string>();
	private readonly Property<Texture2D> _privateHeroImageProperty = new Property<Texture2D>();

	#region Constructor
	public ProfileHeroBlock()
		: base("BuildingsPanel/Castle/ProfileHeroBlock")
	{
		CoreBase.Game.HeroManager.HeroChanged += HeroManagerOnHeroChanged;
	}

    public override void Clean()
    {
        base.Clean();
  		CoreBase.Game.HeroManager.HeroChanged -= HeroManagerOnHeroChanged;
	}

	/// <summary>
	/// The event argument is ignored; every field is reread from the current city's hero.
	/// </summary>
	void HeroManagerOnHeroChanged(int i)
	{
		UpdateData();
	}
	#endregion Constructor

	#region Properies
	public Property<string> HeroNameProperty { get { return _privateHeroNameProperty; } }
	public string HeroName
	{
		get { return HeroNameProperty.GetValue(); }
		set { HeroNameProperty.SetValue(value); }
	}

	public Property<string> HeroLevelProperty { get { return _privateheroLevelProperty; } }
	public string HeroLevel
	{
		get { return HeroLevelProperty.GetValue(); }
		set { HeroLevelProperty.SetValue(value); }
	}

	public Property<Texture2D> HeroImageProperty { get { return _privateHeroImageProperty; } }
	public Texture2D HeroImage
	{
		get { return HeroImageProperty.GetValue(); }
		set { HeroImageProperty.SetValue(value); }
	}
	#endregion Properties

	#region Methods
	public void ClickHeroDetails()
	{
		SoundManager.Instance.PlaySoundByBuildingId(DictionaryInfo.BuildingType.PalaceWarrior);
		var buildingList = DataHelper.GetBuildingsByType(DictionaryInfo.BuildingType.PalaceWarrior, CoreBase.Game.User.CurrentCityId);
		// With no building the alert names building 17 and offers a back button to
		// PanelManager.Back.
		if (buildingList.Count == 0)
		{
			PanelManager.OpenAlertDialog(Language.Message.Attention, string.Format(Language.BuildingInfo.BuildingNIsntConstructedYet, Language.Buildings.Name[17]), PanelManager.Back, Language.Common.Back);
		}
		else
		{
			// Tab index 1 is passed under "tabIndex" in the panel data. Only the first matching
			// building is used.
			int iHero = 1;
			BuildingData data = buildingList[0];
			PanelData panelData = new PanelData();
			panelData.CityId = data.CityId;
			panelData.PlacementId = data.PlacementId;
			panelData.Set("buildingData", data);
			panelData.Set("tabIndex", iHero);
			PanelManager.Instance.OpenPanel(typeof(BuildingPanel), panelData, -1f);
		}
	} 
  

	/// <summary>
	/// Fills the fields once the controls exist; later refreshes come from HeroChanged.
	/// </summary>
	protected override void CreateControls()
	{
        base.CreateControls();
        UpdateData();
	}

	/// <summary>
	/// Reads from CurrentCity, so switching cities before the next HeroChanged leaves the old hero
	/// shown.
	/// </summary>
	void UpdateData()
	{
		HeroName = CoreBase.Game.User.CurrentCity.Hero.Name;
		HeroLevel = CoreBase.Game.User.CurrentCity.Hero.Level.ToString();
		SetImage(HeroImageProperty, DataHelper.GetHeroSkinIcon(CoreBase.Game.User.CurrentCity.Hero), false);
	}
	#endregion Methods
}
