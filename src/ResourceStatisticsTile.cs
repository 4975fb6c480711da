/*
 * Resource tile that shows the current city's hourly gain for one resource and refreshes it
 * whenever the city manager raises ResourcesChanged. It subscribes in CreateControls and
 * unsubscribes in Clean, so Clean has to run before the tile is discarded or the manager keeps
 * calling UpdateInfo.
 */
using Braredex.Vikings.Server.API.Dictionary;

public class ResourceStatisticsTile : StatisticsTile
{
    public ResourceStatisticsTile(StatisticCategoryType type, StatisticsItemType itemType)
        : base(type, itemType)
    {
    }

    public override void Clean()
    {
        CoreBase.Game.CityManager.ResourcesChanged -= UpdateInfo;
        // The handler is removed before the base cleanup runs.
        base.Clean();
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        CoreBase.Game.CityManager.ResourcesChanged += UpdateInfo;
        // Called once right away so the count is shown before the first change event arrives.
        UpdateInfo();
    }

    private void UpdateInfo()
    {
        var count = GetCount();
        // A negative gain picks the first NGUI color tag and any other the second; the number is
        // cast to int, so a gain of -12.7 is shown as -12 inside the per-hour format, with ","
        // passed as the thousands separator.
        Count = string.Format("[{0}]{1}[-]", count < 0 ? "8e0802" : "553615", string.Format(Language.Stronghold_Dialog.NumberPerHour, Helper.FormatNumberWithSeparator((int)GetCount(), 0, ",")));
    }

    private float GetCount()
    {
        // Indexes the current city's resources by the mapped type, so a tile whose item type maps
        // to None depends on a None entry existing.
        return CoreBase.Game.User.CurrentCity.Resources[GetResourceType()].GainHour;
    }

    /// <summary>
    /// Maps item types to resource types, with Metal read as Iron; non-resource item types give
    /// None.
    /// </summary>
    private ResourceType GetResourceType()
    {
        switch (ItemType)
        {
            case StatisticsItemType.Food:
                return ResourceType.Food;
            case StatisticsItemType.Wood:
                return ResourceType.Wood;
            case StatisticsItemType.Metal:
                return ResourceType.Iron;
            case StatisticsItemType.Stone:
                return ResourceType.Stone;
            case StatisticsItemType.Silver:
                return ResourceType.Silver;
            default:
                return ResourceType.None;
        }
    }
}
