using UnityEngine;
using Xunit;

// J1: the start against the server stand-in.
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
		using (var server = GameRun.Start(GameRun.State().Replace(@"""sid"": 1,", @"""sid"": 2,")))
		{
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.BalancerData != null && CoreBase.Game.BalancerData.ServerId == 2
				&& PanelManager.Instance.ActivePanel is ConnectionErrorDialog));
			Assert.Equal(LanguageDefaults.Common.ExceptionErrorCode, PanelManager.Instance.ActivePanel.Data.Get<string>("errorCode"));
			Assert.Contains("scl.atn", server.Received);
			Assert.DoesNotContain("usr.atn", server.Received);
		}
	}
}
