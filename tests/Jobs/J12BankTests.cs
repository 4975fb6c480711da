using System.Collections.Generic;
using System.Linq;
using ServerStandIn;
using Xunit;

// J12: the bank (offers, the purchase through the billing stand-in) and VIP.
[Collection("Engine")]
public class J12BankTests
{
	private const string Offers = @"""money"": 50, ""events"": [
		{""e"": ""prd.add"", ""bnk"": [{""pid"": ""p1"", ""pkk"": ""gold_1"", ""p"": ""4.99""}, {""pid"": ""p2"", ""pkk"": ""gold_2"", ""p"": ""0.99""}]},
		{""e"": ""bnk.add"", ""bnk"": [{""ppi"": 11, ""pid"": ""p1"", ""tid"": 2, ""m"": 500, ""prs"": [], ""ds"": 0, ""de"": 3600},
			{""ppi"": 12, ""pid"": ""p2"", ""tid"": 7, ""m"": 100, ""prs"": []}]}]";

	private static List<string> Recorded(GameServer server)
	{
		var lines = new List<string>();
		server.Log += line => { lock (lines) lines.Add(line); };
		return lines;
	}

	[Fact]
	public void BankListsOffersAndAnUnpaidPurchaseChangesNothing()
	{
		using (var server = GameRun.StartInCity(GameRun.State().Replace(@"""money"": 100", Offers)))
		{
			var log = Recorded(server);
			PanelManager.OpenBankWithoutTrigger();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<BankPanel>() != null));
			var offers = GameRun.Panel<BankPanel>().GetChilds<BankOffer>(true).ToList();
			Assert.Equal(new[] { 11, 12 }, offers.Select(o => o.ProposalId));
			offers.ForEach(o => o.Initialize());
			Assert.Equal(new[] { "4.99USD", "0.99USD" }, offers.Select(o => o.PriceText));

			offers[0].BuyBtnClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("bit.dtr2")));
			GameRun.Wait();
			Assert.Equal(new[] { "bit.dbw", "bit.dst2", "bit.dtr2" }, server.Received.SkipWhile(e => e != "bit.dbw").Where(e => e.StartsWith("bit.") || e.StartsWith("act.gpp")));
			Assert.Contains(log, l => l.Contains("bit.dtr2") && l.Contains("\"sts\":" + TransactionResult.Canceled));
			Assert.False(Ngui.gui.Waiting.Visible);
			Assert.NotNull(GameRun.Panel<BankPanel>());
			Assert.Equal(50, CoreBase.Game.User.Money);
		}
	}
}
