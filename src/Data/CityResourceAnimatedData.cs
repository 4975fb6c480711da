/*
 * Reads resource change events that carry no timer: each entry has a resource type, an amount and
 * an added flag. The event object collects the entries into a dictionary keyed by resource type,
 * for the city named by "cid".
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using Server;
using SimpleJson;

namespace Data
{
    public class CityResourceAnimatedData : Data.BaseData
    {
        public CityResourceAnimatedData(JSONNode data) : base(data)
        {
        }

        public ResourceType Id
        {
            get { return (ResourceType) GetCachedInt("rid"); }
        }

        public double Value
        {
            get { return GetCachedDouble("v"); }
        }

        /// <summary>
        /// Read from the "a" flag; false when the field is missing.
        /// </summary>
        public bool IsAdded
        {
            get { return GetCachedBool("a"); }
        }
    }

    public class CityResourceAnimatedEventData
    {
        public readonly Dictionary<ResourceType, CityResourceAnimatedData> Resources =
            new Dictionary<ResourceType, CityResourceAnimatedData>();

        public CityResourceAnimatedEventData(SocketEventData data)
        {
            CityId = data.GetInt("cid");

            JSONArray entries = data.GetArray("rss");
            // Without an "rss" array, the event's top-level JSON itself is read as a single
            // resource entry.
            if (entries == null)
            {
                CityResourceAnimatedData item = new CityResourceAnimatedData(data.Data);
                // Keying by resource type means a later entry with the same type replaces an
                // earlier one.
                Resources[item.Id] = item;
            }
            else
            {
                foreach (JSONNode jsonNode in entries)
                {
                    CityResourceAnimatedData item = new CityResourceAnimatedData(jsonNode);
                    Resources[item.Id] = item;
                }
            }
        }
        
        public int CityId { get; private set; }
    }
}
