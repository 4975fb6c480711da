/*
 * Exercises ChatManager's per-room message store, the sender rename message and room selection,
 * with messages fed in through ManagerHub.Deliver.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API;
using Data;
using Xunit;

public class ChatManagerTests
{
	private readonly ChatManager _manager = ManagerHub.Get<ChatManager>();

	public ChatManagerTests()
	{
		ManagerHub.NewUser();
		// The manager is shared across tests through the hub's cache, so each test starts by
		// delivering the message that the second test shows empties every room.
		ManagerHub.Deliver("{'e':'usr.chc'}");
	}

	[Fact]
	public void EchoedMessagesFillTheirRoomUpToFiftyRows()
	{
		var added = new List<ChatData>();
		ParameterHandler<ChatData> handler = added.Add;
		_manager.MessagesAdded += handler;

		// Delivers MAX_MESSAGES + 1 rows, m0 to m50. The room keeps only the newest MAX_MESSAGES,
		// so m0 is dropped and m1 becomes the first row.
		for (int i = 0; i < ChatManager.MAX_MESSAGES + 1; i++)
			ManagerHub.Deliver("{'e':'usr.cht','rid':1,'uid':5,'fn':'Ragnar','m':'m" + i + "'}");
		// This message has no name or text, and the expected added count of MAX_MESSAGES + 1 shows
		// it is neither stored nor announced.
		ManagerHub.Deliver("{'e':'usr.cht','rid':1,'uid':5}");
		_manager.MessagesAdded -= handler;

		List<ChatData> room = _manager.GetMessages((ChatRoomType)1);
		Assert.Equal(ChatManager.MAX_MESSAGES, room.Count);
		Assert.Equal("m1", room[0].Message);
		Assert.Equal("m50", room[room.Count - 1].Message);
		Assert.Equal(ChatManager.MAX_MESSAGES + 1, added.Count);
		Assert.Empty(_manager.GetMessages((ChatRoomType)2));
	}

	[Fact]
	public void RenameTouchesTheSendersRowsAndCleanEmptiesTheRooms()
	{
		ManagerHub.Deliver("{'e':'usr.cht','rid':1,'uid':5,'fn':'Ragnar','m':'hi'}");
		ManagerHub.Deliver("{'e':'usr.cht','rid':2,'uid':6,'fn':'Lagertha','m':'hey'}");

		ManagerHub.Deliver("{'e':'cht.upd','uid':5,'fn':'Bjorn','hpt':1}");
		Assert.Equal("Bjorn", _manager.GetMessages((ChatRoomType)1)[0].FirstName);
		Assert.True(_manager.GetMessages((ChatRoomType)1)[0].HasPhantom);
		Assert.Equal("Lagertha", _manager.GetMessages((ChatRoomType)2)[0].FirstName);

		ManagerHub.Deliver("{'e':'usr.chc'}");
		Assert.Empty(_manager.GetMessages((ChatRoomType)1));
		Assert.Empty(_manager.GetMessages((ChatRoomType)2));
	}

	[Fact]
	public void SelectingARoomIsAnnouncedOnce()
	{
		// Set before subscribing, so this change is not recorded. The repeated assignment of 3
		// below must raise nothing, leaving a single announcement.
		_manager.SelectedChat = (ChatRoomType)1;
		var selected = new List<ChatRoomType>();
		ParameterHandler<ChatRoomType> handler = selected.Add;
		_manager.ChatSelected += handler;
		_manager.SelectedChat = (ChatRoomType)3;
		_manager.SelectedChat = (ChatRoomType)3;
		_manager.ChatSelected -= handler;

		Assert.Equal(new[] { (ChatRoomType)3 }, selected);
	}
}
