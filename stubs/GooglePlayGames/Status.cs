/*
 * Stand-in for the Android Play-services binding type Com.Google.Android.Gms.Common.Api.Status
 * (the outcome of a Play-services call). Nothing signs in here, so no call has an outcome: the type
 * is only named by the binding interfaces in src/Com.
 */
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }
}
