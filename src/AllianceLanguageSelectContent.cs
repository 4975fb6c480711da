/*
 * Lets the user pick an alliance language from a scrollable list of tiles and reports the choice
 * through a callback. CreateControls reads the language list and current language from Data, sets
 * the bound labels and builds the tiles; tile clicks update _selectedLanguage and keep only that
 * tile active. AcceptButtonClick passes the selection to the callback and goes back.
 */
using System;
using System.Collections.Generic;
using EZData;

internal class AllianceLanguageSelectContent : DynamicControl
{
    /// <summary>
    /// Called with the chosen language code on accept; if no tile was clicked it receives the
    /// current language read from Data.
    /// </summary>
    private readonly Action<string> _selectLanguage;
    private string _selectedLanguage;

    public AllianceLanguageSelectContent(Action<string> selectLanguage)
        : base("AlliancePanel/AllianceLanguageSelectPanel")
    {
        _selectLanguage = selectLanguage;
    }

    private readonly Property<bool> _privateIsLanguageSelectProperty = new Property<bool>();
    public Property<bool> IsLanguageSelectProperty { get { return _privateIsLanguageSelectProperty; } }
    public bool IsLanguageSelect { get { return IsLanguageSelectProperty.GetValue(); } set { IsLanguageSelectProperty.SetValue(value); } }

    private readonly Property<string> _privateChangeLanguageDescriptionProperty = new Property<string>();
    public Property<string> ChangeLanguageDescriptionProperty { get { return _privateChangeLanguageDescriptionProperty; } }
    public string ChangeLanguageDescription { get { return ChangeLanguageDescriptionProperty.GetValue(); } set { ChangeLanguageDescriptionProperty.SetValue(value); } }

    private readonly Property<string> _privateApplyButtonLabelProperty = new Property<string>();
    public Property<string> ApplyButtonLabelProperty { get { return _privateApplyButtonLabelProperty; } }
    public string ApplyButtonLabel { get { return ApplyButtonLabelProperty.GetValue(); } set { ApplyButtonLabelProperty.SetValue(value); } }

    private readonly Collection<AllianceLanguageSelectItem> _privateLanguageSelectItems = new Collection<AllianceLanguageSelectItem>(false);
    public Collection<AllianceLanguageSelectItem> LanguageSelectItems { get { return _privateLanguageSelectItems; } }

    private readonly Property<string> _privateTitleProperty = new Property<string>();
    public Property<string> TitleProperty { get { return _privateTitleProperty; } }
    public string Title { get { return TitleProperty.GetValue(); } set { TitleProperty.SetValue(value); } }

    private readonly Property<string> _privateAcceptButtonTextProperty = new Property<string>();
    public Property<string> AcceptButtonTextProperty { get { return _privateAcceptButtonTextProperty; } }
    public string AcceptButtonText { get { return AcceptButtonTextProperty.GetValue(); } set { AcceptButtonTextProperty.SetValue(value); } }

    public void AcceptButtonClick()
    {
        _selectLanguage.Invoke(_selectedLanguage);
        SoundManager.Instance.PlaySoundByName("window_close", String.Empty);
        PanelManager.Back();
    }

    private List<AllianceLanguageSelectItem> _items;
    private string[] _listLanguages;
    private string _currentLanguage;
    private Scroll _scroll;

    public override UnityEngine.Transform ContentTransform
    {
        // Returns the node inside the prefab that serves as this control's content parent.
        get { return Instance.transform.Find("SelectBlock/content"); }
    }
    protected override void CreateControls()
    {
        base.CreateControls();
        bool isFlexible = true;
        IsFlexibleWidth = isFlexible;
        IsFlexibleHeight = isFlexible;

        IsLanguageSelect = false;
        // Expects a string array under languageList; each entry becomes a tile.
        _listLanguages = this.Data.Get<string[]>("languageList");
        _currentLanguage = this.Data.Get<string>("currentLanguage");
        _selectedLanguage = _currentLanguage;
        Title = Language.Alliance_PlayerNotIn_Dialog.ParameterClanLanguageAllowsYouFindOutMainLanguageOfClan;
        ChangeLanguageDescription = Language.Settings_Dialog.SettingsToTakeEffectRestartApplication;
        ApplyButtonLabel = Language.Common.Restart;
        AcceptButtonText = Language.Common.Apply;

        AddTiles();
    }

    private void AddTiles()
    {
        _scroll = AddChild<Scroll>();

        _items = new List<AllianceLanguageSelectItem>();
        // The application's own language tile comes first and is skipped in the loop so it appears
        // once; it is active only if it equals the current language from Data.
        SetupLanguageSelectItem(LanguageInitializer.currentLang);
        foreach (var language in _listLanguages)
        {
            if (language == LanguageInitializer.currentLang) continue;
            SetupLanguageSelectItem(language);
        }
        // Index of the first active tile; with no active tile it ends equal to the tile count, for
        // example 4 with four tiles.
        var position = 0;
        foreach (var item in _items)
        {
            if (item.IsActive == false)
            {
                position++;
            }
            else
            {
                break;
            }
        }
        // обновить позицию для корректных размеров
        _scroll.Update();
        // позиция выбранного элемента
        _scroll.ScrollToItem(position);
    }

    private void SetupLanguageSelectItem(string lang)
    {
        // Each tile is tracked in _items for OnClick and added to the scroll for display.
        var item = new AllianceLanguageSelectItem(lang, lang == _currentLanguage);
        item.OnClickEvent += OnClick;
        _items.Add(item);
        _scroll.AddChild(item);
    }

    private void OnClick(string language)
    {
        _selectedLanguage = language;
        // Marks exactly the tiles whose code matches, which also resets the toggle ClickTile made
        // on the clicked tile before raising the event.
        _items.ForEach(item => {
            item.IsActive = item.Language == _selectedLanguage;
        });
    }

}
