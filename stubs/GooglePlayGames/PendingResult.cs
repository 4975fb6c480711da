/*
 * Stand-in for the Android Play-services binding type Com.Google.Android.Gms.Common.Api.PendingResult<R>
 * (a result still to come). Nothing is ever pending here; the type is only named by the binding
 * interfaces in src/Com.
 */
namespace Com.Google.Android.Gms.Common.Api
{
    public class PendingResult<R> where R : Result
    {
    }
}
