using System;
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;

namespace Server
{
    /// <summary>
    /// Load balancing plugin.
    /// This plugin authenticates on the login server
    /// and reports the login result.
    /// </summary>
    public class BalancerPlugin
    {
        public const string BalancerLoginSuccess = "scl.atn";
        
        public delegate void LoginSuccessHandler(Data.BalancerLoginData data);

        public event LoginSuccessHandler LoginSuccess;

        public BalancerPlugin(ServerController server)
        {
            server.AddServerEventListener(BalancerLoginSuccess, BalancerLoginSuccessHandler);
        }

        private void BalancerLoginSuccessHandler(SocketEventData data)
        {
            if(LoginSuccess != null)
                LoginSuccess(new Data.BalancerLoginData(data));
        }
        
        public bool Authenticate()
        {
            CoreBase.Log("Authenticating on login server");
            if(CoreBase.Params == null)
            {
                CoreBase.LogError("Authenticate: Params is null");
                CoreBase.GoogleAnalytics.LogEvent("connect", "075_login_failed", "Authenticate: Params is null", 0);
                return false;
            }
            if(CoreBase.Game.Dictionary == null)
            {
                CoreBase.LogError("Authenticate: Dictionary is null");
                CoreBase.GoogleAnalytics.LogEvent("connect", "075_login_failed", "Authenticate: Dictionary is null", 0);
                return false;
            }
            if(CoreBase.Socket == null)
            {
                CoreBase.LogError("Authenticate: Socket is null");
                CoreBase.GoogleAnalytics.LogEvent("connect", "075_login_failed", "Authenticate: Socket is null", 0);
                return false;
            }
            
            if(CoreBase.Params.IsDebug)
                Ngui.gui.LoadScreenPanel.DebugText = "5. Authenticating on login server";

            var json = new SimpleJson.JSONClass();
            json["e"] = BalancerLoginSuccess;
            json["v"] = 1;
            json["nid"] = "AN";
            json["d"] = CoreBase.Game.Dictionary.Version;
            string md5 = string.Empty;
            if (!UnityEngine.Application.isEditor || CoreBase.Params.DebugFacebook)
            {
                json["lid"] = CoreBase.Params.LoginId;
                md5 = Helper.MD5("1_" + CoreBase.Params.LoginId + "_1");
            }
            else
            {
                var t_EditorLoginId = UnityEngine.PlayerPrefs.GetString("EditorUserId", string.Empty);
                var t_LoginId = string.IsNullOrEmpty(t_EditorLoginId) ? CoreBase.Params.LoginId : t_EditorLoginId;
                json["lid"] = t_LoginId;
                md5 = Helper.MD5("1_"+ t_LoginId +"_1");
            }
            json["tn"] = md5;
            json["sx"] = 1;
            json["u"] = BackofficeTracker.instance != null ? BackofficeTracker.instance.AdvetisingId : string.Empty;
            json["inr"] = string.Empty;
            json["loc"] = DataHelper.GetLanguage();
            json["dli"] = UnityEngine.SystemInfo.deviceUniqueIdentifier;
            json["pv"] = UnityEngine.SystemInfo.operatingSystem;
            json["dn"] = UnityEngine.SystemInfo.deviceModel;
            json["dai"] = BackofficeTracker.instance != null ? BackofficeTracker.instance.AdvetisingId : string.Empty;
            json["dc"] = LanguageInitializer.systemLanguage();
            var bundleIdentifier = string.Empty;

            #if UNITY_ANDROID
            bundleIdentifier = "com.braredex.vikings";
            #endif
            
            json["cn"] = bundleIdentifier;
            json["cv"] = CoreBase.Params.VersionValue;
            
            string androidRegExp = "com.google";
            json["gpa"] = BackofficeTracker.GetAndroidAccounts(androidRegExp);
            
            CoreBase.Socket.SendBalanser((int)ReceiverTypesSend.LOGIN, "[" + json + "]");

            return true;
        }
    }
}
