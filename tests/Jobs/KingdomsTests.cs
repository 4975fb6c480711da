using System.Linq;
using Assets.Scripts.NGUIScripts.Helpers;
using Dialogs;
using Xunit;

// The kingdoms map, the kingdom info dialog, find kingdom and the kingdoms battle (its panel, presents, clansmen and moves),
// against the server stand-in's "kingdoms" and "competitions".
[Collection("Engine")]
public class KingdomsTests
{
	private const string Kingdoms = @"""kingdoms"": [{""kid"": 1, ""wid"": 1, ""x"": 0, ""y"": 0, ""n"": ""Name"", ""cts"": 1200, ""r"": 1500000000},
		{""kid"": 2, ""wid"": 1, ""x"": 1, ""y"": 0, ""n"": ""Name"", ""cts"": 3400, ""r"": 1500000000,
			""usr"": {""uid"": 7, ""fn"": ""Harald"", ""aln"": {""aid"": 3, ""n"": ""Name"", ""t"": ""TAG"", ""g"": ""0;1;0;0""}}},
		{""kid"": 3, ""wid"": 1, ""x"": 2, ""y"": 0, ""n"": ""Name"", ""cts"": 50, ""r"": 1500000000}]";

	/// <summary>Kingdom 1 (the player's) fights kingdom 2 in the kingdoms battle (event 9, "kb", an hour left); 3 and 4 fight
	/// too. Its statistics: one task, 30 points to 70; its clans (league 1): Ravens, Wolves. Its presents: a kingdom switcher (item 41) and two kingdom returns (42); Asa has 50 points, Ragnar 20.</summary>
	private const string Battle = @"""competitions"": [{""eid"": 9, ""tid"": 1, ""sid"": 7, ""t"": 3600, ""kb"": true, ""cap"": [{""l"": ""en"", ""t"": ""Battle""}],
			""own"": [{""kid1"": 1, ""k1p"": 1200}, {""kid2"": 2, ""k2p"": 800}], ""pr"": {""kid1"": 2, ""kid2"": 1, ""k1p"": 800, ""k2p"": 1200},
			""rtn"": [{""eid"": 9, ""lid"": 8, ""tot"": 1, ""own"": [{""kid1"": 1, ""k1p"": 1200, ""sts"": [{""rid"": 1, ""v"": 30}]}, {""kid2"": 2, ""k2p"": 800, ""sts"": [{""rid"": 1, ""v"": 70}]}], ""pairs"": [{""kid1"": 3, ""kid2"": 4, ""k1p"": 10, ""k2p"": 20}]},
				{""eid"": 9, ""lid"": 1, ""mem"": [{""p"": 900, ""pl"": 1, ""aln"": {""aid"": 5, ""n"": ""Ravens"", ""t"": ""RVN""}}, {""p"": 70, ""pl"": 2, ""aln"": {""aid"": 1, ""n"": ""Wolves"", ""t"": ""WLF""}}]}],
			""prs"": [{""pid"": 1, ""iid"": 41, ""v"": 1}, {""pid"": 1, ""iid"": 42, ""v"": 2}],
			""mem"": [{""p"": 20, ""usr"": {""uid"": 1, ""fn"": ""Ragnar""}}, {""p"": 50, ""usr"": {""uid"": 2, ""fn"": ""Asa""}}]}]";

	/// <summary>The battle's state with the player in the clan Wolves (Ragnar, Asa, Bjorn) and the items given.</summary>
	private static string InAClan(string items)
	{
		return GameRun.State(Kingdoms + ", " + Battle + @", ""items"": " + items + @", ""alliances"": [{""aid"": 1, ""n"": ""Wolves"", ""t"": ""WLF"", ""g"": ""0;0;0;0"", ""d"": """", ""l"": ""en"", ""sid"": 0, ""mm"": 50, ""ldr"": {""uid"": 1, ""fn"": ""Ragnar""},
			""mmb"": [{""uid"": 1, ""fn"": ""Ragnar"", ""rid"": 5}, {""uid"": 3, ""fn"": ""Bjorn"", ""rid"": 1}, {""uid"": 2, ""fn"": ""Asa"", ""rid"": 1}]}]")
			.Replace(@"""ph"": """",", @"""ph"": """", ""aln"": {""aid"": 1},");
	}

	/// <summary>GameRun.StartInCity, then the map button's tap: the kingdoms map.</summary>
	private static ServerStandIn.GameServer OnKingdomsMap(string state = null)
	{
		var server = GameRun.StartInCity(state ?? GameRun.State(Kingdoms));
		Ngui.gui.MapButton.Click();
		Assert.True(GameRun.RunUntil(() => KingdomsView.Instance.Active && !ViewSwitcher.Instance.IsSwitching
			&& KingdomsView.Instance.GetComponentsInChildren<KingdomsInfoView>().Length == 3));
		Assert.Contains("act.knd", server.Received);
		return server;
	}

	[Fact]
	public void MapShowsTheKingdomsAndGoOpensTheWorldMapThere()
	{
		using (var server = OnKingdomsMap())
		{
			KingdomsView.Instance.GetComponentsInChildren<KingdomsInfoView>().Single(v => Kingdom(v) == 2).OnClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<KingdomInfoDialog>() != null));
			var info = GameRun.Find<KingdomInfoControl>();
			Assert.Equal("Name #2", info.KingdomName);
			Assert.Equal("3,400", info.Population);
			Assert.Equal("Harald", info.King);
			Assert.Equal("[TAG] Name", info.Ally);
			Assert.True(info.CrestIsEnabled);
			Assert.NotNull(info.IconTexture);
			Assert.NotNull(info.FormTexture);
			Assert.NotNull(info.Icon); // the kingdom's wonder
			Assert.False(info.MarkerIsEnabled);
			Assert.Equal(string.Format("{0:dd}/{0:MM}/{0:yy}", Client.Utils.Helper.UnixTimeToLocal(1500000000)), info.CreationDate);

			info.GoClick();
			Assert.True(GameRun.RunUntil(() => ViewSwitcher.Instance.CurrentViewType == GUILocationType.World && server.Received.Contains("act.kns")));
			Assert.True(GameRun.RunUntil(() => KingdomView_v2.Instance.CurrentKingdomId == 2));
		}
	}

	[Fact]
	public void FindTakesOnlyAKnownKingdomNumber()
	{
		using (var server = OnKingdomsMap())
		{
			Ngui.gui.UpPanel.FindKingdom();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<KingdomFindDialog>() != null));
			var find = GameRun.Find<KingdomFindControl>();
			Assert.Equal("0", find.InputText);
			find.GoClick();
			Assert.True(find.WarningVisible);
			Assert.Equal((string)Language.Kingdom_Dialog.YouEnteredWrongKingdomNumber, find.WarningCaption);
			Assert.NotNull(GameRun.Panel<KingdomFindDialog>());

			find.InputText = "9";
			Assert.Equal("3", find.InputText);
			find.GoClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<KingdomFindDialog>() == null));
		}
	}

	[Fact]
	public void TheKingdomsBattleOpensFromTheKingdomsMapWithItsRating()
	{
		// Kingdoms 3 to 24 fight in 11 other pairs (3 and 4, 5 and 6...).
		var more = Enumerable.Range(4, 21).Select(k => @"{""kid"": " + k + @", ""wid"": 1, ""x"": " + k + @", ""y"": 0, ""n"": ""Name"", ""cts"": 10, ""r"": 1500000000}");
		var pairs = Enumerable.Range(0, 11).Select(i => @"{""kid1"": " + (3 + 2 * i) + @", ""kid2"": " + (4 + 2 * i) + @", ""k1p"": 10, ""k2p"": 20}");
		string battle = Battle.Replace(@"""tot"": 1,", @"""tot"": 11,").Replace(@"[{""kid1"": 3, ""kid2"": 4, ""k1p"": 10, ""k2p"": 20}]", "[" + string.Join(", ", pairs) + "]");
		using (var server = GameRun.StartInCity(GameRun.State(Kingdoms.Replace("}]", "}, " + string.Join(", ", more) + "]") + ", " + battle)))
		{
			Ngui.gui.MapButton.Click();
			Assert.True(GameRun.RunUntil(() => KingdomsView.Instance.Active && Ngui.gui.LeftPanel.KingdomsBattleEnable));
			Assert.Equal(2, CoreBase.Game.CompetitionsManager.EnemyKingdomId);
			// The map's arrow goes from the own kingdom to the enemy's.
			Assert.True(GameRun.RunUntil(() => KingdomsView.Instance.GetComponentInChildren<KingdomsCompetitionArrowEffect>() != null, 5));
			var arrow = KingdomsView.Instance.GetComponentInChildren<KingdomsCompetitionArrowEffect>().transform;
			var markers = KingdomsView.Instance.GetComponentsInChildren<KingdomsInfoView>().ToDictionary(Kingdom, v => v.transform.localPosition);
			Assert.Equal(markers[1].x, arrow.localPosition.x, 3);
			Assert.Equal((markers[2] - markers[1]).magnitude, arrow.localScale.x, 3);
			// The kingdoms' names: the own one green, the enemy red.
			GameRun.Wait(0.5);
			var labels = LocationUIController.Panel.GetComponentsInChildren<KingdomUILabel>().ToDictionary(l => l.Data.KingdomId, l => l.Label.text);
			Assert.Equal(new[] { "[7CD13B]Name #1[-]", "[E0321E]Name #2[-]", "[FCE49D]Name #3[-]" }, new[] { labels[1], labels[2], labels[3] });

			Ngui.gui.LeftPanel.OpenKingdomsBattle();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.evo2") && GameRun.Find<CompetitionMainInfoControl>() != null));
			var points = GameRun.Find<KingdomsCompetitionPointsBlock>();
			Assert.Equal("Name #1", points.KingdomName1);
			Assert.Equal("1,200", points.KingdomPoints1);
			points.KingdomClick2(); // the enemy kingdom's info
			Assert.True(GameRun.RunUntil(() => GameRun.Find<KingdomInfoControl>() != null && !PanelManager.Instance.IsPanelOpening));
			Assert.Equal("Name #2", GameRun.Find<KingdomInfoControl>().KingdomName);
			PanelManager.Back();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<CompetitionInfoPanel>() != null && !PanelManager.Instance.IsPanelOpening));

			// The Kingdoms tab: the kingdoms' rating (act.evr2, ordinary league), the own pair and the other wars.
			var requests = new System.Collections.Generic.List<string>();
			server.Log += line => { if (line.StartsWith("recv") && line.Contains("act.evr2")) lock (requests) requests.Add(line); };
			GameRun.Find<TabControl>().GetTabButton(1).Click();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<KingdomsCompetitionOtherWarsBlock>() != null));
			Assert.Contains("\"lid\":8,\"f\":0,\"c\":10", requests.Single());
			var own = GameRun.Find<KingdomsCompetitionRatingInfoBlock>();
			Assert.Equal(new[] { "Name #1", "Name #2", "1,200", "800" }, new[] { own.KingdomName1, own.KingdomName2, own.KingdomPoints1, own.KingdomPoints2 });

			// The statistics, opened: each task's points of the own kingdom and of the enemy.
			var statistics = GameRun.Find<KingdomCompetitionStatisticsList>();
			statistics.ShowBtnClick();
			var task = statistics.GetChilds<KingdomsCompetitionStatisticsItem>(true).Single();
			Assert.Equal(new[] { (string)Language.DailyCompetitions_Dialog.TasksForCompetition[1], "30", "70" }, new[] { task.Title, task.KingdomPoints1, task.KingdomPoints2 });

			// The other wars come ten at a time: load more brings the last.
			Assert.Equal(10, OtherWars().Length);
			GameRun.Find<CompetitionLoadMoreControl>().Click();
			Assert.True(GameRun.RunUntil(() => requests.Count == 2 && GameRun.Find<CompetitionLoadMoreControl>() == null));
			Assert.Contains("\"lid\":8,\"f\":10,\"c\":1", requests[1]);
			GameRun.Wait(0.5);
			Assert.Equal(Enumerable.Range(0, 11).Select(i => "Name #" + (3 + 2 * i)), OtherWars().Select(w => (string)w.KingdomName1));

			// The battle ends (evn.ups): the left panel's battle button goes.
			server.Push("evn.ups", new System.Text.Json.Nodes.JsonObject { ["eid"] = 9, ["sid"] = 5, ["t"] = 0 });
			Assert.True(GameRun.RunUntil(() => !Ngui.gui.LeftPanel.KingdomsBattleEnable));
		}
	}

	/// <summary>A town of kingdom 3, which does not fight: the battle's panel says so, has no clan tabs, and lists the wars.</summary>
	[Fact]
	public void AKingdomOutOfTheBattleSeesItFromOutside()
	{
		string state = GameRun.State(Kingdoms.Replace("}]", @"}, {""kid"": 4, ""wid"": 1, ""x"": 3, ""y"": 0, ""n"": ""Name"", ""cts"": 10, ""r"": 1500000000}]") + ", " + Battle)
			.Replace(@"""kid"": 1, ""rss""", @"""kid"": 3, ""rss""").Replace(@"""lcn"": {""lx"": 10, ""ly"": 20, ""kid"": 1}", @"""lcn"": {""lx"": 10, ""ly"": 20, ""kid"": 3}");
		using (var server = GameRun.StartInCity(state))
		{
			Assert.Equal(0, CoreBase.Game.CompetitionsManager.EnemyKingdomId);
			PanelManager.OpenEventInfoPanel(9);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<KingdomsCompetitionIsNotParticipateBlock>() != null && !PanelManager.Instance.IsPanelOpening));
			Assert.Null(GameRun.Find<KingdomsCompetitionPointsBlock>());
			Assert.Equal(2, GameRun.Find<TabControl>().TabsCount);
			GameRun.Find<TabControl>().GetTabButton(1).Click();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<KingdomsCompetitionOtherWarsBlock>() != null));
			Assert.Null(GameRun.Find<KingdomsCompetitionRatingInfoBlock>());
			Assert.Equal("Name #3", GameRun.Find<KingdomsCompetitionOtherWarsBlock>().KingdomName1);
		}
	}

	/// <summary>The battle's moves on the world map: a cell of the enemy kingdom offers the kingdom switcher (act.ckb, not in
	/// the battle's last minute), and then a cell of the home kingdom the kingdom return (act.ckr); at home the inventory's
	/// kingdom return is refused.</summary>
	[Fact]
	public void AClansmanMovesHisTownIntoTheEnemyKingdomAndBack()
	{
		using (var server = OnKingdomsMap(InAClan(@"[{""iid"": 41, ""c"": 1}, {""iid"": 42, ""c"": 2}]")))
		{
			var requests = new System.Collections.Generic.List<string>();
			server.Log += line => { if (line.StartsWith("recv") && line.Contains("act.ck")) lock (requests) requests.Add(line); };
			KingdomsView.Instance.GetComponentsInChildren<KingdomsInfoView>().Single(v => Kingdom(v) == 2).OnClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<KingdomInfoControl>() != null));
			Assert.True(GameRun.Find<KingdomInfoControl>().MarkerIsEnabled); // the enemy kingdom
			Assert.Equal((string)Language.KingdomsWar.YourOpponentInCompetition, GameRun.Find<WorldKingdomInfoBlock>().Title);
			GameRun.Find<KingdomInfoControl>().GoClick();
			server.Push("evn.upp", new System.Text.Json.Nodes.JsonObject { ["eid"] = 9, ["t"] = 30 });
			Move(257, 513, 2);
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<AlertDialog>() != null && !PanelManager.Instance.IsPanelOpening));
			Assert.Equal((string)Language.KingdomsWar.YouCannotRelocateYourTownHereBattleEndsOneMinute, GameRun.Panel<AlertDialog>().Data.Get<string>("text"));
			GameRun.Wait();
			Assert.Empty(requests);

			PanelManager.Back();
			server.Push("evn.upp", new System.Text.Json.Nodes.JsonObject { ["eid"] = 9, ["t"] = 3600 });
			Move(257, 513, 2);
			var city = CoreBase.Game.User.CurrentCity;
			Assert.True(GameRun.RunUntil(() => city.CityPhantom != null && DataHelper.GetUserItem(41) == null));
			Assert.Contains("\"lx\":257,\"ly\":513,\"kid\":2,\"eid\":9,\"m\":0", requests.Single());
			Assert.Equal(new Point(257, 513, 2), city.CityPhantom.Point);

			Ngui.gui.UpPanel.GoToUserCity();
			Move(12, 24, 1);
			Assert.True(GameRun.RunUntil(() => city.CityPhantom == null && requests.Count == 2 && !ViewSwitcher.Instance.IsSwitching));
			Assert.Contains("act.ckr", requests[1]);

			// At home, the inventory's kingdom return is refused.
			PanelManager.OpenItemShop();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<ItemShopPanel>() != null && !PanelManager.Instance.IsPanelOpening));
			var tabs = GameRun.Panel<ItemShopPanel>().GetChilds<TabButton>(true).ToList();
			tabs[1].Click();
			tabs[5].Click(); // the Battle items
			InventoryItem item = null;
			Assert.True(GameRun.RunUntil(() => (item = GameRun.Panel<ItemShopPanel>().GetChilds<InventoryItem>(true).FirstOrDefault(i => i.Visible && i.Item != null && i.Item.Id == 42)) != null));
			item.Use();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<AlertDialog>() != null && !PanelManager.Instance.IsPanelOpening));
			Assert.Equal((string)Language.KingdomsWar.YouCannotPerformActionWhileBeingInYourHomeKingdom, GameRun.Panel<AlertDialog>().Data.Get<string>("text"));
			GameRun.Wait();
			Assert.Equal(2, requests.Count);
		}
	}

	/// <summary>The town in the enemy kingdom, no kingdom return held: buying one (50 gold) with 30 is refused before any
	/// request; with the gold, a refused act.ckr (a warning) leaves the town there and the map uncovered, and a retry brings it home.</summary>
	[Fact]
	public void AKingdomReturnThatCannotBePaidOrIsRefusedLeavesTheTownInTheEnemyKingdom()
	{
		string state = InAClan("[]").Replace(@"""money"": 100", @"""money"": 30").Replace(@"""lrr"": []}]", @"""lrr"": [], ""phn"": {""x"": 257, ""y"": 513, ""kid"": 2}}]");
		using (var server = GameRun.StartInCity(state))
		{
			var city = CoreBase.Game.User.CurrentCity;
			Assert.NotNull(city.CityPhantom);
			KingdomView_v2.ShowLocation(new Point(12, 24, 1));
			Tap(12, 24, 1).BuyAndUse();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<AlertDialog>() != null && !PanelManager.Instance.IsPanelOpening));
			Assert.Equal((string)Language.Message.ImpossibleToPerformActionNotEnoughGoldGoToBankToBuyGold, GameRun.Panel<AlertDialog>().Data.Get<string>("text"));
			PanelManager.Back();

			server.Change(st => { st["money"] = 100; st["errors"] = new System.Text.Json.Nodes.JsonObject { ["act.ckr"] = 1001 }; });
			server.Push("usr.mny", new System.Text.Json.Nodes.JsonObject { ["mny"] = 100 });
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.Money == 100));
			Assert.DoesNotContain("act.ckr", server.Received);
			Tap(12, 24, 1).BuyAndUse();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<AlertContentElements>() != null && !PanelManager.Instance.IsPanelOpening));
			GameRun.Find<AlertContentElements>().YesClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.ckr") && Ngui.gui.Common.ChangeScreenState == 0 && !ViewSwitcher.Instance.IsSwitching));
			Assert.NotNull(city.CityPhantom);
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<AlertDialog>() != null && !PanelManager.Instance.IsPanelOpening));
			Assert.Equal((string)Language.Message.Warnings[1], GameRun.Panel<AlertDialog>().Data.Get<string>("text"));

			server.Change(st => st.Remove("errors"));
			PanelManager.Back();
			Tap(12, 24, 1).BuyAndUse();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<AlertContentElements>() != null && !PanelManager.Instance.IsPanelOpening));
			GameRun.Find<AlertContentElements>().YesClick();
			Assert.True(GameRun.RunUntil(() => city.CityPhantom == null && CoreBase.Game.User.Money == 50));
		}
	}

	/// <summary>The town in the enemy kingdom: another cell of that kingdom tells how to return and offers to go to the town;
	/// its Go takes the map there, and the city is shown again without a wait.</summary>
	[Fact]
	public void InTheEnemyKingdomAnotherCellOffersToGoToTheTown()
	{
		using (var server = GameRun.StartInCity(InAClan("[]").Replace(@"""lrr"": []}]", @"""lrr"": [], ""phn"": {""x"": 257, ""y"": 513, ""kid"": 2}}]")))
		{
			KingdomView_v2.ShowLocation(new Point(200, 400, 2));
			KingdomBlock block = null;
			Assert.True(GameRun.RunUntil(() => KingdomView_v2.Instance.ActiveBlocks.TryGetValue(new Point(50, 50, 2), out block) && !ViewSwitcher.Instance.IsSwitching));
			block.Config.Single(c => c.Location.Point.X == 200 && c.Location.Point.Y == 400).Location.OnClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<WorldKingdomsGoHomeBlock>() != null && !PanelManager.Instance.IsPanelOpening));
			Assert.Equal((string)Language.KingdomsWar.ConditionsOfReturnFromAnotherKingdom, GameRun.Find<WorldKingdomsBattleLocationTextBlock>().Text);
			GameRun.Find<WorldKingdomsGoHomeBlock>().GoToBtnClick();
			Assert.True(GameRun.RunUntil(() => PanelManager.Instance.ActivePanel == null && KingdomView_v2.Instance.ActiveBlocks.ContainsKey(new Point(64, 64, 2))));

			// The map taken away, the city comes at once.
			CoreBase.GuiManager.ChangeLocation(GUILocationType.City);
			Assert.True(GameRun.RunUntil(() => ViewSwitcher.Instance.CurrentView == ViewSwitcher.Instance.CityView && !ViewSwitcher.Instance.IsSwitching, 10));
		}
	}

	/// <summary>Taps the world map's empty cell (x, y) of kingdom z, once its sector has come: its kingdoms battle block.</summary>
	private static WorldKingdomsBattleBlock Tap(int x, int y, int z)
	{
		KingdomBlock block = null;
		Assert.True(GameRun.RunUntil(() => KingdomView_v2.Instance.ActiveBlocks.TryGetValue(new Point(x / 4, y / 8, z), out block)
			&& !ViewSwitcher.Instance.IsSwitching && !PanelManager.Instance.IsPanelOpening));
		block.Config.Single(c => c.Location.Point.X == x && c.Location.Point.Y == y).Location.OnClick();
		Assert.True(GameRun.RunUntil(() => GameRun.Find<WorldKingdomsBattleBlock>() != null && !PanelManager.Instance.IsPanelOpening));
		return GameRun.Find<WorldKingdomsBattleBlock>();
	}

	/// <summary>Taps the world map's empty cell (x, y) of kingdom z, once its sector has come, then Use and Yes in the
	/// location dialog's kingdoms battle block.</summary>
	private static void Move(int x, int y, int z)
	{
		Tap(x, y, z).Use();
		Assert.True(GameRun.RunUntil(() => GameRun.Find<AlertContentElements>() != null && !PanelManager.Instance.IsPanelOpening));
		GameRun.Find<AlertContentElements>().YesClick();
	}

	/// <summary>In a clan, the battle's Info tab offers the presents: Take sends act.csp and the block goes; the Clan tab lists the clans, its own marked; the Clansmen tab
	/// (act.cmm) lists the clansmen by their points, then under a title those without points.</summary>
	[Fact]
	public void InAClanTheBattlePanelGivesThePresentsAndListsTheClansmen()
	{
		using (var server = GameRun.StartInCity(InAClan("[]")))
		{
			Ngui.gui.LeftPanel.OpenKingdomsBattle();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<KingdomsCompetitionBonusItemsBlock>() != null && !PanelManager.Instance.IsPanelOpening));
			var presents = GameRun.Find<KingdomsCompetitionBonusItemsBlock>();
			Assert.True(presents.Visible);
			presents.TakeBtnClick();
			Assert.True(GameRun.RunUntil(() => !presents.Visible && DataHelper.GetUserItem(42) != null));
			Assert.Contains("act.csp", server.Received);
			Assert.Equal(2, DataHelper.GetUserItem(42).Count);

			// The Clan tab: the clans' rating (act.evr2 "ar": 1), the own clan marked.
			GameRun.Find<TabControl>().GetTabButton(2).Click();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CompetitionRatingItemsList>() != null));
			var clans = GameRun.Panel<CompetitionInfoPanel>().GetChilds<CompetitionRatingItemsList>(true).ToArray();
			Assert.Equal(new[] { "[RVN] Ravens", "[WLF] Wolves" }, clans.Select(c => c.Nickname));
			Assert.Equal(new[] { false, true }, clans.Select(c => c.Selected));

			GameRun.Find<TabControl>().GetTabButton(3).Click();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.cmm") && GameRun.Find<KingdomCompetitionMembersListTitle>() != null));
			var rows = GameRun.Panel<CompetitionInfoPanel>().GetChilds<CompetitionAllianceMemberControl>(true);
			Assert.Equal(new[] { "Asa 50", "Ragnar 20", "Bjorn 0" }, rows.Select(r => r.Nickname + " " + r.Rating));
		}
	}

	private static KingdomsCompetitionOtherWarsBlock[] OtherWars()
	{
		return GameRun.Panel<CompetitionInfoPanel>().GetChilds<KingdomsCompetitionOtherWarsBlock>(true).ToArray();
	}

	private static int Kingdom(KingdomsInfoView view)
	{
		return ((Data.KingdomData)typeof(KingdomsInfoView).GetField("_data", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(view)).KingdomId;
	}
}
