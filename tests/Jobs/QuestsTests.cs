/*
 * Exercises the quest list and the three task tabs against the server that GameRun.StartInCity
 * returns, including updates the server pushes while panels are open. InCity starts a city with
 * quests 1 and 5 closed plus the given JSON fields, and returns only after the city view has
 * raised CityLoaded. Block finds a task row in the open TasksPanel by task id. Tests read
 * server.Received to see which commands were sent and server.State to see what the server kept,
 * and use server.Push to send the client task and quest updates.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Braredex.Vikings.Server.API.Dictionary;
using Xunit;

// Quests and tasks.
[Collection("Engine")]
public class QuestsTests
{
	// Quests 1 and 5 closed: the tutorial is over.
	private const string TutorialDone = @"""questsClosed"": [{""qid"": 1}, {""qid"": 5}]";

	/// <summary>
	/// Two tasks of cid 5, both with sid 0, which the client shows as Active, and with no rewards
	/// in prs.
	/// </summary>
	private const string RegularTasks = @"""tasks"": [{""tid"": ""T1"", ""cid"": 5, ""tt"": 0, ""sid"": 0, ""tx"": 1, ""s"": 600, ""prs"": []},
		{""tid"": ""T2"", ""cid"": 5, ""tt"": 0, ""sid"": 0, ""tx"": 2, ""s"": 600, ""prs"": []}]";

	/// <summary>The city with the tutorial over, once it is loaded.</summary>
	private static ServerStandIn.GameServer InCity(string extra)
	{
		// If no city view exists yet, no handler can be attached, so loaded starts true and the
		// wait below passes at once.
		bool loaded = CityView_v2.Instance == null;
		EmptyHandler handler = () => loaded = true;
		// The handler is attached before StartInCity so the load that the start triggers cannot be
		// missed.
		if (CityView_v2.Instance != null)
			CityView_v2.Instance.CityLoaded += handler;
		var server = GameRun.StartInCity(GameRun.State(TutorialDone + ", " + extra));
		Assert.True(GameRun.RunUntil(() => loaded));
		// Detaches the handler once the city is loaded, so later loads no longer set this test's
		// flag.
		CityView_v2.Instance.CityLoaded -= handler;
		return server;
	}

	private static TaskBlock Block(string id)
	{
		// Returns null when no row has the id, which tests use to see that a task has been taken
		// away.
		return GameRun.Panel<TasksPanel>().GetChilds<TaskBlock>(true).FirstOrDefault(b => b.Task.Id == id);
	}

	[Fact]
	public void RegularTaskIsBegunSpedUpAndTaken()
	{
		// Adds three of item 7, which the speed-up below uses.
		using (var server = InCity(RegularTasks + @", ""items"": [{""iid"": 7, ""c"": 3}]"))
		{
			Ngui.gui.LeftPanel.OpenTasksPanel();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<TasksPanel>() != null && Block("T1") != null && !PanelManager.Instance.IsPanelOpening));
			TaskBlock block = Block("T1");
			Assert.Equal((int)TaskStatus.Active, block.TaskStatusView);
			Assert.True(block.ActivateBtnIsEnabled);
			Assert.Equal(Language.Common.Begin, block.ActivateTaskBtnText);

			// Clicking twice while the first begin is pending must still send act.tsa only once,
			// as the next assertion checks.
			block.ActivateTaskBtnClick();
			block.ActivateTaskBtnClick();
			Assert.True(GameRun.RunUntil(() => Block("T1").TaskStatusView == (int)TaskStatus.Processing && !Server.BasePlugin.IsWaitCommand));
			Assert.Single(server.Received, "act.tsa");
			block = Block("T1");
			Assert.Equal(Language.Common.SpeedUp, block.SpeedUpBtnText);
			Assert.Equal(1, block.TimeViewType);
			Assert.NotEmpty(block.ProgressValue);
			// While T1 is under way, T2 cannot be begun.
			Assert.False(Block("T2").ActivateBtnIsEnabled);

			block.SpeedUpBtnClick();
			Assert.True(GameRun.RunUntil(() => PanelManager.Instance.ActivePanel is TaskSpeedupPanel));
			// Uses the first ResourceItem found in the speed-up panel to finish the task.
			GameRun.Find<ResourceItem>().Use();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.tss")));
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<TasksPanel>() != null && Block("T1").TaskStatusView == (int)TaskStatus.Complete
				&& !Server.BasePlugin.IsWaitCommand));

			Assert.Equal(Language.Common.Take, Block("T1").TakeAwardBtnText);
			// The left panel's counters: one task to begin, one to take.
			Assert.Equal(1, Ngui.gui.LeftPanel.AvailableTasksCount);
			Assert.Equal(1, Ngui.gui.LeftPanel.CompletedTasksCount);
			Block("T1").TakeAwardBtnClick();
			Assert.True(GameRun.RunUntil(() => Block("T1") == null));
			Assert.Contains("act.tsc", server.Received);
			// After the reward is taken, the server holds only T2.
			Assert.Single(server.State["tasks"].AsArray());
		}
	}

	[Fact]
	public void ATasksRewardsOpenAndCloseUnderItsRow()
	{
		// The rewards are item 7 ×2 and unit 1 ×5, given in that order; they are expected in the
		// reverse order.
		using (InCity(@"""tasks"": [{""tid"": ""T1"", ""cid"": 5, ""tt"": 0, ""sid"": 0, ""tx"": 1, ""s"": 600,
			""prs"": [{""pid"": 9, ""iid"": 7, ""v"": 2}, {""pid"": 4, ""uid"": 1, ""v"": 5}]}]"))
		{
			Ngui.gui.LeftPanel.OpenTasksPanel();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<TasksPanel>() != null && Block("T1") != null && !PanelManager.Instance.IsPanelOpening));
			Block("T1").ExpandClick();
			TaskAwardsBlock awards = null;
			Assert.True(GameRun.RunUntil(() => (awards = GameRun.Find<TaskAwardsBlock>()) != null));
			// The base lists units before items.
			Assert.Equal(new[] { "x5", "x2" }, awards.GetChilds<TaskAwardBonusBlock>(true).Select(b => b.Value));
			Block("T1").ExpandClick();
			// A second ExpandClick hides the same awards block rather than removing it.
			Assert.False(awards.Visible);
		}
	}

	[Fact]
	public void ATaskUnderWayIsListedAndCompletesByItsTimer()
	{
		// T1 ends five seconds from now; the longer 15 passed to RunUntil below allows for that
		// timer.
		long end = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 5;
		// T1 has sid 1 and an end time, so it loads as Processing; T2 cannot be begun until T1
		// completes.
		using (InCity(@"""tasks"": [{""tid"": ""T1"", ""cid"": 5, ""tt"": 0, ""sid"": 1, ""tx"": 1, ""s"": 600, ""end"": " + end + @", ""prs"": []},
			{""tid"": ""T2"", ""cid"": 5, ""tt"": 0, ""sid"": 0, ""tx"": 2, ""s"": 600, ""prs"": []}]"))
		{
			Ngui.gui.LeftPanel.OpenTasksPanel();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<TasksPanel>() != null && Block("T2") != null && !PanelManager.Instance.IsPanelOpening));
			Assert.NotNull(Block("T1"));
			Assert.Equal((int)TaskStatus.Processing, Block("T1").TaskStatusView);
			Assert.False(Block("T2").ActivateBtnIsEnabled);
			Assert.True(GameRun.RunUntil(() => Block("T1").TaskStatusView == (int)TaskStatus.Complete, 15));
			Assert.Equal(Language.Common.Take, Block("T1").TakeAwardBtnText);
			Assert.True(Block("T2").ActivateBtnIsEnabled);
		}
	}

	[Fact]
	public void NewTasksComeIntoTheOpenEmptyList()
	{
		// No tasks and a tasksTime of 5, so the first tab opens on a message block.
		using (var server = InCity(@"""tasksTime"": 5"))
		{
			Ngui.gui.LeftPanel.OpenTasksPanel();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<TaskMessageBlock>() != null && !PanelManager.Instance.IsPanelOpening));
			// The time is up: the server takes the old tasks away (tcc.rmv) and gives new ones (tcc.add, tcc.adt).
			server.Push("tcc.rmv", new JsonObject());
			// N1 has cid 5 like the regular tasks, so it lands in tab 0.
			server.Push("tcc.add", new JsonObject { ["cid"] = 5, ["tsc"] = new JsonArray(new JsonObject { ["tid"] = "N1", ["cid"] = 5, ["tt"] = 0, ["sid"] = 0, ["tx"] = 2, ["s"] = 600, ["prs"] = new JsonArray() }) });
			server.Push("tcc.adt", new JsonObject { ["t"] = 3600, ["s"] = 3600 });
			Assert.True(GameRun.RunUntil(() => Block("N1") != null));
			Assert.True(Block("N1").ActivateBtnIsEnabled);
			// The message block leaves tab 0 once a task is listed there.
			Assert.Empty(GameRun.Find<TabControl>().GetTab(0).GetChilds<TaskMessageBlock>(true));
		}
	}

	[Fact]
	public void AllianceAndVipTasksAreBegunAndTakenInTheirTabs()
	{
		// Alliance tasks have cid 3 and VIP tasks cid 4. In each tab the sid 0 task is begun and
		// the sid 2 task has its reward taken. The Replace below puts Ragnar in clan 1, and he has
		// a VIP entry.
		const string state = @"""alliances"": [{""aid"": 1, ""n"": ""Wolves"", ""t"": ""WLF"", ""mmb"": [{""uid"": 1, ""fn"": ""Ragnar"", ""rid"": 1}]}],
			""vip"": {""id"": 1, ""p"": 150, ""sid"": 2, ""t"": 5400},
			""tasks"": [{""tid"": ""A1"", ""cid"": 3, ""tt"": 0, ""sid"": 0, ""tx"": 1, ""s"": 600, ""prs"": []}, {""tid"": ""A2"", ""cid"": 3, ""tt"": 0, ""sid"": 2, ""tx"": 2, ""s"": 600, ""prs"": []},
				{""tid"": ""V1"", ""cid"": 4, ""tt"": 0, ""sid"": 0, ""tx"": 3, ""s"": 600, ""prs"": []}, {""tid"": ""V2"", ""cid"": 4, ""tt"": 0, ""sid"": 2, ""tx"": 4, ""s"": 600, ""prs"": []}]";
		using (var server = GameRun.StartInCity(GameRun.State(TutorialDone + ", " + state).Replace(@"""ph"": """",", @"""ph"": """", ""aln"": {""aid"": 1},")))
		{
			Ngui.gui.LeftPanel.OpenTasksPanel();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<TasksPanel>() != null && !PanelManager.Instance.IsPanelOpening));
			var tabs = GameRun.Find<TabControl>();
			// Tab 1 holds the alliance tasks and tab 2 the VIP ones; the id prefix follows the
			// tab.
			foreach (var tab in new[] { 1, 2 })
			{
				tabs.SetSelectedIndex(tab);
				string id = tab == 1 ? "A" : "V";
				Assert.True(GameRun.RunUntil(() => Block(id + "1") != null && Block(id + "2") != null), "tab " + tab);
				Assert.Empty(tabs.GetTab(tab).GetChilds<TaskMessageBlock>(true));
				Block(id + "1").ActivateTaskBtnClick();
				Assert.True(GameRun.RunUntil(() => Block(id + "1").TaskStatusView == (int)TaskStatus.Processing && !Server.BasePlugin.IsWaitCommand));
				Block(id + "2").TakeAwardBtnClick();
				Assert.True(GameRun.RunUntil(() => Block(id + "2") == null && !Server.BasePlugin.IsWaitCommand));
			}
			// Only the begun tasks A1 and V1 remain on the server.
			Assert.Equal(new[] { "A1", "V1" }, server.State["tasks"].AsArray().Select(t => (string)t["tid"]));
		}
	}

	[Fact]
	public void QuestListShowsRecommendedDoneAndCategoriesAndADoneQuestsRewardIsTaken()
	{
		// Quests 2 and 986 are done; the expected list shows 986 is not listed.
		using (var server = InCity(@"""questsCompleted"": [{""qid"": 2}, {""qid"": 986}]"))
		{
			Ngui.gui.LeftPanel.OpenQuestList();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<QuestListPanel>() != null && GameRun.Find<QuestListItem>() != null && !PanelManager.Instance.IsPanelOpening));
			var panel = GameRun.Panel<QuestListPanel>();
			// Quest 3 comes first, under the Recommended heading.
			Assert.Equal(3, GameRun.Find<QuestListItem>().Quest.Id);
			// At most five a group; quests 975 and 986 are never listed.
			Assert.Equal(new[] { 3, 2, 4, 6, 7, 8, 9 }, panel.GetChilds<QuestListItem>(true).Select(i => i.Quest.Id));
			Assert.Equal(new[] { Language.Quests_Dialog.Recommended, Language.Quests_Dialog.Done, (string)Language.Quests_Dialog.QuestsCategory[(int)QuestCategory.Train] }, panel.GetChilds<QuestListCategory>(true).Select(c => c.Text));

			QuestListItem done = panel.GetChilds<QuestListItem>(true).First(i => i.Quest.Id == 2);
			Assert.True(done.AwardVisible);
			done.Click();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<QuestPanel>() != null && !PanelManager.Instance.IsPanelOpening));
			var award = GameRun.Find<QuestAwardBlock>();
			Assert.True(award.TakeButtonVisible);
			// Taking the reward closes quest 2, which then leaves the list.
			award.TakeClick();
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.Quests.GetQuestStatus(2) == QuestStatus.Closed));
			Assert.Contains("act.qsc", server.Received);
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<QuestListPanel>() != null && GameRun.Panel<QuestListPanel>().GetChilds<QuestListItem>(true).Select(i => i.Quest.Id).SequenceEqual(new[] { 3, 4, 6, 7, 8, 9 })));
		}
	}

	[Fact]
	public void TheOpenQuestListFollowsQuestsDoneAndClosedOnTheServer()
	{
		using (var server = InCity(@"""items"": []"))
		{
			Ngui.gui.LeftPanel.OpenQuestList();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<QuestListPanel>() != null && GameRun.Find<QuestListItem>() != null && !PanelManager.Instance.IsPanelOpening));
			var panel = GameRun.Panel<QuestListPanel>();
			System.Func<int[]> ids = () => panel.GetChilds<QuestListItem>(true).Select(i => i.Quest.Id).ToArray();
			// With no quest done, 3 is listed last.
			Assert.Equal(new[] { 2, 4, 6, 7, 8, 9, 3 }, ids());

			// Quests 2 and 4 are marked done: 3 moves to the front and the left panel counts two
			// rewards to take.
			server.Push("qsc.add", new JsonObject { ["qsc"] = new JsonArray(new JsonObject { ["qid"] = 2 }, new JsonObject { ["qid"] = 4 }) });
			Assert.True(GameRun.RunUntil(() => ids().SequenceEqual(new[] { 3, 2, 4, 6, 7, 8, 9 })), string.Join(",", ids()));
			Assert.True(panel.GetChilds<QuestListItem>(true).Where(i => i.IsCompletedGroup).All(i => i.AwardVisible));
			Assert.Equal(2, Ngui.gui.LeftPanel.CompletedQuestsCount);

			// Quest 4 is closed: it leaves the list, 10 joins the end, and the count drops to 1.
			server.Push("qsd.add", new JsonObject { ["qsd"] = new JsonArray(new JsonObject { ["qid"] = 4 }) });
			Assert.True(GameRun.RunUntil(() => ids().SequenceEqual(new[] { 3, 2, 6, 7, 8, 9, 10 })), string.Join(",", ids()));
			Assert.Equal(1, Ngui.gui.LeftPanel.CompletedQuestsCount);

			// The quest's own panel, open over the list, follows it too: its button goes to the task, then takes the reward.
			panel.GetChilds<QuestListItem>(true).First(i => i.Quest.Id == 3).Click();
			QuestAwardBlock award = null;
			Assert.True(GameRun.RunUntil(() => (award = GameRun.Find<QuestAwardBlock>()) != null && !PanelManager.Instance.IsPanelOpening));
			Assert.Equal(Language.Common.GoTo, award.TakeButtonText);
			server.Push("qsc.add", new JsonObject { ["qsc"] = new JsonArray(new JsonObject { ["qid"] = 3 }) });
			Assert.True(GameRun.RunUntil(() => award.TakeButtonText == Language.Common.Take));
		}
	}

	[Fact]
	public void TabsWithoutTasksTellWhenNewOnesComeOrWhatIsNeeded()
	{
		// The only task is an alliance task (cid 3), but Ragnar is in no clan. A tasksTime of 3600
		// sets the wait shown in tab 0, and the VIP entry has sid 1 and t 0.
		using (InCity(@"""tasks"": [{""tid"": ""A1"", ""cid"": 3, ""tt"": 0, ""sid"": 0, ""tx"": 1, ""s"": 600, ""prs"": []}], ""tasksTime"": 3600,
			""vip"": {""id"": 1, ""p"": 0, ""sid"": 1, ""t"": 0}"))
		{
			Ngui.gui.LeftPanel.OpenTasksPanel();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<TaskMessageBlock>() != null && !string.IsNullOrEmpty(GameRun.Find<TaskMessageBlock>().TimeLeft)));
			var done = GameRun.Find<TaskMessageBlock>();
			Assert.Equal(Language.Tasks_Dialog.AllTasksOfThisTypeAreDoneNewTasksWillBeAvailableIn, done.Text);
			// The countdown may already have ticked, so both 01:00:00 and any second of 00:59 are
			// accepted.
			Assert.Matches("^(01:00:00|00:59:..)$", done.TimeLeft);

			var tabs = GameRun.Find<TabControl>();
			tabs.SetSelectedIndex(1);
			Assert.Equal(Language.Tasks_Dialog.ToPerformThisTaskYouNeedAllianceJoinOneOrCreate, tabs.GetTab(1).GetChilds<TaskMessageBlock>(true).Single().Text);
			Assert.Empty(tabs.GetTab(1).GetChilds<TaskBlock>(true));
			tabs.SetSelectedIndex(2);
			Assert.Equal(Language.Tasks_Dialog.ToPerformThisTaskYouHaveToBuyVIP, tabs.GetTab(2).GetChilds<TaskMessageBlock>(true).Single().Text);
			// Their buttons lead to the VIP statuses and the alliances.
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening));
			tabs.GetTab(2).GetChilds<TaskMessageBlock>(true).Single().ButtonClick();
			Assert.True(GameRun.RunUntil(() => PanelManager.Instance.ActivePanel is VipAccountPanel && !PanelManager.Instance.IsPanelOpening));
			PanelManager.Back();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<TasksPanel>() != null && !PanelManager.Instance.IsPanelOpening));
			tabs = GameRun.Find<TabControl>();
			tabs.SetSelectedIndex(1);
			tabs.GetTab(1).GetChilds<TaskMessageBlock>(true).Single().ButtonClick();
			Assert.True(GameRun.RunUntil(() => PanelManager.Instance.ActivePanel is AlliancePanel && !PanelManager.Instance.IsPanelOpening));
			// After half a second the alliance panel must still be the active one, not replaced by
			// another panel.
			GameRun.Wait(0.5);
			Assert.IsType<AlliancePanel>(PanelManager.Instance.ActivePanel);
		}
	}
}
