/*
 * Stores each chat room's latest messages as the server delivers them, at most MAX_MESSAGES per
 * room, and tracks the selected room. Rooms are created on first use by GetMessages, which every
 * other member goes through, and callers get the same list instance, so they see later additions
 * and clears. A user name update patches stored messages in place; a chat clean or game stop
 * empties every room, while leaving or losing an alliance empties only the alliance room, and both
 * raise UpdateAllianceMessages.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API;
using Data;

/// <summary>
/// Keeps the last messages of each chat room, as the server echoes them (usr.cht), and the selected room.
/// </summary>
public class ChatManager : BaseManager
{
	public const int MAX_MESSAGES = 50;

	public event ParameterHandler<ChatData> MessagesAdded;
	public event ParameterHandler<ChatRoomType> ChatSelected;
	public event EmptyHandler UpdateAllianceMessages;

	private readonly Dictionary<ChatRoomType, List<ChatData>> _rooms = new Dictionary<ChatRoomType, List<ChatData>>();
	private ChatRoomType _selectedChat;

	public ChatManager()
	{
		CoreBase.Server.Chat.ChatMessageReceivedEvent += MessageReceivedHandler;
		CoreBase.Server.Chat.ChatMessageUserNameUdateEvent += UserNameUpdateHandler;
		CoreBase.Server.Chat.ChatCleanEvent += ChatCleanHandler;
		CoreBase.Server.Alliance.AllianceRemoved += AllianceLeftHandler;
		CoreBase.Server.Alliance.AllianceRemoveUser += AllianceLeftHandler;
		Game.GameStopped += ChatCleanHandler; // a restart's login sends the rooms' rows again
	}

	public ChatRoomType SelectedChat
	{
		get { return _selectedChat; }
		set
		{
			// Selecting the room that is already selected raises no ChatSelected.
			if (_selectedChat == value)
				return;
			_selectedChat = value;
			if (ChatSelected != null)
				ChatSelected(value);
		}
	}

	public List<ChatData> GetMessages(ChatRoomType room)
	{
		List<ChatData> messages;
		if (!_rooms.TryGetValue(room, out messages))
		{
			messages = new List<ChatData>();
			_rooms[room] = messages;
		}
		return messages;
	}

	public void ClearRoom(ChatRoomType room)
	{
		GetMessages(room).Clear();
	}

	private void MessageReceivedHandler(ChatData data)
	{
		List<ChatData> messages = GetMessages(data.RoomType);
		messages.Add(data);
		// The oldest messages go from the front: with 51 stored, RemoveRange(0, 1) keeps the
		// newest 50.
		if (messages.Count > MAX_MESSAGES)
			messages.RemoveRange(0, messages.Count - MAX_MESSAGES);

		if (MessagesAdded != null)
			MessagesAdded(data);
	}

	private void UserNameUpdateHandler(int userId, string name, bool hasPhantom)
	{
		// Every stored message of that user in every room gets the new name and phantom flag.
		foreach (List<ChatData> messages in _rooms.Values)
		{
			foreach (ChatData message in messages)
			{
				if (message.UserId != userId)
					continue;
				message.UpdateName(name);
				message.UpdatePhantom(hasPhantom);
			}
		}
	}

	private void ChatCleanHandler()
	{
		foreach (List<ChatData> messages in _rooms.Values)
			messages.Clear();

		if (UpdateAllianceMessages != null)
			UpdateAllianceMessages();
	}

	private void AllianceLeftHandler()
	{
		ClearRoom(ChatRoomType.Alliance);
		if (UpdateAllianceMessages != null)
			UpdateAllianceMessages();
	}
}
