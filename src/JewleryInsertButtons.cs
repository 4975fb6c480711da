/*
 * Button row that inserts a chosen jewel into an armour slot. CreateControls sets two-button mode
 * and the insert label, then disables the button when the jewel class ranks above the armour's
 * class or the armour already holds a jewel of the same type. The click sends InsertJewel to the
 * server and subscribes to the server plugin's Waiting event, whose handler goes back twice.
 */
using Data;
using DictionaryInfo;

public class JewleryInsertButtons : DynamicControl
{
    #region Instance Fields

    private readonly EZData.Property<bool> _privateOneButtonModeProperty = new EZData.Property<bool>();
    private readonly EZData.Property<bool> _privateRedButtonEnabledProperty = new EZData.Property<bool>();
    private readonly EZData.Property<string> _privateRedButtonLabelProperty = new EZData.Property<string>();
    #endregion Instance Fields

    #region Constructors

    public JewleryInsertButtons():
        base("BuildingsPanel/Jewelry/JewelInfo/JewelryStoneDetailsButtonsBlock")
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

    /// <summary>
    /// Gets access to RedButtonEnabledProperty.
    /// </summary>
    public EZData.Property<bool> RedButtonEnabledProperty
    {
        get { return _privateRedButtonEnabledProperty; }
    }

    /// <summary>
    /// Gets or sets RedButtonEnabled.
    /// </summary>
    public bool RedButtonEnabled
    {
        get { return RedButtonEnabledProperty.GetValue(); }
        set { RedButtonEnabledProperty.SetValue(value); }
    }

    #endregion Public Instance Methods

	#region  Instance Methods

    protected override void CreateControls()
	{
		base.CreateControls();
        UpdateState();
	}

    /// <summary>
    /// On a failing rule, both the RedButtonEnabled binding and the NGUI button are disabled, and
    /// the method returns at the first failure.
    /// </summary>
    private void UpdateState()
    {
        var redBtn = Instance.transform.Find("TwoButtons/RedButton/Enabled").GetComponent<UIButton>();
        OneButtonMode = false;
        RedButtonLabel = Language.Jewellery_Dialog.BtnInsert;
        RedButtonEnabled = true;
        ArmorData data = GetData<ArmorData>("armorData");
        MaterialClassType classType = GetData<MaterialClassType>("class");
        int jewelType = GetData<int>("jewelType");

        // Compared by enum order, so a class even one step above the armour's class blocks
        // insertion.
        if(classType > data.ClassType) //Если у нас реген выше чем качество брони
        {
            RedButtonEnabled = false;
            redBtn.isEnabled = false;
            return;
        }

        // Any existing jewel whose JewelryType equals jewelType blocks insertion, whichever slot
        // it occupies.
        foreach (var o in data.Jewels)
        {
            if (o.JewelryType == jewelType)
            {
                RedButtonEnabled = false;
                redBtn.isEnabled = false;
                return;
            }
        }
    }

    public void CloseClick()
    {
        SoundManager.Instance.PlaySoundByName("window_close");
        PanelManager.Back();
    }

    public void RedBtnClick()
    {
        SoundManager.Instance.PlaySoundByName("gem_inlay");
        ArmorData armorData = GetData<ArmorData>("armorData");
        bool heroArmor = GetData<bool>("heroArmor");
        int jewelSlot = GetData<int>("jewelSlot");
        MaterialClassType classType = GetData<MaterialClassType>("classType");
        int jewelType = GetData<int>("jewelType");

        // The request uses the current city plus the armour's key and slot; the panels stay open
        // until a Waiting event arrives.
        CoreBase.Server.Craft.InsertJewel(CoreBase.Game.User.CurrentCityId, heroArmor, armorData.Key, armorData.SlotId, jewelSlot, classType, jewelType);

        // The handler removes itself on its first call, so later Waiting events do not trigger
        // further Backs.
        Server.BasePlugin.Waiting += OnWaiting;
    }

    /// <summary>
    /// The arguments are ignored; any Waiting event raised after subscribing triggers both Backs.
    /// </summary>
    private void OnWaiting(string v1, CommandWaitingType v2, int v3)
    {
        Server.BasePlugin.Waiting -= OnWaiting;
        //скрываем данную панель и панель выбора камней
        PanelManager.Back();
        PanelManager.Back();
    }
    
	#endregion Instance Methods
}
