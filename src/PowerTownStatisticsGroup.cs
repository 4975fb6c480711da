/// <summary>
/// Detail statistics group that only passes the name "Power/PowerTownStatisticsGroup" to its base.
/// </summary>
public class PowerTownStatisticsGroup : DetailTownStatisticsGroup
{
	public PowerTownStatisticsGroup (): base ("Power/PowerTownStatisticsGroup")
	{
	}
}
