/*
 * Models timed title assignments: which title it is, its state, its end times and the user who
 * holds it. The timer is keyed by the title id, and the remaining seconds are measured against the
 * server time. The event class reads a bare JSON array, giving every entry the same receive time.
 */
using Braredex.Vikings.Server.API.Dictionary;
using Server;
using SimpleJson;
using System;
using System.Collections.Generic;

namespace Data
{
    public class DignityInfoData : Data.TimerData
    {
        public DignityInfoData(JSONNode data, DateTime receiveTime) : base(data, receiveTime)
        {
        }

        public DignityId DignityId => (DignityId) GetCachedInt("did");

        public DignityState DignityState => (DignityState) GetCachedInt("pkk");

        public int DignityEndTime => GetCachedInt("st");

        public int UserDignityEndTime => GetCachedInt("t");

        /// <summary>
        /// Note that "S" is a separate field from the lowercase "st" read by DignityEndTime.
        /// </summary>
        public int UserDignityTotalTime => GetCachedInt("S");

        public UserData User => GetCached<UserData>("usr");

        /// <summary>
        /// Uses the numeric value of the id as text, so DignityId 3 gives "3".
        /// </summary>
        public override string TimerKey => ((int)DignityId).ToString();

        /// <summary>
        /// Example: an end time of 1000 with a ServerTime of 940 gives 60. The result goes negative
        /// once the end time has passed.
        /// </summary>
        public int DignityLeftSeconds => DignityEndTime - ServerTime;
    }

    public class DignityInfoEventData : BaseData
    {
        public readonly List<DignityInfoData> List = new List<DignityInfoData>();

        public DignityInfoEventData(JSONNode data, DateTime recieveTime) : base(data)
        {
            var dignityNodes = data.AsArray;
            if (dignityNodes == null)
                return;

            foreach (JSONNode node in dignityNodes)
            {
                List.Add(new DignityInfoData(node, recieveTime));
            }
        }
    }
}
