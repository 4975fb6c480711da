/// <summary>
/// Builds the bookmark dialog for the panel's current world point. The caption reads as editing
/// when DataHelper finds a bookmark for WorldLocationPoint, and as adding otherwise. An alert
/// background then stacks top spacing, the container-resolved LocationEditBookmarkBlock and bottom
/// spacing, all registered through AddCompactControl.
/// </summary>
public class WorldLocationEditBookmarkDialog : CompactDialog
{
    public WorldLocationEditBookmarkDialog() : base(null) { }

    protected override void CreateControls()
    {
        base.CreateControls();

        Data.BookmarkData bookmark = DataHelper.GetBookmark(Data.WorldLocationPoint);

        AddCompactControl(AddChild(new LocationCaptionControl(bookmark != null ? Language.Bookmarks_Dialog.EditBookmark : Language.Bookmarks_Dialog.ToAddBookmark)));

        DynamicControl backgroundControl = AddChild(new AlertBackgroundControl());

        AddCompactControl(backgroundControl.AddChild(new VBorderSpacingControl(11)));

        AddCompactControl(backgroundControl.AddChild(IoCSetup.Resolve<LocationEditBookmarkBlock>()));

        AddCompactControl(backgroundControl.AddChild(new VBottomBorderSpacingControl(12)));
    }
}
