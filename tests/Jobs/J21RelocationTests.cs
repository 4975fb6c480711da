using System.Linq;
using Braredex.Vikings.Server.API.Dictionary;
using Assets.Scripts.NGUIScripts.Helpers;
using Data;
using ServerStandIn;
using Xunit;

// J21: relocating the player's city from the world map's empty cell (act.ctp / act.ctk → cty.cod).
[Collection("Engine")]
public class J21RelocationTests
{
	/// <summary>The player's city at (100,200,1) of kingdom 1, and the given items (41: the relocation item).</summary>
	private static string State(string items)
	{
		return GameRun.State(@"""kingdoms"": [{""kid"": 1, ""x"": 0, ""y"": 0, ""n"": ""Name""}],
			""world"": [{""lx"": 100, ""ly"": 200, ""kid"": 1, ""lid"": 1, ""cid"": 1, ""usr"": {""uid"": 1, ""fn"": ""Ragnar""}}], ""items"": [" + items + "]")
			.Replace(@"""lx"": 10, ""ly"": 20", @"""lx"": 100, ""ly"": 200").Replace(@"""x"": 10, ""y"": 20", @"""x"": 100, ""y"": 200");
	}

	/// <summary>Opens the map on the city, waits until it watches its sectors (act.sca: the map has settled and asks for
	/// them once more, which redraws an open location dialog) and taps the cell at (x, y) of kingdom 1: the location dialog.</summary>
	private static WorldCityEmptyDescriptionBlock TapCell(GameServer server, int x, int y)
	{
		Ngui.gui.UpPanel.GoToUserCity();
		KingdomBlock block = null;
		Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.sca") && KingdomView_v2.Instance.ActiveBlocks.TryGetValue(new Point(x / 4, y / 8, 1), out block)));
		GameRun.Wait();
		block.Config.Single(c => c.Location.Point.X == x && c.Location.Point.Y == y).Location.OnClick();
		Assert.True(GameRun.RunUntil(() => GameRun.Panel<WorldLocationDialog>() != null && !PanelManager.Instance.IsPanelOpening));
		return GameRun.Find<WorldCityEmptyDescriptionBlock>();
	}

	/// <summary>The relocation commands the server receives from now on, as their JSON text.</summary>
	private static System.Collections.Generic.List<string> Moves(GameServer server)
	{
		var sent = new System.Collections.Generic.List<string>();
		server.Log += line => { lock (sent) if (line.StartsWith("recv ") && line.Contains("\"act.ct")) sent.Add(line.Substring(5)); };
		return sent;
	}

	[Fact]
	public void TheItemMovesTheCityToTheEmptyCell()
	{
		using (var server = GameRun.StartInCity(State(@"{""iid"": 41, ""c"": 1}")))
		{
			var moves = Moves(server);
			var use = TapCell(server, 101, 203);
			Assert.True(use.hasItem);
			use.Use();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<AlertDialog>() != null && !PanelManager.Instance.IsPanelOpening));
			GameRun.Find<AlertContentElements>().YesClick();
			var city = CoreBase.Game.User.CurrentCity;
			Assert.True(GameRun.RunUntil(() => city.Point.Equals(new Point(101, 203, 1))));
			Assert.Contains("\"lx\":101,\"ly\":203,\"m\":0", moves.Single());
			WorldLocationData there;
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.WorldLocations.TryGetValue(new Point(101, 203, 1), out there) && there.Data.Type == LocationType.City));
			Assert.False(CoreBase.Game.User.WorldLocations.ContainsKey(new Point(100, 200, 1)));
			Assert.Null(DataHelper.GetUserItem(41));
		}
	}
}
