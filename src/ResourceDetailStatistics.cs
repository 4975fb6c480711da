/*
 * Builds the scrolling statistics panel for one resource of the current city, chosen by the
 * ResourceType field. FillStatistics runs the base setup and then adds groups to _scroll in a
 * fixed order: stock and capacity, production bonuses, food-only consumption cuts, producing
 * buildings, food-only army upkeep, and lifetime produced and spent totals. Each group comes from
 * CreateGroup and is filled with heads and value rows. Two static tables map each resource to the
 * statistic ids read by the produced and spent sections. The switch helpers at the end map the
 * resource to the building, bonus, boost, hero-skill, research and character types used by the
 * other sections.
 */
using System;
using System.Collections.Generic;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using Assets.Core.Scripts.NGUIScripts.Dynamic.Controls.BuildingPanel.Castle;
using Assets.Core.Scripts.NGUIScripts.Dynamic.Controls.BuildingPanel.Castle.Statistics;
using UnityEngine;

/// <summary>
/// ResourceType must be set before FillStatistics or GetCaption runs, because every row label,
/// lookup and table entry is chosen from it.
/// </summary>
public class ResourceDetailStatistics : StatisticDetails
{
	/// <summary>
	/// Only Food, Wood, Stone, Metal and Silver have entries in the two static tables, so any other
	/// value makes the Dictionary indexer in CreateResourcesProduction throw KeyNotFoundException.
	/// </summary>
	public ResourceType ResourceType;

	/// <summary>
	/// Holds one resource's statistic ids for the spent section, one field per row that
	/// CreateResourcesUsed builds.
	/// </summary>
	private class UsedInfo
	{
		public StatisticType Used;
		public StatisticType Buildings;
		public StatisticType Train;
		public StatisticType MilitarySupply;
		public StatisticType Research;
		public StatisticType Sended;
		public StatisticType LostTown;

		public UsedInfo(StatisticType used, StatisticType buildings, StatisticType train, StatisticType militarySupply, StatisticType research, StatisticType sended, StatisticType lostTown)
		{
			Used = used;
			Buildings = buildings;
			Train = train;
			MilitarySupply = militarySupply;
			Research = research;
			Sended = sended;
			LostTown = lostTown;
		}
	}

	/// <summary>
	/// Holds one resource's statistic ids for the produced section, one field per row that
	/// CreateResourcesProduction builds.
	/// </summary>
	public class ProductionInfo
	{
		public StatisticType Production;
		public StatisticType ProductionTown;
		public StatisticType ProductionLocations;
		public StatisticType Tasks;
		public StatisticType Quest;
		public StatisticType Recieved;
		public StatisticType GrabTown;

		public ProductionInfo(StatisticType production, StatisticType productionTown, StatisticType productionLocations, StatisticType tasks, StatisticType quest, StatisticType recieved, StatisticType grabTown)
		{
			Production = production;
			ProductionTown = productionTown;
			ProductionLocations = productionLocations;
			Tasks = tasks;
			Quest = quest;
			Recieved = recieved;
			GrabTown = grabTown;
		}
	}

	/// <summary>
	/// Maps each resource to its ProductionInfo. CreateResourcesProduction passes each field to
	/// GetStatisticValue.
	/// </summary>
	private static Dictionary<ResourceType, ProductionInfo> productionInfos = new Dictionary<ResourceType, ProductionInfo>
	{
		{ResourceType.Food, new ProductionInfo((StatisticType) 44, (StatisticType) 54, (StatisticType) 59, (StatisticType) 183, (StatisticType) 182, (StatisticType) 111, (StatisticType) 64)},
		{ResourceType.Wood, new ProductionInfo((StatisticType) 43, (StatisticType) 53, (StatisticType) 58, (StatisticType) 192, (StatisticType) 191, (StatisticType) 110, (StatisticType) 63)},
		{ResourceType.Stone, new ProductionInfo((StatisticType) 42, (StatisticType) 52, (StatisticType) 57, (StatisticType) 200, (StatisticType) 199, (StatisticType) 109, (StatisticType) 62)},
		{ResourceType.Metal, new ProductionInfo((StatisticType) 45, (StatisticType) 55, (StatisticType) 60, (StatisticType) 196, (StatisticType) 195, (StatisticType) 112, (StatisticType) 65)},
		{ResourceType.Silver, new ProductionInfo((StatisticType) 46, (StatisticType) 56, (StatisticType) 61, (StatisticType) 188, (StatisticType) 187, (StatisticType) 113, (StatisticType) 66)}
	};

	/// <summary>
	/// Maps each resource to its UsedInfo. MilitarySupply is nonzero only for Food, and
	/// CreateResourcesUsed leaves out that row whenever the id is zero.
	/// </summary>
	private static Dictionary<ResourceType, UsedInfo> usedInfos = new Dictionary<ResourceType, UsedInfo>
	{
		{ResourceType.Food, new UsedInfo((StatisticType) 49, (StatisticType) 184, (StatisticType) 185, (StatisticType) 186, (StatisticType) 212, (StatisticType) 106, (StatisticType) 69)},
		{ResourceType.Wood, new UsedInfo((StatisticType) 48, (StatisticType) 193, (StatisticType) 194, (StatisticType) 0, (StatisticType) 215, (StatisticType) 105, (StatisticType) 68)},
		{ResourceType.Stone, new UsedInfo((StatisticType) 47, (StatisticType) 201, (StatisticType) 202, (StatisticType) 0, (StatisticType) 213, (StatisticType) 104, (StatisticType) 67)},
		{ResourceType.Metal, new UsedInfo((StatisticType) 50, (StatisticType) 197, (StatisticType) 198, (StatisticType) 0, (StatisticType) 214, (StatisticType) 107, (StatisticType) 70)},
		{ResourceType.Silver, new UsedInfo((StatisticType) 51, (StatisticType) 189, (StatisticType) 190, (StatisticType) 0, (StatisticType) 216, (StatisticType) 108, (StatisticType) 71)}
	};

	/// <summary>
	/// The order of calls sets the top-to-bottom order of groups in the scroll view, because each
	/// helper appends to _scroll as it runs.
	/// </summary>
	public override void FillStatistics()
	{
		// The base setup runs before any group is added.
		base.FillStatistics();

		CreateCommonResouresGroup();
		CreateBoostStatistics();

		// Only food gets the consumption-reduction group, placed between the bonus group and the
		// buildings group.
		if (ResourceType == ResourceType.Food)
			CreateUsageReduceStatistics();

		CreateBuildingsStatistics();
		CreateUnitsStatistics();
		CreateResourcesProduction();
		CreateResourcesUsed();

		// The spacer goes last so it sits below every group. CheckVisibility and _scroll.Update
		// then run once all children exist.
		_scroll.AddChild(new VBorderSpacingControl(3));
		CheckVisibility();
		_scroll.Update();
	}

	/// <summary>
	/// The caption comes from the resource type alone, so it is valid before FillStatistics runs.
	/// </summary>
	public override string GetCaption()
	{
		return ResourcesHalper.GetTitleText(ResourceType);
	}

	/// <summary>
	/// Adds the hourly-gain head above the group, then fills the group with the food split, stock,
	/// the producing building's capacity and the storage capacity when present.
	/// </summary>
	private void CreateCommonResouresGroup()
	{
		ValueInfo info = ValueInfo.SimplePositive;
		int gain = CoreBase.Game.User.CurrentCity.Resources[ResourceType].GainHour;
		CreateResourceHead(Language.Stronghold_Statistics_AnyResourse_Screen.ProductionPerHourStatistics, gain, info);

		DetailTownStatisticsGroup group = CreateGroup();
		if (ResourceType == ResourceType.Food)
		{
			// For food, the production row is gain plus army upkeep, and the consumption row is
			// minus the upkeep. With gain 500 and UnitsGainHour 200, the rows read 700 and -200,
			// which add up to the 500 in the head.
			int foodConsumptionByUnits = CoreBase.Game.User.CurrentCity.Resources[ResourceType].UnitsGainHour;
			double rsCount = Math.Round((double)gain + foodConsumptionByUnits);
			CreateValue(group, Language.Stronghold_Statistics_AnyResourse_Screen.ProductionPerHour, rsCount, info);
			CreateValue(group, Language.Stronghold_Statistics_AnyResourse_Screen.ConsumptionOfFoodByArmy, -foodConsumptionByUnits, info);
		}
		// Floor keeps a fractional stock from being shown rounded up. For example, 99.8 is shown
		// as 99.
		CreateValue(group, Language.Stronghold_Statistics_AnyResourse_Screen.InStock, Math.Floor(CoreBase.Game.User.CurrentCity.Resources[ResourceType].Value), info);
		DictionaryInfo.BuildingType type = GetBuildingTypeResources(ResourceType);
		// Capacity is read through the producing building type for this resource. The label joins
		// the Capacity text with that building's name.
		BuildingValue(type, GetBuildingBonusTypeCapacity(ResourceType), group, info, string.Format("{0}: {1}", Language.Stronghold_Statistics_AnyResourse_Screen.Capacity, Language.Buildings.Name[DataHelper.GetBuildingInfo(type, CityType.City).Id]), 0, true);

		// Reads the Storage building's bonus for this resource's capacity type. The row is added
		// only when that bonus is positive.
		double storageCapacity = DataHelper.GetBuildingBonusType(Data.CityId, DictionaryInfo.BuildingType.Storage, 
			GetBuildingBonusTypeResourceCapacity(ResourceType));
		if (storageCapacity > 0)
		{
			// The hero skill value is a percentage added on top. For example, 10000 with a 20
			// skill gives 10000 × 1.2 = 12000.
			storageCapacity *= 1 + DataHelper.GetHeroBonusValue(HeroSkillsType.ResourceCapacity) * 0.01;
			CreateValue(group, string.Format("{0}: {1}", Language.Stronghold_Statistics_AnyResourse_Screen.Capacity, Language.Buildings.Name[DataHelper.GetBuildingInfo(DictionaryInfo.BuildingType.Storage, CityType.City).Id]), storageCapacity, info);
		}
	
	}

	/// <summary>
	/// Threads a running total through every helper. Each call may add a row, adds its share and
	/// returns the new total, so the order of calls is both the row order and the summing order.
	/// </summary>
	private void CreateBoostStatistics()
	{
		DetailTownStatisticsGroup group = CreateGroup();
		double value = 0;
		ValueInfo info = ValueInfo.PersentPositiveWithSign;

		// Food gets its own head caption, and other resources get the generic bonuses caption.
		DetailTownStatisticHead head = CreateHead(group,
		                                          ResourceType == ResourceType.Food
		                                          	? Language.NewStrongholdStatistics.IncreasedFoodProduction
		                                          	: Language.Stronghold_Statistics_AnyResourse_Screen.Bonuses);
		value = ItemValue(GetBoostType(ResourceType), group, info, value);
		value = ItemValue(BoostType.ResourceProduction, group, info, value);
		value = CitySkinValue(BoostType.ResourceProductionSkin, group, info, value);
		value = HeroSkillValues(GetHeroSkillsType(ResourceType), group, info, value);
		value = HeroSkillValues(HeroSkillsType.IncreasedProduction, group, info, value);
		value = ResearchValue(GetResearchType(ResourceType), group, info, value);
		value = ResearchValue(ResearchType.WildernessHarvesting, group, info, value);
		value = ArmorValues(GetCharacterType(ResourceType), group, info, value);
		value = DignityValue(BoostType.ResourceProductionBoard, group, info, value);
		value = DignityValue(BoostType.MilitarySupplyConsumptionBoard, group, info, value, false);
		// The offence-consumption board applies only to food, and the two metal boards apply only
		// to metal. Each is added to the same running total.
		if (ResourceType == ResourceType.Food)
			value = DignityValue(BoostType.OffenceConsumptionBoard, group, info, value, false);
		if (ResourceType == ResourceType.Metal)
		{
			value = DignityValue(BoostType.HospitalMetalConsumptionBoard, group, info, value);
			value = DignityValue(BoostType.ReducedDistrictMetalConsumptionBoard, group, info, value, false);
		}
		value = VipValue(GetBoostTypeVip(ResourceType), group, info, value);
		// The head value is set last, because it shows the total gathered from all rows above it.
		head.Value = FormatValue(value, info);
	}
	
	/// <summary>
	/// Builds the food consumption-reduction group with the same running-total pattern as
	/// CreateBoostStatistics. FillStatistics calls it only for food, so the inner Food checks
	/// always pass on that path.
	/// </summary>
	private void CreateUsageReduceStatistics()
	{
		DetailTownStatisticsGroup group = CreateGroup();
		double value = 0;
		ValueInfo info = ValueInfo.PersentPositiveWithSign;

		DetailTownStatisticHead head = CreateHead(group,
		                                          Language.NewStrongholdStatistics.DecreasedFoodConsumption);
		value = ItemValue(BoostType.OffenceAndDefenceConsumption, group, info, value);
		if (ResourceType == ResourceType.Food)
		value = HeroSkillValues(HeroSkillsType.AttackAndDefenceCost, group, info, value);
		if (ResourceType == ResourceType.Food)
		value = VipValue(BoostType.MarketFoodConsumptionBoard, group, info, value);
		// The head shows the summed percentage of the three sources above.
		head.Value = FormatValue(value, info);
	}
	
	/// <summary>
	/// Lists every building in the current city whose type is this resource's producing building
	/// type, with its hourly output and level.
	/// </summary>
	private void CreateBuildingsStatistics()
	{
		var group = CreateGroup();
		ValueInfo info = ValueInfo.SimplePositive;
		CreateHead(group, Language.Stronghold_Statistics_AnyResourse_Screen.Constructions);

		DictionaryInfo.BuildingType type = GetBuildingTypeResources(ResourceType);
		CreateHead2(group, Language.Stronghold_Statistics_AnyResourse_Screen.Building, Language.Stronghold_Statistics_AnyResourse_Screen.Production, Language.Stronghold_Statistics_AnyResourse_Screen.Level);
		foreach (var item in CoreBase.Game.User.CurrentCity.Buildings)
		{
			DictionaryInfo.Building building = item.Value.Building;
			// Buildings of any other type are skipped, so a city without a matching building gets
			// only the two head rows.
			if (building.Type != type)
				continue;
			float rsHour = DataHelper.GetBuildingBonus(item.Value, GetBuildingBonusType(ResourceType));
			// The bonus value is multiplied by 3600 and rounded to a whole number. For example,
			// 0.25 becomes 900.
			rsHour = Mathf.RoundToInt(rsHour * 3600);
			CreateValue(group, Language.Buildings.Name[building.Id], rsHour, info, item.Value.Level.ToString());
		}
	}

	/// <summary>
	/// Adds a head with the total produced, then breakdown rows for city, locations, tasks, quests,
	/// received and stolen. Each label is formatted with the localized resource name.
	/// </summary>
	private void CreateResourcesProduction()
	{
		ProductionInfo info = productionInfos[ResourceType];
		var group = CreateGroup();

		CreateHead(group, string.Format(Language.Stronghold_Statistics_Looted_Screen.Produced, GetName(ResourceType)), 
		           GetStatisticValue(info.Production), ValueInfo.SimplePositive);
		CreateValue(group, string.Format(Language.Stronghold_Statistics_Looted_Screen.ProducedInPlayersCity, GetName(ResourceType)),
		            GetStatisticValue(info.ProductionTown), ValueInfo.SimplePositive);
		CreateValue(group, string.Format(Language.Stronghold_Statistics_Looted_Screen.ProducedResourceInResourceLocations, GetName(ResourceType)),
		            GetStatisticValue(info.ProductionLocations), ValueInfo.SimplePositive);
		// ResourcesStatList entries 1 to 3 are used for production rows here, and entries 4 to 9
		// for the spent rows in CreateResourcesUsed.
		CreateValue(group, string.Format(Language.NewStrongholdStatistics.ResourcesStatList[1], GetName(ResourceType)),
		            GetStatisticValue(info.Tasks), ValueInfo.SimplePositive);
		CreateValue(group, string.Format(Language.NewStrongholdStatistics.ResourcesStatList[2], GetName(ResourceType)),
		            GetStatisticValue(info.Quest), ValueInfo.SimplePositive);
		CreateValue(group, string.Format(Language.NewStrongholdStatistics.ResourcesStatList[3], GetName(ResourceType)),
		            GetStatisticValue(info.Recieved), ValueInfo.SimplePositive);
		CreateValue(group, string.Format(Language.Stronghold_Statistics_Looted_Screen.StolenFromCitiesOfOtherPlayers, GetName(ResourceType)),
		            GetStatisticValue(info.GrabTown), ValueInfo.SimplePositive);
	
	}

	/// <summary>
	/// Adds a head with the total spent, then rows for buildings, training, military supply,
	/// research, sent and lost amounts, in that order.
	/// </summary>
	private void CreateResourcesUsed()
	{
		UsedInfo info = usedInfos[ResourceType];
		var group = CreateGroup();

		CreateHead(group, string.Format(Language.Stronghold_Statistics_Looted_Screen.Spent, GetName(ResourceType)),
		           GetStatisticValue(info.Used), ValueInfo.SimplePositive);
		CreateValue(group, string.Format(Language.NewStrongholdStatistics.ResourcesStatList[4], GetName(ResourceType)),
		            GetStatisticValue(info.Buildings), ValueInfo.SimplePositive);
		CreateValue(group, string.Format(Language.NewStrongholdStatistics.ResourcesStatList[5], GetName(ResourceType)),
		            GetStatisticValue(info.Train), ValueInfo.SimplePositive);
		// A zero id marks a resource without a military-supply statistic. For every resource
		// except food the row is left out, and the later rows move up.
		if (info.MilitarySupply != 0)
			CreateValue(group, string.Format(Language.NewStrongholdStatistics.ResourcesStatList[6], GetName(ResourceType)),
			            GetStatisticValue(info.MilitarySupply), ValueInfo.SimplePositive);


		CreateValue(group, string.Format(Language.NewStrongholdStatistics.ResourcesStatList[7], GetName(ResourceType)),
		            GetStatisticValue(info.Research), ValueInfo.SimplePositive);
		CreateValue(group, string.Format(Language.NewStrongholdStatistics.ResourcesStatList[8], GetName(ResourceType)),
		            GetStatisticValue(info.Sended), ValueInfo.SimplePositive);
		CreateValue(group, string.Format(Language.NewStrongholdStatistics.ResourcesStatList[9], GetName(ResourceType)),
		            GetStatisticValue(info.LostTown), ValueInfo.SimplePositive);


	}

	/// <summary>
	/// Gives the localized resource name used to fill the {0} slot of the produced and spent
	/// labels.
	/// </summary>
	private static string GetName(ResourceType type)
	{
		switch (type)
		{
			case ResourceType.Food:
				return Language.Stronghold_Statistics_Looted_Screen.Food;
			case ResourceType.Wood:
				return Language.Stronghold_Statistics_Looted_Screen.Wood;
			case ResourceType.Stone:
				return Language.Stronghold_Statistics_Looted_Screen.Stone;
			case ResourceType.Silver:
				return Language.Stronghold_Statistics_Looted_Screen.Silver;
			case ResourceType.Metal:
				return Language.Stronghold_Statistics_Looted_Screen.Metal;
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// Resolves the resource head through IoCSetup with the resource type, caption and NGUI
	/// colour-tagged value text, then appends it directly to _scroll instead of to a group.
	/// Negative values get the first colour code and all others get the second.
	/// </summary>
	protected DetailTownStatisticHeadResource CreateResourceHead(string caption,double value, ValueInfo valueInfo)
	{
		var head = IoCSetup.Resolve<DetailTownStatisticHeadResource>(
												ResourceType,
			                                    caption,
			                                    
			                                    string.Format("[{0}]{1}[-]", value < 0 ? "8e0802" : "553615", valueInfo.ToString(value)));
		_scroll.AddChild(head);
		return head;
	}

	/// <summary>
	/// Food only. Adds a head with minus UnitsGainHour, then one row per unit type in the
	/// dictionary that the current city has any of.
	/// </summary>
	private void CreateUnitsStatistics()
	{
		if (ResourceType != ResourceType.Food)
			return;

		var group = CreateGroup();
		ValueInfo info = ValueInfo.SimplePositive;
		CreateHead(group, Language.Stronghold_Statistics_AnyResourse_Screen.FoodConsumption, -CoreBase.Game.User.CurrentCity.Resources[ResourceType].UnitsGainHour, info);

		CreateHead2(group, Language.Stronghold_Statistics_AnyResourse_Screen.TypeOfWarriors, Language.Stronghold_Statistics_AnyResourse_Screen.Consumption, Language.Stronghold_Statistics_AnyResourse_Screen.Number);
		foreach (var unit in CoreBase.Game.Dictionary.Units)
		{
			
			int unitsCount = DataHelper.GetAllUnitsCount(unit.Value.Id, CoreBase.Game.User.CurrentCityId);

			// Unit types with no units in the city get no row.
			if (unitsCount == 0)
				continue;

			float reduseValue = GetUnitCunsumptionReduceValue();
			// Upkeep is scaled by the remaining share after reductions and by 3600, then rounded.
			// For example, 100 units with upkeep 0.001 and a 0.25 reduction give 100 × 0.001 ×
			// 0.75 × 3600 = 270, shown as -270.
			int unitFoodConsumptionByHour = Mathf.RoundToInt(unitsCount * unit.Value.Upkeep * (1 - reduseValue) * 3600f);

			CreateValue(group, unit.Value.Name, -unitFoodConsumptionByHour, info, Helper.FormatNumberWithSeparator(unitsCount, ","));
			
		}
	
	}

	/// <summary>
	/// Adds the board boost and hero skill percentages as fractions. For example, 30 and 20 give
	/// 0.5.
	/// </summary>
	private float GetUnitCunsumptionReduceValue()
	{
		float result = 0;
		result += DataHelper.GetBoostBonus(BoostType.MarketFoodConsumptionBoard)*0.01f;
		result += DataHelper.GetHeroBonusValue(HeroSkillsType.AttackAndDefenceCost)*0.01f;
		// The cap at 1 keeps the factor (1 - result) in CreateUnitsStatistics from going negative.
		// For example, 80 and 40 give 1.2, which is capped to 1, and upkeep then shows 0.
		result = Mathf.Min(result, 1);
		return result;
	}

	/// <summary>
	/// Maps each resource to its producing building type, where Silver maps to Manor.
	/// CreateCommonResouresGroup and CreateBuildingsStatistics both use this type.
	/// </summary>
	protected static DictionaryInfo.BuildingType GetBuildingTypeResources(ResourceType type)
	{
		switch (type)
		{
			case ResourceType.Food:
				return DictionaryInfo.BuildingType.Food;
			case ResourceType.Wood:
				return DictionaryInfo.BuildingType.Wood;
			case ResourceType.Stone:
				return DictionaryInfo.BuildingType.Stone;
			case ResourceType.Silver:
				return DictionaryInfo.BuildingType.Manor;
			case ResourceType.Metal:
				return DictionaryInfo.BuildingType.Metal;
			default:
				return DictionaryInfo.BuildingType.Undefined;
		}
	}
	/// <summary>
	/// Gives the per-building production bonus type that CreateBuildingsStatistics converts into an
	/// hourly figure.
	/// </summary>
	private static DictionaryInfo.BuildingBonusType GetBuildingBonusType(ResourceType type)
	{
		switch (type)
		{
			case ResourceType.Food:
				return DictionaryInfo.BuildingBonusType.FoodProductionHour;
			case ResourceType.Wood:
				return DictionaryInfo.BuildingBonusType.WoodProductionHour;
			case ResourceType.Stone:
				return DictionaryInfo.BuildingBonusType.StoneProductionHour;
			case ResourceType.Metal:
				return DictionaryInfo.BuildingBonusType.MetalProductionHour;
			case ResourceType.Silver:
				return DictionaryInfo.BuildingBonusType.SilverProductionHour;
			default:
				return DictionaryInfo.BuildingBonusType.Unknown;
		}
	}
	/// <summary>
	/// Gives the capacity bonus type of the producing building, used for the first capacity row in
	/// CreateCommonResouresGroup.
	/// </summary>
	protected static DictionaryInfo.BuildingBonusType GetBuildingBonusTypeCapacity(ResourceType type)
	{
		switch (type)
		{
			case ResourceType.Food:
				return DictionaryInfo.BuildingBonusType.FoodCapacity;
			case ResourceType.Metal:
				return DictionaryInfo.BuildingBonusType.MetalCapacity;
			case ResourceType.Stone:
				return DictionaryInfo.BuildingBonusType.StoneCapacity;
			case ResourceType.Wood:
				return DictionaryInfo.BuildingBonusType.WoodCapacity;
			case ResourceType.Silver:
				return DictionaryInfo.BuildingBonusType.SilverCapacity;
			default:
				return DictionaryInfo.BuildingBonusType.Unknown;
		}
	}

	/// <summary>
	/// Gives the capacity bonus type read from the Storage building, used for the second capacity
	/// row.
	/// </summary>
	protected static DictionaryInfo.BuildingBonusType GetBuildingBonusTypeResourceCapacity(ResourceType type)
	{
		switch (type)
		{
			case ResourceType.Food:
				return DictionaryInfo.BuildingBonusType.ResourceCapacityFood;
			case ResourceType.Metal:
				return DictionaryInfo.BuildingBonusType.ResourceCapacityMetal;
			case ResourceType.Stone:
				return DictionaryInfo.BuildingBonusType.ResourceCapacityStone;
			case ResourceType.Wood:
				return DictionaryInfo.BuildingBonusType.ResourceCapacityWood;
			case ResourceType.Silver:
				return DictionaryInfo.BuildingBonusType.ResourceCapacitySilver;
			default:
				return DictionaryInfo.BuildingBonusType.Unknown;
		}
	}

	/// <summary>
	/// Gives the resource-specific item boost, which is added before the general ResourceProduction
	/// boost in CreateBoostStatistics.
	/// </summary>
	private static BoostType GetBoostType(ResourceType type)
	{
		switch (type)
		{
			case ResourceType.Food:
				return BoostType.FoodProduction;
			case ResourceType.Wood:
				return BoostType.WoodProduction;
			case ResourceType.Stone:
				return BoostType.StoneProduction;
			case ResourceType.Metal:
				return BoostType.MetalProduction;
			case ResourceType.Silver:
				return BoostType.SilverProduction;
			default:
				return BoostType.Undefined;
		}
	}

	/// <summary>
	/// Gives the resource-specific board boost passed to VipValue, the last row added before the
	/// bonus head is set.
	/// </summary>
	private static BoostType GetBoostTypeVip(ResourceType type)
	{
		switch (type)
		{
			case ResourceType.Food:
				return BoostType.FoodProductionBoard;
			case ResourceType.Wood:
				return BoostType.WoodProductionBoard;
			case ResourceType.Stone:
				return BoostType.StoneProductionBoard;
			case ResourceType.Metal:
				return BoostType.MetalProductionBoard;
			case ResourceType.Silver:
				return BoostType.SilverProductionBoard;
			default:
				return BoostType.Undefined;
		}
	}

	/// <summary>
	/// Gives the resource-specific hero skill, which is read before the general IncreasedProduction
	/// skill.
	/// </summary>
	private static HeroSkillsType GetHeroSkillsType(ResourceType type)
	{
		switch (type)
		{
			case ResourceType.Food:
				return HeroSkillsType.FoodProduction;
			case ResourceType.Wood:
				return HeroSkillsType.WoodProduction;
			case ResourceType.Stone:
				return HeroSkillsType.StoneProduction;
			case ResourceType.Metal:
				return HeroSkillsType.MetalProduction;
			case ResourceType.Silver:
				return HeroSkillsType.SilverProduction;
			default:
				return HeroSkillsType.Undefined;
		}
	}

	/// <summary>
	/// Silver has no case here, so its research row is requested with ResearchType.Undefined.
	/// </summary>
	private static ResearchType GetResearchType(ResourceType type)
	{
		switch (type)
		{
			case ResourceType.Food:
				return ResearchType.FarmingImprovements;
			case ResourceType.Wood:
				return ResearchType.LumberHarvesting;
			case ResourceType.Stone:
				return ResearchType.QuarriesHarvesting;
			case ResourceType.Metal:
				return ResearchType.MineHarvesting;
			default:
				return ResearchType.Undefined;
		}
	}

	/// <summary>
	/// Gives the character type passed to ArmorValues for this resource's bonus row.
	/// </summary>
	private static CharacterType GetCharacterType(ResourceType type)
	{
		switch (type)
		{
			case ResourceType.Food:
				return CharacterType.Farming;
			case ResourceType.Silver:
				return CharacterType.Trading;
			case ResourceType.Wood:
				return CharacterType.WoodHarvesting;
			case ResourceType.Stone:
				return CharacterType.QuarriesHarvesting;
			case ResourceType.Metal:
				return CharacterType.MiningEnchantments;
			default:
				return CharacterType.Undefined;
		}
	}
}
