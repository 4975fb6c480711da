/*
 * Drives one cell of the kingdom world map: it turns a location record into a loaded 3D model plus
 * screen-space overlays (bookmark flag, owner name, level badge, monster name and level, gold-mine
 * timer), a protective dome and a green marker. Init rebinds the component to a map cell and
 * clears its state. SetLocation then picks the model path and decides which overlays apply, and
 * Update keeps the dome, monster animation, timer and overlay positions current each frame.
 * Overlay widgets, domes and markers come from static pools shared by every instance; the first
 * Awake builds and fills them and Clear empties them. Models load asynchronously: RequestNewSkin
 * records the wanted path and SkinLoadedCallback installs a result only if its path still matches.
 */
using System;
using UnityEngine;
using System.Collections;
using Braredex.Vikings.Server.API.Dictionary;

public class KingdomLocation : MonoBehaviour
{
    /// <summary>
    /// Pool sizes, each passed both to its pool's constructor and to Prepare. The timer pool reuses
    /// LEVEL_POOL_SIZE and the monster name pool reuses NAME_POOL_SIZE.
    /// </summary>
    private const int BOOKMARK_POOL_SIZE = 15;
    private const int NAME_POOL_SIZE = 50;
    private const int LEVEL_POOL_SIZE = 50;
    private const int DOME_POOL_SIZE = 20;
    private const int GREEN_POOL_SIZE = 10;
    /// <summary>
    /// Small negative local z offset given to the green marker and to the wonder shield.
    /// </summary>
    private const float MINIMAL_DISTANCE = -0.01f;

    /// <summary>
    /// Screen position of the name anchor at the last repositioning; UpdateUIPosition moves
    /// overlays again only when the anchor drifts far enough from it or a reposition is forced.
    /// </summary>
    private Vector3 _oldUIPos = Vector3.zero;
    /// <summary>
    /// Static copy of the first non-null SharedMaterial seen. ClickAnimationCoroutine sets its
    /// render queue to 4000 once, and StopPlaying puts it back on the renderer after each flash.
    /// </summary>
    private static Material _sharedMaterial;
    public Material SharedMaterial;
    /// <summary>
    /// Renderer flashed on click; it is enabled only while the click animation runs and disabled
    /// again by StopPlaying.
    /// </summary>
    public MeshRenderer rdr;
    private Coroutine _clickAnimationCoroutine;
    /// <summary>
    /// True while a click flash runs; it stops a restarted coroutine from reassigning the shared
    /// material mid-flash.
    /// </summary>
    private bool _playing;

    /// <summary>
    /// The first Awake clears needInitPool after building the pools, and clears needPreparePool
    /// after filling them. Clear sets needPreparePool again so the next Awake refills the pools.
    /// </summary>
    private static bool needInitPool = true;
    private static bool needPreparePool = true;

    /// <summary>
    /// Current map cell; SetLocation sets its X and Y to -1 when the location is removed.
    /// </summary>
    private Point _point;
    public Point Point { get { return _point; } }
    private LocationType _type;
    private Data.LocationData _locationData;

    private int _level;
    /// <summary>
    /// True while the renderer has the doubled scale used for the cell at x 256, y 512, so Init
    /// rescales only when moving between that cell and any other.
    /// </summary>
    private bool needResetScale = false;

    private Transform _shield;
    private GameObject _domeObject;
    /// <summary>
    /// Local time at which the Phantom dome expires; it is compared with DateTime.Now.
    /// </summary>
    private DateTime _domeEnd = DateTime.MinValue;
    private bool _domeEnabled;
    private GameObject _greenObject;

    /// <summary>
    /// Static pools shared by all locations. Their widgets live under the LocationUIController
    /// panel, while domes and green markers are parked under the KingdomView_v2 pool transform when
    /// released.
    /// </summary>
    private static PoolHelper<LocationUIBookmark> _bookmarkPool = null;
    private static PoolHelper<LocationUIName> _namePool = null;
    private static PoolHelper<LocationUIMonsterName> _monsterNamePool = null;
    private static PoolHelper<LocationUILevel> _levelPool = null;
    private static PoolHelper<LocationUIMonsterLevel> _monsterLevelPool = null;
    private static PoolHelper<LocationUITimer> _locTimerPool = null;
    private static PoolHelper<GameObject> _domePool = null;
    private static PoolHelper<GameObject> _greenPool = null;

    /// <summary>
    /// Screen bounds computed once, by the first Awake; overlays are hidden whenever the name
    /// anchor falls outside them.
    /// </summary>
    private static bool needCalcOffset = true;
    private static float minHOffset, maxHOffset, maxVOffset, minVOffset;

    /// <summary>
    /// Overlay widgets held by this location, plus flags saying which overlays it wants. A flag can
    /// be true while its widget is still null, because UpdateUIPosition pops widgets only when it
    /// needs them.
    /// </summary>
    private LocationUIBookmark _bookmarkUI = null;
    private bool isBookmark = false;

    private int bookmarkType;
    private LocationUITimer _timerUI = null;
    private LocationUIMonsterLevel _monsterLevelUI = null;
    private LocationUILevel _levelUI = null;
    private bool isLevel = false;
    private LocationUILevel.IconType locationType;
    private LocationUIName _nameUI = null;
    private LocationUIMonsterName _monsterNameUI = null;
    private bool isName = false;
    private bool isMonster = false;
    private bool isTimer = false;

    /// <summary>
    /// Owner of the current location and that owner's alliance, cached by PrepareLocationInfo.
    /// </summary>
    private Data.UserData usr;
    private Data.AllianceData ally;

    private Transform _cachedTransform;
    /// <summary>
    /// Installed model instance. Init and OnDisable deactivate it; a skin change destroys it.
    /// </summary>
    private GameObject _lastModel = null;

    /// <summary>
    /// Rotation applied to every installed model.
    /// </summary>
    private static Quaternion modelRotation = Quaternion.Euler(0f, -180f, -45f);
    /// <summary>
    /// Path of the most recently requested model; SkinLoadedCallback drops loads for any other
    /// path.
    /// </summary>
    private string _skin;

    // For bookmarks
    private static readonly Vector3 _defaultBookmarkOffset = new Vector3(0.086f, 0.029f, 0f);
    /// <summary>
    /// World-space offset from the location to the bookmark flag. UpdateLocationInfoOffset replaces
    /// it with the model's flag pivot when the model has one.
    /// </summary>
    private Vector3 _bookmarkOffset = _defaultBookmarkOffset;

    // For level labels. Label positioned relatively this offset.
    private Vector3 _levelOffset = Vector3.zero;

    // For general UI (like names of players)
    private static readonly Vector3 _nameOffset = new Vector3(0f, -0.1f, 0f);

    /// <summary>
    /// Cached localToWorldMatrix, refreshed by each UpdateUIPosition before it projects the name
    /// anchor.
    /// </summary>
    private Matrix4x4 _localToWorldMatrix = Matrix4x4.identity;

    // Monster things
    private bool _forceUpdateUIPos = false;
    /// <summary>
    /// Monster pivot and its Animation, found by UpdateLocationInfoOffset under the child named
    /// monstr; both are null for non-monster models.
    /// </summary>
    private Transform _monsterTransform;
    private Animation _monsterAnimation;
    /// <summary>
    /// _needDestroyMonster is true while the current location is a Monster, so that switching to a
    /// lair type plays a death animation on the old model. _destroyingMonster holds that dying
    /// model until DestroyMonster or Init removes it.
    /// </summary>
    private bool _needDestroyMonster = false;
    private GameObject _destroyingMonster = null;
    /// <summary>
    /// Frame and attacker id of the last accepted attack. AttackMonster uses them to drop a
    /// different attacker's hit in the same or the next frame, and UpdateMonsterAnimation uses the
    /// frame to decide when to return to idle.
    /// </summary>
    private int _attackedFrame = -1;
    private int _attackerId = -1;

    /// <summary>
    /// Base rotation for the monster pivot during an attack, turned further around y by the attack
    /// angle; the idle rotation replaces it once attacks stop.
    /// </summary>
    private static readonly Quaternion _initialMonsterRotation = Quaternion.Euler(new Vector3(45f, 90f, 90f));
    private static readonly Quaternion _idleMonsterRotation = Quaternion.Euler(new Vector3(90f, 90f, 90f));

    /// <summary>
    /// Caches the transform and marks it changed, computes the shared screen bounds once, then
    /// builds or refills the shared pools.
    /// </summary>
    private void Awake()
    {
        _cachedTransform = transform;
        _cachedTransform.hasChanged = true;
        if (KingdomLocation.needCalcOffset)
        {
            KingdomLocation.needCalcOffset = false;
            // The horizontal margin is a quarter of the screen width. For a 768 px wide screen,
            // minHOffset becomes -192 and maxHOffset 768 + 192 = 960, because maxHOffset is
            // computed before minHOffset is negated. Vertically, a 1024 px tall screen gives a
            // range of -192 to 1024.
            KingdomLocation.minHOffset = 192f * Screen.width / 768f;
            KingdomLocation.maxHOffset = Screen.width + KingdomLocation.minHOffset;
            KingdomLocation.minHOffset *= -1;
            KingdomLocation.maxVOffset = Screen.height;
            KingdomLocation.minVOffset = -(192f * Screen.height / 1024f);
            CoreBase.Log("Global map names trimming 0x" + KingdomLocation.minHOffset + "-" + KingdomLocation.maxVOffset + "x" + KingdomLocation.maxHOffset);
        }
        this.InitPool();
    }

    /// <summary>
    /// Builds each pool once with four callbacks. One hides and resets a released item, one
    /// reactivates it, one instantiates a fresh item from a Resources prefab, and one destroys it.
    /// Widget prefabs are parented to LocationUIController.Panel at unit scale, so that panel must
    /// exist when the pools are first filled.
    /// </summary>
    private void InitPool()
    {
        if (KingdomLocation.needInitPool)
        {
            KingdomLocation.needInitPool = false;
            KingdomLocation._bookmarkPool = new PoolHelper<LocationUIBookmark>(//
            (bkm) =>
            {
                bkm.gameObject.SetActive(false);
            },//
            (bkm) =>
            {
                bkm.gameObject.SetActive(true);
            },//
            () =>
            {
                var _tempGo = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("ViewPrefabs/GlobalMap/LocationUI/LocationUIBookmark"));
                _tempGo.transform.parent = LocationUIController.Panel.gameObject.transform;
                _tempGo.transform.localScale = Vector3.one;
                return _tempGo.GetComponent<LocationUIBookmark>();
            },//
            (bkm) =>
            {
                GameObject.Destroy(bkm.gameObject);
            }, //
            KingdomLocation.BOOKMARK_POOL_SIZE);
            KingdomLocation._namePool = new PoolHelper<LocationUIName>(//
            (nam) =>
            {
                // Released name widgets are re-initialised with no user and no alliance, so they
                // keep no stale owner.
                nam.Init(null, null);
                nam.gameObject.SetActive(false);
            },//
            (nam) =>
            {
                nam.gameObject.SetActive(true);
            },//
            () =>
            {
                var _tempGo = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("ViewPrefabs/GlobalMap/LocationUI/LocationUIName"));
                _tempGo.transform.parent = LocationUIController.Panel.gameObject.transform;
                _tempGo.transform.localScale = Vector3.one;
                return _tempGo.GetComponent<LocationUIName>();
            },//
            (nam) =>
            {
                GameObject.Destroy(nam.gameObject);
            }, //
            KingdomLocation.NAME_POOL_SIZE);
            KingdomLocation._monsterNamePool = new PoolHelper<LocationUIMonsterName>(//
            (mnam) =>
            {
                mnam.Init((Data.LocationData)null);
                mnam.gameObject.SetActive(false);
            },//
            (mnam) =>
            {
                mnam.gameObject.SetActive(true);
            },//
            () =>
            {
                var _tempGo = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("ViewPrefabs/GlobalMap/LocationUI/LocationUIMonsterName"));
                _tempGo.transform.parent = LocationUIController.Panel.gameObject.transform;
                _tempGo.transform.localScale = Vector3.one;
                return _tempGo.GetComponent<LocationUIMonsterName>();
            },//
            (mnam) =>
            {
                GameObject.Destroy(mnam.gameObject);
            }, //
            KingdomLocation.NAME_POOL_SIZE);
            KingdomLocation._levelPool = new PoolHelper<LocationUILevel>(//
            (lvl) =>
            {
                lvl.Init(0, LocationUILevel.IconType.Resource);
                lvl.gameObject.SetActive(false);
            },//
            (lvl) =>
            {
                lvl.gameObject.SetActive(true);
            },//
            () =>
            {
                var _tempGo = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("ViewPrefabs/GlobalMap/LocationUI/LocationUILevel"));
                _tempGo.transform.parent = LocationUIController.Panel.gameObject.transform;
                _tempGo.transform.localScale = Vector3.one;
                return _tempGo.GetComponent<LocationUILevel>();
            },//
            (lvl) =>
            {
                GameObject.Destroy(lvl.gameObject);
            }, //
            KingdomLocation.LEVEL_POOL_SIZE);
            KingdomLocation._monsterLevelPool = new PoolHelper<LocationUIMonsterLevel>(//
            (lvl) =>
            {
                lvl.Init(0, null);
                lvl.gameObject.SetActive(false);
            },//
            (lvl) =>
            {
                lvl.gameObject.SetActive(true);
            },//
            () =>
            {
                var _tempGo = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("ViewPrefabs/GlobalMap/LocationUI/LocationUIMonsterLevel"));
                _tempGo.transform.parent = LocationUIController.Panel.gameObject.transform;
                _tempGo.transform.localScale = Vector3.one;
                return _tempGo.GetComponent<LocationUIMonsterLevel>();
            },//
            (lvl) =>
            {
                GameObject.Destroy(lvl.gameObject);
            }, //
            KingdomLocation.LEVEL_POOL_SIZE);
            KingdomLocation._locTimerPool = new PoolHelper<LocationUITimer>(//
            (lvl) =>
            {
                lvl.Init(null);
                lvl.gameObject.SetActive(false);
            },//
            (lvl) =>
            {
                lvl.gameObject.SetActive(true);
            },//
            () =>
            {
                var _tempGo = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("ViewPrefabs/GlobalMap/LocationUI/LocationUITimer"));
                _tempGo.transform.parent = LocationUIController.Panel.gameObject.transform;
                _tempGo.transform.localScale = Vector3.one;
                return _tempGo.GetComponent<LocationUITimer>();
            },//
            (lvl) =>
            {
                GameObject.Destroy(lvl.gameObject);
            }, //
            KingdomLocation.LEVEL_POOL_SIZE);
            // Domes and green markers are plain GameObjects. When released they are hidden and
            // reparented under KingdomView_v2's pool transform, which detaches them from the
            // location.
            KingdomLocation._domePool = new PoolHelper<GameObject>(//
            (dome) =>
            {
                dome.SetActive(false);
                Helper.AttachToParent(dome.transform, KingdomView_v2.Instance.Pool);
            },//
            (dome) =>
            {
                dome.SetActive(true);
            },//
            () =>
            {
                return (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("Effects/Gravity/Dome"));
            },//
            (dome) =>
            {
                UnityEngine.Object.Destroy(dome);
            }, //
            KingdomLocation.DOME_POOL_SIZE);
            KingdomLocation._greenPool = new PoolHelper<GameObject>(//
            (green) =>
            {
                green.SetActive(false);
                Helper.AttachToParent(green.transform, KingdomView_v2.Instance.Pool);
            },//
            (green) =>
            {
                green.SetActive(true);
            },//
            () =>
            {
                return (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("ViewPrefabs/GlobalMap/Green"));
            },//
            (green) =>
            {
                UnityEngine.Object.Destroy(green);
            }, //
            KingdomLocation.GREEN_POOL_SIZE);
        }
        // Fills every pool to its size. This runs on the first Awake, and again on the first Awake
        // after Clear.
        if (KingdomLocation.needPreparePool)
        {
            KingdomLocation.needPreparePool = false;
            KingdomLocation._bookmarkPool.Prepare(KingdomLocation.BOOKMARK_POOL_SIZE);
            KingdomLocation._namePool.Prepare(KingdomLocation.NAME_POOL_SIZE);
            KingdomLocation._monsterNamePool.Prepare(KingdomLocation.NAME_POOL_SIZE);
            KingdomLocation._levelPool.Prepare(KingdomLocation.LEVEL_POOL_SIZE);
            KingdomLocation._monsterLevelPool.Prepare(KingdomLocation.LEVEL_POOL_SIZE);
            KingdomLocation._locTimerPool.Prepare(KingdomLocation.LEVEL_POOL_SIZE);
            KingdomLocation._domePool.Prepare(KingdomLocation.DOME_POOL_SIZE);
            KingdomLocation._greenPool.Prepare(KingdomLocation.GREEN_POOL_SIZE);
        }
    }

    /// <summary>
    /// Rebinds this component to a new map cell. It destroys any dying monster immediately and
    /// stops a click flash if the point changed. It sets the renderer scale for the special cell,
    /// deactivates the old model, and drops every overlay except the bookmark widget, which
    /// UpdateBookmark then keeps or releases for the new point. SetLocation must follow to show
    /// anything, because _locationData stays null until then.
    /// </summary>
    public void Init(int x, int y, int kingdomId)
    {
        if (this._destroyingMonster != null)
        {
            GameObject.Destroy(this._destroyingMonster);
        }
        _needDestroyMonster = false;
        Point oldPoint = _point;
        _point = new Point(x, y, kingdomId);
        // StopPlaying also clears PanelManager.IsPanelOpening, so an interrupted flash does not
        // block later clicks.
        if (_clickAnimationCoroutine != null && oldPoint != _point)
        {
            StopCoroutine(_clickAnimationCoroutine);
            StopPlaying();
        }

        // Cell x 256, y 512 gets its renderer at twice the normal scale. The flag makes each scale
        // change happen only on a transition into or out of that cell.
        if(x == 256 && y == 512)
        {
            if(!needResetScale)
            {
                needResetScale = true;
                rdr.gameObject.transform.localScale = Vector3.one * 2f * 0.1767767f;
            }
        }
        else
        {
            if (needResetScale)
            {
                needResetScale = false;
                rdr.gameObject.transform.localScale = Vector3.one * 0.1767767f;
            }
        }
        _locationData = null;
        if (_lastModel != null) _lastModel.SetActive(false);
        ClearUI(false);
        UpdateBookmark();
        DisableDome();
        HideGreen();

        // Unsubscribed here; SetLocation resubscribes only for Monster locations.
        CoreBase.Game.KingdomManager.MonsterAttacked -= this.MonsterAttackedHandler;
    }

    /// <summary>
    /// Reacts to the kingdom-wide monster attack event only when this location holds a model with a
    /// monster pivot and the event's point matches this cell.
    /// </summary>
    private void MonsterAttackedHandler(Point point, float angle, int id)
    {
        if(_monsterTransform == null || point != _point)
        {
            return;
        }
        SoundManager.Instance.PlaySoundByName("invaders_fight", "invaders_fight");
        AttackMonster(angle, id);
    }

    /// <summary>
    /// Applies a location record. Passing the same reference returns at once, so fields changed on
    /// an unchanged object are not reapplied through here. A null or abandoned record tears
    /// everything down. Otherwise the method caches type, owner and level, toggles the green marker
    /// and dome, and chooses a model path by type. It then subscribes to monster attacks for
    /// Monster locations, requests or reuses the model, and rebuilds the bookmark and name/level
    /// overlays.
    /// </summary>
    public void SetLocation(Data.LocationData loc)
    {
        if (_locationData == loc)
        {
            return;
        }
        _locationData = loc;
        // Reset first so a null record leaves no stale type behind; PrepareLocationInfo sets the
        // real type.
        _type = LocationType.AbandonedFortification;
        GameObject go = base.gameObject;
        if (_locationData == null || _locationData.Type == LocationType.AbandonedFortification || _locationData.Type == LocationType.AbandonedCity)
        {
            _needDestroyMonster = false;
            _skin = null;
            ClearUI();
            _levelOffset = Vector3.zero;
            _bookmarkOffset = _defaultBookmarkOffset;
            if (_lastModel != null)
            {
                UnityEngine.Object.Destroy(_lastModel);
                _lastModel = null;
            }
            DisableDome();
            HideGreen();
            UpdateBookmark();
            // A removed location also invalidates the point, so later bookmark lookups and clicks
            // use -1, -1.
            if (_locationData == null && _point != null)
            {
                _point.X = -1;
                _point.Y = -1;
            }
            CoreBase.Game.KingdomManager.MonsterAttacked -= this.MonsterAttackedHandler;
            return;
        }

        if (go.activeSelf == false)
        {
            go.SetActive(true);
        }

        PrepareLocationInfo();
        // The green marker shows only on resource locations owned by the local user.
        if (usr != null && usr.Id == CoreBase.Game.User.Id && DataHelper.IsResourceLocation(_type))
        {
            ShowGreen();
        }
        else
        {
            HideGreen();
        }

        // A Phantom boost ends at its receive time plus its remaining seconds; EnableDome discards
        // the dome if that time has already passed.
        if (_locationData.Boosts.ContainsKey(BoostType.Phantom))
        {
            Data.BoostData boost = _locationData.Boosts[BoostType.Phantom];
            EnableDome(boost.ReceiveTime.AddSeconds(boost.RemainingTime));
        }
        else
            DisableDome();

        string skin = string.Empty;
        bool skinRequested = false;

        switch (_type)
        {
            case LocationType.Wonder:
                skin = DataHelper.GetWonderByKingdom(_locationData.Point.Z).Model;
                break;
            case LocationType.Monster:
                // If monster details are not available, the method returns here. That skips the
                // attack subscription, the model request and the overlay setup below.
                CompetitionMonsterData monstr = CoreBase.Game.CompetitionsManager.GetMonsterInformation(_locationData.MonsterId, _locationData.MonsterTimeId);
                if (monstr == null)
                    return;
                skin = monstr.ModelUrl;
                _needDestroyMonster = true;
                break;
            case LocationType.Lich:
            case LocationType.Kbss:
            case LocationType.Slalaheim:
            case LocationType.CyclopsLair:
            case LocationType.HellionLair:
            case LocationType.WolfEvent:
                // Switching from a monster to a lair keeps the old model alive as
                // _destroyingMonster and plays its death clip. After two seconds DestroyMonster
                // removes it and requests the lair model; skinRequested stops the immediate
                // request below.
                if(this._needDestroyMonster)
                {
                    this._destroyingMonster = this._lastModel;
                    this._lastModel = null;
                    if (this._monsterAnimation != null)
                    {
                        this._monsterAnimation.Play("death", PlayMode.StopAll);
                    }
                    if (this._destroyingMonster != null)
                    {
                        this.Invoke("DestroyMonster", 2f);
                    }
                    skinRequested = true;
                }
                skin = _locationData.LairModel;
                break;
            // Phantom uses the main city's dictionary entry at this level, or the custom city
            // skin, with _Phantom inserted before .unity3d. If the level is not listed, skin stays
            // empty. Phantoms never show a dome.
            case LocationType.Phantom:
                DictionaryInfo.Location phantomLoc;
                DataHelper.Dictionary.Location.TryGetValue(LocationType.MainCity, out phantomLoc);
                if (phantomLoc != null && phantomLoc.Levels.ContainsKey(_level))
                {
                    if (_locationData.CitySkinId != 0)
                    {
                        skin = DataHelper.GetCityModelBySkinId(_locationData.CitySkinId);
                        skin = skin.Replace(".unity3d", "_Phantom.unity3d");
                    }
                    else
                    {
                        skin = DataHelper.GetLevelSkin(phantomLoc.Levels[_level]);
                        skin = skin.Replace(".unity3d", "_Phantom.unity3d");
                    }
                }
                DisableDome();
                break;
            // For other types the model comes from the custom city skin if one is set, otherwise
            // from the level entry. For an owned main city, the suffix depends on whether its
            // phantom's kingdom matches the local user's phantom kingdom, or the local city's
            // kingdom when the local user has no phantom. A burning city then adds _destroyed, so
            // x.unity3d can become x_Comrade_destroyed.unity3d.
            default:
                DictionaryInfo.Location dicLoc;
                DataHelper.Dictionary.Location.TryGetValue(_type, out dicLoc);
                if (dicLoc != null && dicLoc.Levels.ContainsKey(_level))
                {
                    if (_locationData.CitySkinId != 0)
                    {
                        skin = DataHelper.GetCityModelBySkinId(_locationData.CitySkinId);
                    }
                    else
                    {
                        skin = DataHelper.GetLevelSkin(dicLoc.Levels[_level]);
                    }
                    if ((_locationData.User != null) && (_locationData.Type == LocationType.MainCity))
                    {
                        if (CoreBase.Game.User.CurrentCity.CityPhantom != null)
                        {
                            if (_locationData.User.CityPhantom != null)
                                skin = skin.Replace(".unity3d", (_locationData.User.CityPhantom.Point.Z == CoreBase.Game.User.CurrentCity.CityPhantom.Point.Z) ? "_Comrade.unity3d" : "_Alien.unity3d");
                        }
                        else
                        {
                            if (_locationData.User.CityPhantom != null)
                                skin = skin.Replace(".unity3d", (_locationData.User.CityPhantom.Point.Z == CoreBase.Game.User.CurrentCity.Point.Z) ? "_Comrade.unity3d" : "_Alien.unity3d");

                        }
                    }
                    if (_locationData.InFire)
                    {
                        skin = skin.Replace(".unity3d", "_destroyed.unity3d");
                    }

                }
                break;
        }

        // Unsubscribing first means the handler is never attached twice across repeated
        // SetLocation calls.
        _needDestroyMonster = (_type == LocationType.Monster);
        CoreBase.Game.KingdomManager.MonsterAttacked -= this.MonsterAttackedHandler;
        if (_locationData.Type == LocationType.Monster)
        {
            CoreBase.Game.KingdomManager.MonsterAttacked += this.MonsterAttackedHandler;
        }

        // A new model is requested only when there is none or the path changed. Otherwise the
        // existing model is shown again, with the wonder shield refreshed for the Broken state.
        if ((this._lastModel == null) || (this._skin != skin))
        {
            if (!skinRequested)
                RequestNewSkin(skin);
        }
        else
        {
            if (_locationData.Type == LocationType.Wonder && _shield != null)
                _shield.gameObject.SetActive(_locationData.WonderState == WonderLocationState.Broken);
            _lastModel.SetActive(true);
        }
        UpdateBookmark();
        InitNameAndLevelUI();
    }
    /// <summary>
    /// Called by name through Invoke two seconds after a death clip starts. Unity's boolean test is
    /// false for a destroyed object, so the method stops if the dying model is already gone. After
    /// destroying the model, it requests the lair model unless the location was cleared or that
    /// model is already current.
    /// </summary>
    private void DestroyMonster()
    {
        if (!this._destroyingMonster)
        {
            return;
        }
        GameObject.Destroy(this._destroyingMonster);
        if (_locationData == null || _skin == _locationData.LairModel)
        {
            return;
        }
        this.RequestNewSkin(_locationData.LairModel);
    }

    /// <summary>
    /// Resets overlay offsets to their defaults until the new model's pivots are read. It then
    /// records the path, destroys the current model and asks KingdomView_v2 to load the path for
    /// this location.
    /// </summary>
    private void RequestNewSkin(string modelPath)
    {
        _levelOffset = Vector3.zero;
        _bookmarkOffset = _defaultBookmarkOffset;
        _skin = modelPath;
        if (_lastModel != null)
        {
            UnityEngine.Object.Destroy(_lastModel);
        }
        KingdomView_v2.Instance.RequestSkin(this, _skin);
    }

    /// <summary>
    /// Copies type, owner, level and alliance from the record. A level of 0 falls back to the
    /// owner's city level: a record at level 0 whose owner has city level 12 gets _level 12.
    /// </summary>
    private void PrepareLocationInfo()
    {
        if (_locationData == null)
            return;
        _type = _locationData.Type;
        usr = _locationData.User;
        _level = _locationData.Level;
        ally = (usr != null) ? usr.Alliance : null;
        if (_level == 0 && usr != null)
            _level = usr.CityLevel;
    }

    /// <summary>
    /// Looks up a bookmark for the current point. Without one, the widget goes back to its pool.
    /// With one, the location is activated so Update keeps it alive, and the type is stored; an
    /// existing widget is updated at once, while a missing one is created later by
    /// UpdateUIPosition.
    /// </summary>
    public void UpdateBookmark()
    {
        if (_point == null)
        {
            isBookmark = false;
            _bookmarkPool.PushAndNull(ref _bookmarkUI);
            return;
        }
        Data.BookmarkData bmk = DataHelper.GetBookmark(_point);
        if (bmk == null)
        {
            isBookmark = false;
            _bookmarkPool.PushAndNull(ref _bookmarkUI);
            return;
        }
        if (!base.gameObject.activeSelf)
            base.gameObject.SetActive(true);
        bookmarkType = bmk.Type;
        isBookmark = true;
        if (_bookmarkUI != null)
        {
            _bookmarkUI.SetBookmark(bookmarkType);
        }
    }

    /// <summary>
    /// Nudges the renderer in local z, stops march tracking, then starts the click flash unless a
    /// panel is already opening. IsPanelOpening stays true until StopPlaying runs, so clicks are
    /// ignored until the flash ends.
    /// </summary>
    public void OnClick()
    {
        if (rdr == null)
            return;
        Vector3 pos = rdr.gameObject.transform.localPosition;
        pos.z = -0.0009999999f;
        rdr.gameObject.transform.localPosition = pos;

        KingdomView_v2.ToggleOffMarchTracking();

        if (PanelManager.Instance.IsPanelOpening)
        {
            return;
        }
        PanelManager.Instance.IsPanelOpening = true;
        GameObject go = base.gameObject;
        if (go.activeSelf == false)
        {
            go.SetActive(true);
        }

        // Restarts the flash if one is running, so only one coroutine owns the renderer.
        if (_clickAnimationCoroutine != null)
        {
            StopCoroutine(_clickAnimationCoroutine);
        }
        _clickAnimationCoroutine = StartCoroutine(ClickAnimationCoroutine());
    }

    /// <summary>
    /// Releases all overlays, including the bookmark, hides the model and unsubscribes. Stopping a
    /// running flash here also clears IsPanelOpening.
    /// </summary>
    private void OnDisable()
    {
        this._needDestroyMonster = false;
        if (this._lastModel != null)  this._lastModel.SetActive(false);
        if (_clickAnimationCoroutine != null)
        {
            StopCoroutine(_clickAnimationCoroutine);
            StopPlaying();
        }
        this.ClearUI();
        CoreBase.Game.KingdomManager.MonsterAttacked -= this.MonsterAttackedHandler;
    }

    /// <summary>
    /// Waits one frame, shows the renderer, then ramps alpha up and back down in steps of 0.1 every
    /// 0.015 s; starting from alpha 0, that is ten steps each way, about 0.3 s in total. Reading
    /// rdr.material gives the renderer its own material instance, which StopPlaying destroys. The
    /// click is reported to KingdomManager only after the flash, and only in the world view.
    /// </summary>
    private IEnumerator ClickAnimationCoroutine()
    {
        yield return null;
        rdr.enabled = true;

        if (!_playing)
        {
            if (_sharedMaterial == null && SharedMaterial != null)
            {
                _sharedMaterial = SharedMaterial;
                _sharedMaterial.renderQueue = 4000;
            }
            rdr.sharedMaterial = _sharedMaterial;
        }
        _playing = true;
        Color newColor = rdr.material.color;
        while (newColor.a < 1f)
        {
            newColor.a += 0.1f;
            if (newColor.a > 1f)
            {
                newColor.a = 1f;
            }
            rdr.material.color = newColor;
            yield return new WaitForSeconds(0.015f);
        }
        while (newColor.a > 0f)
        {
            newColor.a -= 0.1f;
            if (newColor.a < 0f)
            {
                newColor.a = 0f;
            }
            rdr.material.color = newColor;
            yield return new WaitForSeconds(0.015f);
        }

        StopPlaying();
        if (ViewSwitcher.Instance == null || ViewSwitcher.Instance.CurrentViewType != GUILocationType.World)
        {
            yield break;
        }

        CoreBase.Log(string.Format("Location clicked. kingdomId:{3} locationId:{0}#{1}, type:{2}", 
            _point.X, _point.Y, _type, _point.Z));
        CoreBase.Game.KingdomManager.LocationClicked(_point);

        // An empty, unbookmarked cell deactivates itself after its click is handled.
        if (_locationData == null && !isBookmark)
        {
            base.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clears the coroutine handle and the panel-opening flag first, so both reset even without a
    /// renderer. It then hides the renderer, restores the shared material and destroys the
    /// per-click material instance if one was made.
    /// </summary>
    private void StopPlaying()
    {
        _clickAnimationCoroutine = null;
        PanelManager.Instance.IsPanelOpening = false;
        if (rdr == null)
            return;

        Material playMaterial = rdr.material;
        rdr.enabled = false;
        rdr.sharedMaterial = _sharedMaterial;

        if (playMaterial != _sharedMaterial)
        {
            GameObject.Destroy(playMaterial);
        }
        _playing = false;
    }

    /// <summary>
    /// Empty or abandoned cells deactivate themselves unless a bookmark or a running click flash
    /// keeps them alive. All other per-frame work is skipped while KingdomView_v2.UpdateUI is
    /// false.
    /// </summary>
    private void Update()
    {
        if (_locationData == null || _locationData.Type == LocationType.AbandonedFortification || _locationData.Type == LocationType.AbandonedCity)
        {
            if (!isBookmark && _clickAnimationCoroutine == null)
            {
                base.gameObject.SetActive(false);
                return;
            }
        }

        if (!KingdomView_v2.Instance.UpdateUI) return;
        if (_locationData != null && _locationData.Type == LocationType.Monster)
        {
            this.UpdateMonsterAnimation();
        }

        UpdateDome();
        UpdateUIPosition();
        UpdateLocationTimer();
    }

    /// <summary>
    /// Once the gold mine's remaining time drops to 1 or below, the timer widget is hidden and
    /// released. isTimer then stays false until InitNameAndLevelUI sets it again.
    /// </summary>
    private void UpdateLocationTimer()
    {
        if(!isTimer)
        {
            return;
        }
        else
        {
            if(_locationData.GoldMineKbLeftTime > 1)
            {
                return;
            }
            else
            {
                isTimer = false;
                if(_timerUI && _timerUI.gameObject)
                {
                    _timerUI.gameObject.SetActive(false);
                }
                _locTimerPool.PushAndNull(ref this._timerUI);
                return;
            }
        }
    }

    /// <summary>
    /// For example, an attack by id 5 accepted at frame 100 blocks id 7 at frame 101 (101 &gt;=
    /// 101) but accepts it at frame 102; id 5 itself is never blocked. An accepted hit plays the
    /// attack clip and turns the pivot by -angle - 90 degrees about y.
    /// </summary>
    public void AttackMonster(float angle, int id)
    {
        int currentFrame = Time.frameCount;
        if ( id != this._attackerId && this._attackedFrame + 1 >= currentFrame )
        {
            return;
        }
        this._attackerId = id;
        this._attackedFrame = currentFrame;
        if (this._monsterAnimation != null)
        {
            this._monsterAnimation.Play("attack", PlayMode.StopAll);
        }
        if (this._monsterTransform != null)
        {
            this._monsterTransform.localRotation = _initialMonsterRotation * Quaternion.Euler(0f, -angle - 90f, 0f);
        }
    }

    /// <summary>
    /// More than ten frames after the last accepted attack, the idle clip and idle rotation are
    /// reapplied, and this repeats every frame until an attack arrives. With the initial -1, any
    /// frame after 9 counts as idle.
    /// </summary>
    private void UpdateMonsterAnimation()
    {
        if (Time.frameCount > _attackedFrame + 10)
        {
            if (this._monsterAnimation != null)
            {
                this._monsterAnimation.Play("idle", PlayMode.StopAll);
            }
            if (this._monsterTransform != null)
            {
                this._monsterTransform.localRotation = _idleMonsterRotation;
            }
        }
    }

    /// <summary>
    /// Unsubscribes and returns the dome, green marker and every overlay widget to the shared
    /// pools.
    /// </summary>
    private void OnDestroy()
    {
        CoreBase.Game.KingdomManager.MonsterAttacked -= this.MonsterAttackedHandler;
        DisableDome();
        HideGreen();
        ClearUI();
    }

    /// <summary>
    /// Returns overlay widgets to their pools and clears their flags. Passing false keeps the
    /// bookmark widget and isBookmark, which Init does before UpdateBookmark decides about the
    /// bookmark.
    /// </summary>
    private void ClearUI(bool clearBookmark = true)
    {
        if (clearBookmark)
            _bookmarkPool.PushAndNull(ref _bookmarkUI);
        _levelPool.PushAndNull(ref _levelUI);
        _namePool.PushAndNull(ref _nameUI);
        _monsterNamePool.PushAndNull(ref _monsterNameUI);
        _monsterLevelPool.PushAndNull(ref _monsterLevelUI);
        _locTimerPool.PushAndNull(ref _timerUI);
        if (clearBookmark)
            isBookmark = false;
        isName = false;
        isLevel = false;
        isMonster = false;
        isTimer = false;
    }

    /// <summary>
    /// Projects the name anchor, 0.1 units along local -y, to the screen. Outside the bounds from
    /// Awake, every overlay is hidden but kept. Inside them, each wanted overlay is popped or
    /// reactivated on demand, and it is repositioned when new, when reactivated, or when a
    /// reposition is forced. The bookmark and level widgets use their own world offsets.
    /// </summary>
    private void UpdateUIPosition()
    {
        if (!isBookmark && !isName && !isLevel && !isMonster && !isTimer)
        {
            return;
        }
        _localToWorldMatrix = _cachedTransform.localToWorldMatrix;

        // UI 'insertions'
        // Level is at the end.
        Vector3 namePt = Camera.main.WorldToScreenPoint(_localToWorldMatrix.MultiplyPoint3x4(_nameOffset));
        if (namePt.x < KingdomLocation.minHOffset || namePt.x > KingdomLocation.maxHOffset ||
            namePt.y < KingdomLocation.minVOffset || namePt.y > KingdomLocation.maxVOffset)
        {
            if (_bookmarkUI != null && _bookmarkUI.gameObject.activeSelf)
                _bookmarkUI.gameObject.SetActive(false);
            if (_nameUI != null && _nameUI.gameObject.activeSelf)
                _nameUI.gameObject.SetActive(false);
            if (_monsterNameUI != null && _monsterNameUI.gameObject.activeSelf)
                _monsterNameUI.gameObject.SetActive(false);
            if (_monsterLevelUI != null && _monsterLevelUI.gameObject.activeSelf)
                _monsterLevelUI.gameObject.SetActive(false);
            if (_levelUI != null && _levelUI.gameObject.activeSelf)
                _levelUI.gameObject.SetActive(false);
            if (_timerUI != null && _timerUI.gameObject.activeSelf)
                _timerUI.gameObject.SetActive(false);
            return;
        }

        // A reposition is forced after a model load, or when the anchor has moved more than about
        // 0.22 px (a squared distance over 0.05). _oldUIPos updates only on such a reposition, so
        // small per-frame moves add up until they cross the threshold.
        bool forceUpdate = this._forceUpdateUIPos || (namePt - _oldUIPos).sqrMagnitude > 0.05f;
        this._forceUpdateUIPos = false;

        if (forceUpdate)
        {
            _oldUIPos = namePt;
        }
        bool needUpdate = false;

        if (isBookmark)
        {
            if (_bookmarkUI == null)
            {
                _bookmarkUI = _bookmarkPool.Pop();
                _bookmarkUI.SetBookmark(bookmarkType);
                needUpdate = true;
            }
            else if (!_bookmarkUI.gameObject.activeSelf)
            {
                _bookmarkUI.gameObject.SetActive(true);
                needUpdate = true;
            }
            if (needUpdate || forceUpdate)
            {
                Vector3 bmPos = _cachedTransform.position + _bookmarkOffset;
                Vector3 uiBmPos = Camera.main.WorldToScreenPoint(bmPos);
                _bookmarkUI.UpdatePosition(uiBmPos);
            }
            needUpdate = false;
        }

        if (isName)
        {
            if (_nameUI == null)
            {
                _nameUI = _namePool.Pop();
                _nameUI.Init(usr, ally);
                needUpdate = true;
            }
            else if (!_nameUI.gameObject.activeSelf)
            {
                _nameUI.gameObject.SetActive(true);
                needUpdate = true;
            }
            if (needUpdate || forceUpdate)
            {
                _nameUI.UpdatePosition(namePt);
            }
            needUpdate = false;
        }

        // Monster name and level widgets are popped together and reactivated together; the level
        // widget sits at the level pivot offset.
        if (isMonster)
        {
            if (_monsterNameUI == null)
            {
                _monsterNameUI = _monsterNamePool.Pop();
                _monsterNameUI.Init(_locationData);
                _monsterLevelUI = _monsterLevelPool.Pop();
                _monsterLevelUI.Init(_level, _locationData);
                needUpdate = true;
            }
            else if (!_monsterNameUI.gameObject.activeSelf)
            {
                _monsterNameUI.gameObject.SetActive(true);
                _monsterLevelUI.gameObject.SetActive(true);
                needUpdate = true;
            }
            if (needUpdate || forceUpdate)
            {
                _monsterNameUI.UpdatePosition(namePt);
                Vector3 lvPos = _cachedTransform.position + _levelOffset;
                Vector3 uiLvlPos = Camera.main.WorldToScreenPoint(lvPos);
                _monsterLevelUI.UpdatePosition(uiLvlPos);
            }
            needUpdate = false;
        }

        if (isTimer)
        {
            if (_timerUI == null)
            {
                _timerUI = _locTimerPool.Pop();
                _timerUI.Init(_locationData);
                needUpdate = true;
            }
            else if (!_timerUI.gameObject.activeSelf)
            {
                _timerUI.gameObject.SetActive(true);
                needUpdate = true;
            }
            if (needUpdate || forceUpdate)
            {
                _timerUI.UpdatePosition(namePt);
            }
            needUpdate = false;
        }

        // isLevel MUST BE AT THE END
        if (isLevel && this._destroyingMonster == null)
        {
            // The badge is held back while a dying monster model is present; a new badge is popped
            // and initialised with the level and icon flags.
            if (_levelUI == null)
            {
                _levelUI = _levelPool.Pop();
                _levelUI.Init(_level, locationType);
                needUpdate = true;
            }
            else if (!_levelUI.gameObject.activeSelf)
            {
                _levelUI.gameObject.SetActive(true);
                needUpdate = true;
            }
            if (needUpdate || forceUpdate)
            {
                Vector3 lvPos = _cachedTransform.position + _levelOffset;
                Vector3 uiLvlPos = Camera.main.WorldToScreenPoint(lvPos);
                _levelUI.UpdatePosition(uiLvlPos);
            }
        }
    }

    /// <summary>
    /// Decides which overlays the current record wants and re-initialises widgets already held;
    /// missing ones are created later by UpdateUIPosition. Icon flags combine: a resource tile
    /// owned by another alliance gets Resource | Enemy, while the local user's main city gets Me
    /// only.
    /// </summary>
    private void InitNameAndLevelUI()
    {
        if (this._locationData == null)
        {
            return;
        }
        isLevel = _level > 0 && _type != LocationType.Monster;
        locationType = 0;
        // Phantom locations never show a name, and show a level badge only to their owner.
        if (_locationData.Type == LocationType.Phantom)
        {
            if (_locationData.User.Id != CoreBase.Game.User.Id)
            {
                isLevel = false;
                _levelPool.PushAndNull(ref _levelUI);
            }
            isName = false;
            _namePool.PushAndNull(ref _nameUI);
        }
        if (_locationData.Type != LocationType.MainCity)
            locationType |= LocationUILevel.IconType.Resource;
        if (_type == LocationType.Monster)
        {

            if (_monsterNameUI != null)
            {
                _monsterNameUI.Init(_locationData);
            }
            if (_monsterLevelUI != null)
            {
                _monsterLevelUI.Init(_level, _locationData);
            }
            isMonster = true;
        }
        else
        {
            isMonster = false;
            _monsterNamePool.PushAndNull(ref _monsterNameUI);
            _monsterLevelPool.PushAndNull(ref _monsterLevelUI);
        }
        if (_type == LocationType.GoldMine)
        {
            if (this._timerUI != null)
            {
                this._timerUI.Init(_locationData);
            }
            this.isTimer = true;
        }
        else
        {
            this.isTimer = false;
            _locTimerPool.PushAndNull(ref _timerUI);
        }

        // Ownership flags: Me for the local user, Ally for a matching non-zero alliance, and Enemy
        // otherwise, including when either side has no alliance or the owner's alliance id is 0.
        // Without an owner, the name widget is released.
        if (usr != null)
        {
            User userData = CoreBase.Game.User;
            if (usr.Id == userData.Id)
            {
                locationType |= LocationUILevel.IconType.Me;
            }
            else
            {
                Data.AllianceData myAlly = userData.Alliance;
                if (ally != null && ally.Id != 0 && myAlly != null)
                {
                    if (ally.Id == myAlly.Id)
                    {
                        locationType |= LocationUILevel.IconType.Ally;
                    }
                    else
                    {
                        locationType |= LocationUILevel.IconType.Enemy;
                    }
                }
                else
                {
                    locationType |= LocationUILevel.IconType.Enemy;
                }
            }
            isName = (_locationData.Type == LocationType.MainCity); // City only
            if (isName && _nameUI != null)
            {
                _nameUI.Init(usr, ally);
            }
        }
        else
        {
            isName = false;
            _namePool.PushAndNull(ref _nameUI);
        }

        // An abandoned record with no name drops the level badge and returns without refreshing
        // it.
        if (_locationData.Type == LocationType.AbandonedCity || _locationData.Type == LocationType.AbandonedFortification)
        {
            if (!isName)
            {
                isLevel = false;
                _levelPool.PushAndNull(ref _levelUI);
                return;
            }
        }

        if (_levelUI != null)
        {
            _levelUI.Init(_level, locationType);
        }
    }

    /// <summary>
    /// Removes the dome once its end time has passed; while no dome is enabled, this does nothing.
    /// </summary>
    private void UpdateDome()
    {
        if (!_domeEnabled)
            return;
        if (_domeEnd < DateTime.Now)
            DisableDome();
    }

    /// <summary>
    /// Stores the end time. An end time already past, or a Phantom location, removes the dome
    /// instead. Otherwise a dome is popped and attached, but only if none is held, so a repeated
    /// call just updates the end time. The dome is moved 0.001 units toward the camera, then set to
    /// local y 0 and rotated -90 degrees about x.
    /// </summary>
    private void EnableDome(DateTime dateTime)
    {
        _domeEnd = dateTime;
        if ((_domeEnd < DateTime.Now) || (_locationData.Type == LocationType.Phantom))
        {
            DisableDome();
            return;
        }
        _domeEnabled = true;
        if (_domeObject != null) return;
        
        _domeObject = _domePool.Pop();
        Helper.AttachToParent(_domeObject.transform, base.transform);
        const float visualOffset = 0.001f;
        _domeObject.transform.position += visualOffset * (Camera.main.transform.position - transform.position).normalized;
        _domeObject.transform.localPosition = new Vector3(_domeObject.transform.localPosition.x, 0f, _domeObject.transform.localPosition.z);
        _domeObject.transform.localEulerAngles = new Vector3(-90f, 0f, 0f);
    }

    /// <summary>
    /// Pops a marker only if none is held, and attaches it to this location at local z
    /// MINIMAL_DISTANCE with scale 0.2.
    /// </summary>
    private void ShowGreen()
    {
        if (_greenObject == null)
        {
            _greenObject = _greenPool.Pop();
            Helper.AttachToParent(_greenObject.transform, base.transform);
            Vector3 position = _greenObject.transform.localPosition;
            position.z = MINIMAL_DISTANCE;
            _greenObject.transform.localPosition = position;
            _greenObject.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        }
    }

    /// <summary>
    /// Returns the marker to its pool, which hides it and reparents it under the view's pool
    /// transform.
    /// </summary>
    private void HideGreen()
    {
        _greenPool.PushAndNull(ref _greenObject);
    }

    private void DisableDome()
    {
        _domeEnabled = false;
        _domePool.PushAndNull(ref _domeObject);
    }

    /// <summary>
    /// Empties all static pools if they were ever built and makes the next Awake refill them. The
    /// pool objects themselves are not rebuilt, because needInitPool stays false.
    /// </summary>
    public static void Clear()
    {
        if (!needInitPool)
        {
            _bookmarkPool.Clear();
            _namePool.Clear();
            _levelPool.Clear();
            _domePool.Clear();
            _greenPool.Clear();
            _monsterLevelPool.Clear();
            _monsterNamePool.Clear();
            _locTimerPool.Clear();
        }
        needPreparePool = true;
    }

    #region SkinLoadedCallback
    /// <summary>
    /// Installs a loaded prefab. It ignores the load if this component was destroyed (Unity's ==
    /// null check), if a newer path was requested, or if the location was cleared. The prefab is
    /// instantiated rather than used directly.
    /// </summary>
    public void SkinLoadedCallback(GameObject go, string path)
    {
        if (this == null || path != _skin || _locationData == null)
            return;
        go = (GameObject)UnityEngine.Object.Instantiate(go);

        //guard skins setup
        if (_locationData.Type == LocationType.Wonder)
        {
            //dirtily get game object to setup renderer.materials
            _shield = go.transform.Find("Dome");

            // The wonder's Dome child shows only when the wonder is Broken. Its children's shared
            // materials get render queue 2502, which changes those materials for every renderer
            // sharing them.
            if (_shield != null)
            {
                _shield.gameObject.SetActive(_locationData.WonderState == WonderLocationState.Broken);
                Vector3 shieldPos = _shield.transform.localPosition;
                shieldPos.z = MINIMAL_DISTANCE;
                _shield.transform.localPosition = shieldPos;
                for (int i = 0; i < _shield.childCount; i++)
                {
                    Transform child = _shield.GetChild(i);
                    Renderer[] renderers = child.GetComponents<Renderer>();

                    foreach (Renderer renderer in renderers)
                    {
                        renderer.sharedMaterial.renderQueue = 2502;
                    }
                }
            }
        }

        // Any earlier model is destroyed; the new one is parented here at scale 0.0012, at the
        // local origin, with modelRotation.
        if (_lastModel != null)
        {
            UnityEngine.Object.Destroy(_lastModel);
        }
        go.transform.parent = base.transform;
        go.transform.localScale = new Vector3(0.0012f, 0.0012f, 0.0012f);
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = modelRotation;
        _lastModel = go;
        // Monster references are cleared before UpdateLocationInfoOffset looks them up again in
        // the new model.
        _monsterTransform = null;
        _monsterAnimation = null;
        this.UpdateLocationInfoOffset();
    }
    #endregion

    /// <summary>
    /// Reads pivots from the installed model. Child lvl sets the level offset and child flag sets
    /// the bookmark offset, each as a world-space difference from this location, with a fallback to
    /// the defaults and a warning when a pivot is missing. It also forces the next UpdateUIPosition
    /// to reposition everything.
    /// </summary>
    public void UpdateLocationInfoOffset()
    {
        Transform nTr = this._lastModel != null ? this._lastModel.transform : null;
        this._forceUpdateUIPos = true;
        if (_lastModel == null)
        {
            _levelOffset = Vector3.zero;
            _bookmarkOffset = _defaultBookmarkOffset;
            return;
        }
        Transform tempTr = nTr.Find("lvl");
        if (tempTr != null)
        {
            _levelOffset = tempTr.position - _cachedTransform.position;
        }
        else
        {
            _levelOffset = Vector3.zero;
            CoreBase.LogWarning("No level pivot:" + (_skin == null ? string.Empty : _skin));
        }
        tempTr = nTr.Find("flag");
        if (tempTr != null)
        {
            _bookmarkOffset = tempTr.position - _cachedTransform.position;
        }
        else
        {
            _bookmarkOffset = _defaultBookmarkOffset;
            CoreBase.LogWarning("No flag pivot:" + (_skin == null ? string.Empty : _skin));
        }
        // A child named monstr marks a monster model; its Animation is the first one found in the
        // model or its children.
        this._monsterTransform = nTr.Find("monstr");
        if (this._monsterTransform != null)
        {
            this._monsterAnimation = this._lastModel.GetComponentInChildren<Animation>();
        }
    }
}
