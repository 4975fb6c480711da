using System;
using System.IO;
using System.Linq;
using System.Threading;
using ServerStandIn;
using UnityEngine;
using Xunit;

[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection
{
}

// J1: the start (player/'s scenes, CoreBase.BeginGame) against the server stand-in, in-process on a free port.
// The scene is built once; each later start goes through BeginGame, as the Restart button does.
[Collection("Engine")]
public class StartTests
{
	private const string City = @"""user"": {""uid"": 1, ""fn"": ""Ragnar"", ""ul"": 1, ""cl"": 1, ""pwr"": 0, ""vl"": 0, ""ph"": """", ""lcn"": {""lx"": 10, ""ly"": 20, ""kid"": 1}},
		""money"": 100,
		""cities"": [{""cid"": 1, ""n"": ""Home"", ""ct"": 1, ""x"": 10, ""y"": 20, ""kid"": 1, ""rss"": [], ""bld"": [{""bkk"": ""b1"", ""bid"": 1, ""l"": 1, ""pid"": 1}],
			""blq"": [], ""drq"": [], ""unt"": [], ""utq"": [], ""lzr"": [], ""lrr"": []}]";

	private static bool _built;

	[Fact]
	public void StartSignsInAndShowsTheCity()
	{
		using (var server = Start(@"{""login"": {""uid"": 1, ""sid"": 1, ""tn"": ""t1"", ""av"": false, ""fb"": """", ""servers"": [1]}, " + City + "}"))
		{
			Assert.True(RunUntil(() => CoreBase.Game.IsStarted && CityView_v2.Instance != null && CityView_v2.Instance.CurrentCityId == 1
				&& !Ngui.gui.LoadScreenPanel.Visible));
			Assert.Null(PanelManager.Instance.ActivePanel as ConnectionErrorDialog);
			Assert.Contains("scl.atn", server.Received);
			Assert.Contains("usr.atn", server.Received);
		}
	}

	[Fact]
	public void BalancerServerNotInTheListGivesTheErrorDialog()
	{
		using (var server = Start(@"{""login"": {""uid"": 1, ""sid"": 2, ""tn"": ""t1"", ""av"": false, ""fb"": """", ""servers"": [1]}, " + City + "}"))
		{
			Assert.True(RunUntil(() => CoreBase.Game.BalancerData != null && CoreBase.Game.BalancerData.ServerId == 2
				&& PanelManager.Instance.ActivePanel is ConnectionErrorDialog));
			Assert.Equal(LanguageDefaults.Common.ExceptionErrorCode, PanelManager.Instance.ActivePanel.Data.Get<string>("errorCode"));
			Assert.Contains("scl.atn", server.Received);
			Assert.DoesNotContain("usr.atn", server.Received);
		}
	}

	private static GameServer Start(string state)
	{
		var server = new GameServer(state, 0).Start();
		var options = new Player.SceneOptions { Port = server.Port, MainJsonRoot = server.HttpRoot };
		if (_built)
		{
			Player.Scene.Apply(CoreBase.Params, options);
			CoreBase.Instance.BeginGame();
		}
		else
		{
			_built = true;
			options.PersistentDataPath = Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid().ToString("N"));
			Player.Scene.Build(options);
		}
		return server;
	}

	private static bool RunUntil(Func<bool> done)
	{
		for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end; Thread.Sleep(5))
		{
			Host.RunFrame(1f / 30);
			if (CoreBase.Instance != null && done())
			{
				return true;
			}
		}
		return false;
	}
}
