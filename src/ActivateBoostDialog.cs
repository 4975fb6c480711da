/*
 * Base for the boost confirmation dialog. After base setup it reads an optional callback under
 * "yesClicked" and lets the subclass add caption and content. It then attaches the callback to the
 * content's YesClicked, so AddContent must have set _content by then.
 */
using UnityEngine;

internal abstract class ActivateBoostDialog : DynamicDialog
{
    #region Fields

    protected ActivateBoostContent _content;
    private System.Action _yesClicked;

    #endregion

    protected ActivateBoostDialog(Point size = null)
        : base("EmptyDialogWithShading", size)
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        _yesClicked = Data.Get<System.Action>("yesClicked");

        AddCaption();
        AddContent();

        if (_yesClicked != null)
            _content.YesClicked += _yesClicked;
    }

    /// <summary>
    /// Closing from the caption acts like No, and also detaches the callback.
    /// </summary>
    protected void CaptionCloseClickedHandler()
    {
        if (_content != null)
            _content.NoClick();

        if (_content != null && _yesClicked != null)
            _content.YesClicked -= _yesClicked;
    }

    protected abstract void AddCaption();
    protected abstract void AddContent();
}
