/*
 * Holds the parameters a panel is opened with as a string-keyed bag of objects, and typed
 * properties wrap Get/Set under fixed keys. It also tracks one world location. The first
 * WorldLocation assignment records its point and subscribes to the kingdom manager's location and
 * sector events. Those handlers re-read the user's WorldLocations for that point and reassign
 * WorldLocation, which raises WorldLocationChanged. Clean, also run by the finalizer, drops
 * listeners and unsubscribes.
 */
using System;
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;

public class PanelData
{
    public event Parameter2Handler<Data.WorldLocationData, Data.WorldLocationData> WorldLocationChanged;
    private readonly Dictionary<string, object> _dynamics = new Dictionary<string, object>();

    /// <summary>
    /// Keeps subscribe and unsubscribe paired, so the kingdom-manager handlers are attached at most
    /// once.
    /// </summary>
    private bool _worldLocationDataSubscribed;

    public PanelData() { }

    public void Set(string key, object value)
    {
        _dynamics[key] = value;
    }

    /// <summary>
    /// Returns default(T) when the key is missing or the stored value is not a T. For example,
    /// after Set("cityId", "5"), Get&lt;int&gt;("cityId") gives 0, and a stored null also gives the
    /// default.
    /// </summary>
    public T Get<T>(string key)
    {
        if (!Contain(key)) { return default(T); }
        object value = _dynamics[key];

        if (value is T) { return (T)value; }
        return default(T);
    }

    public bool Contain(string key)
    {
        return _dynamics.ContainsKey(key);
    }

    /// <summary>
    /// Removing a key that is absent does nothing.
    /// </summary>
    public void Remove(string key)
    {
        if (_dynamics.ContainsKey(key)) { _dynamics.Remove(key); }
    }


    public User User
    {
        get { return CoreBase.Game.User; }
    }

    public int CityId
    {
        // Reads 0 when no city id was set.
        get { return Get<int>("cityId"); }
        set { Set("cityId", value); }
    }

    public CityData City
    {
        get { return CoreBase.Game.User.GetCity(CityId); }
    }

    public string QueueKey
    {
        get { return Get<string>("queueKey"); }
        set { Set("queueKey", value); }
    }

    public int PlacementId
    {
        get { return Get<int>("placementId"); }
        set { Set("placementId", value); }
    }

    public ResearchType ResearchType
    {
        get { return Get<ResearchType>("researchType"); }
        set { Set("researchType", value); }
    }

    public int SkillId
    {
        get { return Get<int>("skillId"); }
        set { Set("skillId", value); }
    }

    public Data.ArmorData ArmorData
    {
        get { return Get<Data.ArmorData>("ArmorData"); }
        set { Set("ArmorData", value); }
    }

    public Data.WorldLocationData WorldLocation
    {
        get { return Get<Data.WorldLocationData>("worldLocation"); }
        set
        {
            // Read before Set, so the event receives both the old and the new value.
            Data.WorldLocationData prev = WorldLocation;
            Set("worldLocation", value);

            // Only the first assignment, made while no point is recorded, fixes the tracked point
            // and subscribes. Later assignments leave WorldLocationPoint unchanged even if value
            // sits elsewhere.
            if (prev == null && WorldLocationPoint == null)
            {
                WorldLocationPoint = value.Point;
                SubscribeWorldLocation();
            }

            if (WorldLocationChanged != null) { WorldLocationChanged(prev, value); }
        }
    }
    /// <summary>
    /// Stored apart from the dictionary so lookups still work after WorldLocation has been set to
    /// null.
    /// </summary>
    public Point WorldLocationPoint
    {
        get;
        set;
    }

    public int QuestKey
    {
        get { return Get<int>("questKey"); }
        set { Set("questKey", value); }
    }

    public bool IsClose
    {
        get;
        set;
    }

    /// <summary>
    /// Both listeners of WorldLocationChanged and the kingdom-manager subscriptions are released
    /// here.
    /// </summary>
    public void Clean()
    {
        WorldLocationChanged = null;
        UnsubscribeWorldLocation();
    }

    ~PanelData()
    {
        Clean();
    }

    private void SubscribeWorldLocation()
    {
        if (_worldLocationDataSubscribed) { return; }
        _worldLocationDataSubscribed = true;
        CoreBase.Game.KingdomManager.LocationReceived += LocationReceivedHandler;
        CoreBase.Game.KingdomManager.SectorReceived += SectorReceivedHandler;
    }

    private void UnsubscribeWorldLocation()
    {
        if (!_worldLocationDataSubscribed) { return; }

        _worldLocationDataSubscribed = false;
        CoreBase.Game.KingdomManager.LocationReceived -= LocationReceivedHandler;
        CoreBase.Game.KingdomManager.SectorReceived -= SectorReceivedHandler;
    }

    private void LocationReceivedHandler(Data.LocationData location)
    {
        if (location.Point != WorldLocationPoint) { return; }

        UpdateWorldLocation();
    }

    private void SectorReceivedHandler(Data.WorldSectorData data, HashSet<Point> emptyPoints)
    {
        // A tracked point listed as empty in the sector forces a refresh, which yields null if the
        // user no longer has that location.
        if (WorldLocationPoint != null && emptyPoints.Contains(WorldLocationPoint))
        {
            UpdateWorldLocation();
            return;
        }

        // The loop does not break, so every entry matching the point triggers its own update.
        for (int i = 0; i < data.Locations.Count; i++)
        {
            if (data.Locations[i].Point != WorldLocationPoint) { continue; }

            UpdateWorldLocation();
        }
    }

    private void UpdateWorldLocation()
    {
        // Assigns through the WorldLocation setter, so listeners are notified, with null when the
        // user's WorldLocations lacks the point.
        WorldLocation = CoreBase.Game.User.WorldLocations.ContainsKey(WorldLocationPoint) ? CoreBase.Game.User.WorldLocations[WorldLocationPoint] : null;
    }

}
