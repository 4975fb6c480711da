/*
 * Tests for a player who leads the alliance Wolves. Start writes "aln": {"aid": 1} into the user's
 * part of the state by replacing its "ph" field, so AlliancePanel opens with the alliance's own
 * tabs. Each test opens the panel at a tab with OpenTab, reaches dialogs through Shown (which
 * waits until nothing is opening), and reads results back through Rows, RequestRows or WallRows.
 * The commands sent are checked in server.Received by event name. Tabs: 0 is the player's
 * alliance, 1 the members, 2 management; management blocks are picked by their numeric Type.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

// The alliance's members and its management, from AlliancePanel with an alliance led by the player.
[Collection("Engine")]
public class AllianceMembersTests
{
	/// <summary>
	/// Ragnar (uid 1, rid 5) leads; Asa and Bo have rid 1. Tests edit this text with
	/// string.Replace, so the exact spacing of the replaced pieces has to stay unchanged.
	/// </summary>
	private const string Wolves = @"""alliances"": [{""aid"": 1, ""n"": ""Wolves"", ""t"": ""WLF"", ""g"": ""0;0;0;0"", ""d"": """", ""l"": ""en"", ""sid"": 0, ""mm"": 50,
		""mmb"": [{""uid"": 1, ""fn"": ""Ragnar"", ""rid"": 5, ""aln"": {""aid"": 1}, ""lcn"": {""kid"": 1}},
			{""uid"": 2, ""fn"": ""Asa"", ""rid"": 1, ""aln"": {""aid"": 1}, ""lcn"": {""kid"": 1}},
			{""uid"": 3, ""fn"": ""Bo"", ""rid"": 1, ""aln"": {""aid"": 1}, ""lcn"": {""kid"": 1}}]}]";

	/// <summary>
	/// Ends with ", " because it is spliced in after "mm": 50, inside Wolves. It holds two pending
	/// join requests, from Eir (q1) and Gorm (q2).
	/// </summary>
	private const string Requests = @"""req"": [{""mkk"": ""q1"", ""tp"": 5, ""tm"": 1, ""usr"": {""uid"": 4, ""fn"": ""Eir"", ""lcn"": {""kid"": 1}}},
		{""mkk"": ""q2"", ""tp"": 5, ""tm"": 2, ""usr"": {""uid"": 5, ""fn"": ""Gorm"", ""lcn"": {""kid"": 1}}}], ";

	/// <summary>A player outside the alliance, whose card offers the invitation.</summary>
	private static readonly string Hild = @", ""statistics"": [{""uid"": 6, ""stt"": [" + string.Join(", ", System.Enum.GetValues(typeof(Braredex.Vikings.Server.API.StatisticType))
		.Cast<int>().Distinct().Select(sid => @"{""sid"": " + sid + @", ""c"": 0}")) + @"]}], ""players"": [{""uid"": 6, ""fn"": ""Hild"", ""lcn"": {""lx"": 5, ""ly"": 6, ""kid"": 1}}],
		""kingdoms"": [{""kid"": 1, ""x"": 0, ""y"": 0}]";

	[Fact]
	public void MembersByRoleRoleChangeAndExpel()
	{
		using (var server = Start())
		{
			OpenTab(1);
			// Rows gives each role group's value followed by its names. Role 1 holds Asa and Bo
			// and role 5 holds Ragnar, so the result is five rows.
			Assert.True(GameRun.RunUntil(() => Rows().Count == 5));
			Assert.Equal(new[] { "1", "Asa", "Bo", "5", "Ragnar" }, Rows());

			Member("Asa").ControlClick();
			Shown<AlliancePlayerMenuDialogContent>().RangControlClick();
			var roles = Shown<AllianceRoleChangeDialogContent>();
			// The first tile makes Asa a Gatekeeper, which Rows shows as the group "4" after the
			// list is rebuilt.
			roles.GetChilds<AllianceRangChangeDialogItemControl>(true).First().ClickTile();
			roles.ChangeRoleButtonClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.ars")
				&& CoreBase.Game.User.AllianceMembers.List.Any(m => m.User.Name == "Asa" && m.Role == Braredex.Vikings.Server.API.AllianceMemberRoleType.Gatekeeper)));
			// The list is rebuilt by closing and reopening the panel; Asa moves into her own group
			// between roles 1 and 5.
			PanelManager.CloseAll();
			OpenTab(1);
			Assert.True(GameRun.RunUntil(() => Rows().SequenceEqual(new[] { "1", "Bo", "4", "Asa", "5", "Ragnar" })));
			Member("Asa").ControlClick();
			Shown<AlliancePlayerMenuDialogContent>().RemoveButtonClick();
			var expel = Shown<AllianceExpelUserDialogContent>();
			expel.MessageInput = "Farewell";
			expel.YesClick();
			// Expelling with a message sends act.afa and Asa's row disappears.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.afa") && Rows().SequenceEqual(new[] { "1", "Bo", "5", "Ragnar" })));
		}
	}

	[Fact]
	public void AMemberWithoutALocationGetsHisMenu()
	{
		// The Replace drops Asa's "lcn". The menu must still open without a ConnectionErrorDialog.
		using (var server = Start(Wolves.Replace(@"""fn"": ""Asa"", ""rid"": 1, ""aln"": {""aid"": 1}, ""lcn"": {""kid"": 1}}", @"""fn"": ""Asa"", ""rid"": 1, ""aln"": {""aid"": 1}}")))
		{
			OpenTab(1);
			Assert.True(GameRun.RunUntil(() => Rows().Count == 5));
			Member("Asa").ControlClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<AlliancePlayerMenuButton>() != null && !PanelManager.Instance.IsPanelOpening));
			Assert.Null(PanelManager.Instance.ActivePanel as ConnectionErrorDialog);
		}
	}

	[Fact]
	public void SameRoleSendsNothingAndLongDescriptionAlerts()
	{
		using (var server = Start())
		{
			OpenTab(1);
			Assert.True(GameRun.RunUntil(() => Rows().Count == 5));
			Member("Asa").ControlClick();
			Shown<AlliancePlayerMenuDialogContent>().RangControlClick();
			// No tile is clicked, so the role stays the same. The dialog just closes, and the
			// final assertion shows that no act.ars was sent.
			Shown<AllianceRoleChangeDialogContent>().ChangeRoleButtonClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<AllianceRoleChangeDialogContent>() == null));

			PanelManager.CloseAll();
			OpenTab(2);
			// Management block Type 14 opens the description dialog.
			GameRun.Find<AllianceManagementTabControl>().GetChilds<AllianceMenuBlockControl>(true).First(b => b.Type == 14).Clicked();
			var description = Shown<AllianceChangeDescriptionDialogContent>();
			// 501 characters is one over the limit and raises the alert; 500 is accepted below,
			// and act.ads is the test's only act.a* command.
			description.MessageInput = new string('a', 501);
			description.SendButtonClick();
			Assert.True(GameRun.RunUntil(() => PanelManager.Instance.ActivePanel is AlertDialog));
			Assert.Equal(Language.Message.MaximumLengthOfMessageNoMoreThan500symbols, PanelManager.Instance.ActivePanel.Data.Get<string>("text"));
			PanelManager.Back();
			description = Shown<AllianceChangeDescriptionDialogContent>();
			description.MessageInput = new string('a', 500);
			description.SendButtonClick();
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.Alliance.Description.Length == 500));
			Assert.Equal(new[] { "act.ads" }, server.Received.Where(e => e.StartsWith("act.a")));
		}
	}

	[Fact]
	public void NameTagAndCrestChange()
	{
		using (var server = Start())
		{
			OpenTab(2);
			// Block 12 edits name and tag, and block 13 below edits the crest.
			Manage(12);
			var name = Shown<AllianceChangeNameDialogContent>();
			name.NameInputText = "Bears";
			name.TagInputText = "BRS";
			name.ApplytButtonClick();
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.Alliance.Name == "Bears" && CoreBase.Game.User.Alliance.Tag == "BRS"));

			Manage(13);
			var crest = Shown<AllianceCrestEditDialogContent>();
			GameRun.Wait(0.5); // the rows are laid out
			// The second crest item changes the Gerb's first field from 0 to 1, which gives
			// "1;0;0;0".
			crest.GetChilds<AllianceCrestsContainer>(true).First().GetChilds<AllianceCrestItem>(true).ElementAt(1).Click();
			GameRun.Wait(0.5);
			crest.ApplytButtonClick();
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.Alliance.Gerb == "1;0;0;0"));
			Assert.Equal(Language.Common.Apply, crest.ApplytButtonText);
		}
	}

	[Fact]
	public void RequestsAndInvitations()
	{
		// The state gets Requests inside Wolves and, appended after it, Hild as a non-member with
		// a location and statistics.
		using (var server = Start(Wolves.Replace(@"""mm"": 50,", @"""mm"": 50, " + Requests) + Hild))
		{
			OpenTab(2);
			// Block 10 shows a count of 2, one for each pending request, before it is opened.
			Assert.True(GameRun.RunUntil(() => GameRun.Find<AllianceManagementTabControl>().GetChilds<AllianceMenuBlockControl>(true).First(b => b.Type == 10).Count == 2));
			Manage(10);
			Assert.True(GameRun.RunUntil(() => RequestRows().Count == 2));
			// Rejecting Gorm needs a confirmation and sends act.ard; accepting Eir then sends
			// act.arc, and Eir appears among the role-1 members.
			RequestRows().First(r => r.Name == "Gorm").RejectRequestButtonClick();
			Shown<AlertContentElements>().YesClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.ard") && RequestRows().Select(r => r.Name).SequenceEqual(new[] { "Eir" })));
			RequestRows()[0].AcceptButtonClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.arc") && RequestRows().Count == 0));
			PanelManager.CloseAll();
			OpenTab(1);
			Assert.True(GameRun.RunUntil(() => Rows().SequenceEqual(new[] { "1", "Asa", "Bo", "Eir", "5", "Ragnar" })));

			Data.UserStatistic card = null;
			// The handler is subscribed before RequestStatistic is called, so the reply cannot
			// arrive unseen.
			CoreBase.Game.EnemyManager.StatisticReceived += v => card = v;
			CoreBase.Game.EnemyManager.RequestStatistic(6);
			Assert.True(GameRun.RunUntil(() => card != null));
			var data = new PanelData();
			data.Set("user", card);
			PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<EnemyPlayerPanel>(), data);
			Shown<EnemyPlayerStatsControl>().GetChilds<CommonButton>(true).First(b => b.Text == Language.Common.InviteToClan).Click();
			Shown<AlertContentElements>().YesClick();
			// The card's invite button, once confirmed, sends act.aru.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.aru")));
			PanelManager.CloseAll();
			OpenTab(2);
			Manage(11);
			// Block 11 lists the invitation just made, a row that is not incoming; rejecting it
			// sends act.arn.
			Assert.True(GameRun.RunUntil(() => RequestRows().Count == 1 && !RequestRows()[0].IsIncoming));
			RequestRows()[0].RejectInvitationButtonClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.arn") && RequestRows().Count == 0));
		}
	}

	[Fact]
	public void TheWallListsWritesAndRemovesMessages()
	{
		// Adds a leader and one wall message, "Hail" from Asa.
		using (var server = Start(Wolves.Replace(@"""mm"": 50,", @"""mm"": 50, ""ldr"": {""uid"": 1, ""fn"": ""Ragnar"", ""lcn"": {""kid"": 1}}, ""wll"": [{""mkk"": ""w1"", ""m"": ""Hail"", ""tm"": 1, ""usr"": {""uid"": 2, ""fn"": ""Asa""}}],")))
		{
			OpenTab(0);
			// Block Type 0 of the player's alliance tab opens the wall.
			Shown<MyAllianceTabControl>().GetChilds<AllianceMenuBlockControl>(true).First(b => b.Type == 0).Clicked();
			var wall = Shown<AllianceWallPanelContent>();
			Assert.True(GameRun.RunUntil(() => WallRows(wall).SequenceEqual(new[] { "Hail" })));
			Shown<AllianceWallInteractiveBlockControl>().WriteMessageButtonClick();
			var write = Shown<AllianceWallWriteMessageDialogContent>();
			write.MessageInput = "Skal";
			write.SendButtonClick();
			Assert.True(GameRun.RunUntil(() => WallRows(wall).SequenceEqual(new[] { "Skal", "Hail" })));
			// Only one message offers removal; removing it leaves "Hail", so it is the new "Skal".
			wall.GetChilds<AllianceWallMessageControl>(true).Single(m => m.RemoveButtonEnable).RemoveButtonClick();
			Shown<AlertContentElements>().YesClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.wrm") && WallRows(wall).SequenceEqual(new[] { "Hail" })));
		}
	}

	[Fact]
	public void LeavingTurnsThePanelBackToJoining()
	{
		using (var server = Start())
		{
			OpenTab(0);
			// Block Type 8, once confirmed, leaves the alliance.
			Shown<MyAllianceTabControl>().GetChilds<AllianceMenuBlockControl>(true).First(b => b.Type == 8).Clicked();
			Shown<AlertContentElements>().YesClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.alv") && CoreBase.Game.User.Alliance == null
				&& GameRun.Panel<AlliancePanel>() != null && GameRun.Find<AlliancesListControl>() != null));
			// Without an alliance the panel is back to the joining tabs, three in number.
			Assert.Equal(3, GameRun.Find<TabControl>().TabsCount);
		}
	}

	private static ServerStandIn.GameServer Start(string alliances = Wolves)
	{
		if (PanelManager.Instance != null)
			PanelManager.CloseAll();
		return GameRun.StartInCity(GameRun.State(alliances).Replace(@"""ph"": """",", @"""ph"": """", ""aln"": {""aid"": 1},"));
	}

	private static void OpenTab(int tab)
	{
		PanelManager.Instance.OpenPanel(typeof(AlliancePanel));
		// Waits for no command awaiting a reply and no panel opening, so the tab click is not
		// lost.
		Assert.True(GameRun.RunUntil(() => GameRun.Panel<AlliancePanel>() != null && !Server.BasePlugin.IsWaitCommand && !PanelManager.Instance.IsPanelOpening));
		GameRun.Find<TabControl>().GetTabButton(tab).Click();
	}

	/// <summary>Taps the Management tab's block of the type, once the tab is shown.</summary>
	private static void Manage(int type)
	{
		Assert.True(GameRun.RunUntil(() => GameRun.Find<AllianceManagementTabControl>() != null && !PanelManager.Instance.IsPanelOpening));
		GameRun.Find<AllianceManagementTabControl>().GetChilds<AllianceMenuBlockControl>(true).First(b => b.Type == type).Clicked();
	}

	/// <summary>The control T once its dialog is open (a tap while a dialog opens goes nowhere).</summary>
	private static T Shown<T>() where T : DynamicControl
	{
		Assert.True(GameRun.RunUntil(() => GameRun.Find<T>() != null && !PanelManager.Instance.IsPanelOpening), typeof(T).Name + " not shown");
		return GameRun.Find<T>();
	}

	/// <summary>The Clan members list as shown: each role group's role, then its members' names.</summary>
	private static List<string> Rows()
	{
		// An empty list, rather than an exception, when the panel or tab is missing lets RunUntil
		// poll before the list exists.
		var list = GameRun.Panel<AlliancePanel>() == null ? null : GameRun.Find<AllianceMembersTabControl>();
		if (list == null)
			return new List<string>();
		// Controls other than role groups and members map to null and are dropped, which keeps the
		// rows in display order.
		return list.GetChilds<DynamicControl>(true).Select(c => c is AllianceRoleListControl role ? role.RoleValue.ToString()
			: c is AllianceMemberInfoControl member ? member.Name : null).Where(x => x != null).ToList();
	}

	/// <summary>The open requests panel's rows (the alliance's requests or invitations).</summary>
	private static List<AllianceRequestsControl> RequestRows()
	{
		var content = GameRun.Find<AllianceRequestsPanelContent>();
		// Empty while no requests panel is open.
		return content == null ? new List<AllianceRequestsControl>() : content.GetChilds<AllianceRequestsControl>(true).ToList();
	}

	private static AllianceMemberInfoControl Member(string name)
	{
		// First throws if no member has that name.
		return GameRun.Find<AllianceMembersTabControl>().GetChilds<AllianceMemberInfoControl>(true).First(m => m.Name == name);
	}

	/// <summary>The wall's messages, newest first.</summary>
	private static List<string> WallRows(AllianceWallPanelContent wall)
	{
		return wall.GetChilds<AllianceWallMessageControl>(true).Select(m => m.Message).ToList();
	}
}
