/// <summary>
/// Adds the Sentinel info block to the scroll content between spacers of 5 and 7.
/// </summary>
public class SentinelInfo : CommonBuildingContent
{
    protected override void FillPanel()
    {
        base.FillPanel();

        ScrollAddChild(new VBorderSpacingControl(5));
        ScrollAddChild(new SentinelInfoBlock());
        ScrollAddChild(new VBorderSpacingControl(7));
    }
}
