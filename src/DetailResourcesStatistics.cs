/*
 * Builds a statistics screen for one resource (food, wood, stone, metal or silver, picked by Type)
 * in the current city. It fills up to four groups: a common group with hourly production, stock
 * and building or storage rows; a bonuses group with each active boost, VIP, hero, research and
 * armor bonus; a constructions group with each matching production building's hourly output; and,
 * for food only, a units group with army upkeep. Subclasses draw the tiles through the abstract
 * Create* hooks. Refresh has two stages: the server city-resource event only sets a flag, and the
 * next city-manager ResourcesChanged event rebuilds everything.
 */
using System.Collections.Generic;
using Data;
using UnityEngine;
using Braredex.Vikings.Server.API.Dictionary.Enums;
using BoostType = Braredex.Vikings.Server.API.Dictionary.BoostType;
using CharacterType = Braredex.Vikings.Server.API.Dictionary.CharacterType;
using ResourceType = Braredex.Vikings.Server.API.Dictionary.ResourceType;
using ResearchType = Braredex.Vikings.Server.API.Dictionary.ResearchType;
using HeroSkillsType = Braredex.Vikings.Server.API.Dictionary.HeroSkillsType;

public abstract class DetailResourcesStatistics : DetailStatistics
{
    /// <summary>
    /// Set by the server city-resource event and cleared by ResourcesChanged. A city-manager
    /// resource change with no server update pending since the last rebuild is ignored.
    /// </summary>
    private bool _cytyResourceChanged;

    /// <summary>
    /// Adds the row for the city's production building of the given type. It is called only when
    /// DataHelper finds such a building.
    /// </summary>
    protected abstract void CreateBuildingItem(StatisticGroupType groupType, DictionaryInfo.BuildingType buildingType);

    protected abstract void CreateStorageItem(StatisticGroupType groupType);

    protected abstract void CreateResourceBuildingTile(StatisticGroupType groupType);

    /// <summary>
    /// gain arrives already converted to an hourly figure and rounded by FillBuildingsStatistics.
    /// </summary>
    protected abstract void CreateSecondaryBuildingTile(StatisticGroupType groupType, DictionaryInfo.Building building, BuildingData buildingData, float gain);

    protected abstract void CreateUnitBuildingTile(StatisticGroupType groupType);

    /// <summary>
    /// unitsUpkeep is the rounded hourly food upkeep after consumption reductions, and count is the
    /// number of units of that type in the current city.
    /// </summary>
    protected abstract void CreateSecondaryUnitTile(StatisticGroupType groupType, DictionaryInfo.Unit unit, int unitsUpkeep, int count);

    protected override void CreateControls()
    {
        base.CreateControls();
        // Both subscriptions work as a pair: the server event arms the flag and the city-manager
        // event does the refresh. Clean removes both.
        CoreBase.Game.CityManager.ResourcesChanged += ResourcesChanged;
        
        CoreBase.Server.City.CityResourceChanged += CityResourceChangedHandler;
    }

    public override void Clean()
    {
        // Handlers are detached before base.Clean, so no event can start FillStatistics on a
        // control that is being cleaned up.
        CoreBase.Game.CityManager.ResourcesChanged -= ResourcesChanged;

        CoreBase.Server.City.CityResourceChanged -= CityResourceChangedHandler;
        base.Clean();
    }

    private void CityResourceChangedHandler(CityResourceEventData v)
    {
        // Only records that an update arrived. The event payload is not read.
        _cytyResourceChanged = true;
    }
    
    private void ResourcesChanged()
    {
        // The flag is reset before filling, so a server event raised during the rebuild arms the
        // next refresh instead of being lost.
        if(!_cytyResourceChanged) return;
        _cytyResourceChanged = false;
        FillStatistics();
    }

    protected override void FillStatistics()
    {
        // Groups are filled in this order, and the units group is added only for food.
        base.FillStatistics();

        FillCommonStatistics(StatisticGroupType.ResourcesCommon);

        FillBoostStatistics(StatisticGroupType.ResourcesBoosts);

        FillBuildingsStatistics(StatisticGroupType.ResourcesBuildings);

        if(Type == StatisticsItemType.Food)
            FillUnitsStatistics(StatisticGroupType.ResourcesUnits);

        // Visibility check and scroll update run after every group has been created, so they see
        // the final set of tiles.
        CheckVisibility();
        _scroll.Update();
    }
    
    private void FillCommonStatistics(StatisticGroupType groupType)
    {
        CreateSeparatorTile(groupType, Language.Stronghold_Dialog.Common);

        // Hourly gain of the resource that matches Type. For every resource it is shown as-is, and
        // for food it sits beside the army consumption.
        int gain = CoreBase.Game.User.CurrentCity.Resources[GetResourceType(Type)].GainHour;

        if(Type == StatisticsItemType.Food)
        {
            int unitsGain = CoreBase.Game.User.CurrentCity.Resources[GetResourceType(Type)].UnitsGainHour;
            // Production before army consumption: gain -200 and unitsGain 500 give 300. Here the
            // -200 row is flagged as negative and consumption is shown as "-500".
            double sumFoodProduction = System.Math.Round((double)gain + unitsGain);

            CreateItemTile(groupType,
                            Language.Stronghold_Statistics_AnyResourse_Screen.ProductionPerHour,
                            Helper.FormatNumberWithSeparator(sumFoodProduction),
                            false,
                            sumFoodProduction < 0);

            CreateLineSeparator(groupType);

            CreateItemTile(groupType,
                            Language.Stronghold_Statistics_AnyResourse_Screen.ProductionPerHourIncludingConsumption,
                            Helper.FormatNumberWithSeparator(gain),
                            false,
                            gain < 0
                            );

            CreateLineSeparator(groupType);

            CreateItemTile(groupType,
                            Language.Stronghold_Statistics_AnyResourse_Screen.ConsumptionOfFoodByArmy,
                            unitsGain == 0 ? "0" : "-" + Helper.FormatNumberWithSeparator(unitsGain),
                            false,
                            unitsGain != 0);
            
            CreateLineSeparator(groupType);
        }
        else
        {
            CreateItemTile(groupType, 
                            Language.Stronghold_Statistics_AnyResourse_Screen.ProductionPerHourStatistics, 
                            Helper.FormatNumberWithSeparator(gain), 
                            false);

            CreateLineSeparator(groupType);
        }

        CreateItemTile(groupType, 
                        Language.Stronghold_Statistics_AnyResourse_Screen.InStock, 
                        Helper.FormatNumberWithSeparator(System.Math.Floor(CoreBase.Game.User.CurrentCity.Resources[GetResourceType(Type)].Value)), 
                        false);

        CreateLineSeparator(groupType);

        DictionaryInfo.BuildingType resourceBuildingType = GetBuildingTypeResources(Type);

        // The building row and its separator appear only when DataHelper finds a production
        // building of this resource's type. For silver that building is the Manor.
        if(DataHelper.GetBuildingByType(resourceBuildingType) != null)
        {
            CreateBuildingItem(groupType, resourceBuildingType);

            CreateLineSeparator(groupType);
        }

        // The storage row has no trailing separator because it is the last row before the group
        // spacing.
        if(DataHelper.GetBuildingByType(DictionaryInfo.BuildingType.Storage) != null)
        {
            CreateStorageItem(groupType);
        }

        CreateGroupSpacing(groupType, 10);
    }
    
    private void FillBoostStatistics(StatisticGroupType groupType)
    {
        CreateSeparatorTile(groupType, Language.Stronghold_Statistics_AnyResourse_Screen.Bonuses);

        // This one flag is shared by every row of the bonuses group and passed by ref to each
        // DrawSeparatorLine call. That lets the helper keep state from one row to the next.
        bool topSeparator = false;

        BoostType boostType = BoostType.AllFoodProductionHourPercent;

        // A general food-production boost listed only on the food screen, ahead of the
        // resource-specific boost.
        if(Type == StatisticsItemType.Food && DataHelper.GetBoostBonus(boostType) > 0)
        {
            DrawSeparatorLine(groupType, ref topSeparator);

            // Boost rows take their value from the user's boost entry and their label from the
            // item that granted it (BoostItemId).
            int value = CoreBase.Game.User.Boosts[boostType].Value;

            CreateItemTile(groupType, string.Format(Language.Stronghold_Statistics_Miscellaneous_Screen.BoostStatistics, Language.Items.Name[CoreBase.Game.User.Boosts[boostType].BoostItemId]), 
                        "+" +Helper.FormatNumberWithSeparator(value, Helper.GetDecimal(value), style: true), 
                        false);
        }

        // Percent boost specific to this resource. Types that are not mapped get Undefined.
        boostType = GetBoostType(Type);
        if(DataHelper.GetBoostBonus(boostType) > 0)
        {
            DrawSeparatorLine(groupType, ref topSeparator);

            int value = CoreBase.Game.User.Boosts[boostType].Value;
            CreateItemTile(groupType, string.Format(Language.Stronghold_Statistics_Miscellaneous_Screen.BoostStatistics, Language.Items.Name[CoreBase.Game.User.Boosts[boostType].BoostItemId]), 
                        "+" +Helper.FormatNumberWithSeparator(value, Helper.GetDecimal(value), style: true), 
                        false);
        }

        // Household production boost, checked for every resource type.
        boostType = BoostType.HouseholdProductionHourPercent;
        if(DataHelper.GetBoostBonus(boostType) > 0)
        {
            DrawSeparatorLine(groupType, ref topSeparator);

            int value = CoreBase.Game.User.Boosts[boostType].Value;

            CreateItemTile(groupType, string.Format(Language.Stronghold_Statistics_Miscellaneous_Screen.BoostStatistics, Language.Items.Name[CoreBase.Game.User.Boosts[boostType].BoostItemId]), 
                        "+" +Helper.FormatNumberWithSeparator(value, Helper.GetDecimal(value), style: true), 
                        false);
        }

        //skin boost
        if(CoreBase.Game.User.CurrentCity.BoostSkin != null)
        {
            // Of the city skin's boosts, only the Fortification entry is listed, whatever resource
            // is shown. Its double value is cast to float for the decimal helper.
            foreach(KeyValuePair<int, double> pair in CoreBase.Game.User.CurrentCity.BoostSkin.Skin.Boosts)
            {
                if(pair.Key == (int)BoostType.Fortification)
                {
                    DrawSeparatorLine(groupType, ref topSeparator);

                    var value = pair.Value;

                    CreateItemTile(groupType, string.Format(Language.Stronghold_Statistics_Miscellaneous_Screen.BoostStatistics, Language.Boosts.BoostsName[pair.Key]), 
                        "+" + Helper.FormatNumberWithSeparator(value, Helper.GetDecimal((float)value), style: true), 
                        false);
                }
            }
        }

        // title starts empty and becomes the dignity title text when a dignity is assigned. Each
        // raw boost below uses title as its label if set, or else a boost name, and that name then
        // stays for later rows. With no dignity and both Vegetarian and Winner active, both rows
        // carry the Vegetarian boost name.
        string title = string.Empty;
        if(CoreBase.Game.User.AssignedDignity != null)
        {
            title = string.Format(Language.Stronghold_Statistics_Miscellaneous_Screen.TitleStatistics, Language.PlaceOfPower_Title_Dialog.Titles_Name[(int)CoreBase.Game.User.AssignedDignity.DignityId]);
        }

        boostType = BoostType.VegetarianProductionHourPercent;
        if(DataHelper.GetBoostBonus(boostType) > 0)
        {
            DrawSeparatorLine(groupType, ref topSeparator);

            int value = CoreBase.Game.User.Boosts[boostType].Value;

            title = title == string.Empty ? Language.Boosts.BoostsName[(int)BoostType.VegetarianProductionHourPercent] : title;

            CreateItemTile(groupType, title, 
                        "+" + Helper.FormatNumberWithSeparator(value, Helper.GetDecimal(value), style: true), 
                        false);
        }

        boostType = BoostType.WinnerProductionHourPercent;
        if(DataHelper.GetBoostBonus(boostType) > 0)
        {
            DrawSeparatorLine(groupType, ref topSeparator);

            int value = CoreBase.Game.User.Boosts[boostType].Value;

            title = title == string.Empty ? Language.Boosts.BoostsName[(int)BoostType.VegetarianProductionHourPercent] : title;

            // This row has no "+" prefix and passes true as the last argument, unlike the percent
            // boost rows above.
            CreateItemTile(groupType, title, 
                        Helper.FormatNumberWithSeparator(value, Helper.GetDecimal(value), style: true), 
                        true);
        }



        boostType = BoostType.AllFoodProductionHourRaw;
        // Raw food bonus, shown only on the food screen and using the same title carry-over as the
        // rows above.
        if(Type == StatisticsItemType.Food && DataHelper.GetBoostBonus(boostType) > 0)
        {
            DrawSeparatorLine(groupType, ref topSeparator);

            int value = CoreBase.Game.User.Boosts[boostType].Value;

            title = title == string.Empty ? Language.Boosts.BoostsName[(int)BoostType.AllFoodProductionHourRaw] : title;

            CreateItemTile(groupType, title, 
                        Helper.FormatNumberWithSeparator(value, Helper.GetDecimal(value), style: true), 
                        true);
        }


        boostType = BoostType.MeadProductionHourRaw;
        // Mead and patron raw boosts are checked only on the silver screen.
        if(Type == StatisticsItemType.Silver && DataHelper.GetBoostBonus(boostType) > 0)
        {
            DrawSeparatorLine(groupType, ref topSeparator);

            int value = CoreBase.Game.User.Boosts[boostType].Value;

            title = title == string.Empty ? Language.Boosts.BoostsName[(int)BoostType.MeadProductionHourRaw] : title;

            CreateItemTile(groupType, title, 
                        "+" + Helper.FormatNumberWithSeparator(value, Helper.GetDecimal(value), style: true) + "[-]", 
                        false);
        }

        boostType = BoostType.PatronProductionHourRaw;
        if(Type == StatisticsItemType.Silver && DataHelper.GetBoostBonus(boostType) > 0)
        {
            DrawSeparatorLine(groupType, ref topSeparator);

            int value = CoreBase.Game.User.Boosts[boostType].Value;

            title = title == string.Empty ? Language.Boosts.BoostsName[(int)BoostType.MeadProductionHourRaw] : title;

            CreateItemTile(groupType, title, 
                        Helper.FormatNumberWithSeparator(value, Helper.GetDecimal(value), style: true), 
                        true);
        }

        // The VIP rows need an active VIP status, VIP data with Id above 0, and a mapped household
        // boost. GetBoostTypeVip returns Undefined for any unmapped type.
        BoostType boostVipType = GetBoostTypeVip(Type);
        if(CoreBase.Game.User.VipStatus == VipStatusType.Active && CoreBase.Game.User.VipStatusData != null && 
            CoreBase.Game.User.VipStatusData.Id > 0 && boostVipType != BoostType.Undefined)
        {
            DrawSeparatorLine(groupType, ref topSeparator);

            // The VIP bonus is shown as a percentage through FormatPercent with a "+" prefix, and
            // only when positive.
            float value = DataHelper.GetBoostBonus(boostVipType);
            if(value > 0)
            {
                CreateItemTile(groupType, string.Format(Language.Stronghold_Statistics_Miscellaneous_Screen.VIPStatistics, Language.Vip_Bonuses_Screen.BonusList[(int)boostVipType]), 
                           string.Format("+{0}", Helper.FormatPercent(value.ToString())), 
                           false);
            }
            
            if(Type == StatisticsItemType.Food)
            {
                // On the food screen, the VIP food-consumption reduction is listed with a "-"
                // prefix because it lowers upkeep.
                value = DataHelper.GetBoostBonus(BoostType.FoodConsumptionPercent);
                if(value > 0)
                {
                    DrawSeparatorLine(groupType, ref topSeparator);
                    CreateItemTile(groupType, string.Format(Language.Stronghold_Statistics_Miscellaneous_Screen.VIPStatistics, Language.Vip_Bonuses_Screen.BonusList[(int)BoostType.FoodConsumptionPercent]), 
                               string.Format("-{0}", Helper.FormatPercent(value.ToString())), 
                               false);
                }
            }
        }

        HeroSkillsType heroSkillsType = GetHeroSkillsType(Type);

        // The total hero bonus for the skill decides whether to list anything. Each contributing
        // skill then gets its own row, labelled by its skill id. Silver maps to
        // IncomeOfProsperity.
        if(DataHelper.GetHeroBonusValue(heroSkillsType) > 0)
        {
            Dictionary<int, float> skillsList = DataHelper.GetHeroSkillsBonusListByType(heroSkillsType);
            if(skillsList != null)
            {
                foreach(KeyValuePair<int, float> pair in skillsList)
                {
                    DrawSeparatorLine(groupType, ref topSeparator);

                    CreateItemTile(groupType, string.Format(Language.Stronghold_Statistics_Miscellaneous_Screen.HeroSkillsStatistics, Language.Hero_Skills.Name[pair.Key]), 
                               "+" + Helper.FormatNumberWithSeparator(pair.Value, Helper.GetDecimal(pair.Value), style: true), 
                               false);
                }
            }
        }

        // Hero food-consumption skills are listed on the food screen without checking the total
        // first, and each is shown with a "-" prefix.
        if(Type == StatisticsItemType.Food)
        {
            Dictionary<int, float> skillsList = DataHelper.GetHeroSkillsBonusListByType(HeroSkillsType.FoodConsumption);
            if(skillsList != null)
            {
                foreach(KeyValuePair<int, float> pair in skillsList)
                {
                    DrawSeparatorLine(groupType, ref topSeparator);

                    CreateItemTile(groupType, string.Format(Language.Stronghold_Statistics_Miscellaneous_Screen.HeroSkillsStatistics, Language.Hero_Skills.Name[pair.Key]), 
                               "-" + Helper.FormatNumberWithSeparator(pair.Value, Helper.GetDecimal(pair.Value), style: true), 
                               false);
                }
            }
        }

        // Research bonus for this resource. Silver has no mapping here and gets Undefined.
        ResearchType researchType = GetResearchType(Type);

        if(DataHelper.GetUserResearchValue(researchType) > 0)
        {
            DrawSeparatorLine(groupType, ref topSeparator);

            float value = DataHelper.GetUserResearchValue(researchType);
            CreateItemTile(groupType, string.Format(Language.Stronghold_Statistics_Miscellaneous_Screen.KnowledgeStatistics, Language.Researches.Name[(int)researchType]), 
                       "+" + Helper.FormatNumberWithSeparator(value, Helper.GetDecimal(value), style: true), 
                       false);
        }

        // Livestock research is checked for every resource type, not only food.
        researchType = ResearchType.Livestock;
        if(DataHelper.GetUserResearchValue(researchType) > 0)
        {
            DrawSeparatorLine(groupType, ref topSeparator);

            var value = DataHelper.GetUserResearchValue(researchType);
            CreateItemTile(groupType, string.Format(Language.Stronghold_Statistics_Miscellaneous_Screen.KnowledgeStatistics, Language.Researches.Name[(int)researchType]), 
                       "+" + Helper.FormatNumberWithSeparator(value, Helper.GetDecimal(value), style: true), 
                       false);
        }

        // Armor bonus looked up by character type. The label is indexed by the numeric character
        // type.
        CharacterType characterType = GetCharacterType(Type);

        if(DataHelper.GetArmorBonus(characterType) > 0)
        {
            DrawSeparatorLine(groupType, ref topSeparator);

            float value = DataHelper.GetArmorBonus(characterType);
            CreateItemTile(groupType, string.Format(Language.Stronghold_Statistics_Miscellaneous_Screen.ItemStatistics, Language.Forge_Dialog.BonusesOfMaterialsForCraft[(int)characterType]), 
                       "+" + Helper.FormatNumberWithSeparator(value, Helper.GetDecimal(value), style: true), 
                       false);
        }

        CreateGroupSpacing(groupType, 10);
    }

    private void FillBuildingsStatistics(StatisticGroupType groupType)
    {
        // Constructions group: a header tile from the subclass, then one row for each production
        // building of this resource.
        CreateSeparatorTile(groupType, Language.Stronghold_Statistics_AnyResourse_Screen.Constructions);

        CreateResourceBuildingTile(groupType);

        bool topSeparator = false;

        // Goes through every building of the current city and keeps only those whose type equals
        // this resource's production building type.
        foreach(KeyValuePair<string, BuildingData> item in CoreBase.Game.User.CurrentCity.Buildings)
        {
            DictionaryInfo.Building building = item.Value.Building;
            if(building.Type != GetBuildingTypeResources(Type)) continue;

            var value = DataHelper.GetBuildingBonus(item.Value, GetBuildingBonusType(Type));
            // The bonus is scaled by 3600 to an hourly figure and rounded, so 0.25 becomes 900.
            // The result stays in a float variable.
            value = Mathf.RoundToInt(value * 3600);

            DrawSeparatorLine(groupType, ref topSeparator);

            CreateSecondaryBuildingTile(groupType, building, item.Value, value);
        }

        CreateGroupSpacing(groupType, 10);
    }
    
    private void FillUnitsStatistics(StatisticGroupType groupType)
    {
        CreateSeparatorTile(groupType, Language.Stronghold_Statistics_AnyResourse_Screen.FoodConsumption);

        // Header tile for the units group, drawn before any unit rows.
        CreateUnitBuildingTile(groupType);

        bool topSeparator = false;

        // Goes through every unit type in the game dictionary, not just the ones the city owns.
        foreach(KeyValuePair<Braredex.Vikings.Server.API.Dictionary.UnitId, DictionaryInfo.Unit> item in CoreBase.Game.Dictionary.Units)
        {
            // Unit types with no units in the current city are skipped, so only units that are
            // present get rows.
            int count = DataHelper.GetAllUnitsCount(item.Value.Id, CoreBase.Game.User.CurrentCityId);
            if(count == 0) continue;

            DrawSeparatorLine(groupType, ref topSeparator);

            // The reduction is recomputed for each unit type, although it does not depend on the
            // unit.
            float value = GetUnitCunsumptionReduceValue();
            // Hourly upkeep is count × upkeep × (1 − reduction) × 3600, rounded. For 10 units with
            // upkeep 0.01 and a 0.25 reduction: 10 × 0.01 × 0.75 × 3600 = 270.
            value = Mathf.RoundToInt(count  * item.Value.Upkeep * (1 - value) * 3600);

            CreateSecondaryUnitTile(groupType, item.Value, (int)value, count);
        }
        CreateGroupSpacing(groupType, 10);
    }

    /// <summary>
    /// Adds the VIP food-consumption boost and the hero food-consumption bonus, each given in
    /// percent, as fractions. The sum is capped at 1 so upkeep never goes negative. For example, 20
    /// and 10 give 0.3, while 70 and 50 give 1.2, which is capped to 1 and makes upkeep 0.
    /// </summary>
    private float GetUnitCunsumptionReduceValue()
    {
        float value = 0;

        var boostValue = DataHelper.GetBoostBonus(BoostType.FoodConsumptionPercent);
        value += boostValue * 0.01f;

        value += DataHelper.GetHeroBonusValue(HeroSkillsType.FoodConsumption) * 0.01f;     
        
        value = Mathf.Min(value, 1);

        return value;
    }

    /// <summary>
    /// Production building type for each resource, with silver mapped to Manor. Any other type
    /// gives Undefined, which GetBuildingByType and the building filter then use.
    /// </summary>
    protected static DictionaryInfo.BuildingType GetBuildingTypeResources(StatisticsItemType type)
    {
        switch (type)
        {
            case StatisticsItemType.Food: return DictionaryInfo.BuildingType.Food;
            case StatisticsItemType.Wood: return DictionaryInfo.BuildingType.Wood;
            case StatisticsItemType.Stone: return DictionaryInfo.BuildingType.Stone;
            case StatisticsItemType.Silver: return DictionaryInfo.BuildingType.Manor;
            case StatisticsItemType.Metal: return DictionaryInfo.BuildingType.Metal;
        }
        return DictionaryInfo.BuildingType.Undefined;
    }

    /// <summary>
    /// Capacity bonus keyed by building type rather than by resource, again with Manor standing for
    /// silver. Unmapped buildings give Unknown.
    /// </summary>
    protected static DictionaryInfo.BuildingBonusType GetBuildingBonusTypeCapacity(DictionaryInfo.BuildingType type)
    {
        switch (type)
        {
            case DictionaryInfo.BuildingType.Food: return DictionaryInfo.BuildingBonusType.FoodCapacity;
            case DictionaryInfo.BuildingType.Metal: return DictionaryInfo.BuildingBonusType.MetalCapacity;
            case DictionaryInfo.BuildingType.Stone: return DictionaryInfo.BuildingBonusType.StoneCapacity;
            case DictionaryInfo.BuildingType.Wood: return DictionaryInfo.BuildingBonusType.WoodCapacity;
            case DictionaryInfo.BuildingType.Manor: return DictionaryInfo.BuildingBonusType.SilverCapacity;
        }
        return DictionaryInfo.BuildingBonusType.Unknown;
    }

    /// <summary>
    /// Resource-capacity bonus keyed directly by the statistics type. It is available to
    /// subclasses.
    /// </summary>
    protected static DictionaryInfo.BuildingBonusType GetBuildingBonusTypeResourceCapacity(StatisticsItemType type)
    {
        switch (type)
        {
            case StatisticsItemType.Food: return DictionaryInfo.BuildingBonusType.ResourceCapacityFood;
            case StatisticsItemType.Metal: return DictionaryInfo.BuildingBonusType.ResourceCapacityMetal;
            case StatisticsItemType.Stone: return DictionaryInfo.BuildingBonusType.ResourceCapacityStone;
            case StatisticsItemType.Wood: return DictionaryInfo.BuildingBonusType.ResourceCapacityWood;
            case StatisticsItemType.Silver: return DictionaryInfo.BuildingBonusType.ResourceCapacitySilver;
        }

        return DictionaryInfo.BuildingBonusType.Unknown;
    }

    /// <summary>
    /// Hourly production bonus for each resource, read per building in FillBuildingsStatistics.
    /// </summary>
    private static DictionaryInfo.BuildingBonusType GetBuildingBonusType(StatisticsItemType type)
    {
        switch (type)
        {
            case StatisticsItemType.Food: return DictionaryInfo.BuildingBonusType.FoodProductionHour;
            case StatisticsItemType.Wood: return DictionaryInfo.BuildingBonusType.WoodProductionHour;
            case StatisticsItemType.Stone: return DictionaryInfo.BuildingBonusType.StoneProductionHour;
            case StatisticsItemType.Metal: return DictionaryInfo.BuildingBonusType.MetalProductionHour;
            case StatisticsItemType.Silver: return DictionaryInfo.BuildingBonusType.SilverProductionHour;
        }
        return DictionaryInfo.BuildingBonusType.Unknown;
    }

    /// <summary>
    /// Key into the city's resource table. Unmapped types give None.
    /// </summary>
    private static ResourceType GetResourceType(StatisticsItemType type)
    {
        switch (type)
        {
            case StatisticsItemType.Food: return ResourceType.Food;
            case StatisticsItemType.Metal: return ResourceType.Metal;
            case StatisticsItemType.Stone: return ResourceType.Stone;
            case StatisticsItemType.Wood: return ResourceType.Wood;
            case StatisticsItemType.Silver: return ResourceType.Silver;
        }

        return ResourceType.None;
    }

    /// <summary>
    /// Percent production boost specific to each resource.
    /// </summary>
    private static BoostType GetBoostType(StatisticsItemType type)
    {
        switch (type)
        {
            case StatisticsItemType.Food: return BoostType.FoodProductionHourPercent;
            case StatisticsItemType.Wood: return BoostType.WoodProductionHourPercent;
            case StatisticsItemType.Stone: return BoostType.StoneProductionHourPercent;
            case StatisticsItemType.Metal: return BoostType.MetalProductionHourPercent;
            case StatisticsItemType.Silver: return BoostType.SilverProductionHourPercent;
        }

        return BoostType.Undefined;
    }

    /// <summary>
    /// Household boost for each resource, used for the VIP row.
    /// </summary>
    private static BoostType GetBoostTypeVip(StatisticsItemType type)
    {
        switch (type)
        {
            case StatisticsItemType.Food: return BoostType.HouseholdFoodProductionHourPercent;
            case StatisticsItemType.Wood: return BoostType.HouseholdWoodProductionHourPercent;
            case StatisticsItemType.Stone: return BoostType.HouseholdStoneProductionHourPercent;
            case StatisticsItemType.Metal: return BoostType.HouseholdMetalProductionHourPercent;
            case StatisticsItemType.Silver: return BoostType.HouseholdSilverProductionHourPercent;
        }

        return BoostType.Undefined;
    }

    /// <summary>
    /// Hero production skill for each resource, with silver mapped to IncomeOfProsperity.
    /// </summary>
    private static HeroSkillsType GetHeroSkillsType(StatisticsItemType type)
    {
        switch (type)
        {
            case StatisticsItemType.Food: return HeroSkillsType.FoodProduction;
            case StatisticsItemType.Wood: return HeroSkillsType.WoodProduction;
            case StatisticsItemType.Stone: return HeroSkillsType.StoneProduction;
            case StatisticsItemType.Metal: return HeroSkillsType.MetalProduction;
            case StatisticsItemType.Silver: return HeroSkillsType.IncomeOfProsperity;
        }

        return HeroSkillsType.Undefined;
    }

    /// <summary>
    /// Research for each resource. Silver falls through to Undefined.
    /// </summary>
    private static ResearchType GetResearchType(StatisticsItemType type)
    {
        switch (type)
        {
            case StatisticsItemType.Food: return ResearchType.Agriculture;
            case StatisticsItemType.Wood: return ResearchType.WoodProcessing;
            case StatisticsItemType.Stone: return ResearchType.Mining;
            case StatisticsItemType.Metal: return ResearchType.Smithing;
        }

        return ResearchType.Undefined;
    }

    /// <summary>
    /// Character type whose armor bonus applies to each resource.
    /// </summary>
    private static CharacterType GetCharacterType(StatisticsItemType type)
    {
        switch (type)
        {
            case StatisticsItemType.Food: return CharacterType.Agricultural;
            case StatisticsItemType.Silver: return CharacterType.Hospitality;
            case StatisticsItemType.Wood: return CharacterType.Pioneer;
            case StatisticsItemType.Stone: return CharacterType.Mason;
            case StatisticsItemType.Metal: return CharacterType.Cooper;
        }
        return CharacterType.Undefined;
    }
}
