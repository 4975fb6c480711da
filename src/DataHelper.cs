/*
 * Look-ups that the controls share over the game's data: the player's cities, buildings, units,
 * marches, items, researches and bookmarks (CoreBase.Game.User) and their definitions in the game
 * dictionary (CoreBase.Game.Dictionary), and the game rules over them: what an upgrade costs and
 * lacks, the bonuses of buildings, hero, armor and boosts, march times and limits. A city id of 0
 * means the current city. A look-up that finds nothing gives null (or 0 for a count).
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using Data;

public static class DataHelper
{
    public static DictionaryInfo.Dictionary Dictionary
    {
        get { return CoreBase.Game.Dictionary; }
    }

    /// <summary>Units as commands send them ("unt"): [{uid, c}].</summary>
    public static SimpleJson.JSONArray CreateUnitsJson(Dictionary<UnitId, int> units)
    {
        var array = new SimpleJson.JSONArray();
        foreach (KeyValuePair<UnitId, int> unit in units)
        {
            var node = new SimpleJson.JSONClass();
            node["uid"] = (int)unit.Key;
            node["c"] = unit.Value;
            array.Add(node);
        }
        return array;
    }

    /// <summary>The bonus of each of the hero's skills of one type, by skill id (the current city's hero when none is given).</summary>
    public static Dictionary<int, float> GetHeroSkillsBonusListByType(HeroSkillsType type, HeroData hero = null)
    {
        var list = new Dictionary<int, float>();
        if (hero == null && CoreBase.Game.User != null && CoreBase.Game.User.CurrentCity != null)
            hero = CoreBase.Game.User.CurrentCity.Hero;
        if (hero == null)
            return list;

        foreach (KeyValuePair<int, int> skill in hero.Skills)
        {
            DictionaryInfo.HeroSkill info;
            DictionaryInfo.HeroLevel level;
            if (Dictionary.HeroSkills.TryGetValue(skill.Key, out info) && info.Type == type && info.Levels.TryGetValue(skill.Value, out level))
                list[skill.Key] = level.Value;
        }
        return list;
    }

    /// <summary>The sum of the bonuses of the hero's skills of one type.</summary>
    public static float GetHeroBonusValue(HeroSkillsType type, HeroData hero = null)
    {
        float sum = 0;
        foreach (float value in GetHeroSkillsBonusListByType(type, hero).Values)
            sum += value;
        return sum;
    }

    #region Cities and buildings

    public static CityData GetCity(int cityId)
    {
        var user = CoreBase.Game.User;
        if (user == null)
            return null;
        return user.GetCity(cityId > 0 ? cityId : user.CurrentCityId);
    }

    public static BuildingData GetBuildingData(string key, int cityId = 0)
    {
        var city = GetCity(cityId);
        BuildingData building;
        return city != null && key != null && city.Buildings.TryGetValue(key, out building) ? building : null;
    }

    /// <summary>The building with this key in the city's building queue.</summary>
    public static BuildingData GetQueueBuilding(string key, int cityId)
    {
        var city = GetCity(cityId);
        return city != null ? FindByKey(city.BuildingsQueue.Values, key) : null;
    }

    /// <summary>The building with this key in the city's demolition queue.</summary>
    public static BuildingData GetDestroyBuilding(string key, int cityId)
    {
        var city = GetCity(cityId);
        return city != null ? FindByKey(city.DestroyQueue.Values, key) : null;
    }

    private static BuildingData FindByKey(IEnumerable<BuildingData> buildings, string key)
    {
        foreach (var building in buildings)
        {
            if (building.Key == key)
                return building;
        }
        return null;
    }

    public static List<BuildingData> GetBuildingsByType(DictionaryInfo.BuildingType type, int cityId = 0)
    {
        var result = new List<BuildingData>();
        var city = GetCity(cityId);
        if (city == null)
            return result;
        foreach (var building in city.Buildings.Values)
        {
            var info = building.Building;
            if (info != null && info.Type == type)
                result.Add(building);
        }
        return result;
    }

    /// <summary>The city's building of this type; of several, the one of the highest level.</summary>
    public static BuildingData GetBuildingByType(DictionaryInfo.BuildingType type, int cityId = 0)
    {
        BuildingData best = null;
        foreach (var building in GetBuildingsByType(type, cityId))
        {
            if (best == null || building.Level > best.Level)
                best = building;
        }
        return best;
    }

    public static BuildingData GetBuildingById(int buildingId, int cityId)
    {
        var city = GetCity(cityId);
        if (city == null)
            return null;
        BuildingData best = null;
        foreach (var building in city.Buildings.Values)
        {
            if (building.Id == buildingId && (best == null || building.Level > best.Level))
                best = building;
        }
        return best;
    }

    public static BuildingData GetBuildingByPlacementId(int placementId, int cityId)
    {
        var city = GetCity(cityId);
        if (city == null)
            return null;
        foreach (var building in city.Buildings.Values)
        {
            if (building.PlacementId == placementId)
                return building;
        }
        return null;
    }

    public static bool IsBuilded(BuildingData building)
    {
        return building != null && building.Level > 0;
    }

    /// <summary>The definition of the building type, for one kind of city when given.</summary>
    public static DictionaryInfo.Building GetBuildingInfo(DictionaryInfo.BuildingType type, CityType? cityType = null)
    {
        if (Dictionary == null)
            return null;
        foreach (var building in Dictionary.Buildings.Values)
        {
            if (building.Type == type && (cityType == null || building.CityType == cityType.Value))
                return building;
        }
        return null;
    }

    public static string GetBuildingStoreIcon(DictionaryInfo.Building building)
    {
        return building != null ? building.StoreIcon : null;
    }

    public static string GetBuildingLevelSkin(BuildingData building)
    {
        var level = building != null ? building.CurrentLevelBuilding : null;
        return level != null ? level.Skin : null;
    }

    public static string GetBuildingLevelIcon(BuildingData building)
    {
        var level = building != null ? building.CurrentLevelBuilding : null;
        return level != null ? level.Icon : null;
    }

    public static string GetLevelSkin(DictionaryInfo.LocationLevel level)
    {
        return level != null ? level.Skin : null;
    }

    public static string GetCityModelBySkinId(int skinId)
    {
        DictionaryInfo.CityBoostSkin skin;
        return Dictionary != null && Dictionary.CitySkins.TryGetValue(skinId, out skin) ? skin.Model : null;
    }

    /// <summary>A timed record of the queue by its key (its queue key, whatever the queue is keyed by).</summary>
    private static T FindQueued<T>(Dictionary<string, T> queue, string key) where T : TimerData
    {
        if (queue == null || key == null)
            return null;
        T item;
        if (queue.TryGetValue(key, out item))
            return item;
        foreach (var queued in queue.Values)
        {
            if (queued.TimerKey == key)
                return queued;
        }
        return null;
    }

    public static BuildingData GetBuildingQueueData(string queueKey, int cityId)
    {
        var city = GetCity(cityId);
        return city != null ? FindQueued(city.BuildingsQueue, queueKey) : null;
    }

    public static BuildingData GetBuildingDestroyData(string queueKey, int cityId)
    {
        var city = GetCity(cityId);
        if (city == null)
            return null;
        var building = FindQueued(city.DestroyQueue, queueKey);
        if (building != null)
            return building;
        foreach (var queued in city.DestroyQueue.Values)
        {
            if (queued.DestroyKey == queueKey)
                return queued;
        }
        return null;
    }

    #endregion

    #region Resources and units

    public static double GetResourceCountInDouble(ResourceType type, int cityId = 0)
    {
        var city = GetCity(cityId);
        CityResourceData resource;
        return city != null && city.Resources.TryGetValue(type, out resource) ? resource.Value : 0;
    }

    public static int GetResourceCount(ResourceType type, int cityId = 0)
    {
        return (int)System.Math.Floor(GetResourceCountInDouble(type, cityId));
    }

    public static UnitData GetUnitById(UnitId id, int cityId = 0)
    {
        var city = GetCity(cityId);
        UnitData unit;
        return city != null && city.Units.TryGetValue(id, out unit) ? unit : null;
    }

    public static string GetUnitIcon(DictionaryInfo.Unit unit)
    {
        return unit != null ? unit.Icon : null;
    }

    public static string GetUnitIcon(UnitData unit)
    {
        return unit != null ? GetUnitIcon(unit.Unit) : null;
    }

    public static string GetUnitRoundIcon(DictionaryInfo.Unit unit)
    {
        return unit != null ? unit.RoundIcon : null;
    }

    public static string GetUnitSkin(DictionaryInfo.Unit unit)
    {
        return unit != null ? unit.Skin : null;
    }

    public static string GetUnitSkin(UnitData unit)
    {
        return unit != null ? GetUnitSkin(unit.Unit) : null;
    }

    public static UnitData GetUnitQueueData(int cityId, string queueKey)
    {
        var city = GetCity(cityId);
        return city != null ? FindQueued(city.UnitsQueue, queueKey) : null;
    }

    /// <summary>The city's training of this unit, if one runs.</summary>
    public static UnitData GetUnitQueueData(int cityId, UnitId unitId)
    {
        var city = GetCity(cityId);
        if (city == null)
            return null;
        foreach (var unit in city.UnitsQueue.Values)
        {
            if (unit.Id == unitId)
                return unit;
        }
        return null;
    }

    public static int GetUnitsInCityCount(int cityId)
    {
        var city = GetCity(cityId);
        int count = 0;
        if (city != null)
        {
            foreach (var unit in city.Units.Values)
                count += unit.Count;
        }
        return count;
    }

    public static int GetUnitsInCityCountByUnitClass(UnitClass unitClass, int cityId)
    {
        var city = GetCity(cityId);
        int count = 0;
        if (city == null || Dictionary == null)
            return 0;
        foreach (var unit in city.Units.Values)
        {
            DictionaryInfo.Unit info;
            if (Dictionary.Units.TryGetValue(unit.Id, out info) && info.Class == unitClass)
                count += unit.Count;
        }
        return count;
    }

    /// <summary>The city's resurrection in the hospital, if one runs.</summary>
    public static RecoveryData GetResurrectionQueueData(int cityId)
    {
        var user = CoreBase.Game.User;
        if (user == null)
            return null;
        if (cityId == 0)
            cityId = user.CurrentCityId;
        foreach (var resurrection in user.ResurrectionQueue.Values)
        {
            if (resurrection.CityId == cityId)
                return resurrection;
        }
        return null;
    }

    /// <summary>The city's recovery in the hospital, if one runs.</summary>
    public static RecoveryData GetRecoveryQueueData(int cityId)
    {
        var user = CoreBase.Game.User;
        if (user == null || user.RecoveryQueue == null)
            return null;
        if (cityId == 0)
            cityId = user.CurrentCityId;
        foreach (var recovery in user.RecoveryQueue.Values)
        {
            if (recovery.CityId == cityId)
                return recovery;
        }
        return null;
    }

    #endregion

    #region Marches

    public static int CountMarches(int cityId)
    {
        var city = GetCity(cityId);
        return city != null ? city.March.Count : 0;
    }

    public static MarchData GetMarchData(int cityId, string key)
    {
        var city = GetCity(cityId);
        MarchData march;
        return city != null && key != null && city.March.TryGetValue(key, out march) ? march : null;
    }

    public static ForeignMarchData GetForeignMarchData(int cityId, string key)
    {
        var city = GetCity(cityId);
        ForeignMarchData march;
        return city != null && key != null && city.ForeignMarch.TryGetValue(key, out march) ? march : null;
    }

    /// <summary>The city's march in this direction that goes to or comes from the point.</summary>
    public static MarchData GetMarchByPoint(Point point, int cityId, MarchDirection direction)
    {
        var city = GetCity(cityId);
        if (city == null || point == null)
            return null;
        foreach (var march in city.March.Values)
        {
            var view = march.GetViewData();
            if (march.Direction == direction && (view.EndPoint == point || view.StartPoint == point))
                return march;
        }
        return null;
    }

    #endregion

    #region Items, researches, bookmarks

    public static DictionaryInfo.Item GetItemInfo(int id)
    {
        DictionaryInfo.Item item;
        return Dictionary != null && Dictionary.Items.TryGetValue(id, out item) ? item : null;
    }

    /// <summary>The item of this type; of several, the one listed first by sort id.</summary>
    public static DictionaryInfo.Item GetItemInfo(ItemType type)
    {
        if (Dictionary == null)
            return null;
        DictionaryInfo.Item best = null;
        foreach (var item in Dictionary.Items.Values)
        {
            if (item.Type == type && (best == null || item.SortId < best.SortId))
                best = item;
        }
        return best;
    }

    public static ItemData GetUserItem(int id)
    {
        var user = CoreBase.Game.User;
        ItemData item;
        return user != null && user.Items.TryGetValue(id, out item) ? item : null;
    }

    public static ItemData GetUserItem(ItemType type)
    {
        var info = GetItemInfo(type);
        return info != null ? GetUserItem(info.Id) : null;
    }

    public static DictionaryInfo.Research GetResearch(ResearchType type)
    {
        DictionaryInfo.Research research;
        return Dictionary != null && Dictionary.Research.TryGetValue(type, out research) ? research : null;
    }

    public static int GetUserResearchLevel(ResearchType type)
    {
        var user = CoreBase.Game.User;
        int level;
        return user != null && user.Research.TryGetValue(type, out level) ? level : 0;
    }

    /// <summary>What the player's level of the research gives (0 before the first level).</summary>
    public static float GetUserResearchValue(ResearchType type)
    {
        var research = GetResearch(type);
        DictionaryInfo.ResearchLevel level;
        return research != null && research.Levels.TryGetValue(GetUserResearchLevel(type), out level) ? level.Value : 0f;
    }

    public static ResearchData GetResearchQueueData(string queueKey)
    {
        var user = CoreBase.Game.User;
        return user != null ? FindQueued(user.ResearchQueue, queueKey) : null;
    }

    /// <summary>The researches of one class in the dictionary.</summary>
    public static List<DictionaryInfo.Research> GetResearchByClass(ResearchClass researchClass)
    {
        var result = new List<DictionaryInfo.Research>();
        if (Dictionary == null)
            return result;
        foreach (var research in Dictionary.Research.Values)
        {
            if (research.Class == researchClass)
                result.Add(research);
        }
        return result;
    }

    public static TaskData GetTaskData(string key)
    {
        var user = CoreBase.Game.User;
        TaskData task;
        return user != null && key != null && user.Tasks.TryGetValue(key, out task) ? task : null;
    }

    public static BookmarkData GetBookmark(Point point)
    {
        var user = CoreBase.Game.User;
        if (user == null || point == null)
            return null;
        foreach (var bookmark in user.Bookmarks.Values)
        {
            if (bookmark.Point == point)
                return bookmark;
        }
        return null;
    }

    public static DictionaryInfo.Wonder GetWonderById(int id)
    {
        DictionaryInfo.Wonder wonder;
        return Dictionary != null && Dictionary.Wonders.TryGetValue(id, out wonder) ? wonder : null;
    }

    /// <summary>The value of the player's boost of this type (0 without one).</summary>
    public static float GetBoostBonus(BoostType type)
    {
        var user = CoreBase.Game.User;
        BoostData boost;
        return user != null && user.Boosts.TryGetValue(type, out boost) ? boost.Value : 0f;
    }

    /// <summary>Of the items, the smallest whose value covers what is needed; when none does, the largest.</summary>
    public static DictionaryInfo.Item FindSuitableItem(List<DictionaryInfo.Item> items, double needed)
    {
        DictionaryInfo.Item covering = null, largest = null;
        if (items == null)
            return null;
        foreach (var item in items)
        {
            if (item.Value >= needed && (covering == null || item.Value < covering.Value))
                covering = item;
            if (largest == null || item.Value > largest.Value)
                largest = item;
        }
        return covering ?? largest;
    }

    /// <summary>The player's tasks that are done and wait for their reward.</summary>
    public static int GetCompletedTasksCount()
    {
        return CountTasks(TaskStatus.Complete);
    }

    /// <summary>The player's tasks that can be started.</summary>
    public static int GetAvailableTasksCount()
    {
        return CountTasks(TaskStatus.Active);
    }

    private static int CountTasks(TaskStatus status)
    {
        var user = CoreBase.Game.User;
        int count = 0;
        if (user == null)
            return 0;
        foreach (var task in user.Tasks.Values)
        {
            if (task.Status == status)
                count++;
        }
        return count;
    }

    public static int GetMaxVipLevel()
    {
        int max = 0;
        if (Dictionary != null)
        {
            foreach (var level in Dictionary.VipLevels.Keys)
                max = System.Math.Max(max, level);
        }
        return max;
    }

    #endregion

    #region Map locations

    public static WorldLocationData GetLocationData(Point point)
    {
        var user = CoreBase.Game.User;
        WorldLocationData location;
        return user != null && point != null && user.WorldLocations.TryGetValue(point, out location) ? location : null;
    }

    /// <summary>A player holds the location.</summary>
    public static bool IsAnyPlayerOwnLocation(WorldLocationData location)
    {
        return location != null && location.Data != null && location.Data.User != null;
    }

    /// <summary>The location's holder is in the player's alliance.</summary>
    public static bool IsAllianceMember(WorldLocationData location)
    {
        var alliance = CoreBase.Game.User != null ? CoreBase.Game.User.Alliance : null;
        if (alliance == null || !IsAnyPlayerOwnLocation(location))
            return false;
        var holderAlliance = location.Data.User.Alliance;
        return holderAlliance != null && holderAlliance.Id == alliance.Id;
    }

    /// <summary>Another player, not of the player's alliance, holds the location.</summary>
    public static bool IsEnemyPlayerOwnLocation(WorldLocationData location)
    {
        return IsAnyPlayerOwnLocation(location)
            && location.Data.User.Id != CoreBase.Game.User.Id
            && !IsAllianceMember(location);
    }

    #endregion

    #region Players and texts

    public static string GetUserName(UserData user)
    {
        return user != null ? user.Name : string.Empty;
    }

    /// <summary>"[TAG] Name" for a member of an alliance, else the name.</summary>
    public static string GetUserNameWithAllianceTag(UserData user)
    {
        if (user == null)
            return string.Empty;
        return user.Alliance != null && !string.IsNullOrEmpty(user.Alliance.Tag)
            ? "[" + user.Alliance.Tag + "] " + user.Name
            : user.Name;
    }

    public static string GetHeroSkinIcon(HeroData hero)
    {
        var skin = GetHeroSkin(hero);
        return skin != null ? skin.Icon : null;
    }

    public static string GetHeroSkinModel(HeroData hero)
    {
        var skin = GetHeroSkin(hero);
        return skin != null ? skin.Model : null;
    }

    private static DictionaryInfo.HeroSkin GetHeroSkin(HeroData hero)
    {
        DictionaryInfo.HeroSkin skin;
        return hero != null && Dictionary != null && Dictionary.HeroSkins.TryGetValue(hero.SkinId, out skin) ? skin : null;
    }

    /// <summary>The language the player reads the game in, as the server knows it.</summary>
    public static string GetLanguage()
    {
        return LanguageInitializer.currentLang;
    }

    /// <summary>The color (hex, no '#') of a material or jewel class.</summary>
    public static string GetMaterialClassTypeColor(MaterialClassType classType)
    {
        switch (classType)
        {
            case MaterialClassType.Legendary:
                return "efba00";
            case MaterialClassType.Epic:
                return "84268f";
            case MaterialClassType.Magic:
                return "1860aa";
            case MaterialClassType.Unusual:
                return "46870d";
            case MaterialClassType.Simple:
                return "7d7d7d";
            default:
                return "ffffff";
        }
    }

    #endregion

    #region Upgrades: obtains, prices, times and what stands in the way

    public static DictionaryInfo.Obtains GetUpgradeObtains(DictionaryInfo.Building building, int level)
    {
        DictionaryInfo.BuildingLevel info;
        return building != null && building.Levels.TryGetValue(level, out info) ? info.Obtains : null;
    }

    public static DictionaryInfo.Obtains GetUpgradeObtains(ResearchType type, int level)
    {
        var research = GetResearch(type);
        DictionaryInfo.ResearchLevel info;
        return research != null && research.Levels.TryGetValue(level, out info) ? info.Obtains : null;
    }

    /// <summary>What the obtains cost in one resource when paid with resources (0 when none).</summary>
    public static float GetUpgradePrice(DictionaryInfo.Obtains obtains, ResourceType type)
    {
        long sum = 0;
        if (obtains == null || obtains.Virtual == null)
            return 0f;
        foreach (var price in obtains.Virtual.Prices)
        {
            var resourcePrice = price as DictionaryInfo.ResourcePrice;
            if (resourcePrice != null && resourcePrice.ResourceType == type)
                sum += resourcePrice.Value;
        }
        return sum;
    }

    public static float GetUpgradePrice(DictionaryInfo.Building building, ResourceType type, int level)
    {
        return GetUpgradePrice(GetUpgradeObtains(building, level), type);
    }

    public static float GetUpgradePrice(ResearchType research, int level, ResourceType type)
    {
        return GetUpgradePrice(GetUpgradeObtains(research, level), type);
    }

    /// <summary>The price of one unit in the resource.</summary>
    public static double GetUpgradePrice(DictionaryInfo.Unit unit, ResourceType type)
    {
        return unit != null ? GetUpgradePrice(unit.Obtains, type) : 0d;
    }

    /// <summary>What the obtains cost when paid with gold; -1 when they can't be paid with gold.</summary>
    public static long GetUpgradeMoney(DictionaryInfo.Obtains obtains)
    {
        long sum = 0;
        if (obtains == null || obtains.Real == null)
            return -1;
        foreach (var price in obtains.Real.Prices)
        {
            if (price.Type == PriceType.Money)
                sum += price.Value;
        }
        return sum;
    }

    public static long GetUpgradeMoney(DictionaryInfo.Building building, int level)
    {
        return GetUpgradeMoney(GetUpgradeObtains(building, level));
    }

    public static long GetUpgradeMoney(ResearchType research, int level)
    {
        return GetUpgradeMoney(GetUpgradeObtains(research, level));
    }

    /// <summary>The gold price of one unit.</summary>
    public static long GetUpgradeMoney(DictionaryInfo.Unit unit)
    {
        return unit != null ? GetUpgradeMoney(unit.Obtains) : -1;
    }

    /// <summary>Seconds the level takes to build, before any speed-up.</summary>
    public static int GetUpgradeTime(DictionaryInfo.Building building, int level)
    {
        var obtains = GetUpgradeObtains(building, level);
        return obtains != null && obtains.Virtual != null ? obtains.Virtual.Time : 0;
    }

    /// <summary>Seconds the level takes to research, before any speed-up.</summary>
    public static float GetUpgradeTime(ResearchType research, int level)
    {
        var obtains = GetUpgradeObtains(research, level);
        return obtains != null && obtains.Virtual != null ? obtains.Virtual.Time : 0f;
    }

    /// <summary>Seconds one unit takes to train, before any speed-up.</summary>
    public static int GetTrainTime(DictionaryInfo.Unit unit)
    {
        return unit != null && unit.Obtains != null && unit.Obtains.Virtual != null ? unit.Obtains.Virtual.Time : 0;
    }

    public static bool IsResourcesEnough(ResourceType type, long count, int cityId)
    {
        return GetResourceCountInDouble(type, cityId) >= count;
    }

    /// <summary>
    /// What the city lacks to get the obtains count times, paid with resources (their prices scaled by the
    /// cost bonus): the prices it can't pay and the requirements it doesn't meet, with the time of one.
    /// Null when there are no such obtains.
    /// </summary>
    public static DictionaryInfo.Condition GetUpgradeProblems(int cityId, DictionaryInfo.Obtains obtains, int count, float costBonus)
    {
        var city = GetCity(cityId);
        var hero = city != null ? city.Hero : null;
        return GetProblems(obtains != null ? obtains.Virtual : null, cityId, count, costBonus, hero != null ? hero.Skills : null);
    }

    /// <summary>What the city lacks to build the building's level.</summary>
    public static DictionaryInfo.Condition GetUpgradeProblems(int cityId, int level, DictionaryInfo.Building building)
    {
        return GetUpgradeProblems(cityId, GetUpgradeObtains(building, level), 1, GetBuildingCostBonus());
    }

    /// <summary>What the building's city lacks to raise it to the next level.</summary>
    public static DictionaryInfo.Condition GetUpgradeProblems(BuildingData building)
    {
        return building != null ? GetUpgradeProblems(building.CityId, building.Level + 1, building.Building) : null;
    }

    /// <summary>What the current city lacks to study the research's level.</summary>
    public static DictionaryInfo.Condition GetUpgradeProblems(ResearchType research, int level)
    {
        return GetUpgradeProblems(0, GetUpgradeObtains(research, level), 1, GetResearchCostBonus());
    }

    /// <summary>What the city lacks to train count units.</summary>
    public static DictionaryInfo.Condition GetUpgradeProblems(int cityId, DictionaryInfo.Unit unit, int count, float costBonus)
    {
        return unit != null ? GetUpgradeProblems(cityId, unit.Obtains, count, costBonus) : null;
    }

    /// <summary>What the city lacks to train one unit.</summary>
    public static DictionaryInfo.Condition GetUpgradeProblems(int cityId, DictionaryInfo.Unit unit)
    {
        return GetUpgradeProblems(cityId, unit, 1, GetTrainCostBonus(unit));
    }

    /// <summary>The research's level has requirements that the city (0 or less: the current one) doesn't meet.</summary>
    public static bool GetUpgradeResearchesRequirementProblems(ResearchType research, int level, int cityId)
    {
        var problems = GetUpgradeProblems(cityId > 0 ? cityId : 0, GetUpgradeObtains(research, level), 1, 1f);
        return problems != null && problems.Requirements.Count > 0;
    }

    private static DictionaryInfo.Condition GetProblems(DictionaryInfo.Condition condition, int cityId, int count, float costBonus,
        Dictionary<int, int> heroSkills)
    {
        if (condition == null)
            return null;
        var prices = new List<DictionaryInfo.PriceBase>();
        foreach (var price in condition.Prices)
        {
            if (!HasPrice(price, cityId, count, costBonus))
                prices.Add(price);
        }
        var requirements = new List<DictionaryInfo.RequirementBase>();
        foreach (var requirement in condition.Requirements)
        {
            if (!IsRequirementMet(requirement, cityId, heroSkills))
                requirements.Add(requirement);
        }
        return new DictionaryInfo.Condition(condition.Time, prices, requirements);
    }

    private static bool HasPrice(DictionaryInfo.PriceBase price, int cityId, int count, float costBonus)
    {
        var user = CoreBase.Game.User;
        var resourcePrice = price as DictionaryInfo.ResourcePrice;
        if (resourcePrice != null)
            return GetResourceCountInDouble(resourcePrice.ResourceType, cityId) >= (long)(costBonus * count * resourcePrice.Value);
        var itemPrice = price as DictionaryInfo.ItemPrice;
        if (itemPrice != null)
        {
            var item = GetUserItem(itemPrice.ItemId);
            return item != null && item.Count >= (long)count * itemPrice.Value;
        }
        var materialPrice = price as DictionaryInfo.MaterialPrice;
        if (materialPrice != null)
        {
            MaterialData material;
            int have;
            return user != null && user.Materials.TryGetValue(materialPrice.MaterialId, out material)
                && material.Classes.TryGetValue(materialPrice.Class, out have) && have >= (long)count * materialPrice.Value;
        }
        return user != null && user.Money >= (long)count * price.Value;
    }

    private static bool IsRequirementMet(DictionaryInfo.RequirementBase requirement, int cityId, Dictionary<int, int> heroSkills)
    {
        var buildingRequirement = requirement as DictionaryInfo.BuildingRequirement;
        if (buildingRequirement != null)
        {
            var building = GetBuildingByType(buildingRequirement.BuildingType, cityId);
            return building != null && building.Level >= buildingRequirement.Level;
        }
        var researchRequirement = requirement as DictionaryInfo.ResearchRequirement;
        if (researchRequirement != null)
            return GetUserResearchLevel(researchRequirement.ResearchType) >= researchRequirement.Level;
        var skillRequirement = requirement as DictionaryInfo.HeroSkillRequirement;
        if (skillRequirement != null)
        {
            int level;
            return heroSkills != null && heroSkills.TryGetValue(skillRequirement.SkillId, out level) && level >= skillRequirement.Level;
        }
        return true;
    }

    /// <summary>
    /// The multiplier of building prices. Nothing in the dictionary or in the player's data lowers them: 1.
    /// </summary>
    public static float GetBuildingCostBonus()
    {
        return 1f;
    }

    /// <summary>
    /// The multiplier of research prices. Nothing in the dictionary or in the player's data lowers them: 1.
    /// </summary>
    public static float GetResearchCostBonus()
    {
        return 1f;
    }

    /// <summary>
    /// The unit's research of production cost, by the order the statistics list them (the n-th research
    /// lowers the price of the unit of this id).
    /// </summary>
    private static readonly int[] TrainCostResearchUnits = { 1, 3, 2, 4, 5, 6, 7, 9, 8, 10, 11, 12, 13, 15, 14, 16, 17, 18, 19, 21, 20, 22, 23, 24 };

    /// <summary>
    /// The multiplier of the unit's training prices: its production cost research and the hero's training
    /// cost skill, in percent, lower them.
    /// </summary>
    public static float GetTrainCostBonus(DictionaryInfo.Unit unit)
    {
        float percent = GetHeroBonusValue(HeroSkillsType.GoldCostArcher);
        if (unit != null)
        {
            int index = System.Array.IndexOf(TrainCostResearchUnits, (int)unit.Id);
            if (index >= 0)
                percent += GetUserResearchValue((ResearchType)((int)ResearchType.ArmsIndustryProductionCost + index));
        }
        return System.Math.Max(0f, 1f - percent * 0.01f);
    }

    #endregion

    #region Hospital

    /// <summary>The gold price of healing one unit.</summary>
    public static int GetUpgradeMoneyForHospital(DictionaryInfo.Unit unit)
    {
        return unit != null ? (int)System.Math.Max(0, GetUpgradeMoney(unit.LazaretCosts)) : 0;
    }

    /// <summary>Seconds healing one unit takes.</summary>
    public static int GetTrainTimeForHospital(DictionaryInfo.Unit unit)
    {
        var costs = unit != null ? unit.LazaretCosts : null;
        return costs != null && costs.Virtual != null ? costs.Virtual.Time : 0;
    }

    /// <summary>The gold price of bringing one dead unit back: its gold price.</summary>
    public static int GetUpgradeMoneyForResurrection(DictionaryInfo.Unit unit)
    {
        return (int)System.Math.Max(0, GetUpgradeMoney(unit));
    }

    /// <summary>The gold price of bringing one dead unit back, less the competitions' hospital discount.</summary>
    public static double GetUpgradeMoneyForResurrectionWithBonuses(DictionaryInfo.Unit unit)
    {
        int percent = CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(BonusType.HospitalLive_Or_Die);
        return GetUpgradeMoneyForResurrection(unit) * (1d - System.Math.Min(100, percent) * 0.01d);
    }

    /// <summary>The units the city's hospital is healing now.</summary>
    public static int GetRecoveryQueueUnitsNumber(int cityId)
    {
        var recovery = GetRecoveryQueueData(cityId);
        if (recovery == null)
            return 0;
        if (recovery.Units == null)
            return recovery.Count;
        int count = 0;
        foreach (var number in recovery.Units.Values)
            count += number;
        return count;
    }

    #endregion

    #region Bonuses of buildings, hero, armor, boosts

    /// <summary>What the building's current level gives of the bonus (0 when it gives none).</summary>
    public static float GetBuildingBonus(BuildingData building, DictionaryInfo.BuildingBonusType bonusType)
    {
        var level = building != null ? building.CurrentLevelBuilding : null;
        float value;
        return level != null && level.Bonuses.TryGetValue(bonusType, out value) ? value : 0f;
    }

    /// <summary>What the city's building of the type gives of the bonus.</summary>
    public static float GetBuildingBonus(DictionaryInfo.BuildingType type, DictionaryInfo.BuildingBonusType bonusType, int cityId)
    {
        return GetBuildingBonus(GetBuildingByType(type, cityId), bonusType);
    }

    /// <summary>What all the city's buildings of the type give of the bonus.</summary>
    public static float GetBuildingBonusSum(DictionaryInfo.BuildingType type, DictionaryInfo.BuildingBonusType bonusType, int cityId)
    {
        float sum = 0f;
        foreach (var building in GetBuildingsByType(type, cityId))
            sum += GetBuildingBonus(building, bonusType);
        return sum;
    }

    /// <summary>What all the city's buildings of the type give of the bonus, as a whole number.</summary>
    public static int GetBuildingBonusType(int cityId, DictionaryInfo.BuildingType type, DictionaryInfo.BuildingBonusType bonusType)
    {
        return (int)GetBuildingBonusSum(type, bonusType, cityId);
    }

    /// <summary>Bonuses read from a level field that several kinds share ("rate", "capacity", "craftTimeBonus"): each is one kind's.</summary>
    private static readonly Dictionary<DictionaryInfo.BuildingBonusType, DictionaryInfo.BuildingType> BonusBuildingTypes = new Dictionary<DictionaryInfo.BuildingBonusType, DictionaryInfo.BuildingType>
    {
        { DictionaryInfo.BuildingBonusType.ResearchSpeed, DictionaryInfo.BuildingType.Academy },
        { DictionaryInfo.BuildingBonusType.FoodProductionHour, DictionaryInfo.BuildingType.Food }, { DictionaryInfo.BuildingBonusType.FoodCapacity, DictionaryInfo.BuildingType.Food },
        { DictionaryInfo.BuildingBonusType.WoodProductionHour, DictionaryInfo.BuildingType.Wood }, { DictionaryInfo.BuildingBonusType.WoodCapacity, DictionaryInfo.BuildingType.Wood },
        { DictionaryInfo.BuildingBonusType.StoneProductionHour, DictionaryInfo.BuildingType.Stone }, { DictionaryInfo.BuildingBonusType.StoneCapacity, DictionaryInfo.BuildingType.Stone },
        { DictionaryInfo.BuildingBonusType.MetalProductionHour, DictionaryInfo.BuildingType.Metal }, { DictionaryInfo.BuildingBonusType.MetalCapacity, DictionaryInfo.BuildingType.Metal },
        { DictionaryInfo.BuildingBonusType.SilverProductionHour, DictionaryInfo.BuildingType.Manor }, { DictionaryInfo.BuildingBonusType.SilverCapacity, DictionaryInfo.BuildingType.Manor },
        { DictionaryInfo.BuildingBonusType.CraftSpeed, DictionaryInfo.BuildingType.Forge }, { DictionaryInfo.BuildingBonusType.JewelryGemFusingSpeed, DictionaryInfo.BuildingType.Jewelry },
    };

    /// <summary>The bonuses that the building type gives at the level and, when asked, at the next one.</summary>
    public static List<DictionaryInfo.BuildingBonusType> GetBuildingBonuses(DictionaryInfo.BuildingType type, int level, bool withNextLevel)
    {
        var result = new List<DictionaryInfo.BuildingBonusType>();
        var city = GetCity(0);
        var building = city != null ? GetBuildingInfo(type, city.Type) ?? GetBuildingInfo(type) : GetBuildingInfo(type);
        if (building == null)
            return result;
        for (int i = level; i <= (withNextLevel ? level + 1 : level); i++)
        {
            DictionaryInfo.BuildingLevel info;
            if (!building.Levels.TryGetValue(i, out info))
                continue;
            foreach (var bonusType in info.Bonuses.Keys)
            {
                DictionaryInfo.BuildingType owner;
                if (!result.Contains(bonusType) && (!BonusBuildingTypes.TryGetValue(bonusType, out owner) || owner == type))
                    result.Add(bonusType);
            }
        }
        return result;
    }

    /// <summary>The bonus is a production per hour (the level holds it per second).</summary>
    public static bool IsProductionBonus(DictionaryInfo.BuildingBonusType bonusType)
    {
        switch (bonusType)
        {
            case DictionaryInfo.BuildingBonusType.FoodProductionHour:
            case DictionaryInfo.BuildingBonusType.WoodProductionHour:
            case DictionaryInfo.BuildingBonusType.StoneProductionHour:
            case DictionaryInfo.BuildingBonusType.MetalProductionHour:
            case DictionaryInfo.BuildingBonusType.SilverProductionHour:
                return true;
            default:
                return false;
        }
    }

    private static HeroData CurrentHero()
    {
        var city = GetCity(0);
        return city != null ? city.Hero : null;
    }

    private static DictionaryInfo.Condition GetHeroSkillCondition(int skillId, int level)
    {
        DictionaryInfo.HeroSkill skill;
        DictionaryInfo.HeroLevel info;
        if (Dictionary == null || !Dictionary.HeroSkills.TryGetValue(skillId, out skill) || !skill.Levels.TryGetValue(level, out info)
            || info.Obtains == null)
            return null;
        return info.Obtains.Virtual;
    }

    /// <summary>The skill's level has requirements that the hero's skills don't meet.</summary>
    public static bool GetHeroSkillRequirementProblems(int skillId, int level, HeroData hero)
    {
        var problems = GetProblems(GetHeroSkillCondition(skillId, level), 0, 1, 1f, hero != null ? hero.Skills : null);
        return problems != null && problems.Requirements.Count > 0;
    }

    /// <summary>The skill's level has requirements that the skills of the hero's set don't meet.</summary>
    public static bool GetHeroSetSkillRequirementProblems(int skillId, int level, HeroData hero, int setId)
    {
        HeroSetData set = null;
        if (hero != null)
            hero.Sets.TryGetValue(setId, out set);
        var problems = GetProblems(GetHeroSkillCondition(skillId, level), 0, 1, 1f, set != null ? set.Skills : null);
        return problems != null && problems.Requirements.Count > 0;
    }

    /// <summary>What the city's hero lacks to learn the skill's level.</summary>
    public static DictionaryInfo.Condition GetHeroSkillUpgradeProblems(int skillId, int level, int cityId)
    {
        var city = GetCity(cityId);
        var hero = city != null ? city.Hero : null;
        return GetProblems(GetHeroSkillCondition(skillId, level), cityId, 1, 1f, hero != null ? hero.Skills : null);
    }

    /// <summary>A higher value of the skill is better (false for the skills that lower a cost or a consumption).</summary>
    public static bool IsPositiveHeroSkillValue(HeroSkillsType type)
    {
        switch (type)
        {
            case HeroSkillsType.FoodConsumption:
            case HeroSkillsType.AttackAndDefenceCost:
            case HeroSkillsType.GoldCostArcher:
                return false;
            default:
                return true;
        }
    }

    /// <summary>The hero skill that raises what the armor characteristic raises (None for the others).</summary>
    public static HeroSkillsType ConvertCharacterTypeToHeroSkillsType(CharacterType type)
    {
        switch (type)
        {
            case CharacterType.TrainTime: return HeroSkillsType.GoldMine;
            case CharacterType.Inner: return HeroSkillsType.Architecture;
            case CharacterType.Character: return HeroSkillsType.ResearchSpeedBonus;
            case CharacterType.Agricultural:
            case CharacterType.Farming: return HeroSkillsType.FoodProduction;
            case CharacterType.Pioneer:
            case CharacterType.WoodHarvesting: return HeroSkillsType.WoodProduction;
            case CharacterType.Mason:
            case CharacterType.QuarriesHarvesting: return HeroSkillsType.StoneProduction;
            case CharacterType.Cooper:
            case CharacterType.MiningEnchantments: return HeroSkillsType.MetalProduction;
            case CharacterType.Hospitality: return HeroSkillsType.IncomeOfProsperity;
            case CharacterType.Trading: return HeroSkillsType.SilverProduction;
            case CharacterType.HorizonOff: return HeroSkillsType.SpeedTroopTraining;
            case CharacterType.MarchSpeedUp: return HeroSkillsType.MarchSpeedup;
            case CharacterType.AdditionalCapacityWhenCollecting: return HeroSkillsType.TransportUpgrade;
            case CharacterType.ResourcesOutput: return HeroSkillsType.ProductionIncrease;
            case CharacterType.GoldProduction: return HeroSkillsType.GoldOutput;
            case CharacterType.MeleeAttack: return HeroSkillsType.AttackWithMele;
            case CharacterType.RangeAttack: return HeroSkillsType.RangeAttack;
            case CharacterType.CavaleryAttack: return HeroSkillsType.CavaleryAttack;
            case CharacterType.KillerAttack: return HeroSkillsType.AssasinAttack;
            case CharacterType.SiegeAttack: return HeroSkillsType.SiegeAttack;
            case CharacterType.ScoutsAttack: return HeroSkillsType.ScoutsAttack;
            case CharacterType.MeleeDefence: return HeroSkillsType.MeleeDefense;
            case CharacterType.RangeDefence: return HeroSkillsType.RangeDefense;
            case CharacterType.CavaleryDefence: return HeroSkillsType.CavaleryDefense;
            case CharacterType.KillerDefence: return HeroSkillsType.AssasinDefense;
            case CharacterType.SiegeDefence: return HeroSkillsType.SiegeDefense;
            case CharacterType.ScoutsDefence: return HeroSkillsType.ScoutsDefense;
            case CharacterType.MeleeHealth: return HeroSkillsType.MeleeHealth;
            case CharacterType.RangeHealth: return HeroSkillsType.RangeHealth;
            case CharacterType.CavaleryHealth: return HeroSkillsType.CavaleryHealth;
            case CharacterType.KillerHealth: return HeroSkillsType.AssasinHealth;
            case CharacterType.SiegeHealth: return HeroSkillsType.SiegeHealth;
            case CharacterType.ScoutHealth: return HeroSkillsType.ScoutsHealth;
            case CharacterType.Defence: return HeroSkillsType.TroopsDefense;
            case CharacterType.Health: return HeroSkillsType.TroopsHealth;
            default: return HeroSkillsType.None;
        }
    }

    /// <summary>The category of the hero skills that the armor characteristic stands beside (0 when none).</summary>
    public static int GetHeroSkillCategoryByCharacterType(CharacterType type)
    {
        int category;
        return Dictionary != null && Dictionary.HeroSkillsCategories.TryGetValue(ConvertCharacterTypeToHeroSkillsType(type), out category)
            ? category
            : 0;
    }

    /// <summary>What the worn armor gives, by characteristic: its boosts for its class and those of the jewels set in it.</summary>
    public static IEnumerable<KeyValuePair<CharacterType, float>> GetArmorBonuses(ArmorData armor)
    {
        var result = new Dictionary<CharacterType, float>();
        DictionaryInfo.Armor info;
        if (armor == null || Dictionary == null || !Dictionary.Armors.TryGetValue(armor.Id, out info))
            return result;
        foreach (var boosts in info.MaterialBoosts.Values)
        {
            foreach (var boost in boosts)
            {
                if (boost.ClassType == armor.ClassType)
                    AddBonus(result, boost.Type, boost.Value);
            }
        }
        foreach (var jewel in armor.GetJewels())
        {
            DictionaryInfo.Jewel jewelInfo;
            List<JewelBoost> boosts;
            if (!Dictionary.Jewels.TryGetValue(jewel.JewelryType, out jewelInfo) || !jewelInfo.JewelsBoosts.TryGetValue(jewel.ClassType, out boosts))
                continue;
            foreach (var boost in boosts)
                AddBonus(result, boost.Type, boost.Value);
        }
        return result;
    }

    private static void AddBonus(Dictionary<CharacterType, float> bonuses, CharacterType type, float value)
    {
        float sum;
        bonuses.TryGetValue(type, out sum);
        bonuses[type] = sum + value;
    }

    /// <summary>The armor that the current city's hero wears and that gives the characteristic, with what each gives.</summary>
    public static IEnumerable<KeyValuePair<DictionaryInfo.Armor, float>> GetArmorsWithBonus(CharacterType type)
    {
        return GetArmorsWithBonus(CurrentHero(), type);
    }

    private static List<KeyValuePair<DictionaryInfo.Armor, float>> GetArmorsWithBonus(HeroData hero, CharacterType type)
    {
        var result = new List<KeyValuePair<DictionaryInfo.Armor, float>>();
        if (hero == null || hero.Armors == null || Dictionary == null)
            return result;
        foreach (var armor in hero.Armors.List)
        {
            DictionaryInfo.Armor info;
            if (!Dictionary.Armors.TryGetValue(armor.Id, out info))
                continue;
            float value = 0f;
            foreach (var bonus in GetArmorBonuses(armor))
            {
                if (bonus.Key == type)
                    value += bonus.Value;
            }
            if (value != 0f)
                result.Add(new KeyValuePair<DictionaryInfo.Armor, float>(info, value));
        }
        return result;
    }

    /// <summary>What the armor of the current city's hero gives of the characteristic.</summary>
    public static float GetArmorBonus(CharacterType type)
    {
        return GetArmorBonus(CurrentHero(), type);
    }

    private static float GetArmorBonus(HeroData hero, CharacterType type)
    {
        float sum = 0f;
        foreach (var armor in GetArmorsWithBonus(hero, type))
            sum += armor.Value;
        return sum;
    }

    /// <summary>The sum of the player's boosts of these types.</summary>
    public static float GetBoostBonuses(params BoostType[] types)
    {
        float sum = 0f;
        foreach (var type in types)
            sum += GetBoostBonus(type);
        return sum;
    }

    /// <summary>What the current city's skin gives of the boost (0 without a skin or such a boost).</summary>
    public static float GetCitySkinBoost(BoostType type)
    {
        var city = GetCity(0);
        double value;
        return city != null && city.BoostSkin != null && city.BoostSkin.Skin != null
            && city.BoostSkin.Skin.Boosts.TryGetValue((int)type, out value) ? (float)value : 0f;
    }

    /// <summary>A city skin's bonus as it is shown: "+" and the percent.</summary>
    public static string FormatCitySkinBonusValue(BoostType type, double value)
    {
        return "+" + Client.Utils.Helper.FormatPercent(value.ToString());
    }

    #endregion

    #region Items, boosts, VIP

    /// <summary>The boost that an item of the type activates, where the names of the two agree.</summary>
    private static readonly Dictionary<ItemType, BoostType> ItemBoosts = new Dictionary<ItemType, BoostType>
    {
        { ItemType.BoostFarmFood, BoostType.FoodProduction },
        { ItemType.BoostLumber, BoostType.WoodProduction },
        { ItemType.BoostQuarry, BoostType.StoneProduction },
        { ItemType.BoostMine, BoostType.MetalProduction },
        { ItemType.BoostMarch, BoostType.MarchSpeed },
        { ItemType.ResearchSpeedup, BoostType.ResearchSpeed },
        { ItemType.Construction, BoostType.ConstructionSpeed },
        { ItemType.CityTemplate, BoostType.CityStyle },
        { ItemType.RepairPoints, BoostType.SecondBuilderBoost }
    };

    /// <summary>The boost that an item of the type activates (None for items that activate none).</summary>
    public static BoostType ItemTypeToBoostType(ItemType type)
    {
        BoostType boost;
        return ItemBoosts.TryGetValue(type, out boost) ? boost : BoostType.None;
    }

    /// <summary>The type of the items that activate the boost (None when no item does).</summary>
    public static ItemType BoostTypeToItemType(BoostType type)
    {
        foreach (var pair in ItemBoosts)
        {
            if (pair.Value == type)
                return pair.Key;
        }
        return ItemType.None;
    }

    /// <summary>Using the item would replace a boost of its kind that is still running.</summary>
    public static bool HasToReActiveBoost(DictionaryInfo.Item item)
    {
        var user = CoreBase.Game.User;
        var boost = item != null ? ItemTypeToBoostType(item.Type) : BoostType.None;
        return user != null && boost != BoostType.None && user.Boosts.ContainsKey(boost);
    }

    /// <summary>The player has the boost running, or holds or can buy in the shop an item that activates it.</summary>
    public static bool UserCanBuyItemOrHaveActiveBoost(BoostType type)
    {
        var user = CoreBase.Game.User;
        if (user == null)
            return false;
        if (user.Boosts.ContainsKey(type))
            return true;
        var itemType = BoostTypeToItemType(type);
        if (itemType == ItemType.None || Dictionary == null)
            return false;
        foreach (var item in Dictionary.Items.Values)
        {
            if (item.Type == itemType && (item.IsUseShop || user.Items.ContainsKey(item.Id)))
                return true;
        }
        return false;
    }

    /// <summary>The boost is one that VIP levels give.</summary>
    public static bool IsVipBoost(BoostType type)
    {
        if (Dictionary == null)
            return false;
        foreach (var level in Dictionary.VipLevels.Values)
        {
            if (level.Boosts.ContainsKey(type))
                return true;
        }
        return false;
    }

    private static bool IsVipActive()
    {
        var user = CoreBase.Game.User;
        return user != null && user.VipStatus == VipStatusType.Active && user.VipStatusData != null && user.VipStatusData.Id > 0;
    }

    /// <summary>The boost's value while the player's VIP status is active (0 otherwise).</summary>
    private static float GetVipBoostBonus(BoostType type)
    {
        return IsVipActive() ? GetBoostBonus(type) : 0f;
    }

    /// <summary>Below this many seconds left, a task may be finished for free: the active VIP's free acceleration.</summary>
    public static float GetFreeSpeedupSeconds()
    {
        return GetVipBoostBonus(BoostType.FreeResearchAccelerate);
    }

    /// <summary>How far the player's VIP points have come from the level before the next level to it (0 to 1).</summary>
    public static float GetPositionOnCurrentVipSlider(int nextLevel)
    {
        var user = CoreBase.Game.User;
        VipLevel next, previous;
        if (user == null || Dictionary == null || !Dictionary.VipLevels.TryGetValue(nextLevel, out next))
            return 1f;
        int from = Dictionary.VipLevels.TryGetValue(nextLevel - 1, out previous) ? previous.Points : 0;
        if (next.Points <= from)
            return 1f;
        return System.Math.Max(0f, System.Math.Min(1f, (float)(user.VipPoints - from) / (next.Points - from)));
    }

    /// <summary>The hero may buy spell power: it has less than the limit up to which buying is offered.</summary>
    public static bool IsEnableBuySpellPower()
    {
        var hero = CurrentHero();
        return hero != null && Dictionary != null
            && hero.SpellPower < Dictionary.GetConstant(CommonConstants.HeroMaxSpellPowerDivisionForBuyClient);
    }

    /// <summary>The background of a material or jewel class, from the resources.</summary>
    public static string GetMaterialBackgroundPath(MaterialClassType classType)
    {
        return "materialClassBackground/material_background" + (int)classType;
    }

    /// <summary>The emblem and the form of an alliance's crest ("emblem;form;color;effect"); false when it has none.</summary>
    public static bool GetAllianceCrest(string gerb, out string crest, out string form)
    {
        crest = form = null;
        var parts = string.IsNullOrEmpty(gerb) ? null : gerb.Split(';');
        if (parts == null || parts.Length != 4 || Dictionary == null)
            return false;
        foreach (var part in parts)
        {
            if (part.Length == 0)
                return false;
        }
        int emblemId, formId, colorId;
        ICrest icon, color;
        CrestForm crestForm;
        if (!int.TryParse(parts[0], out emblemId) || !int.TryParse(parts[1], out formId) || !int.TryParse(parts[2], out colorId)
            || !Dictionary.AllianceCrestsIcons.TryGetValue(emblemId + 1, out icon)
            || !Dictionary.AllianceCrestsColors.TryGetValue(colorId + 1, out color)
            || !(color is CrestColor) || !((CrestColor)color).Forms.TryGetValue(formId + 1, out crestForm))
            return false;
        crest = icon.AssetId;
        form = crestForm.AssetId;
        return true;
    }

    #endregion

    #region Map locations: kinds and icons

    /// <summary>Nothing is known to stand at the location.</summary>
    public static bool IsEmptyLocation(WorldLocationData location)
    {
        return location == null || location.Data == null || location.Data.Type == LocationType.None;
    }

    /// <summary>A location that holds resources to gather.</summary>
    public static bool IsResourceLocation(LocationType type)
    {
        switch (type)
        {
            case LocationType.ResourceFood:
            case LocationType.ResourceMetal:
            case LocationType.ResourceStone:
            case LocationType.ResourceWood:
            case LocationType.ResourceSilver:
            case LocationType.ResourceFood2:
            case LocationType.ResourceFood3:
            case LocationType.ResourceIron2:
            case LocationType.ResourceIron3:
            case LocationType.ResourceSilver2:
            case LocationType.ResourceSilver3:
            case LocationType.ResourceStone2:
            case LocationType.ResourceStone3:
            case LocationType.ResourceTree2:
            case LocationType.ResourceTree3:
                return true;
            default:
                return IsGoldLocation(type);
        }
    }

    public static bool IsResourceLocation(WorldLocationData location)
    {
        return !IsEmptyLocation(location) && IsResourceLocation(location.Data.Type);
    }

    /// <summary>A location that holds gold to gather.</summary>
    public static bool IsGoldLocation(this LocationType type)
    {
        switch (type)
        {
            case LocationType.ResourceGold:
            case LocationType.ResourceGold2:
            case LocationType.ResourceGold3:
            case LocationType.GoldKB:
                return true;
            default:
                return false;
        }
    }

    /// <summary>A monster's lair that holds resources (these show the lair's own preview).</summary>
    public static bool IsMonsterResourceLocation(LocationType type)
    {
        switch (type)
        {
            case LocationType.LairWood:
            case LocationType.LairStone:
            case LocationType.LairFood:
            case LocationType.LairIron:
            case LocationType.LairIllusion:
            case LocationType.LairSpirit:
                return true;
            default:
                return false;
        }
    }

    public static bool IsMonsterResourceLocation(WorldLocationData location)
    {
        return !IsEmptyLocation(location) && IsMonsterResourceLocation(location.Data.Type);
    }

    /// <summary>A resource location that the player holds.</summary>
    public static bool IsMyResourceLocation(WorldLocationData location)
    {
        return IsResourceLocation(location) && location.Data.User != null && CoreBase.Game.User != null
            && location.Data.User.Id == CoreBase.Game.User.Id;
    }

    /// <summary>The icon of the kind of location at the level, or of the city skin when one is given.</summary>
    public static string GetLocationIconPath(LocationType type, int level, int skinId = 0)
    {
        if (Dictionary == null)
            return null;
        DictionaryInfo.CityBoostSkin skin;
        if (skinId != 0 && Dictionary.CitySkins.TryGetValue(skinId, out skin) && !string.IsNullOrEmpty(skin.Preview))
            return skin.Preview;
        DictionaryInfo.Location location;
        if (!Dictionary.Location.TryGetValue(type, out location))
            return null;
        DictionaryInfo.LocationLevel info;
        return location.Levels.TryGetValue(level, out info) ? info.Icon : location.EmptyLocationIcon;
    }

    public static string GetLocationIconPath(WorldLocationData location)
    {
        if (IsEmptyLocation(location))
            return GetLocationIconPath(LocationType.Empty, 0);
        return GetLocationIconPath(location.Data.Type, location.Data.Level, location.Data.CitySkinId);
    }

    public static string GetLocationIconPath(BookmarkData bookmark)
    {
        if (bookmark == null)
            return null;
        var location = bookmark.User != null ? bookmark.User.Location : null;
        return location != null
            ? GetLocationIconPath(location.Type, location.Level, location.CitySkinId)
            : GetLocationIconPath((LocationType)bookmark.Type, 1);
    }

    /// <summary>The wonder of the kingdom.</summary>
    public static DictionaryInfo.Wonder GetWonderByKingdom(int kingdomId)
    {
        KingdomData kingdom;
        var kingdoms = CoreBase.Game.KingdomManager != null ? CoreBase.Game.KingdomManager.KingdomsById : null;
        return kingdoms != null && kingdoms.TryGetValue(kingdomId, out kingdom) ? GetWonderById(kingdom.WonderType) : null;
    }

    private static CompetitionMonsterData GetMonster(LocationData location)
    {
        return location != null ? CoreBase.Game.CompetitionsManager.GetMonsterInformation(location.MonsterId, location.MonsterTimeId) : null;
    }

    /// <summary>The monster of the location takes part in one of the player's competitions.</summary>
    public static bool IsMonsterIsEnabledInCompetition(LocationData location)
    {
        return GetMonster(location) != null;
    }

    /// <summary>The spell power one hit on the location's monster costs the hero, less the competitions' discount.</summary>
    public static int GetHeroPowerPerHit(WorldLocationData location)
    {
        int percent = CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(BonusType.CostPowerCompetitionBonus);
        return (int)System.Math.Ceiling(GetHeroPowerPerHitWithoutCompetiotionBonus(location) * (1d - System.Math.Min(100, percent) * 0.01d));
    }

    /// <summary>The spell power one hit on the location's monster costs the hero.</summary>
    public static int GetHeroPowerPerHitWithoutCompetiotionBonus(WorldLocationData location)
    {
        var monster = location != null ? GetMonster(location.Data) : null;
        return monster != null ? monster.HitPower : 0;
    }

    /// <summary>The seconds left of the soonest to end of the player's competitions that are open or running (0 without one).</summary>
    public static float GetNotCompletedCompetitions()
    {
        var user = CoreBase.Game.User;
        float soonest = 0f;
        if (user == null)
            return 0f;
        foreach (var competition in user.Competitions.Values)
        {
            if (competition.CompetitionStatus != CompetitionStatus.Ready && competition.CompetitionStatus != CompetitionStatus.Started)
                continue;
            float left = competition.RemainingTime;
            if (left > 0f && (soonest == 0f || left < soonest))
                soonest = left;
        }
        return soonest;
    }

    #endregion

    #region Marches and units out of the city

    /// <summary>The city has units that can go on such a march: warriors to attack, spies to spy, any other.</summary>
    public static bool HasUnits(MarchType type, int cityId = 0)
    {
        var city = GetCity(cityId);
        if (city == null)
            return false;
        foreach (var unit in city.Units.Values)
        {
            if (unit.Count <= 0)
                continue;
            var info = unit.Unit;
            switch (type)
            {
                case MarchType.Attack:
                case MarchType.Onslaught:
                case MarchType.OnslaughtTower:
                case MarchType.ArtifactMine:
                case MarchType.Hunting:
                    if (info != null && info.Class == UnitClass.Warrior)
                        return true;
                    break;
                case MarchType.Spy:
                    if (info != null && info.Class == UnitClass.Spy)
                        return true;
                    break;
                default:
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The value of the march may be shown: everything of the player's own marches; of another's, what the
    /// server sent (it sends what the player's watchtower reveals).
    /// </summary>
    public static bool CanShowMarchValue(MarchBaseData march, MarchValueType type = MarchValueType.User)
    {
        if (march == null)
            return false;
        if (march is MarchData)
            return true;
        var party = march.Party;
        switch (type)
        {
            case MarchValueType.User:
                return party != null && party.User != null;
            case MarchValueType.Hero:
                return party != null && party.Hero != null;
            case MarchValueType.RemainTime:
                return march.EndTime > march.StartTime;
            case MarchValueType.Troop:
            case MarchValueType.TroopClassValue:
                return party != null && party.Units != null && party.Units.List.Count > 0;
            default:
                if (party == null || party.Units == null)
                    return false;
                foreach (var unit in party.Units.List)
                {
                    if (unit.Total > 0)
                        return true;
                }
                return false;
        }
    }

    /// <summary>A march shown among the city's marches (an assault's too: tapping it opens the assault).</summary>
    public static bool IsCommonMarch(MarchBaseData march)
    {
        return march != null;
    }

    /// <summary>The foreign march is sent by a member of the player's alliance.</summary>
    public static bool IsUserAllianceMarch(ForeignMarchData march)
    {
        var alliance = CoreBase.Game.User != null ? CoreBase.Game.User.Alliance : null;
        var sender = march != null && march.Party != null ? march.Party.User : null;
        return alliance != null && sender != null && sender.Alliance != null && sender.Alliance.Id == alliance.Id;
    }

    /// <summary>The foreign march goes to a location that the player holds.</summary>
    public static bool IsForeignMarchComeToMe(ForeignMarchData march)
    {
        var location = march != null ? march.Location : null;
        return location != null && location.User != null && CoreBase.Game.User != null && location.User.Id == CoreBase.Game.User.Id;
    }

    /// <summary>The units on the current city's marches.</summary>
    public static int TotalUnitsInMarch()
    {
        var city = GetCity(0);
        int count = 0;
        if (city != null)
        {
            foreach (var march in city.March.Values)
                count += march.UnitCount;
        }
        return count;
    }

    /// <summary>The marches the city may have at once: its command center's and the march researches'.</summary>
    public static int GetMaxMarch(int cityId)
    {
        return (int)(GetBuildingBonusSum(DictionaryInfo.BuildingType.CommandCenter, DictionaryInfo.BuildingBonusType.MarchesNumber, cityId)
            + GetUserResearchValue(ResearchType.MarchUpPart1) + GetUserResearchValue(ResearchType.MarchUpPart2));
    }

    /// <summary>The units one march of the city may take: its command center's, raised by the boost and the active VIP's, in percent.</summary>
    public static int GetMaxMarchUnit(int cityId)
    {
        float units = GetBuildingBonusSum(DictionaryInfo.BuildingType.CommandCenter, DictionaryInfo.BuildingBonusType.UnitsInMarch, cityId);
        float percent = GetBoostBonus(BoostType.UnitsInMarch) + GetVipBoostBonus(BoostType.VipSkillUnitsInMarch);
        return (int)(units * (1f + percent * 0.01f));
    }

    /// <summary>
    /// The units of one party in an assault: the march researches' and the military block's, raised by the
    /// assault research and the hero's assault skill, in percent.
    /// </summary>
    public static int GetMaxAssaultParty(int cityId)
    {
        float units = GetUserResearchValue(ResearchType.MarchUpPart1) + GetUserResearchValue(ResearchType.MarchUpPart2)
            + GetBuildingBonusSum(DictionaryInfo.BuildingType.MilitaryBlock, DictionaryInfo.BuildingBonusType.AssaultMaxUnits, cityId);
        var city = GetCity(cityId);
        float percent = GetUserResearchValue(ResearchType.AssaultCapacity)
            + GetHeroBonusValue(HeroSkillsType.AssaultTroopNumbers, city != null ? city.Hero : null);
        return (int)System.Math.Ceiling(units * (1f + percent * 0.01f));
    }

    /// <summary>
    /// The percent by which the units carry more: the load research, the hero's skill and armor when the hero
    /// goes, the competitions' bonus when asked.
    /// </summary>
    public static float GetUnitsCapacityBonus(bool withHero, bool withCompetitionBonus)
    {
        float percent = GetUserResearchValue(ResearchType.EstimatedLoadCapacityIncrease);
        if (withHero)
            percent += GetHeroBonusValue(HeroSkillsType.TransportUpgrade) + GetArmorBonus(CharacterType.AdditionalCapacityWhenCollecting);
        if (withCompetitionBonus)
            percent += CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(BonusType.CompetitionTransportationBonus);
        return percent;
    }

    /// <summary>
    /// Seconds a march from the city to the point takes: the distance over the speed of its slowest units,
    /// sped up by the march speed bonuses in percent (research, boosts, dignity, city skin, active VIP; the
    /// hero's skill and armor when the hero goes; the barbarians research toward monsters; the scouts' and
    /// spies' researches for them; the competitions' bonus when asked).
    /// </summary>
    public static int CalculateMarchTime(int cityId, Point point, double speed, MarchType type, HeroData hero = null,
        LocationType locationType = LocationType.None, bool isScout = false, bool isSpy = false, bool withCompetitionBonus = true)
    {
        var city = GetCity(cityId);
        if (city == null || city.Point == null || point == null || speed <= 0)
            return 0;
        double percent = GetUserResearchValue(ResearchType.IncreaseMarchSpeed)
            + GetBoostBonus(BoostType.MarchSpeed) + GetBoostBonus(BoostType.MarchSpeedUp) - GetBoostBonus(BoostType.MarchCanBeCalled)
            + GetCitySkinBoost(BoostType.CitySkinMarchSpeed) + GetVipBoostBonus(BoostType.VipSkillMarchSpeed);
        if (hero != null)
            percent += GetHeroBonusValue(HeroSkillsType.MarchSpeedup, hero) + GetArmorBonus(hero, CharacterType.MarchSpeedUp);
        if (IsMonsterLocation(locationType))
            percent += GetUserResearchValue(ResearchType.MarchToBarbariansCanNotBeRecall);
        if (isScout)
            percent += GetUserResearchValue(ResearchType.ScoutMoveSpeedBeforeBattle);
        if (isSpy)
            percent += GetUserResearchValue(ResearchType.IncreaseSpyRaidSpeed);
        if (withCompetitionBonus)
            percent += CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(BonusType.CompetitionMarchBonus);
        return (int)System.Math.Ceiling(point.DistanceTo(city.Point) / speed / (1d + percent * 0.01d));
    }

    private static bool IsMonsterLocation(LocationType type)
    {
        switch (type)
        {
            case LocationType.Monster:
            case LocationType.MonsterLair:
            case LocationType.WildMonsterCamp:
            case LocationType.MarauderMonsterCamp:
            case LocationType.WretchedMonsterCamp:
            case LocationType.RabidMonsterCamp:
            case LocationType.NeverdyingMonsterCamp:
            case LocationType.UndyingMonsterCamp:
                return true;
            default:
                return IsMonsterResourceLocation(type);
        }
    }

    /// <summary>The city's marches, which keep it from moving.</summary>
    public static int CountMarchBlockedCityRelocation(int cityId)
    {
        return CountMarches(cityId);
    }

    /// <summary>The city's marches to assaults.</summary>
    public static int CountAssaultMarchBlockedCityRelocation(int cityId)
    {
        var city = GetCity(cityId);
        int count = 0;
        if (city != null)
        {
            foreach (var march in city.March.Values)
            {
                if (march.IsAssault)
                    count++;
            }
        }
        return count;
    }

    /// <summary>The city's units standing as reinforcements in other cities.</summary>
    public static int CountGarissons(int cityId)
    {
        var city = GetCity(cityId);
        return city != null ? city.ReinforceMarch.Count : 0;
    }

    /// <summary>The assault parties gathered in the city.</summary>
    public static int CountAssaultJoinBlockedCityRelocation(int cityId)
    {
        var city = GetCity(cityId);
        int count = 0;
        if (city != null)
        {
            foreach (var defence in city.DefenceMarch.Values)
            {
                if (defence.IsAssaultTeam)
                    count++;
            }
        }
        return count;
    }

    /// <summary>The current city's march to the assault.</summary>
    public static MarchData GetAssaultForwardMarch(string assaultId)
    {
        var city = GetCity(0);
        if (city == null)
            return null;
        foreach (var march in city.March.Values)
        {
            if (march.IsAssault && march.AssaultId == assaultId)
                return march;
        }
        return null;
    }

    /// <summary>The current city's party that waits for the assault.</summary>
    public static ReinforceData GetAssaultReinforce(string assaultId)
    {
        var city = GetCity(0);
        if (city == null)
            return null;
        foreach (var reinforce in city.ReinforceMarch.Values)
        {
            if (reinforce.IsAssaultTeam && reinforce.AssaultId == assaultId)
                return reinforce;
        }
        return null;
    }

    /// <summary>The city's units of the kind that are out: on its marches and standing as reinforcements.</summary>
    public static int GetOutOfCityUnitCount(UnitId unitId, int cityId)
    {
        var city = GetCity(cityId);
        int count = 0;
        if (city == null)
            return 0;
        foreach (var march in city.March.Values)
            count += CountUnits(march.UnitList, unitId);
        foreach (var reinforce in city.ReinforceMarch.Values)
            count += CountUnits(reinforce.Units != null ? reinforce.Units.List : null, unitId);
        return count;
    }

    private static int CountUnits(List<UnitData> units, UnitId unitId)
    {
        int count = 0;
        if (units != null)
        {
            foreach (var unit in units)
            {
                if (unit.Id == unitId)
                    count += unit.Total;
            }
        }
        return count;
    }

    /// <summary>The city's units of the kind, in it and out.</summary>
    public static int GetAllUnitsCount(UnitId unitId, int cityId)
    {
        var unit = GetUnitById(unitId, cityId);
        return (unit != null ? unit.Count : 0) + GetOutOfCityUnitCount(unitId, cityId);
    }

    /// <summary>The city's food, which its units eat, does not run down.</summary>
    public static bool CheckUnitResourceGain(int cityId = 0)
    {
        var city = GetCity(cityId);
        CityResourceData food;
        return city == null || !city.Resources.TryGetValue(ResourceType.Food, out food) || food.Gain >= 0;
    }

    /// <summary>The player's researches (studied at least once) of the class.</summary>
    public static List<ResearchType> GetUserResearchByClass(ResearchClass researchClass)
    {
        var result = new List<ResearchType>();
        var user = CoreBase.Game.User;
        if (user == null)
            return result;
        foreach (var research in user.Research)
        {
            var info = GetResearch(research.Key);
            if (research.Value > 0 && info != null && info.Class == researchClass)
                result.Add(research.Key);
        }
        return result;
    }

    #endregion
}
