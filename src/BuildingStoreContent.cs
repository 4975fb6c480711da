/*
 * Lists the buildings available for the city's placement slot in a scroll. List items are taken
 * from the pool when it has one and are returned to it on Clean. Subclasses supply the border
 * drawn above the scroll.
 */
using DictionaryInfo;

public abstract class BuildingStoreContent : VerticalDynamicContent
{
    private Scroll _scroll;

    protected abstract void AddTopBorder();

    public BuildingStoreContent()
        : base("EmptyControlWithBackground")
    {
        _layoutType = LayoutType.Vertical;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        AddTopBorder();
        _scroll = new Scroll();
        AddChild(_scroll);
        AddChild(new VBorderSpacingControl(11));
        FillContent();
    }

    private void FillContent()
    {
        var buildings = CoreBase.Game.CityManager.GetAvailableBuildings(Data.CityId, Data.PlacementId);
        if (buildings == null)
            return;

        for (var i = 0; i < buildings.Count; i++)
        {
            var item = PoolManager.Instance.GetControl<BuildingsStoreItem>();
            if (item == null)
                item = new BuildingsStoreItem();

            _scroll.AddChild(item);
            item.SetBuilding(buildings[i]);
        }
    }

    public override void Clean()
    {
        // Items go back to the pool before the base clean runs.
        _scroll.AddChildsToPool<BuildingsStoreItem>();
        base.Clean();
    }
}
