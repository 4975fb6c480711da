/*
 * Reports which social sign-in services are flagged in the server state, as three booleans read
 * from "fb", "gc" and "gp".
 */
namespace Data.Social
{
    public class StateData : BaseData
    {
        public StateData(SimpleJson.JSONNode data) : base(data) {}

        public bool IsFacebook
        {
            get { return GetCachedBool("fb"); }
        }

        public bool IsGameCenter
        {
            get { return GetCachedBool("gc"); }
        }

        public bool IsPlayGames
        {
            get { return GetCachedBool("gp"); }
        }
    }
}
