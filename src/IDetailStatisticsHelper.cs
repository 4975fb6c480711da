/// <summary>
/// Supplies spacing, separators and tile group containers for detail statistics layouts, and the
/// container prefab name defaults to an empty string.
/// </summary>
public interface IDetailStatisticsHelper
{
    void AddTileGroupSpacing(DynamicControl layout);

    void AddTileGroupOptionalSpacing(DynamicControl layout);

    void AddSeparatorSpacing(DynamicControl layout);

    void CreateLineSeparator(DynamicControl layout, DynamicControl parentLayout);

    void CreateGroupSpacing(DynamicControl layout, DynamicControl parentLayout, int height);

    DetailTilesGroupContainer CreateDetailTilesGroupContainer(string prefabName = "");
}
