using System.Linq;
using Assets.Scripts.Prefabs.UI.MailSystem.Related.OldReport.MailSystem.ReportMail.ReportDetails;
using ServerStandIn;
using Xunit;

// The mail (private dialogs, reports) against the server stand-in.
[Collection("Engine")]
public class MailTests
{
	/// <summary>
	/// An unread ("u": true) private dialog with uid 42, Bjorn, holding two messages in time order.
	/// Its "gid" of 1 puts it on the first mail tab, where the tests find it as a
	/// PrivateMailListItem.
	/// </summary>
	private const string Dialog = @"{""mkk"": ""d1"", ""gid"": 1, ""tid"": 0, ""u"": true, ""tm"": 1000, ""usr"": {""uid"": 42, ""fn"": ""Bjorn""},
		""msgs"": [{""s"": ""hello"", ""did"": 2, ""tm"": 900}, {""s"": ""how are you"", ""did"": 2, ""tm"": 1000}]}";

	/// <summary>
	/// A report (gid 2, found on tab 1) of Ragnar, uid 1, attacking Bjorn's location 30,40, with no
	/// bonuses or units on either side. Other tests derive variants with Replace on exact
	/// substrings such as the "mkk", "bid", "tm" and "atc" fragments, so those fragments must keep
	/// their spacing or the Replace silently changes nothing.
	/// </summary>
	private const string Report = @"{""mkk"": ""r1"", ""gid"": 2, ""tid"": 0, ""u"": true, ""tm"": 1100, ""bid"": 9, ""rid"": 0, ""rnf"": [], ""ats"": [],
		""lcn"": {""lx"": 30, ""ly"": 40, ""kid"": 1}, ""atc"": {""bns"": [], ""unt"": [], ""usr"": {""uid"": 1, ""fn"": ""Ragnar"", ""aln"": {""aid"": 0}, ""lcn"": {""lx"": 10, ""ly"": 20, ""kid"": 1}}},
		""def"": {""bns"": [], ""unt"": [], ""usr"": {""uid"": 42, ""fn"": ""Bjorn"", ""aln"": {""aid"": 0}, ""lcn"": {""lx"": 30, ""ly"": 40, ""kid"": 1}}}}";

	[Fact]
	public void DialogReadAndAnsweredReportOpenedAndDeleted()
	{
		using (var server = GameRun.StartInCity(GameRun.State(@"""mails"": [" + Dialog + ", " + Report + "]")))
		{
			// Recording starts before any action, so the later act.mls line is among the captured
			// lines.
			var sent = Record(server);
			PanelManager.OpenMails();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<PrivateMailListItem>() != null));
			var item = GameRun.Find<PrivateMailListItem>();
			Assert.Equal("Bjorn", item.Nickname);
			Assert.True(item.Unread);

			item.Click();
			// The messages load after the click, so the test polls until both are shown rather
			// than reading them at once.
			Assert.True(GameRun.RunUntil(() => Messages().Length == 2));
			Assert.Equal(new[] { "hello", "how are you" }, Messages());

			var input = GameRun.Find<MailInputFieldControl>();
			input.CurrentText = "hi";
			input.SendClicked();
			Assert.True(GameRun.RunUntil(() => Messages().Length == 3));
			// The captured lines are joined so a single Contains can search all of them. The
			// request carries the dialog partner's uid 42 taken from the dialog, an empty "t" and
			// the typed text.
			Assert.Contains(@"""e"":""act.mls"",""uid"":42,""t"":"""",""m"":""hi""", string.Join("\n", sent));
			Assert.Equal("hi", Messages()[2]);

			PanelManager.Back();
			// The tab buttons are zero-based: 1 is reports, 2 system mail, 3 contacts.
			GameRun.Find<Tabs>().GetChilds<TabButton>()[1].Click();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ReportMailListItem>() != null));
			var report = GameRun.Find<ReportMailListItem>();
			Assert.Contains(Language.Mail_Dialog.SuccessfulAttack, report.Nickname);
			report.Click();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ReportMailShortInfo>() != null));
			// Opening a report's detail sends act.obm2.
			Assert.Contains("act.obm2", server.Received);

			GameRun.Find<ReportMailNavigationBlock>().RemoveClick();
			// Removing the only report sends act.mld. The list then shows its empty NoBlock.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.mld") && GameRun.Find<NoBlock>() != null));
			Assert.DoesNotContain(server.State["mails"].AsArray(), m => (string)m["mkk"] == "r1");
		}
	}

	[Fact]
	public void BlankMessageIsNotSent()
	{
		using (var server = GameRun.StartInCity(GameRun.State(@"""mails"": [" + Dialog + "]")))
		{
			PanelManager.OpenMails();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<PrivateMailListItem>() != null));
			GameRun.Find<PrivateMailListItem>().Click();
			Assert.True(GameRun.RunUntil(() => Messages().Length == 2));

			var input = GameRun.Find<MailInputFieldControl>();
			input.CurrentText = "   ";
			input.SendClicked();
			// The wait gives a request, if one were sent, time to arrive before its absence is
			// checked.
			GameRun.Wait();
			Assert.DoesNotContain("act.mls", server.Received);
			Assert.Equal(2, Messages().Length);
		}
	}

	/// <summary>
	/// Each dialog n has "tm" 1000+n, so P21 is the newest. Only P21 holds more than one message:
	/// m1 to m12 with "tm" 1 to 12.
	/// </summary>
	[Fact]
	public void PagesComeNewestFirstAndLoadMoreAddsTheOlder()
	{
		// 21 dialogs, the newest (P21) with 12 messages: the list and the dialog open on their newest page
		string dialogs = string.Join(", ", Enumerable.Range(1, 21).Select(n => @"{""mkk"": ""d" + n + @""", ""gid"": 1, ""tid"": 0, ""u"": true, ""tm"": " + (1000 + n)
			+ @", ""usr"": {""uid"": " + (100 + n) + @", ""fn"": ""P" + n + @"""}, ""msgs"": [" + string.Join(", ", Enumerable.Range(1, n == 21 ? 12 : 1)
			.Select(k => @"{""s"": ""m" + k + @""", ""did"": 2, ""tm"": " + k + "}")) + "]}"));
		using (var server = GameRun.StartInCity(GameRun.State(@"""mails"": [" + dialogs + "]")))
		{
			PanelManager.OpenMails();
			// The first page holds 20 dialogs, newest first. Load more adds the one remaining, P1,
			// at the end.
			Assert.True(GameRun.RunUntil(() => Dialogs().Length == 20));
			Assert.Equal("P21", Dialogs()[0].Nickname);
			GameRun.Find<MailLoadMore>().Click();
			Assert.True(GameRun.RunUntil(() => Dialogs().Length == 21));
			Assert.Equal("P1", Dialogs()[20].Nickname);

			Dialogs()[0].Click();
			// A dialog opens on its newest 10 messages in oldest-to-newest order, m3 to m12, so
			// index 9 is m12. Load more prepends m1 and m2, giving all 12 in order.
			Assert.True(GameRun.RunUntil(() => Messages().Length == 10));
			Assert.Equal("m12", Messages()[9]);
			GameRun.Find<MailLoadMore>().Click();
			Assert.True(GameRun.RunUntil(() => Messages().Length == 12));
			Assert.Equal(Enumerable.Range(1, 12).Select(k => "m" + k), Messages());
		}
	}

	/// <summary>
	/// A system mail (gid 3, tab 2) with sid 38, a title in "t" and an empty JSON object as its
	/// "ms" payload.
	/// </summary>
	private const string Admin = @"{""mkk"": ""s1"", ""gid"": 3, ""tid"": 1, ""sid"": 38, ""u"": true, ""tm"": 1200, ""t"": ""Maintenance tonight"", ""ms"": ""{}""}";

	[Fact]
	public void SystemTabShowsAnAdminMessageAndContactsTabTheContacts()
	{
		using (var server = GameRun.StartInCity(GameRun.State(@"""contacts"": [{""uid"": 42, ""n"": ""Bjorn"", ""d"": """", ""ph"": """"}], ""mails"": [" + Admin + "]")))
		{
			PanelManager.OpenMails();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<NoBlock>() != null));
			GameRun.Find<Tabs>().GetChilds<TabButton>()[2].Click();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SystemMailListItem>() != null));
			var item = GameRun.Find<SystemMailListItem>();
			Assert.Equal("Maintenance tonight", item.LastMessage);
			item.Click();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SystemMailDialog>() != null && server.Received.Contains("act.mlr")));
			// Opening the system mail sends act.mlr, and the server's copy turns read.
			Assert.Equal("false", server.State["mails"][0]["u"].ToJsonString());

			PanelManager.Back();
			GameRun.Find<Tabs>().GetChilds<TabButton>()[3].Click();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ContactsItem>() != null));
			// No connection error dialog means no request failed along the way.
			Assert.False(ConnectionErrorDialog.IsExist);
		}
	}

	[Fact]
	public void AnAllianceMailWithNoAllianceIsListedAndARewardMailWithNoPresentsOpens()
	{
		// The first variant keeps the admin mail's key but switches sid to 46 and puts a user,
		// Leif, inside the escaped "ms" JSON. The second gets its own key, sid 89 and an older
		// time of 1100, which places it second, so Last() opens it.
		string joined = Admin.Replace(@"""sid"": 38", @"""sid"": 46").Replace(@"""ms"": ""{}""", @"""ms"": ""{\""usr\"": {\""uid\"": 9, \""fn\"": \""Leif\""}}""");
		string reward = Admin.Replace(@"""mkk"": ""s1""", @"""mkk"": ""s2""").Replace(@"""sid"": 38", @"""sid"": 89").Replace(@"""tm"": 1200", @"""tm"": 1100");
		using (var server = GameRun.StartInCity(GameRun.State(@"""mails"": [" + joined + ", " + reward + "]")))
		{
			PanelManager.OpenMails();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<NoBlock>() != null));
			GameRun.Find<Tabs>().GetChilds<TabButton>()[2].Click();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SystemMailContent>()?.GetChilds<SystemMailListItem>(true).Count() == 2));
			GameRun.Find<SystemMailContent>().GetChilds<SystemMailListItem>(true).Last().Click();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SystemMailDialog>()?.GetChilds<InfoSystemMailControl>(true).Any() == true));
			Assert.False(ConnectionErrorDialog.IsExist);
		}
	}

	[Fact]
	public void SpyReportDetailsShownAndTheGroupMarkedReadAndDeleted()
	{
		// The spy variant differs from Report only in key, "bid" 10 and the newer time 1150. It
		// therefore lists first and is captioned as a successful espionage.
		string spy = Report.Replace(@"""mkk"": ""r1""", @"""mkk"": ""r2""").Replace(@"""bid"": 9", @"""bid"": 10").Replace(@"""tm"": 1100", @"""tm"": 1150");
		using (var server = GameRun.StartInCity(GameRun.State(@"""mails"": [" + Report + ", " + spy + "]")))
		{
			PanelManager.OpenMails();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<NoBlock>() != null));
			GameRun.Find<Tabs>().GetChilds<TabButton>()[1].Click();
			Assert.True(GameRun.RunUntil(() => Reports().Length == 2));
			Assert.Contains(Language.Mail_Dialog.SuccessfulEspionage, Reports()[0].Nickname);
			Reports()[0].Click();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ReportMailDetails>() != null));
			GameRun.Find<ReportMailDetails>().ToggleDetails();
			// The details block has no height until ToggleDetails expands it. The toggle's text
			// then switches to the hide caption.
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ReportMailDetailsInformation>().UIWidget.height > 0));
			Assert.Equal(Language.ReportsMoreDetailed_Dialogs.HideMoreDetailedInformation, GameRun.Find<ReportMailDetails>().Text);

			PanelManager.Back();
			var control = GameRun.Find<ReportMailContent>().GetChilds<MailControlBlock>(true).First();
			// One report is checked by hand before Check all. Mark read must then clear "u" on
			// every mail on the server, and Remove must empty both the server's list and the UI.
			Reports()[1].CheckClick();
			control.CheckAllClick();
			control.MarkReadClick();
			Assert.True(GameRun.RunUntil(() => server.State["mails"].AsArray().All(m => !(bool)m["u"])));
			control.RemoveClick();
			Assert.True(GameRun.RunUntil(() => server.State["mails"].AsArray().Count == 0 && Reports().Length == 0));
			Assert.False(ConnectionErrorDialog.IsExist);
		}
	}

	[Fact]
	public void AFirstLetterToAPlayerFromHisChatCardAppearsInTheConversation()
	{
		// The statistics hold one zero entry for each StatisticType value. Distinct drops repeats
		// where two enum names share a value, and the player Ann, uid 7, has a location in kingdom
		// 1.
		string state = @"""chat"": [{""rid"": 1, ""uid"": 7, ""fn"": ""Ann"", ""m"": ""hello"", ""t"": 1000, ""kid"": 1}], ""kingdoms"": [{""kid"": 1, ""x"": 0, ""y"": 0}],
			""statistics"": [{""uid"": 7, ""stt"": [" + string.Join(", ", System.Enum.GetValues(typeof(Braredex.Vikings.Server.API.StatisticType)).Cast<int>().Distinct().Select(sid => @"{""sid"": " + sid + @", ""c"": 0}"))
			+ @"]}], ""players"": [{""uid"": 7, ""fn"": ""Ann"", ""lcn"": {""lx"": 5, ""ly"": 6, ""kid"": 1}}]";
		using (var server = GameRun.StartInCity(GameRun.State(state)))
		{
			PanelManager.Instance.OpenPanel(typeof(ChatPanel), null);
			// The chat must have rendered a message and finished opening before its sender's name
			// can be tapped.
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonChatTab>()?.GetChilds<BaseMessage>(true).Any() == true && !PanelManager.Instance.IsPanelOpening));
			GameRun.Wait();
			GameRun.Find<CommonChatTab>().GetChilds<BaseMessage>(true).First().NameClick();
			// The player card requests the player's statistics with act.stt.
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<ChatPlayerDialog>() != null && server.Received.Contains("act.stt")));
			GameRun.Wait();
			GameRun.Find<ChatPlayerInformationBlock>().SendMessage();
			// Sending a message from the card opens the player panel, which sends act.mps and
			// shows the mail input.
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<EnemyPlayerPanel>() != null && server.Received.Contains("act.mps") && GameRun.Find<MailInputFieldControl>() != null));
			var input = GameRun.Find<MailInputFieldControl>();
			input.CurrentText = "hi Ann";
			input.SendClicked();
			Assert.True(GameRun.RunUntil(() => Messages().SequenceEqual(new[] { "hi Ann" })));
			// The first letter creates a new mail on the server addressed to uid 7.
			Assert.Equal("7", server.State["mails"][0]["usr"]["uid"].ToJsonString());
			Assert.False(ConnectionErrorDialog.IsExist);
		}
	}

	[Fact]
	public void ABattleReportCountsTheLossesBesideAKindWithNoWarriors()
	{
		// Ragnar's attack: 5 of 10 warriors of the first kind lost; the second kind listed with none.
		string report = Report.Replace(@"""atc"": {""bns"": [], ""unt"": []", @"""atc"": {""bns"": [], ""unt"": [{""uid"": 1, ""t"": 10, ""d"": 5}, {""uid"": 2, ""t"": 0, ""d"": 0}]");
		// The lost text must not be the no-losses caption and must mention the 10 from the first
		// unit entry. The second entry, with zeros, must not suppress it.
		using (var server = GameRun.StartInCity(GameRun.State(@"""mails"": [" + report + "]")))
		{
			PanelManager.OpenMails();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<NoBlock>() != null));
			GameRun.Find<Tabs>().GetChilds<TabButton>()[1].Click();
			Assert.True(GameRun.RunUntil(() => Reports().Length == 1));
			Reports()[0].Click();
			ReportMailUserUnitsBattle units = null;
			Assert.True(GameRun.RunUntil(() => (units = GameRun.Find<ReportMailUserUnitsBattle>()) != null && units.LostText != null));
			Assert.NotEqual(Language.ReportsMoreDetailed_Dialogs.NoLosses, units.LostText);
			Assert.Contains("10", units.LostText);
		}
	}

	/// <summary>
	/// Returns an empty array while the report list is absent, so it can be polled from RunUntil.
	/// </summary>
	private static ReportMailListItem[] Reports()
	{
		return GameRun.Find<ReportMailContent>()?.GetChilds<ReportMailListItem>(true).ToArray() ?? new ReportMailListItem[0];
	}

	private static PrivateMailListItem[] Dialogs()
	{
		// Dialogs are read from the DynamicPanel, the mail list panel in these tests.
		return GameRun.Panel<DynamicPanel>()?.GetChilds<PrivateMailListItem>(true).ToArray() ?? new PrivateMailListItem[0];
	}

	/// <summary>The commands the server receives from now on, as their JSON text.</summary>
	private static System.Collections.Generic.List<string> Record(GameServer server)
	{
		var sent = new System.Collections.Generic.List<string>();
		// Substring(5) drops the "recv " prefix, leaving the command's JSON text. Lines not
		// starting with "recv " are ignored.
		server.Log += line => { lock (sent) if (line.StartsWith("recv ")) sent.Add(line.Substring(5)); };
		return sent;
	}

	private static string[] Messages()
	{
		// Message texts come in the list's display order, oldest first.
		return GameRun.Find<PrivateMailMessageList>()?.GetChilds<MailMessageBlock>(true).Select(m => m.Message).ToArray() ?? new string[0];
	}
}
