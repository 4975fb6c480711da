using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    /// <summary>
    /// Init Delegate
    /// </summary>
    public delegate void InitDelegate();

    /// <summary>
    /// Callback for Hide Unity
    /// </summary>
    /// <param name="isUnityShown">Is unity shown</param>
    public delegate void HideUnityDelegate(bool isUnityShown);

    /// <summary>
    /// Platform detected by the Facebook SDK
    /// </summary>
    public enum FacebookUnityPlatform
    {
        /// <summary>
        /// Unknown platform
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Android
        /// </summary>
        Android = 1,

        /// <summary>
        /// iOS
        /// </summary>
        IOS = 2,

        /// <summary>
        /// WebGL
        /// </summary>
        WebGL = 3,

        /// <summary>
        /// WebPlayer
        /// </summary>
        WebPlayer = 4
    }

    /// <summary>
    /// Types of Open Graph Action
    /// </summary>
    public enum OGActionType
    {
        /// <summary>
        /// SEND action
        /// </summary>
        SEND,

        /// <summary>
        /// ASKFOR action
        /// </summary>
        ASKFOR,

        /// <summary>
        /// TURN action
        /// </summary>
        TURN
    }

    /// <summary>
    /// Types of HTTP Methods supported by the Facebook app requests API.
    /// </summary>
    public enum HttpMethod
    {
        /// <summary>
        /// HTTP Method of type GET
        /// </summary>
        GET,

        /// <summary>
        /// HTTP Method of type POST
        /// </summary>
        POST,

        /// <summary>
        /// HTTP Method of type DELETE
        /// </summary>
        DELETE
    }

    /// <summary>
    /// The share dialog mode (only applies to web and mobile).
    /// </summary>
    public enum ShareDialogMode : int
    {
        /// <summary>
        /// AUTOMATIC will try NATIVE first, then WEB and finally FEED
        /// </summary>
        AUTOMATIC = 0,
        
        /// <summary>
        /// NATIVE tries the Facebook app
        /// </summary>
        NATIVE = 1,

        /// <summary>
        /// WEB tries the web based dialog (needs FB login)
        /// </summary>
        WEB = 2,

        /// <summary>
        /// FEED tries the web based dialog without a login needed
        /// </summary>
        FEED = 3,
    }

    /// <summary>
    /// Base interface for all the results that are passed back from the SDK.
    /// </summary>
    public interface IResult
    {
        /// <summary>
        /// An error if one occurred, otherwise null.
        /// </summary>
        string Error { get; }

        /// <summary>
        /// Dictionary of object returned by the call.
        /// </summary>
        IDictionary<string, object> ResultDictionary { get; }

        /// <summary>
        /// The raw (JSON) result from the call.
        /// </summary>
        string RawResult { get; }

        /// <summary>
        /// Indicates whether the call was cancelled.
        /// </summary>
        bool Cancelled { get; }
    }

    /// <summary>
    /// Result object for Access Token Refresh
    /// </summary>
    public interface IAccessTokenRefreshResult : IResult
    {
        /// <summary>
        /// The refreshed access token.
        /// </summary>
        AccessToken AccessToken { get; }
    }

    /// <summary>
    /// Result object returned from a share call.
    /// </summary>
    public interface IShareResult : IResult
    {
        /// <summary>
        /// The ID of the post, null if cancelled.
        /// </summary>
        string PostId { get; }
    }

    /// <summary>
    /// Result object returned from an app link fetch
    /// </summary>
    public interface IAppLinkResult : IResult
    {
        /// <summary>
        /// Gets the url that this app should use for deep linking, etc.
        /// </summary>
        string Url { get; }

        /// <summary>
        /// Gets the url that should be redirected to, if the app can't handle the app link or the NativeUrl.
        /// </summary>
        string TargetUrl { get; }

        /// <summary>
        /// Gets a string to put into restoration intent if your app needs to bounce back. Only used for iOS.
        /// </summary>
        string Ref { get; }

        /// <summary>
        /// Gets extra app link data that further describes the action for the URL
        /// </summary>
        IDictionary<string, object> Extras { get; }
    }

    /// <summary>
    /// Result object returned from an app request call.
    /// </summary>
    public interface IAppRequestResult : IResult
    {
        /// <summary>
        /// The Request ID if the request was sent successfully, null if cancelled or on error.
        /// </summary>
        string RequestID { get; }

        /// <summary>
        /// A list of users who were sent the request.
        /// </summary>
        IEnumerable<string> To { get; }
    }
    
    /// <summary>
    /// Represents a result from a Graph API call.
    /// </summary>
    public interface IGraphResult : IResult
    {
        /// <summary>
        /// A list from the returned object under the 'data' field.
        /// </summary>
        IList<object> ResultList { get; }

        /// <summary>
        /// If the response contains a 'cover_photo' or 'picture' field then it will be downloaded as a texture.
        /// </summary>
        Texture2D Texture { get; }
    }
    
    /// <summary>
    /// Represents a group creation result.
    /// </summary>
    public interface IGroupCreateResult : IResult
    {
        /// <summary>
        /// The resulting group id.
        /// </summary>
        string GroupId { get; }
    }
    
    /// <summary>
    /// Internal Result call back 
    /// </summary>
    internal interface IInternalResult : IResult
    {
        /// <summary>
        /// Gets the callback id.
        /// </summary>
        string CallbackId { get; }
    }

    /// <summary>
    /// Represents a login result.
    /// </summary>
    public interface ILoginResult : IResult
    {
        /// <summary>
        /// The access token from the login if available.
        /// </summary>
        AccessToken AccessToken { get; }
    }

    /// <summary>
    /// Delegate for Facebook SDK Callbacks
    /// </summary>
    /// <typeparam name="T">Type implementing IResult for the callback</typeparam>
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
}
