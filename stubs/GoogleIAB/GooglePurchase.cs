/*
 * Stand-in for the Google Play billing plugin's purchase (Prime31 GooglePurchase). The stand-in
 * store makes none; the type is what the billing events carry.
 */
namespace Prime31
{
    public class GooglePurchase
    {
        public string productId;
        public string orderId;
        public string originalJson;
        public string signature;
        public string developerPayload;

        public override string ToString()
        {
            return string.Format("<GooglePurchase> productId: {0}, orderId: {1}, developerPayload: {2}", productId, orderId, developerPayload);
        }
    }
}
