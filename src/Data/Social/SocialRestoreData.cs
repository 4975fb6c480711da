/*
 * Typed view of a social restore response that exposes the "bid" integer as Id.
 */
namespace Data.Social
{
    public class SocialRestoreData : BaseData
    {
        public SocialRestoreData(SimpleJson.JSONNode data) : base(data) {}

        public int Id
        {
            get { return GetCachedInt("bid"); }
        }
    }
}
