/*
 * Stand-in for the Google Play Games plugin's achievement (GooglePlayGames.BasicApi.Achievement):
 * the stand-in platform hands out none (see PlayGamesPlatform.GetAchievement).
 */
namespace GooglePlayGames.BasicApi
{
    public class Achievement
    {
        public string Id { get; set; }
        public string Description { get; set; }
        public int CurrentSteps { get; set; }
        public int TotalSteps { get; set; }
    }
}
