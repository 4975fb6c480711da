
/*
 * Declares a class whose only member is an empty parameterless constructor.
 */
namespace Server
{
	public class AnalyticsPlugin
	{
		public AnalyticsPlugin()
		{
			
		}
		
	}
}
