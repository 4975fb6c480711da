/// <summary>
/// A captioned panel driven by its panel data. The caption is read from "captionName", and
/// CreateContent, which subclasses can override, adds a RequirementItemContent. On each Reset,
/// RebuildItems rebuilds that content for the "itemGroup" value. It returns early when "itemType"
/// or "itemGroup" is None. The helper is resolved from IoCSetup on first use of PanelHelper and
/// cached.
/// </summary>
public class RequirementItemPanel : CaptionPanel
{
    protected RequirementItemContent Content { get; set; }
    private IRequirementItemPanelHelper _requirementItemPanelHelper;

    protected IRequirementItemPanelHelper PanelHelper
    {
        get
        {
            return _requirementItemPanelHelper ??
                   (_requirementItemPanelHelper = IoCSetup.Resolve<IRequirementItemPanelHelper>());
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        PanelHelper.AddTopBorder(this);

        Caption = Data.Get<string>("captionName");

        CreateContent();
    }

    protected override void Reset()
    {
        base.Reset();

        RebuildItems();
    }

    protected virtual void CreateContent()
    {
        Content = new RequirementItemContent();
        AddChild(Content);
    }

    protected virtual void RebuildItems()
    {
        var type = Data.Get<Braredex.Vikings.Server.API.Dictionary.ItemType>("itemType");
        if (type == Braredex.Vikings.Server.API.Dictionary.ItemType.None)
            return;

        var group = Data.Get<Braredex.Vikings.Server.API.Dictionary.ItemGroup>("itemGroup");
        if (group == Braredex.Vikings.Server.API.Dictionary.ItemGroup.None)
            return;

        Content.RebuildItems(group);
    }
}
