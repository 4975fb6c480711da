/// <summary>
/// Each property returns one localized text by indexing Language.listId with a fixed key. The
/// lookup is repeated on every read and nothing is cached, so a result follows whatever listId
/// holds at the moment of the call. The key behind each property is written only here, and the
/// properties are in no key order: Win_Name reads id2103, while id2105, id2106 and id2107 belong to
/// LoyaltyPoints, HelpMeConstructBuildingOfLevel and
/// HelpParticipantsInYourClanTheHigherLevelOfPalaceTheMoreHelpYouCanGet.
/// </summary>
public class XAlliance_PlayerIn_HelpClan_Screen
{
    public string YouHaventRequestedHelp
    {get{return Language.listId["id11595"];}}
    public string Building
    {get{return Language.listId["id6005"];}}
    public string RequestsForAssistanceNo
    {get{return Language.listId["id5883"];}}
    public string LoyaltyPoints
    {get{return Language.listId["id2105"];}}
    public string HelpMeFasterUpgradeNNToNLevel
    {get{return Language.listId["id225"];}}
    public string Prowess
    {get{return Language.listId["id5807"];}}
    public string Tab_ReceivedRequests
    {get{return Language.listId["id11592"];}}
    public string Knowledge
    {get{return Language.listId["id6004"];}}
    public string RunningProcessesAtMomentNo
    {get{return Language.listId["id11567"];}}
    public string Win_Name
    {get{return Language.listId["id2103"];}}
    public string PointsTodayEarned
    {get{return Language.listId["id901"];}}
    public string HelpMeConstructBuildingOfLevel
    {get{return Language.listId["id2106"];}}
    public string HereYouCanAskYourClansmenHelp_Text
    {get{return Language.listId["id11594"];}}
    public string Loyalty
    {get{return Language.listId["id2976"];}}
    public string TodayYouEarnedMaximumPointsAbilityGetPointsWillBeAvailableThrough
    {get{return Language.listId["id5882"];}}
    public string HelpParticipantsInYourClanTheHigherLevelOfPalaceTheMoreHelpYouCanGet
    {get{return Language.listId["id2107"];}}
    public string Tab_YourRequests
    {get{return Language.listId["id11593"];}}
}
