using System.Collections.Generic;
using System.Linq;
using Xunit;

// Joining or creating an alliance, from AlliancePanel without an alliance.
[Collection("Engine")]
public class AllianceJoinTests
{
	/// <summary>
	/// A JSON fragment, without braces, that GameRun.State places in the state; Invitation and a
	/// mail fragment can follow it. Each alliance's only member is its leader, with rid 5.
	/// </summary>
	private const string Alliances = @"""alliances"": [
		{""aid"": 1, ""n"": ""Wolves"", ""t"": ""WLF"", ""g"": ""0;0;0;0"", ""l"": ""en"", ""sid"": 0, ""mm"": 50, ""pwr"": 500, ""ldr"": {""uid"": 7, ""fn"": ""Ulf"", ""lcn"": {""lx"": 1, ""ly"": 1, ""kid"": 1}},
		 ""mmb"": [{""uid"": 7, ""fn"": ""Ulf"", ""rid"": 5}]},
		{""aid"": 2, ""n"": ""Bears"", ""t"": ""BRS"", ""g"": ""0;0;0;0"", ""l"": ""en"", ""sid"": 1, ""mm"": 50, ""pwr"": 900, ""ldr"": {""uid"": 8, ""fn"": ""Bjorn"", ""lcn"": {""lx"": 2, ""ly"": 2, ""kid"": 1}},
		 ""mmb"": [{""uid"": 8, ""fn"": ""Bjorn"", ""rid"": 5}]}]";

	[Fact]
	public void SearchRequestCancelAndCreate()
	{
		// Disposing the server at the end of the using block stops it before the next test starts.
		using (var server = Start(GameRun.State(Alliances)))
		{
			PanelManager.Instance.OpenPanel(typeof(AlliancePanel));
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<AlliancePanel>() != null));
			Tap(1);
			// Waiting for Idle as well as for both rows makes sure the click below reaches its
			// control and the server.
			Assert.True(GameRun.RunUntil(() => Items<AllianceSearchItemControl>().Count == 2 && Idle()));
			var items = Items<AllianceSearchItemControl>();
			// The search lists [BRS] Bears first, so items[0] is Bears and the request below goes
			// to aid 2.
			Assert.Equal(new[] { "[BRS] Bears", "[WLF] Wolves" }, items.Select(i => i.Name));

			items[0].SendMemberRequestClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.asr")));
			// Once act.asr has been sent, the same item no longer offers a second request.
			Assert.False(items[0].SendRequestIsEnabled);

			Tap(2);
			// The requests tab holds an inner TabControl; its button 1 lists the request just sent
			// to Bears.
			GameRun.Find<RequestsTabControl>().GetChilds<TabControl>(true).First().GetTabButton(1).Click();
			Assert.True(GameRun.RunUntil(() => Items<AllianceRequestItemControl>().Count == 1));
			Items<AllianceRequestItemControl>()[0].CancelIncomingButtonClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<AllianceCancelRequestByUserDialogContent>() != null));
			GameRun.Find<AllianceCancelRequestByUserDialogContent>().RemoveRequestButtonClick();
			// Confirming the cancel sends act.ran, and AlliancePanel must still be open
			// afterwards.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.ran") && GameRun.Panel<AlliancePanel>() != null));

			Tap(0);
			var form = GameRun.Find<CreateAllianceMenuControl>();
			// The form's Gerb (crest) only becomes set after a while, so the test waits for it
			// before filling in name and tag.
			Assert.True(GameRun.RunUntil(() => !string.IsNullOrEmpty(form.Gerb)));
			form.AllyName = "Ravens";
			form.AllyTag = "RVN";
			GameRun.Find<CreateAllianceConfirmBlock>().CreateButtonClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.acr") && CoreBase.Game.User.Alliance != null
				&& GameRun.Find<MyAllianceTabControl>() != null));
			// Creating sends exactly these three act.ac* commands, in this order.
			Assert.Equal(new[] { "act.acn", "act.act", "act.acr" }, server.Received.Where(e => e.StartsWith("act.ac")));
			Assert.Equal("Ravens", CoreBase.Game.User.Alliance.Name);
			// mmb.add makes the creator leader after aln.add built the panel: the open panel gains Management
			Assert.True(GameRun.RunUntil(() => GameRun.Find<TabControl>().GetTab(2) is AllianceManagementTabControl));
		}
	}

	/// <summary>
	/// The Bears' item is hidden before the request is sent, so the item must learn about the
	/// request when it is shown again, not while it is visible.
	/// </summary>
	[Fact]
	public void ARequestSentWhileItsItemIsOutOfSightBlocksItWhenShownAgain()
	{
		using (var server = Start(GameRun.State(Alliances)))
		{
			PanelManager.Instance.OpenPanel(typeof(AlliancePanel));
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<AlliancePanel>() != null));
			Tap(1);
			Assert.True(GameRun.RunUntil(() => Items<AllianceSearchItemControl>().Count == 2 && Idle()));
			// the Bears' item scrolled out of sight; the request sent from its alliance's info
			var bears = Items<AllianceSearchItemControlContainer>().Single(c => c.GetChilds<AllianceSearchItemControl>()[0].Name == "[BRS] Bears");
			bears.Disable();
			// Sends the request to aid 2 through the client's server API directly, bypassing the
			// item's button.
			CoreBase.Server.Alliance.SendRequestToAlliance(2, Language.Types_Of_System_Messages.Message[13]);
			// The server's requests array gaining its single entry proves the request arrived
			// before the item is re-enabled.
			Assert.True(GameRun.RunUntil(() => server.State["requests"].AsArray().Count == 1 && Idle()));
			GameRun.Wait(0.3);
			bears.Enable();
			Assert.True(bears.GetChilds<AllianceSearchItemControl>().Single().SendRequestIsBlocked);
		}
	}

	/// <summary>
	/// Starts with a comma so it can follow Alliances in the state. It holds one request, key "i1",
	/// of tp 5, from uid 7, the Wolves' leader.
	/// </summary>
	private const string Invitation = @", ""requests"": [{""mkk"": ""i1"", ""tp"": 5, ""tm"": 1, ""usr"": {""uid"": 7, ""fn"": ""Ulf"", ""lcn"": {""kid"": 1},
			""aln"": {""aid"": 1, ""n"": ""Wolves"", ""t"": ""WLF"", ""g"": ""0;0;0;0"", ""l"": ""en""}}}]";

	[Fact]
	public void AcceptingAnInvitationJoins()
	{
		// Accepting sends act.rac. The user then has the Wolves as alliance and the panel switches
		// to MyAllianceTabControl.
		using (var server = Start(GameRun.State(Alliances + Invitation)))
		{
			PanelManager.Instance.OpenPanel(typeof(AlliancePanel));
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<AlliancePanel>() != null && Idle()));
			Tap(2);
			Assert.True(GameRun.RunUntil(() => Items<AllianceRequestItemControl>().Count == 1 && Idle()));
			Items<AllianceRequestItemControl>()[0].AcceptBtnClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.rac") && CoreBase.Game.User.Alliance != null
				&& GameRun.Find<MyAllianceTabControl>() != null));
			Assert.Equal("Wolves", CoreBase.Game.User.Alliance.Name);
		}
	}

	[Fact]
	public void AnInvitationMailIsDeclined()
	{
		// the invitation's system mail (type 88, ClanLeave: AcceptSystemMailControl answers it) names the request and the clan in "ms"
		var mail = @", ""mails"": [{""mkk"": ""s1"", ""gid"": 3, ""tid"": 1, ""u"": true, ""tm"": 1000, ""sid"": 88, ""t"": """",
			""ms"": ""{\""mkk\"": \""i1\"", \""aln\"": {\""aid\"": 1, \""n\"": \""Wolves\"", \""t\"": \""WLF\"", \""g\"": \""0;0;0;0\"", \""l\"": \""en\""}}""}]";
		// The state needs both Invitation and the mail, because the mail's "ms" refers to request
		// "i1".
		using (var server = Start(GameRun.State(Alliances + Invitation + mail)))
		{
			PanelManager.OpenMails();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Tabs>() != null && Idle()));
			// Tab button 2 of the mail panel lists the system mails.
			GameRun.Find<Tabs>().GetChilds<TabButton>()[2].Click();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SystemMailListItem>() != null));
			GameRun.Find<SystemMailListItem>().Click();
			// DeclineEnabled turning true is the sign that the control has read the mail and can
			// answer it.
			Assert.True(GameRun.RunUntil(() => GameRun.Find<AcceptSystemMailControl>() != null && GameRun.Find<AcceptSystemMailControl>().DeclineEnabled));
			GameRun.Find<AcceptSystemMailControl>().DeclineClick();
			// Declining sends act.rbc and removes "i1" from the server; the player still has no
			// alliance.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.rbc") && server.State["requests"].AsArray().Count == 0));
			Assert.Null(CoreBase.Game.User.Alliance);
		}
	}

	[Fact]
	public void WrongTagAlertsAndShortSearchSendsNothing()
	{
		using (var server = Start(GameRun.State(Alliances)))
		{
			PanelManager.Instance.OpenPanel(typeof(AlliancePanel));
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CreateAllianceMenuControl>() != null && Idle()));
			var form = GameRun.Find<CreateAllianceMenuControl>();
			var create = GameRun.Find<CreateAllianceConfirmBlock>();
			Assert.True(GameRun.RunUntil(() => !string.IsNullOrEmpty(form.Gerb)));
			form.AllyName = "Ravens";
			// "AB" is too short and "RAVENS" too long, and both get the at-least-3-symbols
			// message; "R N" contains a space and gets the invalid-symbol message (see the
			// assertion below).
			foreach (var wrong in new[] { "AB", "R N", "RAVENS" })
			{
				form.AllyTag = wrong;
				create.CreateButtonClick();
				Assert.True(GameRun.RunUntil(() => PanelManager.Instance.ActivePanel is AlertDialog));
				Assert.Equal(wrong == "R N" ? Language.Message.YouEnteredInvalidSymbol : Language.Message.YouHaveToEnterAtLeast3Symbols,
					PanelManager.Instance.ActivePanel.Data.Get<string>("text"));
				// Back closes the alert and returns to AlliancePanel before the next tag is tried.
				PanelManager.Back();
				Assert.True(GameRun.RunUntil(() => GameRun.Panel<AlliancePanel>() != null));
			}

			Tap(1);
			Assert.True(GameRun.RunUntil(() => Items<AllianceSearchItemControl>().Count == 2 && Idle()));
			var search = GameRun.Find<AllianceSearchControl>();
			search.AllyName = "be";
			// A two-letter name fails inside the control: the colour-marked message appears and
			// the list is cleared without any server command.
			search.SearchClick();
			Assert.Equal("[fffaad]" + Language.Message.YouHaveToEnterAtLeast3Symbols + "[-]", search.InfoTitle);
			Assert.Empty(Items<AllianceSearchItemControl>());
			search.AllyName = "bea";
			search.SearchClick();
			Assert.True(GameRun.RunUntil(() => Items<AllianceSearchItemControl>().Count == 1 && Idle()));
			Assert.Equal("[BRS] Bears", Items<AllianceSearchItemControl>()[0].Name);
			// Only the search tab's act.all and the three-letter act.als went out, so neither the
			// bad tags nor "be" sent anything.
			Assert.Equal(new[] { "act.all", "act.als" }, server.Received.Where(e => e.StartsWith("act.a")));
		}
	}

	/// <summary>The start, after closing what an earlier run left open (its error dialog).</summary>
	private static ServerStandIn.GameServer Start(string state)
	{
		// PanelManager.Instance is null before the first start, and then there is nothing to
		// close.
		if (PanelManager.Instance != null)
			PanelManager.CloseAll();
		return GameRun.StartInCity(state);
	}

	/// <summary>No command waits for its reply and no panel opens: a tap now reaches its control and the server.</summary>
	private static bool Idle()
	{
		return !Server.BasePlugin.IsWaitCommand && !PanelManager.Instance.IsPanelOpening;
	}

	private static void Tap(int tab)
	{
		// Tab indices as used here: 0 is the create form, 1 the search, 2 the requests.
		GameRun.Find<TabControl>().GetTabButton(tab).Click();
	}

	private static List<T> Items<T>() where T : DynamicControl
	{
		// Searches every descendant of AlliancePanel, so the panel must be open when this is
		// called.
		return GameRun.Panel<AlliancePanel>().GetChilds<T>(true).ToList();
	}
}
