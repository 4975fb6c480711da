/// <summary>
/// Base for the level picker: it adds one tile per entry of the active level's own group and marks
/// the active entry as selected, with spacing supplied by subclasses before and after. Clicking a
/// tile deactivates the selected one, passes the chosen level to the filter block taken from
/// PanelData and goes back one panel.
/// </summary>
public abstract class SelectBuildingLevelBlock : DynamicControl
{

	private SearchFilterElementControl _selectedTile;
	private readonly SentinelSearchFilterBlock _filter;
	private readonly LocationLevelsModel _activeLocations;
	protected SelectBuildingLevelBlock(PanelData data, string prefab) : base(prefab)
	{
		_activeLocations = data.Get<LocationLevelsModel>("ActiveLevels");
		_filter = data.Get<SentinelSearchFilterBlock>("Filter");
	}

	protected override void CreateControls()
	{
		base.CreateControls();

		BeforeSpacing();
		for (int i = 0; i < _activeLocations.LevelsGroup.Levels.Count; i++)
		{
			SearchFilterElementControl left;
			if (_activeLocations == _activeLocations.LevelsGroup.Levels[i])
			{
				left = new SearchFilterElementControl(_activeLocations, true);
				_selectedTile = left;
			}
			else
			{
				left = new SearchFilterElementControl(_activeLocations.LevelsGroup.Levels[i], false);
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
		// The model is cast with as, so any model that is not a LocationLevelsModel reaches
		// SelectLevel as null.
		_filter.SelectLevel(model as LocationLevelsModel);
		PanelManager.Back();
	}
}
