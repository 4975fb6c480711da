/*
 * Shows an Attention dialog whose caption close button goes back through PanelManager, and sets
 * DontCleanPanel before adding content resolved from the IoC container, which it keeps in
 * _content.
 */
using Server;

public class ResearchIsInProcessDialog : DynamicDialog
{
    private ResearchIsInProgressWithSecondResearcher _content;

    public ResearchIsInProcessDialog() : base("EmptyDialogWithShading")
    {
    }

    #region Overrides of DynamicControl

    protected override void CreateControls()
    {
        base.CreateControls();

        DialogCaptionControl caption = new DialogCaptionControl();
        caption.Text = Language.Message.Attention;
        caption.CloseButtonVisible = true;
        caption.CloseClicked += CaptionCloseClickedHandler;
        AddChild(caption);
        DontCleanPanel = true;
        _content = IoCSetup.Resolve<ResearchIsInProgressWithSecondResearcher>();
        AddChild(_content);
    }
    void CaptionCloseClickedHandler()
    {
        PanelManager.Back();
    }
    #endregion
}
