/// <summary>
/// Detail statistic value used as the power caption; its name argument defaults to
/// "Power/PowerTownStatisticsCaption" but callers may pass another.
/// </summary>
public class PowerTownStatisticsCaption: DetailTownStatisticValue
{
	public PowerTownStatisticsCaption (int index, string caption, string value, string detail = null, string prfabName = "Power/PowerTownStatisticsCaption") : base (index, caption, value, detail, prfabName)
	{
	}
}
