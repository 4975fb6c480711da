/// <summary>
/// Tabs container that loads the castle statistics tabs prefab and adds no behaviour of its own.
/// </summary>
public class StatisticTabsContainer : TabsContainer
{
    public StatisticTabsContainer() : base("BuildingsPanel/Castle/StatisticTabsContainer")
    {
    }
}
