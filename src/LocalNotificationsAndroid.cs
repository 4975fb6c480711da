/*
 * Forwards notification calls to a static Java class through Unity's Android bridge, creating a
 * new bridge handle on every call.
 */
using System;
using UnityEngine;

public static class LocalNotificationsAndroid
{
	public static void CancelAllNotifications()
	{
		AndroidJavaClass javaClass = new AndroidJavaClass("crimea.arrjj.localnotificationsplugin.LocalNotificationManager");
		javaClass.CallStatic("CancelAllNotifications");
	}

	public static void CancelNotification(int id)
	{
		using (AndroidJavaClass javaClass = new AndroidJavaClass("crimea.arrjj.localnotificationsplugin.LocalNotificationManager"))
		{
			javaClass.CallStatic("CancelNotification", id);
		}
	}

	public static int SheduleNotification(DateTime dateTime, int bagesNum, string title = null, string content = null, string sound = null, string icon = null)
	{
		using (AndroidJavaClass javaClass = new AndroidJavaClass("crimea.arrjj.localnotificationsplugin.LocalNotificationManager"))
		{

        // The delay is passed as whole seconds from now, truncated, so a time 90.7 seconds ahead
        // sends 90. A time in the past gives a negative count.
        var res = 
		    javaClass.CallStatic<int>("SheduleNotification", title, content, (int)(dateTime - System.DateTime.Now).TotalSeconds, sound, icon, bagesNum);

        return res;
		}
	}
}
