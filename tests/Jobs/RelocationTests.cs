using System.Linq;
using System.Text.Json.Nodes;
using Braredex.Vikings.Server.API.Dictionary;
using Assets.Scripts.NGUIScripts.Helpers;
using Data;
using ServerStandIn;
using Xunit;

// Relocating the player's city from the world map's empty cell (act.ctp / act.ctk → cty.cod).
[Collection("Engine")]
public class RelocationTests
{
	/// <summary>The player's city at (100,200,1) of kingdom 1, and the given items (43: the relocation item).</summary>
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
		using (var server = GameRun.StartInCity(State(@"{""iid"": 43, ""c"": 1}")))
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
			Assert.Null(DataHelper.GetUserItem(43));
			Assert.Equal(new Point(101, 203, 1), KingdomView_v2.Instance.TargetLocationPoint);
		}
	}

	[Fact]
	public void AMarchOutBlocksTheMoveBuyingNeedsTheGoldAndTheNewcomerItemMovesWithinTheKingdom()
	{
		// a march coming home from gathering (MarchType 12, which the map draws no view for)
		const string march = @"{""mkk"": ""r1"", ""mid"": 12, ""xf"": 100, ""yf"": 200, ""xt"": 102, ""yt"": 204, ""kid"": 1, ""unt"": [], ""h"": false, ""s"": 3600,
			""usr"": {""uid"": 1, ""fn"": ""Ragnar"", ""lcn"": {""lx"": 102, ""ly"": 204, ""kid"": 1, ""lid"": 4}}, ""end"": 1999999999}";
		using (var server = GameRun.StartInCity(State("").Replace(@"""lrr"": []", @"""lrr"": [], ""mrq"": [" + march + "]")))
		{
			var moves = Moves(server);
			var buy = TapCell(server, 101, 203);
			Assert.False(buy.hasItem);
			buy.BuyAndUse(); // a march is out: the conditions, and Move does nothing while it is
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<CityRelocationConditionsDialog>() != null && !PanelManager.Instance.IsPanelOpening));
			var conditions = GameRun.Find<CityRelocationContent>();
			Assert.False(conditions.Status);
			conditions.ClickReplace();
			server.Push("mrq.del", new JsonObject { ["cid"] = 1, ["mrq"] = new JsonArray(JsonNode.Parse(march)) }); // the march is home
			Assert.True(GameRun.RunUntil(() => conditions.Status));
			conditions.ClickReplace(); // 100 gold, the item costs 500
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<AlertDialog>() != null && !PanelManager.Instance.IsPanelOpening));
			Assert.Equal((string)Language.Message.ImpossibleToPerformActionNotEnoughGoldGoToBankToBuyGold, GameRun.Panel<AlertDialog>().Data.Get<string>("text"));
			GameRun.Wait();
			Assert.Empty(moves);

			// the newcomer item, castle below level 6: the move through act.ctk, in the city's own kingdom
			server.Change(st => ((JsonArray)st["items"]).Add(new JsonObject { ["iid"] = 44, ["c"] = 1 }));
			server.Push("itm.add", new JsonObject { ["itm"] = new JsonArray(new JsonObject { ["iid"] = 44, ["c"] = 1 }) });
			PanelManager.CloseAll();
			var use = TapCell(server, 101, 203);
			Assert.True(use.hasItem);
			use.Use();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<AlertDialog>() != null && !PanelManager.Instance.IsPanelOpening));
			GameRun.Find<AlertContentElements>().YesClick();
			var city = CoreBase.Game.User.CurrentCity;
			Assert.True(GameRun.RunUntil(() => city.Point.Equals(new Point(101, 203, 1)) && DataHelper.GetUserItem(44) == null));
			Assert.Contains("\"e\":\"act.ctk\"", moves.Single());
		}
	}
}
