/*
 * The two server connections (balancer and game) over HSConnection. Connection events and messages
 * arrive on the connections' worker threads; they are queued and raised on the main thread by
 * Update, which the hub calls every frame. A message's payload is a JSON array of events, each
 * raised as one ProcessMessage.
 */
using System;
using System.Collections.Generic;
using System.Text;
using HSServer;
using SimpleJson;

namespace Server
{
    /// <summary>
    /// Tells which connection an event came from; it is also carried in SocketEventData.Type with
    /// each message.
    /// </summary>
    public enum SocketEventType
    {
        Balancer,
        Game
    }

    public class Socket
    {
        /// <summary>
        /// Filled by the connections' callbacks and drained by Update; every access holds the lock
        /// on this queue.
        /// </summary>
        private readonly Queue<KeyValuePair<SocketEventType, HSEvent>> _events = new Queue<KeyValuePair<SocketEventType, HSEvent>>();
        private HSConnection _balancer;

        public event EmptyHandler BalancerConnected;
        public event EmptyHandler BalancerDisconnected;
        public event ParameterHandler<HSErrorEventArgs> BalancerError;
        public event EmptyHandler GameConnected;
        public event EmptyHandler GameDisconnected;
        public event ParameterHandler<HSErrorEventArgs> GameError;
        public event ParameterHandler<SocketMessageEventArgs> ProcessMessage;

        public HSConnection GameSocket { get; private set; }

        public bool IsBalancerConnected
        {
            get { return _balancer != null && _balancer.Connected; }
        }

        public bool IsGameConnected
        {
            get { return GameSocket != null && GameSocket.Connected; }
        }

        /// <summary>
        /// The connection is made on the first call and reused on later ones; the result is that of
        /// Connect.
        /// </summary>
        public bool BalanserConnect(string ip, int port)
        {
            if (_balancer == null)
                _balancer = new HSConnection(e => Enqueue(SocketEventType.Balancer, e));
            return _balancer.Connect(ip, port, true);
        }

        public void GameConnect(string host, int port)
        {
            if (GameSocket == null)
                GameSocket = new HSConnection(e => Enqueue(SocketEventType.Game, e));
            // Unlike BalanserConnect, Connect's result is not returned.
            GameSocket.Connect(host, port, true);
        }

        public void DisconnectBalancer(bool wait)
        {
            // Does nothing if no balancer connection was ever made; the same holds for the other
            // Disconnect and Send methods.
            if (_balancer != null)
                _balancer.Disconnect(wait);
        }

        public void DisconnectGame(bool wait)
        {
            if (GameSocket != null)
                GameSocket.Disconnect(wait);
        }

        public void SendBalanser(int plugin, string text)
        {
            // The plugin id is cast to a byte, so only its low eight bits are sent: 258 goes out
            // as 2.
            if (_balancer != null)
                _balancer.Send((byte)plugin, Encoding.UTF8.GetBytes(text));
        }

        public void Send(int plugin, string text)
        {
            if (GameSocket != null)
                GameSocket.Send((byte)plugin, Encoding.UTF8.GetBytes(text));
        }

        /// <summary>Closes both connections and stops their threads.</summary>
        public void Dispose()
        {
            if (_balancer != null)
                _balancer.Dispose();
            if (GameSocket != null)
                GameSocket.Dispose();
        }

        private void Enqueue(SocketEventType type, HSEvent e)
        {
            // Runs on the connection's thread, so it only queues the event.
            lock (_events)
                _events.Enqueue(new KeyValuePair<SocketEventType, HSEvent>(type, e));
        }

        /// <summary>Raises the queued connection events and messages; runs on the main thread.</summary>
        public void Update()
        {
            // Drains until empty, including events queued while earlier ones are being raised.
            while (true)
            {
                KeyValuePair<SocketEventType, HSEvent> item;
                lock (_events)
                {
                    if (_events.Count == 0)
                        return;
                    // The lock is released before Raise, so handlers run without holding it and
                    // the worker threads can keep queuing.
                    item = _events.Dequeue();
                }

                try
                {
                    Raise(item.Key, item.Value);
                }
                catch (Exception e)
                {
                    // A handler's exception is logged and the loop goes on with the next event.
                    UnityEngine.Debug.LogException(e);
                }
            }
        }

        private void Raise(SocketEventType type, HSEvent e)
        {
            // The event's origin picks which of the two event sets is raised.
            bool balancer = type == SocketEventType.Balancer;
            switch (e.Type)
            {
                case HSEventType.Connected:
                    Raise(balancer ? BalancerConnected : GameConnected);
                    break;
                case HSEventType.Disconnected:
                    Raise(balancer ? BalancerDisconnected : GameDisconnected);
                    break;
                case HSEventType.Error:
                    var handler = balancer ? BalancerError : GameError;
                    if (handler != null)
                        handler(new HSErrorEventArgs(e.ErrorText));
                    break;
                case HSEventType.Message:
                    string text = Encoding.UTF8.GetString(e.Message);
                    // Every incoming message text is logged through LogVerbose before parsing.
                    CoreBase.LogVerbose("<< {0}", text);
                    JSONNode json = JSON.Parse(text);
                    // When parsing gives null the message is dropped; Update still goes on with
                    // the next queued event.
                    if (json == null)
                        return;
                    // Each array element is raised as its own ProcessMessage, in order, tagged
                    // with the connection.
                    foreach (JSONNode node in json.AsArray)
                    {
                        // The handler is checked per element, so one removed mid-message gets no
                        // further elements.
                        if (ProcessMessage != null)
                            ProcessMessage(new SocketMessageEventArgs(new SocketEventData { Data = node, Type = type }));
                    }
                    break;
            }
        }

        private static void Raise(EmptyHandler handler)
        {
            if (handler != null)
                handler();
        }
    }
}
