/*
 * Stand-in for Google Play services' API client (Java binding, com.google.android.gms.common.api):
 * a plain holder; the device services are not here.
 */
namespace Com.Google.Android.Gms.Common.Api
{
    public class GoogleApiClient
    {
    }
}
