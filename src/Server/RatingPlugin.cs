/*
 * Requests rating tables from the server and relays the results as events. The three request
 * methods send commands through SendAndWait and return nothing. Results reach the client only when
 * the server sends one of the two message names this class subscribes to: rtn.rnt raises Ratings
 * with RatingsEventData, and rtn.usr raises UserRatings with UserRatingsEventData. Both handlers
 * do nothing when the event has no subscribers.
 */
using System.Linq;
using Braredex.Vikings.Server.API;
using Data;

namespace Server
{
    public class RatingPlugin : BasePlugin
    {
        /// <summary>
        /// Outgoing command names; none of them is registered as a listener.
        /// </summary>
        private const string RATINGS_COMMAND = "act.rtn";
        private const string USER_RATING_COMMAND = "act.rus";
        private const string FILTERED_RATINGS_COMMAND = "act.art";

        /// <summary>
        /// Incoming message names; the constructor subscribes to these two only.
        /// </summary>
        private const string RATINGS_MESSAGE = "rtn.rnt"; 
        private const string USER_RATING_MESSAGE = "rtn.usr";

        public event ParameterHandler<RatingsEventData> Ratings;
        public event ParameterHandler<UserRatingsEventData> UserRatings;

        public RatingPlugin(ServerController server)
        {
            server.AddServerEventListener(RATINGS_MESSAGE, RatingsHandler);
            server.AddServerEventListener(USER_RATING_MESSAGE, UserRatingsHandler);
        }

        private void RatingsHandler(SocketEventData data)
        {
            if (Ratings != null)
            {
                Ratings(new RatingsEventData(data));
            }
        }

        private void UserRatingsHandler(SocketEventData data)
        {
            if (UserRatings != null)
            {
                UserRatings(new UserRatingsEventData(data));
            }
        }

        /// <summary>
        /// Rating type and period go out as their integer enum values under rid and pid, and from
        /// and count under f and c.
        /// </summary>
        public void GetRatings(RatingType type, RatingPeriodType period, int from, int count)
        {
            SendAndWait(RequestBuilder
                .Build(RATINGS_COMMAND)
                .AddParam("rid", (int)type)
                .AddParam("pid", (int)period)
                .AddParam("f", from)
                .AddParam("c", count));
        }

        /// <summary>
        /// Sends the filter text under n, with the same f and c paging keys as GetRatings.
        /// </summary>
        public void GetFilteredRatings(string filter, int from, int count)
        {
            SendAndWait(RequestBuilder
                .Build(FILTERED_RATINGS_COMMAND)
                .AddParam("n", filter)
                .AddParam("f", from)
                .AddParam("c", count));
        }

        /// <summary>
        /// Sends only the period as an integer under pid.
        /// </summary>
        public void GetUserRating(RatingPeriodType period)
        {
            SendAndWait(RequestBuilder
                .Build(USER_RATING_COMMAND)
                .AddParam("pid", (int)period));
        }
    }
}
