/*
 * Handles world-map traffic: kingdom lists, sectors and locations. The constructor registers
 * incoming messages whose handlers wrap the payload and raise ParameterHandler events. Both
 * world-location messages, the single-type search and the multi-type search, arrive at
 * WorldLocations. The request methods build action requests. Some are passed to Send and others to
 * SendAndWait, and the search requests give RequestBuilder.Build a second, incoming message name.
 * RequestSectors groups the requested points by kingdom, taken from Point.Z, before sending.
 */
using System.Collections.Generic;
using SimpleJson;
using Data;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;

namespace Server
{
    public class KingdomPlugin : BasePlugin
    {
        #region Constants

        /// <summary>
        /// Names starting RQ_ are outgoing actions, and names starting RS_ further down are
        /// incoming messages.
        /// </summary>
        public const string RQ_KINGDOM_LOCATIONS = "act.klc";
        public const string RQ_KINGDOM_LIST = "act.wld";
        public const string RQ_KINGDOM_SEARCH_LOCATIONS = "act.ksl";
        public const string RQ_KINGDOM_SECTORS = "act.kns";
        public const string RQ_GET_WORLD_LOCATIONS_BY_TYPE = "act.ksl";
        public const string RQ_GET_WORLD_LOCATIONS_BY_TYPES = "act.ksl2";
        public const string RQ_SECTORS_ADD_WATCH = "act.sca";
        public const string RQ_KINGDOMS = "act.knd";

        //--------------------------------
        public const string RS_KINGDOM_UPDATE = "knd.upd";
        public const string RS_KINGDOM_LIST = "wld.knd";
        public const string RS_SECTOR_UPDATE = "wld.upd";
        public const string RS_WORLD_LOCATIONS = "wld.lcn";
        public const string RS_WORLD_LOCATIONS_BY_TYPES = "wld.lcn2";
        public const string RS_LOCATION_UPDATE = "lcn.upd";

        #endregion
        #region Events

        public event ParameterHandler<KingdomListData> KingdomListEvent;
        public event ParameterHandler<WorldSectorData> SectorUpdateEvent;
        public event ParameterHandler<LocationData> LocationUpdateEvent;

        /// <summary>
        /// This event uses the same WorldSectorData type as SectorUpdateEvent, but it is raised for
        /// location search results.
        /// </summary>
        public event ParameterHandler<WorldSectorData> WorldLocationsUpdateEvent;
        public event ParameterHandler<KingdomsLocationData> KingdomLocationsUpdateEvent;
        #endregion

        public KingdomPlugin(ServerController server)
        {
            // Registers both RS_WORLD_LOCATIONS and RS_WORLD_LOCATIONS_BY_TYPES with
            // WorldLocations, so subscribers see both kinds of result through one event.
            server.AddServerEventListener(RS_KINGDOM_LIST, KingdomList);
            server.AddServerEventListener(RS_SECTOR_UPDATE, SectorUpdate);
            server.AddServerEventListener(RS_LOCATION_UPDATE, LocationUpdate);
            server.AddServerEventListener(RS_WORLD_LOCATIONS, WorldLocations);
            server.AddServerEventListener(RS_WORLD_LOCATIONS_BY_TYPES, WorldLocations);
            server.AddServerEventListener(RS_KINGDOM_UPDATE, KingdomLocationsUpdate);
        }

        #region Handlers

        /// <summary>
        /// Wraps only the first element of the "cs" array in the payload and ignores any later
        /// elements.
        /// </summary>
        void LocationUpdate(SocketEventData data)
        {
            if (LocationUpdateEvent != null)
                LocationUpdateEvent(new LocationData(data.Data["cs"].AsArray[0]));
        }

        void WorldLocations(SocketEventData data)
        {
            if (WorldLocationsUpdateEvent != null)
                WorldLocationsUpdateEvent(new WorldSectorData(data));
        }

        void KingdomLocationsUpdate(SocketEventData data)
        {
            if (KingdomLocationsUpdateEvent != null)
                KingdomLocationsUpdateEvent(new KingdomsLocationData(data));
        }

        #endregion

        #region Requests

        /// <summary>
        /// Sends the kingdom id and the four bounds x1, x2, y1 and y2 exactly as given, without
        /// reordering them.
        /// </summary>
        public void RequestLocations(int kingdomId, int x1, int x2, int y1, int y2)
        {
            Send(RequestBuilder.Build(RQ_KINGDOM_LOCATIONS).
                AddParam("kid", kingdomId).
                AddParam("x1", x1).
                AddParam("x2", x2).
                AddParam("y1", y1).
                AddParam("y2", y2));
        }

        /// <summary>
        /// Sends one request per distinct kingdom, so an empty input sends nothing. For example,
        /// points (1,2,5), (3,4,5) and (0,0,7) give two requests: kid 5 with two sector nodes and
        /// kid 7 with one.
        /// </summary>
        public void RequestSectors(IEnumerable<Point> sectors)
        {
            // Maps a kingdom id, taken from Point.Z, to the points in that kingdom, keeping the
            // points in input order.
            var kingdoms = new Dictionary<int, List<Point>>();
            foreach (var sector in sectors)
            {
                if (!kingdoms.ContainsKey(sector.Z))
                    kingdoms[sector.Z] = new List<Point>();
                kingdoms[sector.Z].Add(sector);
            }

            foreach (var kingdom in kingdoms)
            {
                var request = RequestBuilder.Build(RQ_KINGDOM_SECTORS);
                var sectorNodes = new JSONArray();
                for (int i = 0; i < kingdom.Value.Count; i++)
                {
                    var point = kingdom.Value[i];
                    var sectorNode = new JSONClass();
                    // X and Y are rounded to the nearest integer, so 3.6 becomes 4. Unity's
                    // RoundToInt rounds exact halves to the even number, so 2.5 becomes 2.
                    sectorNode["x"] = UnityEngine.Mathf.RoundToInt(point.X);
                    sectorNode["y"] = UnityEngine.Mathf.RoundToInt(point.Y);
                    sectorNodes.Add(sectorNode);
                }
                // The sectors go under "sec" and the kingdom id under "kid", once for each
                // dictionary entry.
                SendAndWait(request.AddParam("sec", sectorNodes).AddParam("kid", kingdom.Key));
            }
        }


        /// <summary>
        /// The city type is sent under "cid", the same key that RequestWorldLocations uses for a
        /// city id. The level range is sent as "i" for the minimum and "a" for the maximum.
        /// </summary>
        public void SearchLocations(LocationType locType, CityType cityType, int minLvl, int maxLvl)
        {
            Send(RequestBuilder.Build(RQ_KINGDOM_SEARCH_LOCATIONS, RS_WORLD_LOCATIONS).
                AddParam("lid", (int)locType).
                AddParam("cid", (int)cityType).
                AddParam("i", minLvl).
                AddParam("a", maxLvl));       
        }

        void SectorUpdate(SocketEventData data)
        {
            if(SectorUpdateEvent!=null)
                SectorUpdateEvent(new WorldSectorData(data));
        }

        void KingdomList(SocketEventData data)
        {
            if (KingdomListEvent != null)
                KingdomListEvent(new KingdomListData(data.Data));
        }

        public void RequestWorldLocations(int cityId, int minLevel, int maxLevel,
            LocationType type)
        {
            Send(RequestBuilder.Build(RQ_KINGDOM_SEARCH_LOCATIONS, RS_WORLD_LOCATIONS).
                AddParam("cid", cityId).
                AddParam("i", minLevel).
                AddParam("a", maxLevel).
                AddParam("lid", (int)type));
        }
        /// <summary>
        /// Each LocationType is converted to its integer value, so the "lid" parameter is an array
        /// here rather than the single number RequestWorldLocations sends. An empty list sends an
        /// empty array.
        /// </summary>
        public void RequestWorldLocationsByTypes(int cityId, int minLevel, int maxLevel,
            List<LocationType> types)
        {
            JSONArray typeIds = new JSONArray();
            for (int i = 0; i < types.Count; i++)
                typeIds.Add((int)types[i]);

            Send(RequestBuilder.Build(RQ_GET_WORLD_LOCATIONS_BY_TYPES, 
                RS_WORLD_LOCATIONS_BY_TYPES).
                AddParam("cid", cityId).
                AddParam("i", minLevel).
                AddParam("a", maxLevel).
                AddParam("lid", typeIds));
        }

        /// <summary>
        /// Unlike RequestSectors, this sends every sector in one request, puts each point's kingdom
        /// id inside its own node as "kid", and passes X and Y without rounding.
        /// </summary>
        public void AddWatch(List<Point> sectors)
        {
            var request = RequestBuilder.Build(RQ_SECTORS_ADD_WATCH);
            var sectorNodes = new JSONArray();
            for (int i = 0; i < sectors.Count; i++)
            {
                var point = sectors[i];
                var sectorNode = new JSONClass();
                sectorNode["x"] = point.X;
                sectorNode["y"] = point.Y;
                sectorNode["kid"] = point.Z;
                sectorNodes.Add(sectorNode);
            }
            SendAndWait(request.AddParam("sec", sectorNodes));
        }

        public void RequestKingdoms()
        {
            SendAndWait(RequestBuilder.Build(RQ_KINGDOMS));
        }

        #endregion
    }

}
