/// <summary>
/// Shows an error message taken from the "errorText" entry of Data through the ErrorText binding.
/// The text is read once in CreateControls, so Data must be set before the control is built, and
/// later changes to Data are not shown.
/// </summary>
internal class JewelryStoneErrorBlock : DynamicControl
{
    private readonly EZData.Property<string> _privateErrorTextProperty = new EZData.Property<string>();

    public JewelryStoneErrorBlock()
        : base("BuildingsPanel/Jewelry/JewelInfo/JewelryStoneErrorBlock")
    {

    }

    /// <summary>
    /// Gets access to ErrorTextProperty.
    /// </summary>
    public EZData.Property<string> ErrorTextProperty
    {
        get { return _privateErrorTextProperty; }
    }

    /// <summary>
    /// Gets or sets ErrorText.
    /// </summary>
    public string ErrorText
    {
        get { return ErrorTextProperty.GetValue(); }
        set { ErrorTextProperty.SetValue(value); }
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        ErrorText = Data.Get<string>("errorText");
    }

    #region  Instance Methods

    /// <summary>
    /// Called when [click].
    /// </summary>
    public void Click()
    {
    }

    #endregion Instance Methods
}
