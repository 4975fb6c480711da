/*
 * A button control whose caption is the localized send-back text. Its Click method raises the
 * parameterless Clicked event when there are subscribers.
 */
using EZData;

public class EmbassySendBackButton : DynamicControl
{
    public event EmptyHandler Clicked;

    private readonly Property<string> _privateButtonTextProperty = new Property<string>();

    public Property<string> ButtonTextProperty
    {
        get { return _privateButtonTextProperty; }
    }

    public string ButtonText
    {
        get { return ButtonTextProperty.GetValue(); }
        set { ButtonTextProperty.SetValue(value); }
    }

    #region ctor

    public EmbassySendBackButton() : base("BuildingsPanel/Embassy/ButtonSendBack")
    {
        ButtonText = Language.Common.SendBack;
    }

    #endregion

    /// <summary>
    /// Raises Clicked only if a handler is attached.
    /// </summary>
    public void Click()
    {
        if (Clicked != null)
            Clicked();
    }
}
