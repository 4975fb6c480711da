/*
 * A single language tile bound to its prefab: it shows the language's icon and display name, keeps
 * the raw language code, and on click toggles its active flag and reports the code to the
 * subscriber.
 */
using EZData;

public class AllianceLanguageSelectItem : DynamicControl
{
    public AllianceLanguageSelectItem(string languageName, bool isActive = false)
        : base("AlliancePanel/AllianceLanguageSelectItem")
    {
        IsActive = isActive;
        SpriteIcon = LanguageInitializer.getLanguageIcons(languageName);
        _languageName = languageName;
        LanguageName = LanguageInitializer.getLanguageName(languageName);
    }

    private readonly Property<bool> _privateIsActiveProperty = new Property<bool>();
    public Property<bool> IsActiveProperty { get { return _privateIsActiveProperty; } }
    public bool IsActive { get { return IsActiveProperty.GetValue(); } set { IsActiveProperty.SetValue(value); } }

    private readonly Property<string> _privateLanguageNameProperty = new Property<string>();
    public Property<string> LanguageNameProperty { get { return _privateLanguageNameProperty; } }
    public string LanguageName { get { return LanguageNameProperty.GetValue(); } set { LanguageNameProperty.SetValue(value); } }

    private readonly Property<string> _privateSpriteIconProperty = new Property<string>();
    public Property<string> SpriteIconProperty { get { return _privateSpriteIconProperty; } }
    public string SpriteIcon { get { return SpriteIconProperty.GetValue(); } set { SpriteIconProperty.SetValue(value); } }

    /// <summary>
    /// Raw code used for the icon and name lookups and returned by Language; LanguageName holds the
    /// display text.
    /// </summary>
    private readonly string _languageName;
    public OnClick OnClickEvent;
    public delegate void OnClick(string languageName);

    public void ClickTile()
    {
        // Toggled before the event is raised, and the subscriber may overwrite it; OnClickEvent is
        // invoked directly, so it must be attached before a click.
        IsActive = !IsActive;
        OnClickEvent(_languageName);
    }

    public string Language
    {
        get { return _languageName; }
    }
}
