/*
 * Reads the active daily bonus from the first entry of the "lct" array: its key, city type and
 * activation time. The timer's time is replaced by that activation time.
 */
using System;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

namespace Data
{
    public class DailyBonusData : Data.TimerData
    {
        public DailyBonusData(JSONNode data, DateTime ReceiveTime) : base(data, ReceiveTime)
        {
            JSONNode bounsData = data["lct"][0];
            DailyBonusKey = bounsData["lti"].AsInt;
            CityType = (CityType) bounsData["cid"].AsInt;

            ActivateTime = bounsData["t"].AsInt;

            // This runs only after ActivateTime is assigned, so the timer is computed from the
            // overridden Time and not from zero.
            ProcessTime(ReceiveTime);
        }

        public CityType CityType { get; private set; }

        public int DailyBonusKey { get; private set; }

        public int ActivateTime { get; private set; }


        public override float Time => ActivateTime;
    }
}
