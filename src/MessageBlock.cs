/*
 * A block that shows one message (an empty list's notice, for example), bound to Text. It follows
 * the city's events as every BaseBlock does, so a subclass can hide itself when they change.
 */
public class MessageBlock : BaseBlock
{
    private readonly string _text;

    public MessageBlock(string text, string prefabName = "Common/MessageBlock") : base(prefabName)
    {
        _text = text;
        IsFlexibleWidth = true;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        Text = _text;
    }

    #region Bindable fields

    private readonly EZData.Property<string> _privateTextProperty = new EZData.Property<string>();

    public EZData.Property<string> TextProperty
    {
        get { return _privateTextProperty; }
    }

    public string Text
    {
        get { return TextProperty.GetValue(); }
        set { TextProperty.SetValue(value); }
    }

    #endregion
}
