/*
 * Drives the running game through its screens against a local server started from a JSON state,
 * and checks march details and the garrison list. `State` builds that state from `GameRun.State`
 * by literal text replacements, so each `Replace` only has an effect while the base text contains
 * exactly the fragment it searches for. Each test opens panels through `PanelManager` and waits
 * with `RunUntil` until a panel exists and nothing is still opening before it touches the panel's
 * controls. It then checks both the values shown and the command names the server received. All
 * classes share the "Engine" collection, so xUnit runs them one after another, not in parallel.
 */
using System.Linq;
using Assets.Scripts.NGUIScripts.Helpers;
using Braredex.Vikings.Server.API;
using System.Text.Json.Nodes;
using Xunit;

// A march's details from the Command Center's list, and the garrisons (the city's troops standing elsewhere).
[Collection("Engine")]
public class GarrisonTests
{
	/// <summary>The player's city at (100,200,1) with a Command Center, a hero Bjorn and the given extra state.</summary>
	private static string State(string extra)
	{
		// Prepends a kingdoms array to the extra text, so `extra` must itself be a JSON member.
		// The result then moves the city from (10,20) to (100,200), appends a building after the
		// one ending in pid 1, and turns the empty unit list into 200 of unit 2 plus the hero.
		return GameRun.State(@"""kingdoms"": [{""kid"": 1, ""x"": 0, ""y"": 0, ""n"": ""Name""}], " + extra)
			.Replace(@"""lx"": 10, ""ly"": 20", @"""lx"": 100, ""ly"": 200").Replace(@"""x"": 10, ""y"": 20", @"""x"": 100, ""y"": 200")
			.Replace(@"""pid"": 1}]", @"""pid"": 1}, {""bkk"": ""b3"", ""bid"": 3, ""l"": 1, ""pid"": 3}]")
			.Replace(@"""unt"": []", @"""unt"": [{""uid"": 2, ""c"": 200}], ""her"": {""n"": ""Bjorn"", ""l"": 1, ""tid"": 1, ""arm"": [], ""skl"": []}");
	}

	[Fact]
	public void AMarchsDetailsShowItsTargetUnitsAndHeroAndItsCancelEndsThem()
	{
		// Two cells of kingdom 1: the player's city at (100,200) and a level-1 location at
		// (102,204), which the test clicks and later expects as "K:1 X:102 Y:204".
		var world = @"""world"": [{""lx"": 100, ""ly"": 200, ""kid"": 1, ""lid"": 1, ""cid"": 1, ""usr"": {""uid"": 1, ""fn"": ""Ragnar""}}, {""lx"": 102, ""ly"": 204, ""kid"": 1, ""lid"": 4, ""l"": 1}]";
		using (var server = GameRun.StartInCity(State(world)))
		{
			Ngui.gui.UpPanel.GoToUserCity(); // a march with the hero to the food location: Capture, Choose all, Send
			// The world view has to be current before a map cell at (102,204) is clicked.
			Assert.True(GameRun.RunUntil(() => ViewSwitcher.Instance.CurrentViewType == GUILocationType.World));
			GameRun.Cell(102, 204).OnClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<WorldLocationDialog>() != null && !PanelManager.Instance.IsPanelOpening));
			GameRun.Find<WorldGrabButtonBlock>().ButtonClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<WorldSendUnitsPanel>() != null && !PanelManager.Instance.IsPanelOpening));
			var send = GameRun.Find<WorldSendBlock>();
			send.ChooseAllClick();
			// 200 is the whole count of unit 2 given by State, so Choose all has filled the block
			// before Send.
			Assert.True(GameRun.RunUntil(() => send.LastCount == 200));
			send.SendClick();
			var city = CoreBase.Game.User.CurrentCity;
			// The march is counted in the client's city model, so this waits for the server's
			// answer to reach the client.
			Assert.True(GameRun.RunUntil(() => city.March.Count == 1));

			PanelManager.CloseAll();
			PanelManager.OpenMarchPanel();
			CommandCenterMarchItem item = null;
			// The assignment inside the lambda keeps the found item for use after the wait;
			// `RunUntil` repeats the lookup until the panel has finished opening.
			Assert.True(GameRun.RunUntil(() => (item = GameRun.Find<CommandCenterMarchItem>()) != null && !PanelManager.Instance.IsPanelOpening));
			item.DetailsClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<CommandCenterMarchDetailPanel>() != null && !PanelManager.Instance.IsPanelOpening));
			var info = GameRun.Find<MarchDetailsInfo>();
			var army = GameRun.Find<MarchDetailsArmy>();
			Assert.Equal(Language.CommandCenter_MarchMoreDetailed_Screen.Troop, GameRun.Panel<CommandCenterMarchDetailPanel>().Caption);
			Assert.Equal("K:1 X:102 Y:204", info.Position);
			// Only the localized template's text before its first '{' is compared, so the location
			// number filled into the placeholder does not affect the check.
			Assert.Contains(Language.CommandCenter_MarchMoreDetailed_Screen.YouAttackLocationN.Split('{')[0], info.Description); // "you attack location N"
			Assert.Equal("200", army.UnitCount);
			Assert.True(army.HeroVisible);
			Assert.Equal("Bjorn", army.HeroName);
			Assert.True(info.CancelVisible && info.SpeedupVisible);
			info.CancelClick(); // the details' Cancel: the march ends, the details close
			// All four must hold together: the server got act.mrc, the march list is empty, the
			// details panel is closed and the building panel is back.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.mrc") && city.March.Count == 0
				&& GameRun.Panel<CommandCenterMarchDetailPanel>() == null && GameRun.Panel<BuildingPanel>() != null));
			// The count back at 200 shows the cancelled march's units returned to the city.
			Assert.Equal(200, DataHelper.GetUnitById((Braredex.Vikings.Server.API.Dictionary.UnitId)2, 1).Count);
		}
	}

	/// <summary>50 warriors standing in Olaf's city at (110,210,1).</summary>
	private const string Reinforce = @"{""rkk"": ""r1"", ""unt"": [{""uid"": 2, ""c"": 50, ""t"": 50, ""s"": 50}], ""h"": false,
		""usr"": {""uid"": 2, ""fn"": ""Olaf"", ""pwr"": 1500, ""lcn"": {""lx"": 110, ""ly"": 210, ""kid"": 1, ""lid"": 1}}}";

	[Fact]
	public void TheRelocationConditionOpensTheGarrisonsWhoseSendBackCallsTheTroopHome()
	{
		// The "x": 0 member only fills State's extra slot; the reinforcement is inserted as an
		// "rnf" array right after the empty "lrr" list.
		using (var server = GameRun.StartInCity(State(@"""x"": 0").Replace(@"""lrr"": []", @"""lrr"": [], ""rnf"": [" + Reinforce + "]")))
		{
			PanelManager.OpenCityRelocationConditionsDialog(new Point(101, 203, 1), p => { });
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<CityRelocationConditionsDialog>() != null && !PanelManager.Instance.IsPanelOpening));
			var condition = GameRun.Find<CityRelocationGarrisonConditionContent>();
			// The relocation target (101,203,1) is passed with an empty callback, since only the
			// garrison condition is checked.
			Assert.False(condition.ConditionStatus); // a garrison stands out: no move
			condition.ClickInfo();
			CommandCenterGarrisonContent garrisons = null;
			Assert.True(GameRun.RunUntil(() => (garrisons = GameRun.Find<CommandCenterGarrisonContent>()) != null && !PanelManager.Instance.IsPanelOpening));
			// `Single` also asserts that exactly one garrison block is listed.
			var block = garrisons.GetChilds<ReinforceInfoBlock>(true).Single();
			Assert.Equal("Olaf", block.NameValue);
			Assert.Equal("X:110 Y:210", block.PositionValue);
			// The might 1500 from Reinforce is shown with a group separator.
			Assert.Equal("1,500", block.MightValue);
			var count = garrisons.GetChilds<CommandCenterTabDescriptionWithCounterControl>(true).Single();
			Assert.Equal("50", count.UnitsCount);
			garrisons.GetChilds<ReinforceSendBackButton>(true).Single().Click();
			var city = CoreBase.Game.User.CurrentCity;
			// Sending back removes the reinforcement and adds one march for the troop, both in the
			// client's city model.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.rnr") && city.ReinforceMarch.Count == 0 && city.March.Count == 1));
			Assert.Empty(garrisons.GetChilds<ReinforceInfoBlock>(true)); // the list follows: empty, the troop marches home
			// The counter follows the emptied list from 50 down to "0".
			Assert.Equal("0", count.UnitsCount);
			Assert.Equal(MarchDirection.Returning, city.March.Values.Single().Direction);
		}
	}

	[Fact]
	public void WithNoGarrisonsTheMessageShowsOneThatArrivesIsListedAndItsPositionGoesToItOnTheMap()
	{
		using (var server = GameRun.StartInCity(State(@"""x"": 0")))
		{
			PanelManager.OpenGarrisonPanel();
			CommandCenterGarrisonContent garrisons = null;
			Assert.True(GameRun.RunUntil(() => (garrisons = GameRun.Find<CommandCenterGarrisonContent>()) != null && !PanelManager.Instance.IsPanelOpening));
			// With no garrisons this message block is the one shown in place of the list.
			var message = garrisons.GetChilds<HospitalMessageBlock>(true).Single();
			Assert.True(message.Visible);
			Assert.Empty(garrisons.GetChilds<ReinforceInfoBlock>(true));
			// The push reuses the Reinforce constant for city 1, so the block that appears carries
			// Olaf's position (110,210,1).
			server.Push("rnf.add", new JsonObject { ["cid"] = 1, ["rnf"] = new JsonArray(JsonNode.Parse(Reinforce)) });
			Assert.True(GameRun.RunUntil(() => garrisons.GetChilds<ReinforceInfoBlock>(true).Count() == 1));
			Assert.False(message.Visible);
			garrisons.GetChilds<ReinforceInfoBlock>(true).Single().PositionClick(); // asks first
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<AlertDialog>() != null && !PanelManager.Instance.IsPanelOpening));
			GameRun.Find<AlertContentElements>().YesClick();
			// Yes on the alert switches to the world view centred on the garrison's cell;
			// ActiveBlocks being non-empty shows the map has loaded around it.
			Assert.True(GameRun.RunUntil(() => ViewSwitcher.Instance.CurrentViewType == GUILocationType.World
				&& KingdomView_v2.Instance.TargetLocationPoint.Equals(new Point(110, 210, 1)) && KingdomView_v2.Instance.ActiveBlocks.Count > 0));
		}
	}
}
