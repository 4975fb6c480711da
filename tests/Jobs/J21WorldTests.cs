using System.Linq;
using Assets.Scripts.NGUIScripts.Helpers;
using Braredex.Vikings.Server.API.Dictionary;
using Xunit;

// J21: the world map (sectors, cell taps), go to position.
[Collection("Engine")]
public class J21WorldTests
{
	/// <summary>The player's city at (100,200,1) with 300 warriors and a Command Center (1000 units a march), a free food
	/// location (level 1) at (102,204,1), and two 5-minute speed-up items.</summary>
	private static string State()
	{
		return GameRun.State(@"""kingdoms"": [{""kid"": 1, ""x"": 0, ""y"": 0, ""n"": ""Name""}],
			""world"": [{""lx"": 100, ""ly"": 200, ""kid"": 1, ""lid"": 1, ""cid"": 1, ""usr"": {""uid"": 1, ""fn"": ""Ragnar""}}, {""lx"": 102, ""ly"": 204, ""kid"": 1, ""lid"": 4, ""l"": 1}], ""items"": [{""iid"": 1, ""c"": 2}]")
			.Replace(@"""lx"": 10, ""ly"": 20", @"""lx"": 100, ""ly"": 200").Replace(@"""x"": 10, ""y"": 20", @"""x"": 100, ""y"": 200")
			.Replace(@"""pid"": 1}]", @"""pid"": 1}, {""bkk"": ""b3"", ""bid"": 3, ""l"": 1, ""pid"": 3}]")
			.Replace(@"""unt"": []", @"""unt"": [{""uid"": 2, ""c"": 300}], ""her"": {""n"": ""Bjorn"", ""l"": 1, ""arm"": [], ""skl"": []}");
	}

	/// <summary>The map's cell at (x, y) of kingdom 1, once its sector has come.</summary>
	private static KingdomLocation Cell(int x, int y)
	{
		KingdomBlock block;
		Assert.True(GameRun.RunUntil(() => KingdomView_v2.Instance.ActiveBlocks.TryGetValue(new Point(x / 4, y / 8, 1), out block)
			&& CoreBase.Game.User.WorldLocations.ContainsKey(new Point(x, y, 1))));
		KingdomView_v2.Instance.ActiveBlocks.TryGetValue(new Point(x / 4, y / 8, 1), out block);
		return block.Config.Single(c => c.Location.Point.X == x && c.Location.Point.Y == y).Location;
	}

	/// <summary>Capture in the open location dialog: the send panel's block.</summary>
	private static WorldSendBlock Capture()
	{
		GameRun.Find<WorldGrabButtonBlock>().ButtonClick();
		Assert.True(GameRun.RunUntil(() => GameRun.Panel<WorldSendUnitsPanel>() != null && !PanelManager.Instance.IsPanelOpening));
		return GameRun.Find<WorldSendBlock>();
	}

	[Fact]
	public void TheMapShowsTheSectorsAroundTheCityAndCaptureSendsTheChosenUnits()
	{
		using (var server = GameRun.StartInCity(State()))
		{
			Ngui.gui.UpPanel.GoToUserCity();
			Assert.True(GameRun.RunUntil(() => ViewSwitcher.Instance.CurrentViewType == GUILocationType.World && server.Received.Contains("act.kns")));
			Assert.InRange(KingdomView_v2.Instance.ActiveBlocks.Count, 1, 2000); // the blocks in view, not the whole kingdom
			Cell(102, 204).OnClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<WorldLocationDialog>() != null && !PanelManager.Instance.IsPanelOpening));
			Assert.Equal(LocationType.ResourceFood, GameRun.Panel<WorldLocationDialog>().Data.WorldLocation.Data.Type);
			var send = Capture();
			send.SendClick(); // nothing chosen: the warning, and nothing is sent
			Assert.True(GameRun.RunUntil(() => PanelManager.Instance.ActivePanel is AlertDialog && !PanelManager.Instance.IsPanelOpening));
			Assert.Equal((string)Language.Message.YouHaveToChooseAtLeast1Warrior, PanelManager.Instance.ActivePanel.Data.Get<string>("text"));
			GameRun.Wait();
			Assert.DoesNotContain("act.mra", server.Received);
			PanelManager.Back();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<WorldSendUnitsPanel>() != null && !PanelManager.Instance.IsPanelOpening));
			send.ChooseAllClick();
			Assert.True(GameRun.RunUntil(() => send.LastCount == 300), "selected: " + send.LastCount);
			send.SendClick();
			var city = CoreBase.Game.User.CurrentCity;
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.mra") && city.March.Count == 1));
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
			block.PositionX = "600";
			block.PositionY = "204";
			block.RightBtnClick();
			Assert.True(block.MessageIsVisible);
			Assert.Equal(Language.Bookmarks_Dialog.EnteredWrongCoordinates, block.MessageLabel);
			Assert.False(block.WrongX);
			Assert.True(block.WrongY);
			GameRun.Wait();
			Assert.NotNull(GameRun.Panel<GoToPositionDialog>());
			Assert.DoesNotContain("act.kns", server.Received);
		}
	}
}
