/*
 * Drives the blacksmith's material-combining panel, where four copies of one material of a given
 * class become one copy of the next class. SetNewMaterial takes a material id, class and held
 * count; it resets every slot, then by class and count fills the four input slots, the result slot
 * and the input/output labels, and sets TitleState, ErrorText and CombineEnabled. CombineClick
 * either opens MaterialInfoPanel when fewer than four are held or calls CraftCurrentMaterial,
 * which shows the result and asks CraftManager to craft it. Both rely on the current-material key
 * and the _result fields that SetNewMaterial fills, so it must run before a craft.
 */
using System.Collections.Generic;
using UnityEngine;
using EZData;

public class CombinationBlock : DynamicControl
{
    /// <summary>
    /// Values written to TitleState, which the bound view reads to choose what the title area
    /// shows; SetNewMaterial picks info, combine, error or material-error, and CraftCurrentMaterial
    /// picks result.
    /// </summary>
    private const int TITLE_INFO_STATE = 1;
    private const int TITLE_COMBINE_STATE = 2;
    private const int TITLE_ERROR_STATE = 3;
    private const int TITLE_RESULT_STATE = 4;
    private const int TITLE_MATERIAL_ERROR_STATE = 5;

    /// <summary>
    /// Copies needed for one combine: below this SetNewMaterial shows the not-enough state and
    /// CombineClick opens MaterialInfoPanel instead of crafting; it is also shown as the "x4" input
    /// count.
    /// </summary>
    private const int COMBINE_MATERIAL_COUNT = 4;

    #region bindable properties
    /// <summary>
    /// Each bindable value follows one pattern: a readonly EZData.Property instance, a getter
    /// exposing that instance for binding, and a plain property that reads and writes through
    /// GetValue and SetValue, so setting CombineEnabled, for instance, updates whatever is bound to
    /// CombineEnabledProperty.
    /// </summary>
    private readonly EZData.Property<string> _privateCombineButtonTextProperty = new EZData.Property<string>();
    public EZData.Property<string> CombineButtonTextProperty { get { return _privateCombineButtonTextProperty; } }
    public string CombineButtonText { get { return CombineButtonTextProperty.GetValue(); } set { CombineButtonTextProperty.SetValue(value); } }

    private readonly EZData.Property<string> _privateGetMaterialButtonTextProperty = new EZData.Property<string>();
    public EZData.Property<string> GetMaterialButtonTextProperty { get { return _privateGetMaterialButtonTextProperty; } }
    public string GetMaterialButtonText { get { return GetMaterialButtonTextProperty.GetValue(); } set { GetMaterialButtonTextProperty.SetValue(value); } }

    /// <summary>
    /// Holds one of the TITLE_*_STATE constants.
    /// </summary>
    private readonly EZData.Property<int> _privateTitleStateProperty = new EZData.Property<int>();
    public EZData.Property<int> TitleStateProperty { get { return _privateTitleStateProperty; } }
    public int TitleState { get { return TitleStateProperty.GetValue(); } set { TitleStateProperty.SetValue(value); } }

    private readonly EZData.Property<string> _privateInfoTextProperty = new EZData.Property<string>();
    public EZData.Property<string> InfoTextProperty { get { return _privateInfoTextProperty; } }
    public string InfoText { get { return InfoTextProperty.GetValue(); } set { InfoTextProperty.SetValue(value); } }
    
    private readonly EZData.Property<string> _privateErrorTextProperty = new EZData.Property<string>();
    public EZData.Property<string> ErrorTextProperty { get { return _privateErrorTextProperty; } }
    public string ErrorText { get { return ErrorTextProperty.GetValue(); } set { ErrorTextProperty.SetValue(value); } }

    private readonly EZData.Property<string> _privateInputMaterialNameProperty = new EZData.Property<string>();
    public EZData.Property<string> InputMaterialNameProperty { get { return _privateInputMaterialNameProperty; } }
    public string InputMaterialName { get { return InputMaterialNameProperty.GetValue(); } set { InputMaterialNameProperty.SetValue(value); } }
    
    private readonly EZData.Property<string> _privateOutputMaterialNameProperty = new EZData.Property<string>();
    public EZData.Property<string> OutputMaterialNameProperty { get { return _privateOutputMaterialNameProperty; } }
    public string OutputMaterialName { get { return OutputMaterialNameProperty.GetValue(); } set { OutputMaterialNameProperty.SetValue(value); } }
    
    private readonly EZData.Property<string> _privateInputMaterialCountTextProperty = new EZData.Property<string>();
    public EZData.Property<string> InputMaterialCountTextProperty { get { return _privateInputMaterialCountTextProperty; } }
    public string InputMaterialCountText { get { return InputMaterialCountTextProperty.GetValue(); } set { InputMaterialCountTextProperty.SetValue(value); } }
    
    private readonly EZData.Property<string> _privateOutputMaterialCountTextProperty = new EZData.Property<string>();
    public EZData.Property<string> OutputMaterialCountTextProperty { get { return _privateOutputMaterialCountTextProperty; } }
    public string OutputMaterialCountText { get { return OutputMaterialCountTextProperty.GetValue(); } set { OutputMaterialCountTextProperty.SetValue(value); } }

    private readonly EZData.Property<bool> _privateGetMaterialEnabledProperty = new EZData.Property<bool>();
    public EZData.Property<bool> GetMaterialEnabledProperty { get { return _privateGetMaterialEnabledProperty; } }
    public bool GetMaterialEnabled { get { return GetMaterialEnabledProperty.GetValue(); } set { GetMaterialEnabledProperty.SetValue(value); } }

    private readonly EZData.Property<bool> _privateCombineEnabledProperty = new EZData.Property<bool>();
    public EZData.Property<bool> CombineEnabledProperty { get { return _privateCombineEnabledProperty; } }
    public bool CombineEnabled { get { return CombineEnabledProperty.GetValue(); } set { CombineEnabledProperty.SetValue(value); } }

    private readonly EZData.Property<string> _privateResultMaterialNameProperty = new EZData.Property<string>();
    public EZData.Property<string> ResultMaterialNameProperty { get { return _privateResultMaterialNameProperty; } }
    public string ResultMaterialName { get { return ResultMaterialNameProperty.GetValue(); } set { ResultMaterialNameProperty.SetValue(value); } }
    
    private readonly EZData.Property<string> _privateResultTextProperty = new EZData.Property<string>();
    public EZData.Property<string> ResultTextProperty { get { return _privateResultTextProperty; } }
    public string ResultText { get { return ResultTextProperty.GetValue(); } set { ResultTextProperty.SetValue(value); } }

    private readonly EZData.Property<Texture2D> _privateResultMaterialImageProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> ResultMaterialImageProperty { get { return _privateResultMaterialImageProperty; } }
    public Texture2D ResultMaterialImage { get { return ResultMaterialImageProperty.GetValue(); } set { ResultMaterialImageProperty.SetValue(value); } }

    private readonly EZData.Property<Texture2D> _privateInputMaterialImageProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> InputMaterialImageProperty { get { return _privateInputMaterialImageProperty; } }
    public Texture2D InputMaterialImage { get { return InputMaterialImageProperty.GetValue(); } set { InputMaterialImageProperty.SetValue(value); } }

    private readonly EZData.Property<Texture2D> _privateOutputMaterialImageProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> OutputMaterialImageProperty { get { return _privateOutputMaterialImageProperty; } }
    public Texture2D OutputMaterialImage { get { return OutputMaterialImageProperty.GetValue(); } set { OutputMaterialImageProperty.SetValue(value); } }

    /// <summary>
    /// Images of the four input slots, each given the material icon for one copy held (up to four)
    /// and emptied after a craft.
    /// </summary>
    private readonly EZData.Property<Texture2D> _privateFirstMaterialImageProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> FirstMaterialImageProperty { get { return _privateFirstMaterialImageProperty; } }
    public Texture2D FirstMaterialImage { get { return FirstMaterialImageProperty.GetValue(); } set { FirstMaterialImageProperty.SetValue(value); } }

    private readonly EZData.Property<Texture2D> _privateSecondMaterialImageProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> SecondMaterialImageProperty { get { return _privateSecondMaterialImageProperty; } }
    public Texture2D SecondMaterialImage { get { return SecondMaterialImageProperty.GetValue(); } set { SecondMaterialImageProperty.SetValue(value); } }

    private readonly EZData.Property<Texture2D> _privateThirdMaterialImageProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> ThirdMaterialImageProperty { get { return _privateThirdMaterialImageProperty; } }
    public Texture2D ThirdMaterialImage { get { return ThirdMaterialImageProperty.GetValue(); } set { ThirdMaterialImageProperty.SetValue(value); } }

    private readonly EZData.Property<Texture2D> _privateFourthMaterialImageProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> FourthMaterialImageProperty { get { return _privateFourthMaterialImageProperty; } }
    public Texture2D FourthMaterialImage { get { return FourthMaterialImageProperty.GetValue(); } set { FourthMaterialImageProperty.SetValue(value); } }

    /// <summary>
    /// Class background textures loaded from materialClassBackground/material_backgroundN, where N
    /// is the integer value of the class; the Input/Output pair belongs to the combine labels and
    /// the numbered ones to the slots.
    /// </summary>
    private readonly EZData.Property<Texture2D> _privateInputMaterialClassProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> InputMaterialClassProperty { get { return _privateInputMaterialClassProperty; } }
    public Texture2D InputMaterialClass { get { return InputMaterialClassProperty.GetValue(); } set { InputMaterialClassProperty.SetValue(value); } }

    private readonly EZData.Property<Texture2D> _privateOutputMaterialClassProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> OutputMaterialClassProperty { get { return _privateOutputMaterialClassProperty; } }
    public Texture2D OutputMaterialClass { get { return OutputMaterialClassProperty.GetValue(); } set { OutputMaterialClassProperty.SetValue(value); } }

    private readonly EZData.Property<Texture2D> _privateFirstMaterialClassProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> FirstMaterialClassProperty { get { return _privateFirstMaterialClassProperty; } }
    public Texture2D FirstMaterialClass { get { return FirstMaterialClassProperty.GetValue(); } set { FirstMaterialClassProperty.SetValue(value); } }

    private readonly EZData.Property<Texture2D> _privateSecondMaterialClassProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> SecondMaterialClassProperty { get { return _privateSecondMaterialClassProperty; } }
    public Texture2D SecondMaterialClass { get { return SecondMaterialClassProperty.GetValue(); } set { SecondMaterialClassProperty.SetValue(value); } }

    private readonly EZData.Property<Texture2D> _privateThirdMaterialClassProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> ThirdMaterialClassProperty { get { return _privateThirdMaterialClassProperty; } }
    public Texture2D ThirdMaterialClass { get { return ThirdMaterialClassProperty.GetValue(); } set { ThirdMaterialClassProperty.SetValue(value); } }

    private readonly EZData.Property<Texture2D> _privateFourthMaterialClassProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> FourthMaterialClassProperty { get { return _privateFourthMaterialClassProperty; } }
    public Texture2D FourthMaterialClass { get { return FourthMaterialClassProperty.GetValue(); } set { FourthMaterialClassProperty.SetValue(value); } }
    
    private readonly EZData.Property<Texture2D> _privateResultMaterialClassProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> ResultMaterialClassProperty { get { return _privateResultMaterialClassProperty; } }
    public Texture2D ResultMaterialClass { get { return ResultMaterialClassProperty.GetValue(); } set { ResultMaterialClassProperty.SetValue(value); } }

    /// <summary>
    /// Controls the first-time info hint; its start value comes from the isfirstcombine PlayerPrefs
    /// entry in CreateControls, and CloseInfo or a successful combine turns it off.
    /// </summary>
    private readonly EZData.Property<bool> _privateInfoVisibilityProperty = new EZData.Property<bool>();
    public EZData.Property<bool> InfoVisibilityProperty { get { return _privateInfoVisibilityProperty; } }
    public bool InfoVisibility { get { return InfoVisibilityProperty.GetValue(); } set { InfoVisibilityProperty.SetValue(value); } }
    #endregion

    /// <summary>
    /// Hands the path string to DynamicControl; the child lookups in InitGameObjects and
    /// GetIconsGameObject then search under Instance by names such as Textures/One and Icons.
    /// </summary>
    public CombinationBlock()
        : base("BuildingsPanel/Blacksmith/Combination/Combination")
    {
    }

    /// <summary>
    /// Target of the pending combine: same id as the input, class one above it, and count 1;
    /// written by SetNewMaterial and read by CraftCurrentMaterial.
    /// </summary>
    private int _resultMaterialId;
    private MaterialClassType _resultMaterialClassType;
    private int _resultMaterialCount;
    /// <summary>
    /// Count passed to the last SetNewMaterial call that got past the duplicate check; CombineClick
    /// compares it with COMBINE_MATERIAL_COUNT.
    /// </summary>
    private int _currentMaterialCount;

    /// <summary>
    /// Key of the material currently shown, built as id followed by class name, so id 12 with Magic
    /// gives "12Magic"; empty means nothing is shown, so the next SetNewMaterial always redraws.
    /// </summary>
    protected string currentMaterial;

    /// <summary>
    /// Slot sprites tinted white or red by the SetSlotNAvailableStatus methods.
    /// </summary>
    private UISprite _oneSprite;
    private UISprite _twoSprite;
    private UISprite _thereSprite;
    private UISprite _fourSprite;

    /// <summary>
    /// Tweens found under the icons object; SetNewMaterial resets and starts them when a combine is
    /// possible and CraftCurrentMaterial stops them.
    /// </summary>
    private TweenAlpha _tweenAlpha;
    private TweenScale _tweenScale;

    /// <summary>
    /// Result slot texture, tinted by SetResultSlotAvailableStatus and rescaled after a craft;
    /// protected so a subclass's InitGameObjects can assign it.
    /// </summary>
    protected UITexture _resultTexture;
    protected IColorsHelper colorsHelper;
    /// <summary>
    /// Sets defaults in order: the colour helper is resolved from IoCSetup before any text is
    /// built, InitGameObjects must run before any slot is tinted, and the tweens are looked up
    /// under GetIconsGameObject after that. Combine starts disabled and material fetching enabled
    /// until SetNewMaterial decides otherwise.
    /// </summary>
    protected override void CreateControls()
    {
        base.CreateControls();
        
        currentMaterial = string.Empty;
        colorsHelper = IoCSetup.Resolve<IColorsHelper>();
        GetMaterialEnabled = true;
        CombineEnabled = false;

        CombineButtonText = Language.Common.Combine;
        GetMaterialButtonText = Language.Common.GetMaterial;

        InfoText = Language.Forge_Dialog.CombineMaterialsToImproveTheirQuality;
        TitleState = TITLE_INFO_STATE;

        InitGameObjects();

        _tweenAlpha = GetIconsGameObject().GetComponentInChildren<TweenAlpha>();
        _tweenScale = GetIconsGameObject().GetComponentInChildren<TweenScale>();


        // The flag is stored as a float; a missing key reads as 0, so the info hint shows until
        // CloseInfo or CombineClick stores 1.
        var isFirstCombine = (int)PlayerPrefs.GetFloat("isfirstcombine");
        InfoVisibility = isFirstCombine == 0;
    }

    /// <summary>
    /// Virtual so a subclass with another layout can point at a different icons object; the first
    /// TweenAlpha and TweenScale beneath it are the ones used.
    /// </summary>
    protected virtual GameObject GetIconsGameObject()
    {
        return Instance.transform.Find("Icons").gameObject;
    }

    /// <summary>
    /// Transform.Find returns null for a missing path, so each of these paths must exist under
    /// Instance or the chained GetComponentInChildren call throws.
    /// </summary>
    protected virtual void InitGameObjects()
    {
        _oneSprite = Instance.transform.Find("Textures/One").GetComponentInChildren<UISprite>();
        _twoSprite = Instance.transform.Find("Textures/Two").GetComponentInChildren<UISprite>();
        _thereSprite = Instance.transform.Find("Textures/There").GetComponentInChildren<UISprite>();
        _fourSprite = Instance.transform.Find("Textures/Four").GetComponentInChildren<UISprite>();
        _resultTexture = Instance.transform.Find("Icons/ResultMaterialImage").GetComponentInChildren<UITexture>();
    }

    /// <summary>
    /// Opens MaterialInfoPanel through PanelManager, the same panel CombineClick opens when too few
    /// copies are held.
    /// </summary>
    public void GetMaterialClick()
    {
        PanelManager.Instance.OpenPanel(typeof(MaterialInfoPanel));
    }

    /// <summary>
    /// Hides the hint and stores 1 under isfirstcombine so later CreateControls calls start with it
    /// hidden.
    /// </summary>
    public void CloseInfo()
    {
        InfoVisibility = false;
        PlayerPrefs.SetFloat("isfirstcombine", 1f);
    }

    /// <summary>
    /// White (1,1,1) marks a slot as available and red (1,0,0) as missing a copy; SetNewMaterial
    /// first whitens all four, then reddens the slots beyond the count held.
    /// </summary>
    protected virtual void SetSlot1AvailableStatus(bool available)
    {
        _oneSprite.color = available ? new Color(1, 1, 1) : new Color(1f, 0f, 0f);
    }

    protected virtual void SetSlot2AvailableStatus(bool available)
    {
        _twoSprite.color = available ? new Color(1, 1, 1) : new Color(1f, 0f, 0f);
    }

    protected virtual void SetSlot3AvailableStatus(bool available)
    {
        _thereSprite.color = available ? new Color(1, 1, 1) : new Color(1f, 0f, 0f);
    }

    protected virtual void SetSlot4AvailableStatus(bool available)
    {
        _fourSprite.color = available ? new Color(1, 1, 1) : new Color(1f, 0f, 0f);
    }

    /// <summary>
    /// Same tinting for the result texture; CraftCurrentMaterial whitens it when showing the
    /// crafted material.
    /// </summary>
    protected virtual void SetResultSlotAvailableStatus(bool available)
    {
        _resultTexture.color = available ? new Color(1, 1, 1) : new Color(1f, 0f, 0f);
    }
    /// <summary>
    /// Rebuilds the panel for one material. It returns at once if the id and class match what is
    /// already shown; otherwise it whitens the slots, calls SetImage without a texture on every
    /// image and class property, nulls the class textures and result texts, then branches.
    /// Legendary shows the error state and Simple the info state, both with combine disabled; other
    /// classes go on to the count check.
    /// </summary>
    public virtual void SetNewMaterial(int materialId, MaterialClassType classtype, int count)
    {
        // The key leaves out count, so a second call for the same material with a new count
        // changes nothing until currentMaterial is reset, as CraftCurrentMaterial does.
        if (currentMaterial == materialId + classtype.ToString())
        {
            return;
        }

        currentMaterial = materialId + classtype.ToString();
        _currentMaterialCount = count;
        
        SetSlot1AvailableStatus(true);
        SetSlot2AvailableStatus(true);
        SetSlot3AvailableStatus(true);
        SetSlot4AvailableStatus(true);
        
        CleanTextures();
        
        SetImage(ResultMaterialImageProperty);
        SetImage(FirstMaterialImageProperty);
        SetImage(SecondMaterialImageProperty);
        SetImage(ThirdMaterialImageProperty);
        SetImage(FourthMaterialImageProperty);

        SetImage(FirstMaterialClassProperty);
        SetImage(SecondMaterialClassProperty);
        SetImage(ThirdMaterialClassProperty);
        SetImage(FourthMaterialClassProperty);
        SetImage(ResultMaterialClassProperty);

        FirstMaterialClass = null;
        SecondMaterialClass = null;
        ThirdMaterialClass = null;
        FourthMaterialClass = null;
        ResultMaterialClass = null;
        InputMaterialClass = null;
        OutputMaterialClass = null;

        ResultMaterialName = string.Empty;
        ResultText = string.Empty;

        // Enabled here and turned off again by the Legendary and Simple exits below.
        CombineEnabled = true;

        // The Legendary exit shows the error text with combine disabled and leaves the _result
        // fields as they were.
        if (classtype == MaterialClassType.Legendary)
        {
            TitleState = TITLE_ERROR_STATE;
            ErrorText = Language.Forge_Dialog.ImpossibleToUpgradeEpicMaterial;
            CombineEnabled = false;
            return;
        }

        // Simple goes back to the info state with fetching enabled; the _result fields keep values
        // from any earlier material.
        if (classtype == MaterialClassType.Simple)
        {
            TitleState = TITLE_INFO_STATE;
            CombineEnabled = false;
            GetMaterialEnabled = true;
            return;
        }

        _resultMaterialId = materialId;

        // Relies on the enum's numeric order: the target is the value one above classtype, so a
        // class with value 2 yields value 3; Legendary never reaches this line.
        _resultMaterialClassType = classtype + 1;

        // With fewer than four held, the first count slots show the icon and class background and
        // the rest turn red; count 2 fills slots 1 and 2 and reddens 3 and 4. A count of 0 or
        // below matches no case, leaving all four empty but white. CombineEnabled stays true from
        // above, so the button stays active and CombineClick opens MaterialInfoPanel.
        if (count < COMBINE_MATERIAL_COUNT)
        {
            TitleState = TITLE_MATERIAL_ERROR_STATE;
            ErrorText = Language.Forge_Dialog.NotEnoughMaterialsBuySome;

            switch (count)
            {
                case 1:
                    SetImage(FirstMaterialImageProperty, CoreBase.Game.Dictionary.Materials[materialId].Icon);
                    SetImageFromResource(FirstMaterialClassProperty, "materialClassBackground/material_background"+(int)classtype);
                    SetSlot2AvailableStatus(false);
                    SetSlot3AvailableStatus(false);
                    SetSlot4AvailableStatus(false);
                    break;
                case 2:
                    SetImage(FirstMaterialImageProperty, CoreBase.Game.Dictionary.Materials[materialId].Icon);
                    SetImage(SecondMaterialImageProperty, CoreBase.Game.Dictionary.Materials[materialId].Icon);
                    SetImageFromResource(FirstMaterialClassProperty, "materialClassBackground/material_background" + (int)classtype);
                    SetImageFromResource(SecondMaterialClassProperty, "materialClassBackground/material_background" + (int)classtype);
                    SetSlot3AvailableStatus(false);
                    SetSlot4AvailableStatus(false);
                    break;
                case 3:
                    SetImage(FirstMaterialImageProperty, CoreBase.Game.Dictionary.Materials[materialId].Icon);
                    SetImage(SecondMaterialImageProperty, CoreBase.Game.Dictionary.Materials[materialId].Icon);
                    SetImage(ThirdMaterialImageProperty, CoreBase.Game.Dictionary.Materials[materialId].Icon);
                    SetImageFromResource(FirstMaterialClassProperty, "materialClassBackground/material_background" + (int)classtype);
                    SetImageFromResource(SecondMaterialClassProperty, "materialClassBackground/material_background" + (int)classtype);
                    SetImageFromResource(ThirdMaterialClassProperty, "materialClassBackground/material_background" + (int)classtype);
                    SetSlot4AvailableStatus(false);
                    break;
            }

            // The result slot still previews the icon on the next class's background even when too
            // few copies are held.
            SetImage(ResultMaterialImageProperty, CoreBase.Game.Dictionary.Materials[materialId].Icon);
            SetImageFromResource(ResultMaterialClassProperty, "materialClassBackground/material_background" + (int)_resultMaterialClassType);
        }
        else
        {
            // Enough copies: the input label reads "x4" with the current class, the output reads
            // "x1" with the next class, and all four slots plus the result get the icon and
            // backgrounds.
            _resultMaterialCount = 1;
            TitleState = TITLE_COMBINE_STATE;
            InputMaterialCountText = "x" + COMBINE_MATERIAL_COUNT;
            SetTitleResultText(InputMaterialNameProperty, classtype, materialId);

            SetImage(InputMaterialImageProperty, CoreBase.Game.Dictionary.Materials[materialId].Icon);
            SetImage(OutputMaterialImageProperty, CoreBase.Game.Dictionary.Materials[materialId].Icon);

            OutputMaterialCountText = "x" + _resultMaterialCount;
            SetTitleResultText(OutputMaterialNameProperty, _resultMaterialClassType, _resultMaterialId);
            // Reset, given a starting alpha of 0.8 and unit scale, then enabled so the tweens run
            // again for each newly chosen combinable material.
            _tweenAlpha.Reset();
            _tweenScale.Reset();

            _tweenAlpha.alpha = 0.8f;

            _tweenScale.scale = new Vector3(1f, 1f, 1f);

            _tweenAlpha.enabled = true;
            _tweenScale.enabled = true;


            SetImageFromResource(ResultMaterialClassProperty, "materialClassBackground/material_background" + (int)_resultMaterialClassType);
            SetImage(FirstMaterialImageProperty, CoreBase.Game.Dictionary.Materials[materialId].Icon);
            SetImage(SecondMaterialImageProperty, CoreBase.Game.Dictionary.Materials[materialId].Icon);
            SetImage(ThirdMaterialImageProperty, CoreBase.Game.Dictionary.Materials[materialId].Icon);
            SetImage(FourthMaterialImageProperty, CoreBase.Game.Dictionary.Materials[materialId].Icon);
            SetImage(ResultMaterialImageProperty, CoreBase.Game.Dictionary.Materials[materialId].Icon);
            SetImageFromResource(FirstMaterialClassProperty, "materialClassBackground/material_background" + (int)classtype);
            SetImageFromResource(SecondMaterialClassProperty, "materialClassBackground/material_background" + (int)classtype);
            SetImageFromResource(ThirdMaterialClassProperty, "materialClassBackground/material_background" + (int)classtype);
            SetImageFromResource(FourthMaterialClassProperty, "materialClassBackground/material_background" + (int)classtype);

            SetImageFromResource(InputMaterialClassProperty, "materialClassBackground/material_background" + (int)classtype);
            SetImageFromResource(OutputMaterialClassProperty, "materialClassBackground/material_background" + (int)_resultMaterialClassType);

            CombineEnabled = true;
        }
    }
    /// <summary>
    /// Colour tag written before the material name; the strings built later close it with "[-]".
    /// Virtual, like the helpers below, so subclasses can change the colours.
    /// </summary>
    protected virtual string GetMainTextColor()
    {
        return "[FFF5BB]";
    }
    protected virtual string GetSimpleColor()
    {
        return colorsHelper.GetSimpleColor();
    }

    protected virtual string GetUsualColor()
    {
        return colorsHelper.GetUsualColor();
    }

    /// <summary>
    /// Writes "name[-] (type)" into the given property: the name in the main colour, then the
    /// class's colour and its localised type name looked up by the enum's integer value, followed
    /// by a fixed colour tag per class. A class outside the six cases leaves the property
    /// unchanged. Simple and Usual go through the overridable Get*Color methods; the others call
    /// colorsHelper directly.
    /// </summary>
    protected virtual void SetTitleResultText(EZData.Property<string> stringProperty, MaterialClassType type, int materialId)
    {
        switch (type)
        {
            case MaterialClassType.Legendary:
                stringProperty.SetValue(GetMainTextColor() + (string) Language.Materials.Name[materialId] + "[-] " + colorsHelper.GetLegendaryColor() + "(" + (string) Language.Forge_Dialog.Material_Types[(int) type] + ")[efba00]");
                break;
            case MaterialClassType.Epic:
                stringProperty.SetValue(GetMainTextColor() + (string) Language.Materials.Name[materialId] + "[-] " + colorsHelper.GetEpicColor() + "(" + (string) Language.Forge_Dialog.Material_Types[(int) type] + ")[84268f]");
                break;
            case MaterialClassType.Magic:
                stringProperty.SetValue(GetMainTextColor() + (string) Language.Materials.Name[materialId] + "[-] " + colorsHelper.GetMagicColor() + "(" + (string) Language.Forge_Dialog.Material_Types[(int) type] + ")[1860aa]");
                break;
            case MaterialClassType.Unusual:
                stringProperty.SetValue(GetMainTextColor() + (string) Language.Materials.Name[materialId] + "[-] " + colorsHelper.GetUnusualColor() + "(" + (string) Language.Forge_Dialog.Material_Types[(int) type] + ")[46870d]");
                break;
            case MaterialClassType.Usual:
                stringProperty.SetValue(GetMainTextColor() + (string) Language.Materials.Name[materialId] + "[-] " + GetUsualColor() + "(" + (string) Language.Forge_Dialog.Material_Types[(int) type] + ")[ffffff]");
                break;
            case MaterialClassType.Simple:
                stringProperty.SetValue(GetMainTextColor() + (string) Language.Materials.Name[materialId] + "[-] " + GetSimpleColor() + "(" + (string) Language.Forge_Dialog.Material_Types[(int) type] + ")[7d7d7d]");
                break;
        }
    }

    /// <summary>
    /// Shows the result and requests the craft, using _resultMaterialId, _resultMaterialClassType
    /// and _resultMaterialCount from SetNewMaterial's combine branch. Clearing currentMaterial
    /// first makes the next SetNewMaterial redraw even for the same material.
    /// </summary>
    public virtual void CraftCurrentMaterial()
    {
        currentMaterial = string.Empty;
        CombineEnabled = false;

        TitleState = TITLE_RESULT_STATE;

        ResultMaterialName = (string) Language.Materials.Name[_resultMaterialId];

        // Builds ResultText in the same format as SetTitleResultText, but for the target class.
        switch (_resultMaterialClassType)
        {
            case MaterialClassType.Legendary:
                ResultText = GetMainTextColor() + (string) Language.Materials.Name[_resultMaterialId] + "[-] " + colorsHelper.GetLegendaryColor() + "(" + (string) Language.Forge_Dialog.Material_Types[(int) _resultMaterialClassType] + ")[efba00]";
                break;
            case MaterialClassType.Epic:
                ResultText = GetMainTextColor() + (string) Language.Materials.Name[_resultMaterialId] + "[-] " + colorsHelper.GetEpicColor() + "(" + (string) Language.Forge_Dialog.Material_Types[(int) _resultMaterialClassType] + ")[84268f]";
                break;
            case MaterialClassType.Magic:
                ResultText = GetMainTextColor() + (string) Language.Materials.Name[_resultMaterialId] + "[-] " + colorsHelper.GetMagicColor() + "(" + (string) Language.Forge_Dialog.Material_Types[(int) _resultMaterialClassType] + ")[1860aa]";
                break;
            case MaterialClassType.Unusual:
                ResultText = GetMainTextColor() + (string) Language.Materials.Name[_resultMaterialId] + "[-] " + colorsHelper.GetUnusualColor() + "(" + (string) Language.Forge_Dialog.Material_Types[(int) _resultMaterialClassType] + ")[46870d]";
                break;
            case MaterialClassType.Usual:
                ResultText = GetMainTextColor() + (string) Language.Materials.Name[_resultMaterialId] + "[-] " + GetUsualColor() + "(" + (string) Language.Forge_Dialog.Material_Types[(int) _resultMaterialClassType] + ")[ffffff]";
                break;
            case MaterialClassType.Simple:
                ResultText = GetMainTextColor() + (string) Language.Materials.Name[_resultMaterialId] + "[-] " + GetSimpleColor() + "(" + (string) Language.Forge_Dialog.Material_Types[(int) _resultMaterialClassType] + ")[7d7d7d]";
                break;
        }

        // The tweens are stopped before the result texture's scale is set back to 1, so a running
        // TweenScale does not overwrite it.
        CleanTextures();

        this.Update();
        _tweenAlpha.enabled = false;
        _tweenScale.enabled = false;
        SetResultSlotAvailableStatus(true);

        if (_resultTexture != null)
        {
            _resultTexture.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        // Input slots and their class backgrounds are emptied, while the result slot keeps the
        // crafted material's icon.
        FirstMaterialClass = null;
        SecondMaterialClass = null;
        ThirdMaterialClass = null;
        FourthMaterialClass = null;

        SetImage(FirstMaterialImageProperty);
        SetImage(SecondMaterialImageProperty);
        SetImage(ThirdMaterialImageProperty);
        SetImage(FourthMaterialImageProperty);
        SetImage(ResultMaterialImageProperty, CoreBase.Game.Dictionary.Materials[_resultMaterialId].Icon);

        // The craft request comes last, after the panel already shows the result.
        CoreBase.Game.CraftManager.CraftMaterial(_resultMaterialId, _resultMaterialClassType, _resultMaterialCount);
    }
    
    /// <summary>
    /// Bound to the combine button. Below four copies it sends the player to MaterialInfoPanel, as
    /// GetMaterialClick does; otherwise it crafts and marks the first combine as done, which hides
    /// the hint.
    /// </summary>
    public void CombineClick()
    {
        if (_currentMaterialCount < COMBINE_MATERIAL_COUNT)
        {
            PanelManager.Instance.OpenPanel(typeof(MaterialInfoPanel));
        }
        else
        {
            CraftCurrentMaterial();
            PlayerPrefs.SetFloat("isfirstcombine", 1);
            InfoVisibility = false;
        }
    }
}
