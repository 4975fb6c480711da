/*
 * Shows a language-change prompt whose description and button label are read from the control's
 * Data under the keys "description" and "button" when controls are created. Clicking apply plays a
 * click sound and passes the string stored under "currentLanguage" to
 * LanguageInitializer.ChangeLanguage.
 */
using Assets.Scripts.NGUIScripts;
using EZData;

internal class LanguageApplyContent : DynamicControl
{
    private Property<string> _privateApplyButtonLabelProperty = new Property<string>();
    public LanguageApplyContent()
        : base("LanguageApplyPanel")
    {
    }

    public Property<string> ApplyButtonLabelProperty
    {
        get { return _privateApplyButtonLabelProperty; }
    }

    public string ApplyButtonLabel
    {
        get { return ApplyButtonLabelProperty.GetValue(); }
        set { ApplyButtonLabelProperty.SetValue(value); }
    }

    private Property<string> _privateChangeLanguageDescriptionProperty = new Property<string>();
    public Property<string> ChangeLanguageDescriptionProperty
    {
        get { return _privateChangeLanguageDescriptionProperty; }
    }

    public string ChangeLanguageDescription
    {
        get { return ChangeLanguageDescriptionProperty.GetValue(); }
        set { ChangeLanguageDescriptionProperty.SetValue(value); }
    }

    /// <summary>
    /// Virtual, so subclasses can replace the apply behaviour.
    /// </summary>
    public virtual void ClickApply()
    {
        SoundManager.Instance.PlaySoundByName("click_base");
        
        // The key is read at click time, so whatever value is in Data when the button is pressed
        // decides the language applied.
        string language = Data.Get<string>("currentLanguage");
        LanguageInitializer.ChangeLanguage(language);
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        
        ChangeLanguageDescription = Data.Get<string>("description");
        ApplyButtonLabel = Data.Get<string>("button");
    }
}
