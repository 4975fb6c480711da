/*
 * Accepts a server controller but registers no listeners and keeps no state.
 */
using Braredex.Vikings.Server.API.Dictionary;

namespace Server
{
    public class GlobalEventPlugin
    {
        public GlobalEventPlugin(ServerController server)
        {
                        
        }
    }
}
