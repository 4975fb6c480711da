/*
 * Models a city's stock of one resource, with its gain rates and capacity, and projects the stock
 * forward in time. Whenever the timer is processed, the stored value is reread from "v" and
 * advanced by the elapsed seconds times the per-second gain, then clamped to the range from 0 to
 * Capacity. The event class collects these records per resource type.
 */
using System;
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using Server;
using SimpleJson;
using UnityEngine;

namespace Data
{
    public class CityResourceData : Data.TimerData
    {
        public CityResourceData(JSONNode data, DateTime receiveTime) : base(data, receiveTime)
        {
        }

        public ResourceType Id
        {
            get { return (ResourceType) GetCachedInt("rid"); }
        }

        public float Gain
        {
            get { return GetCachedFloat("g"); }
        }

        public float GainBase
        {
            get { return GetCachedFloat("t"); }
        }

        public float GainResearch
        {
            get { return GetCachedFloat("r"); }
        }

        public float GainBoost
        {
            get { return GetCachedFloat("b"); }
        }

        public float GainWild
        {
            get { return GetCachedFloat("w"); }
        }

        public float UnitsGain
        {
            get { return GetCachedFloat("u"); }
        }

        public long Capacity
        {
            get { return GetCachedLong("c"); }
        }

        public int GainHour
        {
            // Gain is per second, so 0.25 per second gives 900 per hour.
            get { return Mathf.RoundToInt(Gain*3600); }
        }

        public int UnitsGainHour
        {
            get { return Mathf.RoundToInt(UnitsGain*3600); }
        }

        /// <summary>
        /// Null means "not yet read"; the next read of Value loads "v" from the JSON.
        /// </summary>
        private double? _value;

        public double Value
        {
            get
            {
                if (_value == null)
                    _value = GetCachedDouble("v");

                return _value.Value;
            }
            // A value set here lasts until the next ProcessTime, which discards it.
            set { _value = value; }
        }

        protected override void ProcessTime(DateTime receiveTime)
        {
            base.ProcessTime(receiveTime);

            // Clearing the cache forces the next line to start from the server's "v" rather than
            // from an earlier projection.
            _value = null;

            // A stock already above capacity while gaining is left as received, so it is not cut
            // back to the cap.
            if (Value > Capacity && Gain > 0)
                return;

            TimeSpan span = DateTime.Now - ReceiveTime;

            // Example: v = 900, gain 0.5/s, 120 s elapsed gives 960; after 300 s it gives 1050,
            // which is capped at 1000 when capacity is 1000. With a gain of -2/s, v = 100 and 60 s
            // elapsed give -20, which is floored at 0.
            Value = Math.Max(Value + span.TotalSeconds*Gain, 0);
            if (Value > Capacity && Gain > 0)
                Value = Capacity;
        }
    }

    public class CityResourceEventData
    {
        public readonly Dictionary<ResourceType, CityResourceData> Resources = new Dictionary<ResourceType, CityResourceData>();

        public int CityId { get; private set; }

        public CityResourceEventData(SocketEventData data)
        {
            CityId = data.GetInt("cid");

            JSONArray resourceNodes = data.GetArray("rss");
            // A single resource may arrive as the event body itself instead of inside an "rss"
            // array.
            if (resourceNodes == null)
            {
                CityResourceData item = new CityResourceData(data.Data, data.ReceiveTime);
                Resources[item.Id] = item;
            }
            else
            {
                foreach (JSONNode jsonNode in resourceNodes)
                {
                    CityResourceData item = new CityResourceData(jsonNode, data.ReceiveTime);
                    Resources[item.Id] = item;
                }
            }
        }
    }
}
