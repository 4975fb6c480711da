/// <summary>
/// Shows a warning that a town cannot host the chosen number of warriors, with a close button. The
/// count is fixed at construction and only formatted with separators when CreateControls runs.
/// CreateControls also fills the description, caption and button text from Language and makes the
/// block flexible in both directions. Each text is exposed twice: as an EZData.Property for the
/// layout named in the base call to bind to, and as a string wrapper that reads or writes that
/// property, so setting DescriptionText or the others updates the bound view. CloseClick plays the
/// window_close sound and then calls PanelManager.Back.
/// </summary>
public class WorldMaxReinforcementWarningControl : BaseBlock
{
    private readonly EZData.Property<string> _privateDescriptionTextProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateCaptionTextProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateUnitsTextProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateGreyButtonTextProperty = new EZData.Property<string>();

    private readonly int _count;

    public WorldMaxReinforcementWarningControl(int count) : base("World/MaxReinforcementDialog")
    {
        _count = count;
    }

    public EZData.Property<string> DescriptionTextProperty { get { return _privateDescriptionTextProperty; } }

    public string DescriptionText { get { return DescriptionTextProperty.GetValue(); } set { DescriptionTextProperty.SetValue(value); } }

    public EZData.Property<string> CaptionTextProperty { get { return _privateCaptionTextProperty; } }

    public string CaptionText { get { return CaptionTextProperty.GetValue(); } set { CaptionTextProperty.SetValue(value); } }

    public EZData.Property<string> UnitsTextProperty { get { return _privateUnitsTextProperty; } }

    public string UnitsText { get { return UnitsTextProperty.GetValue(); } set { UnitsTextProperty.SetValue(value); } }

    public EZData.Property<string> GreyButtonTextProperty { get { return _privateGreyButtonTextProperty; } }

    public string GreyButtonText { get { return GreyButtonTextProperty.GetValue(); } set { GreyButtonTextProperty.SetValue(value); } }

    public void CloseClick()
    {
        SoundManager.Instance.PlaySoundByName("window_close");
        PanelManager.Back();
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        IsFlexibleWidth = IsFlexibleHeight = true;

        DescriptionText = Language.Embassy_Dialog.TownCannotHostSelectedNumberWarriors;
        CaptionText = Language.Embassy_Dialog.TownCannotHostSelectedNumberWarriors_Spaces;
        UnitsText = Helper.FormatNumberWithSeparator(_count);
        GreyButtonText = Language.Common.Close;
    }
}
