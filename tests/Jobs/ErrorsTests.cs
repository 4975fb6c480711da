/*
 * Checks how maintenance, update offers, pushed server errors and dropped connections reach the
 * player, by running the game against a test server whose start state each test sets. Each test
 * starts that server with a state fragment and waits with GameRun.RunUntil for a dialog or for the
 * city. It then acts on the dialog's content and checks which commands server.Received holds.
 * InCity is the shared test for "back to normal", and ErrorCode reads the connection error's code.
 * The "Engine" collection makes xUnit run these tests one after another, not in parallel.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// Errors, maintenance and forced update.
[Collection("Engine")]
public class ErrorsTests
{
	/// <summary>
	/// True only when the game has started, a city with a nonzero id is shown, the load screen is
	/// hidden and no connection error dialog exists. Restart checks wait on this so that they do
	/// not pass halfway through a reload.
	/// </summary>
	private static bool InCity()
	{
		return CoreBase.Game.IsStarted && CityView_v2.Instance != null && CityView_v2.Instance.CurrentCityId != 0
			&& !Ngui.gui.LoadScreenPanel.Visible && !ConnectionErrorDialog.IsExist;
	}

	private static string ErrorCode()
	{
		// Reads the active panel's "errorCode" data, so it is only called once a
		// ConnectionErrorDialog is known to be the active panel.
		return PanelManager.Instance.ActivePanel.Data.Get<string>("errorCode");
	}

	[Fact]
	public void MaintenanceShowsItsTimeAndRestartGoesToTheCity()
	{
		// A "time" of 5400 seconds is 1 hour 30 minutes, which the localized text is expected to
		// show.
		using (var server = GameRun.Start(GameRun.State(@"""main"": {""maintenance"": {""enabled"": true, ""time"": 5400}}")))
		{
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<MaintenanceDialog>() != null));
			var content = GameRun.Find<MaintenanceContent>();
			Assert.Contains("1 " + LanguageDefaults.Common.TimerHour + " 30 " + LanguageDefaults.Common.TimerMinute, content.Text);
			GameRun.Wait();
			// Nothing is sent while maintenance is shown: the dialog holds the start before the
			// first request.
			Assert.Empty(server.Received);

			// Without "main" the restart finds no maintenance and goes on to the city.
			server.Change(s => s.Remove("main"));
			content.RestartClick();
			Assert.True(GameRun.RunUntil(InCity));
			Assert.Null(PanelManager.Instance.ActivePanel);
		}
	}

	[Fact]
	public void MaintenanceWithoutTimeIsIgnoredAndAnUpdateCanBeLeftForLater()
	{
		// Maintenance is enabled but has no "time", and the test expects the update dialog
		// instead; "required": false makes the update optional.
		using (var server = GameRun.Start(GameRun.State(@"""main"": {""maintenance"": {""enabled"": true},
			""update"": {""enabled"": true, ""url"": ""http://127.0.0.1/store"", ""required"": false}}")))
		{
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<UpdateDialog>() != null));
			var content = GameRun.Find<UpdateContent>();
			Assert.False(content.IsRequired);
			Assert.Empty(server.Received);

			content.NoClick();
			Assert.True(GameRun.RunUntil(InCity));
		}
	}

	[Fact]
	public void WarningShowsAnAlertAndAnErrorOneDialogWhoseRestartReconnects()
	{
		using (var server = GameRun.StartInCity(GameRun.State()))
		{
			// A warning eid shows Warnings[eid - 1000] in an alert and keeps the game started:
			// 1074 shows Warnings[74], and 1021 shows Warnings[21].
			server.Push("act.err", new JsonObject { ["eid"] = 1074 });
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<global::AlertDialog>() != null));
			Assert.Equal((string)Language.Message.Warnings[74], GameRun.Panel<global::AlertDialog>().Data.Get<string>("text"));
			Assert.True(CoreBase.Game.IsStarted);
			PanelManager.Back();
			server.Push("act.err", new JsonObject { ["eid"] = 1021 });
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<global::AlertDialog>() != null));
			Assert.Equal((string)Language.Message.Warnings[21], GameRun.Panel<global::AlertDialog>().Data.Get<string>("text"));
			Assert.True(CoreBase.Game.IsStarted);
			PanelManager.Back();
			// An eid in WarningsToIgnore opens no panel at all, which is checked after a wait.
			CoreBase.Game.WarningsToIgnore.Add(1075);
			server.Push("act.err", new JsonObject { ["eid"] = 1075 });
			GameRun.Wait();
			Assert.Null(PanelManager.Instance.ActivePanel);

			// eid 102 is not a warning: it opens the connection error dialog with the code
			// NotPermittedAccessGame.
			server.Push("act.err", new JsonObject { ["eid"] = 102 });
			Assert.True(GameRun.RunUntil(() => ConnectionErrorDialog.IsExist));
			var dialog = PanelManager.Instance.ActivePanel;
			Assert.Equal("NotPermittedAccessGame", ErrorCode());
			Assert.Equal((string)Language.Message.YouAreNotPermittedAccessGame, dialog.Data.Get<string>("text"));
			// A second error while the dialog is open keeps the same dialog and its first code.
			CoreBase.Game.ConnectionError("Connection lost");
			Assert.Same(dialog, PanelManager.Instance.ActivePanel);
			Assert.Equal("NotPermittedAccessGame", ErrorCode());

			GameRun.Find<ConnectionErrorContent>().RestartClick();
			Assert.True(GameRun.RunUntil(InCity));
			// Two usr.atn requests are expected: the one from the first start and the one from the
			// restart.
			Assert.Equal(2, server.Received.Count(e => e == "usr.atn"));
		}
	}

	[Fact]
	public void ALostConnectionShowsTheErrorDialogAndALongPauseRestarts()
	{
		using (var server = GameRun.StartInCity(GameRun.State()))
		{
			server.DropConnections();
			Assert.True(GameRun.RunUntil(() => ConnectionErrorDialog.IsExist));
			Assert.Equal("Connection lost", ErrorCode());
			GameRun.Find<ConnectionErrorContent>().RestartClick();
			Assert.True(GameRun.RunUntil(InCity));

			int maxPauseTime = CoreBase.Params.MaxPauseTime;
			// With MaxPauseTime set to 0, even a 0.1 s pause counts as long. The old value is
			// restored because CoreBase.Params outlives this test.
			CoreBase.Params.MaxPauseTime = 0;
			Host.Pause(true);
			GameRun.Wait(0.1);
			Host.Pause(false);
			CoreBase.Params.MaxPauseTime = maxPauseTime;
			// A third usr.atn is expected, after the start, the restart from the drop and the
			// restart from the pause.
			Assert.True(GameRun.RunUntil(() => server.Received.Count(e => e == "usr.atn") == 3 && InCity()));
		}
	}

	[Fact]
	public void ARequiredUpdateHoldsTheStart()
	{
		using (var server = GameRun.Start(GameRun.State(@"""main"": {""update"": {""enabled"": true, ""url"": ""http://127.0.0.1/store"", ""required"": true}}")))
		{
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<UpdateDialog>() != null));
			var content = GameRun.Find<UpdateContent>();
			Assert.True(content.IsRequired);
			Assert.Contains(LanguageDefaults.Update.AdditionalTextWhenUpdateIsRequired, content.Text);
			GameRun.Wait();
			// A required update sends nothing: the start stays held at the dialog.
			Assert.Empty(server.Received);
		}
	}
}
