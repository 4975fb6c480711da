/*
 * Holds the clan form's fields and captions as bindable values, keeps the chosen emblem in Gerb
 * and the language code in _allianceLanguage, and finishes the server steps that
 * CreateAllianceConfirmBlock starts. CreateControls clears the fields, sets the captions and the
 * default language, hands RandomCrest to Helper.Wait, and subscribes to NameChecked, TagChecked
 * and GerbSelected. Clean removes those same three handlers. An accepted name leads to the tag
 * check, an accepted tag leads to CreateAlliance, and either rejection shows a warning. Emblem
 * changes come from RandomCrest or the GerbSelected event, and both end in GerbSelectedHandler.
 */
using EZData;
using Braredex.Vikings.Server.API;
using System;

public class CreateAllianceMenuControl : AllianceItemWithCrest
{
    /// <summary>
    /// Each private Property below backs a public ...Property getter for binding and a string
    /// accessor that reads and writes its value.
    /// </summary>
    private readonly EZData.Property<string> _privateAllyNameProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateAllyTagProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateAllyDescProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateAllyLangProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateAllyCrestProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateRandomCrestButtonTextProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateEditCrestButtonTextProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateRandomCrestDescProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateEditCrestDescProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateCrestCaptionProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateLanguageCaptionProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateLanguageIconProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateAllyDescriptionCaptionProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateAllyNameCaptionProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateAllyTagCaptionProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateCaptionProperty = new EZData.Property<string>();

    /// <summary>
    /// Language code as passed to SetLanguage. It is sent to CreateAlliance and preselected in the
    /// language dialog, while AllyLang holds only its display name.
    /// </summary>
    private string _allianceLanguage = string.Empty;
 
    /// <summary>
    /// Emblem string, in the form "forma;colorForma;colorScheme;0" when RandomCrest builds it. The
    /// confirm block reads it and refuses creation while it is empty, and it is passed as it stands
    /// to the editor and to CreateAlliance.
    /// </summary>
    public string Gerb = string.Empty;

    public CreateAllianceMenuControl()
        : base("AlliancePanel/CreateAllianceTabControl")
    {
    }

    public EZData.Property<string> AllyNameProperty
    {
        get
        {
            return _privateAllyNameProperty;
        }
    }

    public string AllyName
    {
        get
        {
            return AllyNameProperty.GetValue();
        }
        set
        {
            AllyNameProperty.SetValue(value);
        }
    }

    public EZData.Property<string> AllyTagProperty
    {
        get
        {
            return _privateAllyTagProperty;
        }
    }

    public string AllyTag
    {
        get
        {
            return AllyTagProperty.GetValue();
        }
        set
        {
            AllyTagProperty.SetValue(value);
        }
    }

    public EZData.Property<string> AllyDescProperty
    {
        get
        {
            return _privateAllyDescProperty;
        }
    }

    public string AllyDesc
    {
        get
        {
            return AllyDescProperty.GetValue();
        }
        set
        {
            AllyDescProperty.SetValue(value);
        }
    }

    public EZData.Property<string> AllyLangProperty
    {
        get
        {
            return _privateAllyLangProperty;
        }
    }

    public string AllyLang
    {
        get
        {
            return AllyLangProperty.GetValue();
        }
        set
        {
            AllyLangProperty.SetValue(value);
        }
    }

    public EZData.Property<string> AllyCrestProperty
    {
        get
        {
            return _privateAllyCrestProperty;
        }
    }

    public string AllyCrest
    {
        get
        {
            return AllyCrestProperty.GetValue();
        }
        set
        {
            AllyCrestProperty.SetValue(value);
        }
    }

    public EZData.Property<string> RandomCrestButtonTextProperty
    {
        get
        {
            return _privateRandomCrestButtonTextProperty;
        }
    }

    public string RandomCrestButtonText
    {
        get
        {
            return RandomCrestButtonTextProperty.GetValue();
        }
        set
        {
            RandomCrestButtonTextProperty.SetValue(value);
        }
    }

    public EZData.Property<string> EditCrestButtonTextProperty
    {
        get
        {
            return _privateEditCrestButtonTextProperty;
        }
    }

    public string EditCrestButtonText
    {
        get
        {
            return EditCrestButtonTextProperty.GetValue();
        }
        set
        {
            EditCrestButtonTextProperty.SetValue(value);
        }
    }

    public EZData.Property<string> RandomCrestDescProperty
    {
        get
        {
            return _privateRandomCrestDescProperty;
        }
    }

    public string RandomCrestDesc
    {
        get
        {
            return RandomCrestDescProperty.GetValue();
        }
        set
        {
            RandomCrestDescProperty.SetValue(value);
        }
    }

    public EZData.Property<string> EditCrestDescProperty
    {
        get
        {
            return _privateEditCrestDescProperty;
        }
    }

    public string EditCrestDesc
    {
        get
        {
            return EditCrestDescProperty.GetValue();
        }
        set
        {
            EditCrestDescProperty.SetValue(value);
        }
    }

    public EZData.Property<string> CrestCaptionProperty
    {
        get
        {
            return _privateCrestCaptionProperty;
        }
    }

    public string CrestCaption
    {
        get
        {
            return CrestCaptionProperty.GetValue();
        }
        set
        {
            CrestCaptionProperty.SetValue(value);
        }
    }

    public EZData.Property<string> LanguageCaptionProperty
    {
        get
        {
            return _privateLanguageCaptionProperty;
        }
    }

    public string LanguageCaption
    {
        get
        {
            return LanguageCaptionProperty.GetValue();
        }
        set
        {
            LanguageCaptionProperty.SetValue(value);
        }
    }

    public EZData.Property<string> LanguageIconProperty
    {
        get
        {
            return _privateLanguageIconProperty;
        }
    }

    public string LanguageIcon
    {
        get
        {
            return LanguageIconProperty.GetValue();
        }
        set
        {
            LanguageIconProperty.SetValue(value);
        }
    }

    public EZData.Property<string> AllyDescriptionCaptionProperty
    {
        get
        {
            return _privateAllyDescriptionCaptionProperty;
        }
    }

    public string AllyDescriptionCaption
    {
        get
        {
            return AllyDescriptionCaptionProperty.GetValue();
        }
        set
        {
            AllyDescriptionCaptionProperty.SetValue(value);
        }
    }

    public EZData.Property<string> AllyNameCaptionProperty
    {
        get
        {
            return _privateAllyNameCaptionProperty;
        }
    }

    public string AllyNameCaption
    {
        get
        {
            return AllyNameCaptionProperty.GetValue();
        }
        set
        {
            AllyNameCaptionProperty.SetValue(value);
        }
    }

    public EZData.Property<string> AllyTagCaptionProperty
    {
        get
        {
            return _privateAllyTagCaptionProperty;
        }
    }

    public string AllyTagCaption
    {
        get
        {
            return AllyTagCaptionProperty.GetValue();
        }
        set
        {
            AllyTagCaptionProperty.SetValue(value);
        }
    }

    public EZData.Property<string> CaptionProperty
    {
        get
        {
            return _privateCaptionProperty;
        }
    }

    public string Caption
    {
        get
        {
            return CaptionProperty.GetValue();
        }
        set
        {
            CaptionProperty.SetValue(value);
        }
    }

    public void RandomCrest()
    {
        Gerb = string.Empty;
        var random = new System.Random();
        // random.Next(n) yields 0 to n-1, and 0 when n is 0, so with 12 icons forma falls in
        // 0..11.
        int forma = random.Next(CoreBase.Game.Dictionary.AllianceCrestsIcons.Count);
        int colorScheme = random.Next(CoreBase.Game.Dictionary.AllianceCrestsColors.Count);
        ICrest currentCrest = null;
        int colorForma = 0;
        // The colour lookup uses the drawn index plus one as its key, so colorScheme 2 reads entry
        // 3. If no entry exists, colorForma stays 0.
        CoreBase.Game.Dictionary.AllianceCrestsColors.TryGetValue(colorScheme + 1, out currentCrest);
        if (currentCrest != null)
        {
            var crest = (CrestColor)currentCrest;
            // colorForma is drawn from the forms of that colour entry, so its range depends on
            // which colour was drawn.
            colorForma = random.Next(crest.Forms.Count);
        }

        // The stored string keeps the zero-based colorScheme: forma 4, colorForma 1 and
        // colorScheme 2 give "4;1;2;0". The last field is always 0 here.
        Gerb = forma + ";" + colorForma + ";" + colorScheme + ";" + 0;
        SoundManager.Instance.PlaySoundByName("click_base");
        GerbSelectedHandler(Gerb);
    }

    public void EditCrest()
    {
        // The editor gets the current Gerb. This control learns of a new emblem only through the
        // GerbSelected subscription, not from a return value.
        var panelData = new PanelData();
        panelData.Set("caption", Language.Alliance_PlayerIn_Dialog.ChangeEmblem);
        panelData.Set("gerb", Gerb);
        panelData.Set("saveGerb", false);
        SoundManager.Instance.PlaySoundByName("click_base");
        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<AllianceCrestEditDialog>(), panelData);
    }

    public void SelectLanguage()
    {
        // SetLanguage is passed as the callback, so a choice in the dialog updates AllyLang,
        // LanguageIcon and _allianceLanguage together.
        var panelData = new PanelData();
        panelData.Set("caption", Language.Alliance_PlayerNotIn_Dialog.ChooseClanLanguage);
        panelData.Set("languageList", Parameters.KnownLanguages);
        panelData.Set("currentLanguage", _allianceLanguage);
        panelData.Set("action", new Action<string>(SetLanguage));
        SoundManager.Instance.PlaySoundByName("click_base");
        PanelManager.Instance.OpenPanel(typeof(AllianceLanguageSelectDialog), panelData);
    }
    
    public override void Clean()
    {
        // Removes exactly the three handlers added in CreateControls. The events live on CoreBase
        // objects, so without this a discarded form would still answer server replies and could
        // send CreateAlliance.
        CoreBase.Game.AllianceManager.GerbSelected -= GerbSelectedHandler;
        CoreBase.Server.Alliance.NameChecked -= NameChecked;
        CoreBase.Server.Alliance.TagChecked -= TagChecked;
        base.Clean();
    }
    
    protected override void CreateControls()
    {
        base.CreateControls();
        // Defaults to the client's current language code until the player picks one.
        SetLanguage(LanguageInitializer.currentLang);
        // The text fields are reset on every CreateControls, but Gerb is not touched here and
        // keeps its value until RandomCrest or a selection replaces it.
        AllyName = string.Empty;
        AllyTag = string.Empty;
        AllyDesc = string.Empty;
        AllyCrest = string.Empty;

        Caption = Language.Alliance_PlayerNotIn_Dialog.YouCanCreateYourOwnClan;
        AllyNameCaption = Language.Alliance_PlayerNotIn_Dialog.ClanNameMax20;
        AllyTagCaption = Language.Alliance_PlayerNotIn_Dialog.Tag3To5Symbols;
        AllyDescriptionCaption = Language.Alliance_PlayerNotIn_Dialog.ClanDescriptionMax50;
        LanguageCaption = Language.Alliance_PlayerNotIn_Dialog.ChooseClanLanguage;
        CrestCaption = Language.Alliance_PlayerNotIn_Dialog.CreatingClanEmblem;
        RandomCrestDesc = Language.Alliance_PlayerNotIn_Dialog.GeneratesRandomEmblem;
        EditCrestDesc = Language.Alliance_PlayerNotIn_Dialog.EditEmblem;
        RandomCrestButtonText = Language.Common.Random;
        EditCrestButtonText = Language.Common.Edit;
        // RandomCrest is handed to Helper.Wait with 1f instead of being called here. Until it
        // runs, Gerb may be empty and the create button reports a missing emblem.
        Helper.Wait(1f, new Action(RandomCrest));

        // Each subscription here has a matching removal in Clean, and the two lists must stay in
        // step if handlers are added.
        CoreBase.Server.Alliance.NameChecked += new ParameterHandler<bool>(NameChecked);
        CoreBase.Server.Alliance.TagChecked += new ParameterHandler<bool>(TagChecked);
        CoreBase.Game.AllianceManager.GerbSelected += new ParameterHandler<string>(GerbSelectedHandler);
    }

    private void SetLanguage(string language)
    {
        // The display name and icon are looked up from the code, while the code itself is kept for
        // the server request.
        AllyLang = LanguageInitializer.getLanguageName(language);
        LanguageIcon = LanguageInitializer.getLanguageIcons(language);
        _allianceLanguage = language;
    }

    private void GerbSelectedHandler(string gerb)
    {
        // Every emblem change, whether random or from the GerbSelected event, passes through here,
        // so Gerb and the crest given to the inherited InitCrest stay in step.
        Gerb = gerb;
        InitCrest(Gerb);
    }

    private void NameChecked(bool result)
    {
        if (result)
        {
            // Name accepted: the second step checks the tag, and its reply comes back to
            // TagChecked.
            CoreBase.Server.Alliance.CheckTag(AllyTag);
            return;
        }
        // A rejected name and a rejected tag both show Warnings[33], so the player is not told
        // which one failed.
        PanelManager.OpenAlertDialog(Language.Message.Attention, (string)Language.Message.Warnings[33], new Action(PanelManager.Back), Language.Common.Close, null, null, false);
    }

    private void TagChecked(bool result)
    {
        if (result)
        {
            // Name and tag are cleaned again here because the confirm block never stored its
            // cleaned copies. The description goes as typed and the language goes as its code.
            CoreBase.Server.Alliance.CreateAlliance(Helper.stripMultipleSpaces(AllyName.Trim()), Helper.stripMultipleSpaces(AllyTag.Trim()), Gerb, AllyDesc, _allianceLanguage);
            return;
        }
        PanelManager.OpenAlertDialog(Language.Message.Attention, (string)Language.Message.Warnings[33], new Action(PanelManager.Back), Language.Common.Close, null, null, false);
    }
}
