/*
 * Models a piece of armor and the jewels set into it. The armor reads its key, id, slot and
 * quality class lazily from JSON. The jewels come from the "jwr" array: they are built into Jewels
 * at construction and rebuilt whenever Update replaces the data.
 */
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;
using System.Collections.Generic;

namespace Data
{
    public class ArmorData : BaseData
    {
        /// <summary>
        /// Holds the jewels from the most recent construction or Update, not a live view of the
        /// JSON.
        /// </summary>
        public List<ArmorJewelData> Jewels = new List<ArmorJewelData>();

        /// <summary>
        /// Armor
        /// </summary>
        public ArmorData(JSONNode data) : base(data)
        {
            foreach (JSONNode jewel in data["jwr"].AsArray)
            {
                Jewels.Add(new ArmorJewelData(jewel));
            }
        }

        public int Key => GetCachedInt("akk");

        public int Id => GetCachedInt("aid");

        public string UniqueId => GetCachedString("uid");

        public string StringKey => GetCachedString("skk");

        public string StringKeyJewelries => GetCachedString("skj");

        public int SlotId => GetCachedInt("sid");

        public MaterialClassType ClassType => (MaterialClassType)GetCachedInt("qid");

        /// <summary>
        /// The base update runs first so that _data holds the new JSON before the jewel list is
        /// cleared and rebuilt from it.
        /// </summary>
        public override void Update(BaseData data)
        {
            base.Update(data);
            Jewels.Clear();
            foreach (JSONNode jewel in _data["jwr"].AsArray)
            {
                Jewels.Add(new ArmorJewelData(jewel));
            }
        }

        /// <summary>
        /// Builds a new list from the current JSON on every call, separate from Jewels, so callers
        /// may change it freely.
        /// </summary>
        public List<ArmorJewelData> GetJewels()
        {
            List<ArmorJewelData> list = new List<ArmorJewelData>();
            foreach (JSONNode jewel in _data["jwr"].AsArray)
            {
                list.Add(new ArmorJewelData(jewel));
            }

            return list;
        }
    }


    public class ArmorJewelData : BaseData
    {
        public ArmorJewelData(JSONNode data) : base(data) { }

        public int JewelryType => GetCachedInt("jid");

        public MaterialClassType ClassType => (MaterialClassType)GetCachedInt("qid");

        public int SlotId => GetCachedInt("sid");
    }
}
