/*
 * Drives the build and improve block of a building panel. It prices the next level in resources,
 * items and gold, shows the boosted construction time, and sends build or upgrade commands.
 * BuildingsUpdated recomputes every shown value from the panel data and decides whether the block
 * is visible at all; each click handler derives the same building and level again before acting.
 * Two child holders show resource and item prices, and a click on a short resource reaches
 * OpenResourceHandler through the holder's OpenResource event. CreateControls adds competition and
 * item subscriptions, and Clean removes them and releases the hint.
 */
using System.Collections.Generic;

using UnityEngine;

using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;

using Server;

using Data;

using DictionaryInfo;


public class BuildingImproveBlock : ImproveBlock
{
    /// <summary>
    /// Resource price row; its OpenResource event leads to OpenResourceHandler.
    /// </summary>
    private BuildingImproveBlockPriceHolder _resourceHolder;
    /// <summary>
    /// Item price row. It is created only when the next level's virtual prices include items;
    /// otherwise it stays null and the item paths skip it.
    /// </summary>
    private BuildingImproveBlockPriceItemsHolder _itemsHolder;

    private HintControl _hint;
    /// <summary>
    /// Build time with every boost except the competition bonus; TimeBonusClick shows it beside the
    /// competition percent.
    /// </summary>
    private float _upgradeTime;
    /// <summary>
    /// Build time that also applies the competition bonus; ImproveTime displays this value.
    /// </summary>
    private float _competitionUpgradeTime;

    public BuildingImproveBlock()
        : base("Blocks/Improve")
    {
    }

    public override void Clean()
    {
        base.Clean();

        // Removing a handler that was never added does nothing in C# events, so ItemsChanged can
        // be removed even when no item holder subscribed it.
        CoreBase.Game.CompetitionsManager.Changed -= CompetitionsChangedHandler;
        CoreBase.Game.ItemManager.ItemsChanged -= ItemsChangedHandler;

        // _hint is created in CreateControls, so Clean relies on that having run.
        _hint.Clean();
        _hint = null;
    }

    #region Price
    public override void PriceHolderClick()
    {
        base.PriceHolderClick();

        // If CheckBuildingTask fails, the click stops before any price is checked.
        if (!CoreBase.Game.BuildingManager.CheckBuildingTask(Data.CityId))
            return;

        BuildingData buildingData = Data.Get<BuildingData>("buildingData");
        // A placed building comes from "buildingData" with its own level; otherwise the "building"
        // entry is used with level 0, so the target is always level + 1.
        Building building = buildingData != null ? buildingData.Building : Data.Get<Building>("building");
        int level = buildingData != null ? buildingData.Level : 0;

        Condition problems = DataHelper.GetUpgradeProblems(Data.CityId, level + 1, building);

        // The buy panel opens only when the next level has resource shortfalls.
        if (problems.Prices.Count == 0)
            return;

        OpenResourceBuyPanel(building, level + 1);
    }

    public void TimeBonusClick()
    {
        int bonus = CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(BonusType.General_Light_Base_BuildLighting);
        PanelData data = new PanelData();
        // Hint text in NGUI colour tags: the time before the competition bonus, then the
        // competition percent.
        data.Set("text", "[FFE49C]" + Helper.SecondsToString(_upgradeTime, " ") + "[-][FEDF03] - " + Helper.FormatPercent(bonus.ToString()) + "[-]");
        _hint.SetData(data);
    }
    #endregion

    #region Improve
    public override void ImproveClick()
    {
        base.ImproveClick();

        // A tap while a server command is pending or a panel is opening sends nothing.
        if (Server.BasePlugin.IsWaitCommand || PanelManager.Instance.IsPanelOpening)
            return;

        if (Data == null || ParentPanel == null || ParentPanel.IsCleaning)
            return;

        if (!CoreBase.Game.BuildingManager.CheckBuildingTask(Data.CityId))
            return;

        BuildingData buildingData = Data.Get<BuildingData>("buildingData");
        Building building = buildingData != null ? buildingData.Building : Data.Get<Building>("building");
        int level = buildingData != null ? buildingData.Level : 0;

        //cost
        Obtains obtains = DataHelper.GetUpgradeObtains(building, level + 1);
        // Item prices are checked before resources. The first item the user lacks, or holds fewer
        // of than Value (for example, 3 needed and 2 owned), opens the item shop and ends the
        // click.
        if (obtains != null && obtains.Virtual.Prices.Count > 0)
        {
            List<PriceBase> priceBases = obtains.Virtual.Prices;
            for (int i = 0; i < priceBases.Count; i++)
            {
                if (priceBases[i].Type != PriceType.Item)
                    continue;

                ItemPrice itemprice = priceBases[i] as ItemPrice;
                if (itemprice == null)
                    continue;

                ItemData item = DataHelper.GetUserItem(itemprice.ItemId);
                if (item == null)
                {
                    PanelManager.OpenRequirementItemShop(itemprice);
                    return;
                }
                if (itemprice.Value > item.Count)
                {
                    PanelManager.OpenRequirementItemShop(itemprice);
                    return;
                }
            }
        }

        // Once items are covered, any resource shortfall opens the buy panel instead of sending a
        // command.
        Condition problems = DataHelper.GetUpgradeProblems(Data.CityId, level + 1, building);
        if (problems != null && problems.Prices.Count > 0)
        {
            OpenResourceBuyPanel(building, level + 1);
            return;
        }

        // An unbuilt building is built at level 1 on the panel's placement, and all panels close.
        // A built one is upgraded by its key, and the panel stays open.
        if (!DataHelper.IsBuilded(buildingData))
        {
            CoreBase.Server.Building.Build(Data.CityId, building.Id, Data.PlacementId, 1, ObtainType.City);
            PanelManager.CloseAll();
        }
        else if (buildingData != null)
        {
            CoreBase.Server.Building.Upgrade(Data.CityId, buildingData.Key, ObtainType.City);
        }
    }

    /// <summary>
    /// Reached from a resource price widget click. It checks shortfalls again, so nothing opens if
    /// resources have since become sufficient.
    /// </summary>
    private void OpenResourceHandler()
    {
        BuildingData buildingData = Data.Get<BuildingData>("buildingData");
        Building building = buildingData != null ? buildingData.Building : Data.Get<Building>("building");
        int level = buildingData != null ? buildingData.Level : 0;

        Condition problems = DataHelper.GetUpgradeProblems(Data.CityId, level + 1, building);

        if (problems != null && problems.Prices.Count > 0)
        {
            OpenResourceBuyPanel(building, level + 1);
        }
    }
    #endregion

    #region Donate improve
    public override void DonateImproveClick()
    {
        base.DonateImproveClick();

        if (Server.BasePlugin.IsWaitCommand || PanelManager.Instance.IsPanelOpening)
            return;

        if (Data == null || ParentPanel == null||ParentPanel.IsCleaning)
            return;

        BuildingData buildingData = Data.Get<BuildingData>("buildingData");
        Building building = buildingData != null ? buildingData.Building : Data.Get<Building>("building");
        var isBuilded = buildingData != null && DataHelper.IsBuilded(buildingData);
        // Here the level is 0 unless the building is actually built, so an unbuilt placed entry is
        // priced and sent as a new build.
        int level = isBuilded ? buildingData.Level : 0;

        long needGold = DataHelper.GetUpgradeMoney(building, level + 1);

        // A negative gold price means the level has no donate price, and an alert reports that.
        if (needGold < 0)
        {
            PanelManager.OpenAlertDialog("Problem", "Can't be upgraded by donate: no information", PanelManager.Back, Language.Common.Close);
            return;
        }

        if (CoreBase.Game.User.Money < needGold)
        {
            // The building id is recorded as the deposit trigger before the not-enough-money
            // dialog opens.
            BillingStatistics.SetTriggerType(DepositTriggerType.BuildingImprove, building.Id.ToString());
            PanelManager.OpenNotEnoughtMoneyDialog();
            return;
        }

        if (!isBuilded)
        {
            // The gold path uses ObtainType.Council, where ImproveClick uses ObtainType.City.
            CoreBase.Server.Building.Build(Data.CityId, building.Id, Data.PlacementId, 1, ObtainType.Council);
            PanelManager.CloseAll();
        }
        else
        {
            CoreBase.Server.Building.Upgrade(Data.CityId, buildingData.Key, ObtainType.Council);
        }
        SoundManager.Instance.PlaySoundByName("construction_end");
    }
    #endregion

    protected override void CreateControls()
    {
        // The hint must exist before UpdateCompetitionBonus registers a target on it at the end of
        // this method.
        _hint = new HintControl(Parent.Instance.gameObject, 1000);

        _resourceHolder = new BuildingImproveBlockPriceHolder();
        _resourceHolder.OpenResource += OpenResourceHandler;
        AddChild(_resourceHolder);

        BuildingData buildingData = Data.Get<BuildingData>("buildingData");
        Building building = buildingData != null ? buildingData.Building : Data.Get<Building>("building");
        bool isBuilded = buildingData != null && DataHelper.IsBuilded(buildingData);
        int level = isBuilded ? buildingData.Level : 0;

        Obtains obtains = DataHelper.GetUpgradeObtains(building, level + 1);
        // Only item-type prices go to the item holder; BuildingsUpdated gives resource prices to
        // _resourceHolder. A repeated item id in one list would make Dictionary.Add throw.
        if (obtains != null && obtains.Virtual.Prices.Count > 0)
        {
            List<PriceBase> pricesBase = obtains.Virtual.Prices;
            Dictionary<int, long> prices = new Dictionary<int, long>();

            for (int i = 0; i < pricesBase.Count; i++)
            {
                if (pricesBase[i].Type != PriceType.Item)
                    continue;

                ItemPrice itemprice = pricesBase[i] as ItemPrice;
                if (itemprice != null)
                    prices.Add(itemprice.ItemId, itemprice.Value);
            }
            if (prices.Count > 0)
            {
                _itemsHolder = new BuildingImproveBlockPriceItemsHolder();
                _itemsHolder.SetPrices(prices);
                AddChild(_itemsHolder);
                // ItemsChanged is subscribed only together with an item holder, so owned counts
                // and their red colouring refresh when the inventory changes.
                CoreBase.Game.ItemManager.ItemsChanged += ItemsChangedHandler;
            }
        }
        Update();
        base.CreateControls();

        // The competition subscription comes after base setup, and the first refresh then sets the
        // bonus badge and its hint.
        CoreBase.Game.CompetitionsManager.Changed += CompetitionsChangedHandler;
        UpdateCompetitionBonus();
    }

    private void ItemsChangedHandler(UpdateTypes type, List<int> list)
    {
        if (Data == null || _itemsHolder == null)
            return;

        BuildingData buildingData = Data.Get<BuildingData>("buildingData");
        Building building = buildingData != null ? buildingData.Building : Data.Get<Building>("building");
        int level = buildingData != null ? buildingData.Level : 0;
        // Past MaxLevel there is no next level to price, so the holder keeps its current widgets.
        if (level + 1 > building.MaxLevel)
            return;

        List<PriceBase> pricesBase = building.Levels[level + 1].Obtains.Virtual.Prices;
        Dictionary<int, long> prices = new Dictionary<int, long>();

        for (int i = 0; i < pricesBase.Count; i++)
        {
            if (pricesBase[i].Type != PriceType.Item)
                continue;

            ItemPrice itemprice = pricesBase[i] as ItemPrice;
            if (itemprice != null)
                prices.Add(itemprice.ItemId, itemprice.Value);
        }
        // An empty item list leaves the old widgets in place rather than clearing them.
        if (prices.Count > 0)
        {
            _itemsHolder.SetPrices(prices);
        }
    }

    protected override void BuildingsUpdated()
    {
        base.BuildingsUpdated();

        // Nothing is refreshed while the parent panel is missing or cleaning up.
        if (Data == null || ParentPanel == null || ParentPanel.IsCleaning)
            return;

        CityData city = CoreBase.Game.User.GetCity(Data.CityId);

        BuildingData buildingData = Data.Get<BuildingData>("buildingData");
        if (buildingData != null)
        {
            // When the building reaches a positive "requiredLevel", the whole panel closes.
            int requiredLevel = Data.Get<int>("requiredLevel");
            if (requiredLevel > 0 && buildingData.Level >= requiredLevel)
            {
                PanelManager.Close(ParentPanel);
                return;
            }

            BuildingData queueData = DataHelper.GetQueueBuilding(buildingData.Key, Data.CityId);
            BuildingData destroyData = DataHelper.GetDestroyBuilding(buildingData.Key, Data.CityId);
            // While the building waits in the queue or is being destroyed, the block is hidden.
            if (queueData != null || destroyData != null)
            {
                Visible = false;
                return;
            }
        }

        Building building = buildingData != null ? buildingData.Building : Data.Get<Building>("building");
        if (building == null)
        {
            Visible = false;
            return;
        }

        // An unbuilt singleton is hidden when any building of its type already exists.
        if (building.Singleton)
        {
            List<BuildingData> datasList = DataHelper.GetBuildingsByType(building.Type, 0);
            if (!DataHelper.IsBuilded(buildingData) && datasList.Count >= 1)
            {
                Visible = false;
                return;
            }
        }

        int level = buildingData != null ? buildingData.Level : 0;

        Condition problems = DataHelper.GetUpgradeProblems(Data.CityId, level + 1, building);
        // Unmet requirements hide the block and skip all pricing. Price shortfalls alone keep it
        // visible.
        if (problems != null && problems.Requirements.Count > 0)
        {
            if (problems.Requirements.Count > 0)
            {
                Visible = false;
            }
            return;
        }
        else
        {
            // Improving is allowed only when the city's build queue is empty, and the block shows
            // only below MaxLevel.
            CanImprove = city.BuildingsQueue.Count == 0;
            Visible = level < building.MaxLevel;
        }

        // Each resource price is the level price times the cost bonus, truncated by the long cast.
        // For example, 999 food at 0.95 gives 949.
        float cityCostBonus = DataHelper.GetBuildingCostBonus();
        long upgradeFood = (long)(DataHelper.GetUpgradePrice(building, ResourceType.Food, level + 1) * cityCostBonus);
        FoodPrice = GetPriceValue(ResourceType.Food, upgradeFood);
        long upgradeWood = (long)(DataHelper.GetUpgradePrice(building, ResourceType.Wood, level + 1) * cityCostBonus);
        WoodPrice = GetPriceValue(ResourceType.Wood, upgradeWood);
        long upgradeMetal = (long)(DataHelper.GetUpgradePrice(building, ResourceType.Metal, level + 1) * cityCostBonus);
        MetalPrice = GetPriceValue(ResourceType.Metal, upgradeMetal);
        long upgradeStone = (long)(DataHelper.GetUpgradePrice(building, ResourceType.Stone, level + 1) * cityCostBonus);
        StonePrice = GetPriceValue(ResourceType.Stone, upgradeStone);

        // Silver is passed as 0, so this block never gets a silver widget.
        _resourceHolder.SetPrices(upgradeFood, upgradeWood, upgradeMetal, upgradeStone, 0);
        if (_itemsHolder != null)
        {
            if (level + 1 <= building.MaxLevel)
            {
                List<PriceBase> pricesBase = building.Levels[level + 1].Obtains.Virtual.Prices;
                Dictionary<int, long> prices = new Dictionary<int, long>();

                for (int i = 0; i < pricesBase.Count; i++)
                {
                    if (pricesBase[i].Type != PriceType.Item)
                        continue;

                    ItemPrice itemprice = pricesBase[i] as ItemPrice;
                    if (itemprice != null)
                        prices.Add(itemprice.ItemId, itemprice.Value);
                }
                if (prices.Count > 0)
                {
                    _itemsHolder.SetPrices(prices);
                }
            }
        }

        int time = DataHelper.GetUpgradeTime(building, level + 1);
        int competitionBonusTime = CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(BonusType.General_Light_Base_BuildLighting);
        float librariesBonus = DataHelper.GetUserResearchValue(ResearchType.Library);
        float questBonus = DataHelper.GetHeroBonusValue(HeroSkillsType.Architecture);
        float innerArmorBonus = DataHelper.GetArmorBonus(CharacterType.Inner);

        float countryBoostBonus = DataHelper.GetBoostBonus(BoostType.TimeBuildingUpgrade);
        countryBoostBonus += DataHelper.GetCitySkinBoost(BoostType.BuildingSpeedUpgrade);
        
        // The shrine ritual reduction is subtracted from the general one before it is applied.
        float ritualBoostBonus = DataHelper.GetBoostBonus(BoostType.HurryRitualsReduction) - DataHelper.GetBoostBonus(BoostType.HurryRitualsReductionShrine);

        // Worked trace: with a time of 1000 s and library + hero + armor bonuses of 25, the time
        // is 1000 / 1.25 = 800. A country boost of 10 gives 720, and a ritual boost of 0 keeps
        // 720. A competition bonus of 20 then gives 576 on the next line. The country and ritual
        // percents are capped at 100, so their factors never drop below zero.
        _upgradeTime = Mathf.RoundToInt((((float)time / (1f + (librariesBonus + questBonus + innerArmorBonus) * 0.01f)) * (1f - Mathf.Min(100, countryBoostBonus) * 0.01f)) * (1f - Mathf.Min(100, ritualBoostBonus) * 0.01f));
        _competitionUpgradeTime = Mathf.RoundToInt((((float)time / (1f + (librariesBonus + questBonus + innerArmorBonus) * 0.01f)) * (1f - Mathf.Min(100, countryBoostBonus) * 0.01f)) * (1f - Mathf.Min(100, ritualBoostBonus) * 0.01f) * (1f - competitionBonusTime * 0.01f));
        ImproveTime = Helper.SecondsToString(_competitionUpgradeTime, " ");

        // The gold price is shown with comma thousands separators.
        DonatePrice = Helper.FormatNumberWithSeparator(DataHelper.GetUpgradeMoney(building, level + 1), 0, ",", false);

        // Level 0 uses the construction wording. Higher levels use the improve wording with target
        // level + 1.
        if (level == 0)
        {
            ImproveText = Language.BuildingInfo.CostOfConstraction;
            LeftText = Language.BuildingInfo.BuildForResources;
            RightText = Language.BuildingInfo.BuildForGold;
            ImproveButtonText = Language.Common.Build;
            DonateImproveButtonText = Language.Common.BuildNow;
        }
        else
        {
            ImproveText = string.Format(Language.BuildingInfo.CostOfImprove, level + 1);
            LeftText = Language.BuildingInfo.ImproveForResources;
            RightText = Language.BuildingInfo.ImproveForGold;
            ImproveButtonText = Language.Common.Improve;
            DonateImproveButtonText = Language.Common.ImproveNow;
        }
    }

    private void OpenResourceBuyPanel(Building building, int level)
    {
        // Passes the obtains for the given level together with the current cost bonus.
        PanelManager.OpenResourceBuyPanel(Data.CityId, DataHelper.GetUpgradeObtains(building, level), 1, DataHelper.GetBuildingCostBonus());
    }

    private void UpdateCompetitionBonus()
    {
        int bonus = CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(BonusType.General_Light_Base_BuildLighting);
        // The badge shows only after the forced tutorial is finished and while the bonus is above
        // 0.
        CompetitionBonusTime = TutorialManager.Instance.ForceTutorialFinished && bonus > 0;
        CompetitionBonusTimeValue = string.Format("-{0}", Helper.FormatPercent(bonus.ToString()));

        // Both objects are found by path under this block's instance.
        var mainGO = Instance.transform.Find("BuildRegular/Time").gameObject;
        var competitionGO = Instance.transform.Find("BuildRegular/Time/CompetitionBonusTime").gameObject;

        if (CompetitionBonusTime)
        {
            // The hint is attached to the badge with id 1, the same id used to remove it.
            _hint.RegisterTarget(competitionGO, mainGO, this, TimeBonusClick, null, 5f, 1, -1);
        }
        else
        {
            _hint.UnregisterTarget(1);
        }
    }

    private void CompetitionsChangedHandler()
    {
        UpdateCompetitionBonus();
    }
}
