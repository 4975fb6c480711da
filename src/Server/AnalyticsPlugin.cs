using Braredex.Vikings.Server.API.Tracking;

namespace Server
{
	public class AnalyticsPlugin
	{
		public AnalyticsPlugin()
		{
			
		}
		
	}
}
