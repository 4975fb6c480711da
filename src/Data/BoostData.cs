/*
 * Wraps one timed boost: its type from "bid", strength "v" and item id "iid", with timing handled
 * by TimerData.
 */
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;
using System;

namespace Data
{
    public class BoostData : TimerData
    {
        public BoostData(JSONNode data, DateTime receiveTime) : base(data, receiveTime) { }

        public BoostType Id { get { return (BoostType)GetCachedInt("bid"); } }

        public Int32 Value { get { return GetCachedInt("v"); } }

        public Int32 BoostItemId { get { return GetCachedInt("iid"); } }
    }
}
