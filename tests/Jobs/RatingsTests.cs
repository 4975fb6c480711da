/*
 * Checks the ratings panel's three tabs against a scripted server seeded with rating rows. Each
 * check looks at what the rows show and at the command texts the server receives. State builds the
 * seed text: 45 power rows (rid 2), two attack rows (rid 3, one without a pid and one with pid 2)
 * and two clan rows (rid 1). Sent has to be called before a step, because it only gathers log
 * lines from then on. Each test starts in the city, opens the panel with PanelManager.ShowRatings,
 * presses controls by calling their handlers, and polls with GameRun.RunUntil because rows arrive
 * asynchronously.
 */
using System.Linq;
using Gui.Rating;
using Xunit;

// The ratings panel (Jarls, Clans, Mine) against the server stand-in's "ratings".
[Collection("Engine")]
public class RatingsTests
{
	/// <summary>45 players rated for power (the player Ragnar, uid 1, is 5th), Ragnar's attack rating (all periods) and
	/// Player3's for the month (period 2), and the clans Wolves and Bears.</summary>
	private static string State()
	{
		// Power ratings drop by 10 per uid, starting at 980 for uid 2, while uid 1 is fixed at
		// 945. That puts Ragnar between uid 5 (950) and uid 6 (940), so he is 5th, and uids 2, 3
		// and 4 at 980, 970 and 960 head the list. The 45 rows fill two pages of 20 and leave 5
		// for a third page.
		var rows = Enumerable.Range(1, 45).Select(i => "{\"rid\": 2, \"r\": " + (i == 1 ? 945 : 1000 - i * 10)
			+ ", \"usr\": {\"uid\": " + i + ", \"fn\": \"" + (i == 1 ? "Ragnar" : "Player" + i) + "\", \"lcn\": {\"lx\": 1, \"ly\": 1, \"kid\": 1}}}");
		// Ragnar's attack row has no pid, and the first test gets it back for period 1 (alone) and
		// for period 2 (behind Player3's 80). The clan rows put Wolves (90) before Bears (50). The
		// second test trims the closing braces off this text and appends to it, so the way it ends
		// matters.
		return GameRun.State(@"""ratings"": [" + string.Join(", ", rows)
			+ @", {""rid"": 3, ""r"": 70, ""usr"": {""uid"": 1, ""fn"": ""Ragnar"", ""lcn"": {""lx"": 10, ""ly"": 20, ""kid"": 1}}}"
			+ @", {""rid"": 3, ""pid"": 2, ""r"": 80, ""usr"": {""uid"": 3, ""fn"": ""Player3"", ""lcn"": {""lx"": 1, ""ly"": 1, ""kid"": 1}}}"
			+ @", {""rid"": 1, ""r"": 90, ""usr"": {""uid"": 2, ""fn"": ""Player2"", ""lcn"": {""lx"": 1, ""ly"": 1, ""kid"": 1}, ""aln"": {""aid"": 2, ""n"": ""Wolves"", ""t"": ""WLF""}}}"
			+ @", {""rid"": 1, ""r"": 50, ""usr"": {""uid"": 4, ""fn"": ""Player4"", ""lcn"": {""lx"": 1, ""ly"": 1, ""kid"": 1}, ""aln"": {""aid"": 3, ""n"": ""Bears"", ""t"": ""BRS""}}}]");
	}

	/// <summary>The commands' texts ("recv {json}") the server gets from now on.</summary>
	private static System.Collections.Concurrent.ConcurrentQueue<string> Sent(ServerStandIn.GameServer server)
	{
		// A concurrent queue lets the server's handler enqueue while the asserts enumerate a
		// snapshot of it.
		var lines = new System.Collections.Concurrent.ConcurrentQueue<string>();
		// Each entry is a whole log line, the word recv followed by compact JSON. Asserts
		// therefore match substrings written with that exact spacing.
		server.Log += lines.Enqueue;
		return lines;
	}

	[Fact]
	public void JarlsTabShowsAPageAndLoadsMoreMineFillsItsRows()
	{
		using (var server = GameRun.StartInCity(State()))
		{
			var log = Sent(server);
			PanelManager.ShowRatings();
			// Twenty rows is the first page, which is the count c of 20 in the request asserted
			// below.
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<RatingsPanel>() != null && GameRun.Find<UsersRatingContent>() != null
				&& GameRun.Find<UsersRatingContent>().GetChilds<LeaderboardRatingListItem>(true).Count() == 20));
			var content = GameRun.Find<UsersRatingContent>();
			var filter = content.GetChilds<UsersFilterBlock>(true).First();
			// The power rating has no periods, so its period control starts disabled; it turns on
			// after the switch to Attack.
			Assert.False(filter.IsPeriodEnabled);
			var rows = content.GetChilds<LeaderboardRatingListItem>(true).ToList();
			// Rows come in descending rating order: 980, 970, 960.
			Assert.Equal(new[] { "Player2", "Player3", "Player4" }, rows.Take(3).Select(r => r.Nickname));
			// Ragnar's own row, 5th at 945, is in the first page and is marked selected.
			Assert.True(rows.Single(r => r.Nickname == "Ragnar").Selected);
			// The first request asks for rating 2, period 1, from offset 0, for 20 rows.
			Assert.Contains(log, l => l.Contains("\"act.rtn\"") && l.Contains("\"rid\":2,\"pid\":1,\"f\":0,\"c\":20"));

			// Load more asks for the next 20 from offset 20, which brings the list to 40 of the 45
			// rows.
			content.GetChilds<LoadMoreControl>(true).Single().Click();
			Assert.True(GameRun.RunUntil(() => content.GetChilds<LeaderboardRatingListItem>(true).Count() == 40));
			Assert.Contains(log, l => l.Contains("\"act.rtn\"") && l.Contains("\"f\":20"));

			filter.TypeClick();
			Assert.True(GameRun.RunUntil(() => PanelManager.Instance.ActivePanel is Gui.Ratings.RatingTypeDialog));
			// The dialog's Attack button is found by its localized label.
			GameRun.Find<Gui.Ratings.RatingTypeDialog>().GetChilds<Gui.Ratings.DialogRadioButton>(true).Single(b => b.Text.Contains(LanguageHelper.GetRatingType(Braredex.Vikings.Server.API.RatingType.Attack))).ClickTile();
			Assert.True(GameRun.RunUntil(() => log.Any(l => l.Contains("\"rid\":3,\"pid\":1,\"f\":0"))));
			Assert.True(filter.IsPeriodEnabled);
			// Period 1 of the attack rating holds only Ragnar's row, because Player3's row is tied
			// to period 2.
			Assert.True(GameRun.RunUntil(() => content.GetChilds<LeaderboardRatingListItem>(true).Select(r => r.Nickname).SequenceEqual(new[] { "Ragnar" })));

			filter.PeriodClick();
			Assert.True(GameRun.RunUntil(() => PanelManager.Instance.ActivePanel is Gui.Ratings.RatingPeriodDialog));
			var periods = GameRun.Find<Gui.Ratings.RatingPeriodDialog>().GetChilds<Gui.Ratings.DialogRadioButton>(true).ToList();
			// Three periods are offered, and index 1 is sent as pid 2.
			Assert.Equal(3, periods.Count);
			periods[1].ClickTile();
			Assert.True(GameRun.RunUntil(() => log.Any(l => l.Contains("\"rid\":3,\"pid\":2,\"f\":0"))));
			// Period 2 returns Player3 at 80 and then Ragnar at 70, highest first.
			Assert.True(GameRun.RunUntil(() => content.GetChilds<LeaderboardRatingListItem>(true).Select(r => r.Nickname).SequenceEqual(new[] { "Player3", "Ragnar" })));

			// Tab index 2 is Mine, which asks the server with act.rus.
			GameRun.Find<TabControl>().SetSelectedIndex(2);
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.rus")));
			// The list is read once; its rows are refilled in place, so the polls below read the
			// same items.
			var mine = GameRun.Find<MyRatingContent>().GetChilds<LeaderboardRatingListItem>(true).ToList();
			Assert.True(GameRun.RunUntil(() => mine[0].PlaceValue == "5" && mine[1].PlaceValue == "1"));
			// There are four rows: power 5th, attack 1st as the only period-1 attack row, and two
			// ratings with no row for Ragnar, shown as a dash.
			Assert.Equal(new[] { "5", "1", "-", "-" }, mine.Select(r => r.PlaceValue));

			GameRun.Find<MyRatingContent>().GetChilds<MyFilterBlock>(true).Single().PeriodClick();
			Assert.True(GameRun.RunUntil(() => PanelManager.Instance.ActivePanel is Gui.Ratings.RatingPeriodDialog));
			GameRun.Find<Gui.Ratings.RatingPeriodDialog>().GetChilds<Gui.Ratings.DialogRadioButton>(true).ToList()[1].ClickTile();
			// Mine's own period filter sends act.rus with pid 2. There Player3's 80 pushes
			// Ragnar's attack place to 2.
			Assert.True(GameRun.RunUntil(() => log.Any(l => l.Contains("\"act.rus\"") && l.Contains("\"pid\":2")) && mine[1].PlaceValue == "2"));
		}
	}

	[Fact]
	public void AJarlsRowOpensHisCardTheClansTabListsTheClansAndARowOpensOne()
	{
		// Adds the Wolves clan, Player2 as a known player, kingdom 1, and Player2's statistics
		// with every StatisticType value at 0. Distinct drops enum members that share a value.
		using (var server = GameRun.StartInCity(State().TrimEnd('}') + @", ""alliances"": [{""aid"": 2, ""n"": ""Wolves"", ""t"": ""WLF"", ""g"": ""0;0;0;0"", ""l"": ""en"", ""sid"": 0,
			""mm"": 50, ""pwr"": 500, ""ldr"": {""uid"": 2, ""fn"": ""Player2"", ""lcn"": {""lx"": 1, ""ly"": 1, ""kid"": 1}}, ""mmb"": [{""uid"": 2, ""fn"": ""Player2"", ""rid"": 5}]}],
			""players"": [{""uid"": 2, ""fn"": ""Player2"", ""lcn"": {""lx"": 1, ""ly"": 1, ""kid"": 1}}], ""kingdoms"": [{""kid"": 1, ""x"": 0, ""y"": 0}],
			""statistics"": [{""uid"": 2, ""stt"": [" + string.Join(", ", System.Enum.GetValues(typeof(Braredex.Vikings.Server.API.StatisticType)).Cast<int>().Distinct()
			.Select(sid => @"{""sid"": " + sid + @", ""c"": 0}")) + "]}]}"))
		{
			var log = Sent(server);
			PanelManager.ShowRatings();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<RatingsPanel>() != null));
			// Also waits until no command is pending before a row is pressed.
			Assert.True(GameRun.RunUntil(() => GameRun.Find<UsersRatingContent>() != null && GameRun.Find<UsersRatingContent>().GetChilds<LeaderboardRatingListItem>(true).Any() && !Server.BasePlugin.IsWaitCommand));
			GameRun.Find<UsersRatingContent>().GetChilds<LeaderboardRatingListItem>(true).First().ShowInfoClick(); // a jarl's row: his card
			// Opening the card asks the server for the player's statistics with act.stt.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.stt") && !PanelManager.Instance.IsPanelOpening && GameRun.Panel<EnemyPlayerPanel>() != null));
			// The first power row is Player2 at 980.
			Assert.Equal("Player2", GameRun.Panel<EnemyPlayerPanel>().Data.Get<Data.UserStatistic>("user").User.Name);
			PanelManager.Back();
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && GameRun.Panel<RatingsPanel>() != null));
			// Tab index 1 lists clans and requests rating 1 from offset 0.
			GameRun.Find<TabControl>().SetSelectedIndex(1);
			var content = GameRun.Find<AlliancesRatingContent>();
			Assert.True(GameRun.RunUntil(() => content.GetChilds<LeaderboardRatingListItem>(true).Any() && !Server.BasePlugin.IsWaitCommand));
			Assert.Contains(log, l => l.Contains("\"act.rtn\"") && l.Contains("\"rid\":1,\"pid\":1,\"f\":0,\"c\":20"));
			Assert.Equal(new[] { "Wolves", "Bears" }, content.GetChilds<LeaderboardRatingListItem>(true).Select(r => r.Nickname));
			// Wolves at 90 is 1st and Bears at 50 is 2nd.
			Assert.Equal(new[] { "1", "2" }, content.GetChilds<LeaderboardRatingListItem>(true).Select(r => r.PlaceValue));

			var filter = content.GetChilds<AlliancesFilterBlock>(true).First();
			filter.FilterText = "wol";
			// Three symbols are enough for the search. It goes out as act.art and leaves only
			// Wolves.
			filter.SearchClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.art") && !Server.BasePlugin.IsWaitCommand && content.GetChilds<LeaderboardRatingListItem>(true).Count() == 1));
			var row = content.GetChilds<LeaderboardRatingListItem>(true).Single();
			Assert.Equal("Wolves", row.Nickname);

			row.ShowInfoClick();
			// A clan row opens the clan's panel after act.ain.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.ain") && !PanelManager.Instance.IsPanelOpening && GameRun.Panel<EnemyAlliancePanel>() != null));
			Assert.Equal("Wolves", GameRun.Panel<EnemyAlliancePanel>().Caption);
		}
	}

	[Fact]
	public void TheSampleStatesRatingsShowOnEachTab()
	{
		using (var server = GameRun.StartInCity(System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "sample-state.json")))) // the README's start
		{
			PanelManager.ShowRatings();
			// The sample holds three rated jarls, listed as Ragnar, Lagertha, Rollo.
			Assert.True(GameRun.RunUntil(() => GameRun.Find<UsersRatingContent>() != null && GameRun.Find<UsersRatingContent>().GetChilds<LeaderboardRatingListItem>(true).Count() == 3));
			Assert.Equal(new[] { "Ragnar", "Lagertha", "Rollo" }, GameRun.Find<UsersRatingContent>().GetChilds<LeaderboardRatingListItem>(true).Select(r => r.Nickname));
			GameRun.Find<TabControl>().SetSelectedIndex(1);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<AlliancesRatingContent>().GetChilds<LeaderboardRatingListItem>(true).Any(r => r.Nickname == "Sons of Ragnar")));
			GameRun.Find<TabControl>().SetSelectedIndex(2);
			// Ragnar's first Mine row is 1st.
			Assert.True(GameRun.RunUntil(() => GameRun.Find<MyRatingContent>().GetChilds<LeaderboardRatingListItem>(true).First().PlaceValue == "1"));
		}
	}

	[Fact]
	public void ClanSearchWantsThreeSymbolsAndTellsOfNoHits()
	{
		using (var server = GameRun.StartInCity(State()))
		{
			PanelManager.ShowRatings();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<RatingsPanel>() != null));
			GameRun.Find<TabControl>().SetSelectedIndex(1);
			var content = GameRun.Find<AlliancesRatingContent>();
			var filter = content.GetChilds<AlliancesFilterBlock>(true).First();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.rtn") && content.GetChilds<LeaderboardRatingListItem>(true).Any()));
			// The number of commands received so far, used to show that the short search adds
			// none.
			int sent = server.Received.Length;

			filter.FilterText = "ab";
			filter.SearchClick();
			// Gives any command time to arrive before the count is compared.
			GameRun.Wait();
			Assert.Equal(sent, server.Received.Length);
			var info = content.GetChilds<AllianceInfoTile>(true).Single();
			Assert.True(info.Visible);
			// Two symbols are below the minimum of three, so nothing is sent and the info tile
			// shows the hint instead.
			Assert.Equal(Language.Message.YouHaveToEnterAtLeast3Symbols, info.Text);

			filter.FilterText = "abc";
			filter.SearchClick();
			// Three symbols go out. No clan matches abc, so the no-result text appears.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.art")));
			var noResult = content.GetChilds<TextWithOrnament>(true).Single();
			Assert.True(GameRun.RunUntil(() => noResult.Visible));
			// Compared as a substring, since the shown text may hold more than the message.
			Assert.Contains(Language.Ranking_Dialog.ForRequestNNoClansFound, noResult.Text);
		}
	}
}
