using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Класс для загрузки информации об атласе. Нужен для удобства взаимодействия с текстурой и его данными.
/// </summary>
public class AtlasHelper
{
    #region TextureInfo Class

    /// <summary>
    /// Информация, которую грузим из конфига.
    /// </summary>
    public class TextureInfo
    {
        public TextureInfo(Texture2D t, float x, float y, float w, float h, int xs, int ys)
        {
            this.Texture = t;
            this.offsetX = x;
            this.offsetY = y;
            this.Width = w;
            this.Height = h;
            this.sizeX = xs;
            this.sizeY = ys;
        }

        /// <summary>
        /// Страница атласа.
        /// </summary>
        public Texture2D Texture;

        /// <summary>
        /// Смещение по Х.
        /// </summary>
        public float offsetX;

        /// <summary>
        /// Смещение по Y.
        /// </summary>
        public float offsetY;

        /// <summary>
        /// Ширина
        /// </summary>
        public float Width = 1;

        /// <summary>
        /// Высота
        /// </summary>
        public float Height = 1;

        public Vector2 Scale = Vector2.one;

        public int sizeX;

        public int sizeY;
    }

    /// <summary>
    /// Информация об атласе. Хранит количество тайлов.
    /// </summary>
    public class AtlasInfo
    {
        public Vector2 GetRelativeSize(TextureInfo textureinfo)
        {
            if(Width > 0 && Height > 0)
                return new Vector2(Width/256f * textureinfo.Width, Height/256f * textureinfo.Height);
            return new Vector2(textureinfo.sizeX, textureinfo.sizeY);
        }

        /// <summary>
        /// Количество тайлов по ширине.
        /// </summary>
        public int Width;

        /// <summary>
        /// Количество тайлов по высоте.
        /// </summary>
        public int Height;
    }

    #endregion

    /// <summary>
    /// Размер 1 кусочка в конфиге.
    /// </summary>
    private const int TEXTURE_INFO_SIZE = 20;

    #region Cache

    private static Dictionary<int, AtlasInfo> loadedAtlasSizes = new Dictionary<int, AtlasInfo>();
    private static Dictionary<int, Texture2D> loadedAtlasesCache = new Dictionary<int, Texture2D>();
    private static Dictionary<int, TextureInfo> cache = new Dictionary<int, TextureInfo>();

    #endregion

    private static byte[] atlasConfig = null;
    private static byte[] atlasSizes = null;

    /// <summary>
    /// Инициализация переменных
    /// </summary>
    public static void Init()
    {
        TextAsset container = null;
        KingdomHelper.preloadedConfigs.TryGetValue(KingdomHelper.ATLAS_CONFIG, out container);
        atlasConfig = container == null ? new byte[0] : container.bytes;

        container = null;
        KingdomHelper.preloadedConfigs.TryGetValue(KingdomHelper.ATLAS_SIZES_CONFIG, out container);
        atlasSizes = container == null ? new byte[0] : container.bytes;

    }

    /// <summary>
    /// Метод для загрузки информации о конкретном тайле по его ID
    /// </summary>
    /// <param name="index">ID тайла.</param>
    public static TextureInfo LoadInfo(int index)
    {
        if (atlasConfig == null)
        {
            Init();
        }
        // Проверка на наличие в кэше.
        TextureInfo info = null;
        if (cache.TryGetValue(index, out info))
        {
            return info;
        }

        // Вычисляем индекс (адрес) сохранения в файле.
        int preIndex = TEXTURE_INFO_SIZE*index;

        // Если данные попадают в область выхода за пределы конфига — выходим.
        if ((atlasConfig.Length - preIndex) < TEXTURE_INFO_SIZE || preIndex < 0)
        {
            cache.Add(index, null);
            return null;
        }

        // Получаем страницу атласа из конфига.
        int page = BitConverter.ToUInt16(atlasConfig, preIndex);

        // Получаем ссылку на страницу атласа (Texture2D).
        Texture2D texture = null;
        if (!loadedAtlasesCache.TryGetValue(page, out texture))
        {
            string assetId = KingdomHelper.TETURES_PREFIX + page;
            // Если ссылка не найдена, грузим ее (предзагруженной).
            KingdomHelper.preloadedTextures.TryGetValue(assetId, out texture);
            loadedAtlasesCache.Add(page, texture);
        }

        AtlasInfo atlasSize = null;
        if(!loadedAtlasSizes.TryGetValue(page, out atlasSize))
        {
            int sizeX = 0;
            int sizeY = 0;
            int ind = (page-1) * 8;
            if(atlasSizes != null && atlasSizes.Length >= ind + 8)
            {
                sizeX = BitConverter.ToInt32(atlasSizes, ind);
                sizeY = BitConverter.ToInt32(atlasSizes, ind + 4);
            }
            atlasSize = new AtlasInfo()
            {
                Width = sizeX,
                Height = sizeY
            };
            loadedAtlasSizes.Add(page, atlasSize);
        }

        // Формируем TextureInfo.
        info = new TextureInfo(
            texture,
            BitConverter.ToSingle(atlasConfig, preIndex + 4),
            BitConverter.ToSingle(atlasConfig, preIndex + 8),
            BitConverter.ToSingle(atlasConfig, preIndex + 12),
            BitConverter.ToSingle(atlasConfig, preIndex + 16),
            atlasConfig[preIndex + 2],
            atlasConfig[preIndex + 3]);

        info.Scale = atlasSize.GetRelativeSize(info);

        cache.Add(index, info);

        // Возвращаем результат.
        return info;
    }

    public static void ClearCache()
    {
        loadedAtlasesCache.Clear();

        cache.Clear();
    }
}
