/// <summary>
/// Detail statistics group that only passes the name "Military/MilitaryTownStatisticsGroup" to its
/// base.
/// </summary>
public class MilitaryTownStatisticsGroup : DetailTownStatisticsGroup
{
	public MilitaryTownStatisticsGroup (): base ("Military/MilitaryTownStatisticsGroup")
	{
	}
}
