/*
 * Renders a city map and drives an orthographic camera over it. The map is made of skin material
 * objects with effects and water, building views kept by building key, and zone cells marking
 * placements. Awake reads display settings from PlayerPrefs and starts a coroutine that waits for
 * the game to be ready, then subscribes to panel, game and building-manager events. On game start,
 * InitCity asks for the skin and then runs CitySkinLoadCallback and CreateBuildings, which count
 * pending building loads and raise CityLoaded when none remain. Input is subscribed only while
 * ChangeActiveState has the view active, and camera positions are clamped by CalcCameraPosition
 * against limits from UpdateZoomLimits.
 */
using System.Collections.Generic;
using System.Text;
using BundleCaching;
using DictionaryInfo;
using UnityEngine;
using Material = UnityEngine.Material;
using System.Collections;
using Data;

public abstract class CityView_v2 : MapView
{
	/// <summary>
	/// Raised by FireCityLoaded once every building view created by CreateBuildings is loaded.
	/// </summary>
	public event EmptyHandler CityLoaded;

	/// <summary>
	/// PlayerPrefs keys for the four display toggles, stored as 1 or 0 and read back in Awake.
	/// </summary>
	private const string IS_ANIMATION_KEY = "Vikings.CityAnimation";
	private const string IS_DYNAMICSHADOWS_KEY = "Vikings.CityShadows";
	private const string IS_EFFECTS_KEY = "Vikings.CityEffects";
	private const string IS_WATER_KEY = "Vikings.CityWater";

	/// <summary>
	/// Filled by AddBuildingView, entries removed on Remove updates, emptied by CleanUp; each value
	/// is a BuildingView component on its own container object.
	/// </summary>
	private readonly Dictionary<string, BuildingView> _buildingViews = new Dictionary<string, BuildingView>();
	/// <summary>
	/// Camera position in world units, passed through CalcCameraPosition before it is handed to
	/// CameraHelper.
	/// </summary>
	private Vector3 _currentCameraPosition = Vector2.zero;

	/// <summary>
	/// True while a skin-and-level request for zone cells is pending; further ShowZoneCells calls
	/// then only refresh the two fields below, which the pending callback reads.
	/// </summary>
	private bool _showZoneCell;
	private Building _showZoneCell_building;
	private bool _showZoneCell_freeOnly;
	private InputController_v2 _inputController;

	/// <summary>
	/// Recreated as children of this transform by CleanUp; ToggleSkins finds the skin container by
	/// its object name.
	/// </summary>
	protected GameObject _skinContainer;
	/// <summary>
	/// Holds the skin material object created most recently; CreateCityMap parents the effects
	/// under it, so it must be assigned before each CreateCityMap call.
	/// </summary>
	protected GameObject _citySkinMaterial;
	private GameObject _objectsContainer;
	private GameObject _cellsContainer;
	public float currentCameraZoom;

	private Material defaultMtrl;
	private Material animatedMtrl;

	private GameObject cityEffects;
	private Transform cityWater;
	/// <summary>
	/// Effects roots and water transforms from every CreateCityMap call; the ShowEffects and
	/// ShowWater setters walk them, and water children are skipped when effects are toggled.
	/// </summary>
	private readonly List<GameObject> _cityEffectsList = new List<GameObject>();
	private readonly List<Transform> _cityWaterList = new List<Transform>();

	/// <summary>
	/// Margins in screen pixels taken from panel heights; ViewportToPixel turns them into world
	/// units for the clamp.
	/// </summary>
	private float LeftMargine;
	private float TopMargine;
	private float RightMargine;
	private float BottomMargine;
	/// <summary>
	/// MinimumZoom and MaximumZoom are fractions of the fit zoom; UpdateZoomLimits turns them into
	/// the orthographic sizes _minimumZoom and _maximumZoom.
	/// </summary>
	[Range(0.01f, 1)]
	public float MinimumZoom = 0.25f;
	[Range(0.01f, 1)]
	public float MaximumZoom = 0.75f;
	public float _maximumZoom;
	public float _minimumZoom;
	/// <summary>
	/// Set by UpdateZoomLimits to the fit zoom and to a tenth of it.
	/// </summary>
	public float _fakeMaxZoom;
	public float _fakeMinZoom;
	
	/// <summary>
	/// Radius in world units of the circle used to hit-test clicks.
	/// </summary>
	public float ClickDelta = 10;
	private Material cityMaterial;
	/// <summary>
	/// Stays true until the first UpdateZoomLimits run, which then places the zoom midway between
	/// the limits.
	/// </summary>
	private bool _resetZoom = true;
    protected List<SpriteRenderer> _mapSpriteRenderers;

    /// <summary>
    /// A value of -1 means no load is being counted; CreateBuildings sets it to the building count
    /// and it falls as views finish loading.
    /// </summary>
    protected int _requiredBuildings = -1;
    protected Material _mapPartMaterial;
 
	/// <summary>
	/// Map bounds in world units, set from the skin size in RestoreCameraPosition; world Y is the
	/// negated grid Y, so the map extends downward from -y.
	/// </summary>
	public Rect MapViewRect;
 
	protected bool _showEffects;
	protected bool _showWater;
	protected bool _dynamicShadows = true;
	protected bool _playAnimations = true;

	public Light LightObject;
	
	public BundleCaching.Bundle SharedAssetsBundle;

	public static CityView_v2 Instance { get; private set; }

	public Vector3 CurrentCameraPosition
	{
		get { return _currentCameraPosition; }
	}

	public int CurrentCityId { get; protected set; }

	/// <summary>
	/// Acts only on a real change: stores the flag and asks each building view to rebuild its
	/// shadows.
	/// </summary>
	public bool DynamicShadows
	{
		get { return _dynamicShadows; }
		set
		{
			if (_dynamicShadows != value)
			{
				_dynamicShadows = value;
				PlayerPrefs.SetInt(IS_DYNAMICSHADOWS_KEY, _dynamicShadows ? 1 : 0);
				foreach (KeyValuePair<string, BuildingView> item in _buildingViews)
				{
					item.Value.CreateShadows();
				}
			}
		}
	}

	/// <summary>
	/// Effects children follow this flag except the water transforms, which ShowWater controls;
	/// building views then toggle their own effects.
	/// </summary>
	public bool ShowEffects
	{
		get { return _showEffects; }
		set
		{
			if (_showEffects != value)
			{
				_showEffects = value;
				PlayerPrefs.SetInt(IS_EFFECTS_KEY, _showEffects ? 1 : 0);

				foreach (GameObject effects in _cityEffectsList)
				{
					if (effects == null) continue;
					for (int i = 0; i < effects.transform.childCount; i++)
					{
						Transform child = effects.transform.GetChild(i);
						if (!_cityWaterList.Contains(child))
							child.gameObject.SetActive(_showEffects);
					}
				}

				foreach (KeyValuePair<string, BuildingView> item in _buildingViews)
				{
					item.Value.ToggleEffects();
				}
			}
		}
	}

	public bool ShowWater
	{
		get { return _showWater; }
		set
		{
			if (_showWater != value)
			{
				_showWater = value;
				PlayerPrefs.SetInt(IS_WATER_KEY, _showWater ? 1 : 0);
				foreach (Transform water in _cityWaterList)
				{
					if (water != null)
						water.gameObject.SetActive(_showWater);
				}
			}
		}
	}
	
	public bool PlayAnimations
	{
		get { return _playAnimations; }
		set
		{
			if (_playAnimations != value)
			{
				_playAnimations = value;
				PlayerPrefs.SetInt(IS_ANIMATION_KEY, _playAnimations ? 1 : 0);
				foreach (KeyValuePair<string, BuildingView> item in _buildingViews)
				{
					item.Value.ToggleAnimations();
				}
			}
		}
	}
	
	/// <summary>
	/// Input controller events are not hooked here; ChangeActiveState adds and removes them.
	/// </summary>
	public override void Init()
	{
		base.Init();

		PanelManager.Instance.ScreenSizeChanged += PanelManager_ScreenSizeChanged;

		Instance = this;
		_inputController = FindObjectOfType<InputController_v2>();
	}

	/// <summary>
	/// A running double-click zoom is stopped because the limits it targets are about to change;
	/// the limits are then recomputed, and the zoom and position are reapplied inside the new
	/// bounds.
	/// </summary>
	private void PanelManager_ScreenSizeChanged()
	{
		if (zoomCoroutine != null) StopCoroutine(zoomCoroutine);

		UpdateZoomLimits();

		SetZoom();
		_currentCameraPosition = CalcCameraPosition(_currentCameraPosition);

	}

	/// <summary>
	/// Resets the city id to 0 so InitCity will load a city again. Destroy in Unity is deferred to
	/// the end of the frame, so the old children and the new containers coexist briefly.
	/// </summary>
	public void CleanUp()
	{
		CurrentCityId = 0;
		_requiredBuildings = -1;
		_buildingViews.Clear();
		_cityEffectsList.Clear();
		_cityWaterList.Clear();
		for (int i = 0; i < transform.childCount; i++)
			Destroy(transform.GetChild(i).gameObject);
			
		// Subclass hook for its own map renderers.
		ClearMapRenderersOptional();

		_skinContainer = new GameObject("SkinContainer");
		_skinContainer.transform.parent = transform;
		
		_objectsContainer = new GameObject("ObjectsContainer");
		_objectsContainer.transform.parent = transform;

		_cellsContainer = new GameObject("CellsContainer");
		_cellsContainer.transform.parent = transform;
	}
	
	/// <summary>
	/// In building mode, the building being placed filters the cells through CanBuild; otherwise
	/// null is passed.
	/// </summary>
	public void CreateGrid()
	{
		if (CoreBase.Game != null && CoreBase.Game.BuildingManager != null && CoreBase.Game.BuildingManager.IsBuildingMode)
		{
			ShowZoneCells(CoreBase.Game.BuildingManager.Building);
		}
		else
		{
			ShowZoneCells(null);
		}
	}

	/// <summary>
	/// Existing cells are removed at once; the new ones appear only when the skin and level
	/// callback runs.
	/// </summary>
	public void ShowZoneCells(Building building, bool freeOnly = true)
	{
		RemoveZoneCells();

		if (CoreBase.Game.User == null) return;
		CityData city = CoreBase.Game.User.GetCity(CurrentCityId);
		if (city.Skin == null) return;

		_showZoneCell_building = building;
		_showZoneCell_freeOnly = freeOnly;
		// A request is already in flight, and its callback will use the parameters just stored.
		if (_showZoneCell) return;
		_showZoneCell = true;

		city.GetSkinAndLevel(() => ShowZoneCellCallback(city.Castle.Level));
	}

	/// <summary>
	/// Lowest camera x that CalcCameraPosition allows at the current zoom: the half view width is
	/// the orthographic size times the aspect ratio.
	/// </summary>
	public float GetLeftPosition()
	{
		Vector2 halfViewSize = Vector2.zero;
		halfViewSize.y = CameraHelper.Instance.OrthographicSize;
		halfViewSize.x = halfViewSize.y * Screen.width / Screen.height;
		return -ViewportToPixel(LeftMargine) + MapViewRect.x + halfViewSize.x;
	}

	/// <summary>
	/// Highest camera y that CalcCameraPosition allows at the current zoom.
	/// </summary>
	public float GetTopPosition()
	{
		Vector2 halfViewSize = Vector2.zero;
		halfViewSize.y = CameraHelper.Instance.OrthographicSize;
		halfViewSize.x = halfViewSize.y * Screen.width / Screen.height;
		return ViewportToPixel(TopMargine) - MapViewRect.y - halfViewSize.y;
	}

	public BuildingView GetBuildingViewByKey(string key)
	{
		return _buildingViews.ContainsKey(key) ? _buildingViews[key] : null;
	}

	/// <summary>
	/// Picks the highest-level view of the type whose level is strictly below level; the default
	/// means any level. With levels 2, 5 and 3 and level 4, the result is the level 3 view. On
	/// equal levels the first one met is kept.
	/// </summary>
	public BuildingView GetBuildingViewByType(BuildingType type, int level = int.MaxValue)
	{
		BuildingView result = null;
		foreach (KeyValuePair<string, BuildingView> item in _buildingViews)
		{
			if (item.Value.Building.Building.Type == type && item.Value.Building.Level < level)
			{
				if (result == null || result.Building.Level < item.Value.Building.Level)
					result = item.Value;
			}
		}

		return result;
	}

	/// <summary>
	/// When no free placement exists the id is -1, and the result is null unless a shown cell has
	/// that id.
	/// </summary>
	public CellView GetRandomCellViewOfType(PlacementType placementType)
	{
		int randomID = GetRandomPlacementIdOfType(placementType);
		return GetCellViewByPlacementId(randomID);
	}

	/// <summary>
	/// Returns -1 when the city or the placement dictionary is missing or empty, or when no
	/// enabled, unoccupied placement of the type exists.
	/// </summary>
	public int GetRandomPlacementIdOfType(PlacementType placementType, int? buidlingId = null)
	{
		List<int> allocatedIDs = new List<int>();
		CityData city = CoreBase.Game.User.GetCity(CurrentCityId);

		if (city == null ||
		    CoreBase.Game.Dictionary.BuildingsPlacement == null ||
		    CoreBase.Game.Dictionary.BuildingsPlacement.Count == 0) return -1;

		foreach (KeyValuePair<string, BuildingData> bData in city.Buildings)
		{
			allocatedIDs.Add(bData.Value.PlacementId);
		}

		List<int> freeIDs = new List<int>();
		foreach (BuildingPlacement buildingPlacement in CoreBase.Game.Dictionary.BuildingsPlacement.Values)
		{
			if (buildingPlacement.PlacementType == placementType && !allocatedIDs.Contains(buildingPlacement.Id) && buildingPlacement.Enabled)
			{
				// For fixed placements with a building id, a placement qualifies only if the city
				// manager lists that building as available there.
				if (placementType == PlacementType.Fixed && buidlingId != null)
				{
					List<Building> currentPlacementBuildings = CoreBase.Game.CityManager.GetAvailableBuildings(
						CoreBase.Game.User.CurrentCityId,
						buildingPlacement.Id);

					Building building = currentPlacementBuildings.Find(b => b.Id == buidlingId && buidlingId != null);
					if (building != null) freeIDs.Add(buildingPlacement.Id);
				}
				else
				{
						freeIDs.Add(buildingPlacement.Id);
				}
			}
		}

		if (freeIDs.Count == 0) return -1;

		// The integer overload of Random.Range excludes its upper bound, so the index is always
		// valid.
		int rndIndex = Random.Range(0, freeIDs.Count);
		int rndID = freeIDs[rndIndex];

		return rndID;
	}

	public virtual void LoadSkin()
	{
	}

	private void Awake()
	{
		// The setters both apply and write back each value, but only when it differs from the
		// field's default.
		PlayAnimations = System.Convert.ToBoolean(PlayerPrefs.GetInt(IS_ANIMATION_KEY, 1));
		DynamicShadows = PlayerPrefs.GetInt(IS_DYNAMICSHADOWS_KEY, 1) == 1;
		ShowEffects = PlayerPrefs.GetInt(IS_EFFECTS_KEY, 0) == 1;
		ShowWater = PlayerPrefs.GetInt(IS_WATER_KEY, 1) == 1;

		StartCoroutine(InitCoroutine());
	}
	
	/// <summary>
	/// Polls every frame until the game exists and is ready, then waits a further 0.2 seconds
	/// before subscribing.
	/// </summary>
	private IEnumerator InitCoroutine()
	{
		while (CoreBase.Game == null || !CoreBase.Game.IsReady) yield return null;
		yield return new WaitForSeconds(0.2f);
		
		PanelManager.Instance.PanelOpened += PanelOpenedHandler;
	    PanelManager.Instance.PanelWillChange += PanelWillChangeHandler;

		CoreBase.Game.GameStarted += GameStartedHandler;
		CoreBase.Game.GameStopped += GameStoppedHandler;
		CoreBase.Game.BuildingManager.Changed += BuildingManagerChangedHandler;


		// Starts midway between the fractional limits, for example 0.5 for 0.25 and 0.75;
		// UpdateZoomLimits later clamps this into the real limits.
		if (MinimumZoom != 0 && MaximumZoom != 0 && MaximumZoom > MinimumZoom)
		{
			currentCameraZoom = MinimumZoom + (MaximumZoom - MinimumZoom) / 2;
		}

		RestoreCameraPosition();
	}

	Coroutine zoomCoroutine;
	/// <summary>
	/// Eases the zoom to a limit and pans by positionDiff together with SmoothDamp over about 0.3
	/// seconds. It then snaps to the exact values, because SmoothDamp only approaches them.
	/// </summary>
	IEnumerator SwitchZoomCoroutine(bool toMin, Vector3 positionDiff)
	{
		Vector3 targetPosition = CameraHelper.Instance.position + positionDiff;
		float currentZoomSpeed = 0;
		Vector3 currentScrollSpeed = new Vector3(0f, 0f, 0f);

		float time = 0;
		// Toward _minimumZoom means a smaller orthographic size, so the camera zooms in.
		float targetZoom = toMin ? _minimumZoom : _maximumZoom;

		while (!Mathf.Approximately(currentCameraZoom, targetZoom))
		{
			yield return null;
			currentCameraZoom = Mathf.SmoothDamp(currentCameraZoom, targetZoom, ref currentZoomSpeed, 0.3f);
			_currentCameraPosition = Vector3.SmoothDamp(_currentCameraPosition, targetPosition, ref currentScrollSpeed, 0.3f);
			SetZoom();
			time += Time.deltaTime;
		}

		currentCameraZoom = targetZoom;
		_currentCameraPosition = targetPosition;
		SetZoom();
	}

	private float _lastClickTime;
	/// <summary>
	/// Clicks that hit an interactive object are handled by that object and do not update
	/// _lastClickTime, so they never form half of a double-click.
	/// </summary>
	private void InputControllerClickEvent(Vector3 position)
	{
		if (!Active) return;
		if (zoomCoroutine != null) StopCoroutine(zoomCoroutine);
		Vector3 wPosition = Camera.main.ScreenToWorldPoint(position);
		Collider2D col = Physics2D.OverlapCircle(wPosition, ClickDelta);
		if (col != null)
		{
			InteractiveMapObject mapObject = col.GetComponentInParent<InteractiveMapObject>();
			if (mapObject != null)
			{
				mapObject.OnClick();
				return;
			}
		}
		// A second empty click within 0.3 seconds toggles the zoom while panning toward the click.
		// It zooms in when the zoom is above 80% of the maximum: with a maximum of 1000, a zoom of
		// 850 goes to the minimum and 700 goes to the maximum.
		if (Time.time - _lastClickTime < 0.3f)
		{
			zoomCoroutine = StartCoroutine(SwitchZoomCoroutine(currentCameraZoom > _maximumZoom * 0.8f, wPosition - CameraHelper.Instance.position));
		}
		_lastClickTime = Time.time;
	}

	private void InputControllerZoomEvent(float delta)
	{
		if (!Active) return;
		if (zoomCoroutine != null) StopCoroutine(zoomCoroutine);
		// The pinch or wheel delta scales the zoom; it does not add to it.
		currentCameraZoom = Mathf.Clamp(currentCameraZoom*delta, _minimumZoom, _maximumZoom);
		// Maps the zoom to a mip bias from 0 at the minimum to -0.8 at the maximum. With limits
		// 200 and 1000 and a zoom of 600: 400 / -800 × 0.8 = -0.4.
		float mipMap = (currentCameraZoom - _minimumZoom) / (_minimumZoom - _maximumZoom) * 0.8f;
		if (cityMaterial != null) cityMaterial.SetFloat("_MipMapLevel", mipMap);

		SetZoom();
		CheckWaterfallSound();
		CheckBarracksSound();
	}

    /// <summary>
    /// The size must be set before the clamp, because the clamp bounds depend on OrthographicSize.
    /// The cast to Vector2 drops z, so the stored position has z 0.
    /// </summary>
    private  void SetZoom()
	{
		CameraHelper.Instance.OrthographicSize = currentCameraZoom;
		_currentCameraPosition = CalcCameraPosition((Vector2) _currentCameraPosition);
		CameraHelper.Instance.SetPosition(_currentCameraPosition);
	}

	private void InputControllerScrollEvent(Vector3 delta, Vector3 pixelDelta)
	{
		if (!Active) return;
		if (zoomCoroutine != null) StopCoroutine(zoomCoroutine);
		// The camera moves opposite to the drag delta and is clamped into the map.
		_currentCameraPosition = CalcCameraPosition(_currentCameraPosition - delta);
		CameraHelper.Instance.SetPosition(_currentCameraPosition);
		CheckWaterfallSound();
		CheckBarracksSound();
	}

	/// <summary>
	/// Ignores updates for other cities and skips them while the skin is not loaded; afterwards it
	/// rebuilds the zone cells and the upgrade flags.
	/// </summary>
	private void BuildingManagerChangedHandler(UpdateTypes type, int cityId, List<string> keys)
	{
		if (cityId != CurrentCityId) return;

		CityData city = CoreBase.Game.User.GetCity(cityId);
		if (city.Skin == null) return;

		foreach (string key in keys)
		{
			BuildingData data = DataHelper.GetBuildingData(key, cityId);
			switch (type)
			{
				case UpdateTypes.Add:
					AddBuildingView(data);
					break;

				case UpdateTypes.Update:
					if (!_buildingViews.ContainsKey(key)) break;
					//View placementId can be changed in case of building move
					Point p = city.Skin.Grid[data.PlacementId];
					_buildingViews[key].transform.localPosition = new Vector3(p.X, -p.Y, 0);

					// Setting building layers
					int layerValue = 0;
					// A positive layer from the skin overrides the default layer, which is the
					// grid Y.
					city.Skin.Layers.TryGetValue(data.PlacementId, out layerValue);
					if (layerValue > 0) _buildingViews[key].Layer = layerValue;
					else _buildingViews[key].Layer = p.Y;
					
					_buildingViews[key].Upgrade(data);
					break;

				case UpdateTypes.Remove:
					if (!_buildingViews.ContainsKey(key)) break;
					_buildingViews[key].Destroy();
					_buildingViews.Remove(key);

					break;
			}
		}

		CreateGrid();
		CheckDependencies();
	}

	/// <summary>
	/// Returns null, creating nothing, when the user or skin is missing or the grid lacks the
	/// placement, which is logged. Grid Y is negated because world Y grows upward.
	/// </summary>
	private BuildingView AddBuildingView(BuildingData building)
	{
		if (CoreBase.Game.User == null) return null;
		CityData city = CoreBase.Game.User.GetCity(CurrentCityId);
		if (city.Skin == null) return null;

		if (!city.Skin.Grid.ContainsKey(building.PlacementId))
		{
			CoreBase.LogError("Grid doesn't contain placement id={0}", building.PlacementId);
			return null;
		}
		
		GameObject buildingContainer = new GameObject("Building_" + building.Id);
		BuildingView result = buildingContainer.AddComponent<BuildingView>();
		_buildingViews.Add(building.Key, result);
		buildingContainer.transform.parent = _objectsContainer.transform;
		Point point = city.Skin.Grid[building.PlacementId];
		// Setting building layers
		int layerValue = 0;
		city.Skin.Layers.TryGetValue(building.PlacementId, out layerValue);
		if (layerValue > 0) result.Layer = layerValue;
		else result.Layer = point.Y;
		
		buildingContainer.transform.localPosition = new Vector3(point.X, -point.Y, 0);
		result.Init(city, building);

		return result;
	}

	private void GameStartedHandler()
	{
		if (CoreBase.Params.IsDebug) Ngui.gui.LoadScreenPanel.DebugText = "9. Init city view";

		InitCity(CoreBase.Game.User.CurrentCityId);
	}

	/// <summary>
	/// Unloads the shared bundle after the city objects are cleared.
	/// </summary>
	private void GameStoppedHandler()
	{
		CleanUp();
		
		if (SharedAssetsBundle != null) SharedAssetsBundle.Unload();
		SharedAssetsBundle = null;
	}
	
	/// <summary>
	/// When a panel covers the city, the skins and buildings are hidden after 0.8 seconds. The
	/// named wait lets PanelWillChangeHandler cancel it if the scene comes back first.
	/// </summary>
	private void PanelOpenedHandler(DynamicControl v)
	{
		if (!Active) return;
		if (PanelManager.Instance.IsSceneVisible && ViewSwitcher.Instance.CurrentView == this) return;

		Helper.Wait(0.8f, () =>
		{
			ToggleCityObjects(false);
		}, "CityView.IncreaseFPS");
	}

	/// <summary>
	/// Cancels a pending hide and shows the city again, but only if the scene becomes visible with
	/// this view current.
	/// </summary>
	private void PanelWillChangeHandler(bool isSceneWillVisible)
	{
		if (!isSceneWillVisible || ViewSwitcher.Instance.CurrentView != this) return;

		Helper.StopWait("CityView.IncreaseFPS");
		ToggleCityObjects(true);
	}

	private void ToggleCityObjects(bool visible)
	{
		ToggleSkins(visible);
		ToggleBuildings(visible);
	}

	/// <summary>
	/// Matches by name, so every child called SkinContainer is toggled, including one that is still
	/// awaiting destruction.
	/// </summary>
	private void ToggleSkins(bool visible)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.name == "SkinContainer")
			{
				child.gameObject.SetActive(visible);
			}
		}
	}

	/// <summary>
	/// Only the first child of each building view is toggled; the view object itself stays active
	/// so its component keeps running.
	/// </summary>
	private void ToggleBuildings(bool visible)
	{
		foreach (KeyValuePair<string, BuildingView> item in _buildingViews)
		{
			Transform parent = item.Value.gameObject.transform;
			if (parent.childCount == 0)
				continue;

			Transform child = parent.GetChild(0);
			if (!child)
				continue;

			child.gameObject.SetActive(visible);
		}
	}

	/// <summary>
	/// The analytics event is sent even when this city is already shown. CleanUp must come before
	/// the id is assigned, because it resets the id to 0.
	/// </summary>
	private void InitCity(int cityId)
	{
		CoreBase.GoogleAnalytics.LogEvent("connect", "090_init_start", string.Empty, 0);
		if (CurrentCityId == cityId) return;
		CleanUp();

		CurrentCityId = cityId;

		CityData city = CoreBase.Game.User.GetCity(CurrentCityId);
		city.GetSkinAndLevel(() =>
		{
			CitySkinLoadCallback(city);
			Helper.Wait(0.6f, () =>
			{
				Ngui.gui.LoadScreenPanel.IncrementStep(1);
			});
		});
	}

	/// <summary>
	/// Creates one object per skin material at its X and negated Y, with z 1. Each call to
	/// CreateCityMap also replaces _mapSpriteRenderers and runs the subclass sprite hooks.
	/// </summary>
	private void CitySkinLoadCallback(CityData city)
	{
		for (int i = 0; i < city.Skin.Materials.Count; i++)
		{
			CitySkinMaterial citySkinMaterial = city.Skin.Materials[i];

			//Creating a city skin materal's GameObject
			_citySkinMaterial = new GameObject("CitySkinMaterial_" + i);
			_citySkinMaterial.transform.parent = _skinContainer.transform;
			_citySkinMaterial.transform.localPosition = new Vector3(citySkinMaterial.X, -citySkinMaterial.Y, 1);
			CreateCityMap();
		}

		RestoreCameraPosition();

		IntroManager.ShowGui(true);

		SoundManager.Instance.PlayMusicByName("city_map");

		CreateBuildings(city);
	}

	/// <summary>
	/// Counts views still loading. With 5 buildings, of which 2 load at once and 1 returns null,
	/// the count drops from 5 to 2, and each later BuildingLoaded lowers it. With no buildings, or
	/// all loaded at once, UpdateLoadingState fires CityLoaded right away.
	/// </summary>
	private void CreateBuildings(CityData city)
	{
		CreateGrid();
		_requiredBuildings = city.Buildings.Count;
		foreach (KeyValuePair<string, BuildingData> item in city.Buildings)
		{
			BuildingView building = AddBuildingView(item.Value);
			if (building == null || building.IsLoaded)
				_requiredBuildings--;
			else
				building.BuildingLoaded += BuildingLoadedHandler;
		}

		CheckDependencies();
		RestoreCameraPosition();
		
		UpdateLoadingState();
	}

	private void BuildingLoadedHandler(BuildingView view)
	{
		// Unsubscribing means a view that reports twice cannot lower the count twice.
		view.BuildingLoaded -= BuildingLoadedHandler;
		_requiredBuildings--;
		UpdateLoadingState();
	}

	protected virtual void UpdateLoadingState()
	{
		if (_requiredBuildings != 0) return;

		// Resetting to -1 keeps later decrements from reaching 0, so CityLoaded fires once per
		// CreateBuildings.
		_requiredBuildings = -1;
		FireCityLoaded();
	}

	protected void FireCityLoaded()
	{
		CoreBase.GoogleAnalytics.LogEvent("connect", "100_init_success", string.Empty, 0);
		Ngui.gui.LoadScreenPanel.Visible = false;
		TutorialManager.Instance.Activate();

        if (CityLoaded != null)
		{
			CityLoaded();
		}
	}
    /// <summary>
    /// Each call adds an effects instance under the current skin material object. Its Water child
    /// follows ShowWater, and the other children follow ShowEffects.
    /// </summary>
    private void CreateCityMap(Sprite sprite = null)
    {
		GameObject cityEffectsPattern = PoolManager.Instance.GetResource<GameObject>("Effects/CityEffects/CityEffects");
		cityEffects = (GameObject) Instantiate(cityEffectsPattern);
		if (cityEffects != null)
		{
			cityEffects.transform.parent = _citySkinMaterial.transform;
			_cityEffectsList.Add(cityEffects);

			cityWater = cityEffects.transform.FindChild("Water");
			if (cityWater != null)
			{
				_cityWaterList.Add(cityWater);
				cityWater.gameObject.SetActive(_showWater);
				// Setting renderQueue on sharedMaterial changes every renderer that uses that
				// material, not just this water.
				cityWater.GetComponent<Renderer>().sharedMaterial.renderQueue = 2001;
			}

			for (int i = 0; i < cityEffects.transform.childCount; i++)
			{
				Transform child = cityEffects.transform.GetChild(i);
				if (child != cityWater)
					child.gameObject.SetActive(_showEffects);
			}
		}
		
		_mapSpriteRenderers = new List<SpriteRenderer>();

        CreateMapSprites();
        AssignSprites();
    }
	
	/// <summary>
	/// If the castle level changed or its skin level is not loaded yet, it asks again and retries
	/// with the current level. _showZoneCell stays set meanwhile, so other calls cannot start
	/// parallel requests.
	/// </summary>
	private void ShowZoneCellCallback(int castleLevel)
	{
		CityData city = CoreBase.Game.User.GetCity(CurrentCityId);
		int cityCastleLevel = city.Castle.Level;
		if (cityCastleLevel != castleLevel || !city.Skin.IsLevelLoaded(cityCastleLevel))
		{
			city.GetSkinAndLevel(() => ShowZoneCellCallback(cityCastleLevel));
			return;
		}

		_showZoneCell = false;

		List<int> alreadyAllocatedIDs = new List<int>();
		if (_showZoneCell_freeOnly)
		{
			foreach (KeyValuePair<string, BuildingData> bData in city.Buildings)
			{
				alreadyAllocatedIDs.Add(bData.Value.PlacementId);
			}
		}

		GameObject cellObj = PoolManager.Instance.GetResource<GameObject>("ViewPrefabs/CellView/CellView");

		StringBuilder objectNameBuilder = new StringBuilder();
		// Skips placements that are occupied (only in free-only mode), missing from the grid or
		// the dictionary, or unable to take the stored building. z -2 puts cells in front of the
		// buildings at z 0.
		foreach (int i in city.Skin.LevelPlacements[cityCastleLevel])
		{
			if (_showZoneCell_freeOnly && alreadyAllocatedIDs.Contains(i))
				continue;
			if (!city.Skin.Grid.ContainsKey(i)) continue;
			if (CoreBase.Game.Dictionary.BuildingsPlacement.ContainsKey(i) == false) continue;

			BuildingPlacement placement = CoreBase.Game.Dictionary.BuildingsPlacement[i];
			if (!placement.CanBuild(_showZoneCell_building)) continue;
			GameObject instance = (GameObject)Instantiate(cellObj);
			// One builder is reused for every name, which has the form "id_type".
			objectNameBuilder.Remove(0, objectNameBuilder.Length);
			objectNameBuilder.Append(i.ToString());
			objectNameBuilder.Append("_");
			objectNameBuilder.Append(placement.PlacementTypeString);
			instance.name = objectNameBuilder.ToString();
			instance.transform.parent = _cellsContainer.transform;
			instance.transform.localPosition = new Vector3(city.Skin.Grid[i].X, -city.Skin.Grid[i].Y, -2);
			CellView cell = instance.GetComponent<CellView>();
			if (cell != null)
			{
				cell.PlacementId = i;
				cell.CityId = CurrentCityId;
			}
		}
	}

	/// <summary>
	/// Destroy is deferred, so the old cells stay until the end of the frame while the new empty
	/// container is already in use.
	/// </summary>
	public void RemoveZoneCells()
	{
		Destroy(_cellsContainer);
		_cellsContainer = new GameObject("CellsContainer");
		_cellsContainer.transform.parent = transform;
	}

	private void CheckDependencies()
	{
		CityData city = CoreBase.Game.User.GetCity(CurrentCityId);
		foreach (KeyValuePair<string, BuildingData> building in city.Buildings)
		{
			BuildingData data = building.Value;
			if (!_buildingViews.ContainsKey(data.Key))
				continue;

			// A null condition counts as unable to upgrade; only a condition with no requirements
			// enables the flag.
			Condition cond = DataHelper.GetUpgradeProblems(data);
			bool canUpgrade = cond != null && cond.Requirements.Count == 0;
			_buildingViews[building.Key].SetCanUpgrade(canUpgrade);
		}
	}

	/// <summary>
	/// Does nothing until there is an input controller, a ready game and a loaded skin. Otherwise
	/// it resets the map bounds and zoom limits, sets a top-down orthographic camera, and moves it
	/// to a fixed start point clamped into the map.
	/// </summary>
	private void RestoreCameraPosition()
	{
		if (!_inputController) return;
		if (CoreBase.Game == null || !CoreBase.Game.IsReady || CoreBase.Game.User == null) return;
		CityData city = CoreBase.Game.User.GetCity(CurrentCityId);
		if (city.Skin == null) return;

		MapViewRect = new Rect(0, 0, city.Skin.Width, city.Skin.Height);
		UpdateZoomLimits();

		CameraHelper.Instance.SetAngle(0);
		CameraHelper.Instance.CameraDistance = 4000;
		CameraHelper.Instance.SetOrthographic(true);
		CameraHelper.Instance.OrthographicSize = currentCameraZoom;
		_currentCameraPosition = CalcCameraPosition(new Vector2(1810, -1500));
		CameraHelper.Instance.SetPosition(_currentCameraPosition);
	}

	/// <summary>
	/// Worked case: 1920×1080 screen, panels 100 and 80 at scale 1, map 4000×3000. The viewport
	/// height is 900 and the factor 1.2. The height term is 1800 and the width term
	/// 1080/1920×4000/2 = 1125, so fitZoom is 1125. The limits become 843.75 and 281.25.
	/// </summary>
	private void UpdateZoomLimits()
	{
		LeftMargine = 0;
		TopMargine = PanelManager.Instance.LargeUpPanelHeight * PanelManager.Instance.Scale;
		RightMargine = 0;
		BottomMargine = PanelManager.Instance.BottomPanelHeight*PanelManager.Instance.Scale;

		float viewportHeight = Screen.height -
					(PanelManager.Instance.LargeUpPanelHeight+PanelManager.Instance.BottomPanelHeight)*PanelManager.Instance.Scale;
		float viewportFactor = (float)Screen.height/viewportHeight;
		// The second term is the half height at which the full map width just fills the screen;
		// the smaller term wins.
		float fitZoom = Mathf.Min((viewportFactor*MapViewRect.height)/2, (((float)Screen.height)/(float)Screen.width*MapViewRect.width)/2);


		_maximumZoom = MaximumZoom*fitZoom;
		_fakeMaxZoom = fitZoom;
		_minimumZoom = MinimumZoom*fitZoom;
		_fakeMinZoom = 0.1f*fitZoom;

		float callDistLimit = MapViewRect.width/2.0f;
		float callFactLimit = fitZoom;
		// Both limits are at least 1, and the minimum never exceeds the maximum, even when the
		// maximum collapses to 1.
		_maximumZoom = Mathf.Max(Mathf.Min(_maximumZoom, callDistLimit, callFactLimit), 1);
		_minimumZoom = Mathf.Max(Mathf.Min(_minimumZoom, _maximumZoom), 1);
		
		if (_resetZoom)
		{
			_resetZoom = false;
			currentCameraZoom = (_maximumZoom - _minimumZoom) / 2 + _minimumZoom;
		}

		currentCameraZoom = Mathf.Clamp(currentCameraZoom, _minimumZoom, _maximumZoom);

		CameraHelper.Instance.OrthographicSize = currentCameraZoom;
	}

	/// <summary>
	/// Moves the camera to the first unoccupied placement met while enumerating that can take the
	/// building; returns false if there is none.
	/// </summary>
	public bool ShowPlacement(Building building)
	{
		List<int> alreadyAllocatedIDs = new List<int>();
		CityData city = CoreBase.Game.User.GetCity(CurrentCityId);
		foreach (KeyValuePair<string, BuildingData> bData in city.Buildings)
		{
			alreadyAllocatedIDs.Add(bData.Value.PlacementId);
		}

		foreach (KeyValuePair<int, BuildingPlacement> buildingPlacement in CoreBase.Game.Dictionary.BuildingsPlacement)
		{
			if (alreadyAllocatedIDs.Contains(buildingPlacement.Key))
			{
				continue;
			}
			if (!buildingPlacement.Value.CanBuild(building))
			{
				continue;
			}
			ShowPlacement(buildingPlacement.Key);
			return true;
		}
		return false;
	}

	private Coroutine _tutorialShowPlacementCoroutine;
	/// <summary>
	/// Cancels an earlier tutorial move; returns false without an input controller or a grid point,
	/// and otherwise starts the move.
	/// </summary>
	public bool TutorialShowPlacement(int placementId, System.Action callback)
	{
		if (_tutorialShowPlacementCoroutine != null) StopCoroutine(_tutorialShowPlacementCoroutine);
		if (!_inputController) return false;

		CityData city = CoreBase.Game.User.GetCity(CurrentCityId);
		if (city.Skin == null) return false;
		if (!city.Skin.Grid.ContainsKey(placementId)) return false;
		Point point = city.Skin.Grid[placementId];
		Vector2 endP = new Vector2(point.X, -point.Y);

		_tutorialShowPlacementCoroutine = StartCoroutine(TutorialShowPlacementCoroutine(endP, callback));
		return true;
	}

	/// <summary>
	/// If the camera is not exactly on the target, it first zooms out to 98% of the maximum, then
	/// zooms in to the minimum while panning. Thresholds of 98% and 101% are needed because
	/// SmoothDamp only approaches its target.
	/// </summary>
	IEnumerator TutorialShowPlacementCoroutine(Vector3 targetPosition, System.Action callback)
	{
		bool needToMove = false;
		Vector3 positionDiff = targetPosition - CameraHelper.Instance.position;
		if (Mathf.Abs(positionDiff.x) > 0 || Mathf.Abs(positionDiff.y) > 0)
		{
			needToMove = true;
		}

		float currentZoomSpeed = 0;
		if (needToMove)
		{
			while (currentCameraZoom < _maximumZoom * 0.98f)
			{
				yield return null;
				currentCameraZoom = Mathf.SmoothDamp(currentCameraZoom, _maximumZoom, ref currentZoomSpeed, 0.3f);
				SetZoom();
			}
		}
		
		currentZoomSpeed = 0;
		Vector3 currentMoveSpeed = Vector3.zero;
		positionDiff = targetPosition - CameraHelper.Instance.position;
		while (currentCameraZoom > _minimumZoom * 1.01f)
		{
			yield return null;
			currentCameraZoom = Mathf.SmoothDamp(currentCameraZoom, _minimumZoom, ref currentZoomSpeed, 0.3f);
			_currentCameraPosition = Vector3.SmoothDamp(_currentCameraPosition, targetPosition, ref currentMoveSpeed, 0.3f);
			SetZoom();
		}

		// The field is cleared before the frame wait; the callback runs after that frame ends.
		_currentCameraPosition = CalcCameraPosition(targetPosition);
		SetZoom();
		_tutorialShowPlacementCoroutine = null;

		yield return new WaitForEndOfFrame();

		if (callback != null) callback();
	}

	/// <summary>
	/// Jumps without animation, and silently does nothing when the input controller, skin or grid
	/// point is missing.
	/// </summary>
	public void ShowPlacement(int placementId)
	{
		if (!_inputController)
		{
			return;
		}

		CityData city = CoreBase.Game.User.GetCity(CurrentCityId);
		if (city.Skin == null) return;

		if (!city.Skin.Grid.ContainsKey(placementId))
		{
			return;
		}
		Point point = city.Skin.Grid[placementId];
		_currentCameraPosition = CalcCameraPosition(new Vector2(point.X, -point.Y));
		CameraHelper.Instance.SetPosition(_currentCameraPosition);
	}

	/// <summary>
	/// Keeps the view inside MapViewRect widened by the margins. With orthographic size 500 on
	/// 1920×1080, the half width is about 888.9, so on a 4000-wide map at x 0 with no side margins,
	/// x stays within 888.9 to 3111.1.
	/// </summary>
	private Vector2 CalcCameraPosition(Vector2 position)
	{
		Vector2 halfViewSize = Vector2.zero;
		halfViewSize.y = CameraHelper.Instance.OrthographicSize;
		halfViewSize.x = halfViewSize.y*Screen.width/Screen.height;

		Vector3 result = position;
		result.x = Mathf.Clamp(result.x, -ViewportToPixel(LeftMargine) + MapViewRect.x + halfViewSize.x,
			ViewportToPixel(RightMargine) + MapViewRect.x + MapViewRect.width - halfViewSize.x);

		result.y = Mathf.Clamp(result.y, -ViewportToPixel(BottomMargine) - MapViewRect.y - MapViewRect.height + halfViewSize.y,
			ViewportToPixel(TopMargine) - MapViewRect.y - halfViewSize.y);

		return result;
	}

	/// <summary>
	/// Converts a length in screen pixels to world units from the main camera's size: 100 px at
	/// orthographic size 540 on a 1080-high screen gives 100.
	/// </summary>
	private float ViewportToPixel(float margin)
	{
		return margin*2*Camera.main.orthographicSize/Screen.height;
	}

	/// <summary>
	/// Subclasses supply the map sprites. ChangeActiveState drains LoadMapSprites in a plain
	/// MoveNext loop, so its yields do not wait for frames.
	/// </summary>
	protected abstract IEnumerator LoadMapSprites();
	protected abstract void ClearMapRenderersOptional();
	protected abstract void CreateMapSprites();
	protected abstract void CreateMapSpritesOptional();
	protected abstract void AssignSprites();
	protected abstract bool IsSpritesExist { get; }

	/// <summary>
	/// Clears the sprite reference on each renderer, skipping destroyed ones; the renderers
	/// themselves remain.
	/// </summary>
	protected virtual void UnloadMapSprites()
	{
		if (_mapSpriteRenderers == null)
			return;

		for (int p = 0; p < _mapSpriteRenderers.Count; p++)
		{
			SpriteRenderer spriteRenderer = _mapSpriteRenderers[p];
			if (!spriteRenderer)
				continue;

			spriteRenderer.sprite = null;
		}
	}
	
	/// <summary>
	/// Hooks called after every zoom and scroll step.
	/// </summary>
	protected virtual void CheckWaterfallSound() {}
	protected virtual void CheckBarracksSound() {}

	/// <summary>
	/// Searches only the cells currently shown; returns null if none matches.
	/// </summary>
	private CellView GetCellViewByPlacementId(int placementId)
	{
		CellView[] cells = _cellsContainer.GetComponentsInChildren<CellView>();
		foreach (CellView cell in cells)
		{
			if (cell.PlacementId == placementId)
			{
				return cell;
			}
		}
		return null;
	}

	/// <summary>
	/// Does nothing when the state is unchanged. Both camera coroutines are stopped so they do not
	/// move the camera after input is unhooked or re-added.
	/// </summary>
	public override void ChangeActiveState(bool activate)
	{
		if (Active == activate) return;
		if (zoomCoroutine != null)
		{
			StopCoroutine(zoomCoroutine);
			zoomCoroutine = null;
		}
		if (_tutorialShowPlacementCoroutine != null)
		{
			StopCoroutine(_tutorialShowPlacementCoroutine);
			_tutorialShowPlacementCoroutine = null;
		}
		Active = activate;
		if (LightObject && LightObject.gameObject)
		{
			LightObject.gameObject.SetActive(activate);
		}
		ToggleCityObjects(activate);
		if (activate)
        {
			if (_inputController != null)
	        {
	            _inputController.ScrollEvent += InputControllerScrollEvent;
	            _inputController.ZoomEvent += InputControllerZoomEvent;
				_inputController.ClickEvent += InputControllerClickEvent;
	        }

			RestoreCameraPosition();

	        // Sprites are reloaded on activation unless they exist and Params says the map stays
	        // loaded; without Params they are always reloaded.
	        if (IsSpritesExist && CoreBase.Params && !CoreBase.Params.UnloadCityMap) return;
	        
	        IEnumerator enumerator = LoadMapSprites();
	        while (enumerator.MoveNext())
	        {
	        }

	        CreateMapSpritesOptional();
	        AssignSprites();
        }
        else
        {
	        if (_inputController != null)
	        {
	            _inputController.ScrollEvent -= InputControllerScrollEvent;
	            _inputController.ZoomEvent -= InputControllerZoomEvent;
				_inputController.ClickEvent -= InputControllerClickEvent;
	        }

			// Without Params, or when UnloadCityMap is on, sprites are released on deactivation.
			if (CoreBase.Params && !CoreBase.Params.UnloadCityMap) return;

			UnloadMapSprites();
        }
    }
}
