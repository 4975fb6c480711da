/*
 * One breaking news (PanelData "NewsData") over the screen: its caption and text. Closing it marks
 * the news read (act.onw).
 */
public class UrgentNewsDialog : CompactDialog
{
    private DialogCaptionControl _caption;

    public UrgentNewsDialog()
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // The data may be missing. In that case the dialog shows only its caption, background and
        // spacers.
        var news = Data.Get<NewsData>("NewsData");

        _caption = new DialogCaptionControl(Language.News.BreakingNews);
        _caption.CloseClicked += CloseClickedHandler;
        AddCompactControl(AddChild(_caption));

        var back = AddCompactControl(AddChild(new AlertBackgroundControl()));
        back.AddChild(new VBorderSpacingControl());
        if (news != null)
        {
            back.AddChild(new SimpleTextBlock(news.Caption) { Bold = true });
            back.AddChild(new SimpleTextBlock(news.FullDescription));
        }
        back.AddChild(new VBottomBorderSpacingControl());
    }

    /// <summary>
    /// Detaching the handler keeps the caption from calling into this dialog after Clean. _caption
    /// stays null if CreateControls never ran, so the check guards that case.
    /// </summary>
    public override void Clean()
    {
        if (_caption != null)
            _caption.CloseClicked -= CloseClickedHandler;
        _caption = null;
        base.Clean();
    }

    /// <summary>
    /// The read request is sent only for unread news. The panel goes back either way, including
    /// when no news data is present.
    /// </summary>
    private void CloseClickedHandler()
    {
        var news = Data.Get<NewsData>("NewsData");
        if (news != null && !news.Readed)
            CoreBase.Server.News.RequestNewsOpen(news.Id);
        PanelManager.Back();
    }
}
