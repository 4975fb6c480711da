/*
 * Keeps the client's cache of world map locations and the kingdom list, fed by server kingdom
 * events, and passes that data to views through its events. Map data comes in sectors of 4 by 8
 * cells. Callers get cached locations at once, and sectors not requested recently are queued for a
 * batched server request that a once-per-second coroutine sends. A demo location can be overlaid
 * at one point; while it is shown, server data for that point is parked and is restored on
 * removal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API;
using UnityEngine;
using static Language;
using Object = UnityEngine.Object;

public class KingdomManager : BaseManager
{
    public event EmptyHandler KingdomsChanged;

    public event ParameterHandler<LocationData> LocationReceived;
    public event ParameterHandler<Dictionary<Point, LocationData>> LocationsReceived;
    public event Parameter2Handler<WorldSectorData, HashSet<Point>> SectorReceived;
    public event Parameter3Handler<Point, float, int> MonsterAttacked;

    /// <summary>
    /// Seconds a requested sector counts as fresh; until then, cache requests for it are not sent
    /// to the server again.
    /// </summary>
    private const int LOCATION_KEEP_TIME = 30;

    public Dictionary<Point, KingdomData> KingdomsByPoint = new Dictionary<Point, KingdomData>();
    public Dictionary<int, KingdomData> KingdomsById = new Dictionary<int, KingdomData>();

    /// <summary>
    /// Maps a sector point to the Time.time at which its last request expires.
    /// </summary>
    private readonly Dictionary<Point, float> _lastRequestedSectors = new Dictionary<Point, float>();
    /// <summary>
    /// Sectors waiting for the next batched request from UpdateCoroutine.
    /// </summary>
    private readonly HashSet<Point> _sectorsToRequest = new HashSet<Point>();

    public bool IsKingdomListExpired
    {
        get;
        set;
    }

    private Action<LocationData> _wonderLocationDataCallback;

    private readonly Point _wonderLocationPoint = new Point(256, 512, 0);
    public static Point DemoLocationPoint;
    public static LocationData DemoLocationData;
    /// <summary>
    /// Server data for the demo point, held while the demo is shown; null means the point is empty.
    /// </summary>
    private LocationData _demoOriginalLocation;

    public KingdomManager()
    {
        CoreBase.Server.Kingdom.KingdomListEvent += KingdomListHandler;
        CoreBase.Server.Kingdom.SectorUpdateEvent += SectorUpdateHandler;
        CoreBase.Server.Kingdom.LocationUpdateEvent += LocationUpdateHandler;
        CoreBase.Server.Kingdom.KingdomLocationsUpdateEvent += KingdomLocationUpdateHandler;
    }

    public void AttackMonster(Point location, float angle, int id)
    {
        if (MonsterAttacked != null)
        {
            MonsterAttacked.Invoke(location, angle, id);
        }
    }

    /// <summary>
    /// Dropping the request timestamps along with the cached locations makes the next cache request
    /// queue every sector again.
    /// </summary>
    public void ClearCache()
    {
        if (User != null && User.WorldLocations != null)
            User.WorldLocations.Clear();

        _lastRequestedSectors.Clear();
        _sectorsToRequest.Clear();
    }

    /// <summary>
    /// Runs for the life of the game once StartCoroutine is called; a tick is skipped while the
    /// server or its kingdom API is missing.
    /// </summary>
    private IEnumerator UpdateCoroutine()
    {
        List<Point> remove = new List<Point>();
        while (true)
        {
            yield return new WaitForSeconds(1);
            if(CoreBase.Server == null || CoreBase.Server.Kingdom == null)
                continue;

            // collect expired sectors
            foreach (var kvp in _lastRequestedSectors)
            {
                // A sector requested at time 100 stores 130 and is dropped on the first tick at or
                // after 130.
                if(kvp.Value > Time.time)
                    continue;

                // Keys are only collected here and removed after the loop, because removing from a
                // Dictionary while enumerating it throws.
                remove.Add(kvp.Key);
            }

            // remove expired sectors
            for (int i = 0; i < remove.Count; i++)
                _lastRequestedSectors.Remove(remove[i]);
            remove.Clear();
            
            // request again for sectors that have to be updated
            if(_sectorsToRequest.Count <= 0)
                continue;

            CoreBase.Server.Kingdom.RequestSectors(_sectorsToRequest);
            _sectorsToRequest.Clear();
        }
    }

    /// <summary>
    /// Requests immediately, bypassing the queue. Each sector is taken out of the pending set so it
    /// is not sent twice, and its expiry is reset to now plus 30 seconds.
    /// </summary>
    public void RequestKingdomSectorsFromServer(List<Point> data)
    {
        for (int i = 0; i < data.Count; i++)
        {
            Point sectorPoint = data[i];
            _sectorsToRequest.Remove(sectorPoint);
            _lastRequestedSectors[sectorPoint] = Time.time + LOCATION_KEEP_TIME;
        }
        if(data.Count > 0)
            CoreBase.Server.Kingdom.RequestSectors(data);
    }

    private void LocationUpdateHandler(LocationData l)
    {
        Point newLocationPosition = l.Point;

        // While a demo is shown at this point, the server's data is parked instead of overwriting
        // the demo, and no event is raised.
        if(DemoLocationPoint == newLocationPosition)
        {
            _demoOriginalLocation = l;
            return;
        }

        // An empty location removes the cached entry; any other type replaces it, stamped with the
        // current time.
        if (l.Type == Braredex.Vikings.Server.API.Dictionary.LocationType.empty)
        {
            CoreBase.Game.User.WorldLocations.Remove(newLocationPosition);
        }
        else
        {
            CoreBase.Game.User.WorldLocations[newLocationPosition] = new WorldLocationData(newLocationPosition, l, Time.time);
        }

        if (LocationReceived != null)
            LocationReceived(l);
    }

    /// <summary>
    /// Replaces the cache for a whole sector. Listed locations are stored, and every other cell of
    /// the sector's 4-by-8 block is removed from the cache and reported as empty.
    /// </summary>
    private void SectorUpdateHandler(WorldSectorData v)
    {
        // Both sets are reused across calls, so the empty-point set handed to SectorReceived is
        // cleared by the next sector update; subscribers must copy it to keep it.
        existingLocations.Clear();
        emptyPoints.Clear();
        for (int i = 0; i < v.Locations.Count; i++)
        {
            LocationData d = v.Locations[i];
            Point pt = d.Point;

            if (DemoLocationPoint == pt)
            {
                _demoOriginalLocation = d;
                existingLocations.Add(pt);
                continue;
            }
            
            CoreBase.Game.User.WorldLocations[pt] = new WorldLocationData(pt, d, Time.time);
            existingLocations.Add(pt);
        }

        // Sector X=2, Y=3 in kingdom 5 covers x 8..11 and y 24..31, 32 cells, all with Z set to 5.
        for (int x = v.X * 4; x < v.X * 4 + 4; x++)
        {
            for (int y = v.Y * 8; y < v.Y * 8 + 8; y++)
            {
                Point pt = new Point(x, y, v.KingdomId);
                if (!existingLocations.Contains(pt))
                {
                    // The demo point is absent from the sector's list, so the parked data becomes
                    // null and removing the demo will show an empty cell.
                    if(pt == DemoLocationPoint)
                    {
                        _demoOriginalLocation = null;
                        continue;
                    }

                    CoreBase.Game.User.WorldLocations.Remove(pt);
                    emptyPoints.Add(pt);
                }
            }
        }
        if (SectorReceived != null)
            SectorReceived(v, emptyPoints);
    }
	
	private readonly HashSet<Point> existingLocations = new HashSet<Point>();
    private readonly HashSet<Point> emptyPoints = new HashSet<Point>();

    private void KingdomListHandler(KingdomListData list)
    {
        KingdomsByPoint.Clear();
        KingdomsById.Clear();
        for (int i = 0; i < list.Kingdoms.Count; i++)
        {
            KingdomData k = list.Kingdoms[i];
            // When two kingdoms share a point, the first one listed is kept and later ones are
            // logged and skipped.
            if (KingdomsByPoint.ContainsKey(k.Point))
            {
                CoreBase.LogWarning("Kingdom {0} spawned at position of other kingdom {1}: {2}", k.KingdomId, KingdomsByPoint[k.Point].KingdomId, k.Point);
                continue;
            }
            KingdomsById.Add(k.KingdomId, k);
            KingdomsByPoint.Add(k.Point, k);
        }

        IsKingdomListExpired = false;
        if (KingdomsChanged != null)
            KingdomsChanged();
    }

    public void StartCoroutine()
    {
        CoreBase.Game.StartCoroutine(UpdateCoroutine());
    }

    public void LocationClicked(Point pt)
    {
        WorldLocationData wld = DataHelper.GetLocationData(pt);
        
        // Only a world-wonder location opens the wonder dialog. Any other location, including a
        // point with no cached data, opens the location dialog and plays its sound.
        if (wld != null && wld.Data != null && wld.Data.Type == Braredex.Vikings.Server.API.Dictionary.LocationType.worldWonder)
        {
            PanelManager.ShowWorldWonderDialog(wld);
        }
        else
        {
            PanelManager.ShowWorldLocationDialog(wld, pt);
            SoundManager.Instance.PlaySoundByLocationType(wld);
        }
    }

    /// <summary>
    /// Overlays a demo location at the study point, using the current city's kingdom as Z when the
    /// point has none. Any location already cached there is kept so RemoveDemoLocation can restore
    /// it.
    /// </summary>
    public void RequestDemoLocation()
    {
        DemoLocationPoint = CoreBase.Game.StudyLocationPoint;

        if (DemoLocationPoint.Z == 0)
            DemoLocationPoint.Z = CoreBase.Game.User.CurrentCity.KingdomId;

        WorldLocationData existingLocation;
        if (CoreBase.Game.User.WorldLocations.TryGetValue(DemoLocationPoint, out existingLocation))
            _demoOriginalLocation = existingLocation.Data;

        
        DemoLocationData = LocationData.GetDemo(DemoLocationPoint);
        CoreBase.Game.User.WorldLocations[DemoLocationPoint] = new WorldLocationData(DemoLocationPoint, DemoLocationData, Time.time + 30);
        if (LocationReceived != null)
            LocationReceived(DemoLocationData);
    }

    /// <summary>
    /// Does nothing when no demo is active. Otherwise it re-caches and announces the parked server
    /// data, or announces an empty location when there is none.
    /// </summary>
    public void RemoveDemoLocation()
    {
        if (DemoLocationPoint == null)
            return;

        CoreBase.Game.User.WorldLocations.Remove(DemoLocationPoint);
        Point prevPt = DemoLocationPoint;
        DemoLocationData = null;
        DemoLocationPoint = null;
        if (_demoOriginalLocation != null)
        {
            CoreBase.Game.User.WorldLocations[prevPt] = new WorldLocationData(prevPt, _demoOriginalLocation, Time.time + 30);
            if (LocationReceived != null)
                LocationReceived(_demoOriginalLocation);
        }
        else
        {
            if (LocationReceived != null)
                LocationReceived(LocationData.GetEmpty(prevPt));
        }

        _demoOriginalLocation = null;
    }

    public void SubscribeSectors(List<Point> sectors)
    {
        CoreBase.Server.Kingdom.AddWatch(sectors);
    }

    public void UnSubscribeSectors()
    {
        CoreBase.Server.Kingdom.AddWatch(new List<Point>());
    }

    public bool IsMyResourceLocation(WorldLocationData location, int myCityId)
    {
        MarchData marchData = DataHelper.GetMarchByPoint(location.Data.Point, myCityId, MarchDirection.goIn);
        return !(marchData == null);
    }

    public void NavigateToLocation(Point pt, bool showWarning = true)
    {
        if (showWarning)
        {
            PanelManager.OpenAlertDialog(new PanelManager.AlertDialogData
            {
                Caption = Message.Attention, 
                Text = String.Format(Message.YouSureYouWantToGoToTheseCoordinates, pt.X, pt.Y),
				YesAction = () => {
					PanelManager.CloseAll();
					KingdomView_v2.ShowLocation(pt);
				},
                YesText = Common.Yes,
                NoAction = PanelManager.Back,
                NoText = Common.Noo,
                Point = pt
            });
        }
        else
        {
            PanelManager.CloseAll();
            KingdomView_v2.ShowLocation(pt);
        }
    }

    /// <summary>
    /// Returns every cached location in each sector's 32 cells at once through LocationsReceived.
    /// Sectors not requested within the last 30 seconds are queued for UpdateCoroutine.
    /// </summary>
    public void RequestKingdomSectorsFromCache(List<Point> data)
    {
        if (CoreBase.Game == null || CoreBase.Game.User == null)
            return;

        Dictionary<Point, LocationData> result = new Dictionary<Point, LocationData>();
        for (int i = 0; i < data.Count; i++)
        {
            Point sectorPoint = data[i];
            Point checkPoint = new Point(0, 0, sectorPoint.Z);
            for (int j = 0; j < 8; j++)
            {
                checkPoint.Y = sectorPoint.Y * 8 + j;
                for (int k = 0; k < 4; k++)
                {
                    checkPoint.X = sectorPoint.X * 4 + k;
                    WorldLocationData lastWorldLocationData;
                    if (CoreBase.Game.User.WorldLocations.TryGetValue(checkPoint, out lastWorldLocationData))
                    {
                        if (lastWorldLocationData != null)
                            result.Add(lastWorldLocationData.Point, lastWorldLocationData.Data);
                    }
                }
            }

            if (_lastRequestedSectors.ContainsKey(sectorPoint))
                continue;

            _lastRequestedSectors[sectorPoint] = Time.time + LOCATION_KEEP_TIME;
            _sectorsToRequest.Add(sectorPoint);
        }

        if (LocationsReceived != null)
            LocationsReceived(result);
    }

    public void GetWonderLocationData(int kingdomId, Action<LocationData> callback)
    {
        // Only the latest callback is kept; KingdomLocationUpdateHandler calls it.
        _wonderLocationDataCallback = callback;
        // Asks for the one-cell range at the wonder point, with X bounds 256 and 257 and Y bounds
        // 512 and 513.
        CoreBase.Server.Kingdom.RequestLocations(kingdomId, _wonderLocationPoint.X, _wonderLocationPoint.X + 1,
                                                 _wonderLocationPoint.Y, _wonderLocationPoint.Y + 1);
    }

    public void GetMonsterLocationData(int x, int y)
    {
        CoreBase.Server.Kingdom.RequestLocations(
            CoreBase.Game.User.CurrentCity.Point.Z,
                                                 x, x + 1,
                                                 y, y + 1);
    }

    private void KingdomLocationUpdateHandler(KingdomsLocationData v)
    {
        for (int i = 0; i < v.Locations.Count; i++)
        {
            LocationData d = v.Locations[i];
            
            // The stored callback receives the first world-wonder location in the batch, and the
            // loop stops there; a batch without one leaves it uncalled.
            if (d.Type == Braredex.Vikings.Server.API.Dictionary.LocationType.worldWonder)
            {
                if (_wonderLocationDataCallback != null)
                    _wonderLocationDataCallback(d);
                break;
            }
        }
    }
}
