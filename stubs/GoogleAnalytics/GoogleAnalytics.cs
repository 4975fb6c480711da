/*
 * Stand-in for the Google Analytics tracker: no service is reached; each event is written to the log.
 */
public class GoogleAnalytics
{
    public static class Category
    {
        public const string connect = "connect";
    }

    public void LogEvent(string category, string action, string label, long value)
    {
        UnityEngine.Debug.Log(string.Format("GoogleAnalytics: {0} {1} {2} {3}", category, action, label, value));
    }
}
