using System.Linq;
using Dialogs;
using Xunit;

// J22: the kingdoms map, the kingdom info dialog and find kingdom, against the server stand-in's "kingdoms".
[Collection("Engine")]
public class J22KingdomsTests
{
	private const string Kingdoms = @"""kingdoms"": [{""kid"": 1, ""wid"": 1, ""x"": 0, ""y"": 0, ""n"": ""Name"", ""cts"": 1200, ""r"": 1500000000},
		{""kid"": 2, ""wid"": 1, ""x"": 1, ""y"": 0, ""n"": ""Name"", ""cts"": 3400, ""r"": 1500000000,
			""usr"": {""uid"": 7, ""fn"": ""Harald"", ""aln"": {""aid"": 3, ""n"": ""Name"", ""t"": ""TAG""}}},
		{""kid"": 3, ""wid"": 1, ""x"": 2, ""y"": 0, ""n"": ""Name"", ""cts"": 50, ""r"": 1500000000}]";

	/// <summary>GameRun.StartInCity, then the map button's tap: the kingdoms map.</summary>
	private static ServerStandIn.GameServer OnKingdomsMap()
	{
		var server = GameRun.StartInCity(GameRun.State(Kingdoms));
		Ngui.gui.MapButton.Click();
		Assert.True(GameRun.RunUntil(() => KingdomsView.Instance.Active && !ViewSwitcher.Instance.IsSwitching
			&& KingdomsView.Instance.GetComponentsInChildren<KingdomsInfoView>().Length == 3));
		Assert.Contains("act.knd", server.Received);
		return server;
	}

	[Fact]
	public void MapShowsTheKingdomsAndGoOpensTheWorldMapThere()
	{
		using (var server = OnKingdomsMap())
		{
			KingdomsView.Instance.GetComponentsInChildren<KingdomsInfoView>().Single(v => Kingdom(v) == 2).OnClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<KingdomInfoDialog>() != null));
			var info = GameRun.Find<KingdomInfoControl>();
			Assert.Equal("Name #2", info.KingdomName);
			Assert.Equal("3,400", info.Population);
			Assert.Equal("Harald", info.King);
			Assert.Equal("[TAG] Name", info.Ally);
			Assert.Equal(string.Format("{0:dd}/{0:MM}/{0:yy}", Client.Utils.Helper.UnixTimeToLocal(1500000000)), info.CreationDate);

			info.GoClick();
			Assert.True(GameRun.RunUntil(() => ViewSwitcher.Instance.CurrentViewType == GUILocationType.World && server.Received.Contains("act.kns")));
			Assert.True(GameRun.RunUntil(() => KingdomView_v2.Instance.CurrentKingdomId == 2));
		}
	}

	[Fact]
	public void FindTakesOnlyAKnownKingdomNumber()
	{
		using (var server = OnKingdomsMap())
		{
			Ngui.gui.UpPanel.FindKingdom();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<KingdomFindDialog>() != null));
			var find = GameRun.Find<KingdomFindControl>();
			Assert.Equal("0", find.InputText);
			find.GoClick();
			Assert.True(find.WarningVisible);
			Assert.Equal((string)Language.Kingdom_Dialog.YouEnteredWrongKingdomNumber, find.WarningCaption);
			Assert.NotNull(GameRun.Panel<KingdomFindDialog>());

			find.InputText = "9";
			Assert.Equal("3", find.InputText);
			find.GoClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<KingdomFindDialog>() == null));
		}
	}

	/// <summary>Kingdom 1 (the player's) fights kingdom 2 in the kingdoms battle (event 9, "kb"); 3 and 4 fight too.</summary>
	[Fact]
	public void TheKingdomsBattleOpensFromTheKingdomsMapWithItsRating()
	{
		var battle = @"""competitions"": [{""eid"": 9, ""tid"": 1, ""sid"": 7, ""t"": 3600, ""kb"": true, ""cap"": [{""l"": ""en"", ""t"": ""Battle""}],
			""own"": [{""kid1"": 1, ""k1p"": 1200}, {""kid2"": 2, ""k2p"": 800}], ""pr"": {""kid1"": 2, ""kid2"": 1, ""k1p"": 800, ""k2p"": 1200},
			""rtn"": {""eid"": 9, ""tot"": 1, ""own"": [{""kid1"": 1, ""k1p"": 1200}, {""kid2"": 2, ""k2p"": 800}], ""pairs"": [{""kid1"": 3, ""kid2"": 4, ""k1p"": 10, ""k2p"": 20}]}}]";
		using (var server = GameRun.StartInCity(GameRun.State(Kingdoms.Replace("}]", @"}, {""kid"": 4, ""wid"": 1, ""x"": 3, ""y"": 0, ""n"": ""Name"", ""cts"": 10, ""r"": 1500000000}]") + ", " + battle)))
		{
			Ngui.gui.MapButton.Click();
			Assert.True(GameRun.RunUntil(() => KingdomsView.Instance.Active && Ngui.gui.LeftPanel.KingdomsBattleEnable));
			Assert.Equal(2, CoreBase.Game.CompetitionsManager.EnemyKingdomId);

			Ngui.gui.LeftPanel.OpenKingdomsBattle();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.evo2") && GameRun.Find<CompetitionMainInfoControl>() != null));
			var points = GameRun.Find<KingdomsCompetitionPointsBlock>();
			Assert.Equal("Name #1", points.KingdomName1);
			Assert.Equal("1,200", points.KingdomPoints1);

			// The Kingdoms tab: the kingdoms' rating (act.evr2, ordinary league), the own pair and the other wars.
			var requests = new System.Collections.Generic.List<string>();
			server.Log += line => { if (line.StartsWith("recv") && line.Contains("act.evr2")) lock (requests) requests.Add(line); };
			GameRun.Find<TabControl>().GetTabButton(1).Click();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<KingdomsCompetitionOtherWarsBlock>() != null));
			Assert.Contains("\"lid\":8,\"f\":0,\"c\":10", requests.Single());
			var own = GameRun.Find<KingdomsCompetitionRatingInfoBlock>();
			Assert.Equal(new[] { "Name #1", "Name #2", "1,200", "800" }, new[] { own.KingdomName1, own.KingdomName2, own.KingdomPoints1, own.KingdomPoints2 });
		}
	}

	private static int Kingdom(KingdomsInfoView view)
	{
		return ((Data.KingdomData)typeof(KingdomsInfoView).GetField("_data", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(view)).KingdomId;
	}
}
