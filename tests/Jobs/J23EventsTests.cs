using System.Linq;
using Xunit;

// J23: the events list, an event's info and rating, against the server stand-in's "competitions".
[Collection("Engine")]
public class J23EventsTests
{
	/// <summary>Event 7 (a clan event, started: an hour left), event 8 (upcoming: two hours to its start).</summary>
	private static string State()
	{
		var members = Enumerable.Range(1, 25).Select(i => "{\"uid\": " + i + ", \"fn\": \"Player" + i + "\", \"p\": " + (1000 - i) + ", \"pl\": \"" + i + "\"}");
		return GameRun.State(@"""competitions"": [
			{""eid"": 7, ""tid"": 3, ""sid"": 7, ""t"": 3600, ""cap"": [{""l"": ""en"", ""t"": ""Raid""}],
				""rtn"": {""eid"": 7, ""lid"": 1, ""tot"": 25, ""usr"": [" + string.Join(", ", members) + @"]}},
			{""eid"": 8, ""tid"": 3, ""sid"": 6, ""t"": 7200, ""cap"": [{""l"": ""en"", ""t"": ""Feast""}]}]");
	}

	private static CompetitionListItem[] Items()
	{
		return GameRun.Find<CompetitionsListPanel>().GetChilds<CompetitionListItem>(true).ToArray();
	}

	[Fact]
	public void ListShowsActiveAndUpcomingEventsAndATapOpensOne()
	{
		using (var server = GameRun.StartInCity(State()))
		{
			PanelManager.OpenEventsListPanel();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<CompetitionsListPanel>() != null && GameRun.Find<Scroll>() != null));
			var panel = GameRun.Panel<CompetitionsListPanel>();
			Assert.Equal(new[] { Language.DailyCompetitions_Dialog.Active, Language.DailyCompetitions_Dialog.Upcoming },
				panel.GetChilds<CompetitionListSeparator>(true).Select(s => s.Caption));

			// The rows are made as the list is scrolled to them.
			var scroll = GameRun.Find<Scroll>();
			var seen = new System.Collections.Generic.List<CompetitionListItem>();
			int raidAt = -1;
			for (int y = 0; y <= scroll.MaxScrollAbsolutePosition; y += 50)
			{
				scroll.ScrollToPosition(y);
				GameRun.Wait(0.1);
				seen.AddRange(Items().Where(i => !seen.Any(s => s.Name == i.Name)));
				raidAt = raidAt < 0 && seen.Count > 0 ? y : raidAt;
			}
			Assert.Equal(new[] { "Raid", "Feast" }, seen.Select(i => i.Name));
			Assert.Equal(new[] { Language.DailyCompetitions_Dialog.UntilEndOfCompetition, Language.DailyCompetitions_Dialog.UntilBeginingOfCompetition },
				seen.Select(i => i.Description));
			Assert.NotEmpty(seen[0].TimeValue);
			scroll.ScrollToPosition(raidAt);
			Assert.True(GameRun.RunUntil(() => Items().Any(i => i.Name == "Raid")));
			var raid = Items().Single(i => i.Name == "Raid");

			raid.Click();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.evo2") && GameRun.Panel<CompetitionInfoPanel>() != null));
		}
	}
}
