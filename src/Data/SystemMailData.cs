/*
 * Exposes system mail whose "t" title and "ms" message fields hold JSON text themselves. Most
 * getters parse Message or Title again on each read and pick out one key, so values built from
 * them are new objects on every access.
 */
using System;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;
using Data;

namespace Data
{
    public class SystemMailData : BaseData
    {
        public SystemMailData(JSONNode data)
            : base(data)
        {
        }

        public string Title
        {
            get { return GetCachedString("t"); }
        }

        public string Message
        {
            get { return GetCachedString("ms"); }
        }

        public string RequestKey
        {
            get { return (string) JSON.Parse(Message)["mkk"]; }
        }

        public int SilverBonus
        {
            get { return JSON.Parse(Message)["s"].AsInt; }
        }

        public int ValorBonus
        {
            // Unlike SilverBonus, "v" goes through int.Parse, so a non-numeric value throws a
            // FormatException.
            get { return int.Parse((string)JSON.Parse(Message)["v"]); }
        }

        public DignityId DignityId
        {
            get { return (DignityId)JSON.Parse(this.Message)["did"].AsInt; }
        }

        public string MessageText
        {
            get { return (string)JSON.Parse(this.Message)["m"]; }
        }

        public BindingService SocialService
        {
            get { return (BindingService)JSON.Parse(Message)["bs"].AsInt; }
        }

        public LocationType LocationType
        {
            get { return (LocationType) JSON.Parse(this.Message)["lid"].AsInt; }
        }

        public int KingdomId
        {
            get
            {
                // Title is tried first, then Message, and a missing or zero "kid" in the title
                // falls through to the message. Example: title "kid" "0" and message "kid" "12"
                // give 12, while an empty title and message give 0.
                int result = 0;
                if (!String.IsNullOrEmpty(this.Title))
                {
                    result = JSON.Parse(this.Title)["kid"] != null ? int.Parse((string)JSON.Parse(this.Title)["kid"]) : 0;
                }
                if (result == 0 && !String.IsNullOrEmpty(this.Message))
                {
                    result = JSON.Parse(this.Message)["kid"] != null ? int.Parse((string)JSON.Parse(this.Message)["kid"]) : 0;
                }
                return result;
            }
        }

        public WonderLocationState WonderState
        {
            get { return (WonderLocationState) JSON.Parse(this.Title)["sid"].AsInt; }
        }

        public int PositionX
        {
            // The position values are stored as strings in the title and parsed with int.Parse.
            get { return int.Parse((string)JSON.Parse(this.Title)["lx"]); }
        }

        public int PositionY
        {
            get { return int.Parse((string)JSON.Parse(this.Title)["ly"]); }
        }

        public UserData DignityApplyLeader
        {
            // Builds a new UserData from the message's "ldr" entry on each read.
            get { return new UserData(JSON.Parse(this.Message)["ldr"]); }
        }

        public uint Time
        {
            get { return GetCachedUInt(Contains("tm") ? "tm" : "t"); }
        }

        public DateTime Date
        {
            get { return Helper.UnixTimeToLocal(Time); }
        }

        public AllianceData Alliance
        {
            // Null when Message is empty. Otherwise each read builds a new AllianceData from
            // "aln".
            get { return string.IsNullOrEmpty(Message) ? null : new AllianceData(JSON.Parse(Message)["aln"]); }
        }

        public MessageCompetitionData CompetitionMessage
        {
            get
            {
                return new MessageCompetitionData(JSON.Parse(Message));
            }
        }

        public UserData User
        {
            // An empty Message gives a UserData built from a null node, not a null result.
            get { return new UserData(string.IsNullOrEmpty(Message) ? null : JSON.Parse(Message)["usr"]); }
        }

        public SystemMailType SubType
        {
            get { return (SystemMailType) GetCachedInt("sid"); }
        }
    }
}
