/*
 * Stand-in for the MobileAppTracking SDK (MATSDK.MATBinding): no tracking service is reached; the
 * settings and each measured session and event are written to the log.
 */
using UnityEngine;

namespace MATSDK
{
    public static class MATBinding
    {
        public static void Init(string advertiserId, string conversionKey)
        {
            Debug.Log("MAT stand-in: init for advertiser " + advertiserId);
        }

        public static void SetDelegate(bool enable)
        {
            Debug.Log("MAT stand-in: delegate " + enable);
        }

        public static void SetPackageName(string packageName)
        {
            Debug.Log("MAT stand-in: package " + packageName);
        }

        public static void SetFacebookEventLogging(bool enable, bool limitEventAndDataUsage)
        {
            Debug.Log("MAT stand-in: Facebook event logging " + enable);
        }

        public static void MeasureSession()
        {
            Debug.Log("MAT stand-in: session");
        }

        public static void MeasureEvent(string eventName)
        {
            Debug.Log("MAT stand-in: event " + eventName);
        }
    }
}
