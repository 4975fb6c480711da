/*
 * Connects the research feature to the server in two directions. The public request methods build
 * a command with RequestBuilder, attach parameters and hand it to SendAndWait from BasePlugin. The
 * constructor registers private handlers for server pushes about learned research, the research
 * queue and the speed-up reply. Each handler wraps the raw SocketEventData in a ResearchEventData
 * and raises Changed, QueueChanged or SuccessSpeedUp with the UpdateTypes value implied by its
 * command. Subscribers must attach before messages arrive, because a handler with no subscribers
 * drops the message, and the plugin keeps no other state.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using Data;

namespace Server
{
    public class ResearchPlugin : BasePlugin
    {
        #region response cmd

        /// <summary>
        /// Pushed by the server for learned research; the handlers map add, upd and del to
        /// UpdateTypes.Add, Update and Remove on Changed.
        /// </summary>
        public const string RESEARCH_ADD = "rsc.add";
        public const string RESEARCH_UPDATE = "rsc.upd";
        public const string RESEARCH_DELETE = "rsc.del";

        /// <summary>
        /// Same three operations for queued research, raised through QueueChanged rather than
        /// Changed.
        /// </summary>
        public const string RESEARCH_ADD_QUEUE = "rsq.add";
        public const string RESEARCH_UPDATE_QUEUE = "rsq.upd";
        public const string RESEARCH_DELETE_QUEUE = "rsq.del";

        #endregion

        #region request cmd

        /// <summary>
        /// Commands sent by the request methods below; of these, only RESEARCH_SUCCESS_SPEED_UP is
        /// also registered as a listener.
        /// </summary>
        public const string RESEARCH_SUCCESS_ADD = "act.rsa";
        public const string RESEARCH_SUCCESS_UPGRADE = "act.rsu";
        public const string RESEARCH_SUCCESS_SPEED_UP = "act.rss";
        public const string RESEARCH_SUCCESS_CANCEL = "act.rsc";
        public const string RESEARCH_SUCCESS_COMPLETE = "act.rsm";

        #endregion


        public ResearchPlugin(ServerController server)
        {
            server.AddServerEventListener(RESEARCH_ADD, ResearchAddHandler);
            server.AddServerEventListener(RESEARCH_UPDATE, ResearchUpdateHandler);
            server.AddServerEventListener(RESEARCH_DELETE, ResearchDeleteHandler);

            server.AddServerEventListener(RESEARCH_ADD_QUEUE, ResearchAddQueueHandler);
            server.AddServerEventListener(RESEARCH_UPDATE_QUEUE, ResearchUpdateQueueHandler);
            server.AddServerEventListener(RESEARCH_DELETE_QUEUE, ResearchDeleteQueueHandler);


            // Registering the speed-up command makes a server message under "act.rss" raise
            // SuccessSpeedUp; replies to the other request commands have no handler in this class.
            server.AddServerEventListener(RESEARCH_SUCCESS_SPEED_UP, ResearchSuccessSpeedUpHandler);
        }

        #region EventHandler

        public event UpdateHandler<ResearchEventData> Changed;
        public event UpdateHandler<ResearchEventData> QueueChanged;
        public event UpdateHandler<ResearchEventData> SuccessSpeedUp;

        #endregion

        #region request method

        /// <summary>
        /// Enum arguments are sent as their integer values under rid and oid, so renumbering
        /// ResearchType or ObtainType changes what the server receives.
        /// </summary>
        public void Learn(ResearchType id, ObtainType obtain)
        {
            SendAndWait(RequestBuilder.Build(RESEARCH_SUCCESS_ADD)
                .AddParam("rid", (int) id)
                .AddParam("oid", (int) obtain));
        }

        public void Upgrade(ResearchType id, ObtainType obtain)
        {
            SendAndWait(RequestBuilder.Build(RESEARCH_SUCCESS_UPGRADE)
                .AddParam("rid", (int) id)
                .AddParam("oid", (int) obtain));
        }

        /// <summary>
        /// The key goes out as ekk, the same parameter Cancel and Complete use; money is sent as 1
        /// or 0, so SpeedUp("k", 5, true, 2) sends ekk=k, iid=5, m=1, c=2.
        /// </summary>
        public void SpeedUp(string key, int itemId, bool money, int count)
        {
            SendAndWait(RequestBuilder.Build(RESEARCH_SUCCESS_SPEED_UP)
                .AddParam("ekk", key)
                .AddParam("iid", itemId)
                .AddParam("m", money ? 1 : 0)
                .AddParam("c", count));
        }

        public void Cancel(string key)
        {
            SendAndWait(RequestBuilder.Build(RESEARCH_SUCCESS_CANCEL)
                .AddParam("ekk", key));
        }

        public void Complete(string key)
        {
            SendAndWait(RequestBuilder.Build(RESEARCH_SUCCESS_COMPLETE)
                .AddParam("ekk", key));
        }

        #endregion

        #region response method

        private void ResearchSuccessSpeedUpHandler(SocketEventData data)
        {
            // The null check skips the call when nobody has subscribed, since invoking a null
            // event delegate would throw NullReferenceException; the message is then simply
            // dropped.
            if (SuccessSpeedUp != null)
            {
                SuccessSpeedUp(UpdateTypes.Update, new ResearchEventData(data));
            }
        }

        private void ResearchAddHandler(SocketEventData data)
        {
            if (Changed != null)
            {
                Changed(UpdateTypes.Add, new ResearchEventData(data));
            }
        }

        private void ResearchUpdateHandler(SocketEventData data)
        {
            if (Changed != null)
            {
                Changed(UpdateTypes.Update, new ResearchEventData(data));
            }
        }

        private void ResearchDeleteHandler(SocketEventData data)
        {
            if (Changed != null)
            {
                Changed(UpdateTypes.Remove, new ResearchEventData(data));
            }
        }

        private void ResearchAddQueueHandler(SocketEventData data)
        {
            if (QueueChanged != null)
            {
                QueueChanged(UpdateTypes.Add, new ResearchEventData(data));
            }
        }

        private void ResearchUpdateQueueHandler(SocketEventData data)
        {
            if (QueueChanged != null)
            {
                QueueChanged(UpdateTypes.Update, new ResearchEventData(data));
            }
        }

        private void ResearchDeleteQueueHandler(SocketEventData data)
        {
            if (QueueChanged != null)
            {
                QueueChanged(UpdateTypes.Remove, new ResearchEventData(data));
            }
        }

        #endregion
    }
}
