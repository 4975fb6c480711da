/*
 * A selectable tile for one language. The constructor stores the language key and fills bound
 * properties with the display name and icon that LanguageInitializer looks up for that key, plus
 * the initial selected state. Pressing turns a click-effect flag on and releasing turns it off.
 * Clicking raises OnClickEvent with the raw key, not the display name.
 */
using Assets.Scripts.NGUIScripts;

using EZData;

using UnityEngine;

internal class LanguageListItem : DynamicControl
{
    /// <summary>
    /// Holds the key as passed in, while LanguageName holds the looked-up display text; Language
    /// and ClickTile expose this key.
    /// </summary>
    private readonly string _languageName;

    /// <summary>
    /// ClickTile invokes this delegate with no null check, so the owner must assign it before the
    /// tile can be clicked.
    /// </summary>
    public OnClick OnClickEvent;
    private Property<string> _privateLanguageNameProperty = new Property<string>();
    public Property<string> LanguageNameProperty
    {
        get { return _privateLanguageNameProperty; }
    }

    public string LanguageName
    {
        get { return LanguageNameProperty.GetValue(); }
        set { LanguageNameProperty.SetValue(value); }
    }
    
    private Property<string> _privateSpriteIconProperty = new Property<string>();
    public Property<string> SpriteIconProperty
    {
        get { return _privateSpriteIconProperty; }
    }
    public string SpriteIcon
    {
        get { return SpriteIconProperty.GetValue(); }
        set { SpriteIconProperty.SetValue(value); }
    }
    
    private Property<bool> _privateClickEffectEnableProperty = new Property<bool>();
    public Property<bool> ClickEffectEnableProperty
    {
        get { return _privateClickEffectEnableProperty; }
    }
    public bool ClickEffectEnable
    {
        get { return ClickEffectEnableProperty.GetValue(); }
        set { ClickEffectEnableProperty.SetValue(value); }
    }

    private Property<bool> _privateSelectedProperty = new Property<bool>();
    public Property<bool> SelectedProperty
    {
        get { return _privateSelectedProperty; }
    }

    public bool Selected
    {
        get { return SelectedProperty.GetValue(); }
        set { SelectedProperty.SetValue(value); }
    }

    public LanguageListItem(string languageName, bool isActive = false)
        : base("LanguageSelectTile")
    {
        // Set before the lookups so a tile created as active shows as selected from the start.
        Selected = isActive;
        SpriteIcon = LanguageInitializer.getLanguageIcons(languageName);
        _languageName = languageName;
        LanguageName = LanguageInitializer.getLanguageName(languageName);
    }

    public void ClickTile()
    {
        OnClickEvent(_languageName);
    }

    public void PressStart()
    {
        ClickEffectEnable = true;
    }
    
    public void PressEnd()
    {
        ClickEffectEnable = false;
    }

    public string Language
    {
        get { return _languageName; }
    }

    /// <summary>
    /// Listeners receive the language key, which can be passed on to LanguageInitializer calls.
    /// </summary>
    public delegate void OnClick(string languageName);
}
