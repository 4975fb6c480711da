/*
 * Abstract shaded alert dialog that builds a caption, then an alert background with optional
 * warning and dignity blocks, then a content control chosen from Data. It sizes itself from that
 * content. Subclasses supply the spacing around the warning slot and the fixed height used when
 * the content is not dynamically sized. Clean runs closeAction unless a content button was
 * pressed, and unhooks from the parent control whose cleaning also closes this dialog.
 */
using System;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;

public abstract class AlertDialog : DynamicDialog
{
    /// <summary>
    /// Created in CreateControls; PreferableSize relies on it being set.
    /// </summary>
    private AlertContentElements _content;

    protected AlertDialog() :
        base("EmptyDialogWithShading")
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        const int captionWidth = 570;
        var caption = new DialogCaptionControl(width: captionWidth);

        var newVar = Data.Get<String>("caption");
        // A null or empty caption falls back to the generic attention text.
        caption.Text = !string.IsNullOrEmpty(newVar) ? newVar : Language.Message.Attention;
        caption.CloseButtonVisible = Data.Get<bool>("showCloseXButton");

        caption.CloseClicked += CaptionCloseClickedHandler;
        AddChild(caption);

        var alertBack = AddChild(new AlertBackgroundControl());

        WarningPreSpacing(alertBack);

        var propWarning = Data.Get<String>("warning");
        if (!string.IsNullOrEmpty(propWarning))
        {
            alertBack.AddChild(new WarningControl { WarningCaption = propWarning });
        }

        WarningPostSpacing(alertBack);
        var properDignity = Data.Get<DignityId>("dignityId");
        if (properDignity != DignityId.None)
            alertBack.AddChild(new DignityAlertControl());
        // A non-null point selects the coordinates content. Otherwise, with a dignity, the
        // small-border prefab is used with dynamic sizing off; without a dignity, the default
        // prefab is used with dynamic sizing on.
        var coord = Data.Get<Point>("point");
        if (coord != null)
        {
            _content = new AlertCoordsElements();
        }
        else
        {
            var dignity = properDignity != DignityId.None;
            _content = new AlertContentElements(dignity ? "AlertSmallBordersContent" : string.Empty, !dignity);
        }
        alertBack.AddChild(_content);

        alertBack.AddChild(new VBottomBorderSpacingControl(padding: 12));

        // Cleaning the parent control goes back from this dialog too; Clean removes the handler
        // again.
        var parent = Data.Get<DynamicControl>("parentControl");
        if (parent != null)
        {
            parent.Cleaned += ParentControlCleanedHandler;
        }
    }

    public override void Clean()
    {
        // closeAction fires when there is no content, or when the dialog closes without a content
        // button, such as via the caption X or the parent being cleaned.
        if (_content == null || !_content.IsButtonClicked)
        {
            Action closeAction = Data.Get<Action>("closeAction");
            if (closeAction != null)
            {
                closeAction();
            }
        }
        if (Data != null)
        {
            var parent = Data.Get<DynamicControl>("parentControl");
            if (parent != null)
            {
                parent.Cleaned -= ParentControlCleanedHandler;
            }
        }

        base.Clean();
    }

    private void CaptionCloseClickedHandler()
    {
        SoundManager.Instance.PlaySoundByName("window_close");
        PanelManager.Back();
    }

    private void ParentControlCleanedHandler()
    {
        PanelManager.Back();
    }

    public override Point PreferableSize
    {
        get
        {
            var result = base.PreferableSize;
            // Dynamic content adds 110 to the content height, so 340 becomes 450; otherwise the
            // subclass's DialogHeight is used.
            result.Y = _content.IsDynamicSize ? _content.PreferableSize.Y + 110 : DialogHeight;
            return result;
        }
    }

    protected abstract void WarningPreSpacing(DynamicControl control);

    protected abstract void WarningPostSpacing(DynamicControl control);

    protected abstract int DialogHeight { get; }
}
