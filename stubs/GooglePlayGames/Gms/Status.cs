/*
 * Stand-in for Google Play services' result status (Java binding, com.google.android.gms.common.api):
 * a plain holder.
 */
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }
}
