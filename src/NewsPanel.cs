/*
 * The news list: asks the server for a page of news (act.lnw) and shows each one's caption and
 * text, newest first; "show next news" asks for the next page, "read all" marks every news read
 * (act.anw). Opening the panel with no news shows the no-news text.
 */
using System.Collections.Generic;

public class NewsPanel : CaptionPanel
{
    /// <summary>
    /// The size of each request; a page that comes back full is taken as a sign that more may
    /// follow.
    /// </summary>
    private const int PageSize = 10;

    private Scroll _scroll;
    private LoadMoreControl _loadMore;
    private CommonButton _readAll;
    /// <summary>
    /// Every page received so far; it is cleared on each CreateControls, so reopening starts from
    /// the first page.
    /// </summary>
    private readonly List<NewsData> _news = new List<NewsData>();

    public NewsPanel()
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        Caption = Language.News.Win_Name;

        var background = AddChild(new BackgroundControl());
        background.AddChild(new VBorderSpacingControl());
        _scroll = background.AddChild<Scroll>();
        _readAll = (CommonButton)background.AddChild(new CommonButton("Common/RedBigButton", Language.News.ReadAll, true));
        _readAll.Clicked += ReadAllClickedHandler;
        background.AddChild(new VBottomBorderSpacingControl());

        _news.Clear();
        CoreBase.Server.News.NewsList += NewsListHandler;
        // The first page is asked from offset 0, and the reply arrives through NewsListHandler.
        CoreBase.Server.News.RequestNewsList(0, PageSize);
    }

    public override void Clean()
    {
        CoreBase.Server.News.NewsList -= NewsListHandler;
        if (_readAll != null)
            _readAll.Clicked -= ReadAllClickedHandler;
        if (_loadMore != null)
            _loadMore.Clicked -= LoadMoreClickedHandler;
        _readAll = null;
        _loadMore = null;
        _scroll = null;
        base.Clean();
    }

    private void NewsListHandler(List<NewsData> list)
    {
        // A reply arriving after Clean finds _scroll null and is ignored.
        if (_scroll == null)
            return;

        _news.AddRange(list);
        // The order comes from NewsData's own comparison.
        _news.Sort();

        // The whole scroll is rebuilt for each page, and the old load-more control is dropped with
        // it.
        _scroll.CleanChilds();
        _loadMore = null;
        if (_news.Count == 0)
        {
            _scroll.AddChild(new SimpleTextBlock(Language.News.NoNews));
            return;
        }

        foreach (var news in _news)
        {
            var caption = new SimpleTextBlock(news.Caption);
            caption.Bold = !news.Readed;
            _scroll.AddChild(caption);
            _scroll.AddChild(new SimpleTextBlock(news.FullDescription));
        }

        // Only a full page of 10 offers more; a page of 7 is taken as the last.
        if (list.Count == PageSize)
        {
            _loadMore = new LoadMoreControl(Language.News.ShowNextNews, Language.Common.Loading);
            _loadMore.Clicked += LoadMoreClickedHandler;
            _scroll.AddChild(_loadMore);
        }
    }

    private void LoadMoreClickedHandler()
    {
        _loadMore.IsWaiting = true;
        // The next offset is the count already held, so after two full pages it asks from 20.
        CoreBase.Server.News.RequestNewsList(_news.Count, PageSize);
    }

    private void ReadAllClickedHandler()
    {
        // This only sends the request; the panel does not redraw its captions on read-all.
        CoreBase.Server.News.RequestReadAllNews();
    }
}
