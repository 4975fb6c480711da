/*
 * Tests the events list and an event's info panel, with a server whose "competitions" state sets
 * which events are running, upcoming or ended, and with pushed updates (evn.add, evn.ups, evn.upp,
 * evn.del). State builds a three-event start state. Rows scrolls the list step by step, because
 * its rows exist only once scrolled to, and collects them in order. Separators and RatingRows read
 * the open panels, and OnRatingTab opens event 7's Rating tab and waits for its first page. Each
 * test waits on conditions with GameRun.RunUntil and checks server.Received for the commands the
 * client sent.
 */
using System.Linq;
using Xunit;

// The events list, an event's info and rating, against the server stand-in's "competitions".
[Collection("Engine")]
public class EventsTests
{
	/// <summary>Event 7 (a clan event, started: an hour left; a task, a checkpoint's reward of 500 gold, a rating of
	/// 25 clans in league 1, one in league 2), event 8 (upcoming: two hours to its start), event 6 (ended at 1500000000).</summary>
	private static string State()
	{
		// Clan i has 1000 - i points and place i, so Clan1 (999 points, place 1) leads and Clan25
		// (975) is last, as the rating asserts expect.
		var members = Enumerable.Range(1, 25).Select(i => "{\"p\": " + (1000 - i) + ", \"pl\": " + i + ", \"aln\": {\"aid\": " + i + ", \"n\": \"Clan" + i + "\", \"t\": \"C" + i + "\"}}");
		// As the evn.ups tests below bear out, sid 7 marks a running event and sid 5 an ended one;
		// here 6 is the upcoming event.
		return GameRun.State(@"""competitions"": [
			{""eid"": 7, ""tid"": 3, ""sid"": 7, ""t"": 3600, ""cap"": [{""l"": ""en"", ""t"": ""Raid""}],
				""rul"": [{""rid"": 1, ""v"": 50}], ""pnt"": [{""pid"": 1, ""v"": 100, ""prs"": [{""pid"": 1, ""v"": 500}]}],
				""rtn"": [{""eid"": 7, ""lid"": 1, ""tot"": 25, ""mem"": [" + string.Join(", ", members) + @"]},
					{""eid"": 7, ""lid"": 2, ""tot"": 1, ""mem"": [{""p"": 5000, ""pl"": 1, ""aln"": {""aid"": 40, ""n"": ""Bears"", ""t"": ""BRS""}}]}]},
			{""eid"": 8, ""tid"": 3, ""sid"": 6, ""t"": 7200, ""cap"": [{""l"": ""en"", ""t"": ""Feast""}]},
			{""eid"": 6, ""tid"": 3, ""sid"": 5, ""t"": 0, ""ft"": 1500000000, ""cap"": [{""l"": ""en"", ""t"": ""Hunt""}]}]");
	}

	private static CompetitionListItem[] Items()
	{
		// Finds only rows that are built at the moment, so callers scroll first.
		return GameRun.Find<CompetitionsListPanel>().GetChilds<CompetitionListItem>(true).ToArray();
	}

	/// <summary>The list's rows in order: they are made as the list is scrolled to them; the first's position.</summary>
	private static System.Collections.Generic.List<CompetitionListItem> Rows(out int firstAt)
	{
		var scroll = GameRun.Find<Scroll>();
		var seen = new System.Collections.Generic.List<CompetitionListItem>();
		firstAt = -1;
		// The list is stepped 50 units at a time, from 0 up to the maximum, with a 0.1 s wait at
		// each step so the rows can be built there.
		for (int y = 0; y <= scroll.MaxScrollAbsolutePosition; y += 50)
		{
			scroll.ScrollToPosition(y);
			GameRun.Wait(0.1);
			// Rows are taken in the order first seen and told apart by Name, so the names in the
			// state must be unique.
			seen.AddRange(Items().Where(i => !seen.Any(s => s.Name == i.Name)));
			// Set once, at the first step where any row was seen; it stays -1 if none appears,
			// e.g. 0 if rows show at the top.
			firstAt = firstAt < 0 && seen.Count > 0 ? y : firstAt;
		}
		return seen;
	}

	private static string[] Separators()
	{
		// Captions in the list's order, e.g. Active, Upcoming, Ended for State().
		return GameRun.Panel<CompetitionsListPanel>().GetChilds<CompetitionListSeparator>(true).Select(s => (string)s.Caption).ToArray();
	}

	private static int RatingRows()
	{
		// Counts the rating rows now shown in the info panel, one per clan or player.
		return GameRun.Panel<CompetitionInfoPanel>().GetChilds<CompetitionRatingItemsList>(true).Count();
	}

	/// <summary>Event 7's info panel, its Rating tab tapped: the first page of ten clans shown.</summary>
	private static CompetitionInfoPanel OnRatingTab(ServerStandIn.GameServer server)
	{
		PanelManager.OpenEventInfoPanel(7);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<CompetitionMainInfoControl>() != null));
		// Tab 1 is Rating. The wait needs both the act.evr2 request and the first page of ten
		// rows.
		GameRun.Find<TabControl>().GetTabButton(1).Click();
		Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.evr2") && RatingRows() == 10));
		return GameRun.Panel<CompetitionInfoPanel>();
	}

	[Fact]
	public void ListShowsActiveAndUpcomingEventsAndATapOpensOne()
	{
		using (var server = GameRun.StartInCity(State()))
		{
			PanelManager.OpenEventsListPanel();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<CompetitionsListPanel>() != null && GameRun.Find<Scroll>() != null));
			var panel = GameRun.Panel<CompetitionsListPanel>();
			Assert.Equal(new[] { Language.DailyCompetitions_Dialog.Active, Language.DailyCompetitions_Dialog.Upcoming, Language.DailyCompetitions_Dialog.Ended },
				Separators());

			int raidAt;
			var seen = Rows(out raidAt);
			Assert.Equal(new[] { "Raid", "Feast", "Hunt" }, seen.Select(i => i.Name));
			Assert.Equal(new[] { Language.DailyCompetitions_Dialog.UntilEndOfCompetition, Language.DailyCompetitions_Dialog.UntilBeginingOfCompetition,
				Language.DailyCompetitions_Dialog.CompetitionCompleted }, seen.Select(i => i.Description));
			// The ended event shows its end time, the local time of 1500000000 formatted as HH:mm
			// dd/MM/yy, while the active one shows a countdown.
			Assert.NotEmpty(seen[0].TimeValue);
			Assert.Equal(string.Format("{0:HH}:{0:mm} {0:dd}/{0:MM}/{0:yy}", Client.Utils.Helper.UnixTimeToLocal(1500000000)), seen[2].TimeValue);
			// Rows left the list scrolled to its end, so it scrolls back to where Raid was first
			// seen to make its row findable for the click.
			GameRun.Find<Scroll>().ScrollToPosition(raidAt);
			Assert.True(GameRun.RunUntil(() => Items().Any(i => i.Name == "Raid")));
			var raid = Items().Single(i => i.Name == "Raid");

			raid.Click();
			// Opening an event sends act.evo2 before its info shows.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.evo2") && GameRun.Find<CompetitionMainInfoControl>() != null));
			var info = GameRun.Panel<CompetitionInfoPanel>();
			// The task shows rul's "v" of 50 and the checkpoint award shows prs's 500 as "+500".
			Assert.Equal(new[] { "50" }, info.GetChilds<CompetitionTasksListItemControl>(true).Select(t => t.Points));
			Assert.Contains("+500", info.GetChilds<CompetitionAwardsListItemControl>(true).Single().Count);

			// Not in a clan: the event asks to join one, and its button lists the clans.
			var join = info.GetChilds<CompetitionAllianceDescriptionControl>(true).Single();
			Assert.Equal((string)Language.DailyCompetitions_Dialog.ToParticipateInThisKindOfCompetitionYouHaveToJoinClan, join.Text);
			join.AlliancesBtnClick();
			// Back is sent only after the panel is open and no command is pending, so it does not
			// act on a panel still opening.
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<AlliancePanel>() != null && !PanelManager.Instance.IsPanelOpening && !Server.BasePlugin.IsWaitCommand));
			PanelManager.Back();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<CompetitionInfoPanel>() == info && !PanelManager.Instance.IsPanelOpening));

			// The Rating tab: the first ten of 25 clans, then load more asks for the next ten and the last five.
			var requests = new System.Collections.Generic.List<string>();
			// Keeps each raw act.evr2 request line so the paging fields can be read: f is the
			// first row and c the count.
			server.Log += line => { if (line.StartsWith("recv") && line.Contains("act.evr2")) lock (requests) requests.Add(line); };
			GameRun.Find<TabControl>().GetTabButton(1).Click();
			Assert.True(GameRun.RunUntil(() => RatingRows() == 10));
			// The paging runs 0/10, then 10/10, then 20/5, because tot 25 leaves 25 - 20 = 5.
			// After that load more is gone.
			Assert.Contains("\"f\":0,\"c\":10", requests.Single());
			// Clan rows are named "[tag] name".
			Assert.Equal(new[] { "[C1] Clan1", "[C2] Clan2" }, info.GetChilds<CompetitionRatingItemsList>(true).Take(2).Select(r => r.Nickname));
			GameRun.Find<CompetitionLoadMoreControl>().Click();
			Assert.True(GameRun.RunUntil(() => RatingRows() == 20));
			Assert.Contains("\"f\":10,\"c\":10", requests.Last());
			GameRun.Find<CompetitionLoadMoreControl>().Click();
			Assert.True(GameRun.RunUntil(() => RatingRows() == 25));
			Assert.Contains("\"f\":20,\"c\":5", requests.Last());
			Assert.Null(GameRun.Find<CompetitionLoadMoreControl>());
		}
	}

	[Fact]
	public void ReTappingTheSelectedLeagueSendsNothingAnotherShowsItsRatingAndTheEventsEndClosesIt()
	{
		using (var server = GameRun.StartInCity(State()))
		{
			PanelManager.OpenEventsListPanel();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<CompetitionsListPanel>() != null && !PanelManager.Instance.IsPanelOpening));
			OnRatingTab(server);
			int sent = server.Received.Count(e => e == "act.evr2");
			// League 1 is already chosen, so tapping it again sends no act.evr2 in the next 0.5 s.
			GameRun.Find<CompetitionLeaguesListControl>().League1Clicked();
			GameRun.Wait(0.5);
			Assert.Equal(sent, server.Received.Count(e => e == "act.evr2"));

			// Another league: its own rating.
			GameRun.Find<CompetitionLeaguesListControl>().League2Clicked();
			// League 2's tot is 1: a single row, Bears, and no load more.
			Assert.True(GameRun.RunUntil(() => RatingRows() == 1));
			Assert.Equal("[BRS] Bears", GameRun.Find<CompetitionRatingItemsList>().Nickname);
			Assert.Null(GameRun.Find<CompetitionLoadMoreControl>());

			// Removing event 7 while its info is open returns to the list and drops it from the
			// user's competitions.
			server.Push("evn.del", new System.Text.Json.Nodes.JsonObject { ["eid"] = 7 });
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<CompetitionsListPanel>() != null));
			Assert.DoesNotContain(7, CoreBase.Game.User.Competitions.Keys);
		}
	}

	[Fact]
	public void ALeagueChosenBeforeTheLastOneAnsweredShowsItsOwnRatingOnce()
	{
		using (var server = GameRun.StartInCity(State()))
		{
			PanelManager.OpenEventsListPanel();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<CompetitionsListPanel>() != null && !PanelManager.Instance.IsPanelOpening));
			OnRatingTab(server);

			// League 2 tapped, and league 1 again before league 2's rating came: league 1's first page alone.
			GameRun.Find<CompetitionLeaguesListControl>().League2Clicked();
			GameRun.Find<CompetitionLeaguesListControl>().League1Clicked();
			// Three act.evr2 requests are expected: the first page, league 2 and league 1. Only
			// league 1's ten rows may show, led by Clan1, with no late Bears row from league 2.
			Assert.True(GameRun.RunUntil(() => server.Received.Count(e => e == "act.evr2") == 3 && !Server.BasePlugin.IsWaitCommand));
			GameRun.Wait();
			Assert.Equal(10, RatingRows());
			Assert.Equal("[C1] Clan1", GameRun.Find<CompetitionRatingItemsList>().Nickname);
		}
	}

	/// <summary>No events: the list says so; one announced (evn.add) while it is open is listed, and the left panel counts down to it.</summary>
	[Fact]
	public void AnEventAnnouncedWhileTheEmptyListIsOpenIsListed()
	{
		// The empty state has no competitions, so the list shows NoDailyQuests and the left panel
		// shows no event timer.
		using (var server = GameRun.StartInCity(GameRun.State()))
		{
			PanelManager.OpenEventsListPanel();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<MessageBlock>() != null));
			Assert.Equal((string)Language.DailyCompetitions_Dialog.NoDailyQuests, GameRun.Find<MessageBlock>().Text);
			Assert.False(Ngui.gui.LeftPanel.ShowCompetitionTimer);

			server.Push("evn.add", System.Text.Json.Nodes.JsonNode.Parse(@"{""evn"": [{""eid"": 8, ""tid"": 3, ""sid"": 6, ""t"": 7200, ""cap"": [{""l"": ""en"", ""t"": ""Feast""}]}]}").AsObject());
			// The event is upcoming, so one separator appears and the empty message goes.
			Assert.True(GameRun.RunUntil(() => Separators().Length == 1 && GameRun.Find<MessageBlock>() == null));
			Assert.Equal(new[] { "Feast" }, Rows(out _).Select(i => i.Name));
			Assert.True(Ngui.gui.LeftPanel.ShowCompetitionTimer); // the left panel's time to its start
			Assert.NotEmpty(Ngui.gui.LeftPanel.CompetitionTime);
		}
	}

	/// <summary>The list open, the upcoming event 8 starts (evn.ups): it moves to the active events, the first to end.</summary>
	[Fact]
	public void AnUpcomingEventStartingWhileTheListIsOpenBecomesActive()
	{
		using (var server = GameRun.StartInCity(State()))
		{
			PanelManager.OpenEventsListPanel();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<CompetitionsListPanel>() != null && GameRun.Find<Scroll>() != null));
			// Event 8 starts with 1800 s left, fewer than Raid's 3600, so it comes first among the
			// active events. The Upcoming section goes because nothing is left in it.
			server.Push("evn.ups", new System.Text.Json.Nodes.JsonObject { ["eid"] = 8, ["sid"] = 7, ["t"] = 1800 });
			Assert.True(GameRun.RunUntil(() => Separators().Length == 2));
			Assert.Equal(new[] { (string)Language.DailyCompetitions_Dialog.Active, Language.DailyCompetitions_Dialog.Ended }, Separators());
			var rows = Rows(out _);
			Assert.Equal(new[] { "Feast", "Raid", "Hunt" }, rows.Select(i => i.Name));
			Assert.Equal((string)Language.DailyCompetitions_Dialog.UntilEndOfCompetition, rows[0].Description);
		}
	}

	/// <summary>The player in the clan Wolves, event 7 open (checkpoints at 100, 200 and 300 points, the clan at 50): as the
	/// points come (evn.upp), the clan's points and the checkpoints reached are shown; then its end (evn.ups).</summary>
	[Fact]
	public void AnEventsCheckpointsAreReachedAsItsPointsChangeAndItsEndIsShown()
	{
		const string wolves = @"""alliances"": [{""aid"": 1, ""n"": ""Wolves"", ""t"": ""WLF"", ""g"": ""0;0;0;0"", ""d"": """", ""l"": ""en"", ""sid"": 0, ""mm"": 50,
			""mmb"": [{""uid"": 1, ""fn"": ""Ragnar"", ""rid"": 5}]}],
			""competitions"": [{""eid"": 7, ""tid"": 3, ""sid"": 7, ""t"": 3600, ""p"": 50, ""cap"": [{""l"": ""en"", ""t"": ""Raid""}],
				""pnt"": [{""pid"": 1, ""v"": 100, ""prs"": [{""pid"": 1, ""v"": 500}]}, {""pid"": 2, ""v"": 200, ""prs"": [{""pid"": 1, ""v"": 900}]},
					{""pid"": 3, ""v"": 300, ""prs"": [{""pid"": 1, ""v"": 2000}]}]}]";
		// The player joins clan 1 by putting "aln" after the user's "ph" field, so this depends on
		// that exact text in GameRun.State's output.
		using (var server = GameRun.StartInCity(GameRun.State(wolves).Replace(@"""ph"": """",", @"""ph"": """", ""aln"": {""aid"": 1},")))
		{
			PanelManager.OpenEventInfoPanel(7);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CompetitionAchievementsBlock>() != null && GameRun.Find<CompetitionAwardsListControl>() != null));
			var block = GameRun.Find<CompetitionAchievementsBlock>();
			var checkpoints = GameRun.Panel<CompetitionInfoPanel>().GetChilds<CompetitionAwardsListControl>(true).ToArray();
			Assert.Equal("50", block.ScoresValue);
			Assert.Equal(new[] { false, false, false }, checkpoints.Select(c => c.Achieved));

			// 250 points pass the checkpoints at 100 and 200 but not 300.
			server.Push("evn.upp", new System.Text.Json.Nodes.JsonObject { ["eid"] = 7, ["p"] = 250, ["v"] = 250 });
			Assert.True(GameRun.RunUntil(() => block.ScoresValue == "250"));
			Assert.Equal(new[] { true, true, false }, checkpoints.Select(c => c.Achieved));

			// It ends (evn.ups): its time gives way to the end.
			var time = GameRun.Find<CompetitionTimeEllapsedControl>();
			Assert.True(time.TimerEnabled);
			// sid 5 with no time left ends the event: its timer stops and the caption reads
			// CompetitionCompleted.
			server.Push("evn.ups", new System.Text.Json.Nodes.JsonObject { ["eid"] = 7, ["sid"] = 5, ["t"] = 0 });
			Assert.True(GameRun.RunUntil(() => !time.TimerEnabled));
			Assert.Equal((string)Language.DailyCompetitions_Dialog.CompetitionCompleted, time.Caption);
		}
	}

	/// <summary>A personal event (the player in league 2, 120 points; checkpoints at 100, 200, 300): its info shows his points,
	/// league and the checkpoint reached; its rating his league's players, his own row marked, a row tapped its place's rewards.</summary>
	[Fact]
	public void APersonalEventShowsThePlayersLeagueAndItsRatingThePlacesRewards()
	{
		// 120 points pass only the checkpoint at 100. Place 1 wins 1000 and place 2 wins 300.
		const string duel = @"""competitions"": [{""eid"": 5, ""tid"": 2, ""sid"": 7, ""t"": 3600, ""p"": 120, ""lid"": 2, ""cap"": [{""l"": ""en"", ""t"": ""Duel""}],
			""pnt"": [{""pid"": 1, ""v"": 100, ""prs"": [{""pid"": 1, ""v"": 500}]}, {""pid"": 2, ""v"": 200, ""prs"": [{""pid"": 1, ""v"": 900}]},
				{""pid"": 3, ""v"": 300, ""prs"": [{""pid"": 1, ""v"": 2000}]}],
			""rtn"": {""eid"": 5, ""lid"": 2, ""win"": [{""min"": 1, ""max"": 1, ""prs"": [{""pid"": 1, ""v"": 1000}]}, {""min"": 2, ""max"": 2, ""prs"": [{""pid"": 1, ""v"": 300}]}],
				""mem"": [{""p"": 500, ""pl"": 1, ""usr"": {""uid"": 2, ""fn"": ""Asa"", ""lcn"": {""kid"": 1}}}, {""p"": 120, ""pl"": 2, ""usr"": {""uid"": 1, ""fn"": ""Ragnar"", ""lcn"": {""kid"": 1}}}]}}]";
		using (var server = GameRun.StartInCity(GameRun.State(duel)))
		{
			PanelManager.OpenEventInfoPanel(5);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CompetitionAchievementsBlock>() != null && GameRun.Find<CompetitionAwardsListControl>() != null));
			var block = GameRun.Find<CompetitionAchievementsBlock>();
			Assert.Equal(new[] { (string)Language.DailyCompetitions_Dialog.Achievements, "120", (string)Language.DailyCompetitions_Dialog.LeagueName[2] },
				new[] { block.Caption, block.ScoresValue, block.LeagueTitle });
			Assert.Equal(new[] { true, false, false }, GameRun.Panel<CompetitionInfoPanel>().GetChilds<CompetitionAwardsListControl>(true).Select(c => c.Achieved));

			GameRun.Find<TabControl>().GetTabButton(1).Click();
			Assert.True(GameRun.RunUntil(() => RatingRows() == 2));
			var rows = GameRun.Panel<CompetitionInfoPanel>().GetChilds<CompetitionRatingItemsList>(true).ToArray();
			Assert.Equal(new[] { "Asa", "Ragnar" }, rows.Select(r => r.Nickname));
			// Only the row with uid 1, Ragnar, is marked; the test expects that row to be the
			// player's own.
			Assert.Equal(new[] { false, true }, rows.Select(r => r.Selected));
			rows[0].Expand();
			// Place 1 falls in the win range min 1 to max 1, so its reward is 1000, shown with a
			// thousands separator as "+1,000".
			Assert.Equal("+1,000", rows[0].GetChilds<CompetitionRatingItem>(true).Single().Count);
		}
	}

	/// <summary>The player in the clan Wolves: event 7 has ended; its details list the clansmen's points (act.cmm).</summary>
	[Fact]
	public void AnEndedClanEventsDetailsListTheClansmen()
	{
		const string wolves = @"""alliances"": [{""aid"": 1, ""n"": ""Wolves"", ""t"": ""WLF"", ""g"": ""0;0;0;0"", ""d"": """", ""l"": ""en"", ""sid"": 0, ""mm"": 50,
			""mmb"": [{""uid"": 1, ""fn"": ""Ragnar"", ""rid"": 5, ""aln"": {""aid"": 1}, ""lcn"": {""kid"": 1}}]}],
			""competitions"": [{""eid"": 7, ""tid"": 3, ""sid"": 5, ""t"": 0, ""cap"": [{""l"": ""en"", ""t"": ""Raid""}],
				""mem"": [{""p"": 20, ""pl"": 2, ""usr"": {""uid"": 2, ""fn"": ""Asa""}}, {""p"": 50, ""pl"": 1, ""usr"": {""uid"": 1, ""fn"": ""Ragnar""}}]}]";
		using (var server = GameRun.StartInCity(GameRun.State(wolves).Replace(@"""ph"": """",", @"""ph"": """", ""aln"": {""aid"": 1},")))
		{
			PanelManager.OpenEventInfoPanel(7);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CompetitionAchievementsBlock>() != null));
			Assert.True(GameRun.Find<CompetitionAchievementsBlock>().DetailsEnable);
			GameRun.Find<CompetitionAchievementsBlock>().DetailsButtonClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.cmm") && GameRun.Find<CompetitionAllianceMemberControl>() != null));
			// Clansmen are listed by place, Ragnar (place 1, 50 points) before Asa (place 2, 20),
			// the reverse of the state's order.
			Assert.Equal(new[] { "Ragnar", "Asa" }, GameRun.Panel<CompetitionAllianceMembersPanel>().GetChilds<CompetitionAllianceMemberControl>(true).Select(m => m.Nickname));
		}
	}
}
