/*
 * An alliance gift waiting for the user: {presentId, t: seconds left, s: lifetime}.
 */
using System;

namespace Data
{
    public class AllianceGiftData : TimerData
    {
        public AllianceGiftData(SimpleJson.JSONNode data, DateTime receiveTime)
            : base(data, receiveTime)
        {
        }

        public int Id
        {
            get { return GetCachedInt("presentId"); }
        }
    }
}
