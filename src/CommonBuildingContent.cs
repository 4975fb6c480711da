/// <summary>
/// A building panel's Info tab (and the whole panel of a building being placed): in one scroll the
/// building's description, the improve block, the progress of its construction, the requirements,
/// the bonus and the remove block; each block shows itself only in the building's state that it is
/// for. Subclasses add their own blocks in FillPanel.
/// </summary>
public class CommonBuildingContent : BuildingContentControl
{
    private Scroll _scroll;

    public CommonBuildingContent()
        : base("EmptyControl")
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        AddChild(new VBorderSpacingControl(11));
        _scroll = AddChild<Scroll>();
        AddChild(new VBottomBorderSpacingControl(12));

        FillPanel();
    }

    protected virtual void FillPanel()
    {
        ScrollAddChild(new BuildingDescriptionBlock());
        ScrollAddChild(new VBorderSpacingControl(3));
        ScrollAddChild(new BuildingImproveBlock());
        ScrollAddChild(new BuildingProgressBlock());
        ScrollAddChild(new BuildingRequirementsBlock());
        ScrollAddChild(new VBorderSpacingControl(3));
        ScrollAddChild(new BuildingBonusBlock());
        ScrollAddChild(new BuildingRemoveBlock());
    }

    protected void ScrollAddChild(DynamicControl control)
    {
        _scroll.AddChild(control);
    }
}
