using Braredex.Vikings.Server.API;
using Data;

namespace Server
{
    /// <summary>
    /// Class for processing quest events.
    /// </summary>
    public class QuestPlugin : BasePlugin
    {
        /// <summary>
        /// Add completed quests command.
        /// </summary>
        public const string QUEST_COMPLETED_ADD = "qsc.add";

        /// <summary>
        /// Delete completed quests command.
        /// </summary>
        public const string QUEST_COMPLETED_DELETE = "qsc.del";

        /// <summary>
        /// Add closed quests command.
        /// </summary>
        public const string QUEST_CLOSED_ADD = "qsd.add";

        /// <summary>
        /// Close quest client command.
        /// </summary>
        public const string QUEST_CLOSE = "act.qsc";

        /// <summary>
        /// Close quest client command.
        /// </summary>
        public const string CLIENT_QUEST_CLOSE = "act.cqs";

        /// <summary>
        /// Quest statictics command.
        /// </summary>
        public const string QUEST_STATISTICS = "bit.qps";

        /// <summary>
        /// Event for adding completed quests.
        /// </summary>
        public event ParameterHandler<QuestEventData> CompletedQuestsAdded;

        /// <summary>
        /// Event for deleting completed quests.
        /// </summary>
        public event ParameterHandler<QuestEventData> CompletedQuestsDeleted;

        /// <summary>
        /// Event for adding closed quests.
        /// </summary>
        public event ParameterHandler<QuestEventData> ClosedQuestsAdded;

        /// <summary>
        /// Constructor for the quest plugin.
        /// </summary>
        /// <param name="server">Server controller.</param>
        public QuestPlugin(ServerController server)
        {
            server.AddServerEventListener(QUEST_COMPLETED_ADD, QuestCompletedAdd);
            server.AddServerEventListener(QUEST_COMPLETED_DELETE, QuestCompletedDelete);
            server.AddServerEventListener(QUEST_CLOSED_ADD, QuestClosedAdd);
        }

        /// <summary>
        /// Add command handler.
        /// </summary>
        /// <param name="data">Data.</param>
        private void QuestCompletedAdd(SocketEventData data)
        {
            if (CompletedQuestsAdded != null)
            {
                CompletedQuestsAdded(new QuestEventData(data, false));
            }
        }

        /// <summary>
        /// Delete command handler.
        /// </summary>
        /// <param name="data">Data.</param>
        private void QuestCompletedDelete(SocketEventData data)
        {
            if (CompletedQuestsDeleted != null)
            {
                CompletedQuestsDeleted(new QuestEventData(data, false));
            }
        }

        /// <summary>
        /// QUEST_CLOSED_ADD command handler.
        /// </summary>
        /// <param name="data">Data.</param>
        private void QuestClosedAdd(SocketEventData data)
        {
            if (ClosedQuestsAdded != null)
            {
                ClosedQuestsAdded(new QuestEventData(data, true));
            }
        }

        /// <summary>
        /// Close quest.
        /// </summary>
        /// <param name="questId">Quest id.</param>
        public void Close(int questId)
        {
            SendAndWait(RequestBuilder.Build(QUEST_CLOSE).AddParam("qid", questId));
        }

        /// <summary>
        /// Close quest on the client side.
        /// </summary>
        /// <param name="questId">Quest id.</param>
        public void ClientClose(int questId)
        {
            SendAndWait(RequestBuilder.Build(CLIENT_QUEST_CLOSE).AddParam("qid", questId).AddParam("v", 1));
        }

        /// <summary>
        /// Quest statistics by quest category.
        /// </summary>
        /// <param name="questId">Quest id.</param>
        public void QuestStatictics(int questId, int categoryType, int progressType)
        {
            SendAndWait(RequestBuilder.Build(QUEST_STATISTICS).AddParam("qid", questId).AddParam("qct", categoryType).AddParam("qpt", progressType));
        }
    }
}
