/*
 * The text and the close button of the alert shown when the hero already has full energy; the concrete
 * control sets the texts.
 */
using EZData;

public abstract class HeroFillEnergyAlertContent : DynamicControl
{
    private readonly Property<string> _privateFirstTextProperty = new Property<string>();
    private readonly Property<string> _privateNoCaptionProperty = new Property<string>();

    protected HeroFillEnergyAlertContent() : base("Hero/HeroAlertContent")
    {
        IsFlexibleWidth = true;
    }

    public Property<string> FirstTextProperty { get { return _privateFirstTextProperty; } }
    public string FirstText { get { return FirstTextProperty.GetValue(); } set { FirstTextProperty.SetValue(value); } }

    public Property<string> NoCaptionProperty { get { return _privateNoCaptionProperty; } }
    public string NoCaption { get { return NoCaptionProperty.GetValue(); } set { NoCaptionProperty.SetValue(value); } }

    protected abstract void SetupTexts();

    protected override void CreateControls()
    {
        base.CreateControls();
        SetupTexts();
    }

    public void NoClick()
    {
        PanelManager.Back();
    }
}
