/*
 * Stand-in for the Android Play-services binding type Com.Google.Android.Gms.Games.Stats.PlayerStats
 * (a signed-in player's statistics). Nobody is signed in here, so there are none; the type is only
 * named by the binding interfaces in src/Com.
 */
namespace Com.Google.Android.Gms.Games.Stats
{
    public class PlayerStats
    {
    }
}
