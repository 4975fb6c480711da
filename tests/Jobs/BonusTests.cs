/*
 * Checks news, the daily chest, the login bonus, promo codes and VIP item panels against the
 * scripted server, with all tests sharing one game engine. InCity starts the game in a city, by
 * default with the tutorial's quests closed, and waits for the city view's load event when a view
 * already exists from an earlier test. Commands collects the text of every command the server
 * receives from the moment it is called. Some tests reset or rely on client state left by earlier
 * runs in the same engine, such as a held promo reward or a kept daily bonus.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

// News, daily bonus chest, login bonus, promo codes, the VIP panel and its items.
[Collection("Engine")]
public class BonusTests
{
	/// <summary>The city once loaded, by default with the tutorial over (quests 1 and 5 closed).</summary>
	private static ServerStandIn.GameServer InCity(string extra, bool tutorialDone = true)
	{
		// With no city view yet there is no event to hook, so the wait below passes at once.
		// Otherwise the handler is attached before the restart so a load raised during StartInCity
		// is not missed.
		bool loaded = CityView_v2.Instance == null;
		EmptyHandler handler = () => loaded = true;
		if (CityView_v2.Instance != null)
			CityView_v2.Instance.CityLoaded += handler;
		// tutorialDone prepends the closed quests 1 and 5 to the extra state text, so extra must
		// fit after a comma inside the state object.
		var server = GameRun.StartInCity(GameRun.State((tutorialDone ? @"""questsClosed"": [{""qid"": 1}, {""qid"": 5}], " : "") + extra));
		Assert.True(GameRun.RunUntil(() => loaded));
		// The handler is removed so it does not stay attached to the view for later tests.
		CityView_v2.Instance.CityLoaded -= handler;
		return server;
	}

	/// <summary>The commands' text as the server received them, from now on.</summary>
	private static List<string> Commands(ServerStandIn.GameServer server)
	{
		var log = new List<string>();
		server.Log += line =>
		{
			// Only lines beginning with "recv " are kept, with those 5 characters cut off.
			// Example: "recv {\"e\":\"act.prm\"}" is stored as {"e":"act.prm"}. The lock guards
			// the list the test later searches.
			lock (log)
				if (line.StartsWith("recv "))
					log.Add(line.Substring(5));
		};
		return log;
	}

	[Fact]
	public void PromoCodeGivesTheRewardPanelAndAnEmptyCodeSendsNothing()
	{
		// Code ABC-1 grants 500 gold (pid 24) and 2 of item 7 (pid 9).
		using (var server = InCity(@"""promoCodes"": {""ABC-1"": [{""pid"": 24, ""v"": 500}, {""pid"": 9, ""iid"": 7, ""v"": 2}]}"))
		{
			List<string> commands = Commands(server);
			PanelManager.OpenPromocodePanel();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<EnterPromocodeBlock>() != null));
			var block = GameRun.Find<EnterPromocodeBlock>();

			// Activating with an empty input must send no act.prm.
			block.Activate();
			GameRun.Wait();
			Assert.DoesNotContain("act.prm", server.Received);

			block.PromoInput = "ABC-1";
			block.Activate();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<PromocodeRewardPanel>() != null && GameRun.Find<BankBonusItem>() != null));
			Assert.Contains(commands, c => c.Contains(@"""e"":""act.prm""") && c.Contains(@"""p"":""ABC-1"""));
			var reward = GameRun.Find<PromocodeRewardContent>();
			Assert.True(reward.IsActive);
			// The money present appears as the "500" text, and the item present becomes the single
			// BankBonusItem.
			Assert.Equal("500", reward.Money);
			BankBonusItem item = GameRun.Panel<PromocodeRewardPanel>().GetChilds<BankBonusItem>(true).Single();
			Assert.Equal(7, item.PresentData.ItemId);
			Assert.Equal(2, item.PresentData.Value);
			// The server drops a used code, so its promo table is now empty.
			Assert.Empty(server.State["promoCodes"].AsObject());
		}
	}

	[Fact]
	public void PromoRewardWaitsForTheTutorial()
	{
		// The tutorial is left open (false), and the code is sent straight through the server API
		// rather than the panel.
		using (InCity(@"""promoCodes"": {""ABC-1"": [{""pid"": 24, ""v"": 500}]}", false))
		{
			Assert.True(GameRun.RunUntil(() => TutorialManager.Instance.IsTutorialActive));
			CoreBase.Server.Game.SendPromoCode("ABC-1");
			// The present is stored on the user, but the reward panel stays closed while the
			// tutorial runs.
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.PromoAwardPresents.Count == 1));
			GameRun.Wait();
			Assert.Null(GameRun.Panel<PromocodeRewardPanel>());
		}
		// The reward is shown once the tutorial is over: here at the next start, its quests closed.
		using (InCity(@"""promoCodes"": {}"))
		{
			// This start has the tutorial's quests closed and no codes, yet the panel still
			// appears, from the present kept in the game since the first block.
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<PromocodeRewardPanel>() != null));
		}
	}

	[Fact]
	public void ChestAtZeroIsTakenOnceAndShowsItsPrizes()
	{
		// Chest with t 0, holding two prizes: one of item 7 and 50 gold.
		using (var server = InCity(@"""dailyBonus"": {""lti"": 1, ""cid"": 1, ""t"": 0, ""s"": 86400, ""prs"": [{""pid"": 9, ""iid"": 7, ""v"": 1}, {""pid"": 24, ""v"": 50}]}"))
		{
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.DailyBonusManager.DailyBonus != null));
			Ngui.gui.Common.ChestClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ChestPresentItem>() != null));
			// Exactly one act.lcr is received, so taking the chest happens once.
			Assert.Single(server.Received, "act.lcr");
			var panel = PanelManager.Instance.ActivePanel;
			Assert.Equal(2, panel.GetChilds<ChestPresentItem>(true).Count());

			ChestPresentItem prize = panel.GetChilds<ChestPresentItem>(true).First();
			// The click is sent as a Unity message to the prize's GameObject, as a tap would. The
			// hint is found among any visible control whose Text is the prize title wrapped in
			// NGUI colour markup, with a 10-second limit.
			prize.Instance.SendMessage("OnClick", null, UnityEngine.SendMessageOptions.DontRequireReceiver);
			Assert.True(GameRun.RunUntil(() => panel.Instance.GetComponentsInChildren<NguiRootContext>(true).Any(c => c.Context is DynamicControl hint
				&& hint.Visible && c.Context.FindProperty<string>("Text", null)?.GetValue() == "[FFE49C]" + prize.PrizeTitle + "[-]"), 10));

			// A later lcp.rew push with another prize must not change the open panel's two items.
			server.Push("lcp.rew", new System.Text.Json.Nodes.JsonObject { ["lcp"] = new System.Text.Json.Nodes.JsonArray(
				new System.Text.Json.Nodes.JsonObject { ["cid"] = 1, ["prs"] = new System.Text.Json.Nodes.JsonArray(new System.Text.Json.Nodes.JsonObject { ["pid"] = 24, ["v"] = 9 }) }) });
			GameRun.Wait();
			Assert.Equal(2, panel.GetChilds<ChestPresentItem>(true).Count());
		}
	}

	[Fact]
	public void ChestTappedBeforeAnyBonusCameDoesNothing()
	{
		using (var server = InCity(@"""promoCodes"": {}"))
		{
			// The game and its chest keep the bonus that an earlier test's server sent; this server sends none.
			typeof(DailyBonusManager).GetProperty("DailyBonus").SetValue(CoreBase.Game.DailyBonusManager, null);
			typeof(CommonPanel).GetField("_dailyBonusData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(Ngui.gui.Common, null);
			Ngui.gui.Common.ChestClick();
			GameRun.Wait();
			Assert.DoesNotContain("act.lcr", server.Received);
			Assert.False(ConnectionErrorDialog.IsExist);
		}
	}

	/// <summary>An inactive VIP at level 1, with a hero (the VIP items' panel shows his spell power).</summary>
	private static string InactiveVip(string extra = "")
	{
		// Status id 1 with 150 points and t 0, so the VIP is inactive. The extra text goes inside
		// the state right after the vip object and must begin with a comma, as the errors argument
		// below does.
		return GameRun.State(@"""vip"": {""id"": 1, ""p"": 150, ""sid"": 1, ""t"": 0}" + extra)
			.Replace(@"""lrr"": []", @"""lrr"": [], ""her"": {""n"": ""Bjorn"", ""l"": 1, ""tid"": 1, ""arm"": [], ""skl"": []}");
	}

	[Fact]
	public void AVipDayWhoseBuyAndUseFailedShowsItsUseOnceHeld()
	{
		// The server answers act.itbu with the configured error code, so buy-and-use fails.
		using (var server = GameRun.StartInCity(InactiveVip(@", ""errors"": {""act.itbu"": 1001}")))
		{
			Ngui.gui.UpPanel.OpenVipStatusPanel();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<VipStatusBlock>() != null && !PanelManager.Instance.IsPanelOpening));
			GameRun.Find<VipStatusBlock>().OnActivateClick();
			VipItem day = null;
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && (day = GameRun.Find<VipItem>()) != null && day.Item != null));
			Assert.True(day.PriceVisible);
			day.BuyAndUse();
			// The wait ends once the failed command has been received and no command is pending.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.itbu") && !Server.BasePlugin.IsWaitCommand));

			// A plain buy leaves the item in the user's inventory.
			CoreBase.Server.Item.BuyItem(day.Item.Id); // bought without use: the item is held
			Assert.True(GameRun.RunUntil(() => DataHelper.GetUserItem(day.Item.Id) != null));
			// Once the item is held, its tile swaps the price for a use button; the short wait
			// lets the tile refresh.
			GameRun.Wait(0.2);
			Assert.False(day.PriceVisible);
			Assert.True(day.UseButtonVisible);
		}
	}

	[Fact]
	public void AClosedVipPanelLeavesTheStatusAndAReopenedOneFollowsIt()
	{
		using (var server = GameRun.StartInCity(InactiveVip()))
		{
			Ngui.gui.UpPanel.OpenVipStatusPanel();
			VipStatusBlock closed = null;
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && (closed = GameRun.Find<VipStatusBlock>()) != null));
			Assert.False(closed.IsActive);
			PanelManager.CloseAll();
			CoreBase.Server.Item.BuyAndUseItem(60, CoreBase.Game.User.CurrentCityId); // a VIP day
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.VipStatus == VipStatusType.Active));
			GameRun.Wait(0.2);
			// The block kept from the closed panel stays inactive even after the status became
			// active.
			Assert.False(closed.IsActive); // the closed panel's block is not updated

			Ngui.gui.UpPanel.OpenVipStatusPanel();
			VipStatusBlock status = null;
			// A new block is required (status != closed), so the check below reads the reopened
			// panel's block.
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && (status = GameRun.Find<VipStatusBlock>()) != null && status != closed));
			CoreBase.Server.Item.BuyAndUseItem(63, CoreBase.Game.User.CurrentCityId); // VIP points 200: level 2
			Assert.True(GameRun.RunUntil(() => status.BonusCaptionText == string.Format(Language.Vip_Dialog.BonusesOfNLevel, 2)));
		}
	}

	[Fact]
	public void UnreadNewsAreCountedOnTheButtonAndTileAndListed()
	{
		// Captions and texts are tagged with the current language so the panel can pick them. News
		// 2 (d 200) is newer than news 1 (d 100).
		string news = (@"""news"": [{""nid"": 1, ""d"": 100, ""r"": false, ""cap"": [{""l"": ""en"", ""t"": ""Old""}], ""des"": [{""l"": ""en"", ""t"": ""Old text""}]},
			{""nid"": 2, ""d"": 200, ""r"": false, ""cap"": [{""l"": ""en"", ""t"": ""New""}], ""des"": [{""l"": ""en"", ""t"": ""New text""}]}]").Replace(@"""en""", "\"" + LanguageInitializer.currentLang + "\"");
		using (var server = InCity(news))
		{
			// The pushed nop count of 3 sets the counter, not the two news in the state.
			server.Push("nws.add", new System.Text.Json.Nodes.JsonObject { ["nop"] = 3 });
			Assert.True(GameRun.RunUntil(() => Ngui.gui.Common.NewsCount == 3));
			Assert.True(Ngui.gui.Common.NewsButtonVisible);
			PanelManager.ShowMainMenu();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<MainMenuBlockItem>() != null && !PanelManager.Instance.IsPanelOpening));
			// Exactly one main-menu tile shows a number indicator, the news tile.
			MainMenuBlockItem tile = PanelManager.Instance.ActivePanel.GetChilds<MainMenuBlockItem>(true).Single(i => i.NumIndicatorVisible);
			Assert.Equal(3, tile.NewsCount);

			tile.ClickHandler();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<NewsPanel>() != null && GameRun.Find<SimpleTextBlock>() != null));
			Assert.Contains("act.lnw", server.Received);
			// Newest first: news 2's caption and text come before news 1's.
			Assert.Equal(new[] { "New", "New text", "Old", "Old text" }, GameRun.Panel<NewsPanel>().GetChilds<SimpleTextBlock>(true).Select(b => b.Label.text));

			// The panel's single button marks all as read, sending act.anw and zeroing the count.
			GameRun.Panel<NewsPanel>().GetChilds<CommonButton>(true).Single().Click();
			Assert.True(GameRun.RunUntil(() => Ngui.gui.Common.NewsCount == 0));
			Assert.False(Ngui.gui.Common.NewsButtonVisible);
			Assert.Contains("act.anw", server.Received);
		}
	}

	[Fact]
	public void AWrongPromoCodeGetsTheServersWarningAndTheGameGoesOn()
	{
		// The server answers an unknown code with the configured error number, and ABC-1 stays
		// stored.
		using (var server = InCity(@"""notFoundError"": 1040, ""promoCodes"": {""ABC-1"": [{""pid"": 24, ""v"": 500}]}"))
		{
			GameRun.Wait();
			// Closing everything first clears a reward panel that can appear here, so the promo
			// panel opens on its own.
			PanelManager.CloseAll(); // a reward an earlier run held for its tutorial's end comes now
			PanelManager.OpenPromocodePanel();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<EnterPromocodeBlock>() != null));
			var block = GameRun.Find<EnterPromocodeBlock>();
			block.PromoInput = "WRONG";
			block.Activate();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<AlertDialog>() != null));
			// The alert shows warning entry 40, the game stays started, and the one stored code is
			// untouched.
			Assert.Contains((string)Language.Message.Warnings[40], GameRun.Find<AlertContentElements>().InformationText);
			GameRun.Wait();
			Assert.True(CoreBase.Game.IsStarted);
			Assert.Single(server.State["promoCodes"].AsObject());
		}
	}

	[Fact]
	public void ABreakingNewsClosedIsReadAndCountedOff()
	{
		// A news id that no other test lists: the game keeps the news it was sent, read or not.
		string news = (@"""news"": [{""nid"": 20, ""d"": 200, ""r"": false, ""cap"": [{""l"": ""en"", ""t"": ""New""}], ""des"": [{""l"": ""en"", ""t"": ""New text""}]}],
			""events"": [{""e"": ""nws.add"", ""nop"": 2}]").Replace(@"""en""", "\"" + LanguageInitializer.currentLang + "\"");
		// At start an nws.add event sets the count to 2, and one unread news (nid 20) is listed.
		using (var server = InCity(news))
		{
			Assert.True(GameRun.RunUntil(() => Ngui.gui.Common.NewsCount == 2));
			// The dialog gets the server's own first news entry, reparsed from its JSON.
			PanelManager.OpenUrgentNews(new NewsData(SimpleJson.JSON.Parse(server.State["news"][0].ToJsonString())));
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<UrgentNewsDialog>() != null));
			Assert.Equal(new[] { "New", "New text" }, GameRun.Panel<UrgentNewsDialog>().GetChilds<SimpleTextBlock>(true).Select(b => b.Label.text));
			GameRun.Find<DialogCaptionControl>().CloseClick();
			// Closing reads the news: act.onw is sent, the count drops 2 to 1, and the server
			// marks it read.
			Assert.True(GameRun.RunUntil(() => Ngui.gui.Common.NewsCount == 1 && GameRun.Panel<UrgentNewsDialog>() == null));
			Assert.Contains("act.onw", server.Received);
			Assert.True((bool)server.State["news"][0]["r"]);
		}
	}

	[Fact]
	public void TheNewsListOpensOnTheNewestPageAndShowsTheOlderNext()
	{
		// Eleven read news, N1 to N11, with d = 100·n, so N11 is newest.
		string news = @"""news"": [" + string.Join(", ", Enumerable.Range(1, 11).Select(n => @"{""nid"": " + n + @", ""d"": " + (100 * n) + @", ""r"": true, ""cap"": [{""l"": """
			+ LanguageInitializer.currentLang + @""", ""t"": ""N" + n + @"""}], ""des"": []}")) + "]";
		using (var server = InCity(news))
		{
			PanelManager.Instance.OpenPanel(typeof(NewsPanel));
			Assert.True(GameRun.RunUntil(() => GameRun.Find<LoadMoreControl>() != null));
			// The first page holds ten, N11 down to N2. Load more adds the oldest, N1, as the 11th
			// caption.
			Assert.Equal(Enumerable.Range(2, 10).Reverse().Select(n => "N" + n), Captions());
			GameRun.Find<LoadMoreControl>().Click();
			Assert.True(GameRun.RunUntil(() => Captions().Length == 11));
			Assert.Equal("N1", Captions()[10]);
		}
	}

	private static string[] Captions()
	{
		// Only labels starting with "N" count, which skips other text blocks on the panel.
		return GameRun.Panel<NewsPanel>().GetChilds<SimpleTextBlock>(true).Where(b => b.Label.text.StartsWith("N")).Select(b => b.Label.text).ToArray();
	}

	[Fact]
	public void LoginBonusIsOfferedAndTaken()
	{
		// A dlo.add event at start offers login bonus 1.
		using (var server = InCity(@"""events"": [{""e"": ""dlo.add"", ""bid"": 1}]"))
		{
			Assert.True(GameRun.RunUntil(() => Ngui.gui.Common.LoginBonusVisible));
			Ngui.gui.Common.LoginBonusClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<DailyLoginBonusPanel>() != null && !PanelManager.Instance.IsPanelOpening));
			// Its first row reads "1. <gold word> 50".
			Assert.Contains("1. " + Language.Common.Gold + " 50", GameRun.Panel<DailyLoginBonusPanel>().GetChilds<SimpleTextBlock>(true).Select(b => b.Label.text));

			GameRun.Find<CommonButton>().Click();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<DailyLoginBonusPanel>() == null && !Ngui.gui.Common.LoginBonusVisible));
			// Taking it sends act.dlo once, closes the panel and hides the button.
			Assert.Single(server.Received, "act.dlo");
		}
	}
}
