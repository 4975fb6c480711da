/*
 * Exercises the hero's panel, skills, armor, look, name, skill reset and sets, and the level-up
 * screen, through the UI. `State` gives a city with the hero's palace, a stored helmet and one
 * item. `Start` closes anything left by an earlier game, starts the server and opens the hero
 * panel. It also records every "recv " log line into `_sent`, so `Sent` can return the exact JSON
 * a UI action produced. xUnit makes a new class instance per test, so each test starts with an
 * empty queue. Most checks pair a command's recorded text with a value read back from the client's
 * model through `Hero`.
 */
using System.Linq;
using Braredex.Vikings.Server.API.Dictionary;
using ServerStandIn;
using Xunit;

// The hero.
[Collection("Engine")]
public class HeroTests
{
	/// <summary>Ragnar's city with a castle and the hero's palace; the level-5 hero with 3 free skill points; a helmet
	/// (armor 1, key 7) in storage and a rename item.</summary>
	private static string State()
	{
		// Tests change this state by replacing literal fragments such as "\"l\": 5,", "\"p\": 3",
		// "\"tid\": 1}", "\"skl\": []" and "\"iid\": 8", so these must stay written exactly as
		// here.
		return GameRun.State(@"""armor"": [{""akk"": 7, ""aid"": 2, ""qid"": 1, ""uid"": ""a7""}], ""items"": [{""iid"": 8, ""c"": 1}]")
			.Replace(@"""pid"": 1}]", @"""pid"": 1}, {""bkk"": ""b2"", ""bid"": 16, ""l"": 1, ""pid"": 2}]")
			.Replace(@"""lrr"": []", @"""lrr"": [], ""her"": {""n"": ""Ragnar"", ""l"": 5, ""x"": 1500, ""p"": 3, ""pm"": 0, ""sp"": 5, ""spm"": 10, ""spt"": 0, ""arm"": [], ""skl"": [], ""tid"": 1}");
	}

	/// <summary>
	/// Filled by the Log handler set in Start and read by Sent; a concurrent queue lets entries be
	/// added while Sent enumerates it.
	/// </summary>
	private readonly System.Collections.Concurrent.ConcurrentQueue<string> _sent = new System.Collections.Concurrent.ConcurrentQueue<string>();

	/// <summary>The game in the city of the state (a dialog left by an earlier run closed first), the hero's panel open
	/// on its Hero tab; the commands' texts are kept for Sent.</summary>
	private GameServer Start(string state)
	{
		// `Instance` is null until a game has run once, so there is nothing to close before the
		// first start.
		if (PanelManager.Instance != null)
			PanelManager.CloseAll();
		GameServer server = GameRun.StartInCity(state);
		// Only lines starting with "recv " are kept, with that 5-character prefix cut off: "recv
		// {...}" is stored as "{...}".
		server.Log += line => { if (line.StartsWith("recv ")) _sent.Enqueue(line.Substring(5)); };
		PanelManager.OpenHeroPanel(1);
		// `OpenHeroPanel(1)` shows as a BuildingPanel, which the tests treat as the hero screen
		// they return to.
		Assert.True(Shown<BuildingPanel>());
		return server;
	}

	private string Sent(string command)
	{
		// Matches "e":"command" with no spaces, so the recorded text must be compact JSON. The
		// newest match wins, and no match gives "" so the caller's Assert.Contains fails.
		return _sent.LastOrDefault(t => t.Contains("\"e\":\"" + command + "\"")) ?? "";
	}

	/// <summary>
	/// Read from the client's model rather than the screen, so checks on it show that the server's
	/// answer was applied.
	/// </summary>
	private static Data.HeroData Hero { get { return CoreBase.Game.User.CurrentCity.Hero; } }

	private static bool Shown<T>() where T : DynamicPanel
	{
		return GameRun.RunUntil(() => GameRun.Panel<T>() != null && !PanelManager.Instance.IsPanelOpening);
	}

	/// <summary>Types the name into the rename dialog's input and taps Use.</summary>
	private static void Rename(string name)
	{
		var content = GameRun.Find<RenameHeroContent>();
		// Sets the first input found under the content, inactive ones included, before Use reads
		// it.
		content.Instance.GetComponentsInChildren<UIInputEx>(true).First().value = name;
		content.Use();
	}

	[Fact]
	public void HeroShowsItsFiguresLearnsASkillWearsAndTakesOffArmorChangesItsLookAndIsRenamed()
	{
		using (var server = Start(State()))
		{
			var hero = GameRun.Find<HeroEquipmentBlock>();
			Assert.Equal("Ragnar", hero.NameProperty.GetValue());
			Assert.Equal(5, hero.LevelProperty.GetValue());
			Assert.Equal("1,500", hero.ExpTextProperty.GetValue());
			Assert.Equal("5", hero.PowerTextProperty.GetValue());
			// 3 is the hero's free points from State.
			Assert.Equal(3, hero.FreePointsProperty.GetValue());

			// Skills: the first skill of the tree, improved.
			hero.SkillsClick();
			Assert.True(Shown<HeroSkillsCategoryPanel>());
			GameRun.Find<SkillTreeItem>().Click(1);
			Assert.True(Shown<HeroSkillDetailsPanel>());
			GameRun.Find<HeroSkillImproveBlock>().ImproveClick();
			// One improvement spends one of the 3 free points, leaving 2.
			Assert.True(GameRun.RunUntil(() => Hero.FreePoints == 2));
			Assert.Contains(@"""e"":""act.hru"",""cid"":1,""sid"":1", Sent("act.hru"));
			Assert.Equal(1, Hero.Skills[1]);
			PanelManager.Back();
			// Two Backs close the skill details and then the skill tree.
			PanelManager.Back();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<BuildingPanel>() != null && hero.FreePointsProperty.GetValue() == 2));

			// The helmet slot: the stored helmet, put on.
			Assert.True(hero.WearedHeadBackVisible);
			hero.ShowInventory(CharacterSlotType.Helmet);
			Assert.True(Shown<HeroInventoryPanel>());
			// Tapping the first inventory button opens the armor's action block, where EquipClick
			// acts on the helmet.
			GameRun.Find<CommonButton>().Click();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<StorehouseArmorButtonsBlock>() != null && !PanelManager.Instance.IsPanelOpening));
			GameRun.Find<StorehouseArmorButtonsBlock>().EquipClick();
			// The backdrop hides once the helmet is worn, and the hero screen is back.
			Assert.True(GameRun.RunUntil(() => !hero.WearedHeadBackVisible && GameRun.Panel<BuildingPanel>() != null));
			Assert.Contains(@"""e"":""act.gaa2"",""cid"":1,""akk"":7,""sid"":1", Sent("act.gaa2"));

			// The worn helmet, taken off from the slot.
			hero.ShowInventory(CharacterSlotType.Helmet);
			Assert.True(Shown<HeroInventoryPanel>());
			GameRun.Find<CommonButton>().Click();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<StorehouseArmorButtonsBlock>() != null && !PanelManager.Instance.IsPanelOpening));
			// With the helmet worn, the same button path takes it off, so storage holds one armor
			// again.
			GameRun.Find<StorehouseArmorButtonsBlock>().EquipClick();
			Assert.True(GameRun.RunUntil(() => hero.WearedHeadBackVisible && CoreBase.Game.User.Armor.Count == 1));
			Assert.Contains(@"""e"":""act.gar2"",""cid"":1,""sid"":1", Sent("act.gar2"));
			PanelManager.Back();
			PanelManager.Back();
			Assert.True(Shown<BuildingPanel>());

			// The other sex's look (skin 2 of the dictionary's two), applied.
			hero.ChangeViewClick();
			Assert.True(Shown<ChangeSkinPanel>());
			GameRun.Find<ChangeSkinContent>().SexClick();
			GameRun.Find<ChangeSkinContent>().ApplyClick();
			// SexClick picks the other look, and Apply sends skin 2 and returns to the hero
			// screen.
			Assert.True(GameRun.RunUntil(() => Hero.SkinId == 2 && GameRun.Panel<BuildingPanel>() != null));
			Assert.Contains(@"""e"":""act.hrs"",""cid"":1,""sid"":2,""hid"":2", Sent("act.hrs"));

			// Renamed Bjorn.
			hero.ChangeNameClick();
			Assert.True(Shown<RenameHeroDialog>());
			Rename("Bjorn");
			Assert.True(GameRun.RunUntil(() => hero.NameProperty.GetValue() == "Bjorn"));
			Assert.Contains(@"""e"":""act.hrn"",""cid"":1,""n"":""Bjorn""", Sent("act.hrn"));
		}
	}

	[Fact]
	public void AGameWhoseHeroHasNoSkinStartsAfterOneWhoseHeroHadOne()
	{
		// Two games run in a row: the first hero has skin 1, the second has none, so a 0 here
		// shows the earlier skin was not carried over.
		using (Start(State().Replace(@"""tid"": 1}", @"""tid"": 1, ""sid"": 1}")))
		{
			Assert.Equal(1, Hero.SkinId);
		}
		using (Start(State()))
		{
			Assert.Equal(0, Hero.SkinId);
		}
	}

	[Fact]
	public void ASkillsResetItemFromMyItemsGivesTheSkillPointsBack()
	{
		// The hero has skill 1 at level 2 and item 45 replaces item 8; after the reset the free
		// points go from 3 to 5 (3 plus the skill's 2).
		using (var server = Start(State().Replace(@"""skl"": []", @"""skl"": [{""sid"": 1, ""l"": 2}]").Replace(@"""iid"": 8", @"""iid"": 45")))
		{
			PanelManager.OpenItemShop();
			Assert.True(Shown<ItemShopPanel>());
			var tabs = GameRun.Panel<ItemShopPanel>().GetChilds<TabButton>(true).ToList();
			tabs[1].Click();
			// Index 1 is My Items and index 3 is the second group tab, following the order
			// described in ItemsTests' Tabs helper.
			tabs[3].Click();
			InventoryItem item = null;
			Assert.True(GameRun.RunUntil(() => (item = GameRun.Panel<ItemShopPanel>().GetChilds<InventoryItem>(true).FirstOrDefault(i => i.Visible && i.Item != null && i.Item.Id == 45)) != null));
			item.Use();
			Assert.True(Shown<AlertDialog>());
			GameRun.Find<AlertContentElements>().YesClick();
			// The item is spent, its key removed from the user's items.
			Assert.True(GameRun.RunUntil(() => Hero.FreePoints == 5 && Hero.Skills.Count == 0 && !CoreBase.Game.User.Items.ContainsKey(45)));
			Assert.Contains(@"""e"":""act.hrr"",""cid"":1,""m"":0", Sent("act.hrr"));
		}
	}

	[Fact]
	public void ASetIsSavedRenamedResavedActivatedAndDeletedInTheSetsTab()
	{
		using (var server = Start(State().Replace(@"""iid"": 8", @"""iid"": 46")
			.Replace(@"""tid"": 1}", @"""tid"": 1}, ""sets"": {""p"": 0, ""cs"": 0, ""set"": [{""sid"": 1, ""n"": """"}]}")))
		{
			// The third tab of the hero screen holds the sets.
			GameRun.Panel<BuildingPanel>().GetChilds<TabButton>(true).ToList()[2].Click();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<HeroCreateUnblockSetBlock>() != null));
			GameRun.Find<HeroCreateUnblockSetBlock>().CreateSetBtnClick();
			Assert.True(Shown<CreateChangeHeroSetDialog>());
			GameRun.Find<CreateChangeHeroSetDialogContent>().SetNameInput = "Raid";
			GameRun.Find<CreateChangeHeroSetDialogContent>().CreateBtnClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<HeroSetBlock>() != null && GameRun.Find<HeroSetBlock>().Name == "Raid"));
			Assert.Contains(@"""e"":""act.sec"",""cid"":1,""sid"":1,""n"":""Raid""", Sent("act.sec"));

			GameRun.Find<HeroSetBlock>().OpenSetClick();
			Assert.True(Shown<HeroSetInfoPanel>());
			GameRun.Find<HeroSetChangeNameBlock>().ChangeBtnClick();
			Assert.True(Shown<CreateChangeHeroSetDialog>());
			GameRun.Find<CreateChangeHeroSetDialogContent>().SetNameInput = "Siege";
			GameRun.Find<CreateChangeHeroSetDialogContent>().CreateBtnClick();
			Assert.True(GameRun.RunUntil(() => Hero.Sets[1].Name == "Siege" && GameRun.Panel<HeroSetInfoPanel>() != null));
			Assert.Contains(@"""e"":""act.sen"",""cid"":1,""sid"":1,""n"":""Siege""", Sent("act.sen"));

			GameRun.Find<HeroSetInfoBlock>().ResaveBtnClick();
			Assert.True(Shown<AlertDialog>());
			GameRun.Find<AlertContentElements>().YesClick();
			// Resaving is checked only by the server receiving act.seu with no command still
			// pending and the info panel still open.
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.seu") && !Server.BasePlugin.IsWaitCommand && GameRun.Panel<HeroSetInfoPanel>() != null));

			GameRun.Find<HeroSetInfoBlock>().ActivateBtnClick();
			Assert.True(Shown<HeroSetActivateDialog>());
			GameRun.Find<HeroSetActivateDialogContent>().Use();
			// Activation selects set 1, spends item 46 and marks the set block active.
			Assert.True(GameRun.RunUntil(() => Hero.SelectedSetId == 1 && !CoreBase.Game.User.Items.ContainsKey(46) && GameRun.Find<HeroSetBlock>() != null && GameRun.Find<HeroSetBlock>().IsActive));
			Assert.Contains(@"""e"":""act.sea"",""cid"":1,""sid"":1,""m"":0", Sent("act.sea"));

			GameRun.Find<HeroSetBlock>().OpenSetClick();
			Assert.True(Shown<HeroSetInfoPanel>());
			GameRun.Find<HeroSetInfoBlock>().DeleteBtnClick();
			Assert.True(Shown<AlertDialog>());
			GameRun.Find<AlertContentElements>().YesClick();
			// Deleting clears the set's name, and the sets tab shows the create block again in
			// place of the set block.
			Assert.True(GameRun.RunUntil(() => Hero.Sets[1].Name == "" && GameRun.Find<HeroCreateUnblockSetBlock>() != null && GameRun.Find<HeroSetBlock>() == null));
			Assert.Contains(@"""e"":""act.sed"",""cid"":1,""sid"":1", Sent("act.sed"));
		}
	}

	[Fact]
	public void ALevelUpAfterARestartOpensTheHeroOnce()
	{
		// The level-up to the last level closes all and opens the hero's palace, once however often the game started.
		using (Start(State()))
		{
		}
		// The first, empty game only makes this one a restart; it begins at level 9 so the pushed
		// level-up reaches 10.
		using (var server = Start(State().Replace(@"""l"": 5,", @"""l"": 9,")))
		{
			int opened = 0;
			// Counts only BuildingPanel openings, the panel the level-up is expected to open.
			ParameterHandler<DynamicControl> count = panel => { if (panel is BuildingPanel) opened++; };
			PanelManager.Instance.PanelOpened += count;
			server.Push("her.lvl", System.Text.Json.Nodes.JsonNode.Parse(@"{""cid"": 1, ""her"": {""n"": ""Ragnar"", ""l"": 10, ""x"": 1500, ""p"": 3, ""pm"": 0, ""sp"": 5, ""spm"": 10, ""spt"": 0, ""arm"": [], ""skl"": [], ""tid"": 1}}").AsObject());
			Assert.True(GameRun.RunUntil(() => Hero.Level == 10 && Ngui.gui.NewHeroLevel.Visible && !PanelManager.Instance.IsPanelOpening));
			// The short wait leaves time for any second opening before the handler is removed and
			// the count checked.
			GameRun.Wait(0.5);
			PanelManager.Instance.PanelOpened -= count;
			Assert.Equal(1, opened);
		}
	}

	[Fact]
	public void ANameUnchangedEmptyOrOfWrongLengthIsRefused()
	{
		using (var server = Start(State()))
		{
			GameRun.Find<HeroEquipmentBlock>().ChangeNameClick();
			Assert.True(Shown<RenameHeroDialog>());
			// Each pair holds a name and the alert text it must raise: unchanged, blank, too short
			// and too long both giving the same length message.
			foreach (var refused in new[]
			{
				new[] { "Ragnar", Language.Message.YouHaventMadeAnyChangesToHeroName },
				new[] { "   ", Language.Message.SuchHeroNameIsUnacceptable },
				new[] { "Bo", Language.Message.YouHaveToEnterAtLeast3Symbols },
				new[] { "Bjorn Ironside", Language.Message.YouHaveToEnterAtLeast3Symbols },
			})
			{
				Rename(refused[0]);
				Assert.True(Shown<AlertDialog>());
				Assert.Equal(refused[1], GameRun.Panel<AlertDialog>().Data.Get<string>("text"));
				GameRun.Find<AlertContentElements>().YesClick();
				// Yes on the alert leaves the rename dialog open for the next try.
				Assert.True(Shown<RenameHeroDialog>());
			}
			GameRun.Wait(0.5);
			// After all four refusals, and a short wait, no rename command has reached the server.
			Assert.DoesNotContain("act.hrn", server.Received);
		}
	}

	[Fact]
	public void WithNoFreePointsASkillCannotBeImproved()
	{
		// With "p" set to 0 the hero has no free points.
		using (var server = Start(State().Replace(@"""p"": 3", @"""p"": 0")))
		{
			GameRun.Find<HeroEquipmentBlock>().SkillsClick();
			Assert.True(Shown<HeroSkillsCategoryPanel>());
			GameRun.Find<SkillTreeItem>().Click(1);
			Assert.True(Shown<HeroSkillDetailsPanel>());
			Assert.False(GameRun.Find<HeroSkillImproveBlock>().Visible);
			Assert.True(GameRun.Find<HeroSkillNoPointsBlock>().Visible);
		}
	}
}
