/*
 * Exercises research in the academy against a seeded city. State's replacements add a level-1
 * academy on placement 2 and 5000 of two resources to GameRun.State's text, together with
 * Agriculture at level 1 and closed tutorial quests. Open closes every panel, waits for the
 * academy and a settled panel, then opens the research at a type and returns its improve block, so
 * each step starts from the same place. Tests press buttons and poll for two things: the command
 * the server receives (act.rsa on learning, act.rsc on cancel, act.hre on help) and the user's
 * ResearchQueue.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Braredex.Vikings.Server.API.Dictionary;
using Xunit;

// Research in the academy: the class tiles open their trees; learn, the running research's timer, cancel, completion; what may not be studied.
[Collection("Engine")]
public class ResearchTests
{
	/// <summary>City 1 with a castle and a level-1 academy on placement 2, resources enough; Agriculture at level 1
	/// (its level 2 needs a level-2 academy); the tutorial's quests closed; the extra keys given.</summary>
	private static string State(string extra = "")
	{
		// Replace needs these exact substrings of GameRun.State's text. If one is missing, the
		// text comes back unchanged and the academy or the resources are silently left out.
		return GameRun.State(@"""rsc"": [{""rid"": 9, ""l"": 1}], ""questsClosed"": [{""qid"": 1}, {""qid"": 5}]" + extra)
			.Replace(@"""pid"": 1}]", @"""pid"": 1}, {""bkk"": ""academy"", ""bid"": 2, ""l"": 1, ""pid"": 2}]")
			.Replace(@"""rss"": []", @"""rss"": [{""rid"": 1, ""v"": 5000, ""g"": 0, ""c"": 20000}, {""rid"": 2, ""v"": 5000, ""g"": 0, ""c"": 20000}]");
	}

	[Fact]
	public void LearnCancelAndLearnUntilDone()
	{
		using (var server = GameRun.StartInCity(State()))
		{
			User user = CoreBase.Game.User;
			PanelManager.ShowMainMenu();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<MainMenuBlockItem>() != null && !PanelManager.Instance.IsPanelOpening));
			// The menu item is picked by its localized label.
			PanelManager.Instance.ActivePanel.GetChilds<MainMenuBlockItem>(true).Single(i => i.Label == Language.Menu_Dialog.Research).ClickHandler();
			ResearchClassListItem economy = null;
			Assert.True(GameRun.RunUntil(() => (economy = GameRun.Find<ResearchClassListItem>()) != null && !PanelManager.Instance.IsPanelOpening));
			// The first class tile is Economy, whose tree includes WoodProcessing.
			Assert.Equal(ResearchClass.Economy, economy.Class);
			Assert.Contains(DataHelper.GetResearchByClass(economy.Class), r => r.Type == ResearchType.WoodProcessing);
			economy.Click();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ResearchTreeContent>() is ResearchTreeContent tree && tree.Visible && tree.ResearchClass == ResearchClass.Economy));

			ResearchImproveBlock improve = Open(ResearchType.WoodProcessing);
			Assert.True(improve.Visible);
			// WoodProcessing's requirements are met, so the requirement block stays hidden.
			Assert.False(GameRun.Find<ResearchRequirementBlock>().Visible);
			improve.ImproveClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.rsa") && user.ResearchQueue.Count == 1));
			Data.ResearchData queued = user.ResearchQueue.Values.Single();
			Assert.Equal(ResearchType.WoodProcessing, queued.Research.Type);
			Assert.True(queued.RemainingTime > 0);
			ResearchProgressBlock progress = null;
			// Once the research runs, the progress block takes the place of the improve block.
			Assert.True(GameRun.RunUntil(() => (progress = GameRun.Find<ResearchProgressBlock>()) != null && progress.Visible && !improve.Visible));

			progress.CancelClick();
			AlertContentElements confirm = null;
			Assert.True(GameRun.RunUntil(() => (confirm = GameRun.Find<AlertContentElements>()) != null && !PanelManager.Instance.IsPanelOpening));
			confirm.YesClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.rsc") && user.ResearchQueue.Count == 0));

			Open(ResearchType.WoodProcessing).ImproveClick();
			Assert.True(GameRun.RunUntil(() => user.ResearchQueue.Count == 1));
			// Setting the queued research's end to 0 on the server completes it. That empties the
			// queue and raises WoodProcessing to level 1.
			server.Change(state => ((JsonObject)((JsonArray)state["rsq"])[0])["end"] = 0);
			Assert.True(GameRun.RunUntil(() => user.ResearchQueue.Count == 0 && DataHelper.GetUserResearchLevel(ResearchType.WoodProcessing) == 1));
		}
	}

	[Fact]
	public void UnmetRequirementOrAnotherRunningResearchSendsNothing()
	{
		using (var server = GameRun.StartInCity(State()))
		{
			// Agriculture's next level needs a level-2 academy, so the improve block is hidden and
			// the requirements are shown.
			Assert.False(Open(ResearchType.Agriculture).Visible);
			Assert.True(GameRun.Find<ResearchRequirementBlock>().Visible);

			Open(ResearchType.WoodProcessing).ImproveClick();
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.ResearchQueue.Count == 1));
			Open(ResearchType.DamageIncrease).ImproveClick();
			Assert.True(GameRun.RunUntil(() => PanelManager.Instance.ActivePanel is AlertDialog));
			Assert.Equal(Language.Researches_Dialog.YouCantResearchNowAnotherOneIsInProgress, PanelManager.Instance.ActivePanel.Data.Get<string>("text"));
			GameRun.Wait();
			// The second research is refused on the client, so only one act.rsa arrives in all.
			Assert.Equal(1, server.Received.Count(e => e == "act.rsa"));
		}
	}

	[Fact]
	public void HelpAskedForTheRunningResearchIsNoLongerOffered()
	{
		string alliance = @", ""alliances"": [{""aid"": 1, ""n"": ""Wolves"", ""t"": ""WLF"", ""mmb"": [{""uid"": 1, ""fn"": ""Ragnar"", ""rid"": 1}]}]";
		// Puts the user in alliance 1 by inserting aln after the empty ph field; the help button
		// is then expected to be enabled.
		using (var server = GameRun.StartInCity(State(alliance).Replace(@"""ph"": """",", @"""ph"": """", ""aln"": {""aid"": 1},")))
		{
			Open(ResearchType.WoodProcessing).ImproveClick();
			ResearchProgressBlock progress = null;
			Assert.True(GameRun.RunUntil(() => (progress = GameRun.Find<ResearchProgressBlock>()) != null && progress.Visible && progress.HelpEnabled));
			progress.HelpClick();
			// After help is asked for, the button is disabled.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.hre") && !progress.HelpEnabled));
		}
	}

	[Fact]
	public void WithoutAnAcademyNothingOpens()
	{
		// The default state has no academy, so OpenResearches leaves no panel open.
		using (var server = GameRun.StartInCity(GameRun.State(@"""questsClosed"": [{""qid"": 1}, {""qid"": 5}]")))
		{
			PanelManager.OpenResearches(1);
			GameRun.Wait();
			Assert.Null(PanelManager.Instance.ActivePanel);
		}
	}

	/// <summary>Opens the academy's research tab at the research (as the main menu's RESEARCH does with a type)
	/// and returns its improve block.</summary>
	private static ResearchImproveBlock Open(ResearchType type)
	{
		PanelManager.CloseAll();
		// Waits until the academy is in city 1's buildings and the closing has finished before
		// opening.
		Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.GetCity(1).Buildings.ContainsKey("academy") && PanelManager.Instance.ActivePanel == null && !PanelManager.Instance.IsPanelOpening));
		PanelManager.OpenResearches(1, type);
		ResearchImproveBlock block = null;
		// Also waits until the item content shows this type and no command is pending, so the
		// block returned belongs to this research.
		Assert.True(GameRun.RunUntil(() => GameRun.Find<ResearchItemContent>() != null && GameRun.Find<ResearchItemContent>().ResearchType == type
			&& (block = GameRun.Find<ResearchImproveBlock>()) != null && !PanelManager.Instance.IsPanelOpening && !Server.BasePlugin.IsWaitCommand));
		return block;
	}
}
