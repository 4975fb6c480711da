/*
 * Renders the world map of one kingdom as a grid of pooled map blocks around a scroll offset, and
 * shows user and enemy marches on top of it. Input events, server sector and location updates, and
 * march manager events arrive through handlers that are wired up in SetActiveState and removed in
 * SetInactiveState. Scrolling or zooming moves Offset. When that changes which blocks are visible,
 * UpdateCameraPoints rebuilds the block set through UpdateMap, repositions marches and, after a
 * delay, resubscribes to the visible sectors. Incoming location data is written into the matching
 * block and neighbouring blocks are queued for a decor refresh on the next frame. A static skin
 * cache shared by all locations loads each model path once and hands it to every waiting location.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Material = UnityEngine.Material;
using Data;
using DictionaryInfo;
using Server;
using Braredex.Vikings.Server.API;

public class KingdomView_v2 : MapView
{
#region Types and Classes
	/// <summary>
	/// Mutable four-integer key that caches its hash. Every setter marks the cache stale, and
	/// GetHashCode or Equals recomputes it lazily.
	/// </summary>
	public class Point4
	{
		private int			_x;
		private int			_y;
		private int			_z;
		private int 		_w;
		/// <summary>
		/// True when _hash no longer matches the fields. The default constructor leaves it false
		/// with _hash 0, which is still correct because all-zero fields hash to 0.
		/// </summary>
		private bool		_calcHash;
		private int			_hash;

		public Point4() { }

		/// <summary>
		/// Copies the cached hash and its stale flag together, so the copy needs no recomputation
		/// if the original was already up to date.
		/// </summary>
		public Point4(Point4 orig)
		{
			_x = orig._x;
			_y = orig._y;
			_z = orig._z;
			_w = orig._w;
			_calcHash = orig._calcHash;
			_hash = orig._hash;
		}

		public Point4(int x, int y, int z, int w)
		{
			_x = x;
			_y = y;
			_z = z;
			_w = w;
			_calcHash = true;
		}

		public int X
		{
			get { return _x; }
			set
			{
				_x = value;
				_calcHash = true;
			}
		}

		public int Y
		{
			get { return _y; }
			set
			{
				_y = value;
				_calcHash = true;
			}
		}

		public int Z
		{
			get { return _z; }
			set
			{
				_z = value;
				_calcHash = true;
			}
		}

		public int W
		{
			get { return _w; }
			set
			{
				_w = value;
				_calcHash = true;
			}
		}

		public override int GetHashCode()
		{
			if(_calcHash)
				CalcHash();
			return _hash;
		}

		/// <summary>
		/// Packs the fields into shifted slots. For example, (1,2,3,4) gives 262144 ^ 8192 ^ 192 ^
		/// 4 = 270532. Field values of 64 or more spill into neighbouring slots and can collide,
		/// which is why Equals also compares the fields.
		/// </summary>
		private void CalcHash()
		{
			_calcHash = false;
			_hash = (_x << 18) ^ (_y << 12) ^ (_z << 6) ^ (_w);
		}

		/// <summary>
		/// Compares the cached hashes first as a cheap reject and falls back to field-by-field
		/// comparison only when they match. Any object that is not a Point4, including null, is
		/// unequal.
		/// </summary>
		public override bool Equals(object obj)
		{
			Point4 other = obj as Point4;
			if(other == null)
				return false;
			if(_calcHash)
				CalcHash();
			return _hash == other.GetHashCode()
			? _x == other._x && _y == other._y && _z == other._z && _w == other._w
			: false;
		}
		public override string ToString()
		{
			return "{" + _x + "," + _y + "," + _z + "," + _w + "}";
		}
	} //Point4

	/// <summary>
	/// Cache entry for a loaded skin. It is keyed by model path in preparedSkins and handed to
	/// every KingdomLocation that requests that path.
	/// </summary>
	private class PreparedSkinInfo
	{
		public GameObject SkinObject;
		public string ModelPath;
		public List<UnityEngine.Object> TempObjects = new List<UnityEngine.Object>();
	} //PreparedSkinInfo

	public delegate void KingdomChangedDelegate(int kingdomId);
	public delegate void PositionChangedDelegate(Point position);
#endregion

#region Events

	public event KingdomChangedDelegate KingdomChanged;	
	public event PositionChangedDelegate PositionChanged;

	public event PositionChangedDelegate TutorialLocationShowed;

#endregion
#region Constants
	/// <summary>
	/// Scroll distance, in map blocks, after dividing by 4: 0.375 horizontally or 0.5 vertically.
	/// Once accumulated scrolling passes it, InputControllerScrollEvent switches the UI to
	/// fullscreen.
	/// </summary>
	private const float ScrollCeilsOffsetX = 1.5f;
	private const float ScrollCeilsOffsetY = 2f;

	/// <summary>
	/// Seconds UpdateCoroutine waits before undoing a forced fullscreen and clearing the
	/// accumulated scroll.
	/// </summary>
	const float AnimationResetDelay = 1f;

	/// <summary>
	/// Number of march views created up front by _marchesPool.Prepare, either in InitMarchesPool or
	/// on each activation when the global map is unloaded.
	/// </summary>
	const int MARCH_POOL_SIZE = 10;

	const int POOL_SIZE = 128;
	/// <summary>
	/// PlayerPrefs key for the AutomaticPanelHide setting, stored as 1 or 0.
	/// </summary>
	const string AUTOMATIC_PANEL_HIDE_KEY = "Vikings.AutomaticPanelHide";
#endregion
#region Instance
	/// <summary>
	/// Assigned in Init. The static ShowLocation and ToggleOffMarchTracking go through it.
	/// </summary>
	public static KingdomView_v2 Instance;
#endregion
#region Serialized fields
	public GridHelper		Grid;
	/// <summary>
	/// Bounds for CurrentZoom, which becomes the camera distance. The zoom handler multiplies
	/// CurrentZoom by the pinch factor and then clamps it to these values.
	/// </summary>
	public float				MinimumZoom = 8;
	public float				MaximumZoom = 16f;
	[Range(0, 60f)]
	public float				CameraAngle = 50;
	[Range(20, 70)]
	public float				FieldOfView = 40;
	/// <summary>
	/// Range of visible block columns and rows, measured relative to the view centre.
	/// CalcVisibleRect recomputes it, and UpdateCameraPoints compares it with the previous value to
	/// decide whether to rebuild.
	/// </summary>
	public Rect					VisibleRect = new Rect();
	/// <summary>
	/// Scroll position in block units, kept within 0..128. The integer part selects which blocks
	/// are instantiated, and the fractional part is handed to the camera as a sub-block shift.
	/// </summary>
	public Vector3			Offset = Vector3.zero;

	public Light				LightObject;
	public GameObject		MarchesContainer;
	public GameObject		KingdomBlockPrefab;
	public Transform		BlockTransform;
	/// <summary>
	/// Starts at -1 so that the first ShowLocationCoroutine always sees a kingdom change and loads
	/// the skin.
	/// </summary>
	[NonSerialized]
	public int 					CurrentKingdomId = -1;
	[HideInInspector]
	[NonSerialized]
	public Point				CurrentKingdom;
	[HideInInspector]
	[NonSerialized]
	public KingdomHelper.KingdomInfo CurrentKingdomSkin;
	public bool					UpdateUI = true;
	/// <summary>
	/// Velocity state that Vector3.SmoothDamp carries between LookAtPoint calls. It is reset on
	/// click so a new pan starts from rest.
	/// </summary>
	private Vector3			currentCameraLookAtSpeed = Vector3.zero;
#endregion
	//private
	private Plane					plane = new Plane(Vector3.forward, 0);
	/// <summary>
	/// Four viewport corners, with the centre last. CalcVisibleRect relies on index 4 being the
	/// centre.
	/// </summary>
	private readonly	Vector2[]	_viewPortPoints = new Vector2[]
	{
		new Vector2(1f, 0f),
		new Vector2(1f, 1f),
		new Vector2(0f, 0f),
		new Vector2(0f, 1f),
		new Vector2(.5f, .5f)
	};

	//Map elements

	private Dictionary<Point, KingdomBlock>	_activeBlocks = new Dictionary<Point, KingdomBlock>();
	/// <summary>
	/// Inactive blocks kept for reuse. UpdateMap caps it at 128 entries and destroys any surplus.
	/// </summary>
	private readonly Stack<KingdomBlock>		_blocksPool = new Stack<KingdomBlock>();

	/// <summary>
	/// Blocks whose decor visibility must be rechecked. The set removes duplicates when several
	/// locations touch the same block, and UpdateDecorVisibility drains it once per batch.
	/// </summary>
	private	HashSet<Point> _blocksToUpdateDecor = new HashSet<Point>();

	/// <summary>
	/// User and enemy march views, keyed by march id. Both draw from the same _marchesPool.
	/// </summary>
	private Dictionary<string, MarchView>		_activeEnemyMarches = new Dictionary<string, MarchView>();
	private Dictionary<string, MarchView>		_activeMarches = new Dictionary<string, MarchView>();
	private PoolHelper<MarchView>			_marchesPool;
	public	Transform						Pool;
	/// <summary>
	/// Current camera distance. It survives deactivation so the zoom is restored on SetActiveState.
	/// </summary>
	private	float								CurrentZoom;
	private	bool								_automaticPanelHide = true;
	private InputController_v2 	_inputController;
	private Coroutine						_delayedDecorUpdate;
	private UIPanel						fogPanel;
	private GameObject				shadow;
	/// <summary>
	/// Scroll accumulated since the last fullscreen reset. It is compared against the
	/// ScrollCeilsOffset thresholds.
	/// </summary>
	private Vector2						_offsetScroll;
	/// <summary>
	/// Set when this view, rather than the user, switched the UI to fullscreen. Only then is
	/// fullscreen undone on reset.
	/// </summary>
	private bool							_forcedFullscreen;

#region Properties

	/// <summary>
	/// UpdateMap replaces the dictionary behind this property on each rebuild, so a held reference
	/// goes stale after the next visible-rect change.
	/// </summary>
	public Dictionary<Point, KingdomBlock> ActiveBlocks
	{
		get
		{
			return _activeBlocks;
		}
	}

#endregion

	//override methods
	public override void Init()
	{
		// Hooks into PanelManager events once for the lifetime of the object. Input and data
		// events are only hooked while the view is active.
		base.Init();
		Instance = this;
		// Defaults to 1, so panels hide automatically unless the user turned that off.
		_automaticPanelHide = Convert.ToBoolean(PlayerPrefs.GetInt(AUTOMATIC_PANEL_HIDE_KEY, 1));

		PanelManager.Instance.PanelOpened += PanelManager_PanelOpened;
		PanelManager.Instance.PanelClosed += PanelManager_PanelClosed;
		PanelManager.Instance.PanelWillChange += PanelManager_PanelWillChange;
		PanelManager.Instance.OutdoorFullscreenChanged += OutdoorFullscreenChangedHandler;
		_inputController = FindObjectOfType<InputController_v2>();
		InitMarchesPool();

		shadow = GameObject.Find("OutDoorShadow");
		GameObject fogPanelObject = GameObject.Find("OutDoorFogPanel");
		
		if (fogPanelObject != null)
		{
			fogPanel = fogPanelObject.GetComponent<UIPanel>();
		}

		// The fog panel starts hidden and fully opaque. ChangeActiveState shows it together with
		// the view.
		if (fogPanel != null)
		{
			fogPanel.gameObject.SetActive(false);
			fogPanel.alpha = 1f;
		}

		// Starts halfway between the limits. With the default limits 8 and 16 this gives 12.
		CurrentZoom = (this.MaximumZoom - this.MinimumZoom) / 2 + this.MinimumZoom;
	}

	/// <summary>
	/// Ignores panel traffic while another view is current. Otherwise it mirrors scene visibility
	/// onto the location UI and forces any fullscreen off.
	/// </summary>
	private void PanelManager_PanelOpened(DynamicControl panel)
	{
		if (ViewSwitcher.Instance.CurrentView != this)
		{
			return;
		}
		LocationUIController.Panel.gameObject.SetActive(PanelManager.Instance.IsSceneVisible);
		ResetFullscreen(false, true);
	}


	private void PanelManager_PanelClosed(DynamicControl panel)
	{
		if (ViewSwitcher.Instance.CurrentView != this)
		{
			return;
		}
		ResetFullscreen(false, true);
	}


	/// <summary>
	/// Only reacts when the scene is about to become visible and this view is current. It
	/// re-enables the location UI and requests a UI refresh.
	/// </summary>
	private void PanelManager_PanelWillChange(bool isSceneWillVisible)
	{
		if (!isSceneWillVisible || (ViewSwitcher.Instance.CurrentView != this))
		{
			return;
		}
		LocationUIController.Panel.gameObject.SetActive(true);
		UpdateUI = true;
	}

	/// <summary>
	/// The pool hooks deactivate a march view and stop its tracking on push, reactivate it on pop,
	/// create new views under MarchesContainer, and destroy them.
	/// </summary>
	private void InitMarchesPool()
	{
		_marchesPool = new PoolHelper<MarchView>(mv =>
												 {
													 mv.Tracking = false;
													 mv.gameObject.SetActive(false);
												 }
			, mv => { mv.gameObject.SetActive(true); }
			, () => { return MarchView.Create(MarchesContainer); }
			, mv => { Destroy(mv.gameObject); }
			, 30);
		// When the global map is unloaded between visits, preallocation is deferred to
		// SetActiveState so the views are not kept alive while hidden.
		if(!CoreBase.Params.UnloadGlobalMap)
			_marchesPool.Prepare(MARCH_POOL_SIZE);
	}

	public bool AutomaticPanelHide
	{
		get { return _automaticPanelHide; }
		set
		{
			// Skips the PlayerPrefs write when the value does not change.
			if(_automaticPanelHide == value)
				return;

			_automaticPanelHide = value;
			PlayerPrefs.SetInt(AUTOMATIC_PANEL_HIDE_KEY, _automaticPanelHide ? 1 : 0);
		}
	}

	/// <summary>
	/// Any change to the user's march queue resyncs the views without moving the ones that already
	/// exist.
	/// </summary>
	void MarchManager_QueueChanged(UpdateTypes type, int cityId, List<string> keys)
	{
		RebuildUserMarches(false);
	}

	/// <summary>
	/// Applies a full sector to its block. Sectors for another kingdom, an inactive view, an
	/// unknown kingdom, or a block that is currently off screen are dropped.
	/// </summary>
	private void OnSectorReceived(WorldSectorData sectorData, HashSet<Point> missingLocations)
	{
		if(sectorData.KingdomId != CurrentKingdomId)
			return;
		if (!gameObject.activeSelf)
			return;
		List<LocationData> locations = sectorData.Locations;
		KingdomData kingdom;
		if (!CoreBase.Game.KingdomManager.KingdomsById.TryGetValue(sectorData.KingdomId, out kingdom))
			return;

		// Sector coordinates are block coordinates, and the kingdom id goes into Z to match the
		// _activeBlocks keys.
		Point blockPoint = new Point();
		blockPoint.X = sectorData.X;
		blockPoint.Y = sectorData.Y;
		blockPoint.Z = sectorData.KingdomId;

		KingdomBlock block;
		if (!_activeBlocks.TryGetValue(blockPoint, out block))
			return;

		for (int i = 0; i < locations.Count; i++)
		{
			LocationData location = locations[i];
			// The demo location point gets the demo data substituted in place of whatever the
			// server sent.
			if (KingdomManager.DemoLocationPoint == location.Point)
			{
				// A block holds 4 columns by 8 rows of locations, so the remainder gives the slot
				// within the block.
				block.SetLocation(new Vector2(location.Point.X % 4, location.Point.Y % 8),
													KingdomManager.DemoLocationData);
			}
			else
			{
				block.SetLocation(new Vector2(location.Point.X % 4, location.Point.Y % 8),
													location);
			}

			_blocksToUpdateDecor.Add(new Point(blockPoint));
					
			//right
			if (location.Point.X % 4 > 1)
			{
				Point newPoint = new Point(blockPoint);
				newPoint.X++;
				if (newPoint.X < 128)
					_blocksToUpdateDecor.Add(new Point(newPoint));
				//right top
				if(location.Point.Y % 8 < 2)
				{
					//top
					newPoint.Y--;
					if (newPoint.Y >= 0)
						_blocksToUpdateDecor.Add(new Point(newPoint));
				}

				
			}
			//left
			if (location.Point.X % 4 < 2)
			{
				
				Point newPoint = new Point(blockPoint);
				newPoint.X--;
				if(newPoint.X >= 0)
					_blocksToUpdateDecor.Add(new Point(newPoint));
				//left top
				if(location.Point.Y % 8 < 2)
				{
					//top
					newPoint.Y--;
					if (newPoint.Y >= 0)
						_blocksToUpdateDecor.Add(new Point(newPoint));
				}
			}

			if (location.Point.Y % 8 < 2)
			{
				Point newPoint = new Point(blockPoint);
				//top
				newPoint.Y--;
				if (newPoint.Y >= 0)
					_blocksToUpdateDecor.Add(newPoint);
			}
		}

		//need to clear missing locations in cache
		foreach (Point missingPoint in missingLocations)
		{
			// Locations that the sector reply left out are cleared from the block, so stale
			// entries from an earlier load disappear.
			block.ClearLocation(new Vector2(missingPoint.X % 4, missingPoint.Y % 8), missingPoint);
		}

		// Starts at most one pending decor pass. Later updates in the same frame only add to
		// _blocksToUpdateDecor.
		if (_delayedDecorUpdate == null)
			_delayedDecorUpdate = StartCoroutine(UpdateDecorVisibility());
	}

	/// <summary>
	/// Decor pass that is deferred by one frame, so a burst of location updates results in a single
	/// visibility refresh per block.
	/// </summary>
	private IEnumerator UpdateDecorVisibility()
	{
		yield return null;
		//Точки, для которых нужно проверить видимость декора
		foreach (Point point in _blocksToUpdateDecor)
		{
			KingdomBlock block = null;
			// A block can scroll out of view during the wait. Its key then misses and the block is
			// skipped.
			if(!_activeBlocks.TryGetValue(point, out block))
				continue;
			block.UpdateDecorVisibility();
		}
		_blocksToUpdateDecor.Clear();
		// Clearing the handle lets the next update start a fresh pass.
		_delayedDecorUpdate = null;
	}

	/// <summary>
	/// Applies a single location update using the same neighbour-queueing rule as OnSectorReceived.
	/// It derives the block from the location itself: for example, (10,17) maps to block (2,2).
	/// </summary>
	private void OnLocationReceived(LocationData location)
	{
		if(!gameObject.activeSelf)
			return;
		Point locationPoint = location.Point;
		if(locationPoint.Z != CurrentKingdomId)
			return;
      KingdomData kingdom;
      if(!CoreBase.Game.KingdomManager.KingdomsById.TryGetValue(locationPoint.Z, out kingdom))
         return;
		Point blockPoint = new Point();
		blockPoint.X = locationPoint.X / 4;
		blockPoint.Y = locationPoint.Y / 8;
		blockPoint.Z = locationPoint.Z;

		KingdomBlock block;
		if (!_activeBlocks.TryGetValue(blockPoint, out block))
			return;

		block.SetLocation(new Vector2(locationPoint.X % 4, locationPoint.Y % 8), location);
		//ставим в очередь на обновление декора изменившуюся точку
		_blocksToUpdateDecor.Add(new Point(blockPoint));

		if (locationPoint.X % 4 > 1)
		{
			Point newPoint = new Point(blockPoint);
			newPoint.X++;
			if (newPoint.X < 128)
				_blocksToUpdateDecor.Add(new Point(newPoint));
			//right top
			if(locationPoint.Y % 8 < 2)
			{
				//top
				newPoint.Y--;
				if (newPoint.Y >= 0)
					_blocksToUpdateDecor.Add(new Point(newPoint));
			}
		}
		
		if (locationPoint.X % 4 < 2)
		{
			
			Point newPoint = new Point(blockPoint);
			newPoint.X--;
			if (newPoint.X >= 0)
				_blocksToUpdateDecor.Add(new Point(newPoint));
			//left top
			if (locationPoint.Y % 8 < 2)
			{
				//top
				newPoint.Y--;
				if (newPoint.Y >= 0)
					_blocksToUpdateDecor.Add(new Point(newPoint));
			}
		}

		if (locationPoint.Y % 8 < 2)
		{
			Point newPoint = new Point(blockPoint);
			//top
			newPoint.Y--;
			if (newPoint.Y >= 0)
				_blocksToUpdateDecor.Add(new Point(newPoint));
		}

		if (_delayedDecorUpdate == null)
			_delayedDecorUpdate = StartCoroutine(UpdateDecorVisibility());
	}

	/// <summary>
	/// Batch form of OnLocationReceived. Entries for other kingdoms, unknown kingdoms or off-screen
	/// blocks are skipped individually, and the decor pass is started once at the end.
	/// </summary>
	private void OnLocationsReceived(Dictionary<Point, LocationData> locations)
	{
		if (!gameObject.activeSelf)
			return;
		// Reused only as a lookup key. Everything added to the queue is a fresh copy, so later
		// iterations cannot change points that are already queued.
		Point blockPoint = new Point();
		foreach (var kv in locations)
		{
			if(kv.Key.Z != CurrentKingdomId)
				continue;
			KingdomData kingdom;
			if(!CoreBase.Game.KingdomManager.KingdomsById.TryGetValue(kv.Key.Z, out kingdom))
				continue;

			blockPoint.X = kv.Key.X / 4;
			blockPoint.Y = kv.Key.Y / 8;
			blockPoint.Z = kv.Key.Z;

			KingdomBlock block;
			if(!_activeBlocks.TryGetValue(blockPoint, out block))
				continue;
			
			block.SetLocation(new Vector2(kv.Key.X % 4, kv.Key.Y % 8), kv.Value);
			//ставим в очередь на обновление декора изменившуюся точку
			_blocksToUpdateDecor.Add(new Point(blockPoint));

			if (kv.Key.X % 4 > 1)
			{
				Point newPoint = new Point(blockPoint);
				newPoint.X++;
				if (newPoint.X < 128)
					_blocksToUpdateDecor.Add(new Point(newPoint));
				//right top
				if(kv.Key.Y % 8 < 2)
				{
					//top
					newPoint.Y--;
					if (newPoint.Y >= 0)
						_blocksToUpdateDecor.Add(new Point(newPoint));
				}
			}
			
			if (kv.Key.X % 4 < 2)
			{
				
				Point newPoint = new Point(blockPoint);
				newPoint.X--;
				if (newPoint.X >= 0)
					_blocksToUpdateDecor.Add(new Point(newPoint));
				//left top
				if (kv.Key.Y % 8 < 2)
				{
					//top
					newPoint.Y--;
					if (newPoint.Y >= 0)
						_blocksToUpdateDecor.Add(new Point(newPoint));
				}
			}

			if (kv.Key.Y % 8 < 2)
			{
				Point newPoint = new Point(blockPoint);
				//top
				newPoint.Y--;
				if (newPoint.Y >= 0)
					_blocksToUpdateDecor.Add(new Point(newPoint));
			}
		}
		if (_delayedDecorUpdate == null)
			_delayedDecorUpdate = StartCoroutine(UpdateDecorVisibility());
	}

	/// <summary>
	/// Applies perspective camera settings and then jumps to TargetLocationPoint. This is why a
	/// target stored before activation is shown on entry.
	/// </summary>
	private void UpdateCameraSettings()
	{
		CameraHelper.Instance.SetOrthographic(false);
		CameraHelper.Instance.SetFieldOfView(FieldOfView);
		CameraHelper.Instance.SetAngle(CameraAngle);
		ShowLocationInternal(TargetLocationPoint);
	}

	//здесь сабскрайбиться на сектора
	private void UpdateCameraPoints(bool force = false)
	{
		// Casts the four corners and the centre of the viewport onto the map plane. A ray that
		// misses the plane contributes the origin.
		Vector3[] rect = new Vector3[5];

		for (int i = 0; i < 5; i++)
		{
			Ray ray = Camera.main.ViewportPointToRay(_viewPortPoints[i]);

			Vector3 hitPoint = Vector3.zero;
			float dist = 0;
			if (plane.Raycast(ray, out dist))
			{
				hitPoint = ray.GetPoint(dist);
			}
			rect[i] = hitPoint;
		}

		Rect lastVisibleRect = VisibleRect;
		CalcVisibleRect(rect);

		// Rebuilding is costly, so it happens only when the integer block range changes or the
		// caller forces it, for example after a jump or after crossing a block boundary.
		if (force || lastVisibleRect.xMin != VisibleRect.xMin
							|| lastVisibleRect.xMax != VisibleRect.xMax
							|| lastVisibleRect.yMin != VisibleRect.yMin
							|| lastVisibleRect.yMax != VisibleRect.yMax)
		{
			UpdateMap();
			RebuildUserMarches(true);
			UpdateEnemyMarchesPosition();
			// Restarting the coroutine on each change delays the server subscription until
			// scrolling settles.
			if (_subscribeCoroutine != null)
				StopCoroutine(_subscribeCoroutine);
			_subscribeCoroutine = StartCoroutine(Subscribe());
		}
	}

	//эта кароутина ждёт, пока видимые блоки проинициализируются, а потом 
	//составляет список видимых и отправляет его менеджеру районов
	//там он сравнивается с подписанными блоками и начинаются подписки-отписки
	private Coroutine _subscribeCoroutine;
	/// <summary>
	/// Waits 20 frames, then sends the set of visible sectors of known kingdoms to the kingdom
	/// manager for subscription and a server fetch, and drops enemy marches so they are rebuilt
	/// from fresh data.
	/// </summary>
	private IEnumerator Subscribe()
	{
		int y = 0;
		while (y < 20)
		{
			yield return null;
			y++;
		}


		List<Point> visiblePoints = new List<Point>();
		foreach (var block in _activeBlocks)
		{
			KingdomData kingdom;
			if (!CoreBase.Game.KingdomManager.KingdomsById.TryGetValue(block.Value.KingdomId, out kingdom))
				continue;
			visiblePoints.Add(new Point(block.Value.SX, block.Value.SY, block.Value.KingdomId));
		}

		CoreBase.Game.KingdomManager.SubscribeSectors(visiblePoints);
		CoreBase.Game.KingdomManager.RequestKingdomSectorsFromServer(visiblePoints);
		CoreBase.Game.MarchManager.ClearEnemyMarches();
		_subscribeCoroutine = null;
	}

	/// <summary>
	/// Turns the corner hits into whole-block offsets from the centre. For example, with the centre
	/// at x = 0 and corners spanning -3..3, xMin = floor(0 - 3) = -3 and xMax = ceil(0 + 3) = 3.
	/// Rounding outward keeps partly visible blocks included.
	/// </summary>
	private void CalcVisibleRect(Vector3[] rect)
	{
		float minX = Mathf.Min(new float[] { rect[0].x, rect[1].x, rect[2].x, rect[3].x });
		float maxX = Mathf.Max(new float[] { rect[0].x, rect[1].x, rect[2].x, rect[3].x });
		float minY = Mathf.Min(new float[] { rect[0].y, rect[1].y, rect[2].y, rect[3].y });
		float maxY = Mathf.Max(new float[] { rect[0].y, rect[1].y, rect[2].y, rect[3].y });

		VisibleRect.xMin = Mathf.FloorToInt(rect[4].x - maxX);
		VisibleRect.xMax = Mathf.CeilToInt(rect[4].x - minX);

		VisibleRect.yMin = Mathf.FloorToInt(rect[4].y - maxY);
		VisibleRect.yMax = Mathf.CeilToInt(rect[4].y - minY);
	}

	/// <summary>
	/// Rebuilds the active block set for the current VisibleRect and Offset. Blocks that stay
	/// visible are moved. Leftover blocks are reused before pooled or new ones. Surplus blocks are
	/// pooled or destroyed, and sectors for newly initialized blocks are requested from the cache.
	/// </summary>
	private void UpdateMap() //ондейт блоков
	{
		
		if (BlockTransform == null)
			return;
		if (KingdomBlockPrefab == null)
			return;
		Dictionary<Point, KingdomBlock> blocksToMove = new Dictionary<Point, KingdomBlock>();
		List<Point> points = new List<Point>();
		List<Vector2> xy = new List<Vector2>();
		// Moves every block that stays visible out of _activeBlocks into blocksToMove, so whatever
		// remains afterwards is no longer needed.
		CheckExsistingsBlocks(blocksToMove, points, xy);
		List<KingdomBlock> blocksToCache = new List<KingdomBlock>(_activeBlocks.Values);
		//запрос секторов, которых нет в кэше
		List<Point> blocksToRequest = new List<Point>();
		// A fresh dictionary is built because CreateMissingBlocks adds every visible point back
		// in.
		_activeBlocks = new Dictionary<Point, KingdomBlock>();
		CreateMissingBlocks(blocksToCache, blocksToMove, blocksToRequest, points, xy);
		// Blocks not reused by CreateMissingBlocks are parked inactive in the pool up to 128
		// entries. Any beyond that are destroyed.
		for (int i = 0; i < blocksToCache.Count; i++)
		{
			if (_blocksPool.Count < 128)
			{
				blocksToCache[i].gameObject.SetActive(false);
				_blocksPool.Push(blocksToCache[i]);
			}
			else
				Destroy(blocksToCache[i].gameObject);
		}
		if(blocksToRequest.Count > 0)
			CoreBase.Game.KingdomManager.RequestKingdomSectorsFromCache(blocksToRequest);

		// Asset unloading is delayed 5 seconds and retried for as long as a panel is visible or
		// opening.
		Helper.Wait(5f, UnloadUnusedAssetsHandler, "UnloadMapAssets");
	}

	private void UnloadUnusedAssetsHandler()
	{
		if (PanelManager.Instance.IsAnyPanelVisible || PanelManager.Instance.IsPanelOpening)
		{
			Helper.Wait(5f, UnloadUnusedAssetsHandler, "UnloadMapAssets");
		}
		else
		{
			CoreBase.UnloadUnusedAssets();
		}
	}

	/// <summary>
	/// Syncs march views with the marches of all the user's cities. Marches of type WorldEvent and
	/// GetReturn are never shown and fall through to removal. New views are placed by kingdom,
	/// while existing views move only when reposition is true.
	/// </summary>
	private void RebuildUserMarches(bool reposition)
	{
		if(CoreBase.Game.User == null)
			return;
		// Starts with every shown id. Ids still in the set after the loop belong to marches that
		// no longer exist and are returned to the pool.
		HashSet<string> marchesToClear = new HashSet<string>(_activeMarches.Keys);
		foreach(var cityData in CoreBase.Game.User.Cities)
		{
			foreach (var marchData in cityData.Value.March)
			{
				if(marchData.Value.Type == MarchType.WorldEvent
					|| marchData.Value.Type == MarchType.GetReturn )
					continue;
				marchesToClear.Remove(marchData.Key);
				MarchView marchView = null;
				if(!_activeMarches.TryGetValue(marchData.Key, out marchView))
				{
					marchView = _marchesPool.Pop();
					Point kingdomPoint = CoreBase.Game.KingdomManager.KingdomsById[marchData.Value.Location.Point.Z].Point;
					marchView.transform.localScale = Vector3.one;
					// Each kingdom step away from CurrentKingdom shifts the view by 512 units. For
					// example, a march in the kingdom one to the right lands at x = 512.
					marchView.transform.localPosition = new Vector3(
						(kingdomPoint.X - CurrentKingdom.X) * 512f,
						(kingdomPoint.Y - CurrentKingdom.Y) * 512f);
					_activeMarches.Add(marchData.Key, marchView);
				}
				else if(reposition)
				{
						Point kingdomPoint = CoreBase.Game.KingdomManager.KingdomsById[marchData.Value.Location.Point.Z].Point;
						marchView.transform.localPosition = new Vector3(
							(kingdomPoint.X - CurrentKingdom.X) * 512f,
							(kingdomPoint.Y - CurrentKingdom.Y) * 512f);
				}
				
				marchView.Init(marchData.Value.GetViewData());
			}
		}
		if (MarchesContainer != null)
		{
			// Moves the container opposite to the scroll, rounded to whole blocks, so marches stay
			// aligned with the block grid.
			Vector3 reminder = Offset;
			reminder.x = Mathf.Ceil(-reminder.x);
			reminder.y = Mathf.Floor(reminder.y);
			MarchesContainer.transform.localPosition = reminder;
		}
		foreach (var key in marchesToClear)
		{
			MarchView mv = null;
			if(_activeMarches.TryGetValue(key, out mv))
			{
				_activeMarches.Remove(key);
				_marchesPool.Push(mv);
			}
		}
	}

	/// <summary>
	/// For each visible point, it takes a moved block if there is one, otherwise a leftover active
	/// block, otherwise a pooled block (which must be re-enabled), and otherwise it instantiates
	/// the prefab. Each block is placed at its relative grid cell.
	/// </summary>
	private void CreateMissingBlocks(List<KingdomBlock> blocksToCache, Dictionary<Point, KingdomBlock> blocksToMove, List<Point> blocksToRequest, List<Point> points, List<Vector2> xy)
	{
		for (int i = 0; i < points.Count; i++)
		{
			Point p = points[i];
			bool activate = false;
			KingdomBlock block;
			if (!blocksToMove.TryGetValue(p, out block))
			{
				if (blocksToCache.Count > 0)
				{
					block = blocksToCache[0];
					blocksToCache.RemoveAt(0);
					block.Clear();
				}
				else if (_blocksPool.Count > 0)
				{
					block = _blocksPool.Pop();
					block.Clear();
					activate = true;
				}
				else
				{
					GameObject go = Instantiate(KingdomBlockPrefab);
					block = go.GetComponent<KingdomBlock>();
					go.transform.SetParent(BlockTransform);

				}
				// Points outside the 0..127 block range get an empty block in kingdom 0 with no
				// skin, and no sector data is requested for them.
				if (p.X < 0 || p.X > 127 || p.Y < 0 || p.Y > 127)
				{
					block.Init(p.X, p.Y, 0, null);
				}
				else
				{
					block.Init(p.X, p.Y, CurrentKingdomId, CurrentKingdomSkin);
					blocksToRequest.Add(new Point(p.X, p.Y, CurrentKingdomId));
				}
			}
			// The relative row y goes to negative local y, so rows grow downward on screen.
			block.transform.localPosition = new Vector3(xy[i].x, -xy[i].y, 0f);
			if (activate)
				block.gameObject.SetActive(true);
			_activeBlocks.Add(p, block);
		}
	}

	/// <summary>
	/// Walks the visible relative range and converts each cell to an absolute block by adding the
	/// integer part of Offset. For example, range -3..3 with Offset.x = 2.625 gives block columns
	/// -1..5.
	/// </summary>
	private void CheckExsistingsBlocks(Dictionary<Point, KingdomBlock> blocksToMove, List<Point> points, List<Vector2> xy)
	{
		for (float x = VisibleRect.xMin; x <= VisibleRect.xMax; x++)
		{
			for (float y = VisibleRect.yMin; y <= VisibleRect.yMax; y++)
			{
				Point p = new Point();
				int xx = Mathf.RoundToInt(x) + Mathf.FloorToInt(Offset.x);
				int yy = Mathf.RoundToInt(y) + Mathf.FloorToInt(Offset.y);
				p.X = xx;
				p.Y = yy;

				p.Z = CurrentKingdomId;

				KingdomBlock existingBlock;
				if (_activeBlocks.TryGetValue(p, out existingBlock))
				{
					blocksToMove.Add(p, existingBlock);
					_activeBlocks.Remove(p);
				}
				points.Add(p);
				xy.Add(new Vector2(x, y));
			}
		}
	}

	/// <summary>
	/// Pans a step toward marchOffset using SmoothDamp. The caller repeats the call over frames to
	/// glide. p only selects the kingdom check, and Z = 0 means the current city's kingdom.
	/// </summary>
	public void LookAtPoint(Point p, Vector3 marchOffset, float time)
	{
		if(this == null || !gameObject.activeSelf)
			return;
		KingdomData kingdom = null;
		if (p.Z == 0)
			p.Z = CoreBase.Game.User.CurrentCity.KingdomId;
		if(!CoreBase.Game.KingdomManager.KingdomsById.TryGetValue(p.Z, out kingdom))
			return;

		// marchOffset is in location-sized units with y pointing down, so dividing by 4 and
		// negating y converts it into Offset's block units.
		Vector3 targetLookAtPoint = new Vector3(marchOffset.x / 4, -marchOffset.y / 4);

		Vector3 lookAtPoint = Vector3.SmoothDamp(Offset, targetLookAtPoint,
										   ref currentCameraLookAtSpeed, time);
		// Clamped to the same 0..128 range as scrolling, so the glide stops at the map edge.
		if (lookAtPoint.x < 0)
			lookAtPoint.x = 0;
		else if (lookAtPoint.x > 128f)
			lookAtPoint.x = 128f;

		if (lookAtPoint.y < 0)
			lookAtPoint.y = 0;
		else if (lookAtPoint.y > 128f)
			lookAtPoint.y = 128f;

		CheckPositionChanged(lookAtPoint);
		
		// Crossing a whole-block boundary forces a rebuild. Movement within a block only shifts
		// the camera.
		if (Mathf.FloorToInt(Offset.x) != Mathf.FloorToInt(lookAtPoint.x)
		    || Mathf.FloorToInt(Offset.y) != Mathf.FloorToInt(lookAtPoint.y))
		{
			Offset = lookAtPoint;
			UpdateCameraPoints(true);
		}
		else
		{
			Offset = lookAtPoint;
		}

		// The camera receives only the fractional part of Offset, with y flipped to match the
		// block layout.
		Vector3 camPositionOffset = Offset;
		camPositionOffset.x %= 1;
		camPositionOffset.y %= 1;

		camPositionOffset.y = -camPositionOffset.y;

		CameraHelper.Instance.SetPosition(camPositionOffset);
	}

	private Coroutine currentTutorialCoroutine;

	/// <summary>
	/// Stops all march tracking and restarts the tutorial glide, so only one runs at a time.
	/// </summary>
	public void ShowLocationTutorial(Point start, Point end) {
		ToggleOffMarchTracking();
		if (currentTutorialCoroutine != null)
			StopCoroutine(currentTutorialCoroutine);
		currentTutorialCoroutine = StartCoroutine(ShowLocationTutorialCoroutine(start, end));
	}

	/// <summary>
	/// After a 2 second pause, glides toward end until Offset is within 0.025 of the target, then
	/// snaps to the location and raises TutorialLocationShowed. The zoom and scroll handlers check
	/// currentTutorialCoroutine and ignore input while it runs.
	/// </summary>
	private IEnumerator ShowLocationTutorialCoroutine(Point start, Point end)
	{
		yield return null;
		Vector3 endPosition = end.Vector2();
		// endPosition is built so that LookAtPoint's own conversion lands on the same targetOffset
		// the loop measures against. Even rows shift half a location right, as in
		// ShowLocationCoroutine.
		endPosition.y = -endPosition.y / 2;
		if (end.Y % 2 == 0)
			endPosition.x += .5f;
		Vector3 targetOffset = new Vector3(endPosition.x / 4, -endPosition.y / 4);
		bool stop = false;
		yield return new WaitForSeconds(2f);
		while (!stop)
		{
			float dist = (targetOffset - Offset).magnitude;
			if (dist < 0.025f)
				stop = true;
			
			LookAtPoint(start, endPosition, 2f);
			yield return null;
		}
		currentTutorialCoroutine = null;
		ShowLocationInternal(end);
		if (TutorialLocationShowed != null)
			TutorialLocationShowed(end);
	}

    /// <summary>
    /// Returns a location's position in block units relative to the current Offset, or zero if the
    /// location is in another kingdom. Even rows get the half-location shift.
    /// </summary>
    public Vector2 GetCoords(Point p) {
        if (p.Z != CurrentKingdomId)
            return	Vector2.zero;
        Vector2 xy = new Vector2(p.X, p.Y);
        
        if (p.Y % 2 == 0)
            xy.x += .5f;
        return (Vector2)new Vector3() { x = xy.x / 4, y = xy.y / 8 } - (Vector2)Offset;
    }

    /// <summary>
    /// If the world map is already shown, jumps at once. Otherwise it stores the target and
    /// switches the GUI to the world, where SetActiveState picks up TargetLocationPoint.
    /// </summary>
    public static void ShowLocation(Point point)
    {
	    ToggleOffMarchTracking();
        if(CoreBase.GuiManager.CurrentLocation == GUILocationType.World)
            Instance.ShowLocationInternal(point);
        else
        {
            Instance.TargetLocationPoint = point;
            CoreBase.GuiManager.ChangeLocation(GUILocationType.World);
        }
    }
	/// <summary>
	/// Safe to call before Init because it does nothing while Instance is null.
	/// </summary>
	public static void ToggleOffMarchTracking()
	{
		if(Instance == null)
			return;
		foreach(var dd in Instance._activeMarches)
		{
			dd.Value.Tracking = false;
		}
		foreach(var dd in Instance._activeEnemyMarches)
		{
			dd.Value.Tracking = false;
		}
	}

	/// <summary>
	/// The middle of the 0..511 by 0..1023 range that ShowLocationCoroutine clamps to. Z = 0 is
	/// resolved to a real kingdom before use.
	/// </summary>
	public Point TargetLocationPoint = new Point(256, 512, 0);

	/// <summary>
	/// Resolves a target point and starts the jump. A null point means the current city. Z = -1
	/// means the city's kingdom, and Z = 0 means the current kingdom, or the city's kingdom if no
	/// kingdom is set yet.
	/// </summary>
	private void ShowLocationInternal(Point p)
	{
		// Goes fullscreen automatically unless the user toggled fullscreen themselves.
		if (AutomaticPanelHide && !Ngui.gui.UpPanel.FullscreenBtnClicked)
		{
			_forcedFullscreen = true;
			ResetFullscreen(true, false);
		}

		// If the view is hidden or the game has not started, only the cloud transition is finished
		// so the view switch is not left pending.
		if (!this.gameObject.activeInHierarchy || !CoreBase.Game.IsStarted)
		{
			StartCoroutine(HideCloudsCoroutine()); //Если плагин не готов, обрубаем тут
			return;
		}

		TargetLocationPoint = p ?? CoreBase.Game.User.CurrentCity.Point;
		if (TargetLocationPoint.Z == -1)
			TargetLocationPoint.Z = CoreBase.Game.User.CurrentCity.KingdomId;
		if (TargetLocationPoint.Z == 0)
			TargetLocationPoint.Z = CurrentKingdomId != 0 ? CurrentKingdomId : CoreBase.Game.User.CurrentCity.KingdomId;

		// The shadow is shown only while viewing a kingdom other than the one the user's city is
		// in.
		if (shadow != null)
        {
			shadow.SetActive(TargetLocationPoint.Z != CoreBase.Game.User.CurrentCity.KingdomId);
        }

        StartCoroutine(ShowLocationCoroutine());
	}

	/// <summary>
	/// When the kingdom changes, or a cloud transition is running, it switches kingdoms behind the
	/// clouds and preloads resources. It then clamps the target, converts it to Offset and forces a
	/// map rebuild.
	/// </summary>
	private IEnumerator ShowLocationCoroutine()
	{
		if (TargetLocationPoint.Z == -1)
			TargetLocationPoint.Z = CoreBase.Game.User.CurrentCity.KingdomId;
		if (TargetLocationPoint.Z == 0)
			TargetLocationPoint.Z = CurrentKingdomId != 0 ? CurrentKingdomId : CoreBase.Game.User.CurrentCity.KingdomId;

		if (TargetLocationPoint.Z != CurrentKingdomId || Ngui.gui.Common.ChangeScreenState > 0)
		{
			CurrentKingdomId = TargetLocationPoint.Z;
			CurrentKingdom = CoreBase.Game.KingdomManager.KingdomsById[CurrentKingdomId].Point;
			if (KingdomChanged != null)
				KingdomChanged(CurrentKingdomId);
			// Clouds are started only if none are running. The 0.8 second wait lets them cover the
			// screen before the content changes.
			if (Ngui.gui.Common.ChangeScreenState == 0)
			{
				Ngui.gui.Common.ChangeScreenState = CloudsState.Hide;
				yield return new WaitForSeconds(0.8f);
			}
			// Steps through the nested preload enumerators one frame at a time and aborts cleanly
			// if the game stops partway through.
			IEnumerator enumerator = Helper.EnumerateRecursively(KingdomHelper.PreloadResources());
			while (enumerator.MoveNext())
			{
				if (!CoreBase.Game.IsStarted)
				{
					StartCoroutine(HideCloudsCoroutine());
					yield break;
				}
				yield return enumerator.Current;
			}
			CurrentKingdomSkin = KingdomHelper.GetKingdom(CurrentKingdomId);
		}

		if (TargetLocationPoint.X < 0)
			TargetLocationPoint.X = 0;
		else if (TargetLocationPoint.X > 511)
			TargetLocationPoint.X = 511;
		if (TargetLocationPoint.Y < 0)
			TargetLocationPoint.Y = 0;
		else if (TargetLocationPoint.Y > 1023)
			TargetLocationPoint.Y = 1023;

		// For example, target (10,16) is on an even row, so x becomes 10.5. Offset becomes (2.625,
		// 2) and the camera shift becomes (2.5/4, -0/8) = (0.625, 0).
		Vector2 xy = new Vector2(TargetLocationPoint.X, TargetLocationPoint.Y);
		if (TargetLocationPoint.Y % 2 == 0)
			xy.x += 0.5f;
		Offset.x = xy.x / 4;
		Offset.y = xy.y / 8;
		var offsetDelta = new Vector2((xy.x % 4) / 4, -(xy.y % 8) / 8);

		CameraHelper.Instance.SetPosition(offsetDelta);

		if (PositionChanged != null)
			PositionChanged(TargetLocationPoint);

		// Forced because Offset jumped directly without going through the boundary checks.
		UpdateCameraPoints(true);

		StartCoroutine(HideCloudsCoroutine());
	}

	/// <summary>
	/// If clouds are up, reveals the map in timed steps. In every case it clears
	/// ViewSwitcher.IsSwitching.
	/// </summary>
	private IEnumerator HideCloudsCoroutine()
	{
		if (Ngui.gui.Common.ChangeScreenState > 0)
		{
			yield return new WaitForSeconds(0.2f);
			Ngui.gui.Common.ChangeScreenState = CloudsState.Show;
			yield return new WaitForSeconds(0.7f);
			Ngui.gui.Common.ChangeScreenState = CloudsState.None;
		}
		ViewSwitcher.Instance.IsSwitching = false;
	}

	/// <summary>
	/// A click first tries to hit a march collider, which toggles that march's tracking and turns
	/// off tracking on the other user marches. Otherwise it converts the map point into a block and
	/// a slot and calls OnClick on that slot's location.
	/// </summary>
	private void InputControllerClickEvent(Vector3 position)
	{
		ResetFullscreen();
		currentCameraLookAtSpeed = Vector3.zero;

		Ray ray =  Camera.main.ScreenPointToRay(position);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit))
		{
			if (hit.rigidbody != null)
			{
				MarchView view = hit.rigidbody.GetComponent<MarchView>();
				if (view != null)
				{
					foreach(var march in _activeMarches)
					{
						if(march.Value == view)
							continue;
						march.Value.Tracking = false;
					}
					view.Tracking = !view.Tracking;
					return;
				}
				

			}
		}

		float dist = 0;
		if (!plane.Raycast(ray, out dist))
			return;
		Vector3 pointToCheck = ray.GetPoint(dist);
		// The y axis is flipped so block rows count downward, matching the layout in
		// CreateMissingBlocks.
		pointToCheck.y = -pointToCheck.y;
		Vector3 floorPoint = pointToCheck;
		// The fraction within the block is scaled by 8 and rotated 45 degrees, mapping the
		// diamond-shaped location cells onto a square lattice.
		float offsetX = floorPoint.x - Mathf.Floor(floorPoint.x);
		float offsetY = floorPoint.y - Mathf.Floor(floorPoint.y);

        offsetX *= 8f;
        offsetY *= 8f;

        Vector2 rotated = Vector2.zero;
        // For example, fractions (0.5,0.5) scale to (4,4) and rotate to (5.657, 0). Dividing by
        // 1.414214 and flooring gives (4,0). The row is then 4 - 0 = 4 and the column is floor(0 +
        // 2) = 2, so the slot is (2,4).
        rotated.x = Mathf.Cos(Mathf.Deg2Rad * 45) * offsetX + Mathf.Sin(Mathf.Deg2Rad * 45) * offsetY;
        rotated.y = Mathf.Cos(Mathf.Deg2Rad * 45) * offsetX - Mathf.Sin(Mathf.Deg2Rad * 45) * offsetY;
        rotated /= 1.414214f;
		rotated.x = Mathf.Floor(rotated.x);
		rotated.y = Mathf.Floor(rotated.y);

		
		Vector2 indexPoint = Vector2.zero;
		indexPoint.y = Mathf.Floor(rotated.x - rotated.y);

        indexPoint.x = Mathf.Floor(rotated.y / 2f + rotated.x / 2f + ((int)indexPoint.y % 2 == 1 ? 0.5f : 0f));
		// A column of 4 or a row of 8 belongs to the next block, so the index wraps to 0 and the
		// block coordinate is carried.
		if (indexPoint.x >= 4f)
		{
			indexPoint.x = 0;
			floorPoint.x++;
		}

		// Adding the integer part of Offset turns the block from relative to absolute.
		floorPoint.x += Mathf.Floor(Offset.x);
		floorPoint.y += Mathf.Floor(Offset.y);
		//в координаты талового объекта


		if (indexPoint.y >= 8f)
		{
			indexPoint.y = 0;
			floorPoint.y++;
		}

		if (floorPoint.x < 0 ||
			floorPoint.x > 128f ||
	        floorPoint.y < 0 ||
	        floorPoint.y > 128f)
			return;
		Point key = new Point(Mathf.FloorToInt(floorPoint.x), Mathf.FloorToInt(floorPoint.y), CurrentKingdomId);
		KingdomBlock block = null;
		_activeBlocks.TryGetValue(key, out block);
		if (block == null)
			return;

		// Only a configured slot with a location is clickable. The first match handles the click.
		for (int i = 0; i < block.Config.Count; i++)
		{
			if(block.Config[i].Index != indexPoint)
				continue;
			if (block.Config[i].Location == null)
				continue;

			block.Config[i].Location.OnClick();
			break;
		}
	}

	private void InputControllerZoomEvent(float delta)
	{
		if(currentTutorialCoroutine != null)
			return;
		float prevZoom = CurrentZoom;
		// Pinch delta is a multiplier. The camera and visible rect update only if clamping leaves
		// the value changed.
		CurrentZoom = Mathf.Clamp(CurrentZoom * delta, MinimumZoom, MaximumZoom);

		if (CurrentZoom != prevZoom)
		{
			CameraHelper.Instance.CameraDistance = CurrentZoom;
			UpdateCameraPoints();
		}
	}

   /// <summary>
   /// Remembers across a drag that fullscreen had been forced before it started, so the drag end
   /// can restore the forced state.
   /// </summary>
   private bool _dragEndClicked;
	/// <summary>
	/// Restarts the delayed fullscreen reset when a drag ends and hides the grid overlay.
	/// </summary>
	private void InputControllerDragEndEvent()
	{
		if (_dragEndClicked)
		{
			_dragEndClicked = false;
			_forcedFullscreen = true;
		}

		ResetFullscreen(true, false);
		Grid.Hide();
	}

	/// <summary>
	/// Stops tracking, cancels any pending fullscreen reset and shows the grid during the drag.
	/// </summary>
	private void InputControllerDragStartEvent()
	{
		ToggleOffMarchTracking();
		if (_forcedFullscreen)
		{
			_dragEndClicked = true;
		}
		_forcedFullscreen = false;
		ResetFullscreen(false, false);
		Grid.Show();
	}

	/// <summary>
	/// Scrolling is ignored during the tutorial glide or while any march is tracked.
	/// </summary>
	private void InputControllerScrollEvent(Vector3 delta, Vector3 pixelDelta)
	{
		if(currentTutorialCoroutine != null)
			return;

		foreach (var march in _activeMarches)
			if (march.Value.Tracking)
				return;

		foreach (var march in _activeEnemyMarches)
			if (march.Value.Tracking)
				return;

		_offsetScroll.x += delta.x;
		_offsetScroll.y += delta.y;
		if (Math.Abs(_offsetScroll.x) >= ScrollCeilsOffsetX / 4 || Math.Abs(_offsetScroll.y) >= ScrollCeilsOffsetY / 4)
		{
			// Past the threshold, automatic hide switches to fullscreen and marks it as forced so
			// it can be undone later.
			if (!Ngui.gui.UpPanel.IsFullscreen && AutomaticPanelHide)
			{
				_forcedFullscreen = true;
				Ngui.gui.UpPanel.TurnFullscreenOnOff(false, false, false, true);
			}
		}

		// x is subtracted and y added, so the map follows the finger. The result is clamped to
		// 0..128.
		Vector3 newOffset = Offset;
		newOffset.x -= delta.x;
		newOffset.y += delta.y;

		if (newOffset.x < 0)
			newOffset.x = 0;
		else if (newOffset.x > 128f)
			newOffset.x = 128f;

		if (newOffset.y < 0)
			newOffset.y = 0;
		else if (newOffset.y > 128f)
			newOffset.y = 128f;

		CheckPositionChanged(newOffset);


		if (Mathf.FloorToInt(Offset.x) != Mathf.FloorToInt(newOffset.x)
		    || Mathf.FloorToInt(Offset.y) != Mathf.FloorToInt(newOffset.y))
		{
			Offset = newOffset;
			UpdateCameraPoints(true);
		}
		else
			Offset = newOffset;

		Vector3 camPositionOffset = Offset;
		camPositionOffset.x %= 1;
		camPositionOffset.y %= 1;

		camPositionOffset.y = -camPositionOffset.y;

		CameraHelper.Instance.SetPosition(camPositionOffset);
	}

	/// <summary>
	/// Raises PositionChanged with Z = 0 when the location cell under the centre changes. Offset is
	/// scaled back to location units, for example (2.6, 1.0) becomes cell (10, 8).
	/// </summary>
	private void CheckPositionChanged(Vector3 newOffset)
	{
		Vector3 currentPos = this.Offset;
		Vector3 newPos = newOffset;
		currentPos.x *= 4f;
		newPos.x *= 4f;
		currentPos.y *= 8f;
		newPos.y *= 8f;

		if (Mathf.FloorToInt(currentPos.x) != Mathf.FloorToInt(newPos.x)
		    || Mathf.FloorToInt(currentPos.y) != Mathf.FloorToInt(newPos.y))
		{
			if (PositionChanged != null)
				PositionChanged(new Point(Mathf.FloorToInt(newPos.x), Mathf.FloorToInt(newPos.y), 0));
		}
	}

	/// <summary>
	/// Add replaces the whole enemy set. Update reinitializes views that are already shown, and
	/// Remove returns views to the pool. Ids that are not shown are ignored.
	/// </summary>
	private void MarchManager_EnemyMarchesChanged(UpdateTypes type, List<EnemyMarchData> data)
	{
		switch (type)
		{
			case UpdateTypes.Add:
				RebuildEnemyMarches(data);
				break;
			case UpdateTypes.Update:
				foreach (var enemyMarch in data)
				{
					MarchView mv = null;
					if(!_activeEnemyMarches.TryGetValue(enemyMarch.Id, out mv))
						continue;
					mv.Init(enemyMarch.GetViewData());
				}
				break;
			case UpdateTypes.Remove:
				foreach (var enemyMarch in data)
				{
					MarchView mv = null;
					if(!_activeEnemyMarches.TryGetValue(enemyMarch.Id, out mv))
						continue;
					_marchesPool.Push(mv);
					_activeEnemyMarches.Remove(enemyMarch.Id);
				}
				break;
		}
	}

	/// <summary>
	/// Recomputes each enemy march's kingdom shift after CurrentKingdom or the view changes.
	/// </summary>
	private void UpdateEnemyMarchesPosition()
	{
		foreach (var kv in _activeEnemyMarches)
		{
			Point kingdomPoint = CoreBase.Game.KingdomManager.KingdomsById[kv.Value.marchData.KingdomId].Point;
			kv.Value.transform.localPosition = new Vector3(
				(kingdomPoint.X - CurrentKingdom.X) * 512f,
				(kingdomPoint.Y - CurrentKingdom.Y) * 512f);
		}
	}

	/// <summary>
	/// Treats data as the complete current list. Shown ids missing from it are pooled before the
	/// remaining marches are added or refreshed.
	/// </summary>
	private void RebuildEnemyMarches(List<EnemyMarchData> data)
	{
		HashSet<string> forDelete = new HashSet<string>(_activeEnemyMarches.Keys);

		foreach (var enemyMarchData in data)
		{
			forDelete.Remove(enemyMarchData.Id);
		}

		foreach (var id in forDelete)
		{
			_marchesPool.Push(_activeEnemyMarches[id]);
			_activeEnemyMarches.Remove(id);
		}

		var watchtower = DataHelper.GetBuildingByType(BuildingType.Watchtower, 0);
		bool isWatchtower3LevelExist = watchtower != null && watchtower.Level >= 3;
		foreach (var enemyMarchData in data)
		{
			
			// Without a watchtower of level 3 or higher, attacks whose end point is one of the
			// user's cities are skipped.
			if(!isWatchtower3LevelExist && enemyMarchData.Type == MarchType.Attack)
			{
				//проверяем, не наш ли город является точкой назначения
				bool isOurCity = true;
				foreach (var x in CoreBase.Game.User.Cities)
				{
					if (x.Value.Point == enemyMarchData.EndPoint)
					{
						isOurCity = false;
						break;
					}
				}
				if(!isOurCity)
					continue;
			}
			
			MarchView mv = null;
			if (!_activeEnemyMarches.TryGetValue(enemyMarchData.Id, out mv))
			{
				mv = _marchesPool.Pop();
				Point kingdomPoint = CoreBase.Game.KingdomManager.KingdomsById[enemyMarchData.KingdomId].Point;
				mv.transform.localScale = Vector3.one;
				mv.transform.localPosition = new Vector3(
					(kingdomPoint.X - CurrentKingdom.X) * 512f,
					(kingdomPoint.Y - CurrentKingdom.Y) * 512f);
				_activeEnemyMarches.Add(enemyMarchData.Id, mv);
			}

			mv.Init(enemyMarchData.GetViewData());
		}
	}

	private void City_CityPositionChanged(int cityId, Point point)
	{
		if(this == null || !gameObject.activeSelf)
			return;
		ShowLocationInternal(point);
	}
	
	#region SkinBundleLoader
	/// <summary>
	/// Static caches outlive any single view. They hold prepared skins by path, paths currently
	/// loading, and the locations waiting for each path.
	/// </summary>
	private static Dictionary<string, PreparedSkinInfo> preparedSkins = new Dictionary<string, PreparedSkinInfo>();
	private static HashSet<string> loadingSkins = new HashSet<string>();
	//случай, когда несколько обьектов ожидает закачки одной юнити даты - использовать список здесь
	private static Dictionary<string, List<KingdomLocation>> skinWaiters = new Dictionary<string, List<KingdomLocation>>();

	/// <summary>
	/// Serves a prepared skin immediately. Otherwise it queues the requester under the path and
	/// starts a load only if one is not already in flight, so many requests cause one load.
	/// </summary>
	public void RequestSkin(KingdomLocation sender, string path)
	{
		PreparedSkinInfo info = null;
		if (preparedSkins.TryGetValue(path, out info))
		{
			sender.SkinLoadedCallback(info.SkinObject, info.ModelPath);
			return;
		}
		//если скин в предзагруженных,возвращаем его

		string copyPath = string.Copy(path);
		List<KingdomLocation> waiters = null;
		if (!skinWaiters.TryGetValue(copyPath, out waiters))
		{
			waiters = new List<KingdomLocation>();
			skinWaiters.Add(copyPath, waiters);
		}
		waiters.Add(sender);

		if (!loadingSkins.Contains(copyPath))
			LoadSkin(copyPath);
		//Если нет обьекта в префабах, закачиваем
	}

	/// <summary>
	/// Loads a prefab asynchronously and tracks it on the map loading bar. The callback drops the
	/// result if the view was destroyed. If the view is hidden it unloads the asset, unless the
	/// game is closing, and the waiters stay queued.
	/// </summary>
	private void LoadSkin(string path)
	{
		if (string.IsNullOrEmpty(path))
			return;
		Ngui.gui.KingdomMapLoadingBar.Inc();
		loadingSkins.Add(path);
		PrefabsLoader loader = Bundles.Prefabs;
		LoadWaiter<GameObject> waiter = new LoadWaiter<GameObject>();
		waiter.Preload = false;
		waiter.sender = this;
		waiter.Callback = delegate(GameObject go)
							{
								Ngui.gui.KingdomMapLoadingBar.Dec();
								loadingSkins.Remove(path);
								if (this == null)
									return;
								if (!gameObject.activeSelf)
								{
									if(!Game.ClosingGame)
										Bundles.Prefabs.UnloadAsset(path, UnloadType.Immediately);
									return;
								}
								// A fallback red cube from Resources replaces a failed load, so
								// waiters always get an object.
								if (go == null)
									go = Resources.Load<GameObject>("ViewPrefabs/GlobalMap/red_cube");
								ProcessSkin(go, path);
								loadingSkins.Remove(path);
							};
		loader.Load(waiter, path);
	}


	#endregion
	/// <summary>
	/// Reflects pending and finished requests of the "act.kns" command on the map loading bar.
	/// </summary>
	private void ClientMessageWaitingHandler(string cmd, CommandWaitingType type, int errorCode)
	{
		if(cmd != "act.kns")
			return;
		if (type == CommandWaitingType.Create)
			Ngui.gui.KingdomMapLoadingBar.Inc();
		else
			Ngui.gui.KingdomMapLoadingBar.Dec();
	}
	/// <summary>
	/// Добавляет обработанный префаб в список обработанных командой LoadSkin
	/// и передает его куда следует.
	/// </summary>
	private static void ProcessSkin(GameObject go, string path)
	{
		List<UnityEngine.Object> temps = new List<UnityEngine.Object>();

		PreparedSkinInfo info = new PreparedSkinInfo();
		info.SkinObject = go;
		info.ModelPath = path;
		info.TempObjects = temps;
		// Registers the skin before notifying, so requests made from inside a callback are served
		// from the cache. The waiter list is emptied afterwards.
		preparedSkins.Add(path, info);

		List<KingdomLocation> waiters = null;
		if (skinWaiters.TryGetValue(path, out waiters))
		{
			foreach (KingdomLocation waiter in waiters)
			{
				if(waiter == null)
					continue;

				waiter.SkinLoadedCallback(go, path);
			}
			waiters.Clear();
		}
	}

	/// <summary>
	/// Rebuilds a renderer's material with the shader of the same name found at run time and copies
	/// its properties. A positive renderQueue overrides the queue. Returns null if there is no
	/// renderer or material, or if the shader cannot be found.
	/// </summary>
	private static Material RefreshMaterialOnGO(GameObject go, int renderQueue)
	{
		if (go != null && go.GetComponent<Renderer>() != null && go.GetComponent<Renderer>().sharedMaterial != null)
		{
			Shader oldShader = go.GetComponent<Renderer>().sharedMaterial.shader;
			Shader newShader = Shader.Find(oldShader.name);
			if (newShader == null)
			{
				CoreBase.LogError("Missing shader " + oldShader.name + " on game object: " + go.name);
				return null;
			}
			Material material = new Material(newShader);
			material.CopyPropertiesFromMaterial(go.GetComponent<Renderer>().sharedMaterial);
			if (renderQueue > 0)
				material.renderQueue = renderQueue;
			go.GetComponent<Renderer>().sharedMaterial = material;
			return material;
		}
		return null;
	}

   #region logic
	/// <summary>
	/// Toggles the map. Sectors are unsubscribed before the object is disabled. The shadow is
	/// always hidden, and the fog and light follow the new state.
	/// </summary>
	public override void ChangeActiveState(bool activate)
	{
		// Drops the tutorial handle so input is unblocked after a switch.
		currentTutorialCoroutine = null;
		if (Active == activate)
			return;
		Active = activate;
		if(!Active)
			CoreBase.Game.KingdomManager.UnSubscribeSectors();
		gameObject.SetActive(activate);
		if (shadow != null)
			shadow.SetActive(false);
		if (fogPanel != null)
		{
			fogPanel.gameObject.SetActive(this.Active);
		}
		if (LightObject != null)
		{
			LightObject.gameObject.SetActive(this.Active);
		}
		if (Active)
			SetActiveState();
		else
			SetInactiveState();
	}

	/// <summary>
	/// Prepares the camera, subscribes to input, server and march events, and finally shows
	/// TargetLocationPoint through UpdateCameraSettings.
	/// </summary>
	private void SetActiveState()
	{
		KingdomHelper.ClearCache(); //Ресторит формат, после замены КВ в первоначальном виде
		LocationUIController.Panel.gameObject.SetActive(true);

		if(CoreBase.Params.UnloadGlobalMap)
			_marchesPool.Prepare(MARCH_POOL_SIZE);
		CameraHelper.Instance.SetPosition(Vector2.zero);
		CameraHelper.Instance.CameraDistance = CurrentZoom;
		if (_inputController != null)
		{
			_inputController.ScrollEvent += InputControllerScrollEvent;
			_inputController.ZoomEvent += InputControllerZoomEvent;
			_inputController.ClickEvent += InputControllerClickEvent;
			_inputController.DragStartEvent += InputControllerDragStartEvent;
			_inputController.DragEndEvent += InputControllerDragEndEvent;
		}

		CoreBase.Server.City.CityPositionChanged += City_CityPositionChanged;
		CoreBase.Game.KingdomManager.LocationsReceived += OnLocationsReceived;
		CoreBase.Game.KingdomManager.LocationReceived += OnLocationReceived;
		CoreBase.Game.KingdomManager.SectorReceived += OnSectorReceived;
		CoreBase.Game.MarchManager.QueueChanged += MarchManager_QueueChanged;
		CoreBase.Game.MarchManager.EnemyMarchesChanged += MarchManager_EnemyMarchesChanged;
		
		Server.BasePlugin.Waiting += ClientMessageWaitingHandler;
		
		UpdateCameraSettings();
	}

	/// <summary>
	/// Reverses SetActiveState. It destroys all blocks, returns marches to the pool, and clears the
	/// caches as well when the global map is unloaded.
	/// </summary>
	private void SetInactiveState()
	{
		if (_coroutine != null)
			StopCoroutine(_coroutine);
		_coroutine = null;
		_delayedDecorUpdate = null;
		Ngui.gui.KingdomMapLoadingBar.Reset();
		if (_inputController != null)
		{
			_inputController.ScrollEvent -= InputControllerScrollEvent;
			_inputController.ZoomEvent -= InputControllerZoomEvent;
			_inputController.ClickEvent -= InputControllerClickEvent;
			_inputController.DragStartEvent -= InputControllerDragStartEvent;
			_inputController.DragEndEvent -= InputControllerDragEndEvent;
		}
		CoreBase.Server.City.CityPositionChanged -= City_CityPositionChanged;
		CoreBase.Game.KingdomManager.SectorReceived -= OnSectorReceived;
		CoreBase.Game.KingdomManager.LocationsReceived -= OnLocationsReceived;
		CoreBase.Game.KingdomManager.LocationReceived -= OnLocationReceived;		
		CoreBase.Game.MarchManager.QueueChanged -= MarchManager_QueueChanged;
		CoreBase.Game.MarchManager.EnemyMarchesChanged -= MarchManager_EnemyMarchesChanged;

		Server.BasePlugin.Waiting -= ClientMessageWaitingHandler;
		
		// Setting an inverted infinite rect guarantees that the next UpdateCameraPoints sees a
		// change and rebuilds.
		VisibleRect.xMin = VisibleRect.yMin = float.PositiveInfinity;
		VisibleRect.xMax = VisibleRect.yMax = Single.NegativeInfinity;

		foreach (var block in _activeBlocks)
		{
			block.Value.Clear();
		}
		foreach (var block in _blocksPool)
		{
			block.Clear();
		}

		// Blocks are cleared before being destroyed, so their locations are released first.
		KingdomLocation.Clear();
		//Destroy all childs

		foreach (var block in _blocksPool)
		{
			Destroy(block.gameObject);
		}
		foreach (var kv in _activeBlocks)
		{
			Destroy(kv.Value.gameObject);
		}
		_blocksPool.Clear();
		_activeBlocks.Clear();

		foreach (var kv in _activeMarches)
		{
			_marchesPool.Push(kv.Value);
		}
		foreach (var kv in _activeEnemyMarches)
		{
			_marchesPool.Push(kv.Value);
		}
		_activeMarches.Clear();
		_activeEnemyMarches.Clear();
		
		// When the map is kept loaded, the march pool and the caches stay warm for the next visit.
		if(!CoreBase.Params.UnloadGlobalMap)
			return;
		_marchesPool.Clear();
		

		KingdomBlock.ClearCache();
		AtlasHelper.ClearCache();
		KingdomHelper.ClearCache();
		if (CoreBase.Game != null && CoreBase.Game.KingdomManager != null)
			CoreBase.Game.KingdomManager.ClearCache();
	}

	#endregion
	/// <summary>
	/// Handle of the pending delayed fullscreen reset. Only one such reset exists at a time.
	/// </summary>
	private Coroutine	_coroutine;

    /// <summary>
    /// Reports false unconditionally to the base view. This view runs its own cloud transition in
    /// HideCloudsCoroutine.
    /// </summary>
    public override bool HideClouds
    {
        get
        {
            return false;
        }
    }

	/// <summary>
	/// Always cancels a pending reset first. With withTimer it schedules a reset after
	/// AnimationResetDelay. Otherwise it leaves fullscreen only if it was forced by this view or by
	/// the caller.
	/// </summary>
	private void ResetFullscreen(bool withTimer = false, bool forced = false)
	{
		if (_coroutine != null)
			StopCoroutine(_coroutine);
		_coroutine = null;
		if (withTimer)
			_coroutine = StartCoroutine(UpdateCoroutine());
		else if (_forcedFullscreen || forced)
		{
			_forcedFullscreen = false;
			Ngui.gui.UpPanel.TurnFullscreenOnOff(forced, true, false, false);
		}
	}

	/// <summary>
	/// After the delay it also clears the accumulated scroll, so the threshold check starts again
	/// from zero.
	/// </summary>
	private IEnumerator UpdateCoroutine()
	{
		yield return new WaitForSeconds(AnimationResetDelay);
		_offsetScroll = Vector2.zero;
		ResetFullscreen();
	}

	/// <summary>
	/// When fullscreen is turned off elsewhere, the forced flag is dropped and any pending reset is
	/// cancelled.
	/// </summary>
	private void OutdoorFullscreenChangedHandler(bool isFullscreen, bool forced)
	{
		if (!isFullscreen)
		{
			_forcedFullscreen = false;
			ResetFullscreen();
		}
	}
}
