/*
 * Turns server messages under ErrorKey into an Error event carrying the integer read from the
 * "eid" field. It does not derive from BasePlugin and sends nothing.
 */
using System;

namespace Server
{
    public class ErrorPlugin
    {
        public const String ErrorKey = "act.err";

        public event ParameterHandler<int> Error;

        public ErrorPlugin(ServerController server)
        {
            server.AddServerEventListener(ErrorKey, ErrorHandler);
        }

        private void ErrorHandler(SocketEventData data)
        {
            if (Error != null)
                Error(data.GetInt("eid"));
        }
    }
}
