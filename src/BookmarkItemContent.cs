/*
 * Fixed-size slot of 740 by 176 for one bookmark in the scroll list. Create builds the real
 * BookmarkItem from IoC and Remove detaches and cleans it, and each does nothing when already in
 * that state.
 */
using Data;

public class BookmarkItemContent : DynamicControl
{
    private readonly BookmarkData _data;
    private BookmarkItem _item;

    public BookmarkItemContent(BookmarkData data)
        : base(null)
    {
        _data = data;
    }

    public override Point PreferableSize
    {
        get { return new Point(740, 176); }
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        UIWidget.pivot = UIWidget.Pivot.TopLeft;
    }

    public void Create()
    {
        if (_item != null)
            return;

        _item = IoCSetup.Resolve<BookmarkItem>(_data);
        AddChild(_item);
    }

    public void Remove()
    {
        if (_item == null)
            return;

        RemoveChild(_item);
        _item.Clean();
        _item = null;
    }
}
