using System.Collections.Generic;
using System.Linq;
using Braredex.Vikings.Server.API;
/// <summary>
/// Plugin for NewsContoller
/// </summary>
namespace Server
{
    public class NewsPlugin : BasePlugin
    {
        /// <summary>
        /// Server Command. Received cause of add news
        /// </summary>
        public const string NEWS_ADD = "nws.add";
        /// <summary>
        /// Server Command. News was opened
        /// </summary>
        public const string NEWS_OPEN = "nws.opn";
        /// <summary>
        /// Server Command. List news was received
        /// </summary>
        public const string NEWS_LIST = "nws.lst";

        /// <summary>
        /// Server Command. Notify about all news read
        /// </summary>
        public const string READ_ALL = "nws.all";

        /// <summary>
        /// Client Command. Open news for current player
        /// </summary>
        public const string NEWS_OPEN_ACTION = "act.onw";
        /// <summary>
        /// Client Command. Request news list
        /// </summary>
        public const string NEWS_LIST_ACTION = "act.lnw";

        /// <summary>
        /// Client Command. Mark all news as read
        /// </summary>
        public const string READ_ALL_ACTION = "act.anw";

        #region events
        /// <summary>
        /// Event for send open news event
        /// </summary>
        public event ParameterHandler<int> NewsOpen;
        /// <summary>
        /// Event for send news list event
        /// </summary>
        public event ParameterHandler<List<NewsData>> NewsList;

        /// <summary>
        /// Event for notify about news, that add to database
        /// </summary>
        public event EmptyHandler NewsAdd;

        /// <summary>
        /// Event for notify about all news was read
        /// </summary>
        public event EmptyHandler ReadAll;
        #endregion

        public NewsPlugin(ServerController server)
        {
            server.AddServerEventListener(NEWS_ADD, NewsAddHandler);
            server.AddServerEventListener(NEWS_OPEN, NewsOpenHandler);
            server.AddServerEventListener(NEWS_LIST, NewsListHandler);
            server.AddServerEventListener(READ_ALL, ReadAllHandler);
        }

        #region plugins event handlers
        /// <summary>
        /// Handler for received all news read event
        /// </summary>
        /// <param name="data">Data for handle event</param>
        private void ReadAllHandler(SocketEventData data)
        {
            if (ReadAll != null)
            {
                ReadAll();
            }
        }

        /// <summary>
        /// Handler for received news add event
        /// </summary>
        /// <param name="data">Data for handle event</param>
        private void NewsAddHandler(SocketEventData data)
        {
            CoreBase.Game.NewsStatusData = new NewsStatusData(data.Data);

            if (NewsAdd != null)
            {
                NewsAdd();
            }
        }
        /// <summary>
        /// Handler for received news open event
        /// </summary>
        /// <param name="data">Data for handle event</param>
        private void NewsOpenHandler(SocketEventData data)
        {
            if (NewsOpen == null) return;

            NewsOpen(data.Data["nid"].AsInt);
        }

        /// <summary>
        /// Handler for received news list event
        /// </summary>
        /// <param name="data">Data for handle event</param>
        private void NewsListHandler(SocketEventData data)
        {
            var list = new List<NewsData>();
            var arr = data.Data["nws"].AsArray;

            for (var i = 0; i < arr.Count; i++)
            {
                list.Add(new NewsData(arr[i]));
            }

            if (NewsList != null) NewsList(list);
        }
        #endregion

        #region client requests
        /// <summary>
        /// Request for open news
        /// </summary>
        /// <param name="nid">News id</param>
        public void RequestNewsOpen(int nid)
        {
            SendAndWait(RequestBuilder.Build(NEWS_OPEN_ACTION).AddParam("nid", nid));
        }

        /// <summary>
        /// Request a list of news
        /// </summary>
        /// <param name="from">From index in list</param>
        /// <param name="count">Number of list items to get</param>
        public void RequestNewsList(int from, int count)
        {
            SendAndWait(RequestBuilder.Build(NEWS_LIST_ACTION).AddParam("f", from).AddParam("c", count));
        }

        /// <summary>
        /// Request to mark all news as read
        /// </summary>
        public void RequestReadAllNews()
        {
            SendAndWait(RequestBuilder.Build(READ_ALL_ACTION));
        }
        #endregion
    }
}
