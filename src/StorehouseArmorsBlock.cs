/*
 * A 768-wide vertical container that, when built, takes its armour list content from the IoC
 * container and adds it as its single child.
 */
using Braredex.Vikings.Server.API.Dictionary;

public class StorehouseArmorsBlock : VerticalDynamicContent
{
    private StorehouseArmorsBlockContent _content;

    public StorehouseArmorsBlock(ProtectionType type)
        : base("EmptyControl", 768)
    {
        _layoutType = LayoutType.Vertical;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        _content = IoCSetup.Resolve<StorehouseArmorsBlockContent>();
        AddChild(_content);
    }
}
