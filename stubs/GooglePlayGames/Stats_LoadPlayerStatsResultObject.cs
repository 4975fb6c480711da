/*
 * Stand-in for the Android Play-services binding object
 * Com.Google.Android.Gms.Games.Stats.Stats_LoadPlayerStatsResultObject (the answer to loading the
 * player's statistics). Nobody is signed in here: it holds no statistics and no status.
 */
using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject : Stats_LoadPlayerStatsResult
    {
        public Status getStatus()
        {
            return null;
        }

        public PlayerStats getPlayerStats()
        {
            return null;
        }
    }
}
