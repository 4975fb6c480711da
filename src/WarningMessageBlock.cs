/// <summary>
/// Shows one warning text in the common warning prefab. The text is set in the constructor through
/// a bindable property that the prefab reads, and Text can replace it later.
/// </summary>
public class WarningMessageBlock : DynamicControl
{
    public WarningMessageBlock(string text ) :
        base( "Common/WarningTextMessageBlock" )
    {
        Text = text;
    }

    private readonly EZData.Property<string> _privateTextProperty = new EZData.Property<string>();
    public EZData.Property<string> TextProperty
    {
        get
        {
            return this._privateTextProperty;
        }
    }

    public string Text
    {
        get
        {
            return this.TextProperty.GetValue();
        }
        set
        {
            this.TextProperty.SetValue(value);
        }
    }
}
