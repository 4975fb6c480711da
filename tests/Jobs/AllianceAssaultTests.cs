/*
 * Drives the game client through alliance assaults, resource sending, the embassy and the sentinel
 * against a scripted server, and checks the screens and the commands the server receives. Each
 * test calls Start with JSON fragments that are spliced into the default game state. Start also
 * joins the player to alliance 1 and resets the shared log. Shown waits for each control before it
 * is tapped, because a tap while a panel is opening goes nowhere. Assertions read either
 * server.Received, which holds the command names, or Lines, which holds the full logged lines with
 * their arguments. The class runs in the Engine collection, so it never runs in parallel with the
 * other classes of that collection that share the client and the static log.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

// Assaults, sending resources, the embassy (defenders in the city) and the sentinel (locations around).
[Collection("Engine")]
public class AllianceAssaultTests
{
	/// <summary>
	/// Alliance 1 with two members: Ragnar (uid 1), the player's own user, at 10,20, and Asa (uid
	/// 2) at 30,40. Asa's location is what the resource sending command later carries as x and y.
	/// </summary>
	private const string InAlliance = @"""alliances"": [{""aid"": 1, ""n"": ""Wolves"", ""t"": ""WLF"", ""g"": ""0;0;0;0"", ""d"": """", ""l"": ""en"", ""sid"": 0, ""mm"": 50,
		""mmb"": [{""uid"": 1, ""fn"": ""Ragnar"", ""rid"": 1, ""aln"": {""aid"": 1}, ""lcn"": {""lx"": 10, ""ly"": 20, ""kid"": 1}},
			{""uid"": 2, ""fn"": ""Asa"", ""rid"": 1, ""aln"": {""aid"": 1}, ""lcn"": {""lx"": 30, ""ly"": 40, ""kid"": 1}}]}]";

	/// <summary>
	/// Assault A1, created by Ragnar against Hakon. "mu" is 1000, and the two parties hold 400 and
	/// 300 of unit 1, which is 700 in total. These are the two figures the start dialog quotes. One
	/// test changes the second party's "did" to make the assault unstartable.
	/// </summary>
	private const string Assault = @"""assaults"": [{""aid"": ""A1"", ""crt"": {""uid"": 1, ""fn"": ""Ragnar"", ""lcn"": {""lx"": 10, ""ly"": 20, ""kid"": 1}}, ""dst"": {""uid"": 9, ""fn"": ""Hakon"", ""lcn"": {""lx"": 50, ""ly"": 60, ""kid"": 1}}, ""mu"": 1000, ""mm"": 5, ""sid"": 0,
		""pas"": [{""mid"": ""m1"", ""usr"": {""uid"": 1, ""fn"": ""Ragnar""}, ""unt"": [{""uid"": 1, ""s"": 400}], ""did"": 18},
			{""mid"": ""m2"", ""usr"": {""uid"": 2, ""fn"": ""Asa""}, ""unt"": [{""uid"": 1, ""s"": 300}], ""did"": 20}]}]";

	[Fact]
	public void OnslaughtStartedAtSevenHundredOfAThousand()
	{
		// The building list carries the military block entry inline, the same text as
		// MilitaryBlock.
		using (var server = Start(InAlliance + ", " + Assault, Market + @", {""bkk"": ""b18"", ""bid"": 18, ""l"": 1, ""pid"": 18}"))
		{
			PanelManager.Instance.OpenPanel(typeof(AlliancePanel));
			// Menu block type 6 of My clan opens the assault list here. Without a military block
			// the same tap raises an alert instead, as
			// NoMilitaryBlockOrNothingSelectedAlertsAndSendsNothing shows.
			Shown<MyAllianceTabControl>().GetChilds<AllianceMenuBlockControl>(true).First(b => b.Type == 6).Clicked();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<AssaultListItem>() != null));
			Shown<AssaultListItem>().DetailsClick();
			// The details request act.aao must have gone out, and the top item must report
			// CanStart, before the start button is tapped.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.aao") && GameRun.Find<AssaultDetailsListTopItem>() != null
				&& GameRun.Find<AssaultDetailsListTopItem>().CanStart));
			Shown<AssaultDetailsListTopItem>().StartClick();
			var start = Shown<AssaultStartControl>();
			// With 400 + 300 = 700 of 1000 filled, the dialog asks to confirm a start with an
			// incomplete detachment. The expected text is built from the same language string and
			// the client's own number formatting, so the separators match.
			Assert.True(GameRun.RunUntil(() => start.Text == string.Format(Language.OnslaughtMoreDetailed_Dialog.YouSureWantStartAssaultIncompleteDetachmentSoldiers,
				Client.Utils.Helper.FormatNumberWithSeparator(700, 0), Client.Utils.Helper.FormatNumberWithSeparator(1000, 0))));
			start.StartClick();
			// Only the confirmation in the dialog sends act.aas, with the city id 1 and the
			// assault id A1.
			Assert.True(GameRun.RunUntil(() => Lines.Contains(@"recv {""e"":""act.aas"",""cid"":1,""aid"":""A1""}")));
		}
	}

	[Fact]
	public void StartBelowTheThresholdSendsNothing()
	{
		// The only difference from the previous test is the second party's "did", changed from 20
		// to 18. With that change the top item reports CanStart as false.
		using (var server = Start(InAlliance + ", " + Assault.Replace(@"""did"": 20", @"""did"": 18"), Market + @", {""bkk"": ""b18"", ""bid"": 18, ""l"": 1, ""pid"": 18}"))
		{
			PanelManager.OpenAssaultInfo();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<AssaultListItem>() != null));
			Shown<AssaultListItem>().DetailsClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.aao") && GameRun.Find<AssaultDetailsListTopItem>() != null));
			// The extra wait lets delayed updates settle before CanStart is read and before the
			// absence of act.aas is checked.
			GameRun.Wait();
			Assert.False(GameRun.Find<AssaultDetailsListTopItem>().CanStart);
			Shown<AssaultDetailsListTopItem>().StartClick();
			GameRun.Wait();
			Assert.DoesNotContain("act.aas", server.Received);
		}
	}

	[Fact]
	public void TheDetailsInfoButtonShowsTheTargetsCard()
	{
		// Hakon is added as a player in kingdom 1 with a statistics row that holds a zero count
		// for every StatisticType value. Distinct drops enum names that share a value, so no sid
		// appears twice.
		using (var server = Start(InAlliance + ", " + Assault + @", ""players"": [{""uid"": 9, ""fn"": ""Hakon"", ""lcn"": {""lx"": 50, ""ly"": 60, ""kid"": 1}}],
			""kingdoms"": [{""kid"": 1, ""x"": 0, ""y"": 0}], ""statistics"": [{""uid"": 9, ""stt"": [" + string.Join(", ", System.Enum.GetValues(typeof(Braredex.Vikings.Server.API.StatisticType))
			.Cast<int>().Distinct().Select(sid => @"{""sid"": " + sid + @", ""c"": 0}")) + "]}]", Market + MilitaryBlock))
		{
			PanelManager.OpenAssaultInfo();
			Shown<AssaultListItem>().DetailsClick();
			Shown<AssaultDetailsListTopItem>().RightInfoBtnClick();
			// The info button on the target opens EnemyPlayerPanel. The check waits until the
			// panel has finished opening before its data is read.
			Assert.True(GameRun.RunUntil(() => PanelManager.Instance.ActivePanel is EnemyPlayerPanel && !PanelManager.Instance.IsPanelOpening));
			Assert.Equal("Hakon", PanelManager.Instance.ActivePanel.Data.Get<Data.UserStatistic>("user").User.Name);
			// Opening the card requests the target's statistics with act.stt for uid 9.
			Assert.Contains(@"recv {""e"":""act.stt"",""uid"":9}", Lines);
		}
	}

	[Fact]
	public void CancelledAssaultLeavesTheList()
	{
		using (var server = Start(InAlliance + ", " + Assault, Market + @", {""bkk"": ""b18"", ""bid"": 18, ""l"": 1, ""pid"": 18}"))
		{
			PanelManager.OpenAssaultInfo();
			Shown<AssaultListItem>().DetailsClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.aao") && GameRun.Find<AssaultDetailsListTopItem>() != null));
			Shown<AssaultDetailsListTopItem>().CancelClick();
			Shown<AlertContentElements>().YesClick();
			Assert.True(GameRun.RunUntil(() => Lines.Contains(@"recv {""e"":""act.asc"",""cid"":1,""aid"":""A1""}")));
			// The local assault list empties only after the reply to act.asc is handled, so this
			// wait is given its own limit of 5.
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.CurrentCity.Assault.Count == 0, 5));
		}
	}

	/// <summary>Asa's assault on Hakon: her own party in, 700 of 1000 free.</summary>
	private const string AsasAssault = @"""assaults"": [{""aid"": ""A2"", ""crt"": {""uid"": 2, ""fn"": ""Asa"", ""lcn"": {""lx"": 30, ""ly"": 40, ""kid"": 1}}, ""dst"": {""uid"": 9, ""fn"": ""Hakon"", ""lcn"": {""lx"": 50, ""ly"": 60, ""kid"": 1}},
		""mu"": 1000, ""cu"": 300, ""mm"": 5, ""cm"": 1, ""sid"": 0, ""pas"": [{""mid"": ""m2"", ""usr"": {""uid"": 2, ""fn"": ""Asa""}, ""unt"": [{""uid"": 1, ""s"": 300}], ""did"": 20}]}]";

	/// <summary>
	/// Replaces the city's empty unit list with 300 of unit 2 and a hero. That 300 is the count
	/// ChooseAllClick must reach, and it is the count the join and onslaught commands carry.
	/// </summary>
	private const string Warriors = @"""unt"": [{""uid"": 2, ""c"": 300}], ""her"": {""n"": ""Bjorn"", ""l"": 1, ""tid"": 1, ""sp"": 100, ""spm"": 100, ""mlt"": {}, ""arm"": [], ""skl"": []}";

	[Fact]
	public void JoiningAMembersAssaultSendsThePartyAndWithdrawingTakesItOut()
	{
		using (var server = Start(InAlliance + ", " + AsasAssault, Market + MilitaryBlock + CommandCenter, null, Warriors))
		{
			Assert.Equal(1, CoreBase.Game.User.AssaultCount.JoinCount); // the clan menu's onslaught count: one to join
			SendAllToAsasAssault();
			// Joining drops the count of assaults to join from 1 to 0 and sends act.aaj with the
			// assault, the city and all 300 troops. StartsWith lets trailing fields vary.
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.AssaultCount.JoinCount == 0 && Lines.Any(l => l.StartsWith(@"recv {""e"":""act.aaj"",""aid"":""A2"",""cid"":1,""h"":""true"",""unt"":[{""uid"":2,""c"":300}]"))));
			// Asa's party keeps the first slot and the joined party fills the second. The city
			// then holds exactly one march, and that march is flagged as an assault.
			Assert.True(GameRun.RunUntil(() => Parties().Count(i => i.PlaceFilled) == 2 && CoreBase.Game.User.CurrentCity.March.Values.Single().IsAssault));
			Assert.Equal("Ragnar", Parties().ElementAt(1).PlayerName);
			Parties().ElementAt(1).Click();
			Shown<AssaultPartyInfoButtonsBlock>().CancelClick(); // withdraw
			Shown<AlertContentElements>().YesClick();
			// While the party is still marching, withdrawing cancels the march with act.mrc. After
			// arrival the same tap sends act.rnr instead, as
			// AJoinedPartyReachesTheCreatorWaitsThereAndWithdrawsFromThere shows.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.mrc") && CoreBase.Game.User.CurrentCity.March.Count == 0));
			Assert.True(GameRun.RunUntil(() => Parties().Count(i => i.PlaceFilled) == 1));
		}
	}

	/// <summary>The world around the city: Hakon's city at (12, 24), its level given.</summary>
	private static string HakonsCity(int level)
	{
		// Ragnar's own city, cid 1, sits at 10,20, and Hakon's city is at 12,24 with "cl" taken
		// from the argument. The help test swaps Hakon's user here for Asa in alliance 1.
		return @"""kingdoms"": [{""kid"": 1, ""x"": 0, ""y"": 0, ""n"": ""Name"", ""wid"": 1}], ""world"": [{""lx"": 10, ""ly"": 20, ""kid"": 1, ""lid"": 1, ""cid"": 1, ""usr"": {""uid"": 1, ""fn"": ""Ragnar""}},
			{""lx"": 12, ""ly"": 24, ""kid"": 1, ""lid"": 1, ""usr"": {""uid"": 9, ""fn"": ""Hakon"", ""cl"": " + level + @", ""aln"": {""n"": """"}}}]";
	}

	/// <summary>Hakon's city tapped on the world map and its onslaught button.</summary>
	private static void OnslaughtOnHakon()
	{
		// The cell is tapped only after the view has switched to the world.
		Ngui.gui.UpPanel.GoToUserCity();
		Assert.True(GameRun.RunUntil(() => ViewSwitcher.Instance.CurrentViewType == GUILocationType.World));
		GameRun.Cell(12, 24).OnClick();
		// The centre button of the enemy city's block is the onslaught action. The right button is
		// help, which HelpOnAMembersCityOpensTheSendResourcesPanelForHer uses on a member.
		Shown<WorldEnemyUserButtonBlock>().CenterClick();
	}

	[Fact]
	public void AnOnslaughtOnAPlayersCityFormsTheAssaultAndOpensItsDetails()
	{
		// A level 15 target together with MilitaryBlock passes the requirements that the level 5
		// target without a military block fails in the next test.
		using (var server = Start(InAlliance + ", " + HakonsCity(15), Market + MilitaryBlock + CommandCenter, null, Warriors))
		{
			OnslaughtOnHakon();
			DynamicControl times = null; // the start time dialog (internal): its first time is chosen
			// The controls are matched by type name, because they can't be named in a generic
			// call.
			Assert.True(GameRun.RunUntil(() => (times = Shown<DynamicControl>().GetChilds<DynamicControl>(true).FirstOrDefault(c => c.GetType().Name == "SelectAssaultStartTimeContent")) != null));
			Assert.Equal(3, times.GetChilds<DynamicControl>(true).Count(c => c.GetType().Name == "AssaultStartTimeItem"));
			// AssaultClick is invoked through reflection. It takes the chosen start time and leads
			// on to the send block.
			times.GetType().GetMethod("AssaultClick").Invoke(times, null);
			var send = Shown<WorldSendBlock>();
			send.ChooseAllClick();
			Assert.True(GameRun.RunUntil(() => send.LastCount == 300));
			send.SendClick();
			// act.aad carries the target's coordinates 12,24, all 300 troops and "tid" 1.
			Assert.True(GameRun.RunUntil(() => Lines.Any(l => l.StartsWith(@"recv {""e"":""act.aad"",""cid"":1,""x"":12,""y"":24,""h"":""true"",""unt"":[{""uid"":2,""c"":300}],""tid"":1"))));
			Assert.True(GameRun.RunUntil(() => Parties().Count(i => i.PlaceFilled) == 1 && GameRun.Find<AssaultDetailsListTopItem>()?.UserTo == "Hakon"));
			Assert.InRange(CoreBase.Game.User.CurrentCity.Assault.Values.Single().RemainingTime, 290, 300); // the first time: 5 minutes
			Shown<AssaultDetailsListTopItem>().SpeedClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<MarchSpeedupPanel>() != null && !PanelManager.Instance.IsPanelOpening));
			// After a further wait the speed-up panel must still be open.
			GameRun.Wait();
			Assert.NotNull(GameRun.Panel<MarchSpeedupPanel>());
			PanelManager.CloseAll();
			PanelManager.OpenMarchPanel(); // the Command Center lists the assault's march; tapping it opens the assault
			Shown<CommandCenterMarchItem>().DetailsClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<DynamicPanel>()?.Data.Get<AssaultData>("AssaultData")?.UserDestination.Name == "Hakon"));
		}
	}

	[Fact]
	public void AnOnslaughtWithoutAMilitaryBlockOnALowCityShowsTheRequirementsUnmet()
	{
		using (var server = Start(InAlliance + ", " + HakonsCity(5), Market + CommandCenter, null, Warriors))
		{
			OnslaughtOnHakon();
			var requirements = Shown<AssaultRequirementsContent>();
			// The flags are in this order: military block, alliance membership, suitable enemy.
			// Membership holds because Start adds alliance 1 to the user. A level 5 target counts
			// as unsuitable, where level 15 passed.
			Assert.Equal(new[] { false, true, false }, new[] { requirements.HasMilitaryBlock, requirements.IsAllianceMember, requirements.IsEnemySuitable });
			Assert.Equal(Language.Message.InYourCityHaveToBeBuiltWarBlock, requirements.MilitaryBlockText);
			GameRun.Wait();
			// With the requirements unmet, no onslaught command may reach the server.
			Assert.DoesNotContain("act.aad", server.Received);
		}
	}

	[Fact]
	public void AJoinedPartyReachesTheCreatorWaitsThereAndWithdrawsFromThere()
	{
		// "marchTime": 1 is added to the state so that the march can arrive within the limit of 10
		// below.
		using (var server = Start(InAlliance + ", " + AsasAssault + @", ""marchTime"": 1", Market + MilitaryBlock + CommandCenter, null, Warriors))
		{
			SendAllToAsasAssault();
			var city = CoreBase.Game.User.CurrentCity;
			Assert.True(GameRun.RunUntil(() => city.March.Count == 1));
			// Arrival shows as the march leaving the city's list and a reinforcement for A2
			// appearing. The server then sends ass.pre for uid 1.
			Assert.True(GameRun.RunUntil(() => city.March.Count == 0 && DataHelper.GetAssaultReinforce("A2") != null, 10)); // arrived
			Assert.Contains(Lines, l => l.StartsWith(@"send {""e"":""ass.pre"",""aid"":""A2"",""uid"":1"));
			Assert.Equal(0, city.Units.Values.Sum(u => u.Count)); // the troops stay out
			Parties().ElementAt(1).Click();
			Shown<AssaultPartyInfoButtonsBlock>().CancelClick(); // withdraw
			Shown<AlertContentElements>().YesClick();
			// Withdrawing from the creator's city uses act.rnr, not act.mrc as it does during the
			// march. After that only Asa's slot stays filled.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.rnr") && Parties().Count(i => i.PlaceFilled) == 1));
		}
	}

	[Fact]
	public void TheCreatorExpelsAMemberFromTheAssault()
	{
		using (var server = Start(InAlliance + ", " + Assault, Market + @", {""bkk"": ""b18"", ""bid"": 18, ""l"": 1, ""pid"": 18}"))
		{
			PanelManager.OpenAssaultInfo();
			Shown<AssaultListItem>().DetailsClick();
			Assert.True(GameRun.RunUntil(() => Parties().Count(i => i.PlaceFilled) == 2));
			Parties().Single(i => i.PlayerName == "Asa").Click();
			// Tapping Asa's slot as the creator offers the remove action, which needs a
			// confirmation.
			Shown<AssaultPartyRemoveMember>().RemoveClick();
			Shown<AlertContentElements>().YesClick();
			// act.apc names the assault, the city and the removed member's uid 2. Afterwards
			// Ragnar's party is the only one filled.
			Assert.True(GameRun.RunUntil(() => Lines.Contains(@"recv {""e"":""act.apc"",""aid"":""A1"",""cid"":1,""uid"":2}")));
			Assert.True(GameRun.RunUntil(() => Parties().Count(i => i.PlaceFilled) == 1 && Parties().First().PlayerName == "Ragnar"));
		}
	}

	[Fact]
	public void TheSlotItemUnlocksOneMoreSlotOfTheAssault()
	{
		// "mm" is lowered from 5 to 3, and the user holds one of item 61.
		using (var server = Start(InAlliance + ", " + Assault.Replace(@"""mm"": 5", @"""mm"": 3") + @", ""items"": [{""iid"": 61, ""c"": 1}]", Market + MilitaryBlock))
		{
			PanelManager.OpenAssaultInfo();
			Shown<AssaultListItem>().DetailsClick();
			Assert.True(GameRun.RunUntil(() => Parties().Count(i => i.PlaceFilled) == 2));
			Parties().Last().ButtonClick(); // the fourth slot, blocked
			var unlock = Shown<UnlockAssaultSlotContent>();
			Assert.Equal("1", unlock.Count); // the slot item held
			// The buy button stays hidden while the item is held, so Use is the way to unlock the
			// slot.
			Assert.False(unlock.BuyButtonVisible);
			unlock.Use();
			// Using the item sends act.aex for A1 with "m" set to false.
			Assert.True(GameRun.RunUntil(() => Lines.Contains(@"recv {""e"":""act.aex"",""aid"":""A1"",""m"":""false""}")));
			// Afterwards four of the five slots are not blocked.
			Assert.True(GameRun.RunUntil(() => Parties().Count(i => i.ItemState != AssaultPartyListItem.PartyItemState.Blocked) == 4 && Parties().Count() == 5));
			// The spent item may either vanish from the list or stay at count 0. Both outcomes are
			// accepted.
			Assert.True(GameRun.RunUntil(() => DataHelper.GetUserItem(61) == null || DataHelper.GetUserItem(61).Count == 0));
		}
	}

	[Fact]
	public void SendingFoodAndStoneToAMember()
	{
		using (var server = Start(InAlliance))
		{
			var send = OpenSendResources();
			var items = send.GetChilds<SendResourceItem>(true).ToList(); // food, wood, metal, stone, silver
			// 1000 food and 500 stone are chosen, below the 6000 food and 3000 stone that Start
			// gives the city.
			items[0].Slider.SetSelectedCount(1000);
			items[3].Slider.SetSelectedCount(500);
			send.GetChilds<SendResourceBlock>(true).First().OnSendClickHandler();
			// x 30 and y 40 are Asa's location from InAlliance. rid 4 carries the food amount and
			// rid 2 the stone amount, in that order. On failure the message lists every act.msa
			// line seen.
			Assert.True(GameRun.RunUntil(() => Lines.Any(l => l.StartsWith(@"recv {""e"":""act.msa"",""cid"":1,""x"":30,""y"":40,""rss"":[{""rid"":4,""v"":1000},{""rid"":2,""v"":500}]"))),
				string.Join("\n", Lines.Where(l => l.Contains("act.msa"))));
			// Only a decrease is checked, not the exact remainder.
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.CurrentCity.Resources[Braredex.Vikings.Server.API.Dictionary.ResourceType.Food].Value < 6000
				&& CoreBase.Game.User.CurrentCity.Resources[Braredex.Vikings.Server.API.Dictionary.ResourceType.Stone].Value < 3000));
		}
	}

	[Fact]
	public void HelpOnAMembersCityOpensTheSendResourcesPanelForHer()
	{
		// Hakon's user in the level 5 world is replaced by Asa in alliance 1, so the city at 12,24
		// becomes a member's city.
		using (var server = Start(InAlliance + ", " + HakonsCity(5).Replace(@"""uid"": 9, ""fn"": ""Hakon"", ""cl"": 5, ""aln"": {""n"": """"}", @"""uid"": 2, ""fn"": ""Asa"", ""aln"": {""aid"": 1, ""n"": ""Wolves""}"),
			Market + CommandCenter))
		{
			Ngui.gui.UpPanel.GoToUserCity();
			Assert.True(GameRun.RunUntil(() => ViewSwitcher.Instance.CurrentViewType == GUILocationType.World));
			GameRun.Cell(12, 24).OnClick();
			Shown<WorldEnemyUserButtonBlock>().RightClick(); // help
			Shown<SendResourcesPanel>();
			Assert.Equal("Asa", GameRun.Panel<SendResourcesPanel>().Data.Get<Data.AllianceMemberData>("user")?.User.Name);
		}
	}

	[Fact]
	public void NoMilitaryBlockOrNothingSelectedAlertsAndSendsNothing()
	{
		using (var server = Start(InAlliance))
		{
			PanelManager.Instance.OpenPanel(typeof(AlliancePanel));
			// Without MilitaryBlock in the buildings, the onslaught menu block raises an alert
			// instead of opening the list.
			Shown<MyAllianceTabControl>().GetChilds<AllianceMenuBlockControl>(true).First(b => b.Type == 6).Clicked();
			Assert.True(GameRun.RunUntil(() => PanelManager.Instance.ActivePanel is AlertDialog));
			Assert.Equal(Language.Message.ForCreateOnslaughtOrJoinNeedWarBloc, PanelManager.Instance.ActivePanel.Data.Get<string>("text"));

			// Sending while no slider has been moved raises an alert instead.
			OpenSendResources().GetChilds<SendResourceBlock>(true).First().OnSendClickHandler();
			Assert.True(GameRun.RunUntil(() => PanelManager.Instance.ActivePanel is AlertDialog));
			Assert.Equal(Language.Message.ChooseResourcesThatYouWantToSend, PanelManager.Instance.ActivePanel.Data.Get<string>("text"));
			GameRun.Wait();
			// Both checks together: no act.msa and no command starting with act.aa, such as
			// act.aao or act.aad.
			Assert.DoesNotContain(server.Received, e => e == "act.msa" || e.StartsWith("act.aa"));
		}
	}

	/// <summary>
	/// Two defenders. d1 is from Asa with 300 of unit 1, and d2 is from Bjorn with "asid" A1. The
	/// embassy's default tab lists only d1, and its assault tab lists only d2.
	/// </summary>
	private const string Defenders = @"""def"": [{""dkk"": ""d1"", ""usr"": {""uid"": 2, ""fn"": ""Asa"", ""pwr"": 50, ""lcn"": {""lx"": 30, ""ly"": 40, ""kid"": 1}}, ""unt"": [{""uid"": 1, ""s"": 300}]},
		{""dkk"": ""d2"", ""asid"": ""A1"", ""usr"": {""uid"": 3, ""fn"": ""Bjorn"", ""pwr"": 70}, ""unt"": [{""uid"": 1, ""s"": 200}]}]";

	[Fact]
	public void EmbassyDefenderSentBack()
	{
		using (var server = Start(InAlliance, Market + Embassy, Defenders))
		{
			PanelManager.OpenEmbassyPanel();
			var item = Shown<EmbassyClassListItem>();
			// Bjorn's d2 is missing from this tab because it carries "asid".
			Assert.Equal(new[] { "Asa 300" }, GameRun.Find<EmbassyContent>().GetChilds<EmbassyClassListItem>(true).Select(i => i.NameValue + " " + i.UnitsValue));
			item.Click();
			Shown<EmbassySendBackButton>().Click();
			Shown<AlertContentElements>().YesClick();
			// act.dfr names the defender by its dkk key, d1.
			Assert.True(GameRun.RunUntil(() => Lines.Contains(@"recv {""e"":""act.dfr"",""cid"":1,""dkk"":""d1""}")));
			Assert.True(GameRun.RunUntil(() => GameRun.Find<EmbassyContent>() != null && !GameRun.Find<EmbassyContent>().GetChilds<EmbassyClassListItem>(true).Any()));
		}
	}

	[Fact]
	public void EmbassyListsAReinforcementArrivingChangingAndLeaving()
	{
		using (var server = Start(InAlliance, Market + Embassy, Defenders))
		{
			PanelManager.OpenEmbassyPanel();
			Shown<EmbassyClassListItem>();
			// Each row is read as "name units". The lambda yields null while no EmbassyContent
			// exists, hence the ?. checks.
			System.Func<string[]> listed = () => GameRun.Find<EmbassyContent>()?.GetChilds<EmbassyClassListItem>(true).Select(i => i.NameValue + " " + i.UnitsValue).ToArray();
			// def.add adds Leif with 150 as a second row. def.upd for the same dkk changes his row
			// to 120 rather than adding one. def.del needs only the dkk to remove him.
			server.Push("def.add", JsonNode.Parse(@"{""cid"": 1, ""def"": [{""dkk"": ""d3"", ""usr"": {""uid"": 4, ""fn"": ""Leif"", ""pwr"": 10}, ""unt"": [{""uid"": 1, ""s"": 150}]}]}").AsObject());
			Assert.True(GameRun.RunUntil(() => listed()?.Length == 2), string.Join(", ", listed() ?? new string[0]));
			Assert.Contains("Leif 150", listed());
			server.Push("def.upd", JsonNode.Parse(@"{""cid"": 1, ""def"": [{""dkk"": ""d3"", ""usr"": {""uid"": 4, ""fn"": ""Leif"", ""pwr"": 10}, ""unt"": [{""uid"": 1, ""s"": 120}]}]}").AsObject());
			Assert.True(GameRun.RunUntil(() => listed()?.Contains("Leif 120") == true), string.Join(", ", listed() ?? new string[0]));
			server.Push("def.del", JsonNode.Parse(@"{""cid"": 1, ""def"": [{""dkk"": ""d3""}]}").AsObject());
			Assert.True(GameRun.RunUntil(() => listed()?.SequenceEqual(new[] { "Asa 300" }) == true), string.Join(", ", listed() ?? new string[0]));
		}
	}

	[Fact]
	public void SentinelListsTheCitiesAroundNearestFirst()
	{
		using (var server = Start(World, Market + Watchtower))
		{
			PanelManager.OpenSentinelPanel(Braredex.Vikings.Server.API.Dictionary.LocationType.City, 1);
			// Opening the sentinel for cities requests act.ksl2 with levels 1 to 26 and location
			// kind [1].
			Assert.True(GameRun.RunUntil(() => Lines.Contains(@"recv {""e"":""act.ksl2"",""cid"":1,""i"":1,""a"":26,""lid"":[1]}")));
			// Two cities match, and ResultText shows that count as text.
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SentinelSearchFilterBlock>()?.ResultText == "2" && GameRun.Find<SentinelItem>() != null));
			// The first row is Asa's level 3 city at 12,22, not Bjorn's at 90,90.
			Assert.Equal("K:1 X:12 Y:22", GameRun.Find<SentinelItem>().LinkText);
		}
	}

	[Fact]
	public void SentinelFiltersAskForTheChosenLevelsAndKindOnly()
	{
		using (var server = Start(World, Market + Watchtower))
		{
			PanelManager.OpenSentinelPanel(Braredex.Vikings.Server.API.Dictionary.LocationType.City, 1);
			Shown<SentinelSearchFilterBlock>().LevelClick();
			Shown<SelectBuildingLevelBlock>().GetChilds<SearchFilterElementControl>(true).ElementAt(2).Activate(); // levels 4-6
			// Only the level range changes, to 4 through 6. The kind stays [1], so only Bjorn's
			// level 5 city matches.
			Assert.True(GameRun.RunUntil(() => Lines.Contains(@"recv {""e"":""act.ksl2"",""cid"":1,""i"":4,""a"":6,""lid"":[1]}")));
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SentinelSearchFilterBlock>()?.ResultText == "1" && GameRun.Find<SentinelItem>()?.LinkText == "K:1 X:90 Y:90"));
			Shown<SentinelSearchFilterBlock>().LocationClick();
			Shown<SelectBuildingTypeBlock>().GetChilds<SearchFilterElementControl>(true).ElementAt(1).Activate(); // the wells, a resource location
			// Choosing a kind resets the levels to 1 through 26 and asks for kind 7 only. That
			// returns the level 2 location at 15,25, shown as a ResourceLocation.
			Assert.True(GameRun.RunUntil(() => Lines.Contains(@"recv {""e"":""act.ksl2"",""cid"":1,""i"":1,""a"":26,""lid"":[7]}")));
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SentinelItem>()?.LinkText == "K:1 X:15 Y:25" && GameRun.Find<ResourceLocation>() != null));
		}
	}

	[Fact]
	public void EmbassyAssaultTabHoldsOnlyAssaultTeamsAndNoBuildingOpensNothing()
	{
		using (var server = Start(InAlliance, Market + Embassy, Defenders))
		{
			// Tab 2 opens the embassy's assault tab.
			PanelManager.OpenEmbassyPanel(2);
			Shown<EmbassyClassListItem>();
			Assert.Equal(new[] { "Bjorn" }, GameRun.Find<EmbassyAssaultContent>().GetChilds<EmbassyClassListItem>(true).Select(i => i.NameValue));
		}
		// A second server with World and only the Market buildings, so neither an embassy nor a
		// watchtower is built.
		using (var server = Start(World))
		{
			PanelManager.OpenEmbassyPanel();
			PanelManager.OpenSentinelPanel(Braredex.Vikings.Server.API.Dictionary.LocationType.City, 1);
			GameRun.Wait();
			// Neither open call leaves a panel active, and the sentinel sends no act.ksl2.
			Assert.Null(PanelManager.Instance.ActivePanel);
			Assert.DoesNotContain("act.ksl2", server.Received);
		}
	}

	/// <summary>
	/// Each building entry starts with a comma so that it can follow Market in the buildings
	/// string.
	/// </summary>
	private const string MilitaryBlock = @", {""bkk"": ""b18"", ""bid"": 18, ""l"": 1, ""pid"": 18}";

	private const string CommandCenter = @", {""bkk"": ""b3"", ""bid"": 3, ""l"": 1, ""pid"": 3}";

	private const string Embassy = @", {""bkk"": ""b4"", ""bid"": 4, ""l"": 1, ""pid"": 4}";

	private const string Watchtower = @", {""bkk"": ""b6"", ""bid"": 6, ""l"": 1, ""pid"": 6}";

	/// <summary>
	/// Three locations: Bjorn's level 5 city at 90,90, Asa's level 3 city at 12,22, and a level 2
	/// location of kind 7 at 15,25 with no user.
	/// </summary>
	private const string World = @"""world"": [{""lx"": 90, ""ly"": 90, ""kid"": 1, ""lid"": 1, ""lv"": 5, ""usr"": {""uid"": 3, ""fn"": ""Bjorn""}},
		{""lx"": 12, ""ly"": 22, ""kid"": 1, ""lid"": 1, ""lv"": 3, ""usr"": {""uid"": 2, ""fn"": ""Asa""}},
		{""lx"": 15, ""ly"": 25, ""kid"": 1, ""lid"": 7, ""lv"": 2}]";

	/// <summary>The send resources panel for the member Asa, as the market's member row opens it.</summary>
	private static SendResourcesPanel OpenSendResources()
	{
		// The panel opens only once no other panel is opening and Asa appears among the loaded
		// alliance members, because First below needs her entry.
		PanelManager.CloseAll();
		Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && CoreBase.Game.User.AllianceMembers?.List.Any(m => m.User.Name == "Asa") == true));
		// Asa's member entry is the receiver, and the current city id is the source.
		PanelManager.OpenSendResourcePanel(CoreBase.Game.User.AllianceMembers.List.First(m => m.User.Name == "Asa"), CoreBase.Game.User.CurrentCityId);
		return Shown<SendResourcesPanel>();
	}

	/// <summary>The party slots of the open assault's details.</summary>
	private static IEnumerable<AssaultPartyListItem> Parties()
	{
		// With no active panel the result is an empty sequence, so the Count checks keep waiting
		// instead of throwing.
		return PanelManager.Instance.ActivePanel?.GetChilds<AssaultPartyListItem>(true) ?? Enumerable.Empty<AssaultPartyListItem>();
	}

	/// <summary>The control T once its panel is open (a tap while a panel opens goes nowhere).</summary>
	private static T Shown<T>() where T : DynamicControl
	{
		// The wait also needs Server.BasePlugin.IsWaitCommand to be false. On timeout the
		// assertion names the missing type.
		Assert.True(GameRun.RunUntil(() => GameRun.Find<T>() != null && !PanelManager.Instance.IsPanelOpening && !Server.BasePlugin.IsWaitCommand),
			typeof(T).Name + " not shown");
		return GameRun.Find<T>();
	}

	/// <summary>From the assault list, Asa's assault's free party slot: all the warriors sent to join it.</summary>
	private static void SendAllToAsasAssault()
	{
		PanelManager.OpenAssaultInfo();
		Shown<AssaultListItem>().DetailsClick();
		// A filled first slot means Asa's party has loaded, so slot 1 is the first free slot.
		Assert.True(GameRun.RunUntil(() => GameRun.Find<AssaultPartyListItem>()?.PlaceFilled == true));
		// Tapping a free slot's button opens the send block for joining.
		Parties().ElementAt(1).ButtonClick();
		var send = Shown<WorldSendBlock>();
		send.ChooseAllClick();
		Assert.True(GameRun.RunUntil(() => send.LastCount == 300));
		send.SendClick();
	}

	/// <summary>The server's log lines since the city was shown.</summary>
	private static string[] Lines { get { lock (LogLines) return LogLines.ToArray(); } }

	/// <summary>
	/// Shared between the server's Log handler and the Lines getter, which both go through
	/// lock(LogLines).
	/// </summary>
	private static readonly List<string> LogLines = new List<string>();

	/// <summary>
	/// The default buildings: the b1 entry that Start searches for, followed by b9. Start replaces
	/// the b1 entry with whatever buildings string it is given, so that string must keep b1 or the
	/// city loses it.
	/// </summary>
	private const string Market = @"{""bkk"": ""b1"", ""bid"": 1, ""l"": 1, ""pid"": 1}, {""bkk"": ""b9"", ""bid"": 9, ""l"": 1, ""pid"": 9}";

	private static ServerStandIn.GameServer Start(string extra, string buildings = Market, string city = null, string units = null)
	{
		// Closes the panels a previous test left open when the engine is already running.
		if (PanelManager.Instance != null)
			PanelManager.CloseAll();
		// Each Replace matches exact text of the default state and does nothing if that text is
		// absent. Membership is inserted after "ph", the buildings replace the b1 entry, 6000 of
		// rid 4 and 3000 of rid 2 fill the resources, city adds fields after "lrr", and units
		// replace the empty unit list.
		var state = GameRun.State(extra).Replace(@"""ph"": """",", @"""ph"": """", ""aln"": {""aid"": 1},")
			.Replace(@"{""bkk"": ""b1"", ""bid"": 1, ""l"": 1, ""pid"": 1}", buildings).Replace(@"""rss"": []", @"""rss"": [{""rid"": 4, ""v"": 6000, ""g"": 0, ""c"": 20000, ""t"": 0, ""s"": 0},
				{""rid"": 2, ""v"": 3000, ""g"": 0, ""c"": 20000, ""t"": 0, ""s"": 0}]")
			.Replace(@"""lrr"": []", @"""lrr"": []" + (city == null ? "" : ", " + city)).Replace(@"""unt"": []", units ?? @"""unt"": []");
		var server = GameRun.StartInCity(state);
		// The log is cleared once the city is shown, and the handler is attached only after that,
		// so Lines holds only what the test itself does.
		lock (LogLines)
			LogLines.Clear();
		server.Log += line => { lock (LogLines) LogLines.Add(line); };
		return server;
	}
}
