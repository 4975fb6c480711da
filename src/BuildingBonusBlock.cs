/*
 * Builds the list of bonus rows shown for one building. When the building set changes, it reads
 * from the bound data either a placed building with its level or a bare dictionary building. It
 * hides itself if there is nothing to show; otherwise it clears and refills its children. Rows
 * come from per-type bonus items, then experience and power rows while an upgrade remains, then
 * gift rows for the next level. The last row added loses its bottom line.
 */
using EZData;

public class BuildingBonusBlock : BonusBlock
{
	private readonly Property<bool> _privateBorderVisibilityProperty = new Property<bool>();

	public Property<bool> BorderVisibilityProperty
	{
		get { return _privateBorderVisibilityProperty; }
	}

	public bool BorderVisibility
	{
		get { return BorderVisibilityProperty.GetValue(); }
		set { BorderVisibilityProperty.SetValue(value); }
	}

	protected override void BuildingsUpdated()
	{
		base.BuildingsUpdated();
		
		if (Data == null || ParentPanel == null || ParentPanel.IsCleaning)
		{
			return;
		}

		DictionaryInfo.Building building;
		int level = 1;

		var buildingData = Data.Get<Data.BuildingData>("buildingData");
		if (buildingData != null)
		{
			// A building that is being demolished shows no bonus block at all.
			var destroingBuildingData = DataHelper.GetDestroyBuilding(buildingData.Key, Data.CityId);
			if (destroingBuildingData != null)
			{
				Visible = false;
				return;			
			}
			building = buildingData.Building;
			level = buildingData.Level;
		}
		else
		{
			building = Data.Get<DictionaryInfo.Building>("building");
		}

		if (building == null)
		{
			Visible = false;
			return;
		}

		var visible = FillBonuses(building, level);

		Visible = visible;
		
		Parent.Update();
	}

	private bool FillBonuses(DictionaryInfo.Building building, int level)
	{
		// Levels above the maximum are clamped. For example, level 12 of a 10-level building is
		// treated as level 10 and gets the maximum-level caption.
		if (level >= building.MaxLevel)
		{
			level = building.MaxLevel;
		}

		// Когда не существует данного уровня здания, значит уровень строительства еще не открыт
		if (!building.Levels.ContainsKey(level))
		{
			return false;
		}
		// Clearing happens only after the level check. On the early return above, the old rows
		// stay, but the caller hides the block.
		CleanChilds();
		var bonusesTypes = DataHelper.GetBuildingBonuses(building.Type, level, true);
		BonusBlockItem lastItem = null;
		if (bonusesTypes != null)
		{
			for (var i = 0; i < bonusesTypes.Count; i++)
			{
				var bonusType = bonusesTypes[i];

				// A type is listed if the current level has it or the next level adds it. For
				// example, at level 3 a bonus first granted at level 4 already appears.
				if (building.Levels[level].Bonuses.ContainsKey(bonusType))
				{
					lastItem = AddChild(IoCSetup.Resolve<BuildingBonusItem>(bonusType), -1) as BonusBlockItem;
				}
				else if ((level+1 <= building.MaxLevel) && building.Levels.ContainsKey(level + 1) && (building.Levels[level + 1].Bonuses.ContainsKey(bonusType)))
				{
					lastItem = AddChild(IoCSetup.Resolve<BuildingBonusItem>(bonusType), -1) as BonusBlockItem;				
				}
			}
		}
		
		BorderVisibility = true;

		if (level != building.MaxLevel)
		{
			Caption = Language.BuildingInfo.RewardImprove;
			AddChild(IoCSetup.Resolve<BuildingBonusItem>(DictionaryInfo.BuildingBonusType.Xp), -1);
			lastItem = AddChild(IoCSetup.Resolve<BuildingBonusItem>(DictionaryInfo.BuildingBonusType.Power), -1) as BuildingBonusItem;
		}
		else
		{
			Caption = Language.BuildingInfo.ReachedMaxLevelOfBuilding;
			if (building.Type == DictionaryInfo.BuildingType.Castle)
			{
				BorderVisibility = false;
			}
		}


		DictionaryInfo.BuildingLevel nextLevel;
		if (building.Levels.TryGetValue(level+1, out nextLevel))
		{
			if (nextLevel.BuildingPresents != null)
			{
				for (int i = 0; i < nextLevel.BuildingPresents.Count; i++)
				{
					lastItem = AddChild(new BuildingBonusPresentItem(nextLevel.BuildingPresents[i]), -1) as BonusBlockItem;
				}
			}
		}
			

		if (lastItem != null)
		{
			lastItem.BottomLineVisible = false;
		}

		return true;
	}
}
