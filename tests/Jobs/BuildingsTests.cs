/*
 * Drives building in a city through the city view's cells and buildings, the store, improve and
 * speed-up panels, and checks the queue and levels the server sends back. State builds city 1 with
 * a castle, a level-1 farm on placement 8, equal amounts of two resources and two speed-up items;
 * Upgrading adds a queued farm upgrade. Helpers wait for panels to settle (Find, Improve,
 * CloseAll) and for the city to load (Loaded) before acting. Money checks start from the default
 * state's money of 100.
 */
using System.Linq;
using Xunit;

// Buildings in the city: build on a free placement, upgrade, the busy builder, speed-up with an item; the city's rename.
[Collection("Engine")]
public class BuildingsTests
{
	/// <summary>
	/// The default state's building list, replaced below to add the farm.
	/// </summary>
	private const string Castle = @"""bld"": [{""bkk"": ""b1"", ""bid"": 1, ""l"": 1, ""pid"": 1}]";

	/// <summary>City 1 with a castle and a level-1 farm on placement 8, the resources given (food, metal), two
	/// 5-minute construction speed-up items; the tutorial's quests closed.</summary>
	private static string State(int resources)
	{
		// Both resources get the same value, capped at 20000: State(5000) suffices, while
		// State(10) does not.
		string rss = @"""rss"": [{""rid"": 1, ""v"": " + resources + @", ""g"": 0, ""c"": 20000}, {""rid"": 4, ""v"": " + resources + @", ""g"": 0, ""c"": 20000}]";
		return GameRun.State(@"""items"": [{""iid"": 1, ""c"": 2}], ""questsClosed"": [{""qid"": 1}, {""qid"": 5}]")
			.Replace(Castle, @"""bld"": [{""bkk"": ""b1"", ""bid"": 1, ""l"": 1, ""pid"": 1}, {""bkk"": ""farm"", ""bid"": 11, ""l"": 1, ""pid"": 8}]")
			.Replace(@"""rss"": []", rss);
	}

	[Fact]
	public void BuildBarracksThenSpeedItUpWithAnItem()
	{
		using (var server = GameRun.StartInCity(State(5000)))
		{
			var log = new System.Collections.Concurrent.ConcurrentQueue<string>();
			server.Log += log.Enqueue;
			CityData city = Loaded();
			Cell(2).OnClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<BuildingsStoreItem>() != null && !PanelManager.Instance.IsPanelOpening));
			var names = GameRun.Panel<BuildingsStorePanel>().GetChilds<BuildingsStoreItem>(true).Select(i => i.Building.Type).ToList();
			Assert.Contains(DictionaryInfo.BuildingType.Barracks, names);
			Assert.DoesNotContain(DictionaryInfo.BuildingType.Food, names);

			GameRun.Panel<BuildingsStorePanel>().GetChilds<BuildingsStoreItem>(true).First(i => i.Building.Type == DictionaryInfo.BuildingType.Barracks).Click();
			Improve();
			// The new barracks is queued as building 10 on placement 2 with time left.
			Assert.True(GameRun.RunUntil(() => city.BuildingsQueue.Count == 1));
			Data.BuildingData queued = city.BuildingsQueue.Values.Single();
			Assert.Equal(10, queued.Id);
			Assert.Equal(2, queued.PlacementId);
			Assert.True(queued.RemainingTime > 0);
			// The rotation the improve block builds with (1) goes with the request, as the bld events' "r".
			Assert.Contains(log, l => l.StartsWith("recv") && l.Contains("\"e\":\"act.bda\"") && l.Contains("\"r\":1"));

			Farm().OnClick();
			Improve();
			// With the only builder busy, improving the farm opens the busy dialog and sends no
			// act.bdu.
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<BuildingIsInProcessDialog>() != null));
			Assert.DoesNotContain("act.bdu", server.Received);

			CloseAll();
			// Speed-up opens for the queued barracks by its queue key.
			PanelManager.ShowBuildingSpeedup(1, queued.QueueKey);
			ResourceItem item = null;
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<BuildingSpeedupPanel>() != null && (item = GameRun.Panel<BuildingSpeedupPanel>().GetChilds<ResourceItem>(true).FirstOrDefault(i => i.Item != null && i.Item.Id == 1)) != null && !PanelManager.Instance.IsPanelOpening));
			item.Use();
			// Using item 1 ends the construction: the queue empties, the barracks stands at level
			// 1, and the item count drops 2 to 1.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.bds") && city.BuildingsQueue.Count == 0
				&& city.Buildings.Values.Single(b => b.PlacementId == 2).Level == 1));
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.Items[1].Count == 1));

			CloseAll();
			Farm().OnClick();
			Improve();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.bdu") && city.BuildingsQueue.Count == 1));
			// With the builder free again, the farm upgrade is queued for level 2.
			Assert.Equal(2, city.BuildingsQueue.Values.Single().Level);
		}
	}

	/// <summary>State(5000) with the farm's upgrade to level 2 queued, ten minutes left.</summary>
	private static string Upgrading()
	{
		// The end is ten minutes ahead and s is 600, so the queue entry has the stated time left.
		long end = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 600;
		return State(5000).Replace(@"""blq"": []", @"""blq"": [{""ckk"": ""q1"", ""bkk"": ""farm"", ""bid"": 11, ""l"": 2, ""pid"": 8, ""s"": 600, ""end"": " + end + "}]");
	}

	[Fact]
	public void SpeedUpWithGoldBuysTheItemAndEndsTheUpgrade()
	{
		using (var server = GameRun.StartInCity(Upgrading()))
		{
			CityData city = Loaded();
			Assert.True(GameRun.RunUntil(() => city.BuildingsQueue.Count == 1));
			PanelManager.ShowBuildingSpeedup(1, "q1");
			ResourceItem hour = null;
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && GameRun.Panel<BuildingSpeedupPanel>() != null
				&& (hour = GameRun.Panel<BuildingSpeedupPanel>().GetChilds<ResourceItem>(true).FirstOrDefault(i => i.Item != null && i.Item.Id == 2)) != null));
			// Item 2 is not held, so it is bought and used: money 100 to 70, and the farm reaches
			// level 2.
			hour.BuyAndUse();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.bds") && city.BuildingsQueue.Count == 0 && city.Buildings["farm"].Level == 2));
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.Money == 70));
		}
	}

	[Fact]
	public void WhileTheBuilderWorksAnotherBuildingIsBuiltForGold()
	{
		using (var server = GameRun.StartInCity(Upgrading()))
		{
			CityData city = Loaded();
			Assert.True(GameRun.RunUntil(() => city.BuildingsQueue.Count == 1));
			Cell(2).OnClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<BuildingsStoreItem>() != null && !PanelManager.Instance.IsPanelOpening));
			GameRun.Panel<BuildingsStorePanel>().GetChilds<BuildingsStoreItem>(true).First(i => i.Building.Type == DictionaryInfo.BuildingType.Barracks).Click();
			// Donating builds the barracks at once for 5 gold (100 to 95) while q1 stays the only
			// queued job.
			Find<BuildingImproveBlock>().DonateImproveClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.bda") && city.Buildings.Values.Any(b => b.PlacementId == 2 && b.Level == 1)));
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.Money == 95));
			Assert.Equal("q1", city.BuildingsQueue.Values.Single().QueueKey);
		}
	}

	[Fact]
	public void ASecondBuilderHiredFromTheBusyDialogTakesTheNextConstruction()
	{
		// Item 62: the second builder for two days (boost 14)
		using (var server = GameRun.StartInCity(Upgrading().Replace(@"""items"":", @"""boostItems"": {""62"": 14}, ""items"":")))
		{
			CityData city = Loaded();
			Assert.True(GameRun.RunUntil(() => city.BuildingsQueue.Count == 1));
			Cell(2).OnClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<BuildingsStoreItem>() != null && !PanelManager.Instance.IsPanelOpening));
			GameRun.Panel<BuildingsStorePanel>().GetChilds<BuildingsStoreItem>(true).First(i => i.Building.Type == DictionaryInfo.BuildingType.Barracks).Click();
			Improve();
			Find<HireSecondBuilderBlock>().OnHireClick();
			ResourceItem builder = null;
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && (builder = GameRun.Find<ResourceItem>()) != null && builder.Item != null));
			builder.BuyAndUse();
			// Buying the builder adds the second-builder boost, and money drops 100 to 60.
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.Boosts.ContainsKey(Braredex.Vikings.Server.API.Dictionary.BoostType.SecondBuilderBoost) && CoreBase.Game.User.Money == 60));

			PanelManager.Back();
			// Two Backs return to the barracks' improve block, and this time the build is queued
			// as a second job.
			PanelManager.Back();
			Improve();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.bda") && city.BuildingsQueue.Count == 2));
		}
	}

	[Fact]
	public void CancellingAnUpgradeAsksThenEmptiesTheQueue()
	{
		using (var server = GameRun.StartInCity(Upgrading()))
		{
			CityData city = Loaded();
			Assert.True(GameRun.RunUntil(() => city.BuildingsQueue.Count == 1));
			PanelManager.OpenBuildingPanel(city.Buildings["farm"]);
			Assert.True(GameRun.RunUntil(() => Find<BuildingProgressBlock>().Visible));
			// Cancel asks first; yes sends act.bdn, empties the queue and leaves the farm at level
			// 1.
			Find<BuildingProgressBlock>().CancelClick();
			Find<AlertContentElements>().YesClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.bdn") && city.BuildingsQueue.Count == 0));
			Assert.Equal(1, city.Buildings["farm"].Level);
		}
	}

	[Fact]
	public void UpgradeWithTooFewResourcesOffersResourcesAndSendsNothing()
	{
		using (var server = GameRun.StartInCity(State(10)))
		{
			PanelManager.OpenBuildingPanel(Loaded().Buildings["farm"]);
			Improve();
			// Too few resources open the resource shop instead of sending act.bdu.
			Assert.True(GameRun.RunUntil(() => PanelManager.Instance.ActivePanel is ResourcesShopPanel));
			GameRun.Wait();
			Assert.DoesNotContain("act.bdu", server.Received);

			// buys the lack: a thousand wood and a thousand food, bought and used from the panel
			foreach (int id in new[] { 3, 4 })
			{
				ResourceItem item = PanelManager.Instance.ActivePanel.GetChilds<ResourceItem>(true).First(i => i.Item != null && i.Item.Id == id);
				item.BuyAndUse();
				// Each purchase completes, with no pending use or command, before the next item is
				// bought.
				Assert.True(GameRun.RunUntil(() => !BuyableItem.WaitingForUse && !Server.BasePlugin.IsWaitCommand));
			}
			// Both purchases together cost 20 (100 to 80), and food reaches at least 1000.
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.Money == 80 && Loaded().Resources[Braredex.Vikings.Server.API.Dictionary.ResourceType.Food].Value >= 1000));
			PanelManager.Back();
			Improve();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.bdu") && Loaded().BuildingsQueue.Count == 1));
		}
	}

	[Fact]
	public void TheLastBarracksCannotBeDemolishedTheFarmCan()
	{
		string barracks = @", {""bkk"": ""barracks"", ""bid"": 10, ""l"": 1, ""pid"": 3}]";
		// The barracks is appended by rewriting the farm's closing text, so the farm must be the
		// list's last entry.
		using (var server = GameRun.StartInCity(State(5000).Replace(@"""pid"": 8}]", @"""pid"": 8}" + barracks)))
		{
			CityData city = Loaded();
			Assert.True(GameRun.RunUntil(() => city.Buildings.ContainsKey("barracks")));
			PanelManager.OpenBuildingPanel(city.Buildings["barracks"]);
			BuildingRemoveBlock barracksRemove = Find<BuildingRemoveBlock>();
			// The only barracks has its remove button disabled, and pressing it opens no delete
			// dialog.
			Assert.False(barracksRemove.ButtonEnabled);
			barracksRemove.RemoveBuilding();
			GameRun.Wait();
			Assert.Null(PanelManager.Instance.ActivePanel as DeleteBuildingDialog);
			CloseAll();

			PanelManager.OpenBuildingPanel(city.Buildings["farm"]);
			BuildingRemoveBlock remove = Find<BuildingRemoveBlock>();
			Assert.True(remove.ButtonEnabled);
			remove.RemoveBuilding();
			Find<DeleteBuildingDisassembleBlock>().ApplyClick();
			// Demolishing the farm queues it under key "farm" after act.bdd.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.bdd") && city.DestroyQueue.Count == 1));
			Assert.Equal("farm", city.DestroyQueue.Values.Single().Key);

			// the demolition sped up with an item: the farm is gone
			CloseAll();
			PanelManager.OpenBuildingPanel(city.Buildings["farm"]);
			Assert.True(GameRun.RunUntil(() => Find<BuildingProgressBlock>().Visible));
			Find<BuildingProgressBlock>().BoostClick();
			ResourceItem item = null;
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && GameRun.Panel<BuildingSpeedupPanel>() != null
				&& (item = GameRun.Panel<BuildingSpeedupPanel>().GetChilds<ResourceItem>(true).FirstOrDefault(i => i.Item != null && i.Item.Id == 1)) != null));
			item.Use();
			// Item 1 ends the demolition: act.dss, an empty destroy queue, and no farm.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.dss") && city.DestroyQueue.Count == 0 && !city.Buildings.ContainsKey("farm")));
		}
	}

	[Fact]
	public void TheInfoTabShowsWhatEachKindGives()
	{
		string more = @", {""bkk"": ""barracks"", ""bid"": 10, ""l"": 1, ""pid"": 3}, {""bkk"": ""storage"", ""bid"": 5, ""l"": 1, ""pid"": 4}]";
		using (var server = GameRun.StartInCity(State(5000).Replace(@"""pid"": 8}]", @"""pid"": 8}" + more)))
		{
			CityData city = Loaded();
			Assert.True(GameRun.RunUntil(() => city.Buildings.ContainsKey("storage")));
			var words = Language.RewardForBuildingsImprovement;
			// Both sides are sorted, so only the set of rows matters, not their order.
			Assert.Equal(new[] { words.FoodProductionHour, words.FoodCapacity, words.HeroXp, words.Power }.OrderBy(b => b), Bonuses(city, "farm"));
			Assert.Equal(new[] { words.ResourceCapacityWood, words.ResourceCapacityStone, words.ResourceCapacityMetall, words.ResourceCapacityFood, words.HeroXp, words.Power }.OrderBy(b => b), Bonuses(city, "storage"));
			Assert.Equal(new[] { words.NumberOfUnitsInTrain, words.HeroXp, words.Power }.OrderBy(b => b), Bonuses(city, "barracks"));
		}
	}

	/// <summary>The bonus rows of the building's Info tab, sorted.</summary>
	private static string[] Bonuses(CityData city, string key)
	{
		CloseAll();
		PanelManager.OpenBuildingPanel(city.Buildings[key]);
		// Waits until the bonus block is present and the panel settled; the result is found again
		// below.
		Find<BuildingBonusBlock>();
		return GameRun.Find<BuildingBonusBlock>().GetChilds<BuildingBonusItem>(true).Select(i => i.BonusText).OrderBy(b => b).ToArray();
	}

	[Fact]
	public void RenamingTheCityWithAnItemShowsTheNewName()
	{
		// One zeroed statistic per distinct StatisticType value, so the profile has every entry it
		// reads.
		string stt = string.Join(", ", System.Enum.GetValues(typeof(Braredex.Vikings.Server.API.StatisticType)).Cast<int>().Distinct().Select(sid => @"{""sid"": " + sid + @", ""c"": 0}"));
		using (var server = GameRun.StartInCity(GameRun.State(@"""items"": [{""iid"": 33, ""c"": 1}], ""statistics"": [{""uid"": 1, ""stt"": [" + stt + "]}]")
			.Replace(@"""lrr"": []", @"""lrr"": [], ""her"": {""n"": ""Hero"", ""l"": 1, ""x"": 0, ""tid"": 1, ""skl"": [], ""arm"": []}")))
		{
			PanelManager.OpenPlayerProfile();
			TownInfoBlock town = Find<TownInfoBlock>();
			town.ChangeNameClick();
			ChangeTownNameBlock rename = Find<ChangeTownNameBlock>();
			Assert.Equal("Home", rename.TownNameInput);
			rename.TownNameInput = "Uppsala";
			rename.Use();
			// The rename sends act.ctr, the block shows "Uppsala", and the active panel becomes
			// the building panel. Item 33 is used up.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.ctr") && town.TownName == "Uppsala" && PanelManager.Instance.ActivePanel is BuildingPanel));
			Assert.Equal("Uppsala", CoreBase.Game.User.CurrentCity.Name);
			Assert.False(CoreBase.Game.User.Items.ContainsKey(33));
		}
	}

	/// <summary>Waits for a control of the open panel, once the panel is open.</summary>
	private static T Find<T>() where T : DynamicControl
	{
		T control = null;
		// The control type's name is the failure message, so a timeout names what never appeared.
		Assert.True(GameRun.RunUntil(() => (control = GameRun.Find<T>()) != null && !PanelManager.Instance.IsPanelOpening), typeof(T).Name);
		return control;
	}

	/// <summary>City 1 once this session has given its farm and resources.</summary>
	private static CityData Loaded()
	{
		// Waits until the farm and resources are present, since the city's data arrives after
		// start.
		Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.GetCity(1).Buildings.ContainsKey("farm") && CoreBase.Game.User.GetCity(1).Resources.Count > 0));
		return CoreBase.Game.User.GetCity(1);
	}

	/// <summary>Closes the panels and waits until none is open.</summary>
	private static void CloseAll()
	{
		PanelManager.CloseAll();
		Assert.True(GameRun.RunUntil(() => PanelManager.Instance.ActivePanel == null && !PanelManager.Instance.IsPanelOpening));
	}

	/// <summary>The farm's view in the city.</summary>
	private static BuildingView Farm()
	{
		BuildingView view = null;
		// The farm's view is found by its building key among the city view's children.
		Assert.True(GameRun.RunUntil(() => (view = CityView_v2.Instance.GetComponentsInChildren<BuildingView>().FirstOrDefault(v => v.BuildingKey == "farm")) != null));
		return view;
	}

	/// <summary>The city's cell of a free placement.</summary>
	private static CellView Cell(int placementId)
	{
		CellView cell = null;
		// The cell is found by placement id; the tests use placements not taken by any building.
		Assert.True(GameRun.RunUntil(() => (cell = CityView_v2.Instance.GetComponentsInChildren<CellView>().FirstOrDefault(c => c.PlacementId == placementId)) != null));
		return cell;
	}

	/// <summary>Waits for the open building panel, then presses its improve (build) button.</summary>
	private static void Improve()
	{
		BuildingImproveBlock block = null;
		Assert.True(GameRun.RunUntil(() => (block = GameRun.Find<BuildingImproveBlock>()) != null && !PanelManager.Instance.IsPanelOpening));
		// Waiting for IsPanelOpening to clear keeps the click from landing on a panel still
		// opening.
		block.ImproveClick();
	}
}
