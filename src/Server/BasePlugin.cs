/*
 * Builds JSON game requests and sends them over the shared server connection, keeping at most one
 * request "in flight" at a time. A request with a wait command starts a wait that lasts until the
 * server echoes an event whose "e" matches it, or until an "act.err" event arrives. Requests sent
 * during a wait go into a queue, and each success sends the next one. The queue, the waited
 * command and its data are static, so all plugin instances share one wait. Listeners see start,
 * success and error through the static Waiting event.
 */
using System.Collections.Generic;
using System.Linq;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

namespace Server
{
    public class BasePlugin
    {
        /// <summary>
        /// Fluent builder for one request: a JSON object whose "e" field holds the command name,
        /// plus any added parameters.
        /// </summary>
        public class RequestBuilder
        {
            /// <summary>
            /// When non-empty, sending this request starts a wait for a server event with this
            /// name.
            /// </summary>
            public string WaitCommand;
            /// <summary>
            /// When set, Send drops this request if an identical one is already being waited on or
            /// is queued.
            /// </summary>
            public bool SingleInstance;
            public string Command = string.Empty;
            private readonly JSONClass json = new JSONClass();

            private RequestBuilder()
            {
            }

            private RequestBuilder(string command, string waitCommand = null)
            {
                Command = command;
                json["e"] = command;
                WaitCommand = waitCommand;
            }

            public static RequestBuilder Build(string command, string waitCommand = null)
            {
                return new RequestBuilder(command, waitCommand);
            }

            public RequestBuilder AddParam(string key, bool value)
            {
                json[key].AsBool = value;
                return this;
            }

            public RequestBuilder AddParam(string key, string value)
            {
                json[key] = value;
                return this;
            }

            public RequestBuilder AddParam(string key, int value)
            {
                json[key] = value;
                return this;
            }

            public RequestBuilder AddParam(string key, long value)
            {
                json[key] = value;
                return this;
            }

            public RequestBuilder AddParam(string key, JSONArray value)
            {
                json[key] = value;
                return this;
            }

            public RequestBuilder AddParam(string key, JSONClass value)
            {
                json[key] = value;
                return this;
            }

            /// <summary>
            /// Wire form: the JSON object wrapped in square brackets.
            /// </summary>
            public override string ToString()
            {
                return string.Format("[{0}]", json.ToString());
            }

            /// <summary>
            /// Key-sorted form, so that two requests with the same parameters added in a different
            /// order compare equal in duplicate checks.
            /// </summary>
            public string ToSortedString()
            {
                return string.Format("[{0}]", json.ToSortedString());
            }
        }

        public static event Parameter3Handler<string, CommandWaitingType, int> Waiting;

        /// <summary>
        /// Requests held back while another command is awaited, sent one at a time in arrival order
        /// as each wait succeeds.
        /// </summary>
        private static readonly Queue<RequestBuilder> _queueCommandData = new Queue<RequestBuilder>();

        protected void SendAndWait(RequestBuilder request)
        {
            // Waits on the request's own command name, so the reply event must carry the same "e".
            request.WaitCommand = request.Command;
            Send(request);
        }

        /// <summary>
        /// Decides whether to drop, queue or send a request. Example: while "upgrade" is awaited,
        /// SendAndWait(Build("buy")) is queued. An event with e "UPGRADE" ends the wait, and then
        /// "buy" is sent and awaited.
        /// </summary>
        protected void Send(RequestBuilder request)
        {
            // With no connected socket the request is logged and discarded, not queued.
            if (CoreBase.Socket == null || !CoreBase.Socket.IsGameConnected)
            {
                CoreBase.LogWarning("Sending message '{2}' while socket not exist or not connected.\nSocket '{0}', game connected '{1}'", CoreBase.Socket, CoreBase.Socket != null && CoreBase.Socket.IsGameConnected, request.ToString());
                return;
            }

            if (request.SingleInstance)
            {
                if (IsWaitCommand && !string.IsNullOrEmpty(WaitingCommandData) && WaitingCommandData == request.ToSortedString())
                {
                    CoreBase.LogWarning("Duplicate send of single instance command: '{0}'", request.Command);
                    return;
                }

                if (_queueCommandData.Any(req => req.ToSortedString() == request.ToSortedString()))
                {
                    CoreBase.LogWarning("Duplicate send of single instance command: '{0}'", request.Command);
                    return;
                }
            }

            // Requests with no wait command skip the queue and go out at once, even during another
            // wait.
            if (!string.IsNullOrEmpty(request.WaitCommand))
            {
                if (IsWaitCommand)
                {
                    _queueCommandData.Enqueue(request);
                }
                else
                {
                    CoreBase.Server.SendGameMessage(request.ToString());
                    // Sets up the wait before WaitingCommandData is recorded, and both are cleared
                    // together in StopWait.
                    WaitCommand(request.WaitCommand);
                    WaitingCommandData = request.ToSortedString();
                }
            }
            else
            {
                CoreBase.Server.SendGameMessage(request.ToString());
            }
        }

        public static bool IsWaitCommand
        {
            get { return !string.IsNullOrEmpty(WaitingCommand); }
        }

        public static string WaitingCommand { get; private set; }
        public static string WaitingCommandData { get; private set; }

        /// <summary>
        /// Subscribes this instance's handlers, so the event or error that ends the wait is handled
        /// by the plugin that started it.
        /// </summary>
        private void WaitCommand(string command)
        {
            if (!string.IsNullOrEmpty(WaitingCommand))
            {
                CoreBase.LogError("Already wait command: executed '{0}', waiting '{1}'", command, WaitingCommand);
                return;
            }

            if (string.IsNullOrEmpty(command))
            {
                CoreBase.LogError("Wait empty command");
                return;
            }

            WaitingCommand = command;
            CoreBase.Server.Event += EventHandler;
            CoreBase.Server.AddServerEventListener("act.err", ErrorHandler);
            if (Waiting != null)
                Waiting(WaitingCommand, CommandWaitingType.Start, 0);
        }

        /// <summary>
        /// Unsubscribes and clears the wait before raising Waiting, so handlers already see no wait
        /// in progress. After an error the queue is left untouched. After a success the next queued
        /// request goes back through Send, which may send it and start a new wait.
        /// </summary>
        private void StopWait(bool error = false, int errorCode = 0)
        {
            if (string.IsNullOrEmpty(WaitingCommand))
                return;

            CoreBase.Server.Event -= EventHandler;
            CoreBase.Server.RemoveServerEventListener("act.err", ErrorHandler);
            string cmd = WaitingCommand;
            WaitingCommand = null;
            WaitingCommandData = null;
            if (Waiting != null)
                Waiting(cmd, error ? CommandWaitingType.Error : CommandWaitingType.Success, errorCode);

            if (error)
                return;

            if (_queueCommandData.Count == 0)
                return;

            Send(_queueCommandData.Dequeue());
        }

        /// <summary>
        /// Empties the queue first, so ending the wait as an error with code 0 sends nothing more.
        /// </summary>
        public void Cleanup()
        {
            _queueCommandData.Clear();
            StopWait(true, 0);
        }

        private void ErrorHandler(SocketEventData data)
        {
            // The server's error id in "eid" becomes the error code passed to Waiting.
            StopWait(true, data.GetInt("eid"));
        }

        private void EventHandler(SocketEventData data)
        {
            string e = data.GetString("e");
            // Events for other commands are ignored. The match is case-insensitive under the
            // current culture.
            if (string.Compare(e, WaitingCommand, System.StringComparison.CurrentCultureIgnoreCase) != 0)
                return;

            StopWait();
        }

        /// <summary>
        /// Copies the keys into a JSON array, keeping their order.
        /// </summary>
        protected JSONArray GetKeysArray(List<string> keys)
        {
            JSONArray arr = new JSONArray();
            for (int i = 0, imax = keys.Count - 1; i <= imax; i++)
                arr.Add(keys[i]);

            return arr;
        }

        protected JSONArray GetKeysArray(List<int> keys)
        {
            JSONArray arr = new JSONArray();
            for (int i = 0, imax = keys.Count - 1; i <= imax; i++)
                arr.Add(keys[i]);

            return arr;
        }

        /// <summary>
        /// Each entry becomes an object with "rid" holding the resource type as an integer and "v"
        /// holding its amount.
        /// </summary>
        protected JSONArray GetResourceArray(Dictionary<ResourceType, int> resource)
        {
            JSONArray arr = new JSONArray();
            foreach (var pair in resource)
            {
                JSONClass o = new JSONClass();
                o["rid"] = (int)pair.Key;
                o["v"] = pair.Value;
                arr.Add(o);
            }

            return arr;
        }
    }
}
