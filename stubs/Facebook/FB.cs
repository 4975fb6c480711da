/*
 * Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB): no Facebook service is reached. It
 * initializes at once, nobody is ever logged in, a login comes back cancelled with no token, and a
 * Graph call comes back with an error. The SDK's results are those of src/Facebook/Unity/Facebook.cs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        private const string NotLoggedIn = "Not logged in to Facebook";

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return false; }
        }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            Debug.Log("FB stand-in: initialized");
            if (onInitComplete != null) onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Debug.Log("FB stand-in: login cancelled, nobody is logged in");
            if (callback != null) callback(new LoginResult());
        }

        public static void LogOut()
        {
            Debug.Log("FB stand-in: log out");
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Debug.Log("FB stand-in: " + method + " " + query + " refused, nobody is logged in");
            if (callback != null) callback(new GraphResult());
        }

        private class LoginResult : ILoginResult
        {
            public AccessToken AccessToken { get { return null; } }
            public string Error { get { return null; } }
            public IDictionary<string, object> ResultDictionary { get { return null; } }
            public string RawResult { get { return null; } }
            public bool Cancelled { get { return true; } }
        }

        private class GraphResult : IGraphResult
        {
            public IList<object> ResultList { get { return null; } }
            public Texture2D Texture { get { return null; } }
            public string Error { get { return NotLoggedIn; } }
            public IDictionary<string, object> ResultDictionary { get { return null; } }
            public string RawResult { get { return null; } }
            public bool Cancelled { get { return false; } }
        }
    }
}
