/// <summary>
/// Adds a labelled button to the ornament text, using its own prefab with the default colour. Click
/// raises Clicked when a handler is attached and otherwise does nothing.
/// </summary>
public class TextWithOrnamentAndButton : TextWithOrnament
{
    public TextWithOrnamentAndButton(string text, string buttonText) : base(text, "[dca563]", "Common/TextWithOrnamentAndButton")
    {
        this.ButtonText = buttonText;
    }

    public event EmptyHandler Clicked;

    private readonly EZData.Property<string> _privateButtonTextProperty = new EZData.Property<string>();
    public EZData.Property<string> ButtonTextProperty
    {
        get
        {
            return this._privateButtonTextProperty;
        }
    }

    public string ButtonText
    {
        get
        {
            return this.ButtonTextProperty.GetValue();
        }
        set
        {
            this.ButtonTextProperty.SetValue(value);
        }
    }

    public void Click()
    {
        if (this.Clicked != null)
        {
            this.Clicked();
        }
    }
}
