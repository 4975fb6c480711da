/*
 * Draws one block of a kingdom map, a 4 by 8 group of cells, and binds world locations to those
 * cells. Init turns the block's coordinates into map cells, reads background, foreground and decor
 * ids from the kingdom's KingdomInfo, and builds or reuses a material for each atlas tile id. It
 * then calls UpdateDecorVisibility, which hides a decor while any cell under its footprint holds a
 * user world location other than a base or pit. The material caches are static and shared by all
 * blocks until ClearCache destroys them.
 */
using System;
using System.Collections.Generic;
using Data;
using UnityEngine;
using Braredex.Vikings.Server.API.Dictionary;

public class KingdomBlock : MonoBehaviour
{
    [Serializable]
    public class KingdomBlockConfig
    {
        public KingdomTile Tile;
        public KingdomTile Decor;
        public KingdomLocation Location;
        public Vector2 Index = Vector2.zero;
    }

    /// <summary>
    /// Each entry's Index is its cell offset inside the block. Awake indexes the entries by it, so
    /// two entries with the same Index make Awake throw.
    /// </summary>
    public List<KingdomBlockConfig> Config = new List<KingdomBlockConfig>();
    private Dictionary<Vector2, KingdomBlockConfig> _configByIndex = new Dictionary<Vector2, KingdomBlockConfig>();

    public Transform ChildsTransform;
    public Material DefaultBackMaterial;//default material, if no config
    private Material backMaterial;
    public KingdomTile BgTile;//multiple use. last init

    void Awake()
    {
        for (int i = 0; i < Config.Count; i++)
        {
            _configByIndex.Add(Config[i].Index, Config[i]);
        }
    }

    void BookmarkChanged(UpdateTypes type, List<int> data)
    {
        for (int i = 0; i < Config.Count; i++)
        {
            Config[i].Location.UpdateBookmark();
        }
    }

    void OnDisable()
    {
        CoreBase.Game.UserManager.BookmarkChanged -= BookmarkChanged;
    }

    void OnEnable()
    {
        CoreBase.Game.UserManager.BookmarkChanged += BookmarkChanged;
    }

    /// <summary>
    /// Keyed by atlas tile id. Render queues 1000, 1150 and 1300 draw the background under the
    /// foreground under the decor, and GridHelper's grid at 1200 falls between foreground and
    /// decor.
    /// </summary>
    private static readonly Dictionary<int, Material> _backgroundMaterialCache = new Dictionary<int, Material>();
    private static readonly Dictionary<int, Material> _decorMaterialCache = new Dictionary<int, Material>();
    private static readonly Dictionary<int, Material> _foregroundMaterialCache = new Dictionary<int, Material>();

    private int tX, tY;
    public int SX, SY;

    public int KingdomId;
    private KingdomHelper.KingdomInfo _ki;
    public void Init(int xC, int yC, int kingdomId, KingdomHelper.KingdomInfo ki)
    {
        _ki = ki;
        SX = xC;
        SY = yC;
        KingdomId = kingdomId;
        // Without kingdom info the block shows only a private copy of the default background and
        // hides its children, yet its locations are still initialized at their map cells.
        if (ki == null)
        {
            if (backMaterial == null)
            {
                backMaterial = new Material(DefaultBackMaterial.shader);
                backMaterial.CopyPropertiesFromMaterial(DefaultBackMaterial);
                backMaterial.renderQueue = 1000;
            }
            BgTile.SetMaterial(backMaterial);
            ChildsTransform.gameObject.SetActive(false);
            for (var i = 0; i < Config.Count; i++)
            {
                // Block (xC, yC) covers map cells from xC*4 and yC*8, so config Index (1, 3) in
                // block (2, 5) maps to cell (9, 43).
                tX = (int)Config[i].Index.x + xC * 4;
                tY = (int)Config[i].Index.y + yC * 8;
                Config[i].Location.Init(tX, tY, kingdomId);
            }
        }
        else
        {
            ChildsTransform.gameObject.SetActive(true);
            for (var i = 0; i < Config.Count; i++)
            {
                tX = (int)Config[i].Index.x + xC * 4;
                tY = (int)Config[i].Index.y + yC * 8;

                currentTileType = ki.foreground[tX, tY];
                InitTile(Config[i].Tile, currentTileType, 1150, _foregroundMaterialCache);

                currentTileType = ki.decor[tX, tY];
                InitTile(Config[i].Decor, currentTileType, 1300, _decorMaterialCache);

                Config[i].Location.Init(tX, tY, kingdomId);
            }
            Material bgMaterial = null;
            // The background is indexed by block, not by cell: a 128 by 128 grid of blocks over
            // the 512 by 1024 cell map.
            currentTileType = ki.backgroud[xC, yC];
            if (!_backgroundMaterialCache.TryGetValue(currentTileType, out bgMaterial))
            {
                var info = AtlasHelper.LoadInfo(currentTileType);
                if (info != null)
                {
                    bgMaterial = new Material(Shader.Find("Unlit/Transparent"));
                    bgMaterial.renderQueue = 1000;
                    bgMaterial.mainTexture = info.Texture;
                    bgMaterial.mainTextureOffset = new Vector2(info.offsetX, info.offsetY);
                    bgMaterial.mainTextureScale = new Vector2(info.Width, info.Height);
                }
                else
                {
                    // When the atlas has no entry for this id, this block's default copy goes into
                    // the shared cache, so later blocks with the same id reuse this instance's
                    // material.
                    if (backMaterial == null)
                    {
                        backMaterial = new Material(DefaultBackMaterial.shader);
                        backMaterial.CopyPropertiesFromMaterial(DefaultBackMaterial);
                        backMaterial.renderQueue = 1000;
                    }

                    bgMaterial = backMaterial;
                }
                _backgroundMaterialCache.Add(currentTileType, bgMaterial);
            }
            BgTile.SetMaterial(bgMaterial);
            UpdateDecorVisibility();
        }
    }

    public void UpdateDecorVisibility()
    {
        if (_ki == null || CoreBase.Game.User == null)
        {
            return;
        }

        KingdomData kd;
        if(!CoreBase.Game.KingdomManager.KingdomsById.TryGetValue(KingdomId, out kd))
        {
            return;
        }

        Point kingdomPoint = new Point();

        for (var i = 0; i < Config.Count; i++)
        {
            tX = (int)Config[i].Index.x + SX * 4;
            tY = (int)Config[i].Index.y + SY * 8;

            short decorType = _ki.decor[tX, tY];
            // An empty decor cell is skipped, and its decor object keeps its current active state.
            if(decorType == -1)
            {
                continue;
            }

            var info = AtlasHelper.LoadInfo(decorType);
            if(info == null)
            {
                continue;
            }

            bool hideDecor = false;
            bool kingdomDirty = false;
            for(int xC = 0; xC < info.sizeX; xC++)
            {
                for(int yC = 0; yC < info.sizeY; yC++)
                {
                    kingdomPoint.X = kd.Point.X;
                    kingdomPoint.Y = kd.Point.Y;
                    int x, y;
                    CalcCellIndex(tX, tY, xC, yC, out x, out y);
                    // A footprint cell past a map edge moves one step to the neighbouring
                    // kingdom's Point and wraps around, so x = 513 becomes x = 1 in the kingdom at
                    // Point.X + 1.
                    if(x < 0)
                    {
                        kingdomPoint.X--;
                        x += 512;
                        kingdomDirty = true;
                    }
                    if(x > 511)
                    {
                        kingdomPoint.X++;
                        x -= 512;
                        kingdomDirty = true;
                    }
                    if(y < 0)
                    {
                        kingdomPoint.Y--;
                        y += 1024;
                        kingdomDirty = true;
                    }
                    if(y > 1023)
                    {
                        kingdomPoint.Y++;
                        y -= 1024;
                        kingdomDirty = true;
                    }


                    KingdomData newKd;
                    // kingdomDirty is not reset between cells. Once one cell crosses an edge, the
                    // remaining cells of this decor are looked up through KingdomsByPoint, and an
                    // in-range cell then resolves through kd's own point.
                    if (kingdomDirty)
                    {
                        if(!CoreBase.Game.KingdomManager.KingdomsByPoint.TryGetValue(kingdomPoint, out newKd))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        newKd = kd;
                    }
                    WorldLocationData wld;
                    if(!CoreBase.Game.User.WorldLocations.TryGetValue(new Point(x,y,newKd.KingdomId), out wld))
                    {
                        continue;
                    }

                    if(wld == null)
                    {
                        continue;
                    }

                    // A cell with no location, no data, a base or a pit leaves the decor visible.
                    // Any other location hides it.
                    if(wld.Data == null || wld.Data.Type == LocationType.Base || wld.Data.Type == LocationType.Pit)
                    {
                        continue;
                    }

                    hideDecor = true;
                    break;
                }
                if(hideDecor)
                {
                    break;
                }
            }
            
            // From here the flag means the decor should be shown. SetActive is called only when
            // that state changes.
            hideDecor = !hideDecor;

            if(Config[i].Decor.gameObject.activeSelf != hideDecor)
            {
                Config[i].Decor.gameObject.SetActive(hideDecor);
            }
        }
    }

    /// <summary>
    /// Returns true only when the cell in the kingdom at kingdomPoint holds a user world location
    /// that is neither a base nor a pit. A negative mX, or a missing kingdom or location, gives
    /// false.
    /// </summary>
    static bool CheckDecorCell(Point kingdomPoint, int mX, int mY)
    {
        if(mX < 0)
        {
            return false;
        }

        KingdomData kingdomByPoint;
        if (!CoreBase.Game.KingdomManager.KingdomsByPoint.TryGetValue(kingdomPoint, out kingdomByPoint))
        {
            return false;
        }

        WorldLocationData wld;
        if (!CoreBase.Game.User.WorldLocations.TryGetValue(new Point(mX, mY, kingdomByPoint.KingdomId), out wld))
        {
            return false;
        }

        if (wld.Data.Type == LocationType.Base || wld.Data.Type == LocationType.Pit)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Steps xOffset and yOffset along the two axes of a staggered grid, where row parity decides
    /// the column shift. A negative y1 counts as odd, because C# % keeps the sign. From (10, 4),
    /// offset (1, 0) gives (11, 5), (0, 1) gives (10, 5) and (2, 0) gives (11, 6).
    /// </summary>
    public static void CalcCellIndex(int x, int y, int xOffset, int yOffset, out int x1, out int y1)
    {
        x1 = x;
        y1 = y;
        y1 = y1 + xOffset;
        x1 = x1 + Mathf.FloorToInt((xOffset + ((y%2 == 0) ? 1 : 0)) / 2f);
        x1 = x1 - Mathf.CeilToInt((yOffset - ((y1%2 == 0) ? 1 : 0)) / 2f);
        y1 = y1 + yOffset;
    }
    private int currentTileType = -1;
    /// <summary>
    /// Id -1 hides the tile. Otherwise a material is built once per cache and id with the given
    /// render queue. An id missing from the atlas still gets a cached untextured material, and the
    /// tile's scale is then left unchanged.
    /// </summary>
    private static void InitTile(KingdomTile tile, int tileType, int renderQueue, Dictionary<int, Material> cache)
    {
        if(tileType == -1)
        {
            if(tile.gameObject.activeSelf)
            {
                tile.gameObject.SetActive(false);
            }
            return;
        }
        var ti = AtlasHelper.LoadInfo(tileType);
        Material tileMaterial;
        if (!cache.TryGetValue(tileType, out tileMaterial))
        {
            tileMaterial = new Material(Shader.Find("Unlit/Transparent"));
            tileMaterial.renderQueue = renderQueue;
            if (ti != null)
            {
                tileMaterial.mainTexture = ti.Texture;
                tileMaterial.mainTextureOffset = new Vector2(ti.offsetX, ti.offsetY);
                tileMaterial.mainTextureScale = new Vector2(ti.Width, ti.Height);
            }
            cache.Add(tileType, tileMaterial);
        }
        tile.SetMaterial(tileMaterial);
        if (ti != null)
        {
            tile.SetScale(ti.Scale);
        }

        if(!tile.gameObject.activeSelf)
        {
            tile.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Blocks that already hold one of these materials keep a reference to a destroyed material
    /// until Init runs on them again.
    /// </summary>
    public static void ClearCache()
    {
        foreach(var kvp in _backgroundMaterialCache)
        {
            Destroy(kvp.Value);
        }
        _backgroundMaterialCache.Clear();

        foreach(var kvp in _decorMaterialCache)
        {
            Destroy(kvp.Value);
        }
        _decorMaterialCache.Clear();

        foreach(var kvp in _foregroundMaterialCache)
        {
            Destroy(kvp.Value);
        }
        _foregroundMaterialCache.Clear();
    }

    /// <summary>
    /// The index must be a config Index of this block, or the lookup throws. The location is
    /// emptied, then reinitialized at the given point.
    /// </summary>
    public void ClearLocation(Vector2 index, Point point)
    {
        var loc = _configByIndex[index].Location;
        loc.SetLocation(null);
        loc.Init(point.X, point.Y, point.Z);
    }

    /// <summary>
    /// Привязка локации к блоку королевства.
    /// </summary>
    /// <param name="index">Внутренний индекс локации в блоке королевства.</param>
    /// <param name="loc">Локация.</param>
    public void SetLocation(Vector2 index, LocationData loc)
    {
        _configByIndex[index].Location.SetLocation(loc);
    }

    public void Clear()
    {
        for(int i = 0; i < Config.Count; i++)
        {
            Config[i].Location.SetLocation(null);
        }
    }
}
