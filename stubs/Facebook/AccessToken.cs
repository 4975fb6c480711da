/*
 * Stand-in for the Facebook SDK for Unity's access token (Facebook.Unity.AccessToken): with nobody
 * logged in (see FB) there is no current token.
 */
namespace Facebook.Unity
{
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; private set; }

        public string TokenString { get; private set; }

        public string UserId { get; private set; }
    }
}
