/*
 * Models a stored jewel type together with how many of it the player holds in each quality class.
 * The per-class counts are parsed from "cls" into Classes, at construction and again after every
 * Update. The event class lists the jewels found in "jwr".
 */
using Braredex.Vikings.Server.API.Dictionary;
using Server;
using SimpleJson;
using System.Collections.Generic;

namespace Data
{
    public class JewelData : BaseData
    {

        /// <summary>
        /// Maps each quality class to its count, taken from the entries' "cid" and "c" fields.
        /// </summary>
        public readonly Dictionary<MaterialClassType, int> Classes = new Dictionary<MaterialClassType, int>();

        public JewelData(JSONNode data) : base(data)
        {
            UpdateData();
        }

        public int Type => GetCachedInt("jid");

        public override void Update(BaseData data)
        {
            base.Update(data);
            UpdateData();
        }

        /// <summary>
        /// Leaves Classes unchanged when "cls" is not an array. If two entries share a "cid", the
        /// later count wins.
        /// </summary>
        private void UpdateData()
        {
            JSONArray array = GetJsonNode("cls").AsArray;
            if (array == null)
                return;

            foreach (JSONNode node in array)
            {
                Classes[(MaterialClassType)node["cid"].AsInt] = node["c"].AsInt;
            }
        }
    }

    public class JewelEventData
    {
        public readonly List<JewelData> List = new List<JewelData>();

        public JewelEventData(SocketEventData data)
        {
            JSONArray array = data.GetArray("jwr");
            if (array == null)
                return;

            foreach (JSONNode node in array)
            {
                List.Add(new JewelData(node));
            }
        }
    }
}
