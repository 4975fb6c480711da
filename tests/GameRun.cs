using System;
using System.IO;
using System.Linq;
using System.Threading;
using Assets.Scripts.NGUIScripts.Helpers;
using ServerStandIn;
using UnityEngine;
using Xunit;

[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection
{
}

/// <summary>
/// The game from its start (player/'s scenes, CoreBase.BeginGame) against the server stand-in, in-process on a
/// free port, for the job tests. The scene is built once; each later start goes through BeginGame, as Restart does.
/// </summary>
public static class GameRun
{
	public const string Login = @"""login"": {""uid"": 1, ""sid"": 1, ""tn"": ""t1"", ""av"": false, ""fb"": """", ""servers"": [1]}";

	public const string User = @"""user"": {""uid"": 1, ""fn"": ""Ragnar"", ""ul"": 1, ""cl"": 1, ""pwr"": 0, ""vl"": 0, ""ph"": """", ""lcn"": {""lx"": 10, ""ly"": 20, ""kid"": 1}},
		""money"": 100";

	public const string City = @"""cities"": [{""cid"": 1, ""n"": ""Home"", ""ct"": 1, ""x"": 10, ""y"": 20, ""kid"": 1, ""rss"": [], ""bld"": [{""bkk"": ""b1"", ""bid"": 1, ""l"": 1, ""pid"": 1}],
		""blq"": [], ""drq"": [], ""unt"": [], ""utq"": [], ""lzr"": [], ""lrr"": []}]";

	private static bool _built;

	/// <summary>A state of the player Ragnar with one city holding a castle, and the extra keys given.</summary>
	public static string State(string extra = null)
	{
		return "{" + Login + ", " + User + ", " + City + (extra == null ? string.Empty : ", " + extra) + "}";
	}

	/// <summary>Starts the server stand-in on the state and the game against it; returns at once.</summary>
	public static GameServer Start(string state)
	{
		var server = new GameServer(state, 0).Start();
		var options = new Player.SceneOptions { Port = server.Port, MainJsonRoot = server.HttpRoot };
		if (_built)
		{
			// The last run's server is gone: its lost connection is seen, its sockets closed and what it opened is closed first.
			if (CoreBase.Game.IsStarted || CoreBase.Socket.IsBalancerConnected || CoreBase.Socket.IsGameConnected)
			{
				CoreBase.Game.StopGame(); // as an error stops a game that failed before it started
			}
			Wait(0.3);
			RunUntil(() => !CoreBase.Socket.IsBalancerConnected && !CoreBase.Socket.IsGameConnected, 10);
			PanelManager.CloseAll();
			Player.Scene.Apply(CoreBase.Params, options);
			CoreBase.Instance.BeginGame();
		}
		else
		{
			_built = true;
			options.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Player.Scene.Build(options);
		}
		return server;
	}

	/// <summary>Starts as Start does and waits until this run's city is loaded and shown: loading screen hidden, no
	/// error dialog.</summary>
	public static GameServer StartInCity(string state)
	{
		GameServer server = Start(state);
		bool loaded = false;
		EmptyHandler cityLoaded = () => loaded = true;
		Assert.True(RunUntil(() => CityView_v2.Instance != null));
		CityView_v2.Instance.CityLoaded += cityLoaded;
		bool shown = RunUntil(() => loaded && CoreBase.Game.IsStarted && !Ngui.gui.LoadScreenPanel.Visible);
		CityView_v2.Instance.CityLoaded -= cityLoaded;
		Assert.True(shown, "the city was not shown; http: " + string.Join(" ", server.Requested)
			+ "; received: " + string.Join(" ", server.Received) + "; panel: " + PanelManager.Instance.ActivePanel);
		Assert.Null(PanelManager.Instance.ActivePanel as ConnectionErrorDialog);
		return server;
	}

	/// <summary>Runs frames until the condition holds (true) or the time is up (false).</summary>
	public static bool RunUntil(Func<bool> done, double seconds = 60)
	{
		for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(5))
		{
			Host.RunFrame(1f / 30);
			if (CoreBase.Instance != null && done())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>Runs frames for a while, as a player who waits: for what must not happen.</summary>
	public static void Wait(double seconds = 1)
	{
		RunUntil(() => false, seconds);
	}

	/// <summary>The world map's cell at (x, y) of kingdom 1, once its sector has come and the map has settled (the
	/// sectors asked again once it stops moving refresh a location dialog opened before).</summary>
	public static KingdomLocation Cell(int x, int y)
	{
		KingdomBlock block = null;
		Assert.True(RunUntil(() => KingdomView_v2.Instance.ActiveBlocks.TryGetValue(new Point(x / 4, y / 8, 1), out block)
			&& CoreBase.Game.User.WorldLocations.ContainsKey(new Point(x, y, 1))));
		Wait();
		KingdomView_v2.Instance.ActiveBlocks.TryGetValue(new Point(x / 4, y / 8, 1), out block);
		return block.Config.Single(c => c.Location.Point.X == x && c.Location.Point.Y == y).Location;
	}

	/// <summary>The open panel as T, or null.</summary>
	public static T Panel<T>() where T : DynamicPanel
	{
		return PanelManager.Instance.ActivePanel as T;
	}

	/// <summary>The first control of type T inside the open panel, or null.</summary>
	public static T Find<T>() where T : DynamicControl
	{
		DynamicPanel panel = PanelManager.Instance.ActivePanel;
		return panel == null ? null : panel as T ?? panel.GetChilds<T>(true).FirstOrDefault();
	}
}
