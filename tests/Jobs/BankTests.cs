/*
 * Exercises the game's bank and VIP panels against a scripted game server, checking both the
 * commands the server receives and what the client then shows. Each bank test starts the game in a
 * city whose state has the bank fragment spliced in place of the default money entry. It opens the
 * bank through OpenBank, taps an offer, and compares the billing exchange that Purchase extracts
 * from the received command names. StorePays is called right after a buy tap to turn the store's
 * answer into a payment. The VIP tests open the VIP panels and read level, points and time
 * captions, then buy items and wait for the user's data to follow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Prime31;
using ServerStandIn;
using SimpleJson;
using Xunit;

// The bank (offers, the purchase through the billing stand-in) and VIP.
[Collection("Engine")]
public class BankTests
{
	/// <summary>
	/// Bank fragment: money 50, two products and two offers whose ppi values 11 and 12 become the
	/// offers' ProposalId, priced 4.99 and 0.99. It replaces the state's money 100 entry, so a
	/// final Money of 50 shows that no gold arrived.
	/// </summary>
	private const string Bank = @"""money"": 50,
		""products"": [{""pid"": ""p1"", ""pkk"": ""gold_1"", ""p"": ""4.99""}, {""pid"": ""p2"", ""pkk"": ""gold_2"", ""p"": ""0.99""}],
		""offers"": [{""ppi"": 11, ""pid"": ""p1"", ""tid"": 2, ""m"": 500, ""prs"": [], ""de"": 3600}, {""ppi"": 12, ""pid"": ""p2"", ""tid"": 7, ""m"": 100, ""prs"": []}]";

	private static List<BankOffer> OpenBank(GameServer server, List<string> log)
	{
		// The handler is attached before the bank opens, so log lines from the bank's first
		// requests are already captured; it adds under a lock on the list the test later searches.
		server.Log += line => { lock (log) log.Add(line); };
		PanelManager.OpenBankWithoutTrigger();
		Assert.True(GameRun.RunUntil(() => GameRun.Panel<BankPanel>() != null));
		// Children are collected including inactive ones, and each offer is initialized before the
		// caller reads ProposalId or PriceText.
		var offers = GameRun.Panel<BankPanel>().GetChilds<BankOffer>(true).ToList();
		offers.ForEach(o => o.Initialize());
		return offers;
	}

	private static IEnumerable<string> Purchase(GameServer server)
	{
		// SkipWhile drops everything before the first "bit.dbw", so commands from loading the city
		// never count. Only bit.* and act.gpp* names are kept. Example: received [..., "usr.x",
		// "bit.dbw", "bit.dst2", "act.gpp2", "bit.dtr2"] yields the last four.
		return server.Received.SkipWhile(e => e != "bit.dbw").Where(e => e.StartsWith("bit.") || e.StartsWith("act.gpp"));
	}

	/// <summary>The store's answer "paid", raised by the test itself: the stand-in's queued "cancelled" is dropped
	/// and the billing plugin's purchase-succeeded event fires with the payload the game gave the store.</summary>
	private static void StorePays(string sku)
	{
		// Reflection reaches the manager's private static _instance, then that instance's _answers
		// queue, then the static purchaseSucceededEvent delegate. Clearing the queue first keeps
		// the queued answer from also firing. Invoking the delegate directly raises the success
		// event with the given purchase.
		const BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
		var manager = typeof(GoogleIABManager);
		var instance = manager.GetField("_instance", hidden).GetValue(null);
		((Queue<Action>)manager.GetField("_answers", hidden).GetValue(instance)).Clear();
		var paid = (Action<GooglePurchase>)manager.GetField("purchaseSucceededEvent", hidden).GetValue(null);
		// The payload joins transaction id, session id, 11 (the first offer's ppi), currency and
		// price with ';'. It matches offers[0], which is the offer the paid test taps.
		paid(new GooglePurchase { productId = sku, originalJson = "{}", signature = "sig",
			developerPayload = InAppBilling.GetTransactionId() + ";" + CoreBase.Game.SessionId + ";11;USD;4.99" });
	}

	[Fact]
	public void BankListsOffersAndAnUnpaidPurchaseChangesNothing()
	{
		using (var server = GameRun.StartInCity(GameRun.State().Replace(@"""money"": 100", Bank)))
		{
			var log = new List<string>();
			var offers = OpenBank(server, log);
			Assert.Equal(new[] { 11, 12 }, offers.Select(o => o.ProposalId));
			Assert.Equal(new[] { "4.99USD", "0.99USD" }, offers.Select(o => o.PriceText));

			// No StorePays here, so the store's queued answer is the one that comes back.
			offers[0].BuyBtnClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("bit.dtr2")));
			// The extra wait after bit.dtr2 lets any later command arrive, so the exact sequence
			// check below would also catch trailing commands.
			GameRun.Wait();
			// No act.gpp2 appears: the unpaid purchase never reaches that step.
			Assert.Equal(new[] { "bit.dbw", "bit.dst2", "bit.dtr2" }, Purchase(server));
			Assert.Contains(log, l => l.Contains("bit.dtr2") && l.Contains("\"sts\":" + TransactionResult.Canceled));
			// The waiting overlay is gone and the bank stays open, with money still 50 from the
			// fragment.
			Assert.False(Ngui.gui.Waiting.Visible);
			Assert.NotNull(GameRun.Panel<BankPanel>());
			Assert.Equal(50, CoreBase.Game.User.Money);
		}
	}

	[Fact]
	public void PaidPurchaseIsConfirmedAndTheServersGoldIsShown()
	{
		using (var server = GameRun.StartInCity(GameRun.State().Replace(@"""money"": 100", Bank)))
		{
			var log = new List<string>();
			var offers = OpenBank(server, log);
			offers[0].BuyBtnClick();
			StorePays("gold_1");
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("bit.dtr2")));
			// With the payment raised, act.gpp2 sits between bit.dst2 and bit.dtr2, and bit.dtr2's
			// log line carries Success.
			Assert.Equal(new[] { "bit.dbw", "bit.dst2", "act.gpp2", "bit.dtr2" }, Purchase(server));
			Assert.Contains(log, l => l.Contains("bit.dtr2") && l.Contains("\"sts\":" + TransactionResult.Success));
			Assert.True(GameRun.RunUntil(() => !Ngui.gui.Waiting.Visible));

			// Gold changes only through the server's pushes: pmn.suc names the bought sku and
			// usr.mny sets 550, which the client's Money then shows.
			server.Push("pmn.suc", new System.Text.Json.Nodes.JsonObject { ["pmn"] = new System.Text.Json.Nodes.JsonArray(new System.Text.Json.Nodes.JsonObject { ["pid"] = "gold_1" }) });
			server.Push("usr.mny", new System.Text.Json.Nodes.JsonObject { ["mny"] = 550 });
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.Money == 550));
		}
	}

	[Fact]
	public void APackageOfferIsListedWithTheOthers()
	{
		// The first offer's tid becomes 3, and both offers are still expected, in the same order.
		using (var server = GameRun.StartInCity(GameRun.State().Replace(@"""money"": 100", Bank.Replace(@"""tid"": 2", @"""tid"": 3"))))
		{
			var offers = OpenBank(server, new List<string>());
			Assert.Equal(new[] { 11, 12 }, offers.Select(o => o.ProposalId));
		}
	}

	[Fact]
	public void SecondBuyTapWhileProcessingIsIgnoredAndRefreshWaitsItsTime()
	{
		using (var server = GameRun.StartInCity(GameRun.State().Replace(@"""money"": 100", Bank)))
		{
			var offers = OpenBank(server, new List<string>());
			offers[0].BuyBtnClick();
			// The second tap comes while the first purchase is still running.
			offers[1].BuyBtnClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("bit.dtr2")));
			GameRun.Wait();
			// The sequence equals a single unpaid purchase, so the second tap sent no second
			// bit.dbw.
			Assert.Equal(new[] { "bit.dbw", "bit.dst2", "bit.dtr2" }, Purchase(server));

			var refresh = GameRun.Find<BankRefreshOffersControl>();
			Assert.True(refresh.CanRefresh);
			// A first refresh is allowed, sends act.rfp, and then CanRefresh turns false; the list
			// still holds two offers.
			refresh.OnRefreshClicked();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.rfp")));
			Assert.False(GameRun.Find<BankRefreshOffersControl>().CanRefresh);
			Assert.Equal(2, GameRun.Panel<BankPanel>().GetChilds<BankOffer>(true).Count());
		}
	}

	[Fact]
	public void VipPanelShowsTheLevelTimeLeftAndBonuses()
	{
		// VIP id 1 with 150 points and t 5400 seconds (1.5 hours), so the caption reads "Active 1h
		// ..."; a hero entry is added after lrr.
		using (var server = GameRun.StartInCity(GameRun.State(@"""vip"": {""id"": 1, ""p"": 150, ""sid"": 2, ""t"": 5400}")
			.Replace(@"""lrr"": []", @"""lrr"": [], ""her"": {""n"": ""Bjorn"", ""l"": 1, ""tid"": 1, ""arm"": [], ""skl"": []}")))
		{
			Ngui.gui.UpPanel.OpenVipStatusPanel();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<VipAccountPanel>() != null));
			var status = GameRun.Find<VipStatusBlock>();
			Assert.True(status.IsActive);
			Assert.Equal(string.Format(Language.Vip_Dialog.BonusesOfNLevel, 1), status.BonusCaptionText);
			// A short wait lets the time caption fill before it is read.
			GameRun.Wait(0.2);
			Assert.StartsWith(Language.Vip_Dialog.Active + " 1h ", status.VipCaptionText);
			Assert.Equal(2, status.GetChilds<VipDetailCharacteristicItemTile>(true).Count());
			var levels = GameRun.Find<VipLevelsBlock>();
			Assert.Equal("1", levels.ThumbText);
			// "150/300": the current points over the points the state's level shows next.
			Assert.Equal("150/300", levels.PointsValueText);

			status.OnActivateClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<VipItem>() != null && !PanelManager.Instance.IsPanelOpening));
			GameRun.Find<VipItem>().BuyAndUse();
			// After buy and use, remaining time passes 86400 seconds (one day) and money falls
			// from the state's 100 to 50. The item bought is the one the activate button opened.
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.VipStatusData.RemainingTime > 86400 && CoreBase.Game.User.Money == 50));
			Assert.Contains("act.itbu", server.Received);
		}
	}

	[Fact]
	public void VipPointsBoughtRaiseTheLevel()
	{
		using (var server = GameRun.StartInCity(GameRun.State(@"""vip"": {""id"": 1, ""p"": 150, ""sid"": 2, ""t"": 5400}")
			.Replace(@"""lrr"": []", @"""lrr"": [], ""her"": {""n"": ""Bjorn"", ""l"": 1, ""tid"": 1, ""arm"": [], ""skl"": []}")))
		{
			Ngui.gui.UpPanel.OpenVipStatusPanel();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<VipAccountPanel>() != null && GameRun.Find<VipLevelsBlock>() != null && !PanelManager.Instance.IsPanelOpening));
			GameRun.Find<VipLevelsBlock>().OnPointsClick();
			VipItem points = null;
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && (points = GameRun.Find<VipItem>()) != null && points.Item != null));
			// Item 63 is the points item that the points button opens.
			Assert.Equal(63, points.Item.Id);
			points.MassiveBuyAndUse(null);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<MassiveApplyContent>() != null && !PanelManager.Instance.IsPanelOpening));
			GameRun.Find<MassiveApplyContent>().BuyAndUseButtonClick();
			// 150 points plus 200 gives 350. Money goes from 100 to 80, and the level id becomes
			// 2.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.itbu") && CoreBase.Game.User.VipPoints == 350 && CoreBase.Game.User.Money == 80));
			Assert.Equal(2, CoreBase.Game.User.VipStatusData.Id);

			PanelManager.Back();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<VipAccountPanel>() != null && !PanelManager.Instance.IsPanelOpening));
			// After Back the reopened levels block shows the new level's target: 350 of 1,200.
			Assert.Equal("350/1,200", GameRun.Find<VipLevelsBlock>().PointsValueText);
			Assert.Equal("2", GameRun.Find<VipLevelsBlock>().ThumbText);

			GameRun.Find<VipLevelsBlock>().OnBonusClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<VipAccountInfoPanel>() != null && !PanelManager.Instance.IsPanelOpening && GameRun.Find<VipMoreInfoTile>() != null));
			var tiles = GameRun.Panel<VipAccountInfoPanel>().GetChilds<VipMoreInfoTile>(true).ToList();
			Assert.Equal(15, tiles.Count);
			// The third tile names the shortfall: 1200 - 350 = 850 points.
			Assert.Equal(string.Format(Language.Vip_Bonuses_Screen.NotEnoughVipPoints, "850"), tiles[2].NotEnoughtPointsText);
		}
	}
}
