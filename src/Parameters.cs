/*
 * Holds game settings on a Unity MonoBehaviour: constants, static language codes and instance
 * fields that are mostly edited in the inspector. Some fields are hidden from the inspector or
 * kept out of serialization, so they are set at run time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Server;

/// <summary>
/// Class contains game settings.
/// </summary>
public class Parameters : MonoBehaviour
{
    //List languages that maintained for localization
    public static readonly string[] KnownLanguages = new string[] { "ru", "en", "sp", "de", "fr", "it", "jp", "kr", "tr" };

    public const string BundleIdentifier = "com.braredex.vikings";

    public Parameters()
    {
    }

    public const int CompactDialogWidth = 570;

    public const int MiniChatWidth = 660;

    #region Inspector Settings
    /// <summary>
    /// These are serialized inspector fields, so values saved in the scene override the defaults
    /// written here.
    /// </summary>
    public int MAX_MAP_X_COORD = 512;
    public int MAX_MAP_Y_COORD = 1024;
    public bool IsDebug = true;
    public bool IsDebugVerbose = true;
    public string Ip = "192.168.0.222";
    public int Port = 9999;
    public string BaseLoginId;
    public string LoginId;
    public string FaqUrl = "http://sharehub.example/vikings/{0}/main.html";
    public string DictionaryBundleUrl = string.Empty;
    public string TextureCompression = "atc";

    /// <summary>
    /// True when both ids are equal, including when both are null.
    /// </summary>
    public bool IsSameLoginId
    {
        get { return BaseLoginId == LoginId; }
    }

    public bool CacheBundles = true;

    public bool RateUsEnabled = true;

    public string FacebookToken;
    public string FacebookUID;

    public string VersionValue;
    /// <summary>
    /// HideInInspector keeps this field out of the inspector. Because it is readonly, Unity does
    /// not serialize it, and the initializer value always applies.
    /// </summary>
    [HideInInspector]
    public readonly float LoadStepLength = 0.058823529411764705882352941176471f;

    public int MaxPauseTime = 300;

    [HideInInspector]
    public bool UnloadCityMap = true;

    [HideInInspector]
    public bool UnloadGlobalMap = true;

    [HideInInspector]
    public int UnloadTextureDelay = 15;

    /// <summary>
    /// NonSerialized fields are not saved with the scene, so each run starts from these defaults,
    /// and they can be changed only from code.
    /// </summary>
    [NonSerialized]
    public int CityMapStaticFramerate = 30;

    [NonSerialized]
    public int CityMapDynamicFramerate = 60;

    [NonSerialized]
    public int UIFramerate = 30;

    //some info about user's device
    [HideInInspector]
    public System.Version Version;

    [HideInInspector]
    public bool LowMemoryConfig;

    [HideInInspector]
    public bool LowTexturesConfig;

    /// <summary>
    /// Starts as true on each run and is neither serialized nor shown in the inspector.
    /// </summary>
    [NonSerialized, HideInInspector]
    public bool HaveWritePermissions = true;

    [NonSerialized]
    public bool FreezeAnimationOnScroll;

    [NonSerialized]
    public bool FreezeOffectsOnScroll;

    [NonSerialized, HideInInspector]
    public bool SupportOpenGL3;

    public bool PlayIntroInEditor;

    public bool IsDebugVerbose2;

    public bool DebugFacebook;

    public bool ShowPlacements;

    public SimpleJson.JSONArray BrokenProfiles;
    public bool CustomCaching;
    public string MainJsonRoot = "http://live.example/vikings/";
    #endregion
}
