/*
 * Accepts a ServerController but registers no listeners, sends nothing and holds no state.
 */
namespace Server
{
    public class TempleEventPlugin
    {
        public TempleEventPlugin(ServerController server)
        { }
    }
}
