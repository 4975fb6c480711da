/*
 * The caption bar of a full panel: its title (Text) and back and close buttons. A button whose
 * event has handlers leaves the step to them; otherwise back goes one panel back, and close shuts
 * every panel, or goes one back when BackOnClose is set.
 */
using EZData;

public class PanelCaptionControl : DynamicControl
{
    public event EmptyHandler BackClickEvent;
    public event EmptyHandler CloseClickEvent;

    public PanelCaptionControl() : base("PanelCaption")
    {
        IsFlexibleWidth = true;
    }

    public bool BackOnClose { get; set; }

    public void BackClick()
    {
        if (BackClickEvent != null)
        {
            BackClickEvent();
            return;
        }
        SoundManager.Instance.PlaySoundByName("window_close", false, string.Empty);
        PanelManager.Back();
    }

    public void CloseClick()
    {
        if (CloseClickEvent != null)
        {
            CloseClickEvent();
            return;
        }
        SoundManager.Instance.PlaySoundByName("window_close", false, string.Empty);
        if (BackOnClose)
            PanelManager.Back();
        else
            PanelManager.CloseAll();
    }

    public override void Clean()
    {
        base.Clean();
        BackClickEvent = null;
        CloseClickEvent = null;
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

    #endregion
}
