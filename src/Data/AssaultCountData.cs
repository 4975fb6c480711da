/*
 * How many alliance assaults the user may join (ass.cnt): {jc}.
 */
namespace Data
{
    public class AssaultCountData : BaseData
    {
        public AssaultCountData(SimpleJson.JSONNode data)
            : base(data)
        {
        }

        public int JoinCount
        {
            get { return GetCachedInt("jc"); }
        }
    }
}
