/// <summary>
/// Text label built on the World/ClanMemberBlockText prefab; CreateControls fills its bindable Text
/// once with the localized message that a location captured by a jarl of your own clan cannot be
/// attacked.
/// </summary>
internal class ClanMemberText : DynamicControl
{
    private readonly EZData.Property<string> _textProperty = new EZData.Property<string>();

    public ClanMemberText() : base("World/ClanMemberBlockText")
    {
    }

    public EZData.Property<string> TextProperty { get { return _textProperty; } }

    public string Text
    {
        get { return TextProperty.GetValue(); }
        set { TextProperty.SetValue(value); }
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        Text = Language.Locations_Dialog.CannotAttackLocationCapturedByJarlOfYourClan;
    }
}
