/*
 * Shows one building bonus as a row: its label, icon, value text and, for most types, a progress
 * bar. On each control update it reads the building and level from the bound data. It computes the
 * bonus at the current, next and maximum levels and turns these into display values. The bonus
 * type fixed at construction drives every choice, through a shared icon table, a per-instance
 * label table and switches for bar visibility and value format. The jewelry quality bonus is
 * rendered as colored class text by a virtual hook.
 */
using System.Collections.Generic;
using DictionaryInfo;
using EZData;

public class BuildingBonusItem : BonusBlockItem
{
	/// <summary>
	/// The bonus this row shows. It selects the icon, label, value source, value format and whether
	/// a bar is drawn.
	/// </summary>
	protected readonly BuildingBonusType _bonusType;
	/// <summary>
	/// Filled by the constructor, so every row holds its own table of label strings, read from
	/// Language when the row is built.
	/// </summary>
	private Dictionary<BuildingBonusType, string> LocalizationByType;

	/// <summary>
	/// The bonus block resolves rows through the IoC container with a bonus type. Rows start with a
	/// bottom line, which the block turns off on the last row it adds.
	/// </summary>
	public BuildingBonusItem(BuildingBonusType bonusType)
	{
		_bonusType = bonusType;
		InitLocalizationByType();
		BottomLineVisible = true;
	}

	/// <summary>
	/// Icon sprite names shared by all rows. Some types share an icon, for example FoodCapacity and
	/// ResourceCapacityFood. Types with no entry here, such as Item, fall back to back_icon in
	/// FillValues. Repeating a key makes the collection initializer throw when the class is first
	/// used.
	/// </summary>
	private static Dictionary<BuildingBonusType, string> IconByType = new Dictionary<BuildingBonusType, string>()
	                                                                       {
	                                                                           {BuildingBonusType.Xp, "icon_01_xp"},
	                                                                           {BuildingBonusType.Power, "icon_02_power"},
	                                                                           {
	                                                                               BuildingBonusType.ResearchSpeed,
	                                                                               "icon_03_research_speed"
	                                                                               },
	                                                                           {
	                                                                               BuildingBonusType.UnitsInMarch,
	                                                                               "icon_04_units_in_march"
	                                                                               },
	                                                                           {
	                                                                               BuildingBonusType.MarchesNumber,
	                                                                               "icon_05_marches_number"
	                                                                               },
	                                                                           {
	                                                                               BuildingBonusType.MaxNumberOfReinforcements,
	                                                                               "icon_06_max_number_of_reinforcements"
	                                                                               },
	                                                                           {
	                                                                               BuildingBonusType.IncreasedRadarRange,
	                                                                               "icon_07_increased_radar_range"
	                                                                               },
	                                                                           {
	                                                                               BuildingBonusType.ProtectFromResourcesRobbery,
	                                                                               "resourcesCapacity"
	                                                                               },
	                                                                           {
	                                                                               BuildingBonusType.ResourceCapacityWood,
	                                                                               "icon_08_capacity_wood"
	                                                                               },
	                                                                           {
	                                                                               BuildingBonusType.ResourceCapacityStone,
	                                                                               "icon_09_capacity_stone"
	                                                                               },
	                                                                           {
	                                                                               BuildingBonusType.ResourceCapacityMetal,
	                                                                               "icon_10_capacity_metal"
	                                                                               },
	                                                                           {
	                                                                               BuildingBonusType.ResourceCapacityFood,
	                                                                               "icon_11_capacity_food"
	                                                                               },
	                                                                           {BuildingBonusType.ResourceCapacitySilver, "icon_22_silver_capacity"},
	                                                                           {
	                                                                               BuildingBonusType.DefenceCityBonus,
	                                                                               "icon_12_defence_city_bonus"
	                                                                               },
	                                                                           {BuildingBonusType.CraftSpeed, "icon_13_craft_speed"},
	                                                                           {
	                                                                               BuildingBonusType.MaxSizeOfResourcesHelp,
	                                                                               "icon_14_max_size_of_resources_help"
	                                                                               },
	                                                                           {
	                                                                               BuildingBonusType.DecreaseOfMarketFee,
	                                                                               "icon_15_decrease_of_market_fee"
	                                                                               },
	                                                                           {
	                                                                               BuildingBonusType.MarchSpeedup,
	                                                                               "icon_26_march_speed"
	                                                                               },
	                                                                           {
	                                                                               BuildingBonusType.NumberOfUnitsInTraining,
	                                                                               "icon_16_number_of_units_in_training"
	                                                                               },
	                                                                           {BuildingBonusType.FoodCapacity, "icon_11_capacity_food"},
	                                                                           {
	                                                                               BuildingBonusType.FoodProductionHour,
	                                                                               "icon_17_food_production"
	                                                                               },
	                                                                           {BuildingBonusType.WoodCapacity, "icon_08_capacity_wood"},
	                                                                           {
	                                                                               BuildingBonusType.WoodProductionHour,
	                                                                               "icon_18_wood_production"
	                                                                               },
	                                                                           {BuildingBonusType.StoneCapacity, "icon_09_capacity_stone"},
	                                                                           {
	                                                                               BuildingBonusType.StoneProductionHour,
	                                                                               "icon_19_stone_production"
	                                                                               },
	                                                                           {BuildingBonusType.MetalCapacity, "icon_10_capacity_metal"},
	                                                                           {
	                                                                               BuildingBonusType.MetalProductionHour,
	                                                                               "icon_20_metal_production"
	                                                                               },
	                                                                           {
	                                                                               BuildingBonusType.SilverProductionHour,
	                                                                               "icon_21_silver_production"
	                                                                               },
	                                                                           {
	                                                                               BuildingBonusType.SilverCapacity,
	                                                                               "icon_22_silver_capacity"
	                                                                               },
	                                                                           {
	                                                                               BuildingBonusType.UnitsTrainingSpeedUp,
	                                                                               "icon_23_units_training_speed_up"
	                                                                               },
	                                                                           {
	                                                                               BuildingBonusType.HeroXpGainBonus,
	                                                                               "icon_45_bonus"
	                                                                               },
	                                                                           {
	                                                                               BuildingBonusType.HeroPoints,
	                                                                               "icon_59_hero"
	                                                                               },
	                                                                           {
	                                                                               BuildingBonusType.HospitalCapacity,
	                                                                               "icon_24_hospital_capacity"
	                                                                               },
	                                                                           {
	                                                                               BuildingBonusType.AssaultMaxUnits,
	                                                                               "icon_04_units_in_march"
	                                                                               },
                                                                               { 
                                                                                   BuildingBonusType.JewelryGemFusingSpeed,
                                                                                   "icon_82_speed_up_stone"
                                                                               },
                                                                               { 
                                                                                   BuildingBonusType.JewelryMaxQuality,
                                                                                   "icon_83_maximum_amount_stones"
                                                                               },
	                                                                       };

	/// <summary>
	/// Label lookup per type. Most labels come from the building reward localization group, while
	/// HeroPoints and the two jewelry types use other groups. ProtectFromResourcesRobbery and Item
	/// map to fixed literal strings. Types absent here, such as GiveMoreInfoAboutAttack, show their
	/// enum name instead.
	/// </summary>
	private void InitLocalizationByType()
	{
		LocalizationByType = new Dictionary<BuildingBonusType, string>()
		                         {
		                             {BuildingBonusType.Xp, Language.RewardForBuildingsImprovement.HeroXp},
		                             {BuildingBonusType.Power, Language.RewardForBuildingsImprovement.Power},
		                             {BuildingBonusType.ResearchSpeed, Language.RewardForBuildingsImprovement.ResearchSpeed},
		                             {BuildingBonusType.UnitsInMarch, Language.RewardForBuildingsImprovement.UnitsInMarch},
		                             {BuildingBonusType.MarchesNumber, Language.RewardForBuildingsImprovement.MarchesNumber},
		                             {
		                                 BuildingBonusType.MaxNumberOfReinforcements,
		                                 Language.RewardForBuildingsImprovement.MaxNumberOfReinforce
		                                 },
		                             {
		                                 BuildingBonusType.IncreasedRadarRange,
		                                 Language.RewardForBuildingsImprovement.IncreasedRadarRange
		                                 },
		                             {
		                                 BuildingBonusType.ProtectFromResourcesRobbery,
		                                 "resourcesCapacity"
		                                 },
		                             {
		                                 BuildingBonusType.ResourceCapacityWood,
		                                 Language.RewardForBuildingsImprovement.ResourceCapacityWood
		                                 },
		                             {
		                                 BuildingBonusType.ResourceCapacityStone,
		                                 Language.RewardForBuildingsImprovement.ResourceCapacityStone
		                                 },
		                             {
		                                 BuildingBonusType.ResourceCapacityMetal,
		                                 Language.RewardForBuildingsImprovement.ResourceCapacityMetall
		                                 },
		                             {
		                                 BuildingBonusType.ResourceCapacityFood,
		                                 Language.RewardForBuildingsImprovement.ResourceCapacityFood
		                                 },
		                             {BuildingBonusType.ResourceCapacitySilver, Language.RewardForBuildingsImprovement.SilverCapacity},
		                             {
		                                 BuildingBonusType.DefenceCityBonus,
		                                 Language.RewardForBuildingsImprovement.DefenceCityBonus
		                                 },
		                             {BuildingBonusType.CraftSpeed, Language.RewardForBuildingsImprovement.CraftSpeed},
		                             {
		                                 BuildingBonusType.MaxSizeOfResourcesHelp,
		                                 Language.RewardForBuildingsImprovement.MaxSizeOfResourcesHe
		                                 },
		                             {
		                                 BuildingBonusType.DecreaseOfMarketFee,
		                                 Language.RewardForBuildingsImprovement.DecreaseOfMarketFee
		                                 },
		                             {BuildingBonusType.MarchSpeedup, Language.RewardForBuildingsImprovement.SpeedOfCaravans},
		                             {
		                                 BuildingBonusType.NumberOfUnitsInTraining,
		                                 Language.RewardForBuildingsImprovement.NumberOfUnitsInTrain
		                                 },
		                             {BuildingBonusType.FoodCapacity, Language.RewardForBuildingsImprovement.FoodCapacity},
		                             {
		                                 BuildingBonusType.FoodProductionHour,
		                                 Language.RewardForBuildingsImprovement.FoodProductionHour
		                                 },
		                             {BuildingBonusType.WoodCapacity, Language.RewardForBuildingsImprovement.WoodCapacity},
		                             {
		                                 BuildingBonusType.WoodProductionHour,
		                                 Language.RewardForBuildingsImprovement.WoodProductionHour
		                                 },
		                             {BuildingBonusType.StoneCapacity, Language.RewardForBuildingsImprovement.StoneCapacity},
		                             {
		                                 BuildingBonusType.StoneProductionHour,
		                                 Language.RewardForBuildingsImprovement.StoneProductionHour
		                                 },
		                             {BuildingBonusType.MetalCapacity, Language.RewardForBuildingsImprovement.MetalCapacity},
		                             {
		                                 BuildingBonusType.MetalProductionHour,
		                                 Language.RewardForBuildingsImprovement.MetalProductionHour
		                                 },
		                             {
		                                 BuildingBonusType.SilverProductionHour,
		                                 Language.RewardForBuildingsImprovement.SilverProductionHour
		                                 },
		                             {BuildingBonusType.SilverCapacity, Language.RewardForBuildingsImprovement.SilverCapacity},
		                             {
		                                 BuildingBonusType.UnitsTrainingSpeedUp,
		                                 Language.RewardForBuildingsImprovement.UnitsTrainingSpeedUp
		                                 },
		                             {BuildingBonusType.HeroXpGainBonus, Language.RewardForBuildingsImprovement.HeroXpGainBonus},
		                             {BuildingBonusType.HeroPoints, Language.PalaceWarrior_Dialog.PointsOfSkills},
		                             {BuildingBonusType.HospitalCapacity, Language.RewardForBuildingsImprovement.CapacityOfLazaret},
		                             {BuildingBonusType.Item, "Item"},
		                             {BuildingBonusType.AssaultMaxUnits, Language.RewardForBuildingsImprovement.NumberOfSoldiersInAssault},
		                             {
		                                 BuildingBonusType.JewelryMaxQuality,
		                                 Language.Jewellery_Dialog.MaxStoneClassInlay
		                                 },
		                             {
		                                 BuildingBonusType.JewelryGemFusingSpeed,
		                                 Language.Jewellery_Dialog.StoneInlaySpeed
		                                 },
                                     
		                         };
	}

	protected override void UpdateControls()
	{
		base.UpdateControls();
		if (Data == null)
		{
			return;
		}
		var buildingData = Data.Get<Data.BuildingData>("buildingData");
		// A bare dictionary building with no placed instance gets level 0. GetBonusValue turns
		// that into a current value of 0, so only the next-level and maximum values carry numbers.
		var buildingLevel = buildingData != null ? buildingData.Level : 0;
		var building = buildingData != null ? buildingData.Building : Data.Get<Building>("building");
		FillBonus(building, buildingLevel);
	}

	/// <summary>
	/// Collects three values for the same bonus: at the current level, at the next level, and at
	/// MaxLevel, which is the bar's full scale. The next value is 0 once the level reaches
	/// MaxLevel. For example, level 4 of 10 reads levels 4, 5 and 10.
	/// </summary>
	private void FillBonus(Building building, int level)
	{
		bool lastLevel = level >= building.MaxLevel;
		float currentValue = GetBonusValue(building, level);
		// The next-level read is skipped at the last level, where level + 1 need not exist in
		// Levels.
		float nextValue = !lastLevel ? GetBonusValue(building, level + 1) : 0.0f;
		// The maximum is read even for level 0, so MaxLevel has to be present in Levels.
		float maxValue = GetBonusValue(building, building.MaxLevel);

		FillValues(currentValue, nextValue, maxValue);
	}

	private float GetBonusValue(Building building, int level)
	{
		// Level 0 returns 0 without touching Levels. Any other level is read from building.Levels
		// with no existence check.
		if (level == 0)
		{
			return 0.0f;
		}
		var buildingLevel = building.Levels[level];
		switch (_bonusType)
		{
			// Experience and power are fields of the level itself, not entries in its bonus table.
			case BuildingBonusType.Xp:
				return buildingLevel.Xp;
			case BuildingBonusType.Power:
				return buildingLevel.Power;
			case BuildingBonusType.Item:
				// Item reads the count of the level's first gift, so that level needs at least one
				// gift entry.
				return buildingLevel.BuildingPresents[0].Count;
			default:
				// A type the level does not list counts as 0. This is how a bonus first granted at
				// the next level shows 0 now.
				float result = buildingLevel.Bonuses.ContainsKey(_bonusType) ? buildingLevel.Bonuses[_bonusType] : 0.0f;
				if (DataHelper.IsProductionBonus(_bonusType))
				{
					// Production bonuses are scaled by 3600 for display; for example, a stored
					// 0.25 becomes 900.
					result *= 3600f;
				}
				return result;
		}
	}

	/// <summary>
	/// Sets up the row from the three raw values. It decides whether a bar is drawn, resolves label
	/// and icon with fallbacks, formats the value text, and then sets the bar fill fractions.
	/// </summary>
	private void FillValues(float currentValue, float nextValue, float maxValue)
	{
		// Flat rewards and the jewelry quality class show only a value. The gem fusing speed keeps
		// a bar but clears the check mark, and every other type gets a bar.
		switch (_bonusType)
		{
			case BuildingBonusType.HeroPoints:
			case BuildingBonusType.Item:
			case BuildingBonusType.JewelryMaxQuality:
			case BuildingBonusType.Xp:
			case BuildingBonusType.Power:
				IsScrollBar = false;
				break;
            case BuildingBonusType.JewelryGemFusingSpeed:
				IsCheckMark = false;
                IsScrollBar = true;
			    break;
			default:
				IsScrollBar = true;
				break;
		}

		// Missing entries do not throw: the enum name stands in for the label, and back_icon for
		// the icon.
		BonusText = LocalizationByType.ContainsKey(_bonusType) ? LocalizationByType[_bonusType] : _bonusType.ToString();
		BonusIconName = IconByType.ContainsKey(_bonusType) ? IconByType[_bonusType] : "back_icon";

		BonusValueType bonusType = GetBonusValueType();

		// Rounds half up to a whole number while staying a float; for example, 2.5 becomes 3 and
		// 2.4 becomes 2. maxValue is not rounded, so bar fractions use the raw maximum.
		currentValue = (int) (currentValue + 0.5f);
		nextValue = (int) (nextValue + 0.5f);

		if (bonusType == BonusValueType.Text)
		{
			// The next level's value is preferred. At the maximum level nextValue is 0, so the
			// current value is shown instead.
			InitTextBonus(nextValue > 0 ? nextValue : currentValue);
		}
		else
		{
			// The fourth argument flags General types (experience, power and hero points), and the
			// fifth flags gift items.
			CurrentBonusValue = GetStringByValueType(currentValue, nextValue, bonusType,
			                                         bonusType == BonusValueType.General,
			                                         _bonusType == BuildingBonusType.Item);
		}

		// Rows without a bar are given no scroll values here.
		if (!IsScrollBar)
		{
			return;
		}

		if(_bonusType == BuildingBonusType.DecreaseOfMarketFee)
		{
			// For the market fee the fraction is inverted to max / current. With a maximum of 2
			// and a current value of 5 the bar sits at 0.4, and it reaches 1 at the maximum level.
			// A zero value gives an empty bar instead of a division.
			CurrentBonusScrollValue = currentValue > 0 ? maxValue / currentValue : 0.0f;
			NextBonusScrollValue = nextValue > 0 ? maxValue / nextValue : 0.0f;
		}
		else
		{
			// Plain fraction of the maximum-level value; for example, 30 of 120 fills a quarter of
			// the bar.
			CurrentBonusScrollValue = currentValue / maxValue;
			NextBonusScrollValue = nextValue / maxValue;
		}
	}

	/// <summary>
	/// Handles Text-type bonuses, and here only JewelryMaxQuality produces text; overriders can
	/// cover other types. The rounded value is cast to a material class, which picks the color
	/// prefix, and is also used as an index into the class name array.
	/// </summary>
	protected virtual void InitTextBonus(float value)
	{
		if(_bonusType == BuildingBonusType.JewelryMaxQuality)
		{
			string color = string.Empty;
			// A class with no case here gets an empty prefix but still its name and the closing
			// [-] tag.
			switch ((MaterialClassType)value)
			{
				case MaterialClassType.Legendary:
					color = "[efba00]";
					break;
				case MaterialClassType.Epic:
					color = "[84268f]";
					break;
				case MaterialClassType.Magic:
					color = "[1860aa]";
					break;
				case MaterialClassType.Unusual:
					color = "[46870d]";
					break;
				case MaterialClassType.Usual:
					color = "[ffffff]";
					break;
				case MaterialClassType.Simple:
					color = "[7d7d7d]";
					break;
			}
			// The class name array is indexed by the numeric class value, so its order has to
			// follow MaterialClassType.
			CurrentBonusValue = color + Language.Jewellery_Dialog.StoneClassType[(int)value] + "[-]";
		}
	}

	/// <summary>
	/// Maps each type to the format of its value. Types not listed, including Item, get None.
	/// JewelryMaxQuality alone is Text, so it goes to InitTextBonus instead of the number
	/// formatter.
	/// </summary>
	private BonusValueType GetBonusValueType()
	{
		switch (_bonusType)
		{
			case BuildingBonusType.Xp:
			case BuildingBonusType.Power:
				return BonusValueType.General;
			case BuildingBonusType.ResearchSpeed:
				return BonusValueType.Percentage;
			case BuildingBonusType.UnitsInMarch:
			case BuildingBonusType.MarchesNumber:
				return BonusValueType.Number;
			case BuildingBonusType.MaxNumberOfReinforcements:
				return BonusValueType.Number;
			// GiveMoreInfoAboutAttack has neither an icon nor a label entry, so it shows back_icon
			// and its enum name.
			case BuildingBonusType.GiveMoreInfoAboutAttack:
				return BonusValueType.Number;
			case BuildingBonusType.IncreasedRadarRange:
				return BonusValueType.Km;
			case BuildingBonusType.ProtectFromResourcesRobbery:
			case BuildingBonusType.ResourceCapacityWood:
			case BuildingBonusType.ResourceCapacityStone:
			case BuildingBonusType.ResourceCapacityMetal:
			case BuildingBonusType.ResourceCapacityFood:
			case BuildingBonusType.ResourceCapacitySilver:
				return BonusValueType.Number;
			case BuildingBonusType.DefenceCityBonus:
				return BonusValueType.Percentage;
			case BuildingBonusType.CraftSpeed:
				return BonusValueType.Percentage;
			case BuildingBonusType.MaxSizeOfResourcesHelp:
				return BonusValueType.Number;
			case BuildingBonusType.DecreaseOfMarketFee:
				return BonusValueType.Percentage;
			case BuildingBonusType.MarchSpeedup:
				return BonusValueType.Percentage;
			case BuildingBonusType.NumberOfUnitsInTraining:
				return BonusValueType.Number;
			case BuildingBonusType.FoodProductionHour:
			case BuildingBonusType.WoodProductionHour:
			case BuildingBonusType.StoneProductionHour:
			case BuildingBonusType.MetalProductionHour:
				return BonusValueType.Number;
			case BuildingBonusType.FoodCapacity:
			case BuildingBonusType.WoodCapacity:
			case BuildingBonusType.StoneCapacity:
			case BuildingBonusType.MetalCapacity:
				return BonusValueType.Number;
			case BuildingBonusType.SilverProductionHour:
				return BonusValueType.Number;
			case BuildingBonusType.SilverCapacity:
				return BonusValueType.Number;
			case BuildingBonusType.UnitsTrainingSpeedUp:
				return BonusValueType.Percentage;
			case BuildingBonusType.HeroXpGainBonus:
				return BonusValueType.Percentage;
			case BuildingBonusType.HeroPoints:
				return BonusValueType.General;
			case BuildingBonusType.HospitalCapacity:
				return BonusValueType.Number;
			case BuildingBonusType.AssaultMaxUnits:
				return BonusValueType.Number;
            case BuildingBonusType.JewelryGemFusingSpeed:
                return BonusValueType.Percentage;
            case BuildingBonusType.JewelryMaxQuality:
				return BonusValueType.Text;
			default:
				return BonusValueType.None;
		}
	}
}
