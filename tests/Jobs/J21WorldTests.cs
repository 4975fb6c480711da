using System.Linq;
using Xunit;

// J21: the world map: go to position.
[Collection("Engine")]
public class J21WorldTests
{
	[Fact]
	public void GoToWithXOffTheMapShowsTheWarningAndStays()
	{
		using (var server = GameRun.StartInCity(GameRun.State()))
		{
			Ngui.gui.UpPanel.ShowGoToPositionDialog();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<GoToPositionDialog>() != null));
			var block = GameRun.Find<GoToPositionBlock>();
			block.PositionX = "600";
			block.PositionY = "204";
			block.RightBtnClick();
			Assert.True(block.MessageIsVisible);
			Assert.Equal(Language.Bookmarks_Dialog.EnteredWrongCoordinates, block.MessageLabel);
			Assert.False(block.WrongX);
			Assert.True(block.WrongY);
			GameRun.Wait();
			Assert.NotNull(GameRun.Panel<GoToPositionDialog>());
			Assert.DoesNotContain("act.kns", server.Received);
		}
	}
}
