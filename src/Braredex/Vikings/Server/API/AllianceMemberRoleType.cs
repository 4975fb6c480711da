/*
 * Alliance member ranks, with many names for each value: Leader's group is 5, Regent's 4,
 * Diplomat's 3, Socialist's 2, Admin's 1, and None is 0 for non-members. Aliases compare equal, so
 * code cannot tell them apart.
 */
namespace Braredex.Vikings.Server.API
{
    public enum AllianceMemberRoleType
    {
        None = 0,
        NotMember = None,
        Leader = 5,
        Chieftain = Leader,
        Jarl = Leader,
        AllianceOfficer = Leader,
        Viking = Leader,
        Admin = 1,
        Member = Admin,
        Recruit = Admin,
        Coastguard = Admin,
        Regent = 4,
        Minister = Regent,
        Deputy = Regent,
        Elder = Regent,
        Gatekeeper = Regent,
        Bard = Regent,
        AllianceForeman = Regent,
        Diplomat = 3,
        Officer = Diplomat,
        Highsman = Diplomat,
        Socialist = 2,
        Veteran = Socialist,
        Huntsman = Socialist
    }
}
