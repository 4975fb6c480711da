/*
 * Connects the mail screens to the server. The constructor registers three kinds of incoming
 * message: unread counters, private dialogs and mail reports. Each raises a ParameterHandler event
 * carrying a wrapper of the payload. Counter add and counter update both raise CounterChanged. The
 * dialog wrappers receive data.Data, while the report wrappers receive the whole SocketEventData.
 * The request methods send, page, load, mark and remove mail through SendAndWait. MarkRead and
 * RemoveKeys send nothing when given an empty key list.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API;
using Data;
using SimpleJson;

namespace Server
{
    public class MailPlugin : BasePlugin
    {
        #region Constants
        /// <summary>
        /// The act. names here are outgoing actions. The groups starting COUNTER_, PRIVATE_ and
        /// MAIL_ADD are incoming messages registered in the constructor.
        /// </summary>
        public const string MAIL_SEND = "act.mls";
        public const string MAIL_READ_KEYS = "act.mlr";
        public const string MAIL_READ_GROUPS = "act.mgr";

        public const string MAIL_PRIVATE_LOAD = "act.mpl";
        public const string MAIL_LOAD = "act.obm2";

        public const string MAIL_DELETE_KEYS = "act.mld";
        public const string MAIL_DELETE_GROUP = "act.mgd";

        public const string MAIL_LOAD_DIALOGS = "act.mpi";
        public const string USER_PRIVATE_MAIL_LOAD = "act.mps";

        public const string COUNTER_ADD = "mlc.add";
        public const string COUNTER_UPDATE = "mlc.upd";

        public const string PRIVATE_ADD = "prv.add";
        public const string PRIVATE_UPDATE = "prv.upd";
        public const string PRIVATE_LOAD = "prv.msg";

        public const string MAIL_ADD = "mal.add";
        public const string MAIL_OPEN = "mal.opn";
        public const string MAIL_REMOVE = "mal.rmv";
        #endregion

        #region Events

        /// <summary>
        /// A single event receives both counter messages, so subscribers cannot tell an add from an
        /// update.
        /// </summary>
        public event ParameterHandler<MailCounterEventData> CounterChanged;
        public event ParameterHandler<MailDialogEventData> DialogsAdd;
        public event ParameterHandler<MailDialogEventData> DialogUpdate;
        public event ParameterHandler<MailDialogLoadData> DialogLoad;
        public event ParameterHandler<MailReportEventData> MailAdd;
        public event ParameterHandler<MailReportEventData> MailOpen;
        public event ParameterHandler<MailReportEventData> MailRemove;

        #endregion
        public MailPlugin(ServerController server)
        {
            // Two different incoming names are registered to separate handlers that do the same
            // thing.
            server.AddServerEventListener(COUNTER_ADD, MailCounterAddHandler);
            server.AddServerEventListener(COUNTER_UPDATE, MailCounterUpdateHandler);

            server.AddServerEventListener(PRIVATE_ADD, DialogsAddHandler);
            server.AddServerEventListener(PRIVATE_UPDATE, DialogUpdateHandler);
            server.AddServerEventListener(PRIVATE_LOAD, DialogLoadHandler);

            server.AddServerEventListener(MAIL_ADD, MailAddHandler);
            server.AddServerEventListener(MAIL_OPEN, MailOpenHandler);
            server.AddServerEventListener(MAIL_REMOVE, MailRemoveHandler);

        }

        #region Handlers

        void MailCounterAddHandler(SocketEventData data)
        {
            if (CounterChanged != null)
                CounterChanged(new MailCounterEventData(data.Data));
        }

        void MailCounterUpdateHandler(SocketEventData data)
        {
            if (CounterChanged != null)
                CounterChanged(new MailCounterEventData(data.Data));
        }

        /// <summary>
        /// Dialog add, update and load each have their own event. Load uses the MailDialogLoadData
        /// type, while add and update share MailDialogEventData.
        /// </summary>
        void DialogsAddHandler(SocketEventData data)
        {
            if (DialogsAdd != null)
                DialogsAdd(new MailDialogEventData(data.Data));
        }

        void DialogUpdateHandler(SocketEventData data)
        {
            if (DialogUpdate != null)
                DialogUpdate(new MailDialogEventData(data.Data));
        }

        void DialogLoadHandler(SocketEventData data)
        {
            if (DialogLoad != null)
                DialogLoad(new MailDialogLoadData(data.Data));
        }

        /// <summary>
        /// Mail report handlers pass the full SocketEventData to MailReportEventData rather than
        /// only its Data node.
        /// </summary>
        void MailAddHandler(SocketEventData data)
        {
            if (MailAdd != null)
                MailAdd(new MailReportEventData(data));
        }

        void MailOpenHandler(SocketEventData data)
        {
            if (MailOpen != null)
                MailOpen(new MailReportEventData(data));
        }

        void MailRemoveHandler(SocketEventData data)
        {
            if (MailRemove != null)
                MailRemove(new MailReportEventData(data));
        }
        #endregion

        #region Requests

		/// <summary>
		/// Отправляет личное письмо игроку
		/// </summary>
		/// <param name="userId"></param>
		/// <param name="title">Тема письма</param>
		/// <param name="message">Текст письма</param>
		public void SendMessage(int userId, string title, string message)
		{
			SendAndWait(RequestBuilder.Build(MAIL_SEND).AddParam("uid", userId).
				AddParam("t", title).AddParam("m", message));
		}

        /// <summary>
        /// Requests one page of dialogs in a group, starting at position startIndex ("f") and
        /// returning up to count entries ("c").
        /// </summary>
        public void RequestDialogs(MailGroup group, int startIndex, int count)
        {
            SendAndWait(RequestBuilder.Build(MAIL_LOAD_DIALOGS).AddParam("gid", (int)group).
                AddParam("f", startIndex).AddParam("c", count));
        }

        public void LoadDialog(MailGroup group, string key, int startIndex, int count)
        {
            SendAndWait(RequestBuilder.Build(MAIL_PRIVATE_LOAD).AddParam("mkk", key).
                AddParam("f", startIndex).AddParam("c", count));
        }

        public void MarkRead(MailGroup group, List<string> keys)
        {
            // Returns early so that an empty key list causes no request to the server.
            if (keys.Count == 0)
                return;

            SendAndWait(RequestBuilder.Build(MAIL_READ_KEYS).
                AddParam("gid", (int)group).AddParam("k", GetKeysArray(keys)));
        }

        /// <summary>
        /// Wraps the single key in a one-element list and uses the list overload, so it goes
        /// through the same code path as the list form.
        /// </summary>
        public void MarkRead(MailGroup group, string key)
        {
            MarkRead(group, new List<string>() { key });
        }

        /// <summary>
        /// Like MarkRead, returns without sending when the list is empty. Here the keys go under
        /// "mkk" rather than "k".
        /// </summary>
        public void RemoveKeys(MailGroup group, List<string> keys)
        {
            if(keys.Count == 0)
                return;

            SendAndWait(RequestBuilder.Build(MAIL_DELETE_KEYS).AddParam("gid", (int)group).
                AddParam("mkk", GetKeysArray(keys)));
        }

        /// <summary>
        /// Loads one mail item by its key, with the group sent as the integer value of MailGroup.
        /// </summary>
        public void LoadMail(string key, MailGroup group)
        {
            SendAndWait(RequestBuilder.Build(MAIL_LOAD).AddParam("mkk", key).
                AddParam("gid", (int)group));
        }

        /// <summary>
        /// The user id is sent under "sid" and countFromEnd under "c".
        /// </summary>
        public void LoadUserDialog(int uid, int countFromEnd)
        {
            SendAndWait(RequestBuilder.Build(USER_PRIVATE_MAIL_LOAD).AddParam("sid", uid).
                AddParam("c", countFromEnd));
        }

        #endregion
    }
}
