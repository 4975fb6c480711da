/*
 * Button row for a jewel's detail view; its fuse button is enabled only when fusing the shown
 * jewel class is allowed. CreateControls subscribes to the craft manager's two jewel events and
 * computes the state, each event recomputes it, and Clean unsubscribes before the base cleanup.
 * Clicking the red button goes back, switches the now-active building panel to its combination
 * tab, and preselects the jewel, class and count read from this control's data.
 */
using System;
using System.Linq;
using Data;
using DictionaryInfo;
using Braredex.Vikings.Server.API.Dictionary;

public class JewleryCombineButtons : DynamicControl
{
    #region Instance Fields

    private readonly EZData.Property<bool> _privateOneButtonModeProperty = new EZData.Property<bool>();
    private readonly EZData.Property<string> _privateRedButtonLabelProperty = new EZData.Property<string>();

    #endregion Instance Fields

    #region Constructors

    public JewleryCombineButtons()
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

        CoreBase.Game.CraftManager.JewelCraftChanged += CraftManagerOnJewelCraftChanged;
        CoreBase.Game.CraftManager.JewelChanged += CraftManagerOnJewelChanged;

        UpdateState();
    }

    public override void Clean()
    {
        CoreBase.Game.CraftManager.JewelCraftChanged -= CraftManagerOnJewelCraftChanged;
        CoreBase.Game.CraftManager.JewelChanged -= CraftManagerOnJewelChanged;

        base.Clean();
    }

    /// <summary>
    /// Starts from enabled and disables on any failing check: the user holds fewer than 4 stones of
    /// this jewel and class (a missing entry counts as none); the jewelry building's current level
    /// is missing or its JewelryMaxQuality bonus is below the class value plus 1; the craft queue
    /// is not empty; or the class is Legendary. For example, class value 2 needs a max-quality
    /// bonus of at least 3.
    /// </summary>
    private void UpdateState()
    {
        var redBtn = Instance.transform.Find("TwoButtons/RedButton/Enabled").GetComponent<UIButton>();

        OneButtonMode = false;
        RedButtonLabel = Language.Common.btnFuse;

        bool isBtnEnabled = true;

        //интересующее здание
        BuildingData b = GetJewelryBuilding();
        
        MaterialClassType infoClass = GetData<MaterialClassType>("class");
        Jewel jewel = GetData<Jewel>("jewel");

        //Если ювелирного материала нет достаточно
        if (!CoreBase.Game.User.Jewels.ContainsKey(jewel.Id) || !CoreBase.Game.User.Jewels[jewel.Id].Classes.ContainsKey(infoClass) || CoreBase.Game.User.Jewels[jewel.Id].Classes[infoClass] < 4)
            isBtnEnabled = false;

        //Если больше качество нельзя регать
        if (!b.Building.Levels.ContainsKey(b.Level) || b.Building.Levels[b.Level].Bonuses[BuildingBonusType.JewelryMaxQuality] < (int)infoClass + 1)
            isBtnEnabled = false;

        //Если очередь ювелирного магазина полна
        if (CoreBase.Game.User.JewelCraftQueue.Count > 0)
            isBtnEnabled = false;

        // Legendary stones are never fusible, whatever the stock or building level.
        if (infoClass == MaterialClassType.Legendary)
            isBtnEnabled = false;

        // Sets the NGUI button's state directly, while the mode and label go through the bindings
        // set above.
        redBtn.isEnabled = isBtnEnabled;
    }

    private void CraftManagerOnJewelChanged()
    {
        UpdateState();
    }
    private void CraftManagerOnJewelCraftChanged(UpdateTypes type, string data)
    {
        UpdateState();
    }

    public void CloseClick()
    {
        SoundManager.Instance.PlaySoundByName("window_close");
        PanelManager.Back();
    }
    /// <summary>
    /// Reads the data before going back. If the now-active panel is not a BuildingPanel, the click
    /// ends there. Otherwise it selects the combination tab and, when that tab's content is a
    /// JewelryCombintionContent, hands it the jewel id, class and count.
    /// </summary>
    public void RedBtnClick()
    {
        MaterialClassType infoClass = GetData<MaterialClassType>("class");
        Jewel jewel = GetData<Jewel>("jewel");
        int count = GetData<int>("count");

        SoundManager.Instance.PlaySoundByName("click_base");
        PanelManager.Back();
        var jewelPanel = PanelManager.Instance.ActivePanel as BuildingPanel;
        if (jewelPanel == null)
            return;
        jewelPanel.SetTab((int)JewelryPanelTabType.Combintion);
        var com = jewelPanel.GetTabByIndex((int)JewelryPanelTabType.Combintion) as JewelryCombintionContent;
        if (com != null)
            com.SelectJewel(jewel.Id, infoClass, count);
    }

    /// <summary>
    /// Returns the first building of type Jewelry in the current city, or null when the city has
    /// none.
    /// </summary>
    private BuildingData GetJewelryBuilding()
    {
        return CoreBase.Game.User.CurrentCity.Buildings.Where(item => item.Value.Building.Type == BuildingType.Jewelry).Select(item => item.Value).FirstOrDefault();
    }

    #endregion Instance Methods
}
