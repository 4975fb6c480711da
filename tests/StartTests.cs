/*
 * Each test starts the game from a JSON state given to GameRun and then checks what the client
 * shows and which requests the server received. Variants are made by plain text replacement on
 * that JSON. The Engine collection keeps these tests from running in parallel with each other.
 */
using UnityEngine;
using Xunit;

// The start against the server stand-in.
[Collection("Engine")]
public class StartTests
{
	[Fact]
	public void StartSignsInAndShowsTheCity()
	{
		using (var server = GameRun.StartInCity(GameRun.State()))
		{
			Assert.Equal(1, CityView_v2.Instance.CurrentCityId);
			Assert.Contains("scl.atn", server.Received);
			Assert.Contains("usr.atn", server.Received);
		}
	}

	[Fact]
	public void BalancerServerNotInTheListGivesTheErrorDialog()
	{
		// The state's sid becomes 2 while the server list holds only 1, so scl.atn is sent but
		// usr.atn never is.
		using (var server = GameRun.Start(GameRun.State().Replace(@"""sid"": 1,", @"""sid"": 2,")))
		{
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.BalancerData != null && CoreBase.Game.BalancerData.ServerId == 2
				&& PanelManager.Instance.ActivePanel is ConnectionErrorDialog));
			Assert.Equal(LanguageDefaults.Common.ExceptionErrorCode, PanelManager.Instance.ActivePanel.Data.Get<string>("errorCode"));
			Assert.Contains("scl.atn", server.Received);
			Assert.DoesNotContain("usr.atn", server.Received);
		}
	}

	[Fact]
	public void TheGameConnectsToTheBalancersServerOfItsIdAmongOthers()
	{
		// Adds a server with id 2 ahead of 1, so the balancer lists two servers while the sign-in
		// still goes through.
		string state = GameRun.State().Replace(@"""servers"": [1]", @"""servers"": [{""id"": 2, ""port"": 1}, 1]");
		using (var server = GameRun.StartInCity(state))
		{
			Assert.Equal(2, CoreBase.Game.BalancerData.Servers.Count);
			Assert.Contains("usr.atn", server.Received);
		}
	}

	[Fact]
	public void ALoginRefusedByTheServerGivesTheErrorDialogAndRestartSignsIn()
	{
		// The errors map makes the usr.atn reply fail with code 102, which shows up as
		// "NotPermittedAccessGame".
		using (var server = GameRun.Start(GameRun.State(@"""errors"": {""usr.atn"": 102}")))
		{
			Assert.True(GameRun.RunUntil(() => ConnectionErrorDialog.IsExist));
			Assert.Equal("NotPermittedAccessGame", PanelManager.Instance.ActivePanel.Data.Get<string>("errorCode"));
			Assert.False(CoreBase.Game.IsStarted);

			// The error is removed before the restart so that the second sign-in succeeds.
			server.Change(s => s.Remove("errors"));
			GameRun.Find<ConnectionErrorContent>().RestartClick();
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.IsStarted && CityView_v2.Instance != null && !Ngui.gui.LoadScreenPanel.Visible
				&& !ConnectionErrorDialog.IsExist));
		}
	}
}
