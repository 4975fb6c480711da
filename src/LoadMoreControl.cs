/*
 * The footer of a paged list: a "show more" button (Text) that raises Clicked, which turns into
 * the loading notice (LoadingText) while IsWaiting, until the owner has the next page.
 */
using EZData;

public class LoadMoreControl : DynamicControl
{
    public event EmptyHandler Clicked;

    public LoadMoreControl(string text, string loadingText) : base("Common/LoadMoreControl")
    {
        IsFlexibleWidth = true;
        Text = text;
        LoadingText = loadingText;
    }

    /// <summary>Bound to the prefab's button: asks for the next page unless one is on its way.</summary>
    public void Click()
    {
        if (IsWaiting)
            return;
        IsWaiting = true;
        if (Clicked != null)
            Clicked();
    }

    public override void Clean()
    {
        base.Clean();
        Clicked = null;
    }

    #region Bindable fields

    private readonly Property<string> _privateTextProperty = new Property<string>();

    public Property<string> TextProperty
    {
        get { return _privateTextProperty; }
    }

    public string Text
    {
        get { return TextProperty.GetValue(); }
        set { TextProperty.SetValue(value); }
    }

    private readonly Property<string> _privateLoadingTextProperty = new Property<string>();

    public Property<string> LoadingTextProperty
    {
        get { return _privateLoadingTextProperty; }
    }

    public string LoadingText
    {
        get { return LoadingTextProperty.GetValue(); }
        set { LoadingTextProperty.SetValue(value); }
    }

    private readonly Property<bool> _privateIsWaitingProperty = new Property<bool>();

    public Property<bool> IsWaitingProperty
    {
        get { return _privateIsWaitingProperty; }
    }

    public bool IsWaiting
    {
        get { return IsWaitingProperty.GetValue(); }
        set { IsWaitingProperty.SetValue(value); }
    }

    #endregion
}
