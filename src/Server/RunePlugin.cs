/*
 * Accepts a ServerController but registers no listeners, sends nothing and keeps no state.
 */
namespace Server
{
    public class RunePlugin
    {
        public RunePlugin(ServerController server)
        { }
    }
}
