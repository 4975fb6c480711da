/*
 * Stand-in for the Java binding's object of Stats.LoadPlayerStatsResult (Google Play Games): a plain
 * holder of a status and player statistics.
 */
using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject : Stats_LoadPlayerStatsResult
    {
        private readonly Status _status;
        private readonly PlayerStats _playerStats;

        public Stats_LoadPlayerStatsResultObject(Status status, PlayerStats playerStats)
        {
            _status = status;
            _playerStats = playerStats;
        }

        public Status getStatus()
        {
            return _status;
        }

        public PlayerStats getPlayerStats()
        {
            return _playerStats;
        }
    }
}
