/*
 * Holds the location type and level filters for the sentinel search and reflects the choice on a
 * SentinelSearchFilterBlock. It builds a fixed table mapping each type to a level group, restores
 * the last selection from static fields, and opens picker dialogs when the block's type or level
 * is clicked. It applies the block's change events through SelectFilterByModels, which raises
 * OnFilterChanged. Clean must be called to unhook it from the block.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class SentinelSearchFilterController
{
	public event EmptyHandler OnFilterChanged;
	/// <summary>
	/// Maps each type model to its level group; city types use the castle ranges and all other
	/// types share the plain level list.
	/// </summary>
	public Dictionary<LocationTypesModel, LocationsLevelsGroupsModel> Filters { get; private set; }

	private readonly SentinelSearchFilterBlock _filterView;

	public SentinelSearchFilterController(SentinelSearchFilterBlock filter)
	{
		_filterView = filter;
		Filters = new Dictionary<LocationTypesModel, LocationsLevelsGroupsModel>();
		Initialize();
	}

	/// <summary>
	/// Static, so every new controller restores the last chosen type id and level index; both start
	/// at 0.
	/// </summary>
	private static  int _searchType, _searchLevel;

	/// <summary>
	/// Finds the type whose Id equals the saved value and takes that level index from its group;
	/// with no match, ActiveLocations and ActiveLevels stay unset.
	/// </summary>
	private void SelectFilter(int locationType, int locationLevel)
	{
		foreach (KeyValuePair<LocationTypesModel, LocationsLevelsGroupsModel> item in Filters)
		{
			if (item.Key.Id != locationType)
				continue;
			LocationTypesModel type = item.Key;
			LocationLevelsModel level = item.Value.Levels[locationLevel];
			SelectFilterByModels(type, level);
			break;
		}
	}

	/// <summary>
	/// Picks the first type whose list contains locationType, using level index 0 by default. If no
	/// type matches, the current selection is kept and no event is raised.
	/// </summary>
	public void SelectFilterByLocationType(Braredex.Vikings.Server.API.Dictionary.LocationType locationType, int locationLevel = 0)
	{
		foreach (KeyValuePair<LocationTypesModel, LocationsLevelsGroupsModel> item in Filters)
		{
			if (!item.Key.Locations.Contains(locationType))
				continue;
			LocationTypesModel type = item.Key;
			LocationLevelsModel level = item.Value.Levels[locationLevel];
			SelectFilterByModels(type, level);
			break;
		}
	}

	public void Clean()
	{
		// Delegates compare by target and method, so these new delegates remove the handlers added
		// in Initialize.
		_filterView.LevelClickEvent -= new EmptyHandler(this.FilterViewLevelClickEvent);
		_filterView.LocationClickEvent -= new EmptyHandler(FilterViewLocationClickEvent);
		_filterView.ChangeLevelsEvent -= new ParameterHandler<LocationLevelsModel>(this.FilterViewOnChangeLevelsEvent);
		_filterView.ChangeLocationsEvent -= new ParameterHandler<LocationTypesModel>(this.FilterViewOnChangeLocationsEvent);
	}

	public LocationTypesModel ActiveLocations
	{
		get;
		private set;
	}
	public LocationLevelsModel ActiveLevels
	{
		get;
		private set;
	}

	#region BaseMethods

	void Initialize()
	{
		// Selection runs before any subscriber can exist, so no OnFilterChanged fires during
		// construction; the owner sends its first request itself.
		InitializeModels();
		SelectFilter(_searchType, _searchLevel);
		_filterView.LevelClickEvent += FilterViewLevelClickEvent;
		_filterView.LocationClickEvent += FilterViewLocationClickEvent;
		_filterView.ChangeLevelsEvent += FilterViewOnChangeLevelsEvent;
		_filterView.ChangeLocationsEvent += FilterViewOnChangeLocationsEvent;
	}

	private void FilterViewOnChangeLocationsEvent(LocationTypesModel model)
	{
		// Switching type resets the level to index 0 of the new group, so a saved index is always
		// valid for the saved type.
		SelectFilterByModels(model, Filters[model].Levels[0]);
	}

	private void FilterViewOnChangeLevelsEvent(LocationLevelsModel model)
	{
		SelectFilterByModels(ActiveLocations, model);
	}

	/// <summary>
	/// Stores the choice statically before notifying, so a controller created later reopens with
	/// the same filter.
	/// </summary>
	void SelectFilterByModels(LocationTypesModel type, LocationLevelsModel level)
	{
		ActiveLocations = type;
		ActiveLevels = level;
		_filterView.LevelText = level.Title;
		_filterView.TypeText = type.Title;
		_searchType = ActiveLocations.Id;
		_searchLevel = ActiveLevels.Id;
		if (OnFilterChanged != null)
			OnFilterChanged();
	}

	void InitializeModels()
	{
		CreateLocationsTypeModels();
	}

	void CreateLocationsTypeModels()
	{
		List<LocationLevelsModel> levels = new List<LocationLevelsModel>();
		List<LocationLevelsModel> castleLevels = new List<LocationLevelsModel>();
		// Two level lists are created; each entry keeps a link back to its group, which the level
		// picker uses to list its siblings.
		var locationLevels = new LocationsLevelsGroupsModel(levels, Language.WatchTower_Dialog.SelectLocationLevel, 0);
		var castleLocationLevels = new LocationsLevelsGroupsModel(castleLevels, Language.WatchTower_Dialog.SelectCityLevel, 1); 

		// levels.Count is read before each Add, so entries get 0, 1, 2 and so on, matching their
		// list positions. The first entry spans 1 to 26 and each later one spans a single level.
		levels.Add(new LocationLevelsModel(1, 26, Language.WatchTower_Dialog.AllLevel, locationLevels, levels.Count));
		levels.Add(new LocationLevelsModel(1, 1, string.Format(Language.WatchTower_Dialog.Level, 1), locationLevels, levels.Count));
		levels.Add(new LocationLevelsModel(2, 2, string.Format(Language.WatchTower_Dialog.Level, 2), locationLevels, levels.Count));
		levels.Add(new LocationLevelsModel(3, 3, string.Format(Language.WatchTower_Dialog.Level, 3), locationLevels, levels.Count));
		levels.Add(new LocationLevelsModel(4, 4, string.Format(Language.WatchTower_Dialog.Level, 4), locationLevels, levels.Count));
		levels.Add(new LocationLevelsModel(5, 5, string.Format(Language.WatchTower_Dialog.Level, 5), locationLevels, levels.Count));
		levels.Add(new LocationLevelsModel(6, 6, string.Format(Language.WatchTower_Dialog.Level, 6), locationLevels, levels.Count));

		// Castle entries cover ranges instead, with the first two arguments repeating the numbers
		// formatted into the title, e.g. 4 and 6.
		castleLevels.Add(new LocationLevelsModel(1, 26, Language.WatchTower_Dialog.AllLevel, castleLocationLevels, castleLevels.Count));
		castleLevels.Add(new LocationLevelsModel(1, 3, string.Format(Language.WatchTower_Dialog.From4To6Levels, 1, 3), castleLocationLevels, castleLevels.Count));
		castleLevels.Add(new LocationLevelsModel(4, 6, string.Format(Language.WatchTower_Dialog.From4To6Levels, 4, 6), castleLocationLevels, castleLevels.Count));
		castleLevels.Add(new LocationLevelsModel(7, 9, string.Format(Language.WatchTower_Dialog.From4To6Levels, 7, 9), castleLocationLevels, castleLevels.Count));
		castleLevels.Add(new LocationLevelsModel(10, 12, string.Format(Language.WatchTower_Dialog.From4To6Levels, 10, 12), castleLocationLevels, castleLevels.Count));
		castleLevels.Add(new LocationLevelsModel(13, 15, string.Format(Language.WatchTower_Dialog.From4To6Levels, 13, 15), castleLocationLevels, castleLevels.Count));
		castleLevels.Add(new LocationLevelsModel(16, 18, string.Format(Language.WatchTower_Dialog.From4To6Levels, 16, 18), castleLocationLevels, castleLevels.Count));
		castleLevels.Add(new LocationLevelsModel(19, 21, string.Format(Language.WatchTower_Dialog.From4To6Levels, 19, 21), castleLocationLevels, castleLevels.Count));
		castleLevels.Add(new LocationLevelsModel(22, 26, string.Format(Language.WatchTower_Dialog.From4To6Levels, 22, 26), castleLocationLevels, castleLevels.Count));

		AddFilter(new LocationTypesModel(Language.Stronghold_Dialog.City, new List<Braredex.Vikings.Server.API.Dictionary.LocationType> { Braredex.Vikings.Server.API.Dictionary.LocationType.City }, 0), castleLocationLevels);
		AddFilter(new LocationTypesModel(Language.Locations.Name[7].Value, new List<Braredex.Vikings.Server.API.Dictionary.LocationType> { Braredex.Vikings.Server.API.Dictionary.LocationType.Wells }, 1), locationLevels);
		AddFilter(new LocationTypesModel(Language.Locations.Name[9].Value, new List<Braredex.Vikings.Server.API.Dictionary.LocationType> { Braredex.Vikings.Server.API.Dictionary.LocationType.Hill }, 2), locationLevels);
		AddFilter(new LocationTypesModel(Language.Locations.Name[19].Value, new List<Braredex.Vikings.Server.API.Dictionary.LocationType> { Braredex.Vikings.Server.API.Dictionary.LocationType.Beach }, 3), locationLevels);
		AddFilter(new LocationTypesModel(Language.Locations.Name[6].Value, new List<Braredex.Vikings.Server.API.Dictionary.LocationType> { Braredex.Vikings.Server.API.Dictionary.LocationType.Port }, 4), locationLevels);
		AddFilter(new LocationTypesModel(Language.Locations.Name[8].Value, new List<Braredex.Vikings.Server.API.Dictionary.LocationType> { Braredex.Vikings.Server.API.Dictionary.LocationType.BrokenShip }, 5), locationLevels);
		AddFilter(new LocationTypesModel(Language.Locations.Name[5].Value, new List<Braredex.Vikings.Server.API.Dictionary.LocationType> { Braredex.Vikings.Server.API.Dictionary.LocationType.Tower }, 6), locationLevels);
		AddFilter(new LocationTypesModel(Language.Locations.Name[4].Value, new List<Braredex.Vikings.Server.API.Dictionary.LocationType> { Braredex.Vikings.Server.API.Dictionary.LocationType.Cave }, 7), locationLevels);
		AddFilter(new LocationTypesModel(Language.Locations.Name[11].Value, new List<Braredex.Vikings.Server.API.Dictionary.LocationType> { Braredex.Vikings.Server.API.Dictionary.LocationType.Monsters }, 8), locationLevels);
		// One type groups six location kinds, so a single request asks the server for all of them.
		AddFilter(new LocationTypesModel(Language.Locations.Name[14].Value, new List<Braredex.Vikings.Server.API.Dictionary.LocationType> { Braredex.Vikings.Server.API.Dictionary.LocationType.ReliquaryNephelai
									   , Braredex.Vikings.Server.API.Dictionary.LocationType.TombsOfDeath
									   , Braredex.Vikings.Server.API.Dictionary.LocationType.CaveKtulhu
									   , Braredex.Vikings.Server.API.Dictionary.LocationType.ChamberOfRebirth
									   , Braredex.Vikings.Server.API.Dictionary.LocationType.DungeonGeka
									   , Braredex.Vikings.Server.API.Dictionary.LocationType.CaveOfLight
								   }, 9), locationLevels);
	}

	void AddFilter(LocationTypesModel locations, LocationsLevelsGroupsModel levels)
	{
		Filters.Add(locations, levels);
	}

	private void FilterViewLocationClickEvent()
	{
		var data = new PanelData();
		// The picker gets every type model from Filters, plus the active one so it can mark it
		// selected.
		var locations = Filters.Select(item => item.Key).ToList();
		data.Set("ActiveLocation", ActiveLocations);
		data.Set("AllLocations", locations);
		data.Set("Filter", _filterView);
		SoundManager.Instance.PlaySoundByName("click_base", false, string.Empty);
		PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<SelectBuildingTypeDialog>(), data);
	}

	private void FilterViewLevelClickEvent()
	{
		var data = new PanelData();

		// The level picker needs only the active level, since it reads the sibling levels from
		// that level's group.
		data.Set("ActiveLevels", ActiveLevels);
		data.Set("Filter", _filterView);
		SoundManager.Instance.PlaySoundByName("click_base", false, string.Empty);
		PanelManager.Instance.OpenPanel(typeof(SelectBuildingLevelDialog), data);
	}

	#endregion
}
