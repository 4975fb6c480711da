/*
 * Pairs the real and virtual costs of something, each as a Condition. Parse builds the pair from
 * JSON, and other parsers also construct it directly.
 */
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;
using UnityEngine;

namespace DictionaryInfo
{
    public class Obtains
    {
        public const int VIRTUAL = 1;
        public const int REAL = 2;

        /// <summary>
        /// The argument order is real first, then virtual.
        /// </summary>
        public Obtains(Condition r, Condition v)
        {
            Real = r;
            Virtual = v;
        }


        public Condition Real { get; private set; }
        public Condition Virtual { get; private set; }

        public static Obtains Parse(JSONNode data, string key = "obtainsContainer")
        {
            // Looks first for obtains inside the container key, then for obtains on the node
            // itself. Returns null when neither exists.
            JSONNode obtainsData = null;
            JSONNode obtainsContainer = data[key];
            if (obtainsContainer != null)
            {
                obtainsData = obtainsContainer["obtains"];
            }
            if (obtainsData == null)
            {
                obtainsData = data["obtains"];
            }
            if (obtainsData == null) return null;

            JSONArray obtains = obtainsData.AsArray;
            if (obtains == null) return null;


            Condition r = null;
            Condition v = null;
            // Only the first virtual entry and the first real entry are kept and later ones are
            // skipped. A side with no entry stays null.
            for (int j = 0, l = obtains.Count; j < l; j++)
            {
                JSONNode o = obtains[j];
                ObtainType type = (ObtainType) o["obtainType"].AsInt;
                if (type == ObtainType.VirtualObtain && v == null) v = Condition.Create(o);
                if (type == ObtainType.RealObtain && r == null) r = Condition.Create(o);
            }

            return new Obtains(r, v);
        }

        public override string ToString()
        {
            return string.Format("Obtains:\n    real='{0}',\n    virtual='{1}'", Real, Virtual);
        }
    }
}
