/*
 * Caption bar for dialogs with bindable text and close-button visibility. A close click raises
 * CloseClicked when there is any subscriber; with none, it plays the window_close sound and pops
 * the current panel. Clean drops every subscriber.
 */
using EZData;
using UnityEngine;

public class DialogCaptionControl : DialogControl
{
    private int _preferableWidth;

    private readonly Property<string> _privateTextProperty = new Property<string>();

    private readonly Property<bool> _privateCloseButtonVisibleProperty = new Property<bool>();

    /// <summary>
    /// An empty prefab falls back to "DialogCaption2", and empty text leaves Text unset. The close
    /// button starts visible. Width sets only the preferred width, because the height is fixed at
    /// 82.
    /// </summary>
    public DialogCaptionControl(string text = null, string prefab = null, int width = 570)
        : base(!string.IsNullOrEmpty(prefab) ? prefab : "DialogCaption2")
    {
        _preferableWidth = width;

        if (!string.IsNullOrEmpty(text))
            Text = text;

        CloseButtonVisible = true;
    }

    public event EmptyHandler CloseClicked;

    public Property<string> TextProperty
    {
        get { return _privateTextProperty; }
    }

    public string Text {
        get { return TextProperty.GetValue(); }
        set { TextProperty.SetValue(value); }
    }

    public Property<bool> CloseButtonVisibleProperty
    {
        get { return _privateCloseButtonVisibleProperty; }
    }

    public bool CloseButtonVisible
    {
        get { return CloseButtonVisibleProperty.GetValue(); }
        set { CloseButtonVisibleProperty.SetValue(value); }
    }

    public override Point PreferableSize
    {
        get { return new Point(_preferableWidth, 82); }
    }

    public void CloseClick()
    {
        if (CloseClicked != null)
            CloseClicked();
        else
        {
            SoundManager.Instance.PlaySoundByName("window_close", false, string.Empty);
            PanelManager.Back();
        }
    }

    public override void Clean()
    {
        base.Clean();

        // Removing all handlers releases the subscribers' delegates and returns CloseClick to its
        // default sound-and-back behaviour.
        CloseClicked = null;
    }
}
