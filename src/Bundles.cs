using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's asset bundles: the files list that the preloader reads (file name to bundle url under
/// RootPath) and one loader for each kind of asset, which take assets out of the bundles of
/// BundleCaching.BundleCache.
/// </summary>
public static class Bundles
{
    private static string _rootPath = string.Empty;
    private static BundlesPreloader _preloader;

    public static readonly AssetsLoader<TextAsset> Configs = new AssetsLoader<TextAsset>();
    public static readonly AssetsLoader<Texture2D> Textures = new AssetsLoader<Texture2D>();
    public static readonly PrefabsLoader Prefabs = new PrefabsLoader();
    public static readonly AssetsLoader<AudioClip> Sounds = new AssetsLoader<AudioClip>();
    public static readonly AssetsLoader<Sprite> Sprites = new AssetsLoader<Sprite>();

    /// <summary>
    /// Root url of the bundles (main.json's "cdn"); the bundle cache downloads from there.
    /// </summary>
    public static string RootPath
    {
        get { return _rootPath; }
        set
        {
            _rootPath = value;
            BundleCaching.BundleCache.RootUrlPath = value;
        }
    }

    /// <summary>
    /// The files list: file name to its definition.
    /// </summary>
    public static Dictionary<string, FileDefinition> Files { get; set; }

    /// <summary>
    /// True when the assets ship with the game and nothing is downloaded before it starts.
    /// </summary>
    public static bool IsLocalLoading { get; set; }

    public static bool IsPreloadDone { get; set; }

    /// <summary>
    /// The object that downloads main.json, the files list, the bundles and the dictionary.
    /// </summary>
    public static BundlesPreloader Preloader
    {
        get
        {
            if (_preloader == null)
            {
                GameObject preloader = new GameObject("BundlesPreloader");
                Object.DontDestroyOnLoad(preloader);
                _preloader = preloader.AddComponent<BundlesPreloader>();
            }
            return _preloader;
        }
    }

    /// <summary>
    /// Url of a file's bundle: the files list's url for a file name, else the name itself.
    /// </summary>
    internal static string GetUrl(string file)
    {
        FileDefinition fileDef;
        if (Files != null && Files.TryGetValue(file, out fileDef) && fileDef != null && !string.IsNullOrEmpty(fileDef.Url))
        {
            return fileDef.Url;
        }
        return file;
    }

    /// <summary>
    /// Unloads the assets released with UnloadType.Normal since the last time.
    /// </summary>
    public static void FlushUnloading()
    {
        Configs.FlushUnloading();
        Textures.FlushUnloading();
        Prefabs.FlushUnloading();
        Sounds.FlushUnloading();
        Sprites.FlushUnloading();
    }

    /// <summary>
    /// Unloads every asset, when the game stops.
    /// </summary>
    public static void Clean()
    {
        Configs.Clean();
        Textures.Clean();
        Prefabs.Clean();
        Sounds.Clean();
        Sprites.Clean();
    }
}
