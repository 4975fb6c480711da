/*
 * A warning line in an alert dialog: its prefab's label is bound to WarningCaption.
 */
public class WarningControl : DynamicControl
{
    public WarningControl() : base("WarningControl")
    {
        IsFlexibleWidth = true;
    }

    #region Bindable fields

    private readonly EZData.Property<string> _privateWarningCaptionProperty = new EZData.Property<string>();

    public EZData.Property<string> WarningCaptionProperty
    {
        get { return _privateWarningCaptionProperty; }
    }

    public string WarningCaption
    {
        get { return WarningCaptionProperty.GetValue(); }
        set { WarningCaptionProperty.SetValue(value); }
    }

    #endregion
}
