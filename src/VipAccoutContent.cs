/// <summary>
/// Lays out a VIP account page in one scroll: spacing, description block, spacing, levels block,
/// spacing, status block. The VipStatusManager Changed subscription refreshes only the status block
/// and this control; Clean detaches it. Subclasses can reshape the layout through the virtual
/// scroll and spacing hooks.
/// </summary>
public class VipAccoutContent : VerticalDynamicContent
{
    #region Fields

    protected Scroll _scroll;
    protected VipDescriptionBlock _vipDescriptionBlock;
    protected VipLevelsBlock _vipLevelsBlock;
    protected VipStatusBlock _vipStatusBlock;

    #endregion

    #region Constructors & Destructors

    public VipAccoutContent()
        : base("EmptyControl", 768)
    {
    }

    #endregion

    #region Properties

    public override Point PreferableSize
    {
        get { return new Point(768, 0, 0); }
    }

    #endregion

    #region Overriden methods

    protected override void CreateControls()
    {
        base.CreateControls();

        // This must assign _scroll, because every later step adds children to it.
        AddScrollAndDescriptionBlock();
        AddAfterDescriptionBlockSpacing();

        _vipLevelsBlock = IoCSetup.Resolve<VipLevelsBlock>();
        _scroll.AddChild(_vipLevelsBlock);

        AddVipLevelsBlockSpacing();
        _vipStatusBlock = new VipStatusBlock();
        _scroll.AddChild(_vipStatusBlock);

        // Attached after _vipStatusBlock exists, since the handler calls it.
        CoreBase.Game.VipStatusManager.Changed += VipStatusChangedHandler;
    }

    public override void Clean()
    {
        CoreBase.Game.VipStatusManager.Changed -= VipStatusChangedHandler;
        base.Clean();
    }

    protected virtual void AddAfterDescriptionBlockSpacing()
    {
        _scroll.AddChild(new SpacingControl(0, 6));
    }

    protected virtual void AddVipLevelsBlockSpacing()
    {
        _scroll.AddChild(new SpacingControl(0, 6));
    }

    /// <summary>
    /// An override has to set _scroll, or the additions in CreateControls fail.
    /// </summary>
    protected virtual void AddScrollAndDescriptionBlock()
    {
        _scroll = new Scroll();
        AddChild(_scroll);

        _vipDescriptionBlock = new VipDescriptionBlock();

        _scroll.AddChild(new SpacingControl(0, 6));

        _scroll.AddChild(_vipDescriptionBlock);
    }

    #endregion

    private void VipStatusChangedHandler(VipStatusData data)
    {
        _vipStatusBlock.UpdateBlock();

        Update();
    }
}
