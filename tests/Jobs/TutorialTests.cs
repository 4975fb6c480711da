/*
 * Plays through the new-player tutorial by following the client's input blocker against a scripted
 * server. Each step waits with RunUntil for the blocker's TargetObject to point at the expected
 * widget. It then calls TapSpot to get past the blocker and invokes the widget's own handler.
 * Last, it waits for the command the handler sends (act.bda, act.bdc, act.qsc) to appear in
 * server.Received. ContinueDialog moves past the advisor's texts, which must be expected in the
 * order the tutorial shows them, and quest completion is pushed from the test with server.Push.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// The tutorial for a new player (quest 1 open: build a farm). A state with "questsClosed" holding
// quests 1 and 5 (the farm and barracks stages) runs no tutorial.
[Collection("Engine")]
public class TutorialTests
{
	/// <summary>
	/// The naming tests use this so that no tutorial runs while they open the name dialog.
	/// </summary>
	private const string Closed = @"""questsClosed"": [{""qid"": 1}, {""qid"": 5}]";

	/// <summary>
	/// An rss.upd event for city 1 that sets resources 1 and 4 to 5000 with a 20000 cap, so the
	/// city has stock to build with.
	/// </summary>
	private const string Resources = @"""events"": [{""e"": ""rss.upd"", ""cid"": 1, ""rss"": [{""rid"": 1, ""v"": 5000, ""g"": 0, ""c"": 20000}, {""rid"": 4, ""v"": 5000, ""g"": 0, ""c"": 20000}]}]";

	[Fact]
	public void NewPlayerBuildsTheFarmWithTheTutorial()
	{
		using (var server = GameRun.StartInCity(GameRun.State(Resources)))
		{
			var log = new ConcurrentQueue<string>();
			// Log is subscribed only after start, so the queue holds messages from this point on.
			// The ConcurrentQueue lets Log add to it while the test enumerates it.
			server.Log += log.Enqueue;
			InputBlockerPanel blocker = Ngui.gui.InputBlockerPanel;
			// This must run before any TapSpot, which reads the blocker's Arrow.
			GiveBlockerItsParts(blocker);
			Assert.True(GameRun.RunUntil(() => TutorialManager.Instance.IsTutorialActive));
			ContinueDialog(Language.Tutorial.N1_1Greeting);
			ContinueDialog(Language.Tutorial.N2_1BuildFarm);

			CellView cell = null;
			// A spot on a map cell is recognised by its CellView component. The cell is kept from
			// inside the lambda so later checks can use its placement id.
			Assert.True(GameRun.RunUntil(() => blocker.TargetObject != null && (cell = blocker.TargetObject.GetComponent<CellView>()) != null));
			// The tutorial's first spot must be a resource placement, the kind the farm is built
			// on.
			Assert.Equal(DictionaryInfo.PlacementType.Resource, CoreBase.Game.Dictionary.BuildingsPlacement[cell.PlacementId].PlacementType);
			TapSpot();
			BuildingsStoreItem farm = null;
			// The store item counts only once the blocker points at its widget, not as soon as it
			// exists.
			Assert.True(GameRun.RunUntil(() => (farm = GameRun.Find<BuildingsStoreItem>()) != null && blocker.TargetObject == farm.UIWidget.gameObject));
			Assert.Equal(DictionaryInfo.BuildingType.Food, farm.Building.Type);
			farm.Click();
			// No click follows here. Once FakeAction is set, the TapSpot below is what leads to
			// act.bda being received.
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<BuildingPanel>() != null && blocker.FakeAction != null));
			TapSpot();

			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.bda")));
			// Single requires exactly one received act.bda, so a tap and a click must not both
			// send the build.
			Assert.Single(log, l => l.StartsWith("recv") && l.Contains("\"act.bda\""));
			// The expected text is built from the cell, so a cell with placement 8 must give
			// "...\"bid\":11,\"pid\":8,\"oid\":2".
			Assert.Contains(log, l => l.StartsWith("recv") && l.Contains("\"act.bda\",\"cid\":1,\"bid\":11,\"pid\":" + cell.PlacementId + ",\"oid\":2"));
			ContinueDialog(Language.Tutorial.N2_12SpeedUpFarmConstructionForFree);
			BuildingProgressBlock progress = GameRun.Find<BuildingProgressBlock>();
			// Assert.Same compares references: the spot must be on the progress block's own free
			// speed-up button.
			Assert.Same(progress.FreeBoostButtonGameObject, blocker.TargetObject);
			TapSpot();
			// TapSpot only gets past the blocker; FreeBoostClick is what sends act.bdc.
			progress.FreeBoostClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.bdc")));
			// The farm counts as built once any building on the chosen placement reaches level 1.
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.CurrentCity.Buildings.Values.Any(b => b.PlacementId == cell.PlacementId && b.Level == 1)));
			// The farm done, the server counts quest 1 done (the stand-in keeps no quest rules).
			server.Push("qsc.add", new JsonObject { ["qsc"] = new JsonArray(new JsonObject { ["qid"] = 1 }) });
			// The pushed qsc.add has to turn quest 1 to Completed in the client before the reward
			// dialog is expected.
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.Quests.GetQuestStatus(1) == QuestStatus.Completed));
			ContinueDialog(Language.Tutorial.N2_16TakeYourReward);

			// The reward: the spot on the left panel's quest button, then on the quest's award button in the quest list.
			Assert.True(GameRun.RunUntil(() => blocker.TargetObject != null && blocker.TargetObject == Ngui.gui.LeftPanel.QuestButtonGameObject));
			// The quest list is opened by a direct call, not by tapping the button the spot is on.
			Ngui.gui.LeftPanel.OpenQuestList();
			QuestListItem quest = null;
			// The message argument is evaluated before RunUntil runs. It reports the target and
			// panel at the time of the call, not when the wait fails.
			Assert.True(GameRun.RunUntil(() => blocker.TargetObject != null && GameRun.Panel<QuestListPanel>() != null
				&& (quest = GameRun.Panel<QuestListPanel>().GetChilds<QuestListItem>(true).FirstOrDefault(q => q.AwardButtonGameObject == blocker.TargetObject)) != null),
				"spot on " + blocker.TargetObject + ", panel " + PanelManager.Instance.ActivePanel);
			Assert.Equal(1, quest.Quest.Id);
			TapSpot();
			quest.AwardClick();
			// After the award click the quest must move from Completed to Closed, and act.qsc must
			// have reached the server.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.qsc") && CoreBase.Game.User.Quests.GetQuestStatus(1) == QuestStatus.Closed));
			ContinueDialog(Language.Tutorial.N2_23CompleteRecommendedQuests);
			// The farm stage done, the barracks stage (quest 5) starts on the open list: the spot on its quest.
			Assert.True(GameRun.RunUntil(() => blocker.TargetObject != null && GameRun.Panel<QuestListPanel>() != null
				&& GameRun.Panel<QuestListPanel>().GetChilds<QuestListItem>(true).Any(q => q.Quest.Id == 5 && q.UIWidget.gameObject == blocker.TargetObject)),
				"spot on " + blocker.TargetObject + ", panel " + PanelManager.Instance.ActivePanel);
		}
	}

	[Fact]
	public void BarracksStageStartsTheQuestFromItsPanelAndBuildsTheBarracks()
	{
		// With only quest 1 closed, the tutorial resumes at the barracks stage instead of the
		// farm.
		using (var server = GameRun.StartInCity(GameRun.State(@"""questsClosed"": [{""qid"": 1}], " + Resources)))
		{
			InputBlockerPanel blocker = Ngui.gui.InputBlockerPanel;
			GiveBlockerItsParts(blocker);
			// Quest 1 closed: the barracks stage starts on the left panel's quest button.
			Assert.True(GameRun.RunUntil(() => blocker.TargetObject != null && blocker.TargetObject == Ngui.gui.LeftPanel.QuestButtonGameObject));
			Ngui.gui.LeftPanel.OpenQuestList();
			QuestListItem quest = null;
			Assert.True(GameRun.RunUntil(() => blocker.TargetObject != null && GameRun.Panel<QuestListPanel>() != null
				&& (quest = GameRun.Panel<QuestListPanel>().GetChilds<QuestListItem>(true).FirstOrDefault(q => q.UIWidget.gameObject == blocker.TargetObject)) != null));
			// The item the blocker points at must be quest 5, the barracks stage.
			Assert.Equal(5, quest.Quest.Id);
			TapSpot();
			quest.Click();
			QuestAwardBlock start = null;
			// Clicking the quest opens its award block. The wait lasts until the spot moves onto
			// that block's take button.
			Assert.True(GameRun.RunUntil(() => (start = GameRun.Find<QuestAwardBlock>()) != null && blocker.TargetObject == start.TakeQuestButtonGameObject),
				"spot on " + blocker.TargetObject + ", panel " + PanelManager.Instance.ActivePanel);
			// The quest's task is not done: its button goes to the task (the panels close).
			Assert.True(start.TakeButtonVisible);
			// The take button reads GoTo, not a claim, because the quest's task is unfinished.
			Assert.Equal(Language.Common.GoTo, start.TakeButtonText);
			TapSpot();
			start.TakeClick();
			ContinueDialog(Language.Tutorial.N7_7BuildBarrack);
			Assert.Null(PanelManager.Instance.ActivePanel);
			// Going to the task sends no act.qsc; the quest is not claimed yet.
			Assert.DoesNotContain("act.qsc", server.Received);

			CellView cell = null;
			Assert.True(GameRun.RunUntil(() => blocker.TargetObject != null && (cell = blocker.TargetObject.GetComponent<CellView>()) != null));
			// The barracks stage must point at a residential placement, not a resource one as for
			// the farm.
			Assert.Equal(DictionaryInfo.PlacementType.Residential, CoreBase.Game.Dictionary.BuildingsPlacement[cell.PlacementId].PlacementType);
			TapSpot();
			BuildingsStoreItem barracks = null;
			// Among all store items, the barracks is the one whose widget is the blocker's target.
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<BuildingsStorePanel>() != null && blocker.TargetObject != null
				&& (barracks = GameRun.Panel<BuildingsStorePanel>().GetChilds<BuildingsStoreItem>(true).FirstOrDefault(b => b.UIWidget.gameObject == blocker.TargetObject)) != null));
			Assert.Equal(DictionaryInfo.BuildingType.Barracks, barracks.Building.Type);
			barracks.Click();
			// As with the farm, FakeAction has to be set before the TapSpot below leads to
			// act.bda.
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<BuildingPanel>() != null && blocker.FakeAction != null));
			TapSpot();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.bda")));
			BuildingProgressBlock progress = null;
			Assert.True(GameRun.RunUntil(() => (progress = GameRun.Find<BuildingProgressBlock>()) != null && blocker.TargetObject == progress.FreeBoostButtonGameObject));
			TapSpot();
			progress.FreeBoostClick();
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.CurrentCity.Buildings.Values.Any(b => b.PlacementId == cell.PlacementId && b.Level == 1)));
			// Quest 5's completion is pushed as quest 1's was in the farm test.
			server.Push("qsc.add", new JsonObject { ["qsc"] = new JsonArray(new JsonObject { ["qid"] = 5 }) });
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.Quests.GetQuestStatus(5) == QuestStatus.Completed
				&& blocker.TargetObject != null && blocker.TargetObject == Ngui.gui.LeftPanel.QuestButtonGameObject));
			Ngui.gui.LeftPanel.OpenQuestList();
			Assert.True(GameRun.RunUntil(() => blocker.TargetObject != null && GameRun.Panel<QuestListPanel>() != null
				&& (quest = GameRun.Panel<QuestListPanel>().GetChilds<QuestListItem>(true).FirstOrDefault(q => q.AwardButtonGameObject == blocker.TargetObject)) != null));
			Assert.Equal(5, quest.Quest.Id);
			TapSpot();
			quest.AwardClick();
			// The tutorial must end once quest 5 is closed, and ForceTutorialFinished must also be
			// set.
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.Quests.GetQuestStatus(5) == QuestStatus.Closed && !TutorialManager.Instance.IsTutorialActive));
			Assert.True(TutorialManager.Instance.ForceTutorialFinished);
		}
	}

	[Fact]
	public void AFarmUnderConstructionAtLoginIsSpedUpFromTheProgressWidget()
	{
		// An end 30 seconds from now keeps the construction in progress when the client starts.
		long end = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 30;
		// Both Replace calls need exact text in the base state. The queue entry and the new
		// level-0 building share bkk b2 and placement 8, so the queue refers to that building, id
		// 11 as in the farm test's act.bda.
		string state = GameRun.State().Replace(@"""blq"": []", @"""blq"": [{""ckk"": ""q1"", ""bkk"": ""b2"", ""bid"": 11, ""l"": 1, ""pid"": 8, ""s"": 30, ""end"": " + end + "}]")
			.Replace(@"""pid"": 1}]", @"""pid"": 1}, {""bkk"": ""b2"", ""bid"": 11, ""l"": 0, ""pid"": 8}]");
		using (var server = GameRun.StartInCity(state))
		{
			InputBlockerPanel blocker = Ngui.gui.InputBlockerPanel;
			GiveBlockerItsParts(blocker);
			BuildingProgressItem item = null;
			// The spot is on a progress widget item's free speed-up, not on a building panel. The
			// item whose FreeBoostGameObject is the target is the one picked.
			Assert.True(GameRun.RunUntil(() => blocker.TargetObject != null
				&& (item = Ngui.gui.ProgressWidget.Items.Items.OfType<BuildingProgressItem>().FirstOrDefault(i => i.FreeBoostGameObject == blocker.TargetObject)) != null),
				"spot on " + blocker.TargetObject);
			TapSpot();
			// FreeAccelerate on the widget item is what sends act.bdc here.
			item.FreeAccelerate();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.bdc")));
			// Finishing the construction leads straight to the reward dialog and then the quest
			// button spot.
			ContinueDialog(Language.Tutorial.N2_16TakeYourReward);
			Assert.True(GameRun.RunUntil(() => blocker.TargetObject != null && blocker.TargetObject == Ngui.gui.LeftPanel.QuestButtonGameObject));
		}
	}

	[Fact]
	public void TwoLetterNameGetsTheAlertAndIsNotSent()
	{
		using (var server = GameRun.StartInCity(GameRun.State(Closed)))
		{
			// The closed quests in the state must keep the tutorial from starting.
			Assert.False(TutorialManager.Instance.IsTutorialActive);
			PanelManager.LetGetAcquainted();
			LetGetAcquaintedContent content = null;
			Assert.True(GameRun.RunUntil(() => (content = GameRun.Find<LetGetAcquaintedContent>()) != null && !PanelManager.Instance.IsPanelOpening));
			// A two-letter name, one short of the three symbols the alert asks for.
			content.PlayerNameInput = "Bo";
			content.SaveClick();
			Assert.True(GameRun.RunUntil(() => PanelManager.Instance.ActivePanel is AlertDialog));
			Assert.Equal(Language.Message.YouHaveToEnterAtLeast3Symbols, PanelManager.Instance.ActivePanel.Data.Get<string>("text"));
			// Wait lets the client run on for a while, so a wrongly sent act.unm would have
			// reached the server before the DoesNotContain check.
			GameRun.Wait();
			Assert.DoesNotContain("act.unm", server.Received);
		}
	}

	[Fact]
	public void TheNameKeptClosesTheDialogAndALaterRenameLeavesTheOpenPanel()
	{
		// Adds a statistics entry and a hero after the empty lrr list, so the profile opened later
		// has data to show.
		using (var server = GameRun.StartInCity(GameRun.State(Closed + @", ""statistics"": [{""uid"": 1, ""stt"": [{""sid"": 142, ""c"": 0}]}]") // the profile's active time
			.Replace(@"""lrr"": []", @"""lrr"": [], ""her"": {""n"": ""Hero"", ""l"": 1, ""x"": 0, ""tid"": 1, ""skl"": [], ""arm"": []}")))
		{
			PanelManager.LetGetAcquainted();
			LetGetAcquaintedContent content = null;
			Assert.True(GameRun.RunUntil(() => (content = GameRun.Find<LetGetAcquaintedContent>()) != null && !PanelManager.Instance.IsPanelOpening));
			content.SaveClick(); // the name as it is
			// The dialog must close after saving, leaving no active panel.
			Assert.True(GameRun.RunUntil(() => PanelManager.Instance.ActivePanel == null));

			PanelManager.OpenPlayerProfile();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ProfileInfoBlock>() != null && !PanelManager.Instance.IsPanelOpening && !Server.BasePlugin.IsWaitCommand));
			CoreBase.Server.User.ChangeName("Sven"); // as the profile's rename sends it
			// The name change must reach the client's user before the test checks the panel.
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.Name == "Sven"));
			// Wait lets the client run past the rename. The profile block must still exist
			// afterwards, so the rename did not close the open panel.
			GameRun.Wait();
			Assert.NotNull(GameRun.Find<ProfileInfoBlock>());
		}
	}

	/// <summary>Waits for the advisor's dialog with the text.</summary>
	private static void WaitDialog(string text)
	{
		InputBlockerPanel blocker = Ngui.gui.InputBlockerPanel;
		// The failure message includes the text actually shown, which helps when the tutorial's
		// order changes.
		Assert.True(GameRun.RunUntil(() => blocker.TutorialDialogVisible && blocker.DescriptionText == text), "no dialog " + text + ": " + blocker.DescriptionText);
	}

	/// <summary>Waits for the advisor's dialog with the text, then presses its button.</summary>
	private static void ContinueDialog(string text)
	{
		WaitDialog(text);
		// Pressing continue right after the text appears moves the tutorial to its next step.
		Ngui.gui.InputBlockerPanel.DialogContinueClick();
	}

	/// <summary>The parts of the scene's blocker that a tap needs (player/ builds no widgets): the screen-wide
	/// collider that takes the taps and the arrow that points at the spot.</summary>
	private static void GiveBlockerItsParts(InputBlockerPanel blocker)
	{
		// The parts are made once. On a later call ScrollBlocker already exists and nothing is
		// replaced, so the Arrow and its sprite are kept as well.
		if (blocker.ScrollBlocker == null)
		{
			blocker.ScrollBlocker = new GameObject("ScrollBlocker");
			// The BoxCollider gives the screen-wide blocker object something that can take taps.
			blocker.ScrollBlocker.AddComponent<BoxCollider>();
			blocker.Arrow = new GameObject("Arrow");
			blocker.ArrowSpriteGameObject = new GameObject("ArrowSprite");
		}
	}

	/// <summary>A tap in the middle of the spot: a touch where the blocker's arrow points, then the blocker's click.</summary>
	private static void TapSpot()
	{
		InputBlockerPanel blocker = Ngui.gui.InputBlockerPanel;
		// One touch is placed at the arrow's local position for the blocker's click to read.
		Input.touches = new[] { new Touch { position = blocker.Arrow.transform.localPosition } };
		blocker.ScrollBlockerClick();
		// The touches are emptied again so no later frame sees a leftover touch.
		Input.touches = new Touch[0];
	}
}
