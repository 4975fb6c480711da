/*
 * Models the world map. A sector event unpacks its list of locations, and WorldLocationData pairs
 * a map point with its location. WorldLocationData answers ownership questions by comparing
 * against the current city in CoreBase.Game.User.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using Server;

namespace Data
{
    public class WorldLocationData
    {
        private BookmarkData _bookmark;


        public WorldLocationData(Point pt, LocationData data, float updateTime = 0f)
        {
            Point = pt;
            Data = data;
            UpdateTime = updateTime;
        }

        public Point Point { get; private set; }

        public LocationData Data { get; private set; }

        public BookmarkData Bookmark
        {
            get
            {
                // The bookmark is fetched on first access. A null result is not remembered, so the
                // lookup repeats on later reads until one is found.
                if (_bookmark == null)
                    _bookmark = DataHelper.GetBookmark(Point);
                return _bookmark;
            }
        }

        public bool IsMyLocation
        {
            get { return Data.Point == CoreBase.Game.User.CurrentCity.Point; }
        }

        /// <summary>
        /// With no phantom city, the point's Z must equal the current kingdom id. With a phantom, Z
        /// must still equal the kingdom id, and a user-kingdom location must also share Z with the
        /// current city's point.
        /// </summary>
        public bool IsMyKingdom
        {
            get
            {
                if (Data != null && Data.Type == LocationType.UserKingdom)
                {
                    if (CoreBase.Game.User.CurrentCity.CityPhantom != null)
                        if (CoreBase.Game.User.CurrentCity.Point.Z != Point.Z)
                            return false;
                }

                if (CoreBase.Game.User.CurrentCity.CityPhantom == null)
                    return (Point.Z == CoreBase.Game.User.CurrentCity.KingdomId);
                if (CoreBase.Game.User.CurrentCity.CityPhantom != null && Point.Z == CoreBase.Game.User.CurrentCity.KingdomId)
                    return true;
                return false;
            }
        }

        public float UpdateTime { get; private set; }
    }

    public class WorldSectorData
    {
        public int X;
        public int Y;
        public int KingdomId;
        /// <summary>
        /// 32 is only the initial capacity; more locations can be added.
        /// </summary>
        public readonly List<LocationData> Locations = new List<LocationData>(32);


        public WorldSectorData(SocketEventData data)
        {
            X = data.GetInt("sx");
            Y = data.GetInt("sy");
            KingdomId = data.GetInt("kid");
            var list = data.GetArray("cs");
            if (list == null)
                return;

            for (var i = 0; i < list.Count; ++i)
                Locations.Add(new LocationData(list[i]));
        }
    }
}
