/// <summary>
/// Shaded dialog that resolves its content through IoCSetup, passing the isAnimation flag read from
/// its panel data, and cleans that content together with itself.
/// </summary>
class VipAccountNewLevelDialog : DynamicDialog
{
    private VipAccountNewLevelContent _content;
    private bool _isAnimation;

    public VipAccountNewLevelDialog() : base("EmptyDialogWithShading")
    {
        
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        _isAnimation = Data.Get<bool>("isAnimation");

        _content = IoCSetup.Resolve<VipAccountNewLevelContent>(_isAnimation);
        
        AddChild(_content);
    }

    public override void Clean()
    {
        base.Clean();

        _content.Clean();
    }
}
