/*
 * Checks the player profile panels against the server that GameRun.StartInCity returns: what is
 * shown, which commands are sent and how the server's state changes. Olaf builds one state from
 * GameRun.State by text replacement, including a zeroed statistic for each distinct StatisticType
 * value. Block and Rename reach the profile's internal blocks by class name and reflection, and
 * Ready returns null while a panel opens. Record hooks the server's Log to capture the JSON of
 * every command received from the moment it is called.
 */
using System.Linq;
using ServerStandIn;
using Xunit;

// The player's profile against the server stand-in.
[Collection("Engine")]
public class ProfileTests
{
	/// <summary>
	/// Distinct keeps one entry per numeric value even if several enum names share that value. Each
	/// entry has a count c of 0.
	/// </summary>
	private static readonly string Stt = string.Join(", ", System.Enum.GetValues(typeof(Braredex.Vikings.Server.API.StatisticType)).Cast<int>().Distinct()
		.Select(sid => @"{""sid"": " + sid + @", ""c"": 0}"));

	private static string Olaf()
	{
		// Each Replace must match an exact substring of the base state. The money of 500 is what
		// the rename test later sees drop to 400.
		return GameRun.State(@"""statistics"": [{""uid"": 1, ""stt"": [" + Stt + "]}]").Replace(@"""fn"": ""Ragnar""", @"""fn"": ""Olaf""")
			.Replace(@"""ph"": """"", @"""ph"": ""GUI/Avatars/avatar_3""").Replace(@"""pwr"": 0", @"""pwr"": 1234").Replace(@"""money"": 100", @"""money"": 500")
			.Replace(@"""lrr"": []", @"""lrr"": [], ""her"": {""n"": ""Hero"", ""l"": 1, ""x"": 0, ""tid"": 1, ""skl"": [], ""arm"": []}");
	}

	[Fact]
	public void ProfileShowsThePlayerAndRenames()
	{
		using (var server = GameRun.StartInCity(Olaf()))
		{
			PanelManager.OpenPlayerProfile();
			// Once the info block is ready with no panel opening, act.stt has already reached the
			// server.
			Assert.True(GameRun.RunUntil(() => Ready<ProfileInfoBlock>() != null));
			Assert.Contains("act.stt", server.Received);
			var info = GameRun.Find<ProfileInfoBlock>();
			Assert.Equal("Olaf", info.UserName);
			Assert.Contains("1", info.Power);

			// Recording starts here, so commands sent before this point are not in sent.
			var sent = Record(server);
			info.ClickChangeName();
			Assert.True(GameRun.RunUntil(() => Rename() != null));
			// The typed name has spaces around it, yet the expected act.unm below carries "Sven",
			// so the name is trimmed before it is sent.
			Rename("  Sven  ", "BuyAndUse"); // no rename item held: bought at its price (100)
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.unm") && Ready<ProfileInfoBlock>() != null
				&& GameRun.Find<ProfileInfoBlock>().UserName == "Sven" && CoreBase.Game.User.Money == 400));
			// m is 1 for this bought rename and 0 for the avatar change below.
			Assert.Contains(@"{""e"":""act.unm"",""fn"":""Sven"",""m"":1}", sent);
			Assert.Equal("Sven", (string)server.State["user"]["fn"]);

			GameRun.Find<ProfileInfoBlock>().ClickChangeAvatar();
			Assert.True(GameRun.RunUntil(() => Block("ChangePlayerAvatarBlock") != null));
			var avatar = Block("ChangePlayerAvatarBlock");
			// Block returns the avatar block only as a DynamicControl, so its methods are called
			// by reflection. Index 5 becomes the avatar path ending in avatar_5.
			avatar.GetType().GetMethod("AvatarClick").Invoke(avatar, new object[] { 5 });
			avatar.GetType().GetMethod("Use").Invoke(avatar, null);
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.uph")));
			Assert.Contains(@"{""e"":""act.uph"",""ph"":""GUI/Avatars/avatar_5"",""m"":0}", sent);
			Assert.True(GameRun.RunUntil(() => Ready<ProfileInfoBlock>() != null && CoreBase.Game.User.Avatar == "GUI/Avatars/avatar_5"));
			Assert.Equal("GUI/Avatars/avatar_5", (string)server.State["user"]["ph"]);

			GameRun.Find<ProfileInfoBlock>().ClickDeleteProfile();
			Assert.True(GameRun.RunUntil(() => Ready<DeleteProfileBlock_1>() != null));
			GameRun.Find<DeleteProfileBlock_1>().ClickDeleteProfile();
			Assert.True(GameRun.RunUntil(() => Ready<CommonButton>() != null));
			GameRun.Find<DeleteProfilePanel>().GetChilds<CommonButton>(true).Single(b => b.Text == Language.Common.Yes).Click();
			// Deletion sends act.urm and the client authenticates again, so usr.atn appears twice:
			// once from the first start and once after the deletion. The user loaded afterwards is
			// still Olaf, taken from the server state.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.urm") && server.Received.Count(e => e == "usr.atn") == 2 && CoreBase.Game.IsStarted
				&& !Ngui.gui.LoadScreenPanel.Visible)); // the game starts anew
			Assert.Equal("Olaf", CoreBase.Game.User.Name);
		}
	}

	[Fact]
	public void TheSampleStatesPlayerSeesHisProfileAndTheIconChoice()
	{
		// Reads sample-state.json from the test output folder instead of building the state in
		// code.
		using (var server = GameRun.StartInCity(System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "sample-state.json")))) // the README's start
		{
			PanelManager.OpenPlayerProfile();
			Assert.True(GameRun.RunUntil(() => Ready<ProfileInfoBlock>() != null));
			Assert.Equal("Ragnar", GameRun.Find<ProfileInfoBlock>().UserName);
			GameRun.Find<ProfileInfoBlock>().ClickChangeAvatar();
			Assert.True(GameRun.RunUntil(() => Block("ChangePlayerAvatarBlock") != null));
		}
	}

	[Fact]
	public void UnchangedOrShortNameAndDeleteCancelledSendNothing()
	{
		using (var server = GameRun.StartInCity(Olaf()))
		{
			PanelManager.OpenPlayerProfile();
			Assert.True(GameRun.RunUntil(() => Ready<ProfileInfoBlock>() != null));
			GameRun.Find<ProfileInfoBlock>().ClickChangeName();
			// Both names are refused: Olaf is the current name, and ab has fewer than three
			// characters. Each refusal shows an alert, which PanelManager.Back closes, returning
			// to the rename block for the next name.
			foreach (string name in new[] { "Olaf", "ab" })
			{
				Assert.True(GameRun.RunUntil(() => Rename() != null));
				Rename(name);
				Assert.True(GameRun.RunUntil(() => Ready<AlertContentElements>() != null));
				Assert.Equal(name == "ab" ? Language.Message.YouHaveToEnterAtLeast3Symbols : Language.Message.YouHaventMadeAnyChangesToNameOfPlayer,
					PanelManager.Instance.ActivePanel.Data.Get<string>("text"));
				PanelManager.Back();
			}
			// This Back closes the rename block and returns to the profile.
			PanelManager.Back();

			Assert.True(GameRun.RunUntil(() => Ready<ProfileInfoBlock>() != null));
			GameRun.Find<ProfileInfoBlock>().ClickDeleteProfile();
			Assert.True(GameRun.RunUntil(() => Ready<DeleteProfileBlock_1>() != null));
			GameRun.Find<DeleteProfileBlock_1>().ClickCancel();
			// Wait gives any late command time to arrive before the test asserts that none was
			// sent.
			GameRun.Wait();
			Assert.DoesNotContain("act.unm", server.Received);
			Assert.DoesNotContain("act.urm", server.Received);
			Assert.NotNull(GameRun.Find<ProfileInfoBlock>());
		}
	}

	[Fact]
	public void ATitleGivenToAPlayerIsListedFromHisCard()
	{
		// Player Tor (uid 20) with statistics, one kingdom, and a wonder location in it.
		using (var server = GameRun.StartInCity(GameRun.State(@"""statistics"": [{""uid"": 20, ""stt"": [" + Stt + @"]}],
			""players"": [{""uid"": 20, ""fn"": ""Tor"", ""lcn"": {""lx"": 5, ""ly"": 6, ""kid"": 1}}], ""kingdoms"": [{""kid"": 1, ""x"": 0, ""y"": 0}], ""world"": [{""lx"": 256, ""ly"": 512, ""kid"": 1, ""lid"": "
			+ (int)Braredex.Vikings.Server.API.Dictionary.LocationType.Wonder + "}]")))
		{
			Data.UserStatistic card = null;
			// The handler keeps the card that RequestStatistic delivers, and the wait below ends
			// on it.
			CoreBase.Game.EnemyManager.StatisticReceived += v => card = v;
			CoreBase.Game.EnemyManager.RequestStatistic(20);
			Assert.True(GameRun.RunUntil(() => card != null));
			var sent = Record(server);
			PanelManager.ShowDignitySelectPanel(card.User); // the title button over his city on the map
			Assert.True(GameRun.RunUntil(() => Ready<DignityListItem>() != null));
			GameRun.Find<DignityListItem>().DetailsClick();
			Assert.True(GameRun.RunUntil(() => Ready<AlertContentElements>() != null));
			GameRun.Find<AlertContentElements>().YesClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.sdg") && PanelManager.Instance.ActivePanel == null));
			// The recorded command names the player by uid 20 and the chosen title by did.
			Assert.Contains(@"{""e"":""act.sdg"",""uid"":20,""did"":1}", sent);

			var data = new PanelData();
			data.Set("user", card);
			PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<EnemyPlayerPanel>(), data);
			Assert.True(GameRun.RunUntil(() => Ready<StatsMainBlock>() != null && !Server.BasePlugin.IsWaitCommand)); // a Send while a command waits is dropped
			GameRun.Find<StatsMainBlock>().DignityClick(); // the place of power's titles
			Assert.True(GameRun.RunUntil(() => Ready<DignityListItem>() != null && GameRun.Find<DignityListItem>().UserVisible));
			Assert.Contains("Tor", GameRun.Find<DignityListItem>().AssignedToText);
		}
	}

	/// <summary>An internal block of the open panel, by its class name (its bound commands are called as the binding calls them).</summary>
	private static DynamicControl Block(string name)
	{
		// Returns null while a panel opens or when none is active, so callers polling with
		// RunUntil simply retry.
		return PanelManager.Instance.IsPanelOpening || PanelManager.Instance.ActivePanel == null ? null
			: PanelManager.Instance.ActivePanel.GetChilds<DynamicControl>(true).FirstOrDefault(c => c.GetType().Name == name);
	}

	/// <summary>The rename block, given the typed name and the button tapped.</summary>
	private static DynamicControl Rename(string name = null, string button = "Use")
	{
		// With no name, only looks the block up. With a name, sets PlayerNameInput and then
		// invokes the button method by name: Use by default, or BuyAndUse.
		var block = Block("ChangePlayerNameBlock");
		if (block != null && name != null)
		{
			block.GetType().GetProperty("PlayerNameInput").SetValue(block, name);
			block.GetType().GetMethod(button).Invoke(block, null);
		}
		return block;
	}

	private static T Ready<T>() where T : DynamicControl
	{
		return PanelManager.Instance.IsPanelOpening ? null : GameRun.Find<T>();
	}

	/// <summary>The commands the server receives from now on, as their JSON text.</summary>
	private static System.Collections.Generic.List<string> Record(GameServer server)
	{
		var sent = new System.Collections.Generic.List<string>();
		// Only log lines starting with "recv " are kept, and Substring(5) drops that
		// five-character prefix to leave the command's JSON.
		server.Log += line => { lock (sent) if (line.StartsWith("recv ")) sent.Add(line.Substring(5)); };
		return sent;
	}
}
