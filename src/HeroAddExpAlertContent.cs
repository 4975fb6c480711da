/*
 * The body of HeroAddExpAlertDialog: a text and a button that closes the alert. The concrete
 * content chooses the texts in SetupTexts.
 */
using EZData;

public abstract class HeroAddExpAlertContent : DynamicControl
{
    private readonly Property<string> _privateFirstTextProperty = new Property<string>();
    private readonly Property<string> _privateNoCaptionProperty = new Property<string>();

    protected HeroAddExpAlertContent() : base("Hero/HeroAddExpAlertContent")
    {
    }

    public Property<string> FirstTextProperty
    {
        get { return _privateFirstTextProperty; }
    }

    public string FirstText
    {
        get { return FirstTextProperty.GetValue(); }
        set { FirstTextProperty.SetValue(value); }
    }

    public Property<string> NoCaptionProperty
    {
        get { return _privateNoCaptionProperty; }
    }

    public string NoCaption
    {
        get { return NoCaptionProperty.GetValue(); }
        set { NoCaptionProperty.SetValue(value); }
    }

    protected abstract void SetupTexts();

    protected override void CreateControls()
    {
        base.CreateControls();
        SetupTexts();
    }

    public void NoClick()
    {
        SoundManager.Instance.PlaySoundByName("window_close");
        PanelManager.Back();
    }
}
