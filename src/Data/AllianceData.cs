/*
 * An alliance as the server sends it ("aln"): {aid, n, t, g, d, l, sid, ldr:{user}, mc, mm, pwr, rtn,
 * mmb:[{member}]}. The member list comes only with the full info (aln.inf). In a role-change system
 * mail the alliance also carries the player's new role (rid, as in a member).
 */
using Braredex.Vikings.Server.API;

namespace Data
{
    public class AllianceData : BaseData
    {
        public AllianceData(SimpleJson.JSONNode data)
            : base(data)
        {
        }

        public int Id
        {
            get { return GetCachedInt("aid"); }
        }

        public string Name
        {
            get { return GetCachedString("n"); }
        }

        public string Tag
        {
            get { return GetCachedString("t"); }
        }

        public string Gerb
        {
            get { return GetCachedString("g"); }
        }

        public string Description
        {
            get { return GetCachedString("d"); }
        }

        public string Language
        {
            get { return GetCachedString("l"); }
        }

        public AllianceStatusType AllianceStatus
        {
            get { return (AllianceStatusType)GetCachedInt("sid"); }
        }

        public UserData Leader
        {
            get { return GetCached<UserData>("ldr"); }
        }

        public int MembersCount
        {
            get { return GetCachedInt("mc"); }
        }

        public int MaxMembers
        {
            get { return GetCachedInt("mm"); }
        }

        public double Power
        {
            get { return GetCachedDouble("pwr"); }
        }

        public int RatingPlace
        {
            get { return GetCachedInt("rtn"); }
        }

        public AllianceMemberRoleType MemberRole
        {
            get { return (AllianceMemberRoleType)GetCachedInt("rid"); }
        }

        public AllianceMemberEventData Members
        {
            get { return GetCached<AllianceMemberEventData>("mmb"); }
        }
    }
}
