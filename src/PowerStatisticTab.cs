/*
 * Builds the power tab of the town statistics: a caption with the user's total power, then one
 * group of three centred rows, two items per row, for buildings, forces, researches, hero, quests
 * and XP. Building, hero and research power are cumulative: every level from 1 up to the current
 * level adds its own Power entry from a dictionary level table. Army power instead multiplies each
 * unit's power by that unit's count in the current city. FillStatistics calls the base first and
 * then adds everything to the inherited _scroll inside one vertical layout.
 */
using System.Collections.Generic;
using Assets.Core.Scripts.NGUIScripts.Dynamic.Controls.BuildingPanel.Castle.Statistics;
using Braredex.Vikings.Server.API;

public class PowerStatisticTab : TownStatisticTab
{
	public PowerStatisticTab ()
	{
	}
	
	public override void FillStatistics ()
	{
		base.FillStatistics ();

		// Both flexible flags are set so the layout stretches to the scroll area and its children
		// stack vertically inside it.
		var verticalLayout = new DynamicControl (null);
		verticalLayout.IsFlexibleWidth = verticalLayout.IsFlexibleHeight = true;
		_scroll.AddChild (verticalLayout);
		
		// The total is read directly from the user rather than summed from the items built below.
		verticalLayout.AddChild (IoCSetup.Resolve<PowerTownStatisticsCaption> (0, Language.Stronghold_Statistics_Power_Screen.TotalPower, FormatValue (CoreBase.Game.User.Power)));

		verticalLayout.AddChild (CreateCommonStatistic ());
		// Trailing spacer so the last row is not flush with the scroll edge.
		verticalLayout.AddChild (new VBorderSpacingControl (3));
	}

	/// <summary>
	/// Each HorizontalLayout pairs two items into one centred row, and each row is added to the
	/// group before a new layout replaces it.
	/// </summary>
	private PowerTownStatisticsGroup CreateCommonStatistic ()
	{
		var group = IoCSetup.Resolve<PowerTownStatisticsGroup> ();

		var horLayout = new HorizontalLayout (HorizontalAnchor.Center, "LayoutControl");
		horLayout.AddChild (IoCSetup.Resolve<PowerTownStatisticsItem> (0, Language.Stronghold_Statistics_Power_Screen.Buildings, FormatValue (GetBuildingPower ()), "icon_60_zdania"));
		horLayout.AddChild (IoCSetup.Resolve<PowerTownStatisticsItem> (0, Language.Stronghold_Statistics_Power_Screen.Forces, FormatValue (GetArmyPower ()), "icon_16_number_of_units_in_training"));
		group.AddChild (horLayout);

		horLayout = new HorizontalLayout (HorizontalAnchor.Center, "LayoutControl");
		horLayout.AddChild (IoCSetup.Resolve<PowerTownStatisticsItem> (0, Language.Stronghold_Statistics_Power_Screen.Researches, FormatValue (GetResearchPower ()), "icon_46_znania"));
		horLayout.AddChild (IoCSetup.Resolve<PowerTownStatisticsItem> (0, Language.Stronghold_Statistics_Power_Screen.Hero, FormatValue (GetHeroPower ()), "icon_59_hero"));
		group.AddChild (horLayout);

		horLayout = new HorizontalLayout (HorizontalAnchor.Center, "LayoutControl");
		// Quest power is taken directly from the user; no level table is summed for it.
		horLayout.AddChild (IoCSetup.Resolve<PowerTownStatisticsItem> (0, Language.Stronghold_Statistics_Power_Screen.Quests, FormatValue (CoreBase.Game.User.QuestPower), "icon_78_catalog"));
		// The XP label comes from entry 31 of a statistics list in another dialog's strings, and
		// its value comes from GetStatisticValue rather than from a power table.
		horLayout.AddChild (IoCSetup.Resolve<PowerTownStatisticsItem> (0, (string)Language.Information_AboutOtherPlayers_Dialog.Statistics_List[31], FormatValue (GetStatisticValue (StatisticType.Xp)), "icon_01_xp"));
		group.AddChild (horLayout);

		return group;
	}

	/// <summary>
	/// Adds HeroLevels[1] through HeroLevels[level]; for example, at level 3 the result is the
	/// Power of entries 1, 2 and 3, and at level 0 the loop does not run and the result is 0.
	/// </summary>
	private static int GetHeroPower ()
	{
		int power = 0;
		for (int i = 1; i <= CoreBase.Game.User.CurrentCity.Hero.Level; i ++)
			power += CoreBase.Game.Dictionary.HeroLevels [i].Power;
		return power;
	}

	/// <summary>
	/// Null building entries are skipped; each other building adds the Power of levels 1 through
	/// its current level from its own level table.
	/// </summary>
	private static int GetBuildingPower ()
	{
		int power = 0;
		foreach (var building in CoreBase.Game.User.CurrentCity.Buildings)
		{
			var buildingData = building.Value;
			if (buildingData == null)
				continue;
			
			for (int i = 1; i <= buildingData.Level; i ++)
				power += buildingData.Building.Levels [i].Power;
		}

		return power;
	}

	/// <summary>
	/// Loops over every unit in the dictionary, not only the owned ones; a unit with a count of 0
	/// adds nothing, and the sum is kept in an int.
	/// </summary>
	private static int GetArmyPower ()
	{
		int power = 0;
		foreach (var unit in CoreBase.Game.Dictionary.Units)
		{
			power += unit.Value.Power * DataHelper.GetAllUnitsCount (unit.Value.Id, CoreBase.Game.User.CurrentCityId);
		}
		return power;
	}

	/// <summary>
	/// Returns a long, unlike the other sums. Only the current level is checked against the level
	/// table: if it is missing, the research is logged and skipped whole; lower levels are read by
	/// index without a check.
	/// </summary>
	private static long GetResearchPower ()
	{
		long power = 0;
		foreach (var research in CoreBase.Game.User.Research)
		{
			var researchInfo = CoreBase.Game.Dictionary.Research [research.Key];
			int level = research.Value;
			if (!researchInfo.Levels.ContainsKey (level))
			{
				CoreBase.Log ("No research: " + research.Key + " with level " + level);
				continue;
			}

			for (int i = 1; i <= level; i ++)
				power += researchInfo.Levels [i].Power;
		}
		return power;
	}
}
