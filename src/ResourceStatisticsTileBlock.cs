/*
 * Displays one resource type as a clickable tile with its icon, title and hourly gain.
 * CreateControls fills the title and icon from the resource type, subscribes UpdateCount to the
 * city manager's ResourcesChanged event and calls it once so a count is shown immediately. Clean
 * removes that subscription before the base cleanup. Click plays a sound and raises Clicked with
 * the tile's resource type, while PressStart and PressEnd switch the bound click-effect flag on
 * and off.
 */
using Braredex.Vikings.Server.API.Dictionary;

public class ResourceStatisticsTileBlock : DynamicControl
{
    /// <summary>
    /// Fixed at construction; it selects the title, the icon and the resource entry read by
    /// UpdateCount, and it is the payload of Clicked.
    /// </summary>
    private readonly ResourceType _resourceType;
    private readonly EZData.Property<string> _privateImageProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateTitleLabelProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateCountProperty = new EZData.Property<string>();
    private readonly EZData.Property<bool> _privateClickEffectEnableProperty = new EZData.Property<bool>();

    public ResourceStatisticsTileBlock(ResourceType resourceType)
        : base("BuildingsPanel/Castle/StatisticItems/Economy/ResourceStatisticsTile")
    {

        _resourceType = resourceType;
    }

    public event ParameterHandler<ResourceType> Clicked;

    public EZData.Property<string> ImageProperty
    {
        get
        {
            return _privateImageProperty;
        }
    }

    public string Image
    {
        get
        {
            return this.ImageProperty.GetValue();
        }
        set
        {
            this.ImageProperty.SetValue(value);
        }
    }

    public EZData.Property<string> TitleLabelProperty
    {
        get
        {
            return _privateTitleLabelProperty;
        }
    }

    public string TitleLabel
    {
        get
        {
            return this.TitleLabelProperty.GetValue();
        }
        set
        {
            this.TitleLabelProperty.SetValue(value);
        }
    }

    public EZData.Property<string> CountProperty
    {
        get
        {
            return _privateCountProperty;
        }
    }

    public string Count
    {
        get
        {
            return this.CountProperty.GetValue();
        }
        set
        {
            this.CountProperty.SetValue(value);
        }
    }

    public EZData.Property<bool> ClickEffectEnableProperty
    {
        get
        {
            return _privateClickEffectEnableProperty;
        }
    }

    public bool ClickEffectEnable
    {
        get
        {
            return this.ClickEffectEnableProperty.GetValue();
        }
        set
        {
            this.ClickEffectEnableProperty.SetValue(value);
        }
    }

    public void Click()
    {
        SoundManager.Instance.PlaySoundByName("click_base",string.Empty);
        // The sound plays on every click; the event is raised only when a handler is attached.
        if (Clicked != null)
            Clicked.Invoke(_resourceType);
    }

    public void PressStart()
    {
        ClickEffectEnable = true;
    }

    public void  PressEnd()
    {
        ClickEffectEnable = false;
    }

    public override void Clean()
    {
        // Unsubscribing before base.Clean stops ResourcesChanged from updating this tile after
        // cleanup.
        CoreBase.Game.CityManager.ResourcesChanged -=UpdateCount;
        base.Clean();
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        TitleLabel = ResourcesHalper.GetTitleText(_resourceType);
        Image = ResourcesHalper.GetIcon(_resourceType);
        CoreBase.Game.CityManager.ResourcesChanged +=UpdateCount;
        // The direct call fills the count right away instead of waiting for the first resource
        // change.
        UpdateCount();
    }

    private void UpdateCount()
    {
        int count = CoreBase.Game.User.CurrentCity.Resources[_resourceType].GainHour;
        // The text is wrapped in NGUI colour markup. A negative hourly gain, such as -250, selects
        // the first colour, and zero or positive gains select the second. The number is formatted
        // with separators and placed into the localized per-hour pattern.
        Count = string.Format("[{0}]{1}[-]",
            count < 0 ? "8e0802" : "553615",
            string.Format(Language.Stronghold_Dialog.NumberPerHour,
            Helper.FormatNumberWithSeparator(count)));
    }
}
