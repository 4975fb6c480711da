/*
 * Stand-in for the Adjust tracking SDK (com.adjust.sdk.Adjust): no tracking service is reached;
 * each event is written to the log.
 */
using UnityEngine;

namespace com.adjust.sdk
{
    public class Adjust
    {
        public static void trackEvent(AdjustEvent adjustEvent)
        {
            Debug.Log("Adjust stand-in: event " + adjustEvent.eventToken);
        }
    }
}
