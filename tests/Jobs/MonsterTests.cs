/*
 * Drives the game client through the world map against the server that GameRun.StartInCity
 * returns, then checks both the controls shown and the commands the server received. State builds
 * one base game state by splicing alliance, research, event, unit and hero fields into the JSON
 * text from GameRun.State with exact-text Replace calls. Monster produces extra world cells to
 * append to it. Tap opens the world view before clicking a cell, and Shown waits until a control
 * exists and no panel is opening. Each test therefore follows the same order: tap, wait for the
 * control, read it, then act.
 */
using System.Linq;
using Assets.Scripts.NGUIScripts.Helpers;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using Xunit;

// A monster on the world map (its dialog, the hero's attack act.mrh) and the kingdom's wonder (its dialog, an attack on it).
[Collection("Engine")]
public class MonsterTests
{
	/// <summary>The player Ragnar of clan 1, his city at (100,200,1) with 300 warriors, a Command Center and a free hero (100 of 100 spell power),
	/// research of level 1 monsters; event 5 (running) with its monster 1 (a hit costs "ap" power); the world's "extra" locations.</summary>
	private static string State(string world, int hitPower = 10)
	{
		// Each Replace matches an exact substring of the base state. If GameRun.State stops
		// producing that text, the Replace changes nothing and the test runs on a different state
		// without any error. The second and third Replace calls move the city to (100,200) so it
		// matches the world entry. The fourth adds building 3 after the building with pid 1. The
		// last gives the city 300 units of id 2 plus the hero. The hitPower argument becomes the
		// monster's ap.
		return GameRun.State(@"""kingdoms"": [{""kid"": 1, ""x"": 0, ""y"": 0, ""n"": ""Name"", ""wid"": 1}], ""rsc"": [{""rid"": 113, ""l"": 1}],
			""alliances"": [{""aid"": 1, ""n"": ""Wolves"", ""t"": ""WLF"", ""g"": ""0;0;0;0"", ""d"": """", ""l"": ""en"", ""sid"": 0, ""mm"": 50,
				""mmb"": [{""uid"": 1, ""fn"": ""Ragnar"", ""rid"": 1, ""aln"": {""aid"": 1}, ""lcn"": {""kid"": 1}}]}],
			""competitions"": [{""eid"": 5, ""tid"": 3, ""sid"": 7, ""t"": 3600, ""cap"": [{""l"": ""en"", ""t"": ""Hunt""}],
				""mns"": [{""mid"": 1, ""lv"": 1, ""ap"": " + hitPower + @", ""mh"": 1000, ""nam"": [{""l"": ""en"", ""t"": ""Troll""}]}]}],
			""world"": [{""lx"": 100, ""ly"": 200, ""kid"": 1, ""lid"": 1, ""cid"": 1, ""usr"": {""uid"": 1, ""fn"": ""Ragnar""}}, " + world + "]")
			.Replace(@"""ph"": """",", @"""ph"": """", ""aln"": {""aid"": 1},")
			.Replace(@"""lx"": 10, ""ly"": 20", @"""lx"": 100, ""ly"": 200").Replace(@"""x"": 10, ""y"": 20", @"""x"": 100, ""y"": 200")
			.Replace(@"""pid"": 1}]", @"""pid"": 1}, {""bkk"": ""b3"", ""bid"": 3, ""l"": 1, ""pid"": 3}]")
			.Replace(@"""unt"": []", @"""unt"": [{""uid"": 2, ""c"": 300}], ""her"": {""n"": ""Bjorn"", ""l"": 1, ""tid"": 1, ""sp"": 100, ""spm"": 100, ""mlt"": {}, ""arm"": [], ""skl"": []}");
	}

	/// <summary>Monster 1 of event 5, of the level, at (102, y), with half its health.</summary>
	private static string Monster(int y, int level)
	{
		// LocationType.Monster is cast to int because the state is JSON text. An h of 500 against
		// the event monster's mh of 1000 is what the first test reads back as a progress of 0.5.
		return @"{""lx"": 102, ""ly"": " + y + @", ""kid"": 1, ""lid"": " + (int)LocationType.Monster + @", ""lv"": " + level + @", ""mid"": 1, ""eid"": 5, ""h"": 500}";
	}

	/// <summary>The world map open on the city; the cell at (x, y) of kingdom 1 tapped once its sector has come.</summary>
	private static void Tap(ServerStandIn.GameServer server, int x, int y)
	{
		// The view switch happens only when the client is not already on the world map, so a
		// second Tap in the same test, after PanelManager.CloseAll, goes straight to the click.
		if (ViewSwitcher.Instance.CurrentViewType != GUILocationType.World)
		{
			Ngui.gui.UpPanel.GoToUserCity();
			// Waits for both the world view and the act.kns command reaching the server before any
			// cell is clicked.
			Assert.True(GameRun.RunUntil(() => ViewSwitcher.Instance.CurrentViewType == GUILocationType.World && server.Received.Contains("act.kns")));
		}
		GameRun.Cell(x, y).OnClick();
	}

	private static T Shown<T>() where T : DynamicControl
	{
		// IsPanelOpening is checked because a control can be found before its panel has finished
		// opening. The type name becomes the failure message.
		Assert.True(GameRun.RunUntil(() => GameRun.Find<T>() != null && !PanelManager.Instance.IsPanelOpening), typeof(T).Name + " not shown");
		return GameRun.Find<T>();
	}

	[Fact]
	public void TappingAMonsterShowsItAndTheHerosAttackSendsAMarchToIt()
	{
		// One level-1 monster, which is the researched level, at (102,204), with the default hit
		// cost of 10.
		using (var server = GameRun.StartInCity(State(Monster(204, 1))))
		{
			Tap(server, 102, 204);
			var attack = Shown<WorldMonsterLocationAttackButtonsBlock>();
			Assert.Equal(LocationType.Monster, GameRun.Panel<WorldLocationDialog>().Data.WorldLocation.Data.Type);
			Assert.Equal(0.5f, GameRun.Find<WorldMonsterLocationDescriptionBlock>().ProgressValue);
			Assert.Contains("10", attack.HitSimpleEnergy); // a hit's cost in the hero's power
			attack.SimpleAttack();
			var city = CoreBase.Game.User.CurrentCity;
			// Both conditions are awaited: act.mrh arriving at the server does not by itself mean
			// the client has added the march to the city.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.mrh") && city.March.Count == 1));
			var march = city.March.Values.Single();
			Assert.Equal(MarchType.WORLD_MONSTER, march.Type);
			Assert.True(march.HasHero);
			Assert.Equal(new Point(102, 204, 1), march.Location.Point);
		}
	}

	[Fact]
	public void AMonsterAboveTheResearchedLevelOffersNoAttackAndAHitBeyondTheHerosPowerIsNotSent()
	{
		// Two monsters are placed: level 2 at (102,204) and level 1 at (102,205). A hitPower of
		// 500 makes every hit cost more than the hero's 100.
		using (var server = GameRun.StartInCity(State(Monster(204, 2) + ", " + Monster(205, 1), 500)))
		{
			Tap(server, 102, 204); // level 2: only level 1 is researched
			Shown<WorldMonsterLocationNotHasResearchOrClanBlock>();
			Assert.Null(GameRun.Find<WorldMonsterLocationAttackButtonsBlock>());
			PanelManager.CloseAll();
			Tap(server, 102, 205); // a hit costs 500, the hero has 100
			Shown<WorldMonsterLocationAttackButtonsBlock>().SimpleAttack();
			// The panel is matched by its type name, read from the active panel.
			Assert.True(GameRun.RunUntil(() => PanelManager.Instance.ActivePanel != null && PanelManager.Instance.ActivePanel.GetType().Name == "NotEnoughPowerPanel" && !PanelManager.Instance.IsPanelOpening));
			// Wait gives a late act.mrh time to arrive before the test asserts that it was never
			// sent.
			GameRun.Wait();
			Assert.DoesNotContain("act.mrh", server.Received);
		}
	}

	[Fact]
	public void TappingTheWonderShowsItsSiegeAndHolderAndItsAttackSendsAMarchToIt()
	{
		// The wonder is in its Capture state and held by Ivar of clan 2 (RVN), a different clan
		// from Ragnar's clan 1.
		var wonder = @"{""lx"": 256, ""ly"": 512, ""kid"": 1, ""lid"": " + (int)LocationType.Wonder + @", ""sid"": " + (int)WonderLocationState.Capture + @",
			""usr"": {""uid"": 7, ""fn"": ""Ivar"", ""aln"": {""aid"": 2, ""n"": ""Ravens"", ""t"": ""RVN""}}}";
		using (var server = GameRun.StartInCity(State(wonder)))
		{
			// Moves the map to the wonder before tapping it, since (256,512) is far from the city
			// at (100,200).
			KingdomView_v2.ShowLocation(new Point(256, 512, 1));
			Tap(server, 256, 512);
			Shown<WorldWonderLocationDialog>();
			Assert.Contains(Language.Locations_Dialog.Siege, Shown<WonderStatusControl>().Status);
			// The holder text is the localized prefix, then the clan tag in brackets, then the
			// holder's name.
			Assert.Equal(Language.Locations_Dialog.LocationCapturedByAnotherPlayer + " [RVN] Ivar", GameRun.Find<WonderCaptureStatusControl>().Text);
			var buttons = GameRun.Find<WorldEnemyUserButtonBlock>();
			Assert.True(buttons.LeftButtonVisible);
			buttons.LeftClick(); // attack
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<WorldSendUnitsPanel>() != null && !PanelManager.Instance.IsPanelOpening));
			var send = GameRun.Find<WorldSendBlock>();
			send.ChooseAllClick();
			// ChooseAllClick picks all 300 of the city's units of id 2. The test waits on
			// LastCount before sending.
			Assert.True(GameRun.RunUntil(() => send.LastCount == 300));
			send.SendClick();
			var city = CoreBase.Game.User.CurrentCity;
			// An attack on a held location sends act.mra, where the monster attack above sends
			// act.mrh. The march's user is the holder, Ivar.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.mra") && city.March.Count == 1));
			Assert.Equal(new Point(256, 512, 1), city.March.Values.Single().Location.Point);
			Assert.Equal("Ivar", city.March.Values.Single().User.Name);
		}
	}

	[Fact]
	public void TheClansWonderListsItsDefendersAndSendsOnesOwnHome()
	{
		// The wonder is Active and held by Ivar of Ragnar's own clan 1. It has two defending
		// groups: d1 with 40 of Ivar's units and d2 with 10 of Ragnar's.
		var wonder = @"{""lx"": 256, ""ly"": 512, ""kid"": 1, ""lid"": " + (int)LocationType.Wonder + @", ""sid"": " + (int)WonderLocationState.Active + @",
			""usr"": {""uid"": 7, ""fn"": ""Ivar"", ""aln"": {""aid"": 1}}, ""def"": [{""rid"": ""d1"", ""usr"": {""uid"": 7, ""fn"": ""Ivar""}, ""unt"": [{""uid"": 2, ""t"": 40, ""s"": 40}]},
				{""rid"": ""d2"", ""usr"": {""uid"": 1, ""fn"": ""Ragnar"", ""lcn"": {""lx"": 100, ""ly"": 200, ""kid"": 1}}, ""unt"": [{""uid"": 2, ""t"": 10, ""s"": 10}]}]}";
		using (var server = GameRun.StartInCity(State(wonder)))
		{
			PanelManager.ShowWorldWonderPanel(null, 1);
			Shown<TabControl>().GetTabButton(1).Click();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<EmbassyClassListContent>()?.GetChilds<EmbassyClassListItem>(true).Count() == 2));
			// BattleUnitsCount sums both groups: 40 + 10 = 50.
			Assert.Equal("50", GameRun.Find<WonderCommonUnitsContent>().BattleUnitsCount);
			// Picks Ragnar's own group, d2, by name; this is the group the test then sends home.
			GameRun.Find<EmbassyClassListContent>().GetChilds<EmbassyClassListItem>(true).Single(i => i.NameValue.Contains("Ragnar")).Click();
			Shown<EmbassySendBackButton>().Click();
			Shown<AlertContentElements>().YesClick();
			// Waits for act.rnw on the server and for the list to shrink from two rows to one.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.rnw")
				&& GameRun.Find<EmbassyClassListContent>()?.GetChilds<EmbassyClassListItem>(true).Count() == 1));
		}
	}

	[Fact]
	public void TheLeaderTappingTheWonderHisClansmanHoldsMayGiveItsTitle()
	{
		var wonder = @"{""lx"": 256, ""ly"": 512, ""kid"": 1, ""lid"": " + (int)LocationType.Wonder + @", ""sid"": " + (int)WonderLocationState.Capture + @",
			""usr"": {""uid"": 7, ""fn"": ""Ivar"", ""aln"": {""aid"": 1, ""n"": ""Wolves"", ""t"": ""WLF""}}}";
		// The first Replace changes Ragnar's member rid from 1 to 5. The second makes him the
		// clan's ldr. Because Ivar also belongs to clan 1 (WLF), the wonder is held by Ragnar's
		// own clan.
		using (var server = GameRun.StartInCity(State(wonder).Replace(@"""rid"": 1,", @"""rid"": 5,")
			.Replace(@"""mm"": 50,", @"""mm"": 50, ""ldr"": {""uid"": 1, ""fn"": ""Ragnar"", ""lcn"": {""kid"": 1}},")))
		{
			KingdomView_v2.ShowLocation(new Point(256, 512, 1));
			Tap(server, 256, 512);
			Shown<WorldWonderLocationDialog>();
			// Waits for act.wst to reach the server and for the dignity button to become visible,
			// then checks that the button is enabled.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.wst") && GameRun.Find<WorldEnemyUserButtonBlock>().DignityVisible));
			Assert.True(GameRun.Find<WorldEnemyUserButtonBlock>().DignityButtonEnabled);
		}
	}
}
