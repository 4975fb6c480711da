/*
 * Typed view of a player record: id, levels, power, VIP level, display name and photo, plus nested
 * location, alliance and city-phantom objects read through GetCached.
 */
namespace Data
{
    public class UserData : BaseData
    {
        /// <summary>
        /// Fraction is a plain field that starts as Skynet and is not read from the payload.
        /// </summary>
        public UserFraction Fraction = UserFraction.Skynet;


        public UserData(SimpleJson.JSONNode data)
            : base(data)
        {
        }

        public int Id
        {
            get { return GetCachedInt("uid"); }
        }

        public int UserLevel
        {
            get { return GetCachedInt("ul"); }
        }

        public int CityLevel
        {
            get { return GetCachedInt("cl"); }
        }

        public double PowerTotal
        {
            get { return GetCachedDouble("pwr"); }
        }

        public int VipLevel
        {
            get { return GetCachedInt("vl"); }
        }

        /// <summary>
        /// Prefers "fn" and falls back to "f" when "fn" is null or empty; Photo follows the same
        /// pattern with "ph" then "p".
        /// </summary>
        public string Name
        {
            get
            {
                string name = GetCachedString("fn");
                return string.IsNullOrEmpty(name) ? GetCachedString("f") : name;
            }
        }

        public string Photo
        {
            get
            {
                string photo = GetCachedString("ph");
                return string.IsNullOrEmpty(photo) ? GetCachedString("p") : photo;
            }
        }

        public LocationData Location
        {
            get { return GetCached<LocationData>("lcn"); }
        }

        public AllianceData Alliance
        {
            get { return GetCached<AllianceData>("aln"); }
        }

        public CityPhantomData CityPhantom
        {
            get { return GetCached<CityPhantomData>("phn"); }
        }
    }
}
