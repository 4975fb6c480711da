using System.Linq;
using Braredex.Vikings.Server.API.Dictionary;
using Xunit;

// J10: the forge (craft an armor from materials, the queue, the storage).
[Collection("Engine")]
public class J10ForgeTests
{
	// The dictionary's armor 1 (a body armor) takes two of material 1 (iron) and 100 of resource 8.
	private static string State(int iron)
	{
		return GameRun.State(@"""materials"": [{""mid"": 1, ""cls"": [{""cid"": 1, ""c"": " + iron + @"}]}]").Replace(
			@"""rss"": [], ""bld"": [{""bkk"": ""b1"", ""bid"": 1, ""l"": 1, ""pid"": 1}]",
			@"""rss"": [{""rid"": 8, ""v"": 500, ""g"": 0, ""c"": 1000, ""t"": 0, ""s"": 0}], ""bld"": [{""bkk"": ""b1"", ""bid"": 1, ""l"": 1, ""pid"": 1}, {""bkk"": ""b2"", ""bid"": 8, ""l"": 1, ""pid"": 2}], ""her"": {""n"": ""Bjorn"", ""l"": 3, ""arm"": [], ""skl"": []}");
	}

	/// <summary>The forge's Items tab, body armors: the armor's tile, opened.</summary>
	private static InformationBlock OpenArmorTile()
	{
		PanelManager.OpenCraft();
		Assert.True(GameRun.RunUntil(() => GameRun.Panel<BuildingPanel>() != null));
		GameRun.Panel<BuildingPanel>().GetChilds<TabButton>(true).ToList()[2].Click();
		Assert.True(GameRun.RunUntil(() => GameRun.Find<CraftContent>() != null));
		GameRun.Find<CraftContent>().SelectTab(ProtectionType.Armor, ArmorCategory.Player);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<CraftArmorItem>() != null));
		GameRun.Find<CraftArmorItem>().Create();
		return GameRun.Find<InformationBlock>();
	}

	[Fact]
	public void ForgeCraftsAnArmorFromMaterialsIntoTheStorage()
	{
		using (var server = GameRun.StartInCity(State(2)))
		{
			var tile = OpenArmorTile();
			Assert.True(GameRun.Find<CraftArmorItem>().AllMaterialsEnabled);
			tile.Click();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CraftArmorImproveBlock>() != null));
			GameRun.Find<CraftArmorImproveBlock>().ImproveClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.crs") && CoreBase.Game.User.CraftQueue.Count == 1));
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.CraftQueue.Count == 0 && CoreBase.Game.User.Armor.Count == 1));
		}
	}
}
