/*
 * Each switch is an int stored under "PushNotification" plus the kind's name, so IsMailOn reads
 * and writes "PushNotificationMail", where 1 means on and any other stored value reads as off.
 */
using UnityEngine;

/// <summary>
/// The player's push notification choices, one switch per kind, kept on the device (all on until switched off).
/// </summary>
public static class PushNotificationManager
{
	public static bool IsCityEventsOn
	{
		get { return Get("CityEvents"); }
		set { Set("CityEvents", value); }
	}

	public static bool IsBoostsOn
	{
		get { return Get("Boosts"); }
		set { Set("Boosts", value); }
	}

	public static bool IsMailOn
	{
		get { return Get("Mail"); }
		set { Set("Mail", value); }
	}

	public static bool IsMilitaryOn
	{
		get { return Get("Military"); }
		set { Set("Military", value); }
	}

	public static bool IsCompetitionsOn
	{
		get { return Get("Competitions"); }
		set { Set("Competitions", value); }
	}

	public static bool IsAllianceNewsOn
	{
		get { return Get("AllianceNews"); }
		set { Set("AllianceNews", value); }
	}

	public static bool IsAllianceHelpOn
	{
		get { return Get("AllianceHelp"); }
		set { Set("AllianceHelp", value); }
	}

	public static bool IsDevelopersNewsOn
	{
		get { return Get("DevelopersNews"); }
		set { Set("DevelopersNews", value); }
	}

	private static bool Get(string name)
	{
		// A key never written returns the default 1, so a kind the player has not touched reads as
		// on.
		return PlayerPrefs.GetInt("PushNotification" + name, 1) == 1;
	}

	private static void Set(string name, bool value)
	{
		PlayerPrefs.SetInt("PushNotification" + name, value ? 1 : 0);
		// Save writes the prefs out at once, so each change is stored immediately rather than at
		// some later save.
		PlayerPrefs.Save();
	}
}
