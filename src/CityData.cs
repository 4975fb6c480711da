/*
 * Holds the client-side state of one city: its counters, keyed collections of buildings, units,
 * resources and marches, and a skin that is loaded on demand. GetSkinAndLevel drives a chain of
 * callbacks. It first resolves the castle, then loads the shared skin config only while Skin is
 * still null and builds the CitySkin through ThreadHelper.WaitJob. Next it loads the config for
 * the castle's current level and finishes with the caller's callback. Every failure in that chain
 * logs an error or returns and stops there, so the callback runs only once both the skin and its
 * level are in place.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API;
using Dictionary = Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class CityData
{
    /// <summary>
    /// Type starts as a castle and Point is created empty, so KingdomId, which reads Point.Z, works
    /// before real coordinates are assigned.
    /// </summary>
    public CityData(int id)
    {
        Id = id;
        Type = Dictionary.CityType.TypeCastle;
        Point = new Point();
    }

    //id города
    public int Id { get; private set; }

    //тип города
    public Dictionary.CityType Type { get; private set; }

    //имя города
    public string Name { get; set; }

    //координаты города
    public Point Point { get; set; }

    //данные о привидении города
    public CityPhantomData CityPhantom { get; set; }

    //идентификатор государства
    public int KingdomId
    {
        // The kingdom id is carried in the Z component of the city's coordinates.
        get { return Point.Z; }
    }

    //Население
    public int Population { get; set; }

    //Свободные рабочие силы
    public int Idle { get; set; }

    //Задействованые рабочие силы
    public int Workers { get; set; }

    //Налоги
    public int Upkeep { get; set; }

    //Строители
    public int Builders { get; set; }

    //Идентификатор текущего скина
    public int SkinId { get; set; }

    //Бустер
    public Data.CityBoostSkinData BoostSkin { get; set; }

    //Скин
    public CitySkin Skin { get; private set; }

    //Герой
    public Data.HeroData Hero { get; set; }

    //Максимальное кол-во лагерей
    public int MaxArmors { get; set; }

    //Замок
    private Data.BuildingData _castle;

    public Data.BuildingData Castle
    {
        get
        {
            // The lookup by building type and city id runs on first access and its result is
            // cached. A null result is not cached, so the lookup repeats until a castle exists.
            // Once found, the castle is never looked up again here.
            if (_castle == null)
                _castle = DataHelper.GetBuildingByType(DictionaryInfo.BuildingType.Castle, Id);
            return _castle;
        }
    }

    //Здания
    public readonly Dictionary<string, Data.BuildingData> Buildings = new Dictionary<string, Data.BuildingData>(20);

    //Строящиеся или апгрейдящиеся здания
    public readonly Dictionary<string, Data.BuildingData> BuildingsQueue = new Dictionary<string, Data.BuildingData>(2);

    //Разрушаемые или разрушенные здания
    public readonly Dictionary<string, Data.BuildingData> DestroyQueue = new Dictionary<string, Data.BuildingData>(2);

    //Юниты
    public readonly Dictionary<Dictionary.UnitId, Data.UnitData> Units = new Dictionary<Dictionary.UnitId, Data.UnitData>(20);

    //Юниты в очереди
    public readonly Dictionary<string, Data.UnitData> UnitsQueue = new Dictionary<string, Data.UnitData>(2);

    //Спрятанные юниты
    public readonly Dictionary<Dictionary.UnitId, Data.UnitData> HidedUnits = new Dictionary<Dictionary.UnitId, Data.UnitData>(20);

    //Месторождения захваченные городом
    public readonly Dictionary<string, Data.LocationData> Locations = new Dictionary<string, Data.LocationData>();

    //Ресурсы
    public readonly Dictionary<Dictionary.ResourceType, Data.CityResourceData> Resources = new Dictionary<Dictionary.ResourceType, Data.CityResourceData>();

    //Осады
    public readonly Dictionary<string, AssaultData> Assault = new Dictionary<string, AssaultData>();

    //Марши на/из город(а) союзника или родного
    public readonly Dictionary<string, Data.MarchData> March = new Dictionary<string, Data.MarchData>();

    //Марши на/из город(а) врага
    public readonly Dictionary<string, Data.ReinforceData> ReinforceMarch = new Dictionary<string, Data.ReinforceData>();

    //Марши подкрепления
    public readonly Dictionary<string, Data.ReinforceData> DefenceMarch = new Dictionary<string, Data.ReinforceData>();

    //Марши при нахождении героя в плену
    public readonly Dictionary<string, Data.ForeignMarchData> ForeignMarch = new Dictionary<string, Data.ForeignMarchData>();

    public void GetSkinAndLevel(System.Action callback)
    {
        // Without a castle there is no level to load, so the method returns and callback is not
        // invoked.
        var castle = Castle;
        if (castle == null) return;

        // A skin built by an earlier call is reused, and only the per-level config may still be
        // needed.
        if (Skin != null)
        {
            CitySkinCreateCallback(callback);
            return;
        }

        // The config asset is unloaded right after its text has been handed on, so the bundle
        // asset is not kept between calls.
        Bundles.Configs.Load(new LoadWaiter<TextAsset>
                                 {
                                     Preload = false,
                                     sender = this,
                                     Callback = config =>
                                                    {
                                                        CitySkinLoadCallback(config != null ? config.text : null, callback);
                                                        Bundles.Configs.UnloadAsset("city/map/s.unity3d");
                                                    }
                                 }, "city/map/s.unity3d");
    }

    /// <summary>
    /// Null or empty text covers both a missing asset and an empty one; the chain stops and
    /// callback never runs. Otherwise the CitySkin is built inside ThreadHelper.WaitJob, and the
    /// level step follows once that work completes.
    /// </summary>
    private void CitySkinLoadCallback(string config, System.Action callback)
    {
        if (string.IsNullOrEmpty(config))
        {
            CoreBase.LogError("Failed to find city skin main json: id={0}", Id);
            return;
        }

        //Создание скина
        ThreadHelper.WaitJob(() => { Skin = new CitySkin(Id, config); }, () => CitySkinCreateCallback(callback));
    }

    private void CitySkinCreateCallback(System.Action callback)
    {
        // IsLevelLoaded lets repeated calls for the same castle level skip the load, while a
        // different level is fetched.
        if (Skin.IsLevelLoaded(Castle.Level))
        {
            if (callback != null) callback();
            return;
        }

        // Each castle level has its own bundle named with a two-digit level. For example, level 7
        // gives city/map/s_07.unity3d and level 12 gives city/map/s_12.unity3d.
        var cityBundlePath = string.Format("city/map/s_{0:00}.unity3d", Castle.Level);

        Bundles.Configs.Load(new LoadWaiter<TextAsset>
                                 {
                                     Preload = false,
                                     sender = this,
                                     Callback = config =>
                                                    {
                                                        CitySkinLoadLevelCallback(config != null ? config.text : null, callback);
                                                        Bundles.Configs.UnloadAsset(cityBundlePath);
                                                    }
                                 }, cityBundlePath);
    }

    private void CitySkinLoadLevelCallback(string config, System.Action callback)
    {
        if (string.IsNullOrEmpty(config))
        {
            CoreBase.LogError("Failed to find city skin level json: id={0}, level={1}", Id, Castle.Level);
            return;
        }

        // The level is read into a local here so the job body uses this value instead of reading
        // Castle itself.
        var level = Castle.Level;

        //Создание уровня скина
        ThreadHelper.WaitJob(() => { Skin.LoadLevel(level, config); }, callback);
    }
}
