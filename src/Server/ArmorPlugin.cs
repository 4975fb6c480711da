using Braredex.Vikings.Server.API.Tracking;

namespace Server
{
	public class ArmorPlugin
	{
		public ArmorPlugin(ServerController server)
		{
		}
		
	}
}
