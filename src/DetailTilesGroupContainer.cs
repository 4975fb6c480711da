/*
 * Holds the tiles of one group of a detail statistics screen (a separator tile and its rows), one
 * under another, so that the group shows or hides as one.
 */
public class DetailTilesGroupContainer : DynamicControl
{
    public DetailTilesGroupContainer(string prefabName = null) : base(string.IsNullOrEmpty(prefabName) ? null : prefabName)
    {
        IsFlexibleWidth = true;
    }
}
