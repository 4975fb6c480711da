/*
 * Base for the location type picker, which SentinelSearchFilterController fills through the
 * "ActiveLocation", "AllLocations" and "Filter" PanelData keys. It adds one tile per type,
 * flagging the one equal to the active type, between spacing supplied by subclasses. A click
 * deactivates the flagged tile, hands the chosen type to the filter block and goes back one panel.
 */
using System.Collections.Generic;

public abstract class SelectBuildingTypeBlock : DynamicControl
{
	private SearchFilterElementControl _selectedTile;
	private readonly SentinelSearchFilterBlock _filter;
	private readonly LocationTypesModel _activeLocations;
	private readonly List<LocationTypesModel> _allLocations;

	protected SelectBuildingTypeBlock(PanelData data, string prefab) : base(prefab)
	{
		_activeLocations = data.Get<LocationTypesModel>("ActiveLocation");
		_allLocations = data.Get<List<LocationTypesModel>>("AllLocations");
		_filter = data.Get<SentinelSearchFilterBlock>("Filter");
	}

	protected override void CreateControls()
	{
		base.CreateControls();

		BeforeSpacing();
		for (int i = 0; i < _allLocations.Count; i++)
		{
			SearchFilterElementControl left;
			if (_activeLocations == _allLocations[i])
			{
				left = new SearchFilterElementControl(_activeLocations, true);
				_selectedTile = left;
			}
			else
			{
				left = new SearchFilterElementControl(_allLocations[i], false);
			}

			left.OnSearchFilterChange += OnSearchFilterChangeHandler;
			AddChild(left);
		}
		AfterSpacing();
	}

	protected abstract void BeforeSpacing();
	protected abstract void AfterSpacing();

	private void OnSearchFilterChangeHandler(SearchModel model)
	{
		if (_selectedTile != null)
		{
			_selectedTile.Deactivate();
		}
		// The as cast turns any model that is not a LocationTypesModel into null before it reaches
		// SelectLocation.
		_filter.SelectLocation(model as LocationTypesModel);
		PanelManager.Back();
	}
}
