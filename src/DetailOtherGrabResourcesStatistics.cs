/* The looted-resources page of the older town statistics: one group per resource, filled by each
 * version. */
public abstract class DetailOtherGrabResourcesStatistics : DetailStatistics
{
    /// <summary>
    /// Each abstract method gets the group it must fill and can create its own separator and rows
    /// there.
    /// </summary>
    protected abstract void CreateFoodStatistics(StatisticGroupType groupType);

    protected abstract void CreateWoodStatistics(StatisticGroupType groupType);

    protected abstract void CreateMetalStatistics(StatisticGroupType groupType);

    protected abstract void CreateStoneStatistics(StatisticGroupType groupType);

    protected abstract void CreateSilverStatistics(StatisticGroupType groupType);

    protected override void FillStatistics()
    {
        base.FillStatistics();
        // Each resource uses its own StatisticGroupType as a separate container, whatever the
        // member's name. GetGroup adds containers to the scroll on first use, so the call order
        // sets the order on screen.
        CreateFoodStatistics(StatisticGroupType.Common);
        CreateWoodStatistics(StatisticGroupType.ResourcesCommon);
        CreateMetalStatistics(StatisticGroupType.ResourcesBoosts);
        CreateStoneStatistics(StatisticGroupType.ResourcesBuildings);
        CreateSilverStatistics(StatisticGroupType.ResourcesUnits);
        // Any resource group that its override filled with no rows beyond a separator is hidden
        // here.
        CheckVisibility();
    }
}
