/*
 * Copies the lid and cl values from a socket event into the read-only LoginId and Level.
 */
namespace Data
{
    public class FacebookEventData
    {
        public FacebookEventData(Server.SocketEventData data)
        {
            LoginId = data.GetString("lid");

            Level = data.GetInt("cl");
        }

        public string LoginId { get; private set; }

        public int Level { get; private set; }
    }
}
