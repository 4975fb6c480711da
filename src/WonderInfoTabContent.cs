/*
 * Puts the wonder info panel inside a scrolling tab. There is spacing above, a Scroll holding one
 * WonderInfoPanelControl, and spacing inside and below the scroll. When the shared WorldLocation
 * changes, the whole tab is rebuilt so the new panel reads the new location.
 */
using Data;

public class WonderInfoTabContent : DynamicControl
{
    private Scroll _scroll;

    public WonderInfoTabContent(string prefabName = "EmptyControlWithBackground")
        : base(prefabName)
    {
    }

    /// <summary>
    /// Empty here; it lets subclasses add a border before the top spacing.
    /// </summary>
    protected virtual void AddTopBorder()
    {
    }

    protected virtual void AddTopSapcing()
    {
        const int spacingSize = 20;
        AddChild(new VBorderSpacingControl(spacingSize));
    }

    protected virtual void AddScrollSapcing()
    {
        const int spacingSize = 50;
        _scroll.AddChild(new VBorderSpacingControl(spacingSize));
    }

    protected virtual void AddBottomSapcing()
    {
        const int spacingSize = 17;
        AddChild(new VBorderSpacingControl(spacingSize));
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        IsFlexibleWidth = IsFlexibleHeight = true;

        AddTopBorder();
        AddTopSapcing();

        AddChild(_scroll = new Scroll());
        _scroll.AddChild(IoCSetup.Resolve<WonderInfoPanelControl>());

        AddScrollSapcing();
        AddBottomSapcing();

        Data.WorldLocationChanged += WorldLocationChangedHandler;
    }

    /// <summary>
    /// Updates are locked while the children are removed and rebuilt. The handler is removed before
    /// CreateControls adds it again, so exactly one subscription remains.
    /// </summary>
    private void WorldLocationChangedHandler(WorldLocationData prev, WorldLocationData next)
    {
        LockUpdate(true);
        CleanChilds();

        if (Data != null)
            Data.WorldLocationChanged -= WorldLocationChangedHandler;

        CreateControls();
        LockUpdate(false);
    }

    public override void Clean()
    {
        base.Clean();

        if (Data != null)
            Data.WorldLocationChanged -= WorldLocationChangedHandler;
    }
}
