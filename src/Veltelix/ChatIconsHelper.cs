/*
 * Maps alliance roles and VIP levels to chat icon sprite names.
 */
using Braredex.Vikings.Server.API;

namespace Veltelix
{
    public static class ChatIconsHelper
    {
        public static string GetRankIconNameByRank(AllianceMemberRoleType rank)
        {
            switch (rank)
            {
                // Each named role has its own icon. Socialist and any unlisted role share
                // "number4".
                case AllianceMemberRoleType.Admin:
                    return "number5";
                case AllianceMemberRoleType.Leader:
                    return "number1";
                case AllianceMemberRoleType.Regent:
                    return "number2";
                case AllianceMemberRoleType.Diplomat:
                    return "number3";
                case AllianceMemberRoleType.Socialist:
                    return "number4";
                default:
                    return "number4";
            }
        }

        public static string GetVipIconNameByVipLevel(int vipLevel)
        {
            // There is no range check: level 3 gives "vip3", and 0 gives "vip0".
            return "vip" + vipLevel;
        }
    }
}
