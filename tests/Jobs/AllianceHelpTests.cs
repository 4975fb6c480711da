/*
 * Drives the client through alliance help requests, the alliance store, statistics and battle mail
 * against a scripted server, and checks the screens, the user state and the commands received.
 * Start splices JSON into the default state, adds alliance 1, can swap the empty build queue for a
 * given one, and resets the shared Lines log. OpenStorePage and OpenOrder walk the My clan menu by
 * block type. Shown waits for each control before it is used. The tests run in the Engine
 * collection because they share the running client and the static log.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

// Alliance help, market, battle mail and statistics, for a player in an alliance.
[Collection("Engine")]
public class AllianceHelpTests
{
	/// <summary>
	/// Alliance 1 with Ragnar as its only member, plus 100 valour points, which the ordering tests
	/// spend or lower.
	/// </summary>
	private const string InAlliance = @"""alliances"": [{""aid"": 1, ""n"": ""Wolves"", ""t"": ""WLF"", ""g"": ""0;0;0;0"", ""d"": """", ""l"": ""en"", ""sid"": 0, ""mm"": 50,
		""mmb"": [{""uid"": 1, ""fn"": ""Ragnar"", ""rid"": 1, ""aln"": {""aid"": 1}, ""lcn"": {""kid"": 1}}]}],
		""events"": [{""e"": ""cpn.upd"", ""lp"": 0, ""vp"": 0}], ""valour"": 100";

	/// <summary>
	/// Two help requests from other members, R1 and R2. Help all must send both keys in that order.
	/// </summary>
	private const string Requests = @"""helpRequests"": [{""hid"": ""R1"", ""tp"": 0, ""bid"": 1, ""l"": 5, ""usr"": {""uid"": 2, ""fn"": ""Asa""}},
		{""hid"": ""R2"", ""tp"": 1, ""rid"": 9, ""l"": 2, ""usr"": {""uid"": 3, ""fn"": ""Bo""}}]";

	[Fact]
	public void HelpAllEmptiesTheList()
	{
		using (var server = Start(InAlliance + ", " + Requests))
		{
			// The floating help button counts both requests.
			Assert.True(GameRun.RunUntil(() => Ngui.gui.AllianceHelpButton.Count == 2));
			Ngui.gui.AllianceHelpButton.Click();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<AllianceHelpForOthersTab>() != null && !PanelManager.Instance.IsPanelOpening));
			Assert.Equal(2, GameRun.Find<AllianceHelpForOthersTab>().GetChilds<AllianceHelpListItem>(true).Count());
			var helpAll = GameRun.Find<AllianceHelpAllContent>();
			Assert.True(helpAll.HelpAllEnabled);

			helpAll.HelpClick();
			// A NoBlock placeholder appears once the list is emptied.
			Assert.True(GameRun.RunUntil(() => GameRun.Find<AllianceHelpForOthersTab>().GetChilds<NoBlock>(true).Any()));
			Assert.False(GameRun.Find<AllianceHelpAllContent>().HelpAllEnabled);
			Assert.Empty(GameRun.Find<AllianceHelpForOthersTab>().GetChilds<AllianceHelpListItem>(true));
			Assert.Contains(@"recv {""e"":""act.hrh"",""k"":[""R1"",""R2""]}", Lines);

			var order = OpenOrder();
			// Two Plus taps end at an order of 2 of item 9, which takes the valour points from 100
			// to 0.
			order.Slider.Plus();
			order.Slider.Plus();
			order.Order();
			Assert.True(GameRun.RunUntil(() => Lines.Contains(@"recv {""e"":""act.bic"",""iid"":9,""c"":2}")
				&& CoreBase.Game.User.ValourPoints == 0 && CoreBase.Game.User.AllianceMarketItems.ContainsKey(9) && CoreBase.Game.User.AllianceMarketItems[9].Count == 2));
		}
	}

	[Fact]
	public void MyClanKeepsTheHelpCountWhenTheOwnRoleChanges()
	{
		using (var server = Start(InAlliance + ", " + Requests))
		{
			PanelManager.Instance.OpenPanel(typeof(AlliancePanel));
			// Block type 4 is the help block, and its count matches the two requests.
			Assert.True(GameRun.RunUntil(() => HelpBlock().Count == 2));

			// Ragnar made a Veteran: My clan's blocks are laid anew, the help block still counts the 2 requests.
			server.Push("mmb.upd", (System.Text.Json.Nodes.JsonObject)System.Text.Json.Nodes.JsonNode.Parse(
				@"{""mmb"": [{""uid"": 1, ""fn"": ""Ragnar"", ""rid"": 2, ""aln"": {""aid"": 1}, ""lcn"": {""kid"": 1}}]}"));
			// "rid" 2 in the pushed member update makes the user's own role Veteran, which lays
			// the My clan blocks out anew.
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.AllianceRole == Braredex.Vikings.Server.API.AllianceMemberRoleType.Veteran));
			// The half-second wait lets the rebuilt blocks settle before the count is read, so a
			// count lost in the rebuild would show.
			GameRun.Wait(0.5);
			Assert.Equal(2, HelpBlock().Count);
		}
	}

	/// <summary>My clan's block of the alliance help requests.</summary>
	private static AllianceMenuBlockControl HelpBlock()
	{
		return Shown<MyAllianceTabControl>().GetChilds<AllianceMenuBlockControl>(true).First(b => b.Type == 4);
	}

	[Fact]
	public void AskingHelpWithAnUpgradeDisablesItsHelpButton()
	{
		// A build queue entry q1 for building b1 at level 2 gives the building panel a progress
		// block.
		using (var server = Start(InAlliance + @", ""questsClosed"": [{""qid"": 1}, {""qid"": 5}]",
			@"""blq"": [{""ckk"": ""q1"", ""bkk"": ""b1"", ""bid"": 1, ""l"": 2, ""pid"": 1, ""t"": 3600, ""s"": 3600}]"))
		{
			PanelManager.OpenBuildingPanel(CoreBase.Game.User.CurrentCity.Buildings["b1"]);
			var progress = Shown<BuildingProgressBlock>();
			Assert.True(GameRun.RunUntil(() => progress.HelpEnabled));
			progress.HelpClick();
			// act.hrc names the city and the queue entry's ckk, q1.
			Assert.True(GameRun.RunUntil(() => Lines.Contains(@"recv {""e"":""act.hrc"",""cid"":1,""ckk"":""q1""}")));
			// The button turns off only after the reply, so this wait gets its own limit of 5.
			Assert.True(GameRun.RunUntil(() => !progress.HelpEnabled, 5));
		}
	}

	[Fact]
	public void OrderingWithTooFewValourPointsAlertsAndSendsNothing()
	{
		// Valour is lowered from 100 to 30 for this test.
		using (var server = Start(InAlliance.Replace(@"""valour"": 100", @"""valour"": 30")))
		{
			// Order is tapped without moving the slider.
			OpenOrder().Order();
			Assert.True(GameRun.RunUntil(() => PanelManager.Instance.ActivePanel is AlertDialog));
			Assert.Equal(Language.Message.NotEnoughPointsOfValorForMakingOrder, PanelManager.Instance.ActivePanel.Data.Get<string>("text"));
			GameRun.Wait();
			Assert.DoesNotContain("act.bic", server.Received);
		}
	}

	[Fact]
	public void BuyingFromTheStoreGivesTheItemAndAHistoryLine()
	{
		// The store holds 3 of item 9 and one history line from Asa, and the user has 100 loyalty
		// points.
		using (var server = Start(InAlliance.Replace(@"""mm"": 50,", @"""mm"": 50, ""sit"": [{""iid"": 9, ""c"": 3}],
			""shi"": [{""dt"": ""2020-01-01T10:00:00"", ""usr"": {""uid"": 2, ""fn"": ""Asa""}, ""a"": 0, ""iid"": 9, ""c"": 1, ""p"": 50}],") + @", ""loyalty"": 100"))
		{
			OpenOrder(17).Buy();
			// Buying one gives item 9 to the user, takes loyalty from 100 to 90 and lowers the
			// store's stock from 3 to 2.
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.Items.ContainsKey(9) && CoreBase.Game.User.LoyaltyPoints == 90
				&& CoreBase.Game.User.AllianceMarketItems[9].Count == 2));

			OpenStorePage(19);
			// The history page asks act.shl with "f" 0 and "c" 2, and shows two lines: the
			// preloaded one and the new purchase.
			Assert.True(GameRun.RunUntil(() => Lines.Contains(@"recv {""e"":""act.shl"",""f"":0,""c"":2}")
				&& GameRun.Find<AllianceMarketHistoryContent>()?.GetChilds<AllianceMarketHistoryItem>(true).Count() == 2));
			Assert.Empty(GameRun.Find<AllianceMarketHistoryContent>().GetChilds<MailLoadMore>(true)); // the whole history is shown
		}
	}

	[Fact]
	public void BuyingTheLastItemShowsTheEmptyStoreMessage()
	{
		// Only one of item 9 is in stock.
		using (var server = Start(InAlliance.Replace(@"""mm"": 50,", @"""mm"": 50, ""sit"": [{""iid"": 9, ""c"": 1}],") + @", ""loyalty"": 100"))
		{
			OpenOrder(17).Buy();
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.AllianceMarketItems[9].Count == 0 && GameRun.Find<AllianceMarketContent>() != null));
			var store = GameRun.Find<AllianceMarketContent>();
			Assert.True(GameRun.RunUntil(() => !store.GetChilds<AllianceMarketItem>(true).Any()));
			// Once item 9 runs out, the store shows its empty block and no item controls.
			Assert.True(store.GetChilds<AllianceMarketEmptyBlock>(true).Single().Visible);
		}
	}

	[Fact]
	public void AStoreItemTakenOffWhenTheStoreIsLaidAnewNoLongerFollowsIt()
	{
		// The store holds 1 of item 9 and 3 of item 1.
		using (var server = Start(InAlliance.Replace(@"""mm"": 50,", @"""mm"": 50, ""sit"": [{""iid"": 9, ""c"": 1}, {""iid"": 1, ""c"": 3}],")))
		{
			OpenStorePage(17);
			var store = Shown<AllianceMarketContent>();
			// The control for item 1 is kept, to check later that the store replaced it.
			var old = store.GetChilds<AllianceMarketItem>(true).Single(i => i.Item.Id == 1);
			server.Push("sit.upd", (System.Text.Json.Nodes.JsonObject)System.Text.Json.Nodes.JsonNode.Parse(@"{""itm"": [{""iid"": 9, ""c"": 0}]}")); // the last of 9 gone
			// Dropping item 9 to 0 lays the store out anew: one control remains, and it is a new
			// one rather than old.
			Assert.True(GameRun.RunUntil(() => store.GetChilds<AllianceMarketItem>(true).Count() == 1 && !store.GetChilds<AllianceMarketItem>(true).Contains(old)));
			server.Push("sit.upd", (System.Text.Json.Nodes.JsonObject)System.Text.Json.Nodes.JsonNode.Parse(@"{""itm"": [{""iid"": 1, ""c"": 2}]}"));
			// The update for item 1 reaches only the new control, so it shows 2 while old still
			// shows 3.
			Assert.True(GameRun.RunUntil(() => store.GetChilds<AllianceMarketItem>(true).Single().Count == 2));
			Assert.Equal(3, old.Count);
		}
	}

	[Fact]
	public void StatisticsGiveTheWinRateAsPlunderPerWonFight()
	{
		// Statistic 1 is 500 and statistic 2 is 4. The first row shows 500 / 4 = 125, although its
		// own count is 0.
		using (var server = Start(InAlliance.Replace(@"""mm"": 50,", @"""mm"": 50, ""sts"": [{""sid"": 0, ""c"": 0}, {""sid"": 1, ""c"": 500}, {""sid"": 2, ""c"": 4}],")))
		{
			PanelManager.Instance.OpenPanel(typeof(AlliancePanel));
			Shown<MyAllianceTabControl>().GetChilds<AllianceMenuBlockControl>(true).First(b => b.Type == 1).Clicked();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.ast") && GameRun.Find<AllianceStatisticItem>() != null));
			Assert.Equal(new[] { "125", "500", "4" }, GameRun.Find<AllianceStatisticsPanelContent>().GetChilds<AllianceStatisticItem>(true).Select(i => i.CountText));
		}
	}

	[Fact]
	public void BattleMailListsTheAlliancesReports()
	{
		using (var server = Start(InAlliance + @", ""battleMails"": [{""mkk"": ""b1"", ""tp"": 0, ""tm"": 1}, {""mkk"": ""b2"", ""tp"": 1, ""tm"": 2}]"))
		{
			PanelManager.Instance.OpenPanel(typeof(AlliancePanel));
			Shown<MyAllianceTabControl>().GetChilds<AllianceMenuBlockControl>(true).First(b => b.Type == 2).Clicked();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<AllianceBattleMailList>() != null
				&& GameRun.Find<AllianceBattleMailList>().GetChilds<AllianceBattleMailListItem>(true).Count() == 2));
			// Battle mail requests act.abc before act.aba, and the order is checked.
			Assert.Equal(new[] { "act.abc", "act.aba" }, server.Received.Where(e => e.StartsWith("act.ab")));
		}
	}

	/// <summary>My clan, Store, Catalogue (18), then Order on the catalogue's item, or the store (17) and Buy: the order block.</summary>
	private static AllianceMarketOrderBlock OpenOrder(int page = 18)
	{
		OpenStorePage(page);
		// Page 18 is the catalogue, which offers Order. Any other page is taken as the store,
		// which offers Buy.
		if (page == 18)
			Shown<AllianceMarketItem>().Order();
		else
			Shown<AllianceMarketItem>().Buy();
		return Shown<AllianceMarketOrderBlock>();
	}

	/// <summary>My clan, Store, then the store's page of that menu type (17 store, 18 catalogue, 19 history).</summary>
	private static void OpenStorePage(int page)
	{
		PanelManager.CloseAll();
		PanelManager.Instance.OpenPanel(typeof(AlliancePanel));
		// Block type 5 of My clan is the store menu, whose blocks are then picked by page type.
		Shown<MyAllianceTabControl>().GetChilds<AllianceMenuBlockControl>(true).First(b => b.Type == 5).Clicked();
		Shown<AllianceMarketMainMenuPanelContent>().GetChilds<AllianceMenuBlockControl>(true).First(b => b.Type == page).Clicked();
	}

	/// <summary>The control T once its panel is open (a tap while a panel opens goes nowhere).</summary>
	private static T Shown<T>() where T : DynamicControl
	{
		// The wait also needs Server.BasePlugin.IsWaitCommand to be false. On timeout the
		// assertion names the missing type.
		Assert.True(GameRun.RunUntil(() => GameRun.Find<T>() != null && !PanelManager.Instance.IsPanelOpening && !Server.BasePlugin.IsWaitCommand),
			typeof(T).Name + " not shown");
		return GameRun.Find<T>();
	}

	/// <summary>The server's log lines since the city was shown.</summary>
	private static readonly List<string> Lines = new List<string>();

	private static ServerStandIn.GameServer Start(string extra, string queue = @"""blq"": []")
	{
		if (PanelManager.Instance != null)
			PanelManager.CloseAll();
		// Membership is inserted after "ph", and the queue argument replaces the empty build
		// queue. Both are exact-text replacements that do nothing if the text is absent.
		var server = GameRun.StartInCity(GameRun.State(extra).Replace(@"""ph"": """",", @"""ph"": """", ""aln"": {""aid"": 1},").Replace(@"""blq"": []", queue));
		// The log is cleared once the city is shown, and the handler is attached only after that,
		// so Lines holds only what the test itself does.
		lock (Lines)
			Lines.Clear();
		server.Log += line => { lock (Lines) Lines.Add(line); };
		return server;
	}
}
