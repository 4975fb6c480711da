/*
 * Stand-in for Google Play Games' player statistics (Java binding, com.google.android.gms.games.stats):
 * a plain holder; the stand-in is never signed in, so none are loaded.
 */
namespace Com.Google.Android.Gms.Games.Stats
{
    public class PlayerStats
    {
    }
}
