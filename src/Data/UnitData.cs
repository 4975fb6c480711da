/*
 * Wraps one unit entry as timed data: its type, count and battle tallies come from the JSON, the
 * queue key doubles as the timer key, and Unit resolves the static description from the game
 * dictionary.
 */
using System;
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using Server;
using SimpleJson;
using Braredex.Vikings.Server.API;

namespace Data
{
    public class UnitData : TimerData
    {
        public UnitData(JSONNode data, DateTime receiveTime) : base(data, receiveTime) { }

        public UnitId Id { get { return (UnitId) this.GetCachedInt("uid"); } }

        public Int32 Count { get { return this.GetCachedInt("c"); } }

        public string QueueKey { get { return this.GetCachedString ("tkk"); } }

        public override string TimerKey { get { return this.QueueKey; } }

        public Int32 Total { get { return this.GetCachedInt("t"); } }

        public Int32 Lost { get { return this.GetCachedInt("d"); } }

        public Int32 Survived { get { return this.GetCachedInt("s"); } }

        public Int32 Recovered { get { return this.GetCachedInt("r"); } }

        public DictionaryInfo.Unit Unit
        {
            get
            {
                // Returns null both for id 0 and for ids missing from the dictionary.
                return this.Id != 0 ? CoreBase.Game.Dictionary.Units.ContainsKey (this.Id) ? CoreBase.Game.Dictionary.Units[this.Id] : null : null;
            }
        }
    }
}
