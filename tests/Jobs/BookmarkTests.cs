/*
 * Exercises adding, editing, deleting and limiting bookmarks through the world map and the
 * bookmarks panel, checking both the commands sent and the user's bookmark list. State builds a
 * world with the player's city moved to (100,200) and a food location at (102,204), plus the given
 * bookmarks. BookmarkFromTheMap walks map, cell, location dialog and bookmark button to the edit
 * block. Open and Shown wait until a panel exists and has finished opening before controls are
 * used.
 */
using System.Linq;
using Assets.Scripts.NGUIScripts.Helpers;
using System.Text.Json.Nodes;
using Braredex.Vikings.Server.API.Dictionary;
using Xunit;

// Bookmarks (act.bka, act.bku, act.bkd; bkm.*, the limit bkq.upd), from a location's dialog and the bookmarks panel.
[Collection("Engine")]
public class BookmarkTests
{
	/// <summary>The player's city at (100,200,1), a free food location at (102,204,1), the bookmarks given and a limit of 10.</summary>
	private static string State(string bookmarks)
	{
		// Both coordinate forms of the default state are rewritten to (100,200), so the city's own
		// position and its world entry agree. Each Replace only acts if the exact default text is
		// present.
		return GameRun.State(@"""kingdoms"": [{""kid"": 1, ""x"": 0, ""y"": 0, ""n"": ""Name""}], ""bookmarkQuantity"": 10, ""bookmarks"": [" + bookmarks + @"],
			""world"": [{""lx"": 100, ""ly"": 200, ""kid"": 1, ""lid"": 1, ""cid"": 1, ""usr"": {""uid"": 1, ""fn"": ""Ragnar""}}, {""lx"": 102, ""ly"": 204, ""kid"": 1, ""lid"": 4, ""l"": 1}]")
			.Replace(@"""lx"": 10, ""ly"": 20", @"""lx"": 100, ""ly"": 200").Replace(@"""x"": 10, ""y"": 20", @"""x"": 100, ""y"": 200");
	}

	private static bool Open<T>() where T : DynamicPanel
	{
		return GameRun.Panel<T>() != null && !PanelManager.Instance.IsPanelOpening;
	}

	private static bool Shown<T>() where T : DynamicPanel
	{
		// Open<T> is passed as the condition, so Shown returns true once the panel is present and
		// settled.
		return GameRun.RunUntil(Open<T>);
	}

	/// <summary>The map opened, the cell at (102,204) tapped and Bookmark tapped in its dialog: the bookmark block.</summary>
	private static LocationEditBookmarkBlock BookmarkFromTheMap()
	{
		Ngui.gui.UpPanel.GoToUserCity();
		Assert.True(GameRun.RunUntil(() => ViewSwitcher.Instance.CurrentViewType == GUILocationType.World));
		GameRun.Cell(102, 204).OnClick();
		Assert.True(Shown<WorldLocationDialog>());
		GameRun.Find<LocationCaptionControl>().BookmarkClick();
		Assert.True(Shown<WorldLocationEditBookmarkDialog>());
		return GameRun.Find<LocationEditBookmarkBlock>();
	}

	[Fact]
	public void ABookmarkAddedFromALocationIsListedEditedAndDeleted()
	{
		using (var server = GameRun.StartInCity(State(string.Empty)))
		{
			var log = new System.Collections.Concurrent.ConcurrentQueue<string>();
			server.Log += log.Enqueue;
			// Saved as first shown, it sends type 1, name "bookmark1", an empty comment and
			// kingdom 1.
			BookmarkFromTheMap().SaveBookmark(); // red, the comment left as it is
			Assert.True(GameRun.RunUntil(() => CoreBase.Game.User.Bookmarks.Count == 1));
			Assert.Contains(@"""e"":""act.bka"",""x"":102,""y"":204,""bt"":1,""n"":""bookmark1"",""m"":"""",""kid"":1", string.Join(" ", log));
			Ngui.gui.UpPanel.ShowBookmarksPanel();
			Assert.True(Shown<BookmarksPanel>());
			var item = GameRun.Find<BookmarkItem>();
			// With no comment, the item's title falls back to the location type's name.
			Assert.Equal((string)Language.Locations.Name[(int)LocationType.ResourceFood], item.Title); // no comment: the location's name
			item.EditBtnClick();
			Assert.True(Shown<WorldLocationEditBookmarkDialog>());
			var block = GameRun.Find<LocationEditBookmarkBlock>();
			// Green gives type 2, and the comment becomes the title "Farm" after act.bku.
			block.GreenTileSelected();
			block.CommentaryText = "Farm";
			block.SaveBookmark();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.bku") && Open<BookmarksPanel>() && GameRun.Find<BookmarkItem>()?.Title == "Farm"));
			Assert.Equal(2, GameRun.Find<BookmarkItem>().BookmarkType);
			GameRun.Find<BookmarkItem>().RemoveBtnClick();
			Assert.True(Shown<AlertDialog>());
			// Confirming the alert sends act.bkd and empties the list.
			GameRun.Find<AlertContentElements>().YesClick();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.bkd") && Open<BookmarksPanel>() && GameRun.Find<BookmarkItem>() == null));
			Assert.Empty(CoreBase.Game.User.Bookmarks);
		}
	}

	[Fact]
	public void AtTheLimitANewBookmarkSendsNothingUntilTheLimitIsRaised()
	{
		// Ten bookmarks at x 111 to 120, y 210, none on the tapped cell, filling the limit of 10.
		var ten = string.Join(", ", Enumerable.Range(1, 10).Select(i => @"{""bkk"": " + i + @", ""bt"": 1, ""n"": ""bookmark1"", ""m"": ""b" + i
			+ @""", ""kid"": 1, ""usr"": {""lcn"": {""lx"": " + (110 + i) + @", ""ly"": 210, ""kid"": 1}}}"));
		using (var server = GameRun.StartInCity(State(ten)))
		{
			var block = BookmarkFromTheMap(); // the 11th at a limit of 10: the limit block, its controls off
			// At the limit the limit block opens instead, with controls off and a Close button,
			// and its title ends "10/10".
			Assert.Equal("BookmarksPanel/LocationAddBookmarkWithLimitBlock", block.Instance.name);
			Assert.True(block.ControlsDisabled);
			Assert.Equal((string)Language.Common.Close, block.SaveBtnText);
			Assert.EndsWith(" 10/10", block.LimitTitle);
			// Saving here only closes back to the location dialog without sending act.bka.
			block.SaveBookmark();
			Assert.True(Shown<WorldLocationDialog>());
			GameRun.Wait();
			Assert.DoesNotContain("act.bka", server.Received);
			GameRun.Find<LocationCaptionControl>().BookmarkClick();
			Assert.True(Shown<WorldLocationEditBookmarkDialog>());
			// Raising the limit to 20 while the dialog is open reopens it with controls on, and
			// the 11th bookmark is then added.
			server.Push("bkq.upd", new JsonObject { ["bq"] = 20 }); // the limit raised: the dialog opens again, its controls on
			Assert.True(GameRun.RunUntil(() => Open<WorldLocationEditBookmarkDialog>() && !GameRun.Find<LocationEditBookmarkBlock>().ControlsDisabled));
			GameRun.Find<LocationEditBookmarkBlock>().SaveBookmark();
			Assert.True(GameRun.RunUntil(() => server.Received.Contains("act.bka") && CoreBase.Game.User.Bookmarks.Count == 11));
		}
	}
}
