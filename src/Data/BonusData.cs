/*
 * Reads one bonus as its type, cast from "bid", and its float value "v".
 */
using Braredex.Vikings.Server.API;
using SimpleJson;
using System;

namespace Data
{
    public class BonusData : BaseData
    {
        public BonusData(JSONNode data) : base(data) { }

        public BonusType Id { get { return (BonusType)GetCachedInt("bid"); } }

        public Single Value { get { return GetCachedFloat("v"); } }
    }
}
