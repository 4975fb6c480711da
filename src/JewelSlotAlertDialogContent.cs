/*
 * Shows a message taken from the "text" entry of Data in the slot-error prefab, and goes back with
 * the close sound when the back button is clicked.
 */
using EZData;

public class JewelSlotAlertDialogContent : DynamicControl
{
    #region Fields

    private readonly EZData.Property<string> _privateInformationTextProperty = new EZData.Property<string>();

    #endregion Fields

    #region Constructors

    public JewelSlotAlertDialogContent()
        : base("BuildingsPanel/Jewelry/Inlay/JewelSlotError")
    {
    }

    #endregion Constructors

    #region Public Instance Methods

    /// <summary>
    /// Gets access to InformationTextProperty.
    /// </summary>
    public EZData.Property<string> InformationTextProperty
    {
        get { return _privateInformationTextProperty; }
    }

    /// <summary>
    /// Gets or sets InformationText.
    /// </summary>
    public string InformationText
    {
        get { return InformationTextProperty.GetValue(); }
        set { InformationTextProperty.SetValue(value); }
    }

    #endregion Public Instance Methods

    #region  Instance Methods

    protected override void CreateControls()
    {
        base.CreateControls();

        // Data is read once at build time, so it must be assigned before CreateControls runs;
        // later changes to Data do not update the text.
        InformationText = Data.Get<string>("text");
    }
    public void BackClick()
    {
        SoundManager.Instance.PlaySoundByName("window_close");
        PanelManager.Back();
    }

    #endregion Instance Methods
}
