/*
 * Drives the castle's Statistics panel in a running client against a scripted server and checks
 * the figures it shows. Start opens the panel on a city built by State, which puts resource stocks
 * into the base state from GameRun. Values gathers each figure control whose whole parent chain is
 * visible, and Value picks one by caption, so every check reads only what is on screen at that
 * moment. The tests switch tabs or open detail screens, wait with RunUntil for the expected
 * captions to appear, then compare the formatted strings with the numbers in the statistics reply.
 */
using System.Linq;
using Braredex.Vikings.Server.API.Dictionary;
using ServerStandIn;
using Xunit;

// The castle's statistics.
[Collection("Engine")]
public class StatisticsTests
{
	// Produced in the city 1000, in camps 500, looted 300; 7 attacks won, 2 lost; 40 warriors lost, 5 died in the hospital;
	// 3 infantrymen and 4 marksmen resurrected.
	private const string Statistics = @"""statistics"": [{""uid"": 1, ""stt"": [{""sid"": 1, ""c"": 1500}, {""sid"": 2, ""c"": 1000}, {""sid"": 3, ""c"": 500},
		{""sid"": 11, ""c"": 300}, {""sid"": 79, ""c"": 9}, {""sid"": 80, ""c"": 7}, {""sid"": 81, ""c"": 2}, {""sid"": 138, ""c"": 5}, {""sid"": 139, ""c"": 40},
		{""sid"": 94, ""c"": 3}, {""sid"": 97, ""c"": 4}], ""vl"": 0, ""lv"": 5}]";

	/// <summary>Ragnar's city with its resources and the extra keys given.</summary>
	private static string State(string extra)
	{
		// Replace only takes effect if the base state holds exactly the text "rss": [] and
		// otherwise leaves the city with no stock. The resource screens show these v values with a
		// thousands separator, so 6000 is expected as "6,000".
		return GameRun.State(extra).Replace(@"""rss"": []", @"""rss"": [{""rid"": 1, ""v"": 5000, ""c"": 20000}, {""rid"": 2, ""v"": 3000, ""c"": 20000},
			{""rid"": 3, ""v"": 2000, ""c"": 20000}, {""rid"": 4, ""v"": 6000, ""c"": 20000}, {""rid"": 5, ""v"": 1000, ""c"": 20000}, {""rid"": 6, ""v"": 800, ""c"": 20000}]");
	}

	/// <summary>The game in the city of the state (a dialog left by an earlier run closed first), the castle's
	/// Statistics tab open once the statistics came.</summary>
	private static GameServer Start(string state)
	{
		// CloseAll is called only when a PanelManager exists. Tests in the Engine collection share
		// one client, so a panel left open by another test would otherwise still be on screen.
		if (PanelManager.Instance != null)
			PanelManager.CloseAll();
		GameServer server = GameRun.StartInCity(state);
		// The tab is chosen by index. If the castle's tabs are reordered, this opens a different
		// tab than the Statistics one.
		PanelManager.OpenBuildingPanel(CoreBase.Game.User.CurrentCity.Castle, 2);
		// The wait needs a shown figure as well as the content. Without that, tests could call
		// Values before anything is displayed and get an empty array.
		Assert.True(GameRun.RunUntil(() => GameRun.Find<CastleStatisticsContent>() != null && Values().Any()));
		return server;
	}

	/// <summary>The figures shown in the open panel by their captions (a heading's is its own).</summary>
	private static DetailTownStatisticValue[] Values()
	{
		// GetChilds with true searches the whole BuildingPanel. Shown then drops figures on hidden
		// tabs or under an open detail screen. An empty array means nothing is displayed yet.
		return GameRun.Panel<BuildingPanel>().GetChilds<DetailTownStatisticValue>(true).Where(Shown).ToArray();
	}

	/// <summary>
	/// Walks from the control up through its parents and returns false at the first invisible one.
	/// A visible row inside a hidden tab therefore counts as not shown.
	/// </summary>
	private static bool Shown(DynamicControl control)
	{
		for (; control != null; control = control.Parent)
			if (!control.Visible)
				return false;
		return true;
	}

	private static string Value(string caption)
	{
		// First throws InvalidOperationException when no shown figure has the caption, so a
		// missing row fails with that exception and not an assertion. If two shown rows share a
		// caption, the first in panel order wins.
		return Values().First(v => v.Caption == caption).Value;
	}

	[Fact]
	public void TabsShowTheFiguresAndTheHistoryItsBattles()
	{
		using (var server = Start(State(Statistics)))
		{
			// "act.stt" in Received proves the panel asked the server for the statistics it then
			// displays.
			Assert.Contains("act.stt", server.Received);
			// Economy: produced in the city and in camps, looted; a figure the reply doesn't hold shows 0.
			Assert.Equal("1,000", Value(Language.Stronghold_Statistics_Looted_Screen.ProducedInCity));
			Assert.Equal("500", Value(Language.Stronghold_Statistics_Looted_Screen.ProducedInResourceLocations));
			Assert.Equal("300", Value(Language.Stronghold_Statistics_Looted_Screen.StolenResourcesFromOtherCities));
			Assert.Equal("0", Value(Language.NewStrongholdStatistics.rewardForTask));

			// Military: warriors lost; its history, the attacks won and lost.
			GameRun.Find<StatisticTabsContainer>().GroupTabs.GetChilds<TabButton>().ElementAt(1).Click();
			// Switching tabs does not update the screen at once. The test waits for the military
			// tab's TroopsLost caption before reading any of its values. ElementAt(1) is the
			// second tab button.
			Assert.True(GameRun.RunUntil(() => Values().Any(v => v.Caption == Language.NewStrongholdStatistics.TroopsLost)));
			Assert.Equal("40", Value(Language.NewStrongholdStatistics.TroopsLost));
			// The caption comes from the shared statistics name list at index 138, the same id as
			// the reply's sid 138 entry, so the row shows that entry's count of 5.
			Assert.Equal("5", Value(Language.Information_AboutOtherPlayers_Dialog.Statistics_List[138]));
			// The History button is found by its title among all MilitaryDetailButton controls in
			// the panel, including hidden ones.
			GameRun.Panel<BuildingPanel>().GetChilds<MilitaryDetailButton>(true).First(b => b.TitleLabel == Language.NewStrongholdStatistics.History).Click();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<HistoryMilitaryDetailStatistics>() != null));
			Assert.Equal("7", Value(Language.Stronghold_Statistics_Common_Screen.SuccessfulAttacks));
			Assert.Equal("2", Value(Language.Stronghold_Statistics_Common_Screen.UnsuccessfulAttacks));
			// Each unit type's rows read its own figures.
			Assert.Equal("3", Value(Language.Information_AboutOtherPlayers_Dialog.Statistics_List[94]));
			// Ids 94 and 97 index both the caption list and the reply. If the unit rows read each
			// other's entries, the 3 and the 4 would swap and fail here.
			Assert.Equal("4", Value(Language.Information_AboutOtherPlayers_Dialog.Statistics_List[97]));
		}
	}

	[Fact]
	public void DetailsShowTheGeneralInfoCaravansAndResources()
	{
		// Adds 300 units of id 1 and 20 of id 2. The general-info screen later has to show their
		// sum, 300 + 20 = 320, and 300 on unit 1's row.
		using (var server = Start(State(Statistics).Replace(@"""unt"": []", @"""unt"": [{""uid"": 1, ""c"": 300}, {""uid"": 2, ""c"": 20}]")))
		{
			var panel = GameRun.Panel<BuildingPanel>();
			// The handler is called directly instead of through a click. The ConstructionSpeed
			// caption appearing is the sign that the general-info screen is up.
			GameRun.Find<EconomyDetailButtons>().TotalInformationClicked();
			Assert.True(GameRun.RunUntil(() => Values().Any(v => v.Caption == Language.NewStrongholdStatistics.ConstructionSpeed)));
			// Back returns true while a detail screen was open to close. Each detail is left
			// before the next one opens, so Values sees only one screen at a time.
			Assert.True(panel.Back());
			GameRun.Find<EconomyDetailButtons>().CaravanInforamtionClicked();
			Assert.True(GameRun.RunUntil(() => Values().Any(v => v.Caption == Language.Stronghold_Statistics_HelpByResources_Screen.ProvidedHelpToClan)));
			Assert.True(panel.Back());

			// A resource's screen: its stock in the city, its figures from the reply (produced in the city: 0, absent).
			var stock = new System.Collections.Generic.Dictionary<ResourceType, string> { [ResourceType.Food] = "6,000", [ResourceType.Wood] = "5,000", [ResourceType.Metal] = "2,000", [ResourceType.Stone] = "3,000", [ResourceType.Silver] = "1,000" };
			// Each resource tile is found by its title text and opened in turn. The Back at the
			// end of the loop returns to the overview so the next tile can be found.
			foreach (var type in stock.Keys)
			{
				panel.GetChilds<ResourceStatisticsTileBlock>(true).First(t => t.TitleLabel == ResourcesHalper.GetTitleText(type)).Click();
				// The wait is on the InStock row as well as the detail screen, so the stock is
				// read only once that row is displayed.
				Assert.True(GameRun.RunUntil(() => GameRun.Find<ResourceDetailStatistics>() != null && Values().Any(v => v.Caption == Language.Stronghold_Statistics_AnyResourse_Screen.InStock)));
				Assert.Equal(stock[type], Value(Language.Stronghold_Statistics_AnyResourse_Screen.InStock));
				Assert.True(panel.Back());
			}

			GameRun.Find<StatisticTabsContainer>().GroupTabs.GetChilds<TabButton>().ElementAt(1).Click();
			Assert.True(GameRun.RunUntil(() => Values().Any(v => v.Caption == Language.NewStrongholdStatistics.TroopsLost)));
			panel.GetChilds<MilitaryDetailButton>(true).First(b => b.TitleLabel == Language.NewStrongholdStatistics.generalInfo).Click();
			// There is no wait here; the general-info screen must exist right after the click.
			Assert.NotNull(GameRun.Find<TotalMilitaryDetailStatistics>());
			// 320 is the sum of the two unit entries added to the state above.
			Assert.Equal("320", Value(Language.NewStrongholdStatistics.TotalNumberWarriors));
			Assert.Equal("300", Value(Language.Units.Name[1]));
			Assert.True(panel.Back());
			// The troops' screen names the wall and the watchtower (the dictionary's buildings) in its defence rows.
			panel.GetChilds<MilitaryDetailButton>(true).First(b => b.TitleLabel == Language.NewStrongholdStatistics.Troops).Click();
			Assert.NotNull(GameRun.Find<UnitsMilitaryDetailStatistics>());
			// The test fails if a ConnectionErrorDialog exists once the troops screen has opened.
			Assert.False(ConnectionErrorDialog.IsExist);
		}
	}

	[Fact]
	public void TheMetalScreenCountsTheTitlesMetalConsumptionBoost()
	{
		// The title's boost of the hospital's metal consumption (68): a row of the metal screen, not of the silver one.
		using (var server = Start(State(Statistics + @", ""boosts"": [{""bid"": 68, ""v"": 10, ""s"": 86400, ""end"": 4102444800}]")))
		{
			var panel = GameRun.Panel<BuildingPanel>();
			string caption = Language.Boosts.BoostsName[68];
			// An empty boost name would match no row, and the DoesNotContain check on the silver
			// screen would then pass for the wrong reason.
			Assert.False(string.IsNullOrEmpty(caption));
			panel.GetChilds<ResourceStatisticsTileBlock>(true).First(t => t.TitleLabel == ResourcesHalper.GetTitleText(ResourceType.Metal)).Click();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ResourceDetailStatistics>() != null && Values().Any(v => v.Caption == Language.Stronghold_Statistics_AnyResourse_Screen.InStock)));
			// On the metal screen, the boost's row is matched by its language caption.
			Assert.Contains(Values(), v => v.Caption == caption);
			Assert.True(panel.Back());

			panel.GetChilds<ResourceStatisticsTileBlock>(true).First(t => t.TitleLabel == ResourcesHalper.GetTitleText(ResourceType.Silver)).Click();
			// The wait asks for ResourceType Silver, not just any ResourceDetailStatistics.
			// Otherwise the check could read the metal screen before it is replaced.
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ResourceDetailStatistics>()?.ResourceType == ResourceType.Silver && Values().Any(v => v.Caption == Language.Stronghold_Statistics_AnyResourse_Screen.InStock)));
			Assert.DoesNotContain(Values(), v => v.Caption == caption);
		}
	}

	[Fact]
	public void BackFromADetailReturnsToTheTabs()
	{
		using (var server = Start(State(Statistics)))
		{
			GameRun.Find<StatisticTabsContainer>().GroupTabs.GetChilds<TabButton>().ElementAt(1).Click();
			Assert.True(GameRun.RunUntil(() => Values().Any(v => v.Caption == Language.NewStrongholdStatistics.TroopsLost)));
			GameRun.Panel<BuildingPanel>().GetChilds<MilitaryDetailButton>(true).First(b => b.TitleLabel == Language.NewStrongholdStatistics.History).Click();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<HistoryMilitaryDetailStatistics>() != null));
			// The tab container stays in the tree but is hidden while a detail screen is open.
			// That is why Shown removes the TroopsLost figure checked next.
			Assert.False(GameRun.Find<StatisticTabsContainer>().Visible);
			Assert.DoesNotContain(Values(), v => v.Caption == Language.NewStrongholdStatistics.TroopsLost);

			Assert.True(GameRun.Panel<BuildingPanel>().Back());
			// Back removes the history screen from the tree entirely, not just hides it.
			Assert.Null(GameRun.Find<HistoryMilitaryDetailStatistics>());
			Assert.True(GameRun.Find<StatisticTabsContainer>().Visible);
			// After Back, the military tab's figures count as shown again and still read the
			// reply's 40.
			Assert.Equal("40", Value(Language.NewStrongholdStatistics.TroopsLost));
			// With no detail screen left, Back returns false because the tabs are the panel's
			// first level.
			Assert.False(GameRun.Panel<BuildingPanel>().Back());
		}
	}


	[Fact]
	public void HeroAndPowerTabsShowTheHerosAndTheCitysFigures()
	{
		const string hero = @"""her"": {""n"": ""Bjorn"", ""l"": 3, ""x"": 250, ""p"": 2, ""pm"": 10, ""sp"": 5, ""spm"": 10, ""spt"": 0, ""arm"": [], ""skl"": [], ""tid"": 1}";
		// The hero is inserted after the empty lrr list, so the base state must contain that exact
		// text. The inv.add event with i 40 is what gives the inventory 40 slots.
		using (var server = Start(State(Statistics + @", ""events"": [{""e"": ""inv.add"", ""i"": 40}]").Replace(@"""lrr"": []", @"""lrr"": [], " + hero)))
		{
			// Hero: the inventory's slots (40 of the server, 30 by default, 10 more), the energy reserve's basis.
			GameRun.Find<StatisticTabsContainer>().GroupTabs.GetChilds<TabButton>().ElementAt(2).Click();
			Assert.True(GameRun.RunUntil(() => Values().Any(v => v.Caption == Language.NewStrongholdStatistics.TotalSlotsInInventory)));
			Assert.Equal("40", Value(Language.NewStrongholdStatistics.TotalSlotsInInventory));
			Assert.Equal("30", Value(Language.NewStrongholdStatistics.DefaultNumberSlots));
			Assert.Equal("10", Value(Language.NewStrongholdStatistics.AdditionalSlots));
			// Only the start of the energy text is compared, so anything that follows 100 is left
			// unchecked.
			Assert.StartsWith("100", Value(Language.NewStrongholdStatistics.MainEnergyReserve));

			// Power: the castle's level 1 (5), the hero's levels 1-3 (10 + 20 + 30); the experience, absent from the reply, 0.
			GameRun.Find<StatisticTabsContainer>().GroupTabs.GetChilds<TabButton>().ElementAt(3).Click();
			Assert.True(GameRun.RunUntil(() => Values().Any(v => v.Caption == Language.Stronghold_Statistics_Power_Screen.Hero)));
			Assert.Equal("5", Value(Language.Stronghold_Statistics_Power_Screen.Buildings));
			Assert.Equal("60", Value(Language.Stronghold_Statistics_Power_Screen.Hero));
			Assert.Equal("0", Value(Language.Information_AboutOtherPlayers_Dialog.Statistics_List[31]));
		}
	}

	[Fact]
	public void TheCastlesProfileTabShowsTheDaysInGameAndTheHeroOfTheSampleState()
	{
		// This test starts the client itself without Start, so it closes any leftover panels on
		// its own.
		if (PanelManager.Instance != null)
			PanelManager.CloseAll();
		// The file is read from the working directory, and the test throws if sample-state.json is
		// not found there.
		using (var server = GameRun.StartInCity(System.IO.File.ReadAllText("sample-state.json")))
		{
			// Opens the castle panel on tab index 1 (the profile), where Start uses 2.
			PanelManager.OpenBuildingPanel(CoreBase.Game.User.CurrentCity.Castle, 1);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ProfileHeroBlock>() != null));
			// Only the leading "3d 0h" of the days-in-game text is fixed.
			Assert.StartsWith("3d 0h", GameRun.Find<ProfileInfoBlock>().DaysInGame);
			Assert.Equal("Bjorn", GameRun.Find<ProfileHeroBlock>().HeroName);
			Assert.False(ConnectionErrorDialog.IsExist);
		}
	}
}
