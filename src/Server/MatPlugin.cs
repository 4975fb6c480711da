/*
 * Listens for one server message and, when it carries an evt array, raises MatEvent as an Add with
 * the parsed MatData.
 */
using Braredex.Vikings.Server.API;
using Data;

namespace Server
{
    public class MatPlugin : BasePlugin
    {
        public const string MAT_EVENT = "usr.kms";


        public event UpdateHandler<MatData> MatEvent;


        public MatPlugin(ServerController server)
        {
            server.AddServerEventListener(MAT_EVENT, MatEventHandler);
        }

        void MatEventHandler(SocketEventData data)
        {
            var kmsData = data.GetArray("evt");

            // If GetArray yields null, the handler returns before any subscriber check, so nothing
            // is raised.
            if (kmsData == null) return;

            if (MatEvent != null)
            {
                MatEvent(UpdateTypes.Add, new MatData(kmsData));
            }
        }
    }
}
