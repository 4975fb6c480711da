/*
 * Builds a city map layout from JSON: the stage size, grid points keyed by id, optional per-point
 * layers and a list of materials. One constructor parses text it is given at once. The other
 * requests a config bundle asset and fills the same fields in a callback, so they stay empty until
 * loading finishes. Level placement lists are parsed separately through LoadLevel and cached per
 * level.
 */
using System.Collections.Generic;
using UnityEngine;

public class CitySkin
{
    public readonly Dictionary<int, int> Layers = new Dictionary<int, int>(50);
    public readonly Dictionary<int, Point> Grid = new Dictionary<int, Point>(50);
    public readonly List<CitySkinMaterial> Materials = new List<CitySkinMaterial>();

    public readonly Dictionary<int, List<int>> LevelPlacements = new Dictionary<int, List<int>>();

    public CitySkin(int id, string content)
    {
        Id = id;

        var json = SimpleJson.JSON.Parse(content);

        Width = json["stageWidth"].AsInt;
        Height = json["stageHeight"].AsInt;

        var grid = json["grid"].AsArray;
        // A missing "grid" or "material" array is skipped and leaves its collection empty. A
        // repeated point id overwrites the earlier point.
        if (grid != null)
        {
            foreach (SimpleJson.JSONNode point in grid)
            {
                Grid[point["id"].AsInt] = new Point(point["x"].AsInt, point["y"].AsInt, point["z"].AsInt);

                // Only points with a "layer" key get an entry, so Layers can hold fewer ids than
                // Grid.
                if (point.ContainsKey("layer"))
                {
                    Layers[point["id"].AsInt] = point["layer"].AsInt;
                }
            }
        }

        var materials = json["material"].AsArray;
        if (materials != null)
        {
            foreach (SimpleJson.JSONNode material in materials)
            {
                Materials.Add(new CitySkinMaterial(this, material));
            }
        }
    }

    public CitySkin(int id)
    {
        Id = id;
        var skinPath = string.Format("city/map/s.unity3d", Id);
        var jsonWaiter = new LoadWaiter<TextAsset>
        {
            Preload = false,
            sender = this,
            Callback = jsonAsset =>
            {
                // A missing asset logs an error and leaves the size, Grid and Materials unset.
                if (!jsonAsset)
                {
                    CoreBase.LogError("Failed to find city skin main json: id={0}", Id);
                    return;
                }

                var json = SimpleJson.JSON.Parse(jsonAsset.text);

                // The asset is unloaded right after parsing, since only its text is used from here
                // on.
                Bundles.Configs.UnloadAsset(skinPath, UnloadType.Immediately);

                Width = json["stageWidth"].AsInt;
                Height = json["stageHeight"].AsInt;

                var grid = json["grid"].AsArray;
                if (grid != null)
                {
                    foreach (SimpleJson.JSONNode point in grid)
                    {
                        Grid[point["id"].AsInt] = new Point(point["x"].AsInt, point["y"].AsInt, point["z"].AsInt);

                        if (point.ContainsKey("layer"))
                        {
                            Layers[point["id"].AsInt] = point["layer"].AsInt;
                        }
                    }
                }

                var materials = json["material"].AsArray;
                if (materials != null)
                {
                    foreach (SimpleJson.JSONNode material in materials)
                    {
                        Materials.Add(new CitySkinMaterial(this, material));
                    }
                }
            }
        };
        Bundles.Configs.Load(jsonWaiter, skinPath, false);
    }

    public int Id { get; private set; }
    public int Width { get; private set; }
    public int Height { get; private set; }

    public bool IsLevelLoaded(int level)
    {
        return LevelPlacements.ContainsKey(level);
    }

    /// <summary>
    /// Returns true when the level is already cached (without reparsing it) or has just been
    /// stored. Returns false on empty JSON or a missing availablePlacement key, and caches nothing
    /// then. For example, {"availablePlacement":[3,7]} stores [3,7] for the level.
    /// </summary>
    public bool LoadLevel(int level, string levelJson)
    {
        if (LevelPlacements.ContainsKey(level))
        {
            return true;
        }
        if (string.IsNullOrEmpty(levelJson))
        {
            return false;
        }

        var json = SimpleJson.JSON.Parse(levelJson);
        if (!json.ContainsKey("availablePlacement"))
        {
            return false;
        }
        var ap = json["availablePlacement"].AsArray;
        var placements = new List<int>();
        foreach (SimpleJson.JSONNode placementId in ap)
        {
            placements.Add(placementId.AsInt);
        }
        LevelPlacements[level] = placements;
        return true;
    }
}
