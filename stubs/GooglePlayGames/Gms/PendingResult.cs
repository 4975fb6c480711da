/*
 * Stand-in for Google Play services' pending result (Java binding, com.google.android.gms.common.api):
 * a plain holder; no request runs, so no result comes.
 */
namespace Com.Google.Android.Gms.Common.Api
{
    public class PendingResult<R> where R : Result
    {
    }
}
