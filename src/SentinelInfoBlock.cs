/// <summary>
/// Block whose Click opens the building info panel resolved through the IoC container.
/// </summary>
public class SentinelInfoBlock : BaseBlock
{
    public SentinelInfoBlock() : base("BuildingsPanel/Sentinel/InfoTab/SentinelInfoBlock")
    { }

    public void Click()
    {
        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<SentinelBuildingInfoPanel>());
    }
}
