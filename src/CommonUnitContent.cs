/// <summary>
/// The unit panel's content (OpenUnitDetails): in one scroll the unit's description, then, when
/// the panel is opened from the barracks (not "isOnlyInfo"), the train block and the progress of
/// its training, and, when it is opened to dismiss warriors ("isDismissal"), the remove block.
/// Each block shows itself only in the unit's state that it is for.
/// </summary>
public class CommonUnitContent : BuildingContentControl
{
    private Scroll _scroll;

    public CommonUnitContent()
        : base("EmptyControl")
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        AddChild(new VBorderSpacingControl(11));
        _scroll = AddChild<Scroll>();
        AddChild(new VBottomBorderSpacingControl(12));

        _scroll.AddChild(IoCSetup.Resolve<UnitDescriptionBlock>());
        if (!Data.Get<bool>("isOnlyInfo"))
        {
            _scroll.AddChild(new VBorderSpacingControl(3));
            _scroll.AddChild(new BarrackTrainBlock());
            _scroll.AddChild(IoCSetup.Resolve<UnitProgressBlock>());
        }
        if (Data.Get<bool>("isDismissal"))
        {
            _scroll.AddChild(new VBorderSpacingControl(3));
            _scroll.AddChild(new BarrackRemoveUnitBlock());
        }
    }
}
