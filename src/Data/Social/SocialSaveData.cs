/*
 * Typed view of a social save response that exposes the "bid" integer as Id.
 */
namespace Data.Social
{
    public class SocialSaveData : BaseData
    {
        public SocialSaveData(SimpleJson.JSONNode data) : base(data) {}

        public int Id
        {
            get { return GetCachedInt("bid"); }
        }
    }
}
