/*
 * Reads MatId once, at construction, from the "et" field of the node's first element.
 */
using SimpleJson;

namespace Data
{
    public class MatData : BaseData
    {
        public MatData(JSONNode data)
            : base(data)
        {

            MatId = data[0]["et"].AsInt;

        }

        public int MatId
        {
            get; private set;
        }
    }
}
