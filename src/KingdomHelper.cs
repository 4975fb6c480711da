/*
 * Loads each kingdom skin's map from preloaded binary configs into KingdomInfo arrays and caches
 * it by skin id. It also preloads map configs, atlas layout configs and atlas page textures into
 * the shared dictionaries that this class and AtlasHelper read. PreloadResources must finish
 * before GetKingdom or AtlasHelper can find data. Configs load before textures because the atlas
 * sizes config gives the page count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Data;
using UnityEngine;

public class KingdomHelper
{
    public const string CONFIGS_PREFIX = "resources/world_maps/";    
    public const string TETURES_PREFIX = "resources/world_maps/atlases/";

    public const string ATLAS_SIZES_CONFIG = "resources/world_maps/atlas_sizes";
    public const string ATLAS_CONFIG = "resources/world_maps/config_atlases";
    
    #region KingdomInfo Class
    public class KingdomInfo
    {
        /// <summary>
        /// Byte layout: background 128*128*2 = 32768, foreground and decor 512*1024*2 = 1048576
        /// each, then cell types 524288, for 2654208 bytes in all. Longer data is accepted and the
        /// excess ignored.
        /// </summary>
        private const int KINGDOM_INFO_SIZE = 128 * 128 * 2 + 512 * 1024 * 2 * 2 + 512 * 1024;

        public short[,] backgroud = new short[128, 128];
        public byte[,] cellType = new byte[512, 1024];
        public short[,] foreground = new short[512, 1024];
        public short[,] decor = new short[512, 1024];

        public static KingdomInfo Load(int skinId)
        {
            var ret = new KingdomInfo();

            TextAsset conf = null;
            preloadedConfigs.TryGetValue(CONFIGS_PREFIX + skinId, out conf);
            if(conf == null)
            {
                return null;
            }
            var data = conf.bytes;
            if (data.Length < KINGDOM_INFO_SIZE)
            {
                return null;//no data, kingdom id is corrupted
            }
            // Buffer.BlockCopy copies raw bytes, so shorts take the machine byte order and fill
            // row by row: foreground[x, y] comes from byte 32768 + (x*1024 + y)*2.
            Buffer.BlockCopy(data, 0, ret.backgroud, 0, 128 * 128 * 2);
            Buffer.BlockCopy(data, 128 * 128 * 2, ret.foreground, 0, 512 * 1024 * 2);
            Buffer.BlockCopy(data, 128 * 128 * 2 + 512 * 1024 * 2, ret.decor, 0, 512 * 1024 * 2);
            Buffer.BlockCopy(data, 128 * 128 * 2 + 512 * 1024 * 2 * 2, ret.cellType, 0, 512 * 1024);

            return ret;
        }
    }
    #endregion

    /// <summary>
    /// Кэш уже загруженной информации о королевствах.
    /// </summary>
    private static readonly Dictionary<int, KingdomInfo> cache = new Dictionary<int, KingdomInfo>();

    /// <summary>
    /// Метод для загрузки информации о королевстве по его id.
    /// </summary>
    public static KingdomInfo GetKingdom(int kingdomId)
    {
        // The indexer throws for an unknown kingdom id. Kingdoms with the same skin share one
        // cached KingdomInfo.
        int skinId = CoreBase.Game.KingdomManager.KingdomsById[kingdomId].SkinId;
        KingdomInfo ret = null;

        if (cache.TryGetValue(skinId, out ret))
        {
            return ret;
        }

        // Загружаем по SkinID.
        ret = KingdomInfo.Load(skinId);
        
        // A null result from a missing or short config is cached too, so that skin is not reloaded
        // until ClearCache.
        cache.Add(skinId, ret);

        return ret;
    }

    public static void ClearCache()
    {
        cache.Clear();
        // Also empties the preloaded assets, so PreloadResources has to run again before maps or
        // atlas pages can load.
        preloadedConfigs.Clear();
        preloadedTextures.Clear();
    }

    // Спец. Метод для предзагрузки всех ресурсов (атласов и карт) используемых на карте.

    /// <summary>
    /// Карты королевств и конфигурация атласов в данном случае - конфиги.
    /// </summary>
    public static Dictionary<string, TextAsset> preloadedConfigs = new Dictionary<string, TextAsset>();

    /// <summary>
    /// Страницы атласа - текстуры.
    /// </summary>
    public static Dictionary<string, Texture2D> preloadedTextures = new Dictionary<string, Texture2D>();

    public static IEnumerator PreloadResources()
    {
        yield return PreloadConfigs();

        yield return PreloadTextures();
    }

    /// <summary>
    /// Загрузка/предзагрузка необходимых текстур.
    /// </summary>
    private static IEnumerator PreloadTextures()
    {
        if(preloadedConfigs.ContainsKey(ATLAS_SIZES_CONFIG))
        {
            TextAsset conf = preloadedConfigs[ATLAS_SIZES_CONFIG];
            if(conf != null)
            {
                var texturesToPreload = new HashSet<string>();
                string assetId = string.Empty;
                // The sizes config holds 8 bytes per page, with pages numbered from 1 to match
                // AtlasHelper's (page-1)*8 reads, so a 40-byte file means pages 1 to 5.
                int atlasPagesCount = conf.bytes.Length / 8;
                for (int i = 1; i <= atlasPagesCount; i++)
                {
                    assetId = TETURES_PREFIX + i;
                    if (!preloadedTextures.ContainsKey(assetId) || preloadedTextures[assetId] == null)
                    {
                        texturesToPreload.Add(assetId);
                    }
                }

                yield return PreloadItems(texturesToPreload, preloadedTextures, Bundles.Textures);
            }
        }
    }

    /// <summary>
    /// Загрузка/предзагрузка необходимых конфигов.
    /// </summary>
    private static IEnumerator PreloadConfigs()
    {
        var configsToPreload = new HashSet<string>();

        string assetId = string.Empty;
        // Загрузка уже используемых карт.
        foreach (var kvp in CoreBase.Game.KingdomManager.KingdomsById)
        {
            assetId = CONFIGS_PREFIX + kvp.Value.SkinId;
            // The HashSet requests a skin shared by several kingdoms only once. Entries already
            // present as null are requested again.
            if (!preloadedConfigs.ContainsKey(assetId) || preloadedConfigs[assetId] == null)
            {
                configsToPreload.Add(assetId);
            }
        }

        // The atlas configs are requested only when their key is absent, so a null entry for them
        // is not retried.
        if(!preloadedConfigs.ContainsKey(ATLAS_SIZES_CONFIG))
        {
            configsToPreload.Add(ATLAS_SIZES_CONFIG);
        }

        if(!preloadedConfigs.ContainsKey(ATLAS_CONFIG))
        {
            configsToPreload.Add(ATLAS_CONFIG);
        }

        yield return PreloadItems(configsToPreload, preloadedConfigs, Bundles.Configs);
    }

    private static IEnumerator PreloadItems<T>(IEnumerable<string> request, Dictionary<string, T> destination, AssetsLoader<T> loader) where T : class
    {
        // Waits only when the loader cannot preload at once. Each non-null asset is then stored
        // under its key and immediately unloaded from the loader, and keys with no asset leave the
        // destination untouched.
        if (!loader.TryPreload(request))
        {
            yield return loader.WaitForPreload(request);
        }

        foreach (var key in request)
        {
            T item = loader.GetAsset(key);
            if (item != null)
            {
                destination[key] = item;
                loader.UnloadAsset(key, UnloadType.Immediately);
            }
        }
    }

}
