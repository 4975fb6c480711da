/*
 * Keeps the news items the server lists and marks them read as opening and read-all events arrive.
 * Each time it also updates the shared news status and raises its own event for listeners.
 */
using System.Collections.Generic;

/// <summary>
/// Keeps the count of unread news (nws.add) up to date as news are opened (nws.opn) or all read (nws.all).
/// </summary>
public class NewsManager : BaseManager
{
	public event EmptyHandler NewsAdd;
	public event EmptyHandler ReadedNewsUpdate;
	public event EmptyHandler ReadAll;

	private readonly Dictionary<int, NewsData> _news = new Dictionary<int, NewsData>();

	public NewsManager()
	{
		CoreBase.Server.News.NewsAdd += NewsAddHandler;
		CoreBase.Server.News.NewsList += NewsListHandler;
		CoreBase.Server.News.NewsOpen += NewsOpenHandler;
		CoreBase.Server.News.ReadAll += ReadAllHandler;
	}

	private void NewsAddHandler()
	{
		if (NewsAdd != null)
			NewsAdd();
	}

	private void NewsListHandler(List<NewsData> list)
	{
		foreach (NewsData news in list)
			_news[news.Id] = news;
	}

	private void NewsOpenHandler(int newsId)
	{
		NewsData news;
		if (_news.TryGetValue(newsId, out news))
		{
			// A news already marked read ends here with no event, so repeated opens count once; an
			// id never listed still goes on to the status update.
			if (news.Readed)
				return;
			news.Readed = true;
		}

		if (Game.NewsStatusData != null)
			Game.NewsStatusData.ReadNew(newsId);
		if (ReadedNewsUpdate != null)
			ReadedNewsUpdate();
	}

	private void ReadAllHandler()
	{
		foreach (NewsData news in _news.Values)
			news.Readed = true;
		if (Game.NewsStatusData != null)
			Game.NewsStatusData.ReadAll();
		if (ReadAll != null)
			ReadAll();
	}
}
