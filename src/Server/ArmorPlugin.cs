
/*
 * Declares a class whose constructor takes a server controller and never uses it.
 */
namespace Server
{
	public class ArmorPlugin
	{
		public ArmorPlugin(ServerController server)
		{
		}
		
	}
}
