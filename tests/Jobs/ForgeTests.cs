using System.Linq;
using Braredex.Vikings.Server.API.Dictionary;
using Xunit;

// The forge (craft an armor from materials, the queue, the storage).
[Collection("Engine")]
public class ForgeTests
{
	// The dictionary's armor 1 (a body armor) takes two of material 1 (iron) and 100 of resource 8.
	private static string State(int iron, string extra = "")
	{
		return GameRun.State(@"""materials"": [{""mid"": 1, ""cls"": [{""cid"": 1, ""c"": " + iron + @"}]}]" + extra).Replace(
			@"""rss"": [], ""bld"": [{""bkk"": ""b1"", ""bid"": 1, ""l"": 1, ""pid"": 1}]",
			@"""rss"": [{""rid"": 8, ""v"": 500, ""g"": 0, ""c"": 1000, ""t"": 0, ""s"": 0}], ""bld"": [{""bkk"": ""b1"", ""bid"": 1, ""l"": 1, ""pid"": 1}, {""bkk"": ""b2"", ""bid"": 8, ""l"": 1, ""pid"": 2}], ""her"": {""n"": ""Bjorn"", ""l"": 3, ""arm"": [], ""skl"": []}");
	}

	/// <summary>The panel is open and done opening (until then the panel manager opens no other).</summary>
	private static bool Opened<T>() where T : DynamicPanel
	{
		return GameRun.RunUntil(() => GameRun.Panel<T>() != null && !PanelManager.Instance.IsPanelOpening);
	}

	/// <summary>Taps the forge's tab: Info, Materials, Items, Storage, then Storage's Materials (4) and Items (5).</summary>
	private static void Tab(int index)
	{
		GameRun.Panel<BuildingPanel>().GetChilds<TabButton>(true).ToList()[index].Click();
	}

	/// <summary>The forge's Storage tab, its Items: an armor is shown.</summary>
	private static void StorageArmors()
	{
		Tab(3);
		Assert.True(GameRun.RunUntil(() => GameRun.Panel<BuildingPanel>().GetChilds<TabButton>(true).Count() == 6));
		Tab(5);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<JewelryArmorItem>() != null));
	}

	/// <summary>The forge's Items tab, body armors: the armor's tile, opened.</summary>
	private static InformationBlock OpenArmorTile()
	{
		PanelManager.OpenCraft();
		Assert.True(Opened<BuildingPanel>());
		return ArmorTile(ProtectionType.Armor);
	}

	/// <summary>The open forge's Items tab, the armors of the kind: the armor's tile, opened.</summary>
	private static InformationBlock ArmorTile(ProtectionType kind)
	{
		Tab(2);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<CraftContent>() != null));
		GameRun.Find<CraftContent>().Back(); // to the kinds, from those of a visit before
		GameRun.Find<CraftContent>().SelectTab(kind, ArmorCategory.Player);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<CraftArmorItem>() != null));
		GameRun.Find<CraftArmorItem>().Create();
		return GameRun.Find<InformationBlock>();
	}

	[Fact]
	public void ForgeCraftsAnArmorFromMaterialsIntoTheStorage()
	{
		using (var server = GameRun.StartInCity(State(2, @", ""crafts"": [{""ckk"": ""k0"", ""aid"": 1, ""s"": 2, ""end"": 1}]")))
		{
			var tile = OpenArmorTile();
			Assert.True(GameRun.Find<CraftArmorItem>().AllMaterialsEnabled);
			tile.Click();
			Assert.True(Opened<CraftArmorPanel>());
			GameRun.Find<CraftArmorImproveBlock>().ImproveClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.crs") && GameRun.Find<CraftProgressLayer>() != null));
			Assert.Equal(0, CoreBase.Game.User.Materials[1].Classes[MaterialClassType.Simple]);

			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.CraftQueue.Count == 0 && CoreBase.Game.User.Armor.Count == 2));
			PanelManager.Back();
			Assert.True(Opened<BuildingPanel>());
			StorageArmors();

			// A crafted armor put on the hero from the storage; the other one stays stored.
			GameRun.Find<JewelryArmorItem>().Click();
			Assert.True(Opened<ArmorDetailsPanel>());
			GameRun.Find<StorehouseArmorButtonsBlock>().EquipClick();
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.CurrentCity.Hero.Armors.List.Count == 1 && CoreBase.Game.User.Armor.Count == 1));
			PanelManager.Back();
			Assert.True(Opened<BuildingPanel>());
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<BuildingPanel>().GetChilds<JewelryArmorItem>(true).Count(i => !i.IsEquipped) == 1));

			// The Materials tab left for Items after a material is chosen (its block cleared); there the helmet, a
			// second kind, is crafted for its resources alone.
			Tab(1);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<MaterialTile>() != null));
			GameRun.Find<MaterialTile>().MaterialClick();
			ArmorTile(ProtectionType.Helmet).Click();
			Assert.True(Opened<CraftArmorPanel>());
			GameRun.Find<CraftArmorImproveBlock>().ImproveClick();
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.CraftQueue.Values.Any(c => c.Id == 2)));

			// The workshop, none built: the alert names the main city's.
			PanelManager.OpenJewelry();
			Assert.True(Opened<AlertDialog>());
		}
	}

	[Fact]
	public void AnArmorWithMaterialsShortShowsWhatIsMissingAndSendsNothing()
	{
		using (var server = GameRun.StartInCity(State(1)))
		{
			var tile = OpenArmorTile();
			Assert.False(GameRun.Find<CraftArmorItem>().AllMaterialsEnabled);
			tile.Click();
			Assert.True(Opened<CraftArmorPanel>());
			GameRun.Find<CraftArmorImproveBlock>().ImproveClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<MaterialInfoPanel>() != null));
			GameRun.Wait(0.5);
			Assert.DoesNotContain("act.crs", server.Received);
		}
	}

	[Fact]
	public void FourMaterialsCombineIntoOneOfTheClassAbove()
	{
		using (var server = GameRun.StartInCity(State(0).Replace(@"""cid"": 1, ""c"": 0", @"""cid"": 2, ""c"": 4")))
		{
			PanelManager.OpenCraft();
			Assert.True(Opened<BuildingPanel>());
			Tab(1);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<MaterialTile>() != null));
			GameRun.Find<MaterialTile>().MaterialClick();
			GameRun.Find<CombinationBlock>().CombineClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<BuildingPanel>().GetChilds<MaterialTileContent>(true).Any(t => t.ClassType == MaterialClassType.Unusual)));
			Assert.Equal(0, CoreBase.Game.User.Materials[1].Classes[MaterialClassType.Usual]);
		}
	}

	[Fact]
	public void CreatingWhileTheQueueIsBusyOffersItsSpeedUpInstead()
	{
		using (var server = GameRun.StartInCity(State(2, @", ""crafts"": [{""ckk"": ""k1"", ""aid"": 1, ""s"": 3600, ""end"": 4102444800}]")))
		{
			OpenArmorTile().Click();
			Assert.True(Opened<CraftArmorPanel>());
			GameRun.Find<CraftArmorImproveBlock>().ImproveClick();
			Assert.True(Opened<AlertDialog>());
			GameRun.Find<AlertContentElements>().YesClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<CraftSpeedupPanel>() != null));
			GameRun.Wait(0.5);
			Assert.DoesNotContain("act.crs", server.Received);

			// Back on the armor, its craft cancelled: the queue is empty and the progress gone.
			PanelManager.Back();
			Assert.True(Opened<CraftArmorPanel>());
			GameRun.Find<CraftProgressLayer>().CancelClick();
			Assert.True(Opened<AlertDialog>());
			GameRun.Find<AlertContentElements>().YesClick();
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.CraftQueue.Count == 0 && GameRun.Find<CraftProgressLayer>() == null));
		}
	}

	[Fact]
	public void ACraftCancelledWhileItsKindIsClosedShowsNoProgressWhenItOpens()
	{
		using (var server = GameRun.StartInCity(State(2, @", ""crafts"": [{""ckk"": ""k2"", ""aid"": 1, ""s"": 3600, ""end"": 4102444800}]")))
		{
			PanelManager.OpenCraft();
			Assert.True(Opened<BuildingPanel>());
			Tab(2);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CraftContent>() != null));
			GameRun.Find<CraftContent>().Back(); // to the kinds, from those of a visit before
			// the craft's kind, body armors, opens with its progress; closed, the craft is cancelled
			var armors = GameRun.Panel<BuildingPanel>().GetChilds<CraftItemsCategory>(true).Single(c => c.CategoryType == ProtectionType.Armor);
			Assert.True(GameRun.RunUntil(() => armors.ProgressEnabled));
			armors.Click();
			Assert.False(armors.ProgressEnabled);
			CoreBase.Server.Craft.CancelCraft(CoreBase.Game.User.CurrentCityId, "k2");
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.CraftQueue.Count == 0));
			armors.Click();
			Assert.False(armors.ProgressEnabled);
		}
	}

	[Fact]
	public void DisassemblingAnArmorAsksFirstThenSends()
	{
		using (var server = GameRun.StartInCity(State(0, @", ""armor"": [{""akk"": 7, ""aid"": 1, ""qid"": 1, ""jwr"": []}]")
			.Replace(@"""arm"": []", @"""arm"": [{""akk"": 9, ""aid"": 1, ""qid"": 1, ""sid"": 1, ""uid"": ""u9"", ""jwr"": []}]")))
		{
			PanelManager.OpenCraft();
			Assert.True(Opened<BuildingPanel>());
			StorageArmors();
			GameRun.Panel<BuildingPanel>().GetChilds<JewelryArmorItem>(true).Single(i => !i.IsEquipped).Click();
			Assert.True(Opened<ArmorDetailsPanel>());
			GameRun.Find<StorehouseArmorButtonsBlock>().DestroyClick();
			Assert.True(Opened<DisassembleItemDialog>());
			Assert.DoesNotContain("act.arr", server.Received);

			GameRun.Find<DisassembleitemControl>().YesClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.arr") && CoreBase.Game.User.Armor.Count == 0));

			// The hero's worn armor, disassembled from the storage: it leaves the hero and the list.
			Assert.True(Opened<BuildingPanel>());
			GameRun.Find<JewelryArmorItem>().Click();
			Assert.True(Opened<ArmorDetailsPanel>());
			GameRun.Find<StorehouseArmorButtonsBlock>().DestroyClick();
			Assert.True(Opened<DisassembleItemDialog>());
			GameRun.Find<DisassembleitemControl>().YesClick();
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.CurrentCity.Hero.Armors.List.Count == 0 && GameRun.Find<JewelryArmorItem>() == null));
		}
	}

	[Fact]
	public void FourJewelsCombineIntoOneOfTheClassAbove()
	{
		using (var server = GameRun.StartInCity(State(0, @", ""jewels"": [{""jid"": 1, ""cls"": [{""cid"": 1, ""c"": 4}]}],
			""jewelCrafts"": [{""jkk"": ""j1"", ""tid"": 1, ""qid"": 2, ""s"": 3600, ""end"": 4102444800}]")
			.Replace(@"""rss"": [{", @"""rss"": [{""rid"": 16, ""v"": 500, ""g"": 0, ""c"": 1000, ""t"": 0, ""s"": 0}, {")
			.Replace(@"""pid"": 2}]", @"""pid"": 2}, {""bkk"": ""b3"", ""bid"": 19, ""l"": 1, ""pid"": 3}]")))
		{
			PanelManager.OpenJewelry();
			Assert.True(Opened<BuildingPanel>());
			Tab(1);
			// A combining under way, cancelled: its progress goes.
			Assert.True(GameRun.RunUntil(() => GameRun.Find<JewelryCombinationLayer>() != null));
			GameRun.Find<JewelryCombinationLayer>().CancelClick();
			Assert.True(Opened<AlertDialog>());
			GameRun.Find<AlertContentElements>().YesClick();
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.JewelCraftQueue.Count == 0 && GameRun.Find<JewelryCombinationLayer>() == null));

			// Four simple jewels chosen and combined: after its 2 s the usual jewel is shown as the result.
			Assert.True(GameRun.RunUntil(() => GameRun.Find<JewelryElement>() != null));
			GameRun.Find<JewelryElement>().MaterialClick();
			var content = GameRun.Find<JewelryCombintionContent>();
			Assert.Equal(JewelryCombinationInfoBlock.InfoState.ReadyToCombine, content.InfoBlock.CurrentState);
			content.CombinationBlock.CombineClick();
			Assert.True(GameRun.RunUntil(() => content.InfoBlock.CurrentState == JewelryCombinationInfoBlock.InfoState.Result));
			Assert.Equal(1, CoreBase.Game.User.Jewels[1].Classes[MaterialClassType.Usual]);
		}
	}

	[Fact]
	public void AJewelInsertedIntoAStoredArmorShowsInItsSlot()
	{
		using (var server = GameRun.StartInCity(State(0, @", ""armor"": [{""akk"": 7, ""aid"": 1, ""qid"": 1, ""jwr"": []}],
			""jewels"": [{""jid"": 1, ""cls"": [{""cid"": 1, ""c"": 1}]}], ""items"": [{""iid"": 47, ""c"": 1}]")
			.Replace(@"""arm"": []", @"""arm"": [{""akk"": 9, ""aid"": 1, ""qid"": 1, ""sid"": 1, ""uid"": ""u9"", ""jwr"": []}]")))
		{
			PanelManager.OpenCraft();
			Assert.True(Opened<BuildingPanel>());
			StorageArmors();
			GameRun.Panel<BuildingPanel>().GetChilds<JewelryArmorItem>(true).Single(i => !i.IsEquipped).Click();
			Assert.True(Opened<ArmorDetailsPanel>());
			GameRun.Find<ArmorJewelTile>().InfoClick();
			Assert.True(Opened<InsertJewelPanel>());
			Assert.True(GameRun.RunUntil(() => GameRun.Find<InsertJewerlyContent>() != null));
			GameRun.Find<InsertJewerlyContent>().Create();
			GameRun.Find<JewelryElement>().MaterialClick();
			Assert.True(Opened<Dialogs.JewelryInformationDialog>());
			GameRun.Find<JewleryInsertButtons>().RedBtnClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.inj") && CoreBase.Game.User.Armor[7].Jewels.Count == 1));
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<ArmorDetailsPanel>() != null && !GameRun.Find<ArmorJewelTile>().IsEmpty));

			// Taken out again for the extraction item held: the slot is empty, the jewel back in store.
			GameRun.Find<ArmorJewelTile>().InfoClick();
			Assert.True(Opened<Dialogs.JewelryInformationDialog>());
			GameRun.Find<JewleryExtractButtons>().RedBtnClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ShopItem>() != null));
			GameRun.Find<ShopItem>().Use();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<ArmorDetailsPanel>() != null && GameRun.Find<ArmorJewelTile>().IsEmpty));
			Assert.Equal(1, CoreBase.Game.User.Jewels[1].Classes[MaterialClassType.Simple]);

			// Then set into the hero's worn armor: it shows in that armor's slot.
			PanelManager.Back();
			Assert.True(Opened<BuildingPanel>());
			GameRun.Panel<BuildingPanel>().GetChilds<JewelryArmorItem>(true).Single(i => i.IsEquipped).Click();
			Assert.True(Opened<ArmorDetailsPanel>());
			GameRun.Find<ArmorJewelTile>().InfoClick();
			Assert.True(Opened<InsertJewelPanel>());
			Assert.True(GameRun.RunUntil(() => GameRun.Find<InsertJewerlyContent>() != null));
			GameRun.Find<InsertJewerlyContent>().Create();
			GameRun.Find<JewelryElement>().MaterialClick();
			Assert.True(Opened<Dialogs.JewelryInformationDialog>());
			GameRun.Find<JewleryInsertButtons>().RedBtnClick();
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.CurrentCity.Hero.Armors.List[0].Jewels.Count == 1));
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<ArmorDetailsPanel>() != null && !GameRun.Find<ArmorJewelTile>().IsEmpty));
		}
	}
}
