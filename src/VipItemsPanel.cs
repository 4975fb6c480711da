/*
 * Shows a VIP item list under a caption taken from panel data, and on each Reset rebuilds the
 * IoC-resolved content for the itemGroup in panel data, skipping the rebuild when either itemType
 * or itemGroup is Undefined.
 */
using Braredex.Vikings.Server.API.Dictionary;

public class VipItemsPanel : CaptionPanel
{
    private VipItemsContent _vipShopContent;

    protected override void CreateControls()
    {
        base.CreateControls();

        Caption = Data.Get<string>("captionName");

        _vipShopContent = IoCSetup.Resolve<VipItemsContent>();

        AddChild(_vipShopContent);
    }

    protected override void Reset()
    {
        base.Reset();

        RebuildItems();
    }

    private void RebuildItems()
    {
        var itemType = Data.Get<ItemType>("itemType");

        if (itemType == ItemType.Undefined)
        {
            return;
        }
        
        var itemGroup = Data.Get<ItemGroup>("itemGroup");

        if (itemGroup == ItemGroup.Undefined)
        {
            return;
        }

        _vipShopContent.RebuildItems(itemGroup);
    }
}
