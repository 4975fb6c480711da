/*
 * A member of an alliance: {usr:{user}, rid: role, onl: online}.
 */
using Braredex.Vikings.Server.API;

namespace Data
{
    public class AllianceMemberData : BaseData
    {
        public AllianceMemberData(SimpleJson.JSONNode data)
            : base(data)
        {
        }

        public UserData User
        {
            get { return GetCached<UserData>("usr"); }
        }

        public AllianceMemberRoleType Role
        {
            get { return (AllianceMemberRoleType)GetCachedInt("rid"); }
        }

        public bool IsOnline
        {
            get { return GetCachedBool("onl"); }
        }
    }
}
