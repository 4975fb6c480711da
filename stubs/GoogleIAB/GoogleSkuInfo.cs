/*
 * Stand-in for the Google Play billing plugin's product details (Prime31 GoogleSkuInfo). The
 * stand-in store lists none; the type is what the inventory event carries.
 */
namespace Prime31
{
    public class GoogleSkuInfo
    {
        public string productId;
        public string title;
        public string price;
        public long priceAmountMicros;
        public string priceCurrencyCode;
    }
}
