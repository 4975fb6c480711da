using System.Linq;
using ServerStandIn;
using Xunit;

// J13: the mail (private dialogs, reports) against the server stand-in.
[Collection("Engine")]
public class J13MailTests
{
	private const string Dialog = @"{""mkk"": ""d1"", ""gid"": 1, ""tid"": 0, ""u"": true, ""tm"": 1000, ""usr"": {""uid"": 42, ""fn"": ""Bjorn""},
		""msgs"": [{""s"": ""hello"", ""did"": 2, ""tm"": 900}, {""s"": ""how are you"", ""did"": 2, ""tm"": 1000}]}";

	private const string Report = @"{""mkk"": ""r1"", ""gid"": 2, ""tid"": 0, ""u"": true, ""tm"": 1100, ""bid"": 9, ""rid"": 0, ""rnf"": [], ""ats"": [],
		""lcn"": {""lx"": 30, ""ly"": 40, ""kid"": 1}, ""atc"": {""bns"": [], ""unt"": [], ""usr"": {""uid"": 1, ""fn"": ""Ragnar"", ""aln"": {""aid"": 0}, ""lcn"": {""lx"": 10, ""ly"": 20, ""kid"": 1}}},
		""def"": {""bns"": [], ""unt"": [], ""usr"": {""uid"": 42, ""fn"": ""Bjorn"", ""aln"": {""aid"": 0}, ""lcn"": {""lx"": 30, ""ly"": 40, ""kid"": 1}}}}";

	[Fact]
	public void DialogReadAndAnsweredReportOpenedAndDeleted()
	{
		using (var server = GameRun.StartInCity(GameRun.State(@"""mails"": [" + Dialog + ", " + Report + "]")))
		{
			var sent = Record(server);
			PanelManager.OpenMails();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<PrivateMailListItem>() != null));
			var item = GameRun.Find<PrivateMailListItem>();
			Assert.Equal("Bjorn", item.Nickname);
			Assert.True(item.Unread);

			item.Click();
			Assert.True(GameRun.RunUntil(() => Messages().Length == 2));
			Assert.Equal(new[] { "hello", "how are you" }, Messages());

			var input = GameRun.Find<MailInputFieldControl>();
			input.CurrentText = "hi";
			input.SendClicked();
			Assert.True(GameRun.RunUntil(() => Messages().Length == 3));
			Assert.Contains(@"""e"":""act.mls"",""uid"":42,""t"":"""",""m"":""hi""", string.Join("\n", sent));
			Assert.Equal("hi", Messages()[2]);

			PanelManager.Back();
			GameRun.Find<Tabs>().GetChilds<TabButton>()[1].Click();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ReportMailListItem>() != null));
			var report = GameRun.Find<ReportMailListItem>();
			Assert.Contains(Language.Mail_Dialog.SuccessfulAttack, report.Nickname);
			report.Click();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ReportMailShortInfo>() != null));
			Assert.Contains("act.obm2", server.Received);

			GameRun.Find<ReportMailNavigationBlock>().RemoveClick();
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
			GameRun.Wait();
			Assert.DoesNotContain("act.mls", server.Received);
			Assert.Equal(2, Messages().Length);
		}
	}

	/// <summary>The commands the server receives from now on, as their JSON text.</summary>
	private static System.Collections.Generic.List<string> Record(GameServer server)
	{
		var sent = new System.Collections.Generic.List<string>();
		server.Log += line => { lock (sent) if (line.StartsWith("recv ")) sent.Add(line.Substring(5)); };
		return sent;
	}

	private static string[] Messages()
	{
		return GameRun.Find<PrivateMailMessageList>()?.GetChilds<MailMessageBlock>(true).Select(m => m.Message).ToArray() ?? new string[0];
	}
}
