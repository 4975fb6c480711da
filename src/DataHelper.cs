/*
 * Look-ups that the controls share over the game's data: the player's cities, buildings, units,
 * marches, items, researches and bookmarks (CoreBase.Game.User) and their definitions in the game
 * dictionary (CoreBase.Game.Dictionary). A city id of 0 means the current city. A look-up that
 * finds nothing gives null (or 0 for a count).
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
        return user.GetCity(cityId != 0 ? cityId : user.CurrentCityId);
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

    public static string GetUnitRoundIcon(DictionaryInfo.Unit unit)
    {
        return unit != null ? unit.RoundIcon : null;
    }

    public static string GetUnitSkin(DictionaryInfo.Unit unit)
    {
        return unit != null ? unit.Skin : null;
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
            if (march.Direction == direction && (march.EndPoint == point || march.StartPoint == point))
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
}
