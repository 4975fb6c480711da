/*
 * Builds the general military page of a stronghold statistics panel from the current city's
 * buildings, units and bonuses. FillStatistics calls one private builder per statistic. Each
 * builder creates a group with a head row and detail rows through helpers inherited from
 * StatisticDetails, then writes a total into the head. Count and capacity builders scale a
 * building's flat value by summed percentages, while percentage builders show the plain sum. All
 * data is read through the shared CoreBase.Game state, and base.FillStatistics must run before the
 * groups are built and the scroll is refreshed.
 */
using System;
using System.Collections.Generic;
using Assets.Core.Scripts.NGUIScripts.Dynamic.Controls;
using Assets.Core.Scripts.NGUIScripts.Dynamic.Controls.BuildingPanel.Castle.Statistics;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using DictionaryInfo;
using Data;
using Math = System.Math;

/// <summary>
/// One detail view of the statistics panel, supplying its caption and content. Every figure is read
/// from CoreBase.Game when FillStatistics runs, so the page shows the state at that moment.
/// </summary>
public class TotalMilitaryDetailStatistics : StatisticDetails
{
	public TotalMilitaryDetailStatistics()
	{
		
	}

	/// <summary>
	/// Builds every group by calling the builders one after another and then finishes the scroll
	/// container. Each builder is independent and shares no state with the others, apart from the
	/// inherited helpers and _scroll.
	/// </summary>
	public override void FillStatistics()
	{
		// Runs before any group is created, so whatever setup the base class does is in place when
		// CreateGroup is first called here.
		base.FillStatistics();

		CreateUnitCountsStatistics();
		CreateTrainCountStatistics();
		CreateMarchTroopStatistics();
		CreateReinforcementsStatistics();
		CreateAssaultStatistics();
		CreateTrainingSpeedStatistics();
		CreateTrainingCostStatistics();
		CreateMarchCountStatistics();
		CreateMarchSpeedStatistics();
		CreateMarchLoadStatistics();
		CreateMiningResourcesStatistics();
		CreateMiningGoldStatistics();
		CreateHospitalStatistics();
		CreateRecoverStatistics();
		CreateResurrectionStatistics();
		CreateTrainGoldStatistics();
		CreateEnemyDefenceStatistics();
		CreateEnemyAttackStatistics();
		CreateEnemyHealthStatistics();
		CreateAssaultAttackStatistics();

		// The spacer, CheckVisibility and _scroll.Update run once, only after the last group
		// exists, so they act on the full set of rows.
		_scroll.AddChild(new VBorderSpacingControl(3), -1);
		CheckVisibility();
		_scroll.Update();
	}

	public override string GetCaption()
	{
		return Language.NewStrongholdStatistics.generalInfo;
	}


	/// <summary>
	/// Lists every unit type the current city holds, one row each, with the total warrior count in
	/// the head.
	/// </summary>
	private void CreateUnitCountsStatistics()
	{
		DetailTownStatisticsGroup group = CreateGroup();

		ValueInfo valueInfoType = ValueInfo.SimplePositive;

		DetailTownStatisticHead head = CreateHead(group, Language.NewStrongholdStatistics.TotalNumberWarriors);

		int sum = 0;
		// Walks the whole unit dictionary, not only the city's units. The count for each unit is
		// looked up by unit id and the current city id.
		foreach (var unit in CoreBase.Game.Dictionary.Units)
		{
			int unitCount = DataHelper.GetAllUnitsCount(unit.Value.Id, CoreBase.Game.User.CurrentCityId);
			// Units with a count of zero get no row and add nothing to the sum. A city with no
			// troops therefore shows an empty group with a head of 0.
			if (unitCount == 0)
				continue;

			sum += unitCount;
			CreateValue(group, unit.Value.Name, unitCount, valueInfoType);
		}
		// The head shows the plain sum of the rows. For example, rows of 120 and 30 give 150.
		head.Value = FormatValue(sum, valueInfoType);
	}
	/// <summary>
	/// Training batch size is a flat Barracks value scaled by the research and hero-skill
	/// percentages added together.
	/// </summary>
	private void CreateTrainCountStatistics()
	{
		DetailTownStatisticsGroup group = CreateGroup();
		double value = 0;
		double sumPercent = 0;
		ValueInfo valueInfoType = ValueInfo.SimplePositive;

		DetailTownStatisticHead head = CreateHead(group, LanguageHelper.GetDescriptionByBuildingBonusType(BuildingBonusType.NumberOfUnitsInTraining));
		// Each helper receives the running value and returns the new one. The result has to be
		// assigned back, or that source's contribution is lost from the total.
		value = BuildingValue(BuildingType.Barracks, BuildingBonusType.NumberOfUnitsInTraining, group, valueInfoType, value, true);
		sumPercent = ResearchValue(ResearchType.EliteInstructionForTroopTraining, group, ValueInfo.PersentPositiveWithSign, sumPercent, true);
		sumPercent = HeroSkillValues(HeroSkillsType.NumberTroopsRaisedInTraining, group, ValueInfo.PersentPositiveWithSign, sumPercent, true);
		// For example, a Barracks value of 200 with +10% from research and +15% from hero skills
		// gives 200 × (1 + 25/100) = 250. No rounding is applied here, unlike the assault builder.
		head.Value = FormatValue(value * (1 + sumPercent / 100), valueInfoType);
	}
	/// <summary>
	/// Same base-times-percentage pattern as training: a flat CommandCenter value, with item boosts
	/// and VIP boosts summed as percentages.
	/// </summary>
	private void CreateMarchTroopStatistics()
	{
		DetailTownStatisticsGroup group = CreateGroup();
		double value = 0;
		double sumPercent = 0;
		ValueInfo valueInfoType = ValueInfo.SimplePositive;

		DetailTownStatisticHead head = CreateHead(group, LanguageHelper.GetDescriptionByBuildingBonusType(BuildingBonusType.UnitsInMarch));
		value = BuildingValue(BuildingType.CommandCenter, BuildingBonusType.UnitsInMarch, group, valueInfoType, value, true);
		sumPercent = ItemValue(BoostType.UnitsInMarch, group, ValueInfo.PersentPositiveWithSign, sumPercent, true);
		sumPercent = VipValue(BoostType.VipSkillUnitsInMarch, group, ValueInfo.PersentPositiveWithSign, sumPercent, true);
		head.Value = FormatValue(value * (1 + sumPercent / 100), valueInfoType);
	}
	/// <summary>
	/// Only the Embassy's flat value contributes. sumPercent stays 0, so the multiplier is 1 and
	/// the head equals the building value.
	/// </summary>
	private void CreateReinforcementsStatistics()
	{
		DetailTownStatisticsGroup group = CreateGroup();
		double value = 0;
		double sumPercent = 0;
		ValueInfo valueInfoType = ValueInfo.SimplePositive;

		DetailTownStatisticHead head = CreateHead(group, LanguageHelper.GetDescriptionByBuildingBonusType(BuildingBonusType.MaxNumberOfReinforcements));
		value = BuildingValue(BuildingType.Embassy, BuildingBonusType.MaxNumberOfReinforcements, group, valueInfoType, value, true);
		head.Value = FormatValue(value * (1 + sumPercent / 100), valueInfoType);
	}
	/// <summary>
	/// Warriors per onslaught use the MilitaryBlock base scaled by research and hero-skill
	/// percentages, and the product is rounded up.
	/// </summary>
	private void CreateAssaultStatistics()
	{
		DetailTownStatisticsGroup group = CreateGroup();
		double value = 0;
		double sumPercent = 0;
		ValueInfo valueInfoType = ValueInfo.SimplePositive;
		ValueInfo percentValueInfoType = ValueInfo.PersentPositiveWithSign;

		DetailTownStatisticHead head = CreateHead(group, Language.NewStrongholdStatistics.NumberWarriorsInOnslaught);
		value = BuildingValue(BuildingType.MilitaryBlock, BuildingBonusType.AssaultMaxUnits, group, valueInfoType, value, true);
		sumPercent = ResearchValue(ResearchType.AssaultCapacity, group, percentValueInfoType, sumPercent, true);
		sumPercent = HeroSkillValues(HeroSkillsType.AssaultTroopNumbers, group, percentValueInfoType, sumPercent, true);
		// Math.Ceiling keeps the head whole whenever the percentage leaves a fraction. For
		// example, 333 × (1 + 12.5/100) = 374.625 is shown as 375.
		head.Value = FormatValue(Math.Ceiling(value * (1 + sumPercent / 100)), valueInfoType);
	}
	/// <summary>
	/// A pure percentage statistic with no flat base. A Manor building bonus, three research types,
	/// hero skill, armor, item, dignity, competition and city-skin sources are all added into one
	/// percent sum.
	/// </summary>
	private void CreateTrainingSpeedStatistics()
	{
		DetailTownStatisticsGroup group = CreateGroup();
		double sumPercent = 0;
		ValueInfo percentValueInfoType = ValueInfo.PersentPositiveWithSign;

		DetailTownStatisticHead head = CreateHead(group, Language.NewStrongholdStatistics.TrainingSpeed);
		// The building helper is called with the percent format here, so the Manor's bonus enters
		// the sum as a percentage rather than a count.
		sumPercent = BuildingValue(BuildingType.Manor, BuildingBonusType.UnitsTrainingSpeedUp, group, percentValueInfoType, sumPercent, true);
		sumPercent = ResearchValue(ResearchType.SpeedBonusWhenTrainingUnits, group, percentValueInfoType, sumPercent, true);
		sumPercent = ResearchValue(ResearchType.GoldReductionInTrainingCost, group, percentValueInfoType, sumPercent, true);
		sumPercent = ResearchValue(ResearchType.GoldTrainingReduction, group, percentValueInfoType, sumPercent, true);
		sumPercent = HeroSkillValues(HeroSkillsType.SpeedTroopTraining, group, percentValueInfoType, sumPercent, true);
		sumPercent = ArmorValues(CharacterType.HorizonOff, group, percentValueInfoType, sumPercent, true);
		sumPercent = ItemValue(BoostType.TrainingSpeed, group, percentValueInfoType, sumPercent, true);
		// Only this call passes false as the last argument, while every other source in this group
		// passes true.
		sumPercent = DignityValue(BoostType.TrainingSpeedUpIfHaveStone, group, percentValueInfoType, sumPercent, false);
		sumPercent = CompetitionValue(BonusType.CompetitionTroopTrainingBonus, group, percentValueInfoType, sumPercent, true);
		sumPercent = CitySkinValue(BoostType.CitySkinTroopTrainingSpeed, group, percentValueInfoType, sumPercent, true);
		// The head is the raw sum with no multiplication. For example, +20% from research and +5%
		// from an item are shown as +25%.
		head.Value = FormatValue(sumPercent, percentValueInfoType);
	}
	/// <summary>
	/// Lists per-unit cost reductions in the negative-sign percent format.
	/// </summary>
	private void CreateTrainingCostStatistics()
	{
		DetailTownStatisticsGroup group = CreateGroup();
		ValueInfo percentValueInfoType = ValueInfo.PersentNegativeWithSign;

		DetailTownStatisticHead head = CreateHead(group, Language.NewStrongholdStatistics.TrainingCost);

		// These calls start from 0 and their return values are not collected, so no total is
		// computed for this group and no head value is assigned in this method.
		HeroSkillValues(HeroSkillsType.GoldCostArcher, group, percentValueInfoType, 0, false);
		// This overload also takes a label. Each research type is paired with a fixed index into
		// Language.Units.Name, and the index does not always match the research's own number
		// (Cost2 uses index 3, Cost3 uses index 2), so keep the pairs exactly as listed.
		ResearchValue(ResearchType.ArmsIndustryProductionCost, group, percentValueInfoType, Language.Units.Name[1], 0, false);
		ResearchValue(ResearchType.ArmsIndustryProductionCost2, group, percentValueInfoType, Language.Units.Name[3], 0, false);
		ResearchValue(ResearchType.ArmsIndustryProductionCost3, group, percentValueInfoType, Language.Units.Name[2], 0, false);
		ResearchValue(ResearchType.ArmsIndustryProductionCost4, group, percentValueInfoType, Language.Units.Name[4], 0, false);
		ResearchValue(ResearchType.ArmsIndustryProductionCost5, group, percentValueInfoType, Language.Units.Name[5], 0, false);
		ResearchValue(ResearchType.ArmsIndustryProductionCost6, group, percentValueInfoType, Language.Units.Name[6], 0, false);
		ResearchValue(ResearchType.ArmsIndustryProductionCost7, group, percentValueInfoType, Language.Units.Name[7], 0, false);
		ResearchValue(ResearchType.ArmsIndustryProductionCost8, group, percentValueInfoType, Language.Units.Name[9], 0, false);
		ResearchValue(ResearchType.ArmsIndustryProductionCost9, group, percentValueInfoType, Language.Units.Name[8], 0, false);
		ResearchValue(ResearchType.ArmsIndustryProductionCost10, group, percentValueInfoType, Language.Units.Name[10], 0, false);
		ResearchValue(ResearchType.ArmsIndustryProductionCost11, group, percentValueInfoType, Language.Units.Name[11], 0, false);
		ResearchValue(ResearchType.ArmsIndustryProductionCost12, group, percentValueInfoType, Language.Units.Name[12], 0, false);
		ResearchValue(ResearchType.ArmsIndustryProductionCost13, group, percentValueInfoType, Language.Units.Name[13], 0, false);
		ResearchValue(ResearchType.ArmsIndustryProductionCost14, group, percentValueInfoType, Language.Units.Name[15], 0, false);
		ResearchValue(ResearchType.ArmsIndustryProductionCost15, group, percentValueInfoType, Language.Units.Name[14], 0, false);
		ResearchValue(ResearchType.ArmsIndustryProductionCost16, group, percentValueInfoType, Language.Units.Name[16], 0, false);
		ResearchValue(ResearchType.ArmsIndustryProductionCost17, group, percentValueInfoType, Language.Units.Name[17], 0, false);
		ResearchValue(ResearchType.ArmsIndustryProductionCost18, group, percentValueInfoType, Language.Units.Name[18], 0, false);
		ResearchValue(ResearchType.ArmsIndustryProductionCost19, group, percentValueInfoType, Language.Units.Name[19], 0, false);
		ResearchValue(ResearchType.ArmsIndustryProductionCost20, group, percentValueInfoType, Language.Units.Name[21], 0, false);
		ResearchValue(ResearchType.ArmsIndustryProductionCost21, group, percentValueInfoType, Language.Units.Name[20], 0, false);
		ResearchValue(ResearchType.ArmsIndustryProductionCost22, group, percentValueInfoType, Language.Units.Name[22], 0, false);
		ResearchValue(ResearchType.ArmsIndustryProductionCost23, group, percentValueInfoType, Language.Units.Name[23], 0, false);
		ResearchValue(ResearchType.ArmsIndustryProductionCost24, group, percentValueInfoType, Language.Units.Name[24], 0, false);
	}
	/// <summary>
	/// March slots are counted, not percentages. The CommandCenter value and both research parts
	/// are added as plain numbers in the SimplePositive format.
	/// </summary>
	private void CreateMarchCountStatistics()
	{
		DetailTownStatisticsGroup group = CreateGroup();
		double value = 0;
		ValueInfo valueInfoType = ValueInfo.SimplePositive;

		DetailTownStatisticHead head = CreateHead(group, LanguageHelper.GetDescriptionByBuildingBonusType(BuildingBonusType.MarchesNumber));
		value = BuildingValue(BuildingType.CommandCenter, BuildingBonusType.MarchesNumber, group, valueInfoType, value, true);
		// The research helper is given the plain format and the running count, so each part adds
		// whole marches. For example, 2 + 1 + 1 gives 4.
		value = ResearchValue(ResearchType.MarchUpPart1, group, valueInfoType, value, true);
		value = ResearchValue(ResearchType.MarchUpPart2, group, valueInfoType, value, true);
		head.Value = FormatValue(value, valueInfoType);
	}
	/// <summary>
	/// March speed is a plain percent sum over research, hero skill, armor, item, dignity,
	/// competition, city-skin and VIP sources.
	/// </summary>
	private void CreateMarchSpeedStatistics()
	{
		DetailTownStatisticsGroup group = CreateGroup();
		double sumPercent = 0;
		ValueInfo percentValueInfoType = ValueInfo.PersentPositiveWithSign;

		DetailTownStatisticHead head = CreateHead(group, Language.NewStrongholdStatistics.MarchSpeed);
		sumPercent = ResearchValue(ResearchType.IncreaseMarchSpeed, group, percentValueInfoType, sumPercent, true);
		sumPercent = ResearchValue(ResearchType.MarchToBarbariansCanNotBeRecall, group, percentValueInfoType, sumPercent, true);
		sumPercent = HeroSkillValues(HeroSkillsType.MarchSpeedup, group, percentValueInfoType, sumPercent, true);
		sumPercent = ArmorValues(CharacterType.MarchSpeedUp, group, percentValueInfoType, sumPercent, true);
		sumPercent = ItemValue(BoostType.MarchSpeed, group, percentValueInfoType, sumPercent, true);
		sumPercent = DignityValue(BoostType.MarchSpeedUp, group, percentValueInfoType, sumPercent, true);
		// This second dignity source passes false, unlike the dignity call just above it.
		sumPercent = DignityValue(BoostType.MarchCanBeCalled, group, percentValueInfoType, sumPercent, false);
		sumPercent = CompetitionValue(BonusType.CompetitionMarchBonus, group, percentValueInfoType, sumPercent, true);
		sumPercent = CitySkinValue(BoostType.CitySkinMarchSpeed, group, percentValueInfoType, sumPercent, true);
		sumPercent = VipValue(BoostType.VipSkillMarchSpeed, group, percentValueInfoType, sumPercent, true);
		head.Value = FormatValue(sumPercent, percentValueInfoType);
	}
	/// <summary>
	/// Carrying capacity is the percent sum from research, hero skill, armor and competition. No
	/// flat base is involved.
	/// </summary>
	private void CreateMarchLoadStatistics()
	{
		DetailTownStatisticsGroup group = CreateGroup();
		double sumPercent = 0;
		ValueInfo percentValueInfoType = ValueInfo.PersentPositiveWithSign;

		DetailTownStatisticHead head = CreateHead(group, Language.NewStrongholdStatistics.Capacity);
		sumPercent = ResearchValue(ResearchType.EstimatedLoadCapacityIncrease, group, percentValueInfoType, sumPercent, true);
		sumPercent = HeroSkillValues(HeroSkillsType.TransportUpgrade, group, percentValueInfoType, sumPercent, true);
		sumPercent = ArmorValues(CharacterType.AdditionalCapacityWhenCollecting, group, percentValueInfoType, sumPercent, true);
		sumPercent = CompetitionValue(BonusType.CompetitionTransportationBonus, group, percentValueInfoType, sumPercent, true);
		head.Value = FormatValue(sumPercent, percentValueInfoType);
	}
	/// <summary>
	/// Resource yield follows the same percent-sum pattern, drawing on research, hero skill, armor
	/// and competition.
	/// </summary>
	private void CreateMiningResourcesStatistics()
	{
		DetailTownStatisticsGroup group = CreateGroup();
		double sumPercent = 0;
		ValueInfo percentValueInfoType = ValueInfo.PersentPositiveWithSign;

		DetailTownStatisticHead head = CreateHead(group, Language.NewStrongholdStatistics.ResourcesYield);
		sumPercent = ResearchValue(ResearchType.ResourceProduction, group, percentValueInfoType, sumPercent, true);
		sumPercent = HeroSkillValues(HeroSkillsType.ProductionIncrease, group, percentValueInfoType, sumPercent, true);
		sumPercent = ArmorValues(CharacterType.ResourcesOutput, group, percentValueInfoType, sumPercent, true);
		sumPercent = CompetitionValue(BonusType.CompetitionMiningResBonus, group, percentValueInfoType, sumPercent, true);
		head.Value = FormatValue(sumPercent, percentValueInfoType);
	}
	/// <summary>
	/// Gold yield speed sums research, hero-skill and armor percentages. No competition source is
	/// included.
	/// </summary>
	private void CreateMiningGoldStatistics()
	{
		DetailTownStatisticsGroup group = CreateGroup();
		double sumPercent = 0;
		ValueInfo percentValueInfoType = ValueInfo.PersentPositiveWithSign;

		DetailTownStatisticHead head = CreateHead(group, Language.NewStrongholdStatistics.GoldYieldingSpeed);
		sumPercent = ResearchValue(ResearchType.GoldProductionEffect, group, percentValueInfoType, sumPercent, true);
		sumPercent = HeroSkillValues(HeroSkillsType.GoldOutput, group, percentValueInfoType, sumPercent, true);
		sumPercent = ArmorValues(CharacterType.GoldProduction, group, percentValueInfoType, sumPercent, true);
		head.Value = FormatValue(sumPercent, percentValueInfoType);
	}
	/// <summary>
	/// Lists each hospital building in the current city with its capacity bonus and level, and
	/// totals the capacities in the head.
	/// </summary>
	private void CreateHospitalStatistics()
	{
		DetailTownStatisticsGroup group = CreateGroup();
		ValueInfo valueInfoType = ValueInfo.SimplePositive;

		DetailTownStatisticHead head = CreateHead(group, Language.NewStrongholdStatistics.InfirmariesCapacity);
		BuildingType type = BuildingType.Hospital;

		double sum = 0;
		// Adds a column header row (building, capacity, level) before the per-building rows.
		CreateHead2(group, Language.Stronghold_Statistics_AnyResourse_Screen.Building, Language.Stronghold_Statistics_AnyResourse_Screen.Capacity, Language.Stronghold_Statistics_AnyResourse_Screen.Level);
		foreach (var data in CoreBase.Game.User.CurrentCity.Buildings)
		{
			Building building = data.Value.Building;
			// Only buildings of type Hospital are kept. A city without hospitals shows the header
			// row and a head of 0.
			if (building.Type != type)
				continue;

			// The bonus comes from the city building instance, so two hospitals at different
			// levels give different values and both are counted.
			float value = DataHelper.GetBuildingBonus(data.Value, BuildingBonusType.HospitalCapacity);

			sum += value;
			// The row label comes from the building's id, and the level is passed as text for the
			// third column.
			CreateValue(group, Language.Buildings.Name[building.Id], value, valueInfoType, data.Value.Level.ToString());
		}
		head.Value = FormatValue(sum, valueInfoType);
	}
	/// <summary>
	/// Healing speed has a single percent source, a research type, so the head equals that
	/// research's contribution.
	/// </summary>
	private void CreateRecoverStatistics()
	{
		DetailTownStatisticsGroup group = CreateGroup();
		double sumPercent = 0;
		ValueInfo percentValueInfoType = ValueInfo.PersentPositiveWithSign;

		DetailTownStatisticHead head = CreateHead(group, Language.NewStrongholdStatistics.TroopHealingSpeed);
		sumPercent = ResearchValue(ResearchType.TreatmentSpeedIncreaseInInfirmary, group, percentValueInfoType, sumPercent, true);
		head.Value = FormatValue(sumPercent, percentValueInfoType);
	}
	/// <summary>
	/// Shown with a negative sign. Its only source is a competition bonus, and the flag is false.
	/// </summary>
	private void CreateResurrectionStatistics()
	{
		DetailTownStatisticsGroup group = CreateGroup();
		double sumPercent = 0;
		ValueInfo percentValueInfoType = ValueInfo.PersentNegativeWithSign;

		DetailTownStatisticHead head = CreateHead(group, Language.NewStrongholdStatistics.ResurrectionCost);
		sumPercent = CompetitionValue(BonusType.CompetitionResurgenceBonus, group, percentValueInfoType, sumPercent, false);
		head.Value = FormatValue(sumPercent, percentValueInfoType);
	}
	
	/// <summary>
	/// Same single-source competition pattern as resurrection, applied to gold training cost.
	/// </summary>
	private void CreateTrainGoldStatistics()
	{
		DetailTownStatisticsGroup group = CreateGroup();
		double sumPercent = 0;
		ValueInfo percentValueInfoType = ValueInfo.PersentNegativeWithSign;

		DetailTownStatisticHead head = CreateHead(group, Language.NewStrongholdStatistics.TrainingCostForGold);
		sumPercent = CompetitionValue(BonusType.CompetitionTroopGoldTrainingBonus, group, percentValueInfoType, sumPercent, false);

		head.Value = FormatValue(sumPercent, percentValueInfoType);
	}
	/// <summary>
	/// The three enemy statistics each read one hero-skill type, pass false and use the
	/// negative-sign percent format, so the head is that skill's contribution shown as a reduction.
	/// </summary>
	private void CreateEnemyDefenceStatistics()
	{
		DetailTownStatisticsGroup group = CreateGroup();
		double sumPercent = 0;
		ValueInfo percentValueInfoType = ValueInfo.PersentNegativeWithSign;

		DetailTownStatisticHead head = CreateHead(group, Language.NewStrongholdStatistics.EnemyTroopDefense);
		sumPercent = HeroSkillValues(HeroSkillsType.MilitaryCampDefenseBellForReproach, group, percentValueInfoType, sumPercent, false);

		head.Value = FormatValue(sumPercent, percentValueInfoType);
	}
	private void CreateEnemyAttackStatistics()
	{
		DetailTownStatisticsGroup group = CreateGroup();
		double sumPercent = 0;
		ValueInfo percentValueInfoType = ValueInfo.PersentNegativeWithSign;

		DetailTownStatisticHead head = CreateHead(group, Language.NewStrongholdStatistics.EnemyTroopOffense);
		sumPercent = HeroSkillValues(HeroSkillsType.MilitaryCampAttackBellForReproach, group, percentValueInfoType, sumPercent, false);

		head.Value = FormatValue(sumPercent, percentValueInfoType);
	}
	private void CreateEnemyHealthStatistics()
	{
		DetailTownStatisticsGroup group = CreateGroup();
		double sumPercent = 0;
		ValueInfo percentValueInfoType = ValueInfo.PersentNegativeWithSign;

		DetailTownStatisticHead head = CreateHead(group, Language.NewStrongholdStatistics.EnemyTroopHealth);
		sumPercent = HeroSkillValues(HeroSkillsType.MilitaryCampHealthBellForReproach, group, percentValueInfoType, sumPercent, false);

		head.Value = FormatValue(sumPercent, percentValueInfoType);
	}
	/// <summary>
	/// Onslaught attack reads one hero-skill source in the positive-sign format, and the head
	/// equals its contribution.
	/// </summary>
	private void CreateAssaultAttackStatistics()
	{
		DetailTownStatisticsGroup group = CreateGroup();
		double sumPercent = 0;
		ValueInfo percentValueInfoType = ValueInfo.PersentPositiveWithSign;

		DetailTownStatisticHead head = CreateHead(group, Language.NewStrongholdStatistics.TroopOffenseInOnslaught);
		sumPercent = HeroSkillValues(HeroSkillsType.AssaultTroopAttack, group, percentValueInfoType, sumPercent, true);

		head.Value = FormatValue(sumPercent, percentValueInfoType);
	}
}
