using System.Linq;
using Braredex.Vikings.Server.API.Dictionary;
using Data;
using ServerStandIn;
using Xunit;

// The army, barracks and hospital.
[Collection("Engine")]
public class ArmyTests
{
	/// <summary>Ragnar's city with a castle, a barracks, a hospital, 100 warriors, the training queue given and 20 wounded warriors.</summary>
	private static string State(string queue = "")
	{
		return "{" + GameRun.Login + ", " + GameRun.User + @", ""cities"": [{""cid"": 1, ""n"": ""Home"", ""ct"": 1, ""x"": 10, ""y"": 20, ""kid"": 1,
			""rss"": [{""rid"": 1, ""v"": 50000, ""c"": 90000}, {""rid"": 2, ""v"": 50000, ""c"": 90000}, {""rid"": 3, ""v"": 50000, ""c"": 90000}, {""rid"": 4, ""v"": 50000, ""c"": 90000}, {""rid"": 5, ""v"": 50000, ""c"": 90000}],
			""bld"": [{""bkk"": ""b1"", ""bid"": 1, ""l"": 1, ""pid"": 1}, {""bkk"": ""b2"", ""bid"": 10, ""l"": 1, ""pid"": 2}, {""bkk"": ""b3"", ""bid"": 17, ""l"": 1, ""pid"": 3}],
			""blq"": [], ""drq"": [], ""unt"": [{""uid"": 1, ""c"": 100}], ""utq"": [" + queue + @"], ""lzr"": [{""uid"": 1, ""c"": 20}], ""lrr"": []}]}";
	}

	private static readonly UnitId Warrior = (UnitId)1, Archer = (UnitId)2;
	private readonly System.Collections.Concurrent.ConcurrentQueue<string> _sent = new System.Collections.Concurrent.ConcurrentQueue<string>();

	/// <summary>The game in the city of the state (a dialog left by an earlier run closed first); the commands' texts are kept for Sent.</summary>
	private GameServer Start(string state)
	{
		if (PanelManager.Instance != null)
			PanelManager.CloseAll();
		GameServer server = GameRun.StartInCity(state);
		server.Log += line => { if (line.StartsWith("recv ")) _sent.Enqueue(line.Substring(5)); };
		return server;
	}

	/// <summary>The last text of the command sent, or "".</summary>
	private string Sent(string command)
	{
		return _sent.LastOrDefault(t => t.Contains("\"e\":\"" + command + "\"")) ?? "";
	}

	private static CityData City { get { return CoreBase.Game.User.CurrentCity; } }

	private static BuildingData Building(int bid)
	{
		return CoreBase.Game.User.CurrentCity.Buildings.Values.First(b => b.Id == bid);
	}

	/// <summary>Waits until the panel T is open and no other is opening (a tap lands only then).</summary>
	private static bool Shown<T>() where T : DynamicPanel
	{
		return GameRun.RunUntil(() => GameRun.Panel<T>() != null && !PanelManager.Instance.IsPanelOpening);
	}

	[Fact]
	public void TrainSpeedUpHealAndDismiss()
	{
		using (var server = Start(State()))
		{
			// Barracks, Forces tab: the archers' item, then its panel's train block.
			PanelManager.OpenBuildingPanel(Building(10), 1);
			Assert.True(Shown<BuildingPanel>());
			var archers = GameRun.Panel<BuildingPanel>().GetChilds<BarrackUnitListItem>(true).First(i => i.Unit.Id == Archer);
			Assert.Equal("0", archers.Count);
			archers.Click();
			Assert.True(Shown<UnitPanel>());
			var train = GameRun.Find<BarrackTrainBlock>();
			train.Slider.SetSelectedCount(10);
			train.ImproveClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.uta")));
			Assert.Contains(@"""e"":""act.uta"",""cid"":1,""uid"":2,""c"":10", Sent("act.uta"));
			// Back on the barracks' Training tab, the queue shows the 10 archers.
			Assert.True(GameRun.RunUntil(() => GameRun.Find<BarrackTrainingProgressBlock>() is BarrackTrainingProgressBlock b && b.Visible && b.Title != null && b.Title.Contains("10")));
			GameRun.Find<BarrackTrainingProgressBlock>().BoostClick();
			Assert.True(Shown<UnitTrainingSpeedupPanel>());
			GameRun.Find<ResourceItem>().Use();
			Assert.True(GameRun.RunUntil(() => City.Units.ContainsKey(Archer) && City.Units[Archer].Count == 10));
			Assert.Contains("act.uts", server.Received);

			// Hospital, Recovery tab: all 20 wounded chosen and healed; the tab shows the healing and no wounded are left.
			PanelManager.CloseAll();
			PanelManager.OpenBuildingPanel(Building(17), 1);
			Assert.True(Shown<BuildingPanel>());
			GameRun.Find<HospitalCapacityBlock>().SelectAllClick();
			GameRun.Find<HospitalHealBlock>().ImproveClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<HospitalContent>().IsHealing && CoreBase.Game.User.RecoveryUnits.Count == 0));
			Assert.Contains(@"""e"":""act.lzr"",""cid"":1,""unt"":[{""uid"":1,""c"":20}]", Sent("act.lzr"));
			Assert.Equal(20, DataHelper.GetRecoveryQueueUnitsNumber(1));

			// The warrior's details opened to dismiss (as the city's army list does): 5 go, 95 remain.
			PanelManager.CloseAll();
			PanelManager.OpenUnitDetails(1, Warrior, true, true, true);
			Assert.True(Shown<UnitPanel>());
			var remove = GameRun.Find<BarrackRemoveUnitBlock>();
			remove.Slider.SetSelectedCount(5);
			remove.ImproveClick();
			Assert.True(Shown<BarrackRemoveDialog>());
			GameRun.Find<BarrackRemoveControl>().SpeedUpClick();
			Assert.True(GameRun.RunUntil(() => City.Units[Warrior].Count == 95));
			Assert.Contains(@"""e"":""act.und"",""cid"":1,""uid"":1,""c"":5", Sent("act.und"));
		}
	}

	[Fact]
	public void TrainingNoneOrWhileBusyIsRefusedAndTheQueueCanBeCancelled()
	{
		// A barracks being demolished gives no room: the slider holds 0 and training asks for at least 1.
		using (var server = Start(State().Replace(@"""drq"": []", @"""drq"": [{""dkk"": ""d1"", ""bkk"": ""b2"", ""bid"": 10, ""l"": 1, ""pid"": 2, ""s"": 600, ""t"": 600}]")))
		{
			PanelManager.OpenUnitDetails(1, Archer, true, false, false, true);
			Assert.True(Shown<UnitPanel>());
			var train = GameRun.Find<BarrackTrainBlock>();
			Assert.Equal(0, train.Slider.SelectedCount);
			train.ImproveClick();
			Assert.True(Shown<AlertDialog>());
			Assert.Equal(Language.Message.YouHaveToChooseAtLeast1Warrior, GameRun.Panel<AlertDialog>().Data.Get<string>("text"));
		}
		using (var server = Start(State(queue: @"{""tkk"": ""t1"", ""uid"": 1, ""c"": 5, ""s"": 600, ""t"": 600}")))
		{
			PanelManager.OpenUnitDetails(1, Archer, true, false, false, true);
			Assert.True(Shown<UnitPanel>());
			var train = GameRun.Find<BarrackTrainBlock>();
			train.Slider.SetSelectedCount(10);
			train.ImproveClick();
			Assert.True(Shown<BarrackFullDialog>());
			Assert.Equal("t1", GameRun.Panel<BarrackFullDialog>().Data.QueueKey);
			GameRun.Wait(0.5);
			Assert.DoesNotContain("act.uta", server.Received);

			// The Training tab's cancel, confirmed: the queue goes.
			PanelManager.CloseAll();
			PanelManager.OpenBuildingPanel(Building(10), 2);
			Assert.True(Shown<BuildingPanel>());
			GameRun.Find<BarrackTrainingProgressBlock>().CancelClick();
			Assert.True(Shown<AlertDialog>());
			GameRun.Find<AlertContentElements>().YesClick();
			Assert.True(GameRun.RunUntil(() => City.UnitsQueue.Count == 0));
			Assert.Contains(@"""e"":""act.utd"",""cid"":1,""tkk"":""t1""", Sent("act.utd"));
		}
	}

	[Fact]
	public void AUnitWithNoResourcePriceToHealNeedsNoResources()
	{
		// No lazaret costs, a lazaret cost in gold only, a lazaret cost of nothing: the heal's shortfall scan finds no resources.
		foreach (var unit in new[] { @"{""unitId"": 1}", @"{""unitId"": 1, ""lazaretCosts"": {""obtains"": [{""obtainType"": 1, ""prices"": [{""type"": 2, ""value"": 1}]}]}}",
			@"{""unitId"": 1, ""lazaretCosts"": {""obtains"": [{""obtainType"": 0, ""prices"": []}]}}" })
			Assert.Empty(new DictionaryInfo.RecoveryUnitObtainsData(new DictionaryInfo.Unit(SimpleJson.JSON.Parse(unit)), 5).Resources);
	}

	[Fact]
	public void HealingNoneIsRefusedAndTheHealingSpedUpEnds()
	{
		using (var server = Start(State()))
		{
			PanelManager.OpenBuildingPanel(Building(17), 1);
			Assert.True(Shown<BuildingPanel>());
			GameRun.Find<HospitalHealBlock>().ImproveClick();
			Assert.True(Shown<AlertDialog>());
			Assert.Equal(Language.Message.YouHaventChosenAnyWarriorToRecover, GameRun.Panel<AlertDialog>().Data.Get<string>("text"));
			PanelManager.Back();
			Assert.True(Shown<BuildingPanel>());
			GameRun.Find<HospitalCapacityBlock>().SelectAllClick();
			GameRun.Find<HospitalHealBlock>().ImproveClick();
			var hospital = GameRun.Find<HospitalContent>();
			Assert.True(GameRun.RunUntil(() => hospital.IsOver));
			Assert.DoesNotContain("act.lzr", server.Received.Take(server.Received.Length - 1));

			// Speed-up from the healing's progress block: the panel closes with the queue, the warriors come back.
			GameRun.Panel<BuildingPanel>().GetChilds<ProgressBlock>(true).First(b => b.GetType().Name == "HospitalOverProgressBlock").BoostClick();
			Assert.True(Shown<HospitalSpeedupPanel>());
			Assert.False(hospital.IsOver);
			GameRun.Find<ResourceItem>().Use();
			Assert.True(GameRun.RunUntil(() => City.Units[Warrior].Count == 120 && GameRun.Panel<BuildingPanel>() != null));
			Assert.Contains("act.lzs", server.Received);
			Assert.False(hospital.IsHealing);
			Assert.False(hospital.IsOver);
		}
	}

	[Fact]
	public void FallenWarriorsResurrectedComeBackWhenTheQueueEnds()
	{
		using (var server = Start(State().Replace(@"""lrr"": []", @"""lrr"": [], ""rcv"": [{""uid"": 1, ""c"": 10}]")))
		{
			PanelManager.OpenBuildingPanel(Building(17), 2);
			Assert.True(Shown<BuildingPanel>());
			var resurrect = GameRun.Find<HospitalResurrectBlock>();
			resurrect.SelectAllClick();
			resurrect.DonateImproveClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<HospitalContentResurrection>().IsHealing && !resurrect.Visible));
			Assert.Contains(@"""e"":""act.rcv"",""cid"":1,""unt"":[{""uid"":1,""c"":10}]", Sent("act.rcv"));
			server.Change(state => ((System.Text.Json.Nodes.JsonObject)state["cities"][0]["rcq"][0])["end"] = 0);
			Assert.True(GameRun.RunUntil(() => City.Units[Warrior].Count == 110 && CoreBase.Game.User.ResurrectionQueue.Count == 0));
			Assert.True(GameRun.RunUntil(() => GameRun.Find<HospitalContentResurrection>().GetChilds<HospitalMessageBlock>(true).Single().Visible && !resurrect.Visible));
		}
		// A resurrection running at the start shows on the tab; its cancel, confirmed, returns the 5 to the fallen.
		using (var server = Start(State().Replace(@"""lrr"": []", @"""lrr"": [], ""rcv"": [{""uid"": 1, ""c"": 10}], ""rcq"": [{""lkk"": ""r1"", ""unt"": [{""uid"": 1, ""c"": 5}], ""s"": 600, ""end"": 9999999999}]")))
		{
			PanelManager.OpenBuildingPanel(Building(17), 2);
			Assert.True(Shown<BuildingPanel>());
			Assert.True(GameRun.RunUntil(() => GameRun.Find<HospitalContentResurrection>().IsOver));
			GameRun.Find<HospitalContentResurrection>().GetChilds<ProgressBlock>(true).First(b => b.GetType().Name == "HospitalOverProgressBlock").CancelClick();
			Assert.True(Shown<AlertDialog>());
			GameRun.Find<AlertContentElements>().YesClick();
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.ResurrectionQueue.Count == 0 && CoreBase.Game.User.ResurrectionUnits[Warrior] == 15));
			Assert.Contains(@"""e"":""act.lzn"",""cid"":1,""lkk"":""r1""", Sent("act.lzn"));
		}
	}
}
