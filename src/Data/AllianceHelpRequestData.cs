/*
 * A request for the alliance's help with a building or a research: {hid: request id, tp: HelpType,
 * pkk: key of the helped queue item, bid: building id, rid: research, l: level, hc: helpers so far,
 * mh: helpers at most, usr:{user}}.
 */
using System;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;

namespace Data
{
    public class AllianceHelpRequestData : BaseData
    {
        public AllianceHelpRequestData(SimpleJson.JSONNode data, DateTime receiveTime)
            : base(data)
        {
            ReceiveTime = receiveTime;
        }

        public DateTime ReceiveTime { get; private set; }

        public string RequestId
        {
            get { return GetCachedString("hid"); }
        }

        public HelpType Type
        {
            get { return (HelpType)GetCachedInt("tp"); }
        }

        public string ProcessKey
        {
            get { return GetCachedString("pkk"); }
        }

        public int BuildingId
        {
            get { return GetCachedInt("bid"); }
        }

        public ResearchType ResearchType
        {
            get { return (ResearchType)GetCachedInt("rid"); }
        }

        public int Level
        {
            get { return GetCachedInt("l"); }
        }

        public int HelpersCount
        {
            get { return GetCachedInt("hc"); }
        }

        public int MaxHelpers
        {
            get { return GetCachedInt("mh"); }
        }

        public UserData User
        {
            get { return GetCached<UserData>("usr"); }
        }
    }
}
