/*
 * Item record giving an item id (key iid) and its count (key c).
 */
using SimpleJson;

namespace Data
{
    public class ItemData : BaseData
    {
        public ItemData(JSONNode data) : base(data)
        {
        }

        public int Id
        {
            get { return GetCachedInt("iid"); }
        }

        public int Count
        {
            get { return GetCachedInt("c"); }
        }
    }
}
