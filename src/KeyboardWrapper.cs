/*
 * The on-screen keyboard as the input fields see it. On a device the platform's keyboard raises
 * these events; on this host there is none, so Show and Hide only track the state (with a height
 * of 0) and a paste request answers with an empty clipboard.
 */
public class KeyboardWrapper
{
    public enum DPad
    {
        Left,
        Right,
        Up,
        Down
    }

    private static KeyboardWrapper _instance;

    public static KeyboardWrapper Instance
    {
        get { return _instance ?? (_instance = new KeyboardWrapper()); }
    }

    public event Parameter2Handler<int, string> KeyPressed;
    public event EmptyHandler BackspacePressed;
    public event EmptyHandler DeletePressed;
    public event ParameterHandler<DPad> DPadPressed;
    public event ParameterHandler<string> ComposingText;
    public event ParameterHandler<string> Paste;
    public event ParameterHandler<bool> VisibleChanged;

    public bool IsVisible { get; private set; }

    public int KeyboardHeight { get; private set; }

    public KeyboardType Type { get; private set; }

    public void Show(KeyboardType type)
    {
        Type = type;
        SetVisible(true);
    }

    public void Hide()
    {
        SetVisible(false);
    }

    /// <summary>Tells the platform's keyboard that the selection moved; there is none to tell here.</summary>
    public void SelectionChanged()
    {
    }

    public void RequestPaste()
    {
        if (Paste != null)
            Paste(string.Empty);
    }

    private void SetVisible(bool visible)
    {
        if (IsVisible == visible)
            return;
        IsVisible = visible;
        if (VisibleChanged != null)
            VisibleChanged(visible);
    }
}
