/*
 * Requests statistics for a given user and delivers them. RequestUserStatistic sends the user id
 * under "uid". When a USER_STATISTIC message arrives, its raw data is turned into a UserStatistic
 * and passed to UserStatisticReceivedEvent, if anyone is subscribed.
 */
using System;
using Data;
using Server;

namespace Server
{
    public class EnemyPlugin : BasePlugin
    {
        public const String REQUEST_USER_STATISTIC = "act.stt";
		public const String USER_STATISTIC = "usr.stt";

        public event ParameterHandler<UserStatistic> UserStatisticReceivedEvent;

        public EnemyPlugin(ServerController server)
            : base()
        {
            server.AddServerEventListener(USER_STATISTIC, UserStatisticReceived);
        }

        /// <summary>
        /// Builds the UserStatistic only when a subscriber exists, so unhandled messages are
        /// dropped without parsing.
        /// </summary>
        void UserStatisticReceived(SocketEventData data)
        {
            if (UserStatisticReceivedEvent != null)
                UserStatisticReceivedEvent(new UserStatistic(data.Data));
        }
        
        /// <summary>
        /// Запрос статистики по пользователю
        /// </summary>
        /// <param name="userId">Id пользователя</param>
        public void RequestUserStatistic(int userId)
        {
            SendAndWait(RequestBuilder.Build(REQUEST_USER_STATISTIC)
                                      .AddParam("uid", userId));
        }
    }
}
