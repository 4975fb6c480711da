/*
 * Holds one login reward: its id and the awards that AwardBase.Create builds from the nested
 * presents.presents array.
 */
using System.Collections.Generic;
using SimpleJson;

namespace DictionaryInfo
{
    public class LoginAward
    {
        public readonly List<AwardBase> List = new List<AwardBase>();

        public LoginAward(JSONNode data)
        {
            Id = data["_id"].AsInt;

            var presents = data["presents"]["presents"].AsArray;

            foreach (JSONNode present in presents)
            {
                // Null results for unmapped present types are added as well.
                List.Add(AwardBase.Create(present));
            }
        }

        public int Id { get; private set; }
    }
}
