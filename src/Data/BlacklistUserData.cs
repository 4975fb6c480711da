/*
 * Exposes one blacklisted user's id, name, photo, description, location and alliance as an
 * IContactData, with location and alliance built lazily and cached.
 */
using SimpleJson;
using System;

namespace Data
{
    public class BlacklistUserData : BaseData, IContactData
    {
        public BlacklistUserData(JSONNode data) : base(data) { }

        public Int32 Id { get { return GetCachedInt("uid"); } }

        public String Name { get { return GetCachedString("n"); } }

        public String Photo { get { return GetCachedString("ph"); } }

        public String Description { get { return this.GetCachedString("d"); } }

        public LocationData Location { get { return this.GetCached<LocationData>("lcn"); } }

        public AllianceData Alliance { get { return this.GetCached<AllianceData>("aln"); } }
    }
}
