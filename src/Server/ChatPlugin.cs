/*
 * Carries chat traffic. SendMessage posts a text to a room using Send rather than the SendAndWait
 * used by the other requests here. The constructor maps three push codes to events for incoming
 * messages, user name updates and a chat clean signal.
 */
using Braredex.Vikings.Server.API;
using Data;

namespace Server
{
	public class ChatPlugin : BasePlugin
	{
		#region Constants

        public const string CHAT_MESSAGE = "usr.cht";
        public const string CHAT_UPDATE = "cht.upd";
        public const string CHAT_CLEAN = "usr.chc";

		#endregion
		#region Events

		public event ParameterHandler<ChatData> ChatMessageReceivedEvent;
		public event Parameter3Handler<int, string, bool> ChatMessageUserNameUdateEvent;
		public event EmptyHandler ChatCleanEvent;

		#endregion


		public ChatPlugin( ServerController server )
		{
			server.AddServerEventListener( CHAT_MESSAGE, ChatMessageReceived );
			server.AddServerEventListener( CHAT_UPDATE, ChatMessageUserNameUdateReceived);
            server.AddServerEventListener(CHAT_CLEAN, ChatCleanReceived);
		}
		

		#region Methods

        private void ChatCleanReceived(SocketEventData data)
        {
            if (this.ChatCleanEvent != null)
                this.ChatCleanEvent();
        }

        /// <summary>
        /// Unpacks uid as an int, fn cast to string and hpt as a bool into the event's three
        /// arguments.
        /// </summary>
        private void ChatMessageUserNameUdateReceived(SocketEventData data)
        {
            if (this.ChatMessageUserNameUdateEvent != null)
            {
                this.ChatMessageUserNameUdateEvent(data.Data["uid"].AsInt, (string)data.Data["fn"], data.Data["hpt"].AsBool);
            }
        }


		/// <summary>
		/// A push without an m key is dropped before any ChatData is built, so subscribers only see
		/// payloads that carry a message field.
		/// </summary>
		private void ChatMessageReceived(SocketEventData data)
		{
			if (data.Data.ContainsKey("m") && ChatMessageReceivedEvent != null)
				ChatMessageReceivedEvent(new ChatData(data.Data));
		}

		/// <summary>
		/// The room enum is sent as its integer value under rid.
		/// </summary>
		public void SendMessage( string message, ChatRoomType room )
		{
			Send( RequestBuilder.Build( CHAT_MESSAGE )
			    .AddParam( "rid", (int)room )
			    .AddParam( "m", message ) );
		}

	#endregion
	}
}
