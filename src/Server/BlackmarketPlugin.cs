/*
 * Declares a class whose constructor takes a server controller and does nothing with it.
 */
using Braredex.Vikings.Server.API.Dictionary;

namespace Server
{
	public class BlackMarketPlugin
	{
		public BlackMarketPlugin(ServerController server)
		{
		}
	}
}
