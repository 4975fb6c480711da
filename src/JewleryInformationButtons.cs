/// <summary>
/// Button row for a jewel's detail view that can only close. The constructor puts the shared
/// buttons prefab into one-button mode, and CloseClick plays the close sound and goes back. The
/// combine, extract and insert rows use the same prefab but set two-button mode instead.
/// </summary>
public class JewleryInformationButtons : DynamicControl
{
    #region Instance Fields

    private readonly EZData.Property<bool> _privateOneButtonModeProperty = new EZData.Property<bool>();

    #endregion Instance Fields

    #region Constructors

    public JewleryInformationButtons()
        : base("BuildingsPanel/Jewelry/JewelInfo/JewelryStoneDetailsButtonsBlock")
    {
        OneButtonMode = true;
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

    #endregion Public Instance Methods

    #region  Instance Methods

    public void CloseClick()
    {
        SoundManager.Instance.PlaySoundByName("window_close");
        PanelManager.Back();
    }

    #endregion Instance Methods
}
