/*
 * Checks end to end how the game downloads asset bundles, keeps them in BundleCache and deletes
 * them, against a GameServer whose state lists the files. Each test starts from that state, polls
 * with GameRun.RunUntil until InCity holds, then reads server.Requested, the paths fetched under
 * /cdn/, and the cache. Later steps change the served list with server.Change and call
 * CoreBase.Instance.BeginGame, so each step runs on the cache the step before left behind.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using BundleCaching;
using Xunit;

// Asset bundles and their cache.
[Collection("Engine")]
public class BundlesTests
{
	// The city's three bundles and shared data, preloaded; the music, loaded when the city plays it; the dictionary.
	private const string Files = @"""files"": [
		{""file"": ""city/map/s.unity3d"", ""url"": ""v/1/city/map/s.unity3d"", ""size"": 100, ""required"": true},
		{""file"": ""city/map/s_01.unity3d"", ""url"": ""v/1/city/map/s_01.unity3d"", ""size"": 100, ""required"": true},
		{""file"": ""resources/buildings/castle_1_dc.unity3d"", ""url"": ""v/1/resources/buildings/castle_1_dc.unity3d"", ""size"": 100, ""required"": true},
		{""file"": ""resources/buildings/shared_data.unity3d"", ""url"": ""v/1/resources/buildings/shared_data.unity3d"", ""size"": 100, ""required"": true},
		{""file"": ""sounds/musics/city_map.unity3d"", ""url"": ""v/1/sounds/musics/city_map.unity3d"", ""size"": 100, ""required"": false},
		{""file"": ""configs/game.dictionary.export.unity3d"", ""url"": ""v/1/configs/game.dictionary.export.unity3d"", ""size"": 100, ""required"": true}]";

	/// <summary>
	/// True only when the game has started, a city with a nonzero id is on view, the loading screen
	/// is hidden and no connection error dialog exists; the &amp;&amp; order checks Instance for
	/// null before CurrentCityId is read.
	/// </summary>
	private static bool InCity()
	{
		return CoreBase.Game.IsStarted && CityView_v2.Instance != null && CityView_v2.Instance.CurrentCityId != 0
			&& !Ngui.gui.LoadScreenPanel.Visible && !ConnectionErrorDialog.IsExist;
	}

	[Fact]
	public void BundlesAreFetchedOnceAndKeptInTheCacheWhileListed()
	{
		// Its own version: the bundles that another test cached are not fetched again.
		using (var server = GameRun.Start(GameRun.State(Files.Replace("v/1/", "v/4/"))))
		{
			// The loading text shows for only part of the start, so each poll ORs its check into
			// updating and one sighting is enough; ?? "" keeps a null text from throwing.
			bool updating = false;
			Assert.True(GameRun.RunUntil(() =>
			{
				updating |= (Ngui.gui.LoadScreenPanel.Text ?? "").StartsWith("Updating resources");
				return InCity();
			}));
			Assert.True(updating);
			// Each of the three map and building bundles must have been fetched exactly once under
			// /cdn/ and now be on disk in the cache, and the cache's info file must exist.
			foreach (var url in new[] { "v/4/city/map/s.unity3d", "v/4/city/map/s_01.unity3d", "v/4/resources/buildings/castle_1_dc.unity3d" })
			{
				Assert.Single(server.Requested, "/cdn/" + url);
				Assert.True(BundleCache.Instance.Get(url).IsFileCached);
			}
			Assert.True(File.Exists(BundleCache.Instance.InfoFile));

			int before = server.Requested.Length;
			CoreBase.Instance.BeginGame();
			// Requiring a second usr.atn as well as InCity keeps the wait from passing at once on
			// the city already on screen; with every listed bundle cached, the restart may add
			// just one request to those counted before it.
			Assert.True(GameRun.RunUntil(() => server.Received.Count(e => e == "usr.atn") == 2 && InCity()));
			Assert.Single(server.Requested.Skip(before));

			// The path is taken while the bundle is still listed; RemoveAt(1) then drops that
			// second entry, s_01, and after the restart its file and its cache entry must both be
			// gone.
			string dropped = BundleCache.Instance.Get("v/4/city/map/s_01.unity3d").FilePath;
			server.Change(s => ((JsonArray)s["files"]).RemoveAt(1));
			CoreBase.Instance.BeginGame();
			Assert.True(GameRun.RunUntil(() => server.Received.Count(e => e == "usr.atn") == 3 && InCity()));
			Assert.False(File.Exists(dropped));
			Assert.False(BundleCache.Instance.IsCached("v/4/city/map/s_01.unity3d"));
		}
	}

	[Fact]
	public void AListWithoutSharedDataOrWithABundleNotServedFailsToLoadResources()
	{
		// A new user's list of the dictionary alone, at a url not cached: nothing to download, so the start stops while it loads.
		string files = @"""files"": [{""file"": ""configs/game.dictionary.export.unity3d"", ""url"": ""v/2/configs/game.dictionary.export.unity3d"", ""size"": 100, ""required"": true}]";
		using (var server = GameRun.Start(GameRun.State(files)))
		{
			Assert.True(GameRun.RunUntil(() => ConnectionErrorDialog.IsExist));
			Assert.Equal("Failed to load resources", PanelManager.Instance.ActivePanel.Data.Get<string>("errorCode"));
			Assert.False(CoreBase.Game.IsStarted);

			// Files.Substring(Files.IndexOf('[') + 1) is the array body after its opening bracket;
			// Files holds a single ']', so Replace turns just the closing bracket into a comma and
			// one more required entry, at v/1/gone.bin, can follow.
			server.Change(s => s["files"] = JsonNode.Parse("[" + Files.Substring(Files.IndexOf('[') + 1).Replace("]", ",")
				+ @"{""file"": ""gone.unity3d"", ""url"": ""v/1/gone.bin"", ""size"": 100, ""required"": true}]"));
			GameRun.Find<ConnectionErrorContent>().RestartClick();
			Assert.True(GameRun.RunUntil(() => ConnectionErrorDialog.IsExist));
			Assert.Equal("Failed to load resources", PanelManager.Instance.ActivePanel.Data.Get<string>("errorCode"));
			// The failing url is fetched three times before the error shows, and scl.atn is never
			// sent.
			Assert.Equal(3, server.Requested.Count(p => p == "/cdn/v/1/gone.bin"));
			Assert.DoesNotContain("scl.atn", server.Received);

			// Made whole, the list starts the game on Restart: the dictionary's load, dropped when the first start stopped, is asked for anew.
			server.Change(s => s["files"] = JsonNode.Parse("[" + Files.Substring(Files.IndexOf('[') + 1)));
			GameRun.Find<ConnectionErrorContent>().RestartClick();
			Assert.True(GameRun.RunUntil(InCity));
		}
	}

	[Fact]
	public void EachCityMapMaterialAsksForTheBundleOfItsPath()
	{
		using (var server = GameRun.StartInCity(GameRun.State(Files)))
		{
			// Each material's path becomes a request for "/cdn/" + path + ".unity3d", with no
			// version part, as the Contains checks below show; loaded counts callbacks so the
			// requests are checked only after both materials answered.
			var skin = new CitySkin(1, @"{""material"": [{""x"": 0, ""y"": 0, ""path"": ""city/map/ground_a""}, {""x"": 1024, ""y"": 0, ""path"": ""city/map/ground_b""}]}");
			int loaded = 0;
			foreach (CitySkinMaterial material in skin.Materials)
				material.RequestSprite(new LoadWaiter<UnityEngine.Sprite> { Callback = sprite => loaded++ });
			Assert.True(GameRun.RunUntil(() => loaded == 2));
			Assert.Contains("/cdn/city/map/ground_a.unity3d", server.Requested);
			Assert.Contains("/cdn/city/map/ground_b.unity3d", server.Requested);
		}
	}

	[Fact]
	public void AChangedVersionOfACachedBundleIsDownloadedAgain()
	{
		using (var server = GameRun.StartInCity(GameRun.State(Files)))
		{
			string old = BundleCache.Instance.Get("v/1/city/map/s.unity3d").FilePath;
			// Only the first entry's url changes, to v/3: the new url must be fetched once and
			// cached, and the file stored for v/1 must be deleted from disk.
			server.Change(s => s["files"][0]["url"] = "v/3/city/map/s.unity3d");
			CoreBase.Instance.BeginGame();
			Assert.True(GameRun.RunUntil(() => server.Received.Count(e => e == "usr.atn") == 2 && InCity()));
			Assert.Single(server.Requested, "/cdn/v/3/city/map/s.unity3d");
			Assert.True(BundleCache.Instance.Get("v/3/city/map/s.unity3d").IsFileCached);
			Assert.False(File.Exists(old));
		}
	}

	[Fact]
	public void TheStartWithoutTheCustomCacheReachesTheCity()
	{
		using (var server = GameRun.StartInCity(GameRun.State(Files)))
		{
			// CustomCaching is static state on CoreBase.Params; the finally block sets it back to
			// true so later tests in the collection start with the custom cache even if this one
			// fails.
			CoreBase.Params.CustomCaching = false; // --no-cache
			try
			{
				CoreBase.Instance.BeginGame();
				Assert.True(GameRun.RunUntil(() => server.Received.Count(e => e == "usr.atn") == 2 && InCity()));
			}
			finally
			{
				CoreBase.Params.CustomCaching = true;
			}
		}
	}
}
