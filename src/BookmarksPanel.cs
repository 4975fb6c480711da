/// <summary>
/// Captioned panel titled from the Bookmarks dialog strings, holding one BookmarksContent child.
/// </summary>
public class BookmarksPanel : CaptionPanel
{
    public BookmarksPanel()
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        Caption = Language.Bookmarks_Dialog.Bookmarks;

        AddChild(new BookmarksContent());
    }
}
