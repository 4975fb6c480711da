/*
 * Drives the item shop, the boost panel and the city skin shops through the UI against a server
 * started from `GameRun.State` plus extra members. `Tabs` taps a shop tab and a group tab by their
 * position in the panel, and `Tile` finds a visible item tile by item id. Each test waits with
 * `RunUntil` for a command name in the server's Received list and for values in the client's
 * model: Money, Items, Boosts or the city's BoostSkin. The gold checks start from the base state's
 * money of 100: a 30-gold boost leaves 70 and a bought skin leaves 50.
 */
using System.Linq;
using Braredex.Vikings.Server.API.Dictionary;
using Xunit;

// The item shop (buy, use), boosts, city skins and the not-enough-money path.
[Collection("Engine")]
public class ItemsTests
{
	// Item 11: 10000 wood (Useful, 20 gold); item 12: wood production boost (Premium, 30 gold, 1 day).
	private const string Items = @"""items"": [{""iid"": 11, ""c"": 2}], ""boostItems"": {""12"": 73}";

	/// <summary>Taps the shop's tabs: Store (0) or My Items (1), then the group (Premium 0, Useful 1...).</summary>
	private static void Tabs(int shopTab, int groupTab)
	{
		// Tabs are taken in child order, with the two shop tabs first and group tabs from index 2:
		// Tabs(1, 0) taps index 1, then index 2.
		var tabs = GameRun.Panel<ItemShopPanel>().GetChilds<TabButton>(true).ToList();
		tabs[shopTab].Click();
		tabs[2 + groupTab].Click();
	}

	private static T Tile<T>(int itemId) where T : BaseItem
	{
		// Tiles are searched among inactive children too, so only visible ones count; null when
		// none matches, which RunUntil keeps polling.
		return GameRun.Panel<ItemShopPanel>().GetChilds<T>(true).FirstOrDefault(i => i.Visible && i.Item != null && i.Item.Id == itemId);
	}

	[Fact]
	public void ShopShowsItemsByTabUsesOneAndBuysAndActivatesABoost()
	{
		using (var server = GameRun.StartInCity(GameRun.State(Items)))
		{
			PanelManager.OpenItemShop();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<ItemShopPanel>() != null && !PanelManager.Instance.IsPanelOpening));
			Tabs(1, 1);
			Assert.True(GameRun.RunUntil(() => Tile<InventoryItem>(11) != null));
			// 2 is item 11's count from Items.
			Assert.Equal(2, Tile<InventoryItem>(11).Count);

			Tile<InventoryItem>(11).Use();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.itu")));
			// Using one item lowers the count to 1 in both the model and the tile, and no command
			// is left pending.
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.Items[11].Count == 1 && Tile<InventoryItem>(11).Count == 1 && !Server.BasePlugin.IsWaitCommand));
			// The city's wood becomes 10000, item 11's amount.
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.CurrentCity.Resources.ContainsKey(ResourceType.Wood)
				&& (long)CoreBase.Game.User.CurrentCity.Resources[ResourceType.Wood].Value == 10000));

			Tabs(0, 0);
			Assert.True(GameRun.RunUntil(() => Tile<ShopItem>(12) != null));
			Assert.Equal("30", Tile<ShopItem>(12).Price);
			Tile<ShopItem>(12).Buy();
			// Buying item 12 at 30 takes the gold from 100 to 70 and adds the item to My Items.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.itb") && CoreBase.Game.User.Money == 70 && CoreBase.Game.User.Items.ContainsKey(12) && !Server.BasePlugin.IsWaitCommand));

			Tabs(1, 0);
			Assert.True(GameRun.RunUntil(() => Tile<InventoryItem>(12) != null));
			Tile<InventoryItem>(12).Use();
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.Boosts.ContainsKey(BoostType.WoodProduction)));

			PanelManager.OpenBoostPanel();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<BoostItem>() != null && GameRun.Find<BoostItem>().IsActive));
			// The boost lasts a day, so its time reads either a full day or just under one once a
			// second has passed.
			Assert.Matches(@"^(1d 00:00:00|23:59:\d\d)$", GameRun.Find<BoostItem>().ActiveBoostRemainingTime);
		}
	}

	[Fact]
	public void ASecondBoostOfTheSameKindAsksBeforeItReplacesTheRunningOne()
	{
		// Boost 73 from item 12 is already running, and one more item 12 is held.
		string state = GameRun.State(@"""items"": [{""iid"": 12, ""c"": 1}], ""boostItems"": {""12"": 73},
			""boosts"": [{""bid"": 73, ""iid"": 12, ""v"": 25, ""s"": 86400, ""end"": 4102444800}]");
		using (var server = GameRun.StartInCity(state))
		{
			PanelManager.OpenItemShop();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<ItemShopPanel>() != null && !PanelManager.Instance.IsPanelOpening));
			Tabs(1, 0);
			Assert.True(GameRun.RunUntil(() => Tile<InventoryItem>(12) != null));
			Tile<InventoryItem>(12).Use();
			// The dialog is matched by its type name, and its content's YesClick is invoked by
			// reflection, so renaming either breaks this test only when it runs.
			Assert.True(GameRun.RunUntil(() => PanelManager.Instance.ActivePanel.GetType().Name == "ActivateBoostDialog" && !PanelManager.Instance.IsPanelOpening));
			GameRun.Wait(0.5);
			// While the question is open, nothing has been sent.
			Assert.DoesNotContain("act.itu", server.Received);

			var yes = PanelManager.Instance.ActivePanel.GetChilds<DynamicControl>(true).First(c => c.GetType().Name == "ActivateBoostContent");
			yes.GetType().GetMethod("YesClick").Invoke(yes, null);
			// After Yes the item is used up and act.itu reaches the server.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.itu") && !CoreBase.Game.User.Items.ContainsKey(12) && !Server.BasePlugin.IsWaitCommand));
		}
	}

	[Fact]
	public void ABoostBoughtFromTheBoostPanelsShopRuns()
	{
		using (var server = GameRun.StartInCity(GameRun.State(Items)))
		{
			PanelManager.OpenBoostPanel();
			BoostItem wood = null;
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening
				&& (wood = GameRun.Panel<BoostPanel>()?.GetChilds<BoostItem>(true).FirstOrDefault(b => b.Name == Language.Boosts.BoostsName[(int)BoostType.WoodProduction].Value)) != null));
			Assert.False(wood.IsActive);
			wood.OpenItemShop();
			BuyableItem item = null;
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && GameRun.Panel<BoostShopPanel>() != null
				&& (item = GameRun.Panel<BoostShopPanel>().GetChilds<BuyableItem>(true).FirstOrDefault(i => i.Item != null && i.Item.Id == 12)) != null));
			item.BuyAndUse();
			// act.itbu buys and runs the boost in one command, leaving 70 gold.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.itbu") && CoreBase.Game.User.Boosts.ContainsKey(BoostType.WoodProduction) && CoreBase.Game.User.Money == 70));
			PanelManager.Back();
			// Back returns to the boost panel, where the same row now shows as active.
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && GameRun.Panel<BoostPanel>()?.GetChilds<BoostItem>(true).Single(b => b.Name == wood.Name).IsActive == true));
		}
	}

	[Fact]
	public void ARunningBoostEndsOnItsTime()
	{
		// The boost ends 4 seconds after the start.
		long end = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 4;
		using (var server = GameRun.StartInCity(GameRun.State(@"""boosts"": [{""bid"": 73, ""iid"": 12, ""v"": 25, ""s"": 86400, ""end"": " + end + "}]")))
		{
			PanelManager.OpenBoostPanel();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<BoostItem>() != null && GameRun.Find<BoostItem>().IsActive));
			// 15 is passed as RunUntil's limit so the wait outlasts the boost's 4 seconds.
			Assert.True(GameRun.RunUntil(() => !CoreBase.Game.User.Boosts.ContainsKey(BoostType.WoodProduction) && !GameRun.Find<BoostItem>().IsActive, 15));
		}
	}

	[Fact]
	public void BuyingWithTooLittleGoldOffersTheBankAndSendsNothing()
	{
		// 10 gold is less than the boost's price of 30.
		using (var server = GameRun.StartInCity(GameRun.State().Replace(@"""money"": 100", @"""money"": 10")))
		{
			PanelManager.OpenItemShop();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<ItemShopPanel>() != null && !PanelManager.Instance.IsPanelOpening));
			Tabs(0, 0);
			Assert.True(GameRun.RunUntil(() => Tile<ShopItem>(12) != null));
			Tile<ShopItem>(12).Buy();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<AlertContentElements>() != null && !PanelManager.Instance.IsPanelOpening));
			// The alert's text is read from the active panel's data.
			Assert.Equal(Language.Message.ImpossibleToPerformActionNotEnoughGoldGoToBankToBuyGold, PanelManager.Instance.ActivePanel.Data.Get<string>("text"));
			GameRun.Wait(0.5);
			Assert.DoesNotContain("act.itb", server.Received);

			GameRun.Find<AlertContentElements>().YesClick();
			// Yes opens the bank, which asks the server for bit.ddt; the gold stays at 10.
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<BankPanel>() != null && server.Received.Contains("bit.ddt")));
			Assert.Equal(10, CoreBase.Game.User.Money);
		}
	}

	[Fact]
	public void AnotherCitySkinAsksBeforeItReplacesTheActiveOne()
	{
		// Item 14: the city skin 2 for a day; the city wears skin 1.
		using (var server = GameRun.StartInCity(GameRun.State(@"""items"": [{""iid"": 14, ""c"": 1}]")))
		{
			// The pushed skin makes the city wear skin 1 before item 14 is used.
			server.Push("skn.add", new System.Text.Json.Nodes.JsonObject { ["cid"] = 1,
				["skn"] = new System.Text.Json.Nodes.JsonObject { ["sid"] = 1, ["t"] = 3600, ["s"] = 86400 } });
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.CurrentCity.BoostSkin != null));
			PanelManager.OpenItemShop();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<ItemShopPanel>() != null && !PanelManager.Instance.IsPanelOpening));
			Tabs(1, 0);
			Assert.True(GameRun.RunUntil(() => Tile<InventoryItem>(14) != null));
			Tile<InventoryItem>(14).Use();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<HasAlreadyActivatedCitySkinControl>() != null && !PanelManager.Instance.IsPanelOpening));
			GameRun.Wait(0.5);
			Assert.DoesNotContain("act.itu", server.Received);

			GameRun.Find<HasAlreadyActivatedCitySkinControl>().YesClick();
			// After Yes the item is used and the city wears skin 2.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.itu") && CoreBase.Game.User.CurrentCity.BoostSkin.Skin.Id == 2));
		}
	}

	[Fact]
	public void BuyingACitySkinInTheSkinShopPutsItOn()
	{
		using (var server = GameRun.StartInCity(GameRun.State()))
		{
			// Opened directly with empty panel data, without going through the profile.
			PanelManager.Instance.OpenPanel(typeof(CityBoostShopPanel), new PanelData(), -1f);
			BuyableItem skin = null;
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening
				&& (skin = GameRun.Panel<CityBoostShopPanel>().GetChilds<BuyableItem>(true).FirstOrDefault(i => i.Item != null && i.Item.Id == 14)) != null));
			skin.BuyAndUse();
			// Buying and using the skin takes the gold from 100 to 50 and puts skin 2 on the city.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.itbu") && CoreBase.Game.User.Money == 50
				&& CoreBase.Game.User.CurrentCity.BoostSkin != null && CoreBase.Game.User.CurrentCity.BoostSkin.Skin.Id == 2));
		}
	}

	[Fact]
	public void AHeldSkinPutOnFromTheProfilesSkinShop()
	{
		// One statistics entry with count 0 per distinct StatisticType value; Distinct drops enum
		// names that share a number.
		string stt = string.Join(", ", System.Enum.GetValues(typeof(Braredex.Vikings.Server.API.StatisticType)).Cast<int>().Distinct().Select(sid => @"{""sid"": " + sid + @", ""c"": 0}"));
		using (var server = GameRun.StartInCity(GameRun.State(@"""items"": [{""iid"": 14, ""c"": 1}], ""statistics"": [{""uid"": 1, ""stt"": [" + stt + "]}]")
			.Replace(@"""lrr"": []", @"""lrr"": [], ""her"": {""n"": ""Hero"", ""l"": 1, ""x"": 0, ""tid"": 1, ""skl"": [], ""arm"": []}")))
		{
			PanelManager.OpenPlayerProfile();
			TownInfoBlock town = null;
			Assert.True(GameRun.RunUntil(() => (town = GameRun.Find<TownInfoBlock>()) != null && !PanelManager.Instance.IsPanelOpening));
			town.ChangeSkinClick();
			BuyableItem skin = null;
			Assert.True(GameRun.RunUntil(() => !PanelManager.Instance.IsPanelOpening && GameRun.Panel<CityBoostShopPanel>() != null
				&& (skin = GameRun.Panel<CityBoostShopPanel>().GetChilds<BuyableItem>(true).FirstOrDefault(i => i.Item != null && i.Item.Id == 14)) != null));
			// The held item 14 shows in the skin shop with its count of 1.
			Assert.Equal(1, skin.Count);
			skin.Use();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.itu") && !CoreBase.Game.User.Items.ContainsKey(14)
				&& CoreBase.Game.User.CurrentCity.BoostSkin != null && CoreBase.Game.User.CurrentCity.BoostSkin.Skin.Id == 2));
			// The skin came from storage, so no gold was spent.
			Assert.Equal(100, CoreBase.Game.User.Money);
		}
	}
}
