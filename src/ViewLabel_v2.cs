/*
 * Shows a building level badge whose back and number sprites are looked up by name in an atlas
 * that all instances share. Its pose depends on the building's direction, and its size follows the
 * city camera zoom. The first Awake loads the atlas. Init picks the direction, sets sorting and
 * draws. SetLevel and SetCanUpgrade redraw, and Update rescales only when the zoom changes.
 */
using UnityEngine;

/// <summary>
/// Представление ярлычка, отображающее уровень здания
/// </summary>
internal class ViewLabel_v2 : MonoBehaviour
{
    private const float scaleCoef = 0.001067f;

    [SerializeField]
    SpriteRenderer _backRenderer;
    
    [SerializeField]
    SpriteRenderer _levelRenderer;
    /// <summary>
    /// These are static, so the atlas is loaded once and shared by every label. _names runs
    /// parallel to _sprites and is used for lookups by name.
    /// </summary>
    static Sprite[] _sprites;
    static string[] _names;

    /// <summary>
    /// Информация о различиях отображения для разных типов зданий
    /// </summary>
    class DirectionInfo
    {
        public Quaternion Rotation;
        public Vector3 Scale;
    }

    /// <summary>
    /// Маппинг различий отображения для разных типов зданий
    /// </summary>
    static readonly System.Collections.Generic.Dictionary<LevelDirection, DirectionInfo> DirectionInfos = 
        new System.Collections.Generic.Dictionary<LevelDirection, DirectionInfo> {
            { LevelDirection.right, 
                new DirectionInfo{
                    Rotation = Quaternion.Euler(-53.7f, -53.0f, 47.0f),
                    Scale = new Vector3(1.0f, 2.4802504f, 1.0f)
                }
            },
            { LevelDirection.left, 
                new DirectionInfo{
                    Rotation = Quaternion.Euler(-53.7f, 53.0f, -47.0f),
                    Scale = new Vector3(1.0f, 2.4802504f, 1.0f)
                }
            },
            { LevelDirection.middle,
                new DirectionInfo{ 
                    Rotation = Quaternion.identity,
                    Scale = Vector3.one
                }
            }
    };

    void Awake()
    {
        // Only the first label to wake loads the atlas. Later ones reuse the cached arrays.
        if (_sprites == null)
        {
            _sprites = Resources.LoadAll<Sprite>("Atlases/BuildingLabel");
            _names = new string[_sprites.Length];
            for (int i = 0; i < _names.Length; i++)
            {
                _names[i] = _sprites[i].name;
            }
        }
    }

    public static float CheatsLabelSize = 0.0f;

    private int _level = 1;
    private DirectionInfo _directionInfo;
    private bool _canUpgrade;

    public void Init(int level, LevelDirection direction = LevelDirection.left)
    {
        _level = level;
        // The indexer throws on a direction missing from the map. _directionInfo must be set here
        // before Update reads it.
        _directionInfo = DirectionInfos[direction];

        gameObject.transform.localRotation = _directionInfo.Rotation;
        
        _backRenderer.sortingLayerName = "lvl";
        _backRenderer.sortingOrder = 9001;
        // This changes the shared material, so the render queue applies to every renderer that
        // uses it, not just this label.
        _backRenderer.sharedMaterial.renderQueue = 4000;

        _levelRenderer.sortingLayerName = "lvl";
        _levelRenderer.sortingOrder = 9002;
        _levelRenderer.sharedMaterial.renderQueue = 4000;

        UpdateSprite();
    }

    public void SetLevel(int i)
    {
        _level = i;
        UpdateSprite();
    }

    private float _lastZoom;
    void Update()
    {
        // The scale is recomputed only when the zoom changes. _lastZoom starts at 0, so the first
        // nonzero zoom always applies.
        if (_lastZoom == CityView_v2.Instance.currentCameraZoom)
            return;

        _lastZoom = CityView_v2.Instance.currentCameraZoom;
        // For example, a zoom of 1000 gives about 1.067 on x. A left or right label also gets
        // about 2.646 on y from its stretch.
        Vector3 v = new Vector3(_lastZoom * scaleCoef, _lastZoom * scaleCoef, 1.0f);
        gameObject.transform.localScale = Vector3.Scale(v, _directionInfo.Scale);
    }

    /// <summary>
    /// Установка наличия возможности улучшить здание
    /// </summary>
    public void SetCanUpgrade(bool canUpgrade)
    {
        _canUpgrade = canUpgrade;
        UpdateSprite();
    }

    /// <summary>
    /// Обновление спрайтов
    /// </summary>
    private void UpdateSprite()
    {
        // If a name is missing from the atlas, the renderer keeps its previous sprite instead of
        // being cleared.
        int index = System.Array.IndexOf(_names, GetBackSpriteName());
        if (index != -1)
        {
            _backRenderer.sprite = _sprites[index];
        }

        index = System.Array.IndexOf(_names, GetLevelSpriteName());
        if (index != -1)
        {
            _levelRenderer.sprite = _sprites[index];
        }
    }

    string GetLevelSpriteName()
    {
        // The level sprite is named by the plain decimal level. For example, level 12 looks up
        // "12".
        return _level.ToString();
    }

    string GetBackSpriteName()
    {
        return _canUpgrade ? "can_upgrade" : "can_not_upgrade";
    }
}
