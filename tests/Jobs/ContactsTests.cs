/*
 * Works the blacklist panel, the contacts tab of the mail panel and the contact buttons on a
 * player's statistics card through the UI. Each test starts in the city from a state built on
 * People, clicks through panels, waits with RunUntil until no panel is opening and the next
 * control exists, then checks the commands the GameServer received and the JSON in its State.
 * Items and Contacts read the list rows, and Data builds the PanelData that opens a card.
 */
using System.Linq;
using Data;
using ServerStandIn;
using Xunit;

// The blacklist and the contacts against the server stand-in.
[Collection("Engine")]
public class ContactsTests
{
	/// <summary>
	/// The statistics for uid 20 get one entry with count 0 for each distinct StatisticType value,
	/// Distinct dropping members that share a number; being built at run time, the field is static
	/// readonly, not const. The blacklist holds uids 11 and 12, the first with a comment; uid 11
	/// has alliance 5, uid 20 none but a location in kingdom 1.
	/// </summary>
	private static readonly string People = @"""statistics"": [{""uid"": 20, ""stt"": [" + string.Join(", ", System.Enum.GetValues(typeof(Braredex.Vikings.Server.API.StatisticType))
		.Cast<int>().Distinct().Select(sid => @"{""sid"": " + sid + @", ""c"": 0}")) + "]}], " + @"""blacklist"": [{""uid"": 11, ""n"": ""Bob"", ""d"": ""spam"", ""ph"": """"}, {""uid"": 12, ""n"": ""Eve"", ""d"": """", ""ph"": """"}],
		""players"": [{""uid"": 11, ""fn"": ""Bob"", ""aln"": {""aid"": 5, ""n"": ""Wolves"", ""t"": ""WLF""}}, {""uid"": 20, ""fn"": ""Tor"", ""aln"": {""aid"": 0, ""n"": """", ""t"": """"},
		""lcn"": {""lx"": 5, ""ly"": 6, ""kid"": 1}}], ""kingdoms"": [{""kid"": 1, ""x"": 0, ""y"": 0}]";

	[Fact]
	public void BlacklistShowsCommentsUnblocksAndAContactIsAdded()
	{
		using (var server = GameRun.StartInCity(GameRun.State(People)))
		{
			PanelManager.OpenBlackList();
			Assert.True(GameRun.RunUntil(() => Items().Length == 2));
			// OrderBy makes the check independent of row order.
			Assert.Equal(new[] { "Bob", "Eve" }, Items().Select(i => i.UserName).OrderBy(n => n));

			Items().First(i => i.UserName == "Bob").MoreBtnClick();
			// Opening a user's info sends act.bll; the Alliance text is the tag in brackets
			// followed by the name, so WLF and Wolves read [WLF]Wolves.
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && GameRun.Find<UserInfoControl>() != null && GameRun.Find<UserInfoControl>().Alliance == "[WLF]Wolves"));
			Assert.Contains("act.bll", server.Received);
			var comment = GameRun.Find<BlacklistUserCommentControl>();
			comment.CommentText = "x";
			// Saving a changed comment sends act.blu and returns to the blacklist, and the
			// server's first blacklist entry then holds the new text.
			comment.SaveClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<BlackListPanel>() != null && server.Received.Contains("act.blu")));
			Assert.Equal("x", (string)server.State["blacklist"][0]["d"]);

			// Check, Unblock and Yes in the alert remove the checked user with act.bld, leaving
			// one row.
			Items().First(i => i.UserName == "Eve").CheckClick();
			GameRun.Find<BlackListBottomControl>().UnblockClick();
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && GameRun.Find<AlertContentElements>() != null));
			GameRun.Find<AlertContentElements>().YesClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.bld") && Items().Length == 1));
			Assert.Equal("Bob", Items()[0].UserName);

			Items()[0].MoreBtnClick();
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && GameRun.Find<UserInfoControl>() != null && !Server.BasePlugin.IsWaitCommand));
			// Unblocking from the user's info also asks for confirmation; afterwards the blacklist
			// is empty both on screen and in the server state.
			GameRun.Find<UserInfoControl>().UnblockClick(); // his info's Deblock
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && GameRun.Find<AlertContentElements>() != null));
			GameRun.Find<AlertContentElements>().YesClick();
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && GameRun.Panel<BlackListPanel>() != null && Items().Length == 0));
			Assert.Empty(server.State["blacklist"].AsArray());

			UserStatistic card = null;
			// The handler is attached before RequestStatistic(20) so the reply for uid 20 cannot
			// arrive unseen; the card it stores opens EnemyPlayerPanel under the key user.
			CoreBase.Game.EnemyManager.StatisticReceived += v => card = v;
			CoreBase.Game.EnemyManager.RequestStatistic(20);
			Assert.True(GameRun.RunUntil(() => card != null));
			PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<EnemyPlayerPanel>(), Data("user", card));
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && GameRun.Find<StatsContactBlock>() != null));
			Assert.False(GameRun.Find<StatsContactBlock>().IsAddedContact);
			// Add contact shows a comment control; saving it sends act.cna, and the card's block
			// then reports the user as a contact.
			GameRun.Find<StatsContactBlock>().AddContactClick();
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && GameRun.Find<AddContactUserCommentControl>() != null));
			GameRun.Find<AddContactUserCommentControl>().SaveClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.cna") && GameRun.Find<StatsContactBlock>() != null
				&& GameRun.Find<StatsContactBlock>().IsAddedContact));

			GameRun.Find<StatsContactBlock>().BlockContactClick();
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && GameRun.Find<AddBlacklistUserCommentControl>() != null));
			// Blocking from the card stores uid 20 in the user's BlacklistUsers with the name from
			// People and the typed comment.
			GameRun.Find<AddBlacklistUserCommentControl>().CommentText = "rude";
			GameRun.Find<AddBlacklistUserCommentControl>().SaveClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.bla") && GameRun.Find<StatsContactBlock>() != null
				&& GameRun.Find<StatsContactBlock>().IsBlockedContact));
			Assert.Equal("Tor", CoreBase.Game.User.BlacklistUsers[20].Name);
			Assert.Equal("rude", CoreBase.Game.User.BlacklistUsers[20].Description);

			// Remove contact also asks for confirmation, then sends act.cnd and clears
			// IsAddedContact.
			GameRun.Find<StatsContactBlock>().RemoveContactClick();
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && GameRun.Find<AlertContentElements>() != null));
			GameRun.Find<AlertContentElements>().YesClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.cnd") && GameRun.Find<StatsContactBlock>() != null
				&& !GameRun.Find<StatsContactBlock>().IsAddedContact));
		}
	}

	[Fact]
	public void TheSampleStatesContactShowsHisAllianceAndCard()
	{
		using (var server = GameRun.StartInCity(System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "sample-state.json")))) // the README's start
		{
			PanelManager.OpenMails();
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && GameRun.Find<Tabs>() != null));
			// The fourth tab button, index 3, opens the contacts; the sample state has one
			// contact, whose info must show its alliance before its statistics card is opened.
			GameRun.Find<Tabs>().GetChilds<TabButton>()[3].Click();
			Assert.True(GameRun.RunUntil(() => Contacts().Length == 1));
			Contacts()[0].MoreBtnClick();
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && GameRun.Find<UserInfoControl>() != null
				&& GameRun.Find<UserInfoControl>().Alliance == "[SOR]Sons of Ragnar" && !Server.BasePlugin.IsWaitCommand));
			GameRun.Find<UserInfoControl>().InfoBtnClick();
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && GameRun.Find<StatsMainBlock>() != null));
		}
	}

	[Fact]
	public void UnchangedCommentAndUnblockingNothingSendNothing()
	{
		using (var server = GameRun.StartInCity(GameRun.State(People)))
		{
			PanelManager.OpenBlackList();
			Assert.True(GameRun.RunUntil(() => Items().Length == 2));
			// Unblock with no row checked must send nothing.
			GameRun.Find<BlackListBottomControl>().UnblockClick();
			Items().First(i => i.UserName == "Eve").MoreBtnClick(); // not Bob, whose info the game keeps once loaded
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && GameRun.Find<BlacklistUserCommentControl>() != null));
			// Saving the comment unchanged must leave the control open and send no act.blu; the
			// Wait lets any command arrive before the checks.
			GameRun.Find<BlacklistUserCommentControl>().SaveClick();
			GameRun.Wait();
			Assert.NotNull(GameRun.Find<BlacklistUserCommentControl>());
			Assert.DoesNotContain("act.blu", server.Received);
			Assert.DoesNotContain("act.bld", server.Received);
		}
	}

	[Fact]
	public void ContactsTabShowsAContactEditsItsCommentAndDeletesIt()
	{
		// The Replace inserts a contacts array before the blacklist key: uids 11 and 13, the first
		// with a comment.
		using (var server = GameRun.StartInCity(GameRun.State(People.Replace(@"""blacklist""", @"""contacts"": [{""uid"": 11, ""n"": ""Bob"", ""d"": ""friend"", ""ph"": """"}, {""uid"": 13, ""n"": ""Ann"", ""d"": """", ""ph"": """"}], ""blacklist"""))))
		{
			PanelManager.OpenMails();
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && GameRun.Find<Tabs>() != null));
			GameRun.Find<Tabs>().GetChilds<TabButton>()[3].Click();
			Assert.True(GameRun.RunUntil(() => Contacts().Length == 2));
			// The search text "bo" keeps one row although that name holds it only as "Bo", so the
			// filter ignores case; it applies at once, without a RunUntil.
			GameRun.Find<SearchContactControl>().SearchText = "bo";
			Assert.Equal(new[] { "Bob" }, Contacts().Select(c => c.UserName));
			Assert.Equal("friend", GameRun.Find<ContactsItem>().Comment);

			GameRun.Find<ContactsItem>().MoreBtnClick();
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && GameRun.Find<UserInfoControl>() != null && GameRun.Find<UserInfoControl>().Alliance == "[WLF]Wolves"));
			Assert.Contains("act.cnl", server.Received);
			// A contact's comment is edited through the same BlacklistUserCommentControl; saving
			// sends act.cnu and updates both the row and the server's first contact.
			GameRun.Find<BlacklistUserCommentControl>().CommentText = "ally";
			GameRun.Find<BlacklistUserCommentControl>().SaveClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.cnu") && GameRun.Find<ContactsItem>() != null && GameRun.Find<ContactsItem>().Comment == "ally"));
			Assert.Equal("ally", (string)server.State["contacts"][0]["d"]);

			GameRun.Find<ContactsItem>().MoreBtnClick();
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && GameRun.Find<UserInfoControl>() != null));
			GameRun.Find<UserInfoControl>().UnblockClick(); // a contact's "Message": his card's mail tab
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && GameRun.Find<EnemyPlayerMailControl>() != null
				&& server.Received.Contains("act.mps") && !Server.BasePlugin.IsWaitCommand)); // no letters yet: an empty dialog
			// Two Backs return from the mail tab through the user info to the contacts list.
			PanelManager.Back();
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && GameRun.Find<UserInfoControl>() != null && !Server.BasePlugin.IsWaitCommand));
			PanelManager.Back();
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && GameRun.Find<ContactsItem>() != null));

			// Deleting the checked contact goes through ContactsBottomControl's Unblock and a Yes;
			// act.cnd leaves one contact on screen and in the server.
			GameRun.Find<ContactsItem>().CheckClick();
			GameRun.Find<ContactsBottomControl>().UnblockClick();
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && GameRun.Find<AlertContentElements>() != null));
			GameRun.Find<AlertContentElements>().YesClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.cnd") && Contacts().Select(c => c.UserName).SequenceEqual(new[] { "Ann" })));
			Assert.Single(server.State["contacts"].AsArray());

			Contacts()[0].MoreBtnClick(); // Ann, in no alliance
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && GameRun.Find<UserInfoControl>() != null
				&& GameRun.Find<UserInfoControl>().Alliance == Language.Bookmarks_Dialog.ThereIsNot));
		}
	}

	private static ContactsItem[] Contacts()
	{
		// No rows while a panel is opening, so a half-built list is never read; Items works the
		// same way.
		var panel = PanelManager.Instance.IsPanelOpening ? null : GameRun.Panel<MailPanel>();
		return panel == null ? new ContactsItem[0] : panel.GetChilds<ContactsItem>(true).ToArray();
	}

	private static BlackListItemControl[] Items()
	{
		var panel = PanelManager.Instance.IsPanelOpening ? null : GameRun.Panel<BlackListPanel>();
		return panel == null ? new BlackListItemControl[0] : panel.GetChilds<BlackListItemControl>(true).ToArray();
	}

	/// <summary>
	/// Builds PanelData holding one entry, the form OpenPanel takes.
	/// </summary>
	private static PanelData Data(string key, object value)
	{
		var data = new PanelData();
		data.Set(key, value);
		return data;
	}
}
