/// <summary>
/// Description block for resource locations. CreateControls fills the description, the level line
/// and two flags once. DetailBtnClick opens the matching detail dialog: monster resource locations
/// open the monster den dialog with the location data. All other locations open the mining info
/// dialog, with the location passed under the "location" key.
/// </summary>
public class WorldResourceLocationDescriptionBlock : WorldLocationDescriptionBlock
{
	#region Constructors (1) 

	public WorldResourceLocationDescriptionBlock() : base("World/LocationDescriptionBlock")
	{
	}

	#endregion Constructors 

	#region Properties (2) 

	private readonly EZData.Property<bool> _privateInfoBtnVisibleProperty = new EZData.Property<bool>();
	public EZData.Property<bool> InfoBtnVisibleProperty
	{
		get { return _privateInfoBtnVisibleProperty; }
	}
	public bool InfoBtnVisible
	{
		get { return InfoBtnVisibleProperty.GetValue(); }
		set { InfoBtnVisibleProperty.SetValue(value); }
	}

	private readonly EZData.Property<bool> _privateIsGoldKbProperty = new EZData.Property<bool>();
	public EZData.Property<bool> IsGoldKbProperty
	{
		get { return _privateIsGoldKbProperty; }
	}
	public bool IsGoldKb
	{
		get { return IsGoldKbProperty.GetValue(); }
		set { IsGoldKbProperty.SetValue(value); }
	}

	#endregion Properties 

	#region Methods (4) 

	// Public Methods (1) 

	public void DetailBtnClick()
	{
		if(DataHelper.IsMonsterResourceLocation(Data.WorldLocation))
		{
			PanelManager.OpenMonsterDenInfoDialog(Data.WorldLocation.Data);			
		}
		else
		{
			var panelData = new PanelData();
			panelData.Set("location", Data.WorldLocation.Data);
			PanelManager.OpenMiningInfoDialog(panelData);			
		}
	}
	// Protected Methods (1) 

	protected override void CreateControls()
	{
		base.CreateControls();

		var wl = Data.WorldLocation;

		// The generic description comes from a table indexed by location type. It is replaced only
		// when the monster description map has an entry for the current language.
		Description = Language.Locations.Description[(int)wl.Data.Type].Value;
		if(DataHelper.IsMonsterResourceLocation(wl))
		{
			string description;
			if(wl.Data.MonsterLocationDescription.TryGetValue(LanguageInitializer.currentLang, out description))
				Description = description;
		}
		Level = string.Format(Language.Locations_Dialog.Level, wl.Data.Level);
		// The info button shows for any gold location, while IsGoldKb marks only the GoldKB type.
		InfoBtnVisible = DataHelper.IsGoldLocation(wl.Data.Type);
		IsGoldKb = wl.Data.Type == Braredex.Vikings.Server.API.Dictionary.LocationType.GoldKB;
	}

	#endregion Methods 
}
