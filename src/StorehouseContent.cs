/// <summary>
/// Storehouse screen: under top spacing, a horizontal row holds a tab control with spacing on both
/// sides. The tabs are built each time the content becomes visible: a materials tab and an items
/// tab, with the first one selected. They are removed again when it is hidden, so each showing gets
/// new tab blocks. Subclasses can change the spacing through the virtual hooks.
/// </summary>
public class StorehouseContent : VerticalDynamicContent
{
    private TabControl _tab;
    private FlexibleHorizontalLayout _hlayout;

    public StorehouseContent(string prefab = Constant.Prefab.EmptyControlWithBackground) : base(prefab, 768)
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        _hlayout = new FlexibleHorizontalLayout();
        _tab = new TabControl("AlliancePanel/AllianceTabButton", "EmptyControl", null);

        AddTopControls();
        AddChild(_hlayout);
        AddHorizontalSpacing(_hlayout);
        _hlayout.AddChild(_tab);
        AddHorizontalSpacing(_hlayout);

    }

    protected virtual void AddHorizontalSpacing(FlexibleHorizontalLayout layout)
    {
        layout.AddChild(new SpacingControl(20, 0));
    }

    protected virtual void AddTopControls()
    {
        AddChild(new VBorderSpacingControl(15));
    }

    protected override void VisibleChanged()
    {
        base.VisibleChanged();

        // VisibleChanged can arrive before CreateControls has made the tab control, and that case
        // is skipped.
        if (_tab == null)
        {
            return;
        }

        if (!Visible)
        {
            _tab.RemoveTabs();
        }
        else
        {
            CreateTab(IoCSetup.Resolve<StorehouseMaterialsBlock>(Braredex.Vikings.Server.API.Dictionary.ProtectionType.Materials), Language.Forge_Dialog.SubTab_Materials);
            CreateTab(new StorehouseArmorsBlock(Braredex.Vikings.Server.API.Dictionary.ProtectionType.Items), Language.Forge_Dialog.SubTab_Items);
            _tab.SetSelectedIndex(0, false);
        }
    }

    void CreateTab(DynamicControl tabContent, string tabName)
    {
        if (_tab == null)
        {
            return;
        }

        TabButton tab = _tab.AddTab(tabContent, null);
        tab.Text = tabName;
    }
}
