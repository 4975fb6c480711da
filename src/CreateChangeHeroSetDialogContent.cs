/*
 * Lets the player type a name for a hero set, either creating the set or renaming an existing one,
 * depending on the "edit" and "setId" entries in the panel data. CreateControls fills in a default
 * name and the bound captions, then hooks focus events on the scene's input field. The focus
 * handlers clear the default on first focus and restore it when the field is left empty.
 * CreateBtnClick normalizes the name and sends a create or rename request to the server. The
 * dialog closes through PanelManager.Back on cancel and after any request is sent.
 */
using UnityEngine;
using EZData;

public class CreateChangeHeroSetDialogContent : DynamicControl
{
    private UIInputEx _input;

    private bool _edit;
    private int _setId;
    /// <summary>
    /// True once the field has been focused. It is seeded with _edit, so in rename mode the
    /// existing name is never cleared on focus.
    /// </summary>
    private bool _inputSelectedOnce;

    private readonly Property<string> _privateTitleProperty = new Property<string>();
    private readonly Property<string> _privateSetNameInputProperty = new Property<string>();
    private readonly Property<string> _privateMaxLabelProperty = new Property<string>();
    private readonly Property<string> _privateYesBtnCaptionProperty = new Property<string>();

    public Property<string> TitleProperty
    {
        get { return _privateTitleProperty; }
    }

    public string Title
    {
        get { return TitleProperty.GetValue(); }
        set { TitleProperty.SetValue(value); }
    }

    public Property<string> SetNameInputProperty
    {
        get { return _privateSetNameInputProperty; }
    }

    public string SetNameInput
    {
        get { return SetNameInputProperty.GetValue(); }
        set { SetNameInputProperty.SetValue(value); }
    }

    public Property<string> MaxLabelProperty
    {
        get { return _privateMaxLabelProperty; }
    }

    public string MaxLabel
    {
        get { return MaxLabelProperty.GetValue(); }
        set { MaxLabelProperty.SetValue(value); }
    }

    public Property<string> YesBtnCaptionProperty
    {
        get { return _privateYesBtnCaptionProperty; }
    }

    public string YesBtnCaption
    {
        get { return YesBtnCaptionProperty.GetValue(); }
        set { YesBtnCaptionProperty.SetValue(value); }
    }

    #region ctor

    public CreateChangeHeroSetDialogContent() : base("Hero/HeroSets/CreateChangeHeroSetDialogContent") { }


    #endregion

    #region events handlers

    public void CancelBtnClick()
    {
        PanelManager.Back();
    }

    public void CreateBtnClick()
    {
        // Example: "  My   set " is trimmed to "My   set" and then passed through
        // Helper.stripMultipleSpaces before the empty check.
        string presName = Helper.stripMultipleSpaces(SetNameInput.Trim());
        if (string.IsNullOrEmpty(presName))
        {
            PanelManager.OpenAlertDialog(Language.Message.Attention, Language.SetHero.PleaseEnterNameOfSetHero, PanelManager.Back, Language.Common.Close);
            return;
        }
        // The length limit is checked on the raw, untrimmed input, not on presName. Longer input
        // only logs a warning and returns, leaving the dialog open with no server call.
        if (SetNameInput.Length > 20)
        {
            CoreBase.LogWarning("Cheater!");
            return;
        }

        if (_edit)
        {
            // A rename request is sent only when the normalized name differs from the stored one.
            // An unchanged name just closes the dialog.
            if (CoreBase.Game.User.CurrentCity.Hero.Sets[_setId].Name != presName)
                CoreBase.Server.Hero.UpdateSetName(CoreBase.Game.User.CurrentCityId, _setId, presName);
        }
        else
        {
            CoreBase.Server.Hero.CreateSet(CoreBase.Game.User.CurrentCityId, _setId, presName);
        }

        PanelManager.Back();
    }

    #endregion

    #region controls

    protected override void CreateControls()
    {
        base.CreateControls();
        _edit = Data.Get<bool>("edit");
        _setId = Data.Get<int>("setId");
        _inputSelectedOnce = _edit;

        // Must run after _edit and _setId are read, because AutomaticHeroSetName depends on both.
        SetNameInput = AutomaticHeroSetName();
        Title = Language.SetHero.NewSetHeroCaption_EnterTitle;
        MaxLabel = Language.SetHero.NewSetHeroCaption_MaxSymbols;
        YesBtnCaption = _edit ? Language.Common.Apply : Language.SetHero.SaveSetBtn;

        // Binds to the first UIInputEx found in the scene, which is assumed to be this control's
        // name field.
        _input = Object.FindObjectOfType<UIInputEx>();
        _input.InputSelected += InputSelectedHandler;
        _input.InputDeselected += InputDeselectedHandler;
    }

    #endregion

    #region private methods

    /// <summary>
    /// In rename mode this returns the set's current stored name. Otherwise it returns the set
    /// caption followed by the id, e.g. setId 3 gives "&lt;SetHeroCaption&gt; 3".
    /// </summary>
    private string AutomaticHeroSetName()
    {
        return _edit
            ? CoreBase.Game.User.CurrentCity.Hero.Sets[_setId].Name
            : string.Format("{0} {1}", Language.SetHero.SetHeroCaption, _setId);
    }

    #endregion

    #region events handlers

    private void InputSelectedHandler(object sender, System.EventArgs e)
    {
        // Only the first focus in create mode wipes the generated default, so the player types
        // over it instead of appending.
        if (!_inputSelectedOnce)
            SetNameInput = string.Empty;

        _inputSelectedOnce = true;
    }

    private void InputDeselectedHandler(object sender, System.EventArgs e)
    {
        // Leaving the field empty puts the default name back, so the field never stays blank after
        // losing focus.
        if (string.IsNullOrEmpty(SetNameInput))
            SetNameInput = AutomaticHeroSetName();
    }

    #endregion
}
