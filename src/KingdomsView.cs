/*
 * Drives the kingdom map: an orthographic camera whose zoom and position are clamped to the map
 * bounds, fed by scroll, zoom and click events from InputController_v2. Kingdom grid points become
 * map positions through a fixed table of per-cell offsets, used both to centre the camera and to
 * place the competition arrow. ChangeActiveState switches the map on and off. Activation starts
 * the Activate coroutine; deactivation unsubscribes the input and panel handlers, destroys the
 * background sprites and clears KingdomsInfoView's shared label pool. A static Instance lets
 * kingdom markers read the preloaded textures and the AdditionalInfovisible flag.
 */
using System.Collections;
using System.Collections.Generic;
using Braredex.Vikings.Server.API;
using UnityEngine;

public partial class KingdomsView : MapView {
    public const int SPRITE_LEFT = 0;
    public const int SPRITE_LEFT_2 = 9;
    public const int SPRITE_RIGHT = 1;
    public const int SPRITE_RIGHT_2 = 10;
    public const int SPRITE_BOTTOM = 2;
    public const int SPRITE_BOTTOM_2 = 11;
    public const int SPRITE_TOP = 3;
    public const int SPRITE_TOP_2 = 12;
    public const int SPRITE_TOP_RIGHT = 4;
    public const int SPRITE_TOP_LEFT = 5;
    public const int SPRITE_BOTTOM_LEFT = 6;
    public const int SPRITE_BOTTOM_RIGHT = 7;
    public const int SPRITE_MAIN_BACK = 8;

    public float MinimumZoom;
    public float MaximumZoom;
    public GameObject KingdomsInfoPrefab;
    public GameObject KingdomsBackPrefab;
    public GameObject CompetitionsArrowEffectPrefab;
    /// <summary>
    /// Rows are picked by a kingdom's Y modulo 4 and columns by X modulo 5. CalcKingdomPosition
    /// flips each entry's y against 2048 and divides by 2048 to place the kingdom within its unit
    /// cell.
    /// </summary>
    private static readonly Vector3[][] _new_offsets = {
        new Vector3[] { new Vector3(168, 232), new Vector3(811, 178), new Vector3(1130, 525), new Vector3(1383, 146), new Vector3(1666, 464) },
        new Vector3[] { new Vector3(171, 808), new Vector3(529, 550), new Vector3(865, 825), new Vector3(1426, 886), new Vector3(1859, 765) },
        new Vector3[] { new Vector3(543, 1154), new Vector3(922, 1490), new Vector3(1104, 1197), new Vector3(1676, 1140), new Vector3(1959, 1372) },
        new Vector3[] { new Vector3(96, 1784), new Vector3(511, 1694), new Vector3(1104, 1820), new Vector3(1440, 1608), new Vector3(1741, 1991) }
    };
    /// <summary>
    /// Bounds that CalcCameraPosition clamps the camera centre against.
    /// </summary>
    private static Vector3 MinimumPosition = Vector3.zero;
    private static Vector3 MaximumPosition = Vector3.zero;
    /// <summary>
    /// Static, so the camera position is shared across instances; the zoom below belongs to each
    /// instance and is reset in Awake.
    /// </summary>
    private static Vector3 currentCameraPosition = Vector3.zero;
    private float currentCameraZoom;
    private InputController_v2 _inputController;
    private KingdomsCompetitionArrowEffect _arrowEffect;
    /// <summary>
    /// Time of the previous tap on empty space, used to detect a double tap.
    /// </summary>
    private float _lastClickTime;
    private Coroutine zoomCoroutine;
    /// <summary>
    /// True when zoomed into the closer half of the range; kingdom markers pass it to their labels
    /// to show extra details.
    /// </summary>
    public bool AdditionalInfovisible;
    private Vector3 _textureOffset = Vector3.zero;
    public List<Sprite> BackSprites = new List<Sprite>();
    private List<GameObject> childs = new List<GameObject>();
    public Dictionary<string, Texture2D> preloadedTextures = new Dictionary<string, Texture2D>();
    private static KingdomsView _instance = null;
    public static KingdomsView Instance {
        get {
            return _instance;
        }
    }

    public void Awake() {
        _instance = this;
        // Starts at the middle of the zoom range: with MinimumZoom 2 and MaximumZoom 6 that is 4.
        currentCameraZoom = MinimumZoom + (MaximumZoom - MinimumZoom) / 2;
    }

    public override bool HideClouds {
        get {
            return false;
        }
    }

    public override void Init() {
        base.Init();
        _inputController = FindObjectOfType<InputController_v2>();
    }

    /// <summary>
    /// Eases zoom and position toward their targets with SmoothDamp (0.3 s smooth time) and calls
    /// SetZoom every frame so clamping applies throughout. The target position is fixed from the
    /// camera position at the start. The final assignments snap to exact values, because
    /// Approximately ends the loop only near the target.
    /// </summary>
    private IEnumerator SwitchZoomCoroutine(bool toMin, Vector3 positionDiff) {
        var targetPosition = CameraHelper.Instance.position + positionDiff;
        var currentZoomSpeed = 0f;
        var currentScrollSpeed = new Vector3(0, 0, 0);
        var time = 0f;
        var targetZoom = toMin ? MinimumZoom : MaximumZoom;
        // Smooth animation coroutine. Continues while smoothly changing position and zoom
        // in the desired direction. Every frame sets both zoom and position.
        while (!Mathf.Approximately(currentCameraZoom, targetZoom)) {
            yield return null;
            currentCameraZoom = Mathf.SmoothDamp(
                currentCameraZoom,
                targetZoom,
                ref currentZoomSpeed,
                0.3f);
            currentCameraPosition = Vector3.SmoothDamp(
                currentCameraPosition,
                targetPosition,
                ref currentScrollSpeed,
                0.3f);
            SetZoom();
            time += Time.deltaTime;
        }
        currentCameraZoom = targetZoom;
        currentCameraPosition = targetPosition;
        SetZoom();
    }

    /// <summary>
    /// A tap first stops any zoom animation, then looks for a 2D collider under the point and calls
    /// OnClick on the marker it belongs to. A second tap on empty space within 0.3 s zooms toward
    /// the tapped point. The zoom goes to the minimum when it is above 80% of MaximumZoom,
    /// otherwise to the maximum. With MaximumZoom 10, a zoom of 9 goes to MinimumZoom and a zoom of
    /// 5 goes to 10.
    /// </summary>
    private void InputControllerClickEvent(Vector3 position) {
        if (!Active) return;
        // First stop the zoom animation if there is one.
        if (zoomCoroutine != null) {
            StopCoroutine(zoomCoroutine);
        }
        // There are no semi trasparent objects, so detect only solid.
        InteractiveMapObject mapObject = null;
        var worldPosition = Camera.main.ScreenToWorldPoint(position);
        // A circle with a radius of float.Epsilon works as a point test.
        var collider = Physics2D.OverlapCircle(worldPosition, float.Epsilon);
        if (collider != null) {
            mapObject = collider.GetComponentInParent<InteractiveMapObject>();
            if (mapObject != null) {
                mapObject.OnClick(); // If we clicked on the city, we call it and are done here.
                return;
            }
        }
        // If we clicked on an empty space, scroll and zoom.
        if (Time.time - _lastClickTime < 0.3) {
            zoomCoroutine = StartCoroutine(SwitchZoomCoroutine(
                currentCameraZoom > MaximumZoom * 0.8f,
                worldPosition - CameraHelper.Instance.position
            ));
        }
        // Updated on every tap on empty space, so a third quick tap starts another zoom.
        _lastClickTime = Time.time;
    }

    /// <summary>
    /// delta is a multiplier: 0.9 shrinks the orthographic size by 10%, and the result is then
    /// clamped to the zoom range.
    /// </summary>
    private void InputControllerZoomEvent(float delta) {
        if (!Active) return;
        if (zoomCoroutine != null) {
            StopCoroutine(zoomCoroutine);
        }
        currentCameraZoom = Mathf.Clamp(
            currentCameraZoom * delta,
            MinimumZoom,
            MaximumZoom);
        SetZoom();
    }

    /// <summary>
    /// AdditionalInfovisible is true in the lower half of the range; with 2..6 it is true below 4.
    /// The position is clamped again afterwards, because a larger orthographic size narrows the
    /// range allowed for the centre.
    /// </summary>
    private void SetZoom() {
        AdditionalInfovisible = (currentCameraZoom - MinimumZoom) < ((MaximumZoom - MinimumZoom) / 2);
        CameraHelper.Instance.OrthographicSize = currentCameraZoom;
        currentCameraPosition = CalcCameraPosition(currentCameraPosition);
        CameraHelper.Instance.SetPosition(currentCameraPosition);
    }

    /// <summary>
    /// Keeps the view's half-extents inside MinimumPosition..MaximumPosition. The orthographic size
    /// is the half-height, and the half-width follows from the aspect ratio. At zoom 4 on a 1536 x
    /// 2048 screen the half-width is 3, so x stays between MinimumPosition.x + 3 and
    /// MaximumPosition.x - 3. The z extent is 0, so z is clamped only to the bounds themselves.
    /// </summary>
    private Vector3 CalcCameraPosition(Vector3 currentCameraPosition) {
        var cameraWidth = currentCameraZoom * Screen.width / Screen.height;
        var extents = new Vector3(cameraWidth, currentCameraZoom);
        int i;
        for (i = 0; i < 3; i++) {
            currentCameraPosition[i] = Mathf.Clamp(
                currentCameraPosition[i],
                MinimumPosition[i] + extents[i],
                MaximumPosition[i] - extents[i]
            );
        }
        return currentCameraPosition;
    }

    private void InputControllerScrollEvent(Vector3 delta, Vector3 pixelDelta) {
        if (!Active) return;
        if (zoomCoroutine != null) {
            StopCoroutine(zoomCoroutine);
        }
        // Subtracting delta moves the camera opposite to the reported delta, and the result is
        // clamped before it is applied.
        currentCameraPosition = CalcCameraPosition(currentCameraPosition - delta);
        CameraHelper.Instance.SetPosition(currentCameraPosition);
    }

    /// <summary>
    /// Unknown ids are ignored, and the target is clamped like any other camera position, so a
    /// kingdom near the map edge is not centred exactly.
    /// </summary>
    public void LookAtKingdom(int kingdomId) {
        if (!CoreBase.Game.KingdomManager.KingdomsById.ContainsKey(kingdomId))
            return;
        currentCameraPosition = CalcCameraPosition(CalcKingdomPosition(
            CoreBase.Game.KingdomManager.KingdomsById[kingdomId].Point
        ));
        CameraHelper.Instance.SetPosition(currentCameraPosition);
    }

    /// <summary>
    /// Resets the camera to a top-down orthographic view at mid zoom and hides the extra label
    /// info. When game data is loaded it centres on the player's current kingdom; otherwise it
    /// keeps the last static position.
    /// </summary>
    private void RestoreCameraPosition() {
        if (CameraHelper.Instance == null)
            return;
        CameraHelper.Instance.SetAngle(0);
        CameraHelper.Instance.CameraDistance = 500;
        CameraHelper.Instance.SetOrthographic(true);
        currentCameraZoom = MinimumZoom + (MaximumZoom - MinimumZoom) / 2;
        CameraHelper.Instance.OrthographicSize = currentCameraZoom;
        AdditionalInfovisible = false;
        if (CoreBase.Game != null && CoreBase.Game.KingdomManager != null &&
            CoreBase.Game.User != null && CoreBase.Game.User.CurrentCity != null) {
            currentCameraPosition = CalcCameraPosition(CalcKingdomPosition(
                CoreBase.Game.KingdomManager.KingdomsById[CoreBase.Game.User.CurrentCity.KingdomId].Point
            ));
        }
        CameraHelper.Instance.SetPosition(currentCameraPosition);
    }

    /// <summary>
    /// C# integer division truncates toward zero, so negative coordinates are corrected to floor
    /// division. For example, X = -3 gives shiftX 0 and textureX -3, corrected to shiftX -1 and
    /// textureX 2, while Y = 5 gives shiftY 1 and textureY 1. Each block of 5 x 4 kingdoms takes
    /// one unit, with Y growing downward, and the table entry places the kingdom inside it, shifted
    /// back by half a unit.
    /// </summary>
    private static Vector3 CalcKingdomPosition(Point kingdomData) {
        var shiftX = kingdomData.X / 5; // could be negative
        var shiftY = kingdomData.Y / 4; // could be negative
        var textureX = kingdomData.X % 5;
        var textureY = kingdomData.Y % 4;
        if (textureX < 0) {
            shiftX--;
            textureX += 5;
        }
        if (textureY < 0) {
            shiftY--;
            textureY += 4;
        }
        var offset = _new_offsets[textureY][textureX];
        // Flips the table's y so that larger values sit lower; dividing by 2048 then gives a
        // fraction within the unit.
        offset.y = -offset.y + 2048;
        return new Vector3(shiftX, -shiftY) + offset / 2048 - Vector3.one / 2;
    }

    /// <summary>
    /// Returns early when already in the requested state, so activation and deactivation never run
    /// twice in a row.
    /// </summary>
    public override void ChangeActiveState(bool activate) {
        if (Active == activate)
            return;
        Active = activate;
        gameObject.SetActive(activate);
        if (activate)
            SetActiveState();
        else
            SetInactiveState();
    }

    /// <summary>
    /// While a kingdom competition is active, creates the arrow once and points it from the
    /// player's kingdom to the enemy's, preferring the phantom city's kingdom (Point.Z) over the
    /// current city's. The arrow is destroyed when either kingdom is unknown, when SetArrow returns
    /// false, or when the competition ends.
    /// </summary>
    private void CompetitionsChanged() {
        if (CoreBase.Game.CompetitionsManager.KingdomCompetitionIsActive) {
            if (_arrowEffect == null) {
                var arrow = Object.Instantiate(CompetitionsArrowEffectPrefab);
                if (arrow != null) {
                    arrow.transform.parent = transform;
                    arrow.transform.localPosition = Vector3.zero;
                    _arrowEffect = arrow.GetComponent<KingdomsCompetitionArrowEffect>();
                    if (_arrowEffect == null) {
                        Object.Destroy(arrow);
                        return;
                    }
                }
            }
            if (_arrowEffect != null) {
                int myKingdom = -1;
                if (CoreBase.Game.User.CurrentCity.CityPhantom != null)
                    myKingdom = CoreBase.Game.User.CurrentCity.CityPhantom.Point.Z;
                else
                    myKingdom = CoreBase.Game.User.CurrentCity.KingdomId;
                var enemyKingdom = CoreBase.Game.CompetitionsManager.EnemyKingdomId;
                Data.KingdomData myKingdomData;
                Data.KingdomData enemyKingdomData;
                if (!CoreBase.Game.KingdomManager.KingdomsById.TryGetValue(myKingdom, out myKingdomData) ||
                    !CoreBase.Game.KingdomManager.KingdomsById.TryGetValue(enemyKingdom, out enemyKingdomData)) {
                    Object.Destroy(_arrowEffect.gameObject);
                    return;
                }
                var myPoint = myKingdomData.Point;
                var enemyPoint = enemyKingdomData.Point;
                var mine = CalcKingdomPosition(myPoint) + _textureOffset;
                var enemy = CalcKingdomPosition(enemyPoint) + _textureOffset;
                if (!_arrowEffect.SetArrow(mine, enemy))
                    Object.Destroy(_arrowEffect.gameObject);
            }
        } else if (_arrowEffect != null)
            Object.Destroy(_arrowEffect.gameObject);
    }

    /// <summary>
    /// When a competition info panel exists and UpPanel is fullscreen, enables the map's resource
    /// panel on UpPanel; the close handler always turns it off. Both handlers ignore events while
    /// another view is current.
    /// </summary>
    private void PanelManager_PanelOpened(DynamicControl panel) {
        if (ViewSwitcher.Instance.CurrentView != this)
            return;
        if (PanelManager.Instance.GetPanel<CompetitionInfoPanel>() != null && Ngui.gui.UpPanel.IsFullscreen)
            Ngui.gui.UpPanel.KingdomsViewResPanelEnable = true;
    }

    private void PanelManager_PanelClosed(DynamicControl panel) {
        if (ViewSwitcher.Instance.CurrentView != this)
            return;
        Ngui.gui.UpPanel.KingdomsViewResPanelEnable = false;
    }

    /// <summary>
    /// While a screen change is in progress, waits 0.2 s, sets the state to 2, waits another 0.7 s
    /// and resets it to 0. IsSwitching is cleared in either case.
    /// </summary>
    private IEnumerator HideCloudsCoroutine() {
        if (Ngui.gui.Common.ChangeScreenState > 0) {
            yield return new WaitForSeconds(0.2f);
            Ngui.gui.Common.ChangeScreenState = 2;
            yield return new WaitForSeconds(0.7f);
            Ngui.gui.Common.ChangeScreenState = 0;
        }
        ViewSwitcher.Instance.IsSwitching = false;
    }

    private void SetActiveState() {
        StartCoroutine(Activate());
    }

    /// <summary>
    /// Spawns one background sprite from BackSprites at a local position and records it in childs
    /// so SetInactiveState can destroy it.
    /// </summary>
    private void CreateSprite(int index, float x, float y) {
        var child = Instantiate(KingdomsBackPrefab);
        child.GetComponent<SpriteRenderer>().sprite = BackSprites[index];
        child.transform.parent = transform;
        child.transform.localPosition = new Vector3(x, y);
        childs.Add(child);
    }

    /// <summary>
    /// Reverses activation: drops the preloaded textures, unsubscribes the input and panel
    /// handlers, destroys the background sprites and clears the shared label pool, so the next
    /// activation starts fresh.
    /// </summary>
    private void SetInactiveState() {
        preloadedTextures.Clear();
        if (_inputController != null) {
            _inputController.ScrollEvent -= InputControllerScrollEvent;
            _inputController.ZoomEvent -= InputControllerZoomEvent;
            _inputController.ClickEvent -= InputControllerClickEvent;
        }
        PanelManager.Instance.PanelOpened -= PanelManager_PanelOpened;
        PanelManager.Instance.PanelClosed -= PanelManager_PanelClosed;
        childs.ForEach(Destroy);
        childs.Clear();
        KingdomsInfoView.Clear();
    }
}
