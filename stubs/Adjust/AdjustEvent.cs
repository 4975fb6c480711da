/*
 * Stand-in for the Adjust tracking SDK's event (com.adjust.sdk.AdjustEvent): the event's token.
 */
namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        public readonly string eventToken;

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }
    }
}
