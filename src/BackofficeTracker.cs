/*
 * Sends attribution and conversion events to the MAT and Adjust SDKs through Unity's Android
 * bridge. Awake makes the component a persistent singleton, reads the advertising id and sets up
 * both SDKs. InitListeners must be called after that, once the server layer exists, to route
 * server MAT events into StatsEventHandler. That handler maps each server event id to a MAT action
 * name and an Adjust token. Each tracking call is skipped unless its SDK flag was set during
 * setup. Java and SDK failures are logged, not thrown.
 */
using UnityEngine;
using Data;
using System;
using com.adjust.sdk;
using SimpleJson;

public class BackofficeTracker : MonoBehaviour
{
	const string ACTION_BECOME_DEPOSITOR = "become_depositor";
	const string ACTION_REACH_5TH_LEVEL = "reaches_fifth_level";
	const string ACTION_REACH_10TH_LEVEL = "reaches_tenth_level";
	const string ACTION_DAY_1_RETENTION = "day_1_retention";
	const string ACTION_DAY_7_RETENTION = "day_7_retention";
	const string ACTION_JOIN_CREATE_ALLIANCE = "join_or_create_alliance";
	const string ACTION_FACEBOOK_LOGIN = "facebook_login";
	const string ACTION_TUTORIAL_COMPLETE = "complete_tutorial";
	
	/// <summary>
	/// These flags are set only when setup finishes without an exception, and the track methods
	/// check them before calling their SDK.
	/// </summary>
	bool _matInited = false;
	bool _adjustInited = false;

	public string MAT_ADVERTISER_ID = "YOUR_MAT_ADVERTISER_ID";
	public string MAT_KEY_ANDROID = "YOUR_MAT_CONVERSION_KEY";
	public string MAT_KEY_IOS = "YOUR_MAT_CONVERSION_KEY";

	private string _advetisingId = string.Empty;
	/// <summary>
	/// When the cached id is empty, for example because the fetch in Awake failed, each read calls
	/// into Java again before returning.
	/// </summary>
	public string AdvetisingId
	{
		get
		{
			if (_advetisingId.Length == 0)
			{
				InitAdId();
			}
			return _advetisingId;
		}
	}

	public static BackofficeTracker instance = null;


	void Awake()
	{
		// The most recent Awake sets the static instance. DontDestroyOnLoad keeps this object
		// alive across scene loads.
		instance = this;
		DontDestroyOnLoad(instance.gameObject);

		InitAdId();
		InitMAT();
		InitAdjust();
	}

	public void InitListeners()
	{
		CoreBase.Server.Mat.MatEvent += StatsEventHandler;
	}

	void InitMAT()
	{
		try
		{
			string matKey =  string.Empty;

			matKey = MAT_KEY_ANDROID;
			
			// If any SDK call here throws, _matInited stays false and MATTrackEvent returns
			// without doing anything from then on.
			MATSDK.MATBinding.Init(MAT_ADVERTISER_ID, matKey);
			MATSDK.MATBinding.SetDelegate(true);
			MATSDK.MATBinding.SetPackageName("com.braredex.vikings");
			MATSDK.MATBinding.SetFacebookEventLogging(true, false);
			MATSDK.MATBinding.MeasureSession();
			
			_matInited = true;

			CoreBase.Log("MAT inited succesfuly");
		}
		catch (Exception e)
		{
			CoreBase.LogWarning("Could not init MAT");
		}
	}

	void InitAdjust()
	{
		try
		{
			// This method makes no SDK setup call, so the flag is always set and Adjust tracking
			// is enabled once Awake has run.
			_adjustInited = true;
			CoreBase.Log("Adjust inited succesfuly");
		}
		catch (Exception e)
		{
			CoreBase.LogWarning("Could not init Adjust");
		}
	}

	void StatsEventHandler(UpdateTypes type, MatData data)
	{
		// The switch compares MatId with the enum values cast to int. Ids not listed here,
		// including Undefined (0), are ignored.
		switch (data.MatId)
		{
			case (int)MATEventTypes.BecomDepositor:
                // The depositor event is sent at most once per user and app version. The key is
                // the user id followed by the action name: user 42 gives "42become_depositor". The
                // event fires only when the stored value differs from the current version, which
                // is then stored. A new version lets the event fire again.
                string currentPrefsKey = CoreBase.Game.User.Id.ToString() + ACTION_BECOME_DEPOSITOR;
                string currentPrefsValue = PlayerPrefs.GetString(currentPrefsKey, string.Empty);
                string currentVersion = CoreBase.Params.VersionValue;
                if (currentPrefsValue != currentVersion)
                {
                    MATTrackEvent(ACTION_BECOME_DEPOSITOR);
                    AdjustTrackEvent(GetAdjustEventToken(MATEventTypes.BecomDepositor));

                    PlayerPrefs.SetString(currentPrefsKey, currentVersion);
                }
				break;
			case (int)MATEventTypes.Day1Retention:
				MATTrackEvent(ACTION_DAY_1_RETENTION);
                AdjustTrackEvent(GetAdjustEventToken(MATEventTypes.Day1Retention));
				break;
			case (int)MATEventTypes.Day7Retention:
				MATTrackEvent(ACTION_DAY_7_RETENTION);
                AdjustTrackEvent(GetAdjustEventToken(MATEventTypes.Day7Retention));
				break;
			case (int)MATEventTypes.Reaches5Level:
				MATTrackEvent(ACTION_REACH_5TH_LEVEL);
                AdjustTrackEvent(GetAdjustEventToken(MATEventTypes.Reaches5Level));
				break;
			case (int)MATEventTypes.Reaches10Level:
				MATTrackEvent(ACTION_REACH_10TH_LEVEL);
                AdjustTrackEvent(GetAdjustEventToken(MATEventTypes.Reaches10Level));
				break;
			case (int)MATEventTypes.JoinOrCreateAlliance:
				MATTrackEvent(ACTION_JOIN_CREATE_ALLIANCE);
                AdjustTrackEvent(GetAdjustEventToken(MATEventTypes.JoinOrCreateAlliance));
				break;
			case (int)MATEventTypes.FacebookLogin:
				MATTrackEvent(ACTION_FACEBOOK_LOGIN);
                AdjustTrackEvent(GetAdjustEventToken(MATEventTypes.FacebookLogin));
                break;
			case (int)MATEventTypes.TutorialComplete:
				MATTrackEvent(ACTION_TUTORIAL_COMPLETE);
                AdjustTrackEvent(GetAdjustEventToken(MATEventTypes.TutorialComplete));
                break;
		}
	}

	/// <summary>
	/// Public so other code can send a named MAT event directly; nothing is sent before MAT setup
	/// has succeeded.
	/// </summary>
	public void MATTrackEvent(string name)
	{
		if (!_matInited) return;
		MATSDK.MATBinding.MeasureEvent(name);
		CoreBase.Log("MAT track event " + name);
	}

	public void AdjustTrackEvent(string name)
	{
		if (!_adjustInited) return;
		// The event is built from the token returned by GetAdjustEventToken, which is empty for a
		// type it does not map.
		Adjust.trackEvent(new AdjustEvent(name));
		CoreBase.Log("Adjust track event " + name);
	}

	private enum MATEventTypes
	{
		Undefined = 0,
		BecomDepositor = 1,
		Reaches5Level = 2,
		Day1Retention = 3,
		Day7Retention = 4,
		JoinOrCreateAlliance = 5,
		Reaches10Level = 6,
		FacebookLogin = 7,
		TutorialComplete = 8,
	}

	/// <summary>
	/// Maps an event type to its Adjust token. Undefined and any unlisted value return an empty
	/// string.
	/// </summary>
	private string GetAdjustEventToken(MATEventTypes type)
	{
		string result = string.Empty;

		switch (type)
		{
			case MATEventTypes.BecomDepositor:
				result = "ADJUST_TOKEN_BECOME_DEPOSITOR";
				break;
			case MATEventTypes.Day1Retention:
				result = "ADJUST_TOKEN_DAY_1_RETENTION";
				break;
			case MATEventTypes.Day7Retention:
				result = "ADJUST_TOKEN_DAY_7_RETENTION";
				break;
			case MATEventTypes.Reaches5Level:
				result = "ADJUST_TOKEN_REACH_5TH_LEVEL";
				break;
			case MATEventTypes.Reaches10Level:
				result = "ADJUST_TOKEN_REACH_10TH_LEVEL";
				break;
			case MATEventTypes.JoinOrCreateAlliance:
				result = "ADJUST_TOKEN_JOIN_CREATE_ALLIANCE";
				break;
			case MATEventTypes.FacebookLogin:
				result = "ADJUST_TOKEN_FACEBOOK_LOGIN";
				break;
			case MATEventTypes.TutorialComplete:
				result = "ADJUST_TOKEN_TUTORIAL_COMPLETE";
				break;
		}

		return result;
	}

	void InitAdId()
	{
		_advetisingId = GetGAID();
	}

	/// <summary>
	/// Calls the Google Play services AdvertisingIdClient through JNI. It gets the current activity
	/// from UnityPlayer, calls getAdvertisingIdInfo, then getId. Any exception, such as on a
	/// platform without these Java classes, is logged and gives an empty string.
	/// </summary>
	private string GetGAID()
	{
		string AD_ID = string.Empty;
		try
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
			var c1 = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient");
			var c2 = c1.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", currentActivity);
			AD_ID = c2.Call<string>("getId");
		}
		catch (Exception e)
		{
			Debug.LogError("Could not get GAID: " + e);
			return string.Empty;
		}
		return AD_ID;
	}

	/// <summary>
	/// Reads the Settings.Secure android_id value through the application context's content
	/// resolver. It returns an empty string on any exception.
	/// </summary>
	private string GetAID()
	{
		string AD_ID = string.Empty;
		try
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaClass clsSettingsSecure = new AndroidJavaClass("android/provider/Settings$Secure");
			AD_ID = clsSettingsSecure.CallStatic<string>("getString", currentActivity.Call<AndroidJavaObject>("getApplicationContext").Call<AndroidJavaObject>("getContentResolver"), "android_id");
		}
		catch (Exception e)
		{
			Debug.LogError("Could not get AID");
			return string.Empty;
		}
		return AD_ID;
	}

	private string GetIFA()
	{
		string AD_ID = string.Empty;

		return AD_ID;
	}

	/// <summary>
	/// Lists the names of device accounts of the given type as JSON. The names are joined with
	/// commas, wrapped in brackets and parsed. If any Java call throws, the text stays empty and
	/// "[]" is parsed.
	/// </summary>
	public static SimpleJson.JSONNode GetAndroidAccounts(string bundleString)
	{
		string ret = string.Empty;
		try
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");

			var unityContext = currentActivity.Call<AndroidJavaObject>("getApplication");
			var accountManagerClass = new AndroidJavaClass("android.accounts.AccountManager");
			var accountManager = accountManagerClass.CallStatic<AndroidJavaObject>("get", unityContext);
			var accountArray = accountManager.Call<AndroidJavaObject>("getAccountsByType", bundleString);

			// Converts the Java account array into managed objects so that each Account's name
			// field can be read.
			AndroidJavaObject[] accounts = AndroidJNIHelper.ConvertFromJNIArray<AndroidJavaObject[]>(accountArray.GetRawObject());
			string[] strAccounts = new string[accounts.Length];
			for (int i = 0; i < accounts.Length; i++)
			{
				strAccounts[i] = accounts[i].Get<string>("name");
			}

			ret = string.Join(",", strAccounts);
		}
		catch (Exception e)
		{
			Debug.LogWarning("!!!!!!!!!!!!!!!!!!!! " + e.Message);
		}

		return SimpleJson.JSON.Parse("[" + ret + "]");
	}

}
