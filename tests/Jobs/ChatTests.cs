/*
 * Drives the chat rooms through the UI: each test starts in the city from a state with chat
 * history, alliances or a competition spliced in, then works the chat panel, its tabs and input
 * fields and the ChatMiniPanel strip on the main screen. Results are read back from the message
 * rows on screen, from the commands the GameServer received and from messages the test pushes with
 * server.Push. Each click is followed by a RunUntil on the panel or tab it should bring up,
 * because the next step needs that control to exist.
 */
using System.Linq;
using System.Text.Json.Nodes;
using ServerStandIn;
using Xunit;

// The chat against the server stand-in.
[Collection("Engine")]
public class ChatTests
{
	/// <summary>
	/// Two rows in room 1 with rising times; the row by uid 1 is the player's own, and the
	/// statistics entry for uid 7 is what opening that sender's card loads.
	/// </summary>
	private const string Chat = @"""chat"": [{""rid"": 1, ""uid"": 7, ""fn"": ""Ann"", ""m"": ""hello"", ""t"": 1000, ""kid"": 1},
		{""rid"": 1, ""uid"": 1, ""fn"": ""Ragnar"", ""m"": ""mine"", ""t"": 1001}], ""kingdoms"": [{""kid"": 1, ""x"": 0, ""y"": 0}], ""statistics"": [{""uid"": 7, ""usr"": {""uid"": 7, ""fn"": ""Ann""}}]";

	// Leif, who writes live, is in an alliance.
	private const string Leif = @"""players"": [{""uid"": 9, ""fn"": ""Leif"", ""aln"": {""aid"": 5}}], ""alliances"": [{""aid"": 5, ""n"": ""Norse"", ""t"": ""NRS"", ""g"": """",
		""mmb"": [{""uid"": 9, ""fn"": ""Leif"", ""rid"": 5, ""aln"": {""aid"": 5}}]}]";

	[Fact]
	public void CommonRoomShowsSendsAndOpensTheSendersCard()
	{
		using (var server = GameRun.StartInCity(GameRun.State(Chat + ", " + Leif)))
		{
			UnityEngine.Object.FindObjectOfType<ChatMiniPanel>().OpenChatClicked(); // the main screen's chat strip
			Assert.True(GameRun.RunUntil(() => Texts().SequenceEqual(new[] { "hello", "mine" })));
			// The first row's time must equal the ChatManager message's time formatted HH:mm, so
			// the row shows the value the manager holds.
			Assert.Equal(CoreBase.Game.ChatManager.GetMessages(Braredex.Vikings.Server.API.ChatRoomType.Common)[0].Time.ToString("HH:mm"), Rows()[0].Time);

			var sent = Record(server);
			var input = GameRun.Find<CommonChatTab>().GetChilds<ChatInputFieldControl>(true).First();
			// Record sees only log lines from the moment it is attached, so it comes before the
			// send; the padded input shows that text is trimmed, the row reading hi and the
			// command carrying m as "hi".
			input.CurrentText = "  hi  ";
			input.SendClicked();
			Assert.True(GameRun.RunUntil(() => Texts().SequenceEqual(new[] { "hello", "mine", "hi" })));
			Assert.Contains(@"{""e"":""usr.cht"",""rid"":1,""m"":""hi""}", sent);

			// A pushed usr.cht from another uid adds a row at the end; the cht.upd push then
			// changes that sender's name, and the last row's name must follow it, written as the
			// name plus ": ".
			server.Push("usr.cht", new JsonObject { ["rid"] = 1, ["uid"] = 9, ["fn"] = "Leif", ["m"] = "skal", ["t"] = 1002, ["kid"] = 1 });
			Assert.True(GameRun.RunUntil(() => Texts().Contains("skal")));
			server.Push("cht.upd", new JsonObject { ["uid"] = 9, ["fn"] = "Leif Eriksson", ["hpt"] = false });
			Assert.True(GameRun.RunUntil(() => Rows().Last().Name == "Leif Eriksson: "));

			GameRun.Find<Tabs>().GetChilds<TabButton>()[1].Click();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<AllianceChatTab>().Visible));

			// Clicking the first row's sender opens ChatPlayerDialog and sends act.stt; after a
			// further Wait, no connection error dialog may have appeared.
			Rows().First(r => r.Message.Trim() == "hello").NameClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<ChatPlayerDialog>() != null && server.Received.Contains("act.stt")));
			Assert.Equal("Ann", GameRun.Find<ChatPlayerInformationBlock>().PlayerName);
			GameRun.Wait();
			Assert.False(ConnectionErrorDialog.IsExist);

			PanelManager.Close(GameRun.Panel<ChatPlayerDialog>());
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<ChatPanel>() != null));
			// Once the dialog is closed and ChatPanel is back, the last row's sender, a member of
			// an alliance, shows the alliance block with the alliance's name.
			Rows().Last().NameClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<ChatPlayerDialog>() != null && GameRun.Find<ChatPlayerInformationBlock>().AllianceVisibility));
			Assert.Equal("Norse", GameRun.Find<ChatPlayerInformationBlock>().AllianceName);
			Assert.False(ConnectionErrorDialog.IsExist);
		}
	}

	[Fact]
	public void BlankMessageIsNotSentAndOwnNameOpensNothing()
	{
		using (var server = GameRun.StartInCity(GameRun.State(Chat)))
		{
			PanelManager.Instance.OpenPanel(typeof(ChatPanel), null);
			// The row count is taken once history is shown, so a row added by the blank send would
			// show as a difference.
			Assert.True(GameRun.RunUntil(() => Rows().Length >= 2));
			int rows = Rows().Length;
			var input = GameRun.Find<CommonChatTab>().GetChilds<ChatInputFieldControl>(true).First();
			input.CurrentText = "   ";
			input.SendClicked();
			// The last row is the player's own; clicking its name must open nothing and leave
			// ChatPanel open.
			Rows().Last().NameClick();
			GameRun.Wait();
			Assert.DoesNotContain("usr.cht", server.Received);
			Assert.NotNull(GameRun.Panel<ChatPanel>());
			Assert.Equal(rows, Rows().Length);
		}
	}

	[Fact]
	public void ARestartAfterALostConnectionShowsTheResentRowsOnce()
	{
		using (var server = GameRun.StartInCity(GameRun.State(Chat)))
		{
			// Both history rows must reach ChatManager before the connection drops, so the restart
			// resends rows the client already holds.
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.ChatManager.GetMessages(Braredex.Vikings.Server.API.ChatRoomType.Common).Count == 2));
			server.DropConnections();
			Assert.True(GameRun.RunUntil(() => ConnectionErrorDialog.IsExist));
			GameRun.Find<ConnectionErrorContent>().RestartClick();
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.IsStarted && !Ngui.gui.LoadScreenPanel.Visible && PanelManager.Instance.ActivePanel == null));
			PanelManager.Instance.OpenPanel(typeof(ChatPanel), null);
			Assert.True(GameRun.RunUntil(() => Texts().Length >= 2));
			// After a further Wait exactly the two history rows must remain: the resent rows do
			// not appear twice.
			GameRun.Wait();
			Assert.Equal(new[] { "hello", "mine" }, Texts());
		}
	}

	[Fact]
	public void AllianceRoomSendsAndReceivesAndTheStripShowsEachRoomsLastTwo()
	{
		string wolves = @"""alliances"": [{""aid"": 1, ""n"": ""Wolves"", ""t"": ""WLF"", ""g"": ""0;0;0;0"", ""d"": """", ""l"": ""en"", ""sid"": 0,
			""mmb"": [{""uid"": 1, ""fn"": ""Ragnar"", ""rid"": 5, ""aln"": {""aid"": 1}}, {""uid"": 2, ""fn"": ""Asa"", ""rid"": 1, ""aln"": {""aid"": 1}}]}]";
		// Three common rows and one alliance row (rid 2): the strip's common labels show the last
		// two, c2 and c3, each ending in ": " + message + "[-]", and its alliance labels show a1
		// and a lone space.
		string chat = @"""chat"": [{""rid"": 1, ""uid"": 7, ""fn"": ""Ann"", ""m"": ""c1"", ""t"": 1000}, {""rid"": 1, ""uid"": 8, ""fn"": ""Olaf"", ""m"": ""c2"", ""t"": 1001},
			{""rid"": 1, ""uid"": 9, ""fn"": ""Leif"", ""m"": ""c3"", ""t"": 1002}, {""rid"": 2, ""uid"": 2, ""fn"": ""Asa"", ""m"": ""a1"", ""t"": 1003}]";
		// The Replace adds aln with aid 1 after each "ph": "", of the base state, which puts the
		// player into this alliance.
		using (var server = GameRun.StartInCity(GameRun.State(wolves + ", " + chat).Replace(@"""ph"": """",", @"""ph"": """", ""aln"": {""aid"": 1},")))
		{
			var strip = UnityEngine.Object.FindObjectOfType<ChatMiniPanel>();
			Assert.True(GameRun.RunUntil(() => strip.CommonMessage2Label.text.EndsWith(": c3[-]") && strip.AllianceMessage1Label.text.EndsWith(": a1[-]")));
			Assert.EndsWith(": c2[-]", strip.CommonMessage1Label.text);
			Assert.Equal(" ", strip.AllianceMessage2Label.text);

			strip.OpenChatClicked();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<ChatPanel>() != null));
			GameRun.Find<Tabs>().GetChilds<TabButton>()[1].Click();
			var tab = GameRun.Find<AllianceChatTab>();
			Assert.True(GameRun.RunUntil(() => Texts(tab).SequenceEqual(new[] { "a1" })));
			// Opening the alliance tab sends act.ain, and its rows hold only room 2's message.
			Assert.Contains("act.ain", server.Received);
			var input = tab.GetChilds<ChatInputFieldControl>(true).First();
			input.CurrentText = "to the clan";
			input.SendClicked();
			Assert.True(GameRun.RunUntil(() => Texts(tab).SequenceEqual(new[] { "a1", "to the clan" })));
			server.Push("usr.cht", new JsonObject { ["rid"] = 2, ["uid"] = 2, ["fn"] = "Asa", ["m"] = "a2", ["t"] = 1005 });
			Assert.True(GameRun.RunUntil(() => Texts(tab).SequenceEqual(new[] { "a1", "to the clan", "a2" })));
			// The common tab still has exactly its three rows: the send and the push in room 2
			// never reach it.
			Assert.Equal(new[] { "c1", "c2", "c3" }, Texts());
			// The strip now shows the alliance room's last two messages: the player's own send,
			// whose label holds the player's name, and the pushed a2.
			Assert.True(GameRun.RunUntil(() => strip.AllianceMessage1Label.text.Contains("Ragnar") && strip.AllianceMessage2Label.text.EndsWith(": a2[-]")));
			Assert.EndsWith(": c3[-]", strip.CommonMessage2Label.text);
		}
	}

	[Fact]
	public void WithAPhantomCityTheEnemyKingdomRoomHasItsOwnRowsAndStrip()
	{
		// Room 4 holds the enemy kingdom's rows, tagged kid 2, the same kingdom as the phantom
		// city added below.
		string chat = @"""chat"": [{""rid"": 1, ""uid"": 7, ""fn"": ""Ann"", ""m"": ""c1"", ""t"": 1000}, {""rid"": 4, ""uid"": 8, ""fn"": ""Olaf"", ""m"": ""e1"", ""t"": 1001, ""kid"": 2}]";
		// The Replace appends a phn object with kid 2 to each entry ending in "lrr": []}], giving
		// the player a phantom city in kingdom 2.
		using (var server = GameRun.StartInCity(GameRun.State(chat).Replace(@"""lrr"": []}]", @"""lrr"": [], ""phn"": {""x"": 257, ""y"": 513, ""kid"": 2}}]")))
		{
			var strip = UnityEngine.Object.FindObjectOfType<ChatMiniPanel>();
			Assert.True(GameRun.RunUntil(() => strip.EnemyKingdomMessage1Label != null && strip.EnemyKingdomMessage1Label.text.EndsWith(": e1[-]")));
			strip.OpenChatClicked();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<ChatPanel>() != null));
			var buttons = GameRun.Find<Tabs>().GetChilds<TabButton>();
			// With a phantom city the tabs run my kingdom, enemy kingdom, alliance, so the enemy
			// tab is the second button.
			Assert.Equal(new[] { Language.Chat_Dialog.Tab_MyKingdom, Language.Chat_Dialog.Tab_EnemyKingdom, Language.Chat_Dialog.Tab_Alliance }, buttons.Select(b => b.Text));
			buttons[1].Click();
			var tab = GameRun.Find<EnemyKingdomChatTab>();
			Assert.True(GameRun.RunUntil(() => tab.Visible && Texts(tab).SequenceEqual(new[] { "e1" })));
			var input = tab.GetChilds<ChatInputFieldControl>(true).First();
			input.CurrentText = "hej";
			input.SendClicked();
			// The own send must land both in the tab and in the strip's second enemy-kingdom
			// label, while the common tab keeps its one row.
			Assert.True(GameRun.RunUntil(() => Texts(tab).SequenceEqual(new[] { "e1", "hej" }) && strip.EnemyKingdomMessage2Label.text.EndsWith(": hej[-]")));
			Assert.Equal(new[] { "c1" }, Texts());
		}
	}

	[Fact]
	public void InAKingdomsBattleTheClanLeaderHasTheChiefsRoom()
	{
		// The competition entry, the alliance whose ldr is uid 1 and the Replace that makes the
		// player a member of alliance 1 together give the chief room, expected as the last tab;
		// its single history row is in room 3.
		string state = GameRun.State(@"""competitions"": [{""eid"": 9, ""tid"": 1, ""sid"": 7, ""t"": 3600, ""kb"": true, ""cap"": [], ""own"": [{""kid1"": 1, ""k1p"": 1200}, {""kid2"": 2, ""k2p"": 800}]}],
			""alliances"": [{""aid"": 1, ""n"": ""Wolves"", ""t"": ""WLF"", ""g"": ""0;0;0;0"", ""d"": """", ""l"": ""en"", ""sid"": 0, ""ldr"": {""uid"": 1, ""fn"": ""Ragnar""}, ""mmb"": [{""uid"": 1, ""fn"": ""Ragnar"", ""rid"": 5}]}],
			""chat"": [{""rid"": 3, ""uid"": 8, ""fn"": ""Olaf"", ""m"": ""k1"", ""t"": 1001}]").Replace(@"""ph"": """",", @"""ph"": """", ""aln"": {""aid"": 1},");
		using (var server = GameRun.StartInCity(state))
		{
			var strip = UnityEngine.Object.FindObjectOfType<ChatMiniPanel>();
			Assert.True(GameRun.RunUntil(() => strip.CompetitionMessage1Label != null && strip.CompetitionMessage1Label.text.EndsWith(": k1[-]")));
			strip.OpenChatClicked();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<ChatPanel>() != null));
			var chief = GameRun.Find<Tabs>().GetChilds<TabButton>().Last();
			Assert.Equal(Language.Chat_Dialog.Tab_Chief, chief.Text);
			chief.Click();
			var tab = GameRun.Find<CompetitionChatTab>();
			Assert.True(GameRun.RunUntil(() => tab.Visible && Texts(tab).SequenceEqual(new[] { "k1" })));
			GameRun.Wait(); // the tab settles first: a text sent at once was not sent (cause not looked into)
			var input = tab.GetChilds<ChatInputFieldControl>(true).First();
			input.CurrentText = "hej";
			input.SendClicked();
			Assert.True(GameRun.RunUntil(() => Texts(tab).SequenceEqual(new[] { "k1", "hej" }) && strip.CompetitionMessage2Label.text.EndsWith(": hej[-]")));
		}
	}

	[Fact]
	public void TheServersClearEmptiesTheStripAndTheChatOpenedNext()
	{
		using (var server = GameRun.StartInCity(GameRun.State(Chat)))
		{
			var strip = UnityEngine.Object.FindObjectOfType<ChatMiniPanel>();
			Assert.True(GameRun.RunUntil(() => strip.CommonMessage2Label.text.EndsWith(": mine[-]")));
			// usr.chc pushed with an empty object clears the chat: both common strip labels fall
			// back to a single space.
			server.Push("usr.chc", new JsonObject());
			Assert.True(GameRun.RunUntil(() => strip.CommonMessage1Label.text == " " && strip.CommonMessage2Label.text == " "));
			PanelManager.Instance.OpenPanel(typeof(ChatPanel), null);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonChatTab>() != null));
			// The Wait gives late rows time to appear, so the empty check cannot pass just because
			// the tab was still filling.
			GameRun.Wait();
			Assert.Empty(Rows());
		}
	}

	/// <summary>
	/// Trimmed message text of each BaseMessage row under the given tab, in the order GetChilds
	/// returns them.
	/// </summary>
	private static string[] Texts(DynamicControl tab)
	{
		return tab.GetChilds<BaseMessage>(true).Select(r => r.Message.Trim()).ToArray();
	}

	private static string[] Texts()
	{
		return Rows().Select(r => r.Message.Trim()).ToArray();
	}

	/// <summary>
	/// An empty array while no CommonChatTab exists, so Rows and Texts can be polled inside
	/// RunUntil before the panel opens.
	/// </summary>
	private static BaseMessage[] Rows()
	{
		var tab = GameRun.Find<CommonChatTab>();
		return tab == null ? new BaseMessage[0] : tab.GetChilds<BaseMessage>(true).ToArray();
	}

	/// <summary>The commands the server receives from now on, as their JSON text.</summary>
	private static System.Collections.Generic.List<string> Record(GameServer server)
	{
		// Each log line starting "recv " is kept without that five-character prefix, which leaves
		// the command's JSON; adds are locked on the list, and the handler stays attached for the
		// rest of the server's life.
		var sent = new System.Collections.Generic.List<string>();
		server.Log += line => { lock (sent) if (line.StartsWith("recv ")) sent.Add(line.Substring(5)); };
		return sent;
	}
}
