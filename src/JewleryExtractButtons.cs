/*
 * Button row for a jewel's detail view that offers removal. CreateControls sets two-button mode
 * and the remove label. The red button copies the armour, hero flag, jewel, slot and class from
 * this control's data into new PanelData, goes back, and opens the extraction purchase panel with
 * that data.
 */
using Dialogs;
using Data;
using DictionaryInfo;
using Braredex.Vikings.Server.API.Dictionary;

public class JewleryExtractButtons : DynamicControl
{
    #region Instance Fields

    private readonly EZData.Property<bool> _privateOneButtonModeProperty = new EZData.Property<bool>();
    private readonly EZData.Property<string> _privateRedButtonLabelProperty = new EZData.Property<string>();
    #endregion Instance Fields

    #region Constructors

    public JewleryExtractButtons()
        : base("BuildingsPanel/Jewelry/JewelInfo/JewelryStoneDetailsButtonsBlock")
    {
    }

    #endregion Constructors

    #region Public Instance Methods

    /// <summary>
    /// Gets access to OneButtonModeProperty.
    /// </summary>
    public EZData.Property<bool> OneButtonModeProperty
    {
        get { return _privateOneButtonModeProperty; }
    }

    /// <summary>
    /// Gets or sets OneButtonMode.
    /// </summary>
    public bool OneButtonMode
    {
        get { return OneButtonModeProperty.GetValue(); }
        set { OneButtonModeProperty.SetValue(value); }
    }

    /// <summary>
    /// Gets access to RedButtonLabelProperty.
    /// </summary>
    public EZData.Property<string> RedButtonLabelProperty
    {
        get { return _privateRedButtonLabelProperty; }
    }

    /// <summary>
    /// Gets or sets RedButtonLabel.
    /// </summary>
    public string RedButtonLabel
    {
        get { return RedButtonLabelProperty.GetValue(); }
        set { RedButtonLabelProperty.SetValue(value); }
    }

    #endregion Public Instance Methods

    #region  Instance Methods

    protected override void CreateControls()
    {
        base.CreateControls();
        
        UpdateState();
    }

    private void UpdateState()
    {
        var redBtn = Instance.transform.Find("TwoButtons/RedButton/Enabled").GetComponent<UIButton>();

        OneButtonMode = false;
        RedButtonLabel = Language.Jewellery_Dialog.BtnRemove;

        Jewel jewel = GetData<Jewel>("jewel");
    }

    public void CloseClick()
    {
        SoundManager.Instance.PlaySoundByName("window_close");
        PanelManager.Back();
    }
    /// <summary>
    /// The keys written here (armorData, heroArmor, jewel, jewelSlot, class) are the same names
    /// that JewerlyExctractionShopDescriptionBlock.Click reads.
    /// </summary>
    public void RedBtnClick()
    {
        ArmorData armorData = GetData<ArmorData>("armorData");
        bool heroArmor = GetData<bool>("heroArmor");
        int jewelSlot = GetData<int>("jewelSlot");
        Jewel jewel = GetData<Jewel>("jewel");
        MaterialClassType classType = GetData<MaterialClassType>("class");

        PanelData data = new PanelData();
        data.Set("armorData", armorData);
        data.Set("heroArmor", heroArmor);
        data.Set("jewel", jewel);
        data.Set("jewelSlot", jewelSlot);
        data.Set("class", classType);

        SoundManager.Instance.PlaySoundByName("click_base");
        PanelManager.Back();
        // The panel type is resolved through IoCSetup rather than named directly, and the panel
        // receives the PanelData built above.
        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<BuyJewerlyExtractionItemPanel>(), data);
    }

    #endregion Instance Methods
}
