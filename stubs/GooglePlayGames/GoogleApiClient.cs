/*
 * Stand-in for the Android Play-services binding type Com.Google.Android.Gms.Common.Api.GoogleApiClient
 * (the connection to Play services). There is no connection here; the type is only named by the
 * binding interfaces in src/Com.
 */
namespace Com.Google.Android.Gms.Common.Api
{
    public class GoogleApiClient
    {
    }
}
