/*
 * Models a crafting material and how many units of it the player holds per quality class. The
 * counts are parsed from "cls" into Classes, both at construction and after Update has swapped in
 * new JSON. The event class builds the list from the "mat" array.
 */
using Braredex.Vikings.Server.API.Dictionary;
using Server;
using SimpleJson;
using System.Collections.Generic;

namespace Data
{
    public class MaterialData : BaseData
    {

        /// <summary>
        /// Maps each quality class to the count from that entry's "c" field.
        /// </summary>
        public readonly Dictionary<MaterialClassType, int> Classes = new Dictionary<MaterialClassType, int>();

        public MaterialData(JSONNode data) : base(data)
        {
            UpdateData();
        }

        public int MaterialId => GetCachedInt("mid");

        public override void Update(BaseData data)
        {
            base.Update(data);

            UpdateData();
        }

        /// <summary>
        /// Returns without change when "cls" is not an array; if a class id repeats, the last
        /// entry's count is kept.
        /// </summary>
        private void UpdateData()
        {
            JSONArray classNodes = GetJsonNode("cls").AsArray;
            if (classNodes == null)
                return;

            Classes.Clear();
            foreach (JSONNode node in classNodes)
            {
                Classes[(MaterialClassType)node["cid"].AsInt] = node["c"].AsInt;
            }
        }
    }

    public class MaterialEventData
    {
        public readonly List<MaterialData> List = new List<MaterialData>();

        public MaterialEventData(SocketEventData data)
        {
            JSONArray materialNodes = data.GetArray("mat");
            if (materialNodes == null)
                return;

            foreach (JSONNode node in materialNodes)
            {
                List.Add(new MaterialData(node));
            }
        }
    }
}
