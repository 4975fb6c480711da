/*
 * Personal competition participant, adding the user record from key usr to the inherited points
 * and place.
 */
using Data;
using SimpleJson;

public class UserCompetitionMemberData : CompetitionMemberData
{
    public UserData User
    {
        get { return GetCached<UserData>("usr"); }
    }

    public UserCompetitionMemberData(JSONNode data) : base(data)
    {
    }
}
