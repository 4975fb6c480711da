/*
 * Reads a hero-sets event: city id, selected set id, set points and popup flag come from the
 * payload, and each element of "set" becomes a HeroSetData. A missing array leaves Sets empty, but
 * the scalar values are still assigned.
 */
using System;
using System.Collections.Generic;
using Server;
using SimpleJson;

namespace Data
{
    public class HeroSetEventData 
    {
        public readonly List<HeroSetData> Sets = new List<HeroSetData>();

        public HeroSetEventData(SocketEventData data)
        {
            this.CityId = data.GetInt("cid");
            this.SelectedSetId = data.GetInt("cs");
            this.SetsPoints = data.GetInt("p");
            this.ShowPopup = data.GetBool("sp");

            var setsArray = data.GetArray("set");
            if (setsArray == null) return;

            foreach (JSONNode item in setsArray)
                this.Sets.Add(new HeroSetData(item));
        }

        public Boolean ShowPopup { get; private set; }

        public Int32 CityId { get; private set; }

        public Int32 SelectedSetId { get; private set; }

        public Int32 SetsPoints { get; private set; }
    }
}
