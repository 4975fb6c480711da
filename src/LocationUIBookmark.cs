/*
 * Provides the NGUI overlay widgets drawn over map locations: a bookmark marker, a level badge, a
 * monster health badge, monster and player name plates, and a countdown timer. Each widget places
 * itself the same way. UpdatePosition turns a screen point into a world point through the camera
 * of the first UICamera, then into the local space of the static LocationUIController.Panel, so a
 * controller must have run Awake before any widget is positioned. The camera is cached in a static
 * field and fetched again when Unity reports it destroyed. Name plates size their background
 * sprite from the label width after the text is set, and LocationUIName also loads and releases
 * alliance crest textures through Bundles.Textures.
 */
using UnityEngine;

public class LocationUIBookmark : MonoBehaviour
{
    public UISprite Sprite;
    private Transform _transform;
    private static Camera _camera;

    /// <summary>
    /// Caches the component's Transform so repeated positioning reuses one lookup.
    /// </summary>
    private Transform cachedTransform 
    {
        get
        {
            if (_transform == null)
                _transform = transform;
            return _transform;
        }
    }

    public void SetBookmark(int bookmarkType = 1)
    {
        // The sprite name is the bookmark type number as text, so the atlas needs a sprite for
        // each type used; the default type gives the sprite named 1.
        Sprite.spriteName = bookmarkType.ToString();
    }

    public void UpdatePosition(Vector3 screenPosition)
    {
        // Unity's bool conversion treats a destroyed camera as false, so the static cache is
        // refilled after the camera goes away; UICamera.list must hold at least one camera.
        if (!_camera)
            _camera = UICamera.list[0].GetComponent<Camera>();

        // Converts the screen point to world space through the UI camera and then into the panel's
        // local space, which gives a localPosition in panel coordinates; the z of the screen point
        // is the distance from the camera.
        var pos = LocationUIController.Panel.worldToLocal.MultiplyPoint3x4(_camera.ScreenToWorldPoint(screenPosition));

        cachedTransform.localPosition = pos;
    }
}

public class LocationUIController : MonoBehaviour
{
    /// <summary>
    /// This static reference is shared by every location widget and holds the panel of the most
    /// recently awakened controller.
    /// </summary>
    public static UIPanel Panel = null;

    private void Awake()
    {
        Panel = GetComponent<UIPanel>();
    }
}

public class LocationUILevel : MonoBehaviour
{
    [System.Flags]
    public enum IconType
    {
        Me = 1,
        Ally = 2,
        Enemy = 4,
        Resource = 16
    }

    public UISprite Background;
    public UILabel LevelLabel;
    private Transform _transform;
    /// <summary>
    /// Each relation alone, a plain resource, and each relation combined with Resource have their
    /// own sprite. For example, Ally | Resource is 18 and maps to green_round.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<IconType, string> _iconNames = new System.Collections.Generic.Dictionary<IconType,string>
    {
        {IconType.Me, "blue"},
        {IconType.Ally, "green"},
        {IconType.Enemy, "red"},
        {IconType.Resource, "grey_round"},
        {IconType.Me | IconType.Resource, "blue_round"},
        {IconType.Ally | IconType.Resource, "green_round"},
        {IconType.Enemy | IconType.Resource, "red_round"}
    };
    private static Camera _camera;

    private Transform cachedTransform
    {
        get
        {
            if (_transform == null)
                _transform = transform;
            return _transform;
        }
    }

    public void Init(int level, IconType type)
    {
        LevelLabel.text = level.ToString();

        string lastSuffix;
        // Combinations missing from the table, such as Me | Ally or no flags at all, fall back to
        // the plain resource sprite.
        Background.spriteName = _iconNames.TryGetValue(type, out lastSuffix)
                                    ? lastSuffix
                                    : _iconNames[IconType.Resource];
    }

    public void UpdatePosition(Vector3 screenPosition)
    {
        if (!_camera)
            _camera = UICamera.list[0].GetComponent<Camera>();

        var pos = LocationUIController.Panel.worldToLocal.MultiplyPoint3x4(_camera.ScreenToWorldPoint(screenPosition));

        cachedTransform.localPosition = pos;
    }
}

public class LocationUIMonsterLevel : MonoBehaviour
{
    public UILabel LevelLabel;
    public UILabel PowerLabel;
    public AnimatedProgressBar ProgressBar;
    private Data.LocationData _data;
    private Transform _transform;
    private static Camera _camera;

    private Transform cachedTransform
    {
        get
        {
            if (_transform == null)
                _transform = transform;
            return _transform;
        }
    }

    public void Init(int level, Data.LocationData data)
    {
        // A null location leaves the badge untouched. A missing monster description also leaves
        // the labels unchanged, though _data has already been stored.
        if (data == null) return;

        _data = data;

        var monster = CoreBase.Game.CompetitionsManager.GetMonsterInformation(_data.MonsterId, _data.MonsterTimeId);
        if (monster == null)
            return;

        LevelLabel.text = level.ToString();
        // Shows health as a percentage rounded to two decimals, so a ratio of 0.24683 shows as
        // 24.68; the bar takes the unscaled ratio.
        PowerLabel.text = Helper.FormatPercent(System.Math.Round(data.MonsterHealth/monster.MaxHealth*100d, 2).ToString());
        ProgressBar.value = (float)(data.MonsterHealth/monster.MaxHealth);
    }

    public void UpdatePosition(Vector3 screenPosition)
    {
        if (!_camera)
            _camera = UICamera.list[0].GetComponent<Camera>();

        var pos = LocationUIController.Panel.worldToLocal.MultiplyPoint3x4(_camera.ScreenToWorldPoint(screenPosition));

        cachedTransform.localPosition = pos;
    }
}

public class LocationUIMonsterName : LocationUINameBase
{
    public override void Init(Data.LocationData data)
    {
        // Null data clears the text but does not resize the background.
        if (data == null)
        {
            Label.text = string.Empty;
            return;
        }

        _data = data;

        var monster = CoreBase.Game.CompetitionsManager.GetMonsterInformation(_data.MonsterId, _data.MonsterTimeId);
        if (monster == null)
            return;

        // The name is wrapped in NGUI colour markup; if the current language is missing from
        // Names, empty text sits inside the markup.
        Label.text = string.Format("[{0}]{1}[-]", NameColor,
                                   monster.Names.ContainsKey(LanguageInitializer.currentLang)
                                       ? monster.Names[LanguageInitializer.currentLang]
                                       : string.Empty);
        // Resizes after the text is set, because the width comes from the label.
        InitPositions();
    }
}

public class LocationUIName : MonoBehaviour
{
    public UITexture AllyBack;
    public UITexture AllyDecor;
    public UILabel Label;
    public UISprite Background;
    public UISprite VipIcon;
    private string lastAllyBackPath;
    private string lastAllyDecorPath;
    private Transform _transform;
    private static Camera _camera;
    public string AllyColor = "EABA12";
    public string NameColor = "FCE49D";

    private Transform cachedTransform
    {
        get
        {
            if (_transform == null)
                _transform = transform;
            return _transform;
        }
    }

    private void OnDestroy()
    {
        // During shutdown the bundles are left alone; at any other time, destroying the plate
        // releases its crest textures.
        if (Game.ClosingGame) return;

        Clear();
    }

    private void Clear()
    {
        ClearAlly();
        ClearVip();
    }

    /// <summary>
    /// Drops the textures, unloads both remembered assets and forgets their paths so the same path
    /// is not unloaded again by a later clear.
    /// </summary>
    private void ClearAlly()
    {
        AllyBack.mainTexture = null;
        AllyDecor.mainTexture = null;
        if (!string.IsNullOrEmpty(lastAllyBackPath)) Bundles.Textures.UnloadAsset(lastAllyBackPath);
        lastAllyBackPath = null;
        if (!string.IsNullOrEmpty(lastAllyDecorPath)) Bundles.Textures.UnloadAsset(lastAllyDecorPath);
        lastAllyDecorPath = null;

        AllyBack.gameObject.SetActive(false);
        AllyDecor.gameObject.SetActive(false);
    }

    private void ClearVip()
    {
        VipIcon.gameObject.SetActive(false);
    }

    public void Init(Data.UserData user, Data.AllianceData ally)
    {
        if (user == null)
        {
            Label.text = string.Empty;
            return;
        }

        var str = string.Format("[{0}]{1}[-]", NameColor, user.Name);
        // An alliance id of 0 counts as no alliance. Otherwise the tag in square brackets,
        // coloured with AllyColor, comes before the name, as in [TAG] Name.
        Label.text = (ally == null || ally.Id == 0)
                         ? str
                         : string.Format("[{0}][{1}][-] {2}", AllyColor, ally.Tag, str);

        // InitPositions reads which icons are active, so it must run after InitVip and InitAlly.
        InitVip(user, ally);
        InitAlly(ally);
        InitPositions();
    }

    private void InitVip(Data.UserData user, Data.AllianceData ally)
    {
        var vip = user.VipLevel;
        // The icon sprite is vip followed by the level, so level 3 uses vip3; level 0 hides the
        // icon.
        VipIcon.gameObject.SetActive(vip != 0);
        if (vip != 0)
            VipIcon.spriteName = "vip" + vip;
    }

    private void InitAlly(Data.AllianceData ally)
    {
        if (ally == null || ally.Id == 0)
        {
            ClearAlly();
            AllyBack.gameObject.SetActive(false);
            AllyDecor.gameObject.SetActive(false);
            return;
        }

        // The crest string must have exactly four semicolon-separated fields, and anything else
        // hides both crest parts. The fields are zero-based numbers that must parse as integers,
        // and each gets +1 to become a dictionary key.
        var arrGerb = ally.Gerb.Split(';');
        if (arrGerb.Length != 4)
        {
            ClearAlly();
            AllyBack.gameObject.SetActive(false);
            AllyDecor.gameObject.SetActive(false);
            return;
        }

        AllyBack.gameObject.SetActive(true);
        AllyDecor.gameObject.SetActive(true);

        var topElement = arrGerb[0];
        var backColor = arrGerb[1];
        var bottomColor = arrGerb[2];
        var position = arrGerb[3];

        // An empty field returns here, leaving both objects active with their current textures.
        if (topElement.Length == 0 || backColor.Length == 0 || bottomColor.Length == 0 || position.Length == 0)
            return;

        // The first field selects the decor icon, so 2;0;3;1 gives icon key 3.
        var topElementIndex = int.Parse(topElement) + 1;
        if (CoreBase.Game.Dictionary.AllianceCrestsIcons.ContainsKey(topElementIndex))
        {
            var iconUrl = CoreBase.Game.Dictionary.AllianceCrestsIcons[topElementIndex].AssetId;
            // The same asset as last time is kept; a different one unloads the previous asset
            // before the new one is loaded.
            if (iconUrl != lastAllyDecorPath)
            {
                AllyDecor.mainTexture = null;
                if (!string.IsNullOrEmpty(lastAllyDecorPath)) Bundles.Textures.UnloadAsset(lastAllyDecorPath);
                SetImageDecor(AllyDecor, iconUrl);
            }
        }
        else
        {
            AllyDecor.mainTexture = null;
            AllyDecor.gameObject.SetActive(false);
        }

        // The third field picks the crest colour and the second field picks the form within it, so
        // 2;0;3;1 gives colour 4 and form 1. The fourth field is only checked for being non-empty.
        var bottomIndex = int.Parse(bottomColor) + 1;
        if (CoreBase.Game.Dictionary.AllianceCrestsColors.ContainsKey(bottomIndex))
        {
            var cc = (CrestColor)CoreBase.Game.Dictionary.AllianceCrestsColors[bottomIndex];
            var positionIndex = int.Parse(backColor) + 1;
            if (cc.Forms.ContainsKey(positionIndex))
            {
                var iconUrl = cc.Forms[positionIndex].AssetId;
                if (iconUrl != lastAllyBackPath)
                {
                    AllyBack.mainTexture = null;
                    if (!string.IsNullOrEmpty(lastAllyBackPath)) Bundles.Textures.UnloadAsset(lastAllyBackPath);
                    SetImageBack(AllyBack, iconUrl);
                }
            }
            else
            {
                AllyBack.mainTexture = null;
                AllyBack.gameObject.SetActive(false);
            }
        }
        else
        {
            AllyBack.mainTexture = null;
            AllyBack.gameObject.SetActive(false);
        }
    }

    private void InitPositions()
    {
        // 60 is the padding around the label text.
        var width = Label.width + 60;
        bool vip = VipIcon.gameObject.activeSelf;
        bool ally = AllyDecor.gameObject.activeSelf;
        var labelPos = Label.transform.localPosition;

        // A VIP icon widens the plate by 37 and moves the label 18 to the left. The icon sits at
        // -13 + (label width + icon width) / 2 with integer division, so widths 100 and 30 put it
        // at 52 in a plate 197 wide.
        if (vip)
        {
            labelPos.x = -18;
            width += 37;

            var vipPos = VipIcon.transform.localPosition;
            vipPos.x = -13 + ((Label.width + VipIcon.width) / 2);
            VipIcon.transform.localPosition = vipPos;
        }
        else
        {
            labelPos.x = 0;
        }

        Label.transform.localPosition = labelPos;
        Background.width = width;

        var backPos = Background.transform.localPosition;
        // Only the decor's visibility decides the crest layout, so a visible back without a decor
        // gets no shift. Example: with label 100 and decor 40 the crest sits at -70 with a VIP
        // icon and at -52 without one, and the background moves 18.5 to the right.
        if (ally)
        {
            backPos.x = 18.5f;

            var allyPos = AllyDecor.transform.localPosition;
            if (vip)
            {
                allyPos.x = -(Label.width + AllyDecor.width) / 2f;
            }
            else
            {
                allyPos.x = 18 - ((Label.width + AllyDecor.width) / 2f);
            }
            AllyDecor.transform.localPosition = allyPos;
            // The back is placed at the decor's position so the two crest layers overlap.
            AllyBack.transform.localPosition = allyPos;
        }
        else
        {
            backPos.x = 0;
        }

        Background.transform.localPosition = backPos;
    }

    private void SetImageDecor(UITexture texture, string iconURL)
    {
        Bundles.Textures.Load(new LoadWaiter<Texture2D>
                                  {
                                      Preload = false,
                                      sender = this,
                                      Callback = tx =>
                                                     {
                                                         // Unity equality reports a destroyed component as
                                                         // null, so a texture that arrives after the plate is
                                                         // gone is unloaded instead of assigned. The path is
                                                         // remembered only once the texture has been
                                                         // assigned.
                                                         if (this == null)
                                                         {
                                                             //Возможная ошибка в выгрузке, когда не удалилась ячейка в будущем
                                                             Bundles.Textures.UnloadAsset(iconURL);
                                                             return;
                                                         }

                                                         texture.mainTexture = tx;
                                                         lastAllyDecorPath = iconURL;
                                                     }
                                  }, iconURL);
    }

    /// <summary>
    /// Works like SetImageDecor but records the path in lastAllyBackPath.
    /// </summary>
    private void SetImageBack(UITexture texture, string iconURL)
    {
        Bundles.Textures.Load(new LoadWaiter<Texture2D>
                                  {
                                      Preload = false,
                                      sender = this,
                                      Callback = tx =>
                                                     {
                                                         if (this == null)
                                                         {
                                                             //Возможная ошибка в выгрузке, когда не удалилась ячейка в будущем
                                                             Bundles.Textures.UnloadAsset(iconURL);
                                                             return;
                                                         }

                                                         texture.mainTexture = tx;
                                                         lastAllyBackPath = iconURL;
                                                     }
                                  }, iconURL);
    }

    public void UpdatePosition(Vector3 screenPosition)
    {
        if (!_camera)
            _camera = UICamera.list[0].GetComponent<Camera>();

        var pos = LocationUIController.Panel.worldToLocal.MultiplyPoint3x4(_camera.ScreenToWorldPoint(screenPosition));

        cachedTransform.localPosition = pos;
    }
}

/// <summary>
/// Base for location plates whose text comes from location data; subclasses override Init and call
/// InitPositions after setting the label.
/// </summary>
public class LocationUINameBase : MonoBehaviour
{
    public UILabel Label;
    public UISprite Background;
    protected Data.LocationData _data;
    private Transform _transform;
    /// <summary>
    /// Declared static in the base class, so a single cached camera is shared by all derived
    /// plates.
    /// </summary>
    protected static Camera _camera;
    public string NameColor = "FCE49D";

    private Transform cachedTransform
    {
        get
        {
            if (_transform == null)
                _transform = transform;
            return _transform;
        }
    }

    public virtual void Init(Data.LocationData data)
    {
    }

    private void OnDestroy()
    {
        if (Game.ClosingGame)
            return;

        // Hides the background when the plate is destroyed outside shutdown.
        Clear();
    }

    protected void Clear()
    {
        Background.gameObject.SetActive(false);
    }

    /// <summary>
    /// Uses the same 60-unit padding as LocationUIName, with no icon adjustments.
    /// </summary>
    protected void InitPositions()
    {
        var width = Label.width + 60;
        Background.width = width;
    }

    public void UpdatePosition(Vector3 screenPosition)
    {
        if (!_camera)
            _camera = UICamera.list[0].GetComponent<Camera>();

        var pos = LocationUIController.Panel.worldToLocal.MultiplyPoint3x4(_camera.ScreenToWorldPoint(screenPosition));

        // Lifts the plate by CameraHelper.Instance.CameraDistance on the y axis; the two-argument
        // Vector3 leaves z at 0.
        cachedTransform.localPosition = pos + new Vector3(0, CameraHelper.Instance.CameraDistance);
    }
}

public class LocationUITimer : LocationUINameBase
{
    public override void Init(Data.LocationData data)
    {
        if (data == null)
        {
            Label.text = string.Empty;
            return;
        }

        _data = data;

        // The remaining time comes from GoldMineKbLeftTime, is formatted by Helper.SecondsToString
        // with a space separator and is wrapped in fixed colour markup.
        Label.text = "[FCE49D]" + Helper.SecondsToString(data.GoldMineKbLeftTime, " ") + "[-]";
    }

    /// <summary>
    /// Runs every frame once data is set and refreshes the text from the same location object. The
    /// background width is written only when label width plus 60 differs from the current width.
    /// </summary>
    private void Update()
    {
        if (_data == null)
            return;
        Label.text = "[FCE49D]" + Helper.SecondsToString(_data.GoldMineKbLeftTime, " ") + "[-]";
        var width = Label.width + 60;
        if (Background.width != width)
            Background.width = width;
    }
}
