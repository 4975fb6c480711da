/*
 * Stand-in for the Google Play Games plugin's client settings
 * (GooglePlayGames.BasicApi.PlayGamesClientConfiguration): the stand-in platform needs none.
 */
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}
