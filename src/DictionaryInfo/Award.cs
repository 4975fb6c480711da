/*
 * An award entry with an id, a probability and a list of presents. Each present is built through
 * AwardBase.Create and added in JSON order.
 */
using System.Collections.Generic;

namespace DictionaryInfo
{
    public class Award
    {
        public readonly List<AwardBase> List = new List<AwardBase>();


        public Award(SimpleJson.JSONNode data)
        {
            Id = data["_id"].AsInt;
            Probability = data["probability"].AsInt;

            var presents = data["presents"].AsArray;
            foreach (SimpleJson.JSONNode present in presents)
                List.Add(AwardBase.Create(present));
        }

        public int Id { get; private set; }

        public int Probability { get; private set; }
    }
}
