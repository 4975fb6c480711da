/*
 * A member of an alliance: the user's own fields (uid, fn, ...) with rid: role and onl: online.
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

        private UserData _user;

        public UserData User
        {
            get { return _user ?? (_user = new UserData(_data)); }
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
