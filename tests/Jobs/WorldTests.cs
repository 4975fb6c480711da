/*
 * Exercises the world map, the Command Center's marches, the go-to dialog, the sentinel and spy
 * reports in a running client against a scripted server. State moves the city to a known map
 * position and adds units, a Command Center and speed-up items. March builds entries for the mrq
 * list. The tests click controls directly and wait with RunUntil on both the UI and
 * server.Received, where each action appears as its command name (act.kns, act.mra, act.mrs,
 * act.mrc, act.mrr). Item searches whichever panel is active, so it returns null until the Command
 * Center is open.
 */
using System.Linq;
using Assets.Scripts.NGUIScripts.Helpers;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using Xunit;

// The world map (sectors, cell taps), marches in the Command Center (speed-up, cancel, return), go to position.
[Collection("Engine")]
public class WorldTests
{
	/// <summary>The player's city at (100,200,1) with 300 warriors and a Command Center (1000 units a march), a free food
	/// location (level 1) at (102,204,1), and two 5-minute speed-up items.</summary>
	private static string State()
	{
		// Each Replace needs the exact text of the base state, and a missed match silently keeps
		// the base value. The first two move the city from (10,20) to (100,200), the third adds
		// building id 3 on placement 3, and the last adds 300 units of id 2 and a hero.
		return GameRun.State(@"""kingdoms"": [{""kid"": 1, ""x"": 0, ""y"": 0, ""n"": ""Name""}],
			""world"": [{""lx"": 100, ""ly"": 200, ""kid"": 1, ""lid"": 1, ""cid"": 1, ""usr"": {""uid"": 1, ""fn"": ""Ragnar""}}, {""lx"": 102, ""ly"": 204, ""kid"": 1, ""lid"": 4, ""l"": 1}], ""items"": [{""iid"": 15, ""c"": 2}]")
			.Replace(@"""lx"": 10, ""ly"": 20", @"""lx"": 100, ""ly"": 200").Replace(@"""x"": 10, ""y"": 20", @"""x"": 100, ""y"": 200")
			.Replace(@"""pid"": 1}]", @"""pid"": 1}, {""bkk"": ""b3"", ""bid"": 3, ""l"": 1, ""pid"": 3}]")
			.Replace(@"""unt"": []", @"""unt"": [{""uid"": 2, ""c"": 300}], ""her"": {""n"": ""Bjorn"", ""l"": 1, ""arm"": [], ""skl"": []}");
	}

	/// <summary>Capture in the open location dialog: the send panel's block.</summary>
	private static WorldSendBlock Capture()
	{
		GameRun.Find<WorldGrabButtonBlock>().ButtonClick();
		// The send panel must finish opening before the block is looked up, so the returned block
		// belongs to it.
		Assert.True(GameRun.RunUntil(() => GameRun.Panel<WorldSendUnitsPanel>() != null && !PanelManager.Instance.IsPanelOpening));
		return GameRun.Find<WorldSendBlock>();
	}

	[Fact]
	public void TheMapShowsTheSectorsAroundTheCityAndCaptureSendsAMarchListedInTheCommandCenterThatASpeedUpEnds()
	{
		using (var server = GameRun.StartInCity(State()))
		{
			Ngui.gui.UpPanel.GoToUserCity();
			// The wait needs act.kns in Received as well as the world view, so cells are tapped
			// only after the client has asked for its sectors.
			Assert.True(GameRun.RunUntil(() => ViewSwitcher.Instance.CurrentViewType == GUILocationType.World && server.Received.Contains("act.kns")));
			Assert.InRange(KingdomView_v2.Instance.ActiveBlocks.Count, 1, 2000); // the blocks in view, not the whole kingdom
			// The cell at (102,204) is the free food location from State.
			GameRun.Cell(102, 204).OnClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<WorldLocationDialog>() != null && !PanelManager.Instance.IsPanelOpening));
			Assert.Equal(LocationType.ResourceFood, GameRun.Panel<WorldLocationDialog>().Data.WorldLocation.Data.Type);
			var send = Capture();
			send.SendClick(); // nothing chosen: the warning, and nothing is sent
			Assert.True(GameRun.RunUntil(() => PanelManager.Instance.ActivePanel is AlertDialog && !PanelManager.Instance.IsPanelOpening));
			Assert.Equal((string)Language.Message.YouHaveToChooseAtLeast1Warrior, PanelManager.Instance.ActivePanel.Data.Get<string>("text"));
			// Wait lets the client run on, so a wrongly sent act.mra would have arrived before the
			// DoesNotContain check.
			GameRun.Wait();
			Assert.DoesNotContain("act.mra", server.Received);
			// Back closes the alert, and the wait below checks that the send panel is active
			// again.
			PanelManager.Back();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<WorldSendUnitsPanel>() != null && !PanelManager.Instance.IsPanelOpening));
			send.ChooseAllClick();
			// ChooseAll selects all 300 warriors, well under the 1000-unit march cap.
			Assert.True(GameRun.RunUntil(() => send.LastCount == 300), "selected: " + send.LastCount);
			send.SendClick();
			var city = CoreBase.Game.User.CurrentCity;
			// The march must be both sent and listed in the city, one entry in city.March.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.mra") && city.March.Count == 1));

			PanelManager.CloseAll();
			PanelManager.OpenMarchPanel(); // Command Center, Marches tab: the march with its countdown
			CommandCenterMarchItem item = null;
			Assert.True(GameRun.RunUntil(() => (item = GameRun.Find<CommandCenterMarchItem>()) != null && !PanelManager.Instance.IsPanelOpening));
			// Wait lets the list item fill in its countdown before its fields are read.
			GameRun.Wait();
			Assert.False(item.IsTimeUnknown);
			// The 50–60 second range allows for the time that has passed since the march was sent.
			Assert.InRange(item.March.RemainingTime, 50, 60);
			Assert.False(string.IsNullOrEmpty(item.ProgressString));
			Assert.True(item.SpeedupVisible);
			item.SpeedupClick();
			ResourceItem speedup = null;
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<MarchSpeedupPanel>() != null && !PanelManager.Instance.IsPanelOpening
				&& (speedup = GameRun.Panel<MarchSpeedupPanel>().GetChilds<ResourceItem>(true).FirstOrDefault(i => i.Item != null && i.Item.Id == 15)) != null));
			speedup.Use();
			// Using one of the two speed-up items must end the march, leaving count 0 and one item
			// of id 15.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.mrs") && city.March.Count == 0 && CoreBase.Game.User.Items[15].Count == 1));
		}
	}

	/// <summary>A march of 100 units to the food location, its direction did and 60 seconds each way.</summary>
	private static string March(string key, int did)
	{
		// did is written as a raw number. The tests pass 18, 20 and 13 for their on-its-way,
		// arrived and going-home marches, which the later checks treat as such.
		return @"{""mkk"": """ + key + @""", ""mid"": 0, ""did"": " + did + @", ""unt"": [{""uid"": 2, ""c"": 100}], ""h"": false,
			""usr"": {""lcn"": {""lx"": 102, ""ly"": 204, ""kid"": 1, ""lid"": 4, ""l"": 1}}, ""s"": 60, ""t"": 60}";
	}

	/// <summary>The open Command Center's list item of the march.</summary>
	private static CommandCenterMarchItem Item(string key)
	{
		var panel = PanelManager.Instance.ActivePanel;
		// Returns null when no panel is active, so RunUntil can poll it before the Command Center
		// opens. A key not in the list also gives null.
		return panel == null ? null : panel.GetChilds<CommandCenterMarchItem>(true).FirstOrDefault(i => i.March.Key == key);
	}

	[Fact]
	public void AMarchOnItsWayIsCancelledOneArrivedIsCalledBackAndOneGoingHomeOffersNoCancel()
	{
		// The mrq list is inserted after the empty lrr list, which stays in place.
		var marches = @"""lrr"": [], ""mrq"": [" + March("m1", 18) + ", " + March("m2", 20) + ", " + March("m3", 13) + "]";
		using (var server = GameRun.StartInCity(State().Replace(@"""lrr"": []", marches)))
		{
			var city = CoreBase.Game.User.CurrentCity;
			PanelManager.OpenMarchPanel();
			Assert.True(GameRun.RunUntil(() => Item("m3") != null && !PanelManager.Instance.IsPanelOpening));
			Assert.False(Item("m3").CancelVisible); // going home: a speed-up only
			Assert.True(Item("m3").SpeedupVisible);
			Assert.True(Item("m1").CancelVisible);
			Item("m1").CancelClick(); // on its way: cancelled
			// Cancelling a march still on its way removes it outright with act.mrc; no call-back
			// with act.mrr is sent.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.mrc") && !city.March.ContainsKey("m1")));
			Assert.DoesNotContain("act.mrr", server.Received);
			Item("m2").CancelClick(); // arrived: called back, it goes home
			// The arrived march stays in the city's list and now has the Returning direction.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.mrr") && city.March["m2"].Direction == MarchDirection.Returning));
		}
	}

	[Fact]
	public void TheMapsButtonOverALocationWithTheMarchOnItsWayReadsCancelAndCancelsIt()
	{
		using (var server = GameRun.StartInCity(State().Replace(@"""lrr"": []", @"""lrr"": [], ""mrq"": [" + March("m1", 18) + "]")))
		{
			var city = CoreBase.Game.User.CurrentCity;
			Ngui.gui.UpPanel.GoToUserCity();
			Assert.True(GameRun.RunUntil(() => ViewSwitcher.Instance.CurrentViewType == GUILocationType.World && server.Received.Contains("act.kns")));
			GameRun.Cell(102, 204).OnClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<WorldLocationDialog>() != null && !PanelManager.Instance.IsPanelOpening));
			var button = GameRun.Find<WorldGrabButtonBlock>();
			// With a march on its way to the location, the capture button reads Cancel and sends
			// act.mrc, as the Command Center's cancel does.
			Assert.Equal((string)Language.Common.Cancel, button.Text);
			button.ButtonClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.mrc") && !city.March.ContainsKey("m1")));
			Assert.DoesNotContain("act.mrr", server.Received);
			GameRun.Wait();
		}
	}

	[Fact]
	public void GoToWithXOffTheMapShowsTheWarningAndStays()
	{
		using (var server = GameRun.StartInCity(GameRun.State()))
		{
			Ngui.gui.UpPanel.ShowGoToPositionDialog();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<GoToPositionDialog>() != null));
			var block = GameRun.Find<GoToPositionBlock>();
			// RightBtnClick checks the entry at once, so the message and flags are read without a
			// wait.
			block.PositionX = "600";
			block.PositionY = "204";
			block.RightBtnClick();
			Assert.True(block.MessageIsVisible);
			Assert.Equal(Language.Bookmarks_Dialog.EnteredWrongCoordinates, block.MessageLabel);
			Assert.False(block.WrongX);
			Assert.True(block.WrongY);
			GameRun.Wait();
			Assert.NotNull(GameRun.Panel<GoToPositionDialog>());
			// No act.kns means the map did not move to a position.
			Assert.DoesNotContain("act.kns", server.Received);
		}
	}

	[Fact]
	public void SpyOnAnotherPlayersCitySendsTheScoutsAsASpyMarch()
	{
		// Adds 5 units of id 4 and turns the food location into Ivar's city. ChooseAll later picks
		// only the 5, so those units alone go out.
		string state = State().Replace(@"""unt"": [{""uid"": 2, ""c"": 300}]", @"""unt"": [{""uid"": 2, ""c"": 300}, {""uid"": 4, ""c"": 5}]")
			.Replace(@"{""lx"": 102, ""ly"": 204, ""kid"": 1, ""lid"": 4, ""l"": 1}",
				@"{""lx"": 102, ""ly"": 204, ""kid"": 1, ""lid"": 1, ""cid"": 2, ""usr"": {""uid"": 2, ""fn"": ""Ivar""}}");
		using (var server = GameRun.StartInCity(state))
		{
			Ngui.gui.UpPanel.GoToUserCity();
			Assert.True(GameRun.RunUntil(() => ViewSwitcher.Instance.CurrentViewType == GUILocationType.World && server.Received.Contains("act.kns")));
			GameRun.Cell(102, 204).OnClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<WorldLocationDialog>() != null && !PanelManager.Instance.IsPanelOpening));
			var buttons = GameRun.Find<WorldEnemyUserButtonBlock>();
			Assert.Equal((string)Language.Common.Spy, buttons.RightText);
			buttons.RightClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<WorldSendUnitsPanel>() != null && !PanelManager.Instance.IsPanelOpening));
			var send = GameRun.Find<WorldSendBlock>();
			send.ChooseAllClick();
			Assert.True(GameRun.RunUntil(() => send.LastCount == 5), "selected: " + send.LastCount);
			send.SendClick();
			var city = CoreBase.Game.User.CurrentCity;
			Assert.True(GameRun.RunUntil(() => city.March.Count == 1));
			// Single throws unless exactly one march exists, and that march must be of the Spy
			// type.
			Assert.Equal(MarchType.Spy, city.March.Values.Single().Type);
			// The 300 units of id 2 stay at home.
			Assert.Equal(300, city.Units[(UnitId)2].Count);
		}
	}

	[Fact]
	public void TheSentinelShowsAnAllysResourceLocationWithReinforcementAndHelp()
	{
		// Puts an alliance member's location (lid 7) at (15,25), makes the player a member of
		// alliance 1 through the aln key added after ph, and adds building id 6.
		string state = GameRun.State(@"""world"": [{""lx"": 15, ""ly"": 25, ""kid"": 1, ""lid"": 7, ""lv"": 2, ""usr"": {""uid"": 2, ""fn"": ""Asa"", ""aln"": {""aid"": 1}}}],
			""alliances"": [{""aid"": 1, ""n"": ""Wolves"", ""t"": ""WLF"", ""g"": ""0;0;0;0"", ""d"": """", ""l"": ""en"", ""sid"": 0, ""mm"": 50, ""mmb"": []}]")
			.Replace(@"""ph"": """",", @"""ph"": """", ""aln"": {""aid"": 1},").Replace(@"""pid"": 1}]", @"""pid"": 1}, {""bkk"": ""b6"", ""bid"": 6, ""l"": 1, ""pid"": 6}]");
		using (var server = GameRun.StartInCity(state))
		{
			// (LocationType)7 matches the lid 7 of the world entry.
			PanelManager.OpenSentinelPanel((LocationType)7, 1);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ResourceLocation>() != null && !PanelManager.Instance.IsPanelOpening));
			// Assert.Equal compares the sequences in order, so Reinforcement must come before
			// Help.
			Assert.Equal(new[] { (string)Language.Common.Reinforcement, (string)Language.Common.Help },
				GameRun.Find<ResourceLocation>().GetChilds<SentinelButton>(true).Select(b => b.ButtonText));
		}
	}

	[Fact]
	public void AMarchIsSpedUpWithGoldBuyingTheSpeedUp()
	{
		// The items list is emptied, so the speed-up has to be bought.
		string state = State().Replace(@"""items"": [{""iid"": 15, ""c"": 2}]", @"""items"": []").Replace(@"""lrr"": []", @"""lrr"": [], ""mrq"": [" + March("m1", 18) + "]");
		using (var server = GameRun.StartInCity(state))
		{
			var city = CoreBase.Game.User.CurrentCity;
			PanelManager.OpenMarchPanel();
			Assert.True(GameRun.RunUntil(() => Item("m1") != null && !PanelManager.Instance.IsPanelOpening));
			Item("m1").SpeedupClick();
			ResourceItem speedup = null;
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<MarchSpeedupPanel>() != null && !PanelManager.Instance.IsPanelOpening
				&& (speedup = GameRun.Panel<MarchSpeedupPanel>().GetChilds<ResourceItem>(true).FirstOrDefault(i => i.Item != null && i.Item.Id == 15)) != null));
			speedup.BuyAndUse();
			// After the purchase the march must be gone and the user's gold must read 95.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.mrs") && city.March.Count == 0 && CoreBase.Game.User.Money == 95));
		}
	}

	[Fact]
	public void ASpyReportOpensWithTheSpiedArmy()
	{
		const string report = @"{""mkk"": ""r1"", ""gid"": 2, ""tid"": 0, ""u"": true, ""tm"": 1100, ""bid"": 10, ""rid"": 0, ""rnf"": [], ""ats"": [],
			""lcn"": {""lx"": 102, ""ly"": 204, ""kid"": 1}, ""atc"": {""bns"": [], ""unt"": [{""uid"": 4, ""t"": 5, ""s"": 5}], ""usr"": {""uid"": 1, ""fn"": ""Ragnar"", ""aln"": {""aid"": 0}, ""lcn"": {""lx"": 100, ""ly"": 200, ""kid"": 1}}},
			""def"": {""bns"": [], ""unt"": [{""uid"": 1, ""t"": 40, ""s"": 40}], ""usr"": {""uid"": 2, ""fn"": ""Ivar"", ""aln"": {""aid"": 0}, ""lcn"": {""lx"": 102, ""ly"": 204, ""kid"": 1, ""lid"": 1}}}}";
		using (var server = GameRun.StartInCity(GameRun.State(@"""mails"": [" + report + "]")))
		{
			PanelManager.OpenMails();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Tabs>() != null && !PanelManager.Instance.IsPanelOpening));
			// The second tab of the mail panel is the one that holds the reports.
			GameRun.Find<Tabs>().GetChilds<TabButton>()[1].Click();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ReportMailListItem>() != null));
			Assert.Contains(Language.Mail_Dialog.SuccessfulEspionage, GameRun.Find<ReportMailListItem>().Nickname);
			GameRun.Find<ReportMailListItem>().Click();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ReportMailSpyUnitsInfoBlock>() != null && !PanelManager.Instance.IsPanelOpening));
			// The lost count sits inside NGUI colour markup, [ffcf0f]…[-]. The 40 is the
			// defender's unit 1 count from the report.
			Assert.Contains("[ffcf0f]40[-]", GameRun.Find<ReportMailSpyUnitsInfoBlock>().MessageLost);
			GameRun.Wait();
			// The test also fails if opening the report brought up a ConnectionErrorDialog.
			Assert.False(ConnectionErrorDialog.IsExist);
		}
	}
}
