/*
 * Tile for one jewel in the insert grid; it keeps the jewel's data and builds the visible
 * JewelryElement only on demand. The owning panel calls Create and Remove as the tile's row
 * scrolls into or out of view. Both methods return early through the _item null check when there
 * is nothing to do. Clicks on the element are forwarded through OnClickEvent.
 */
using Data;
using Braredex.Vikings.Server.API.Dictionary;

public class InsertJewerlyContent : DynamicControl
{
    private readonly int _type;
    private readonly MaterialClassType _classType;
    private readonly string _name;
    private readonly int _count;
    private readonly bool _isEnabled;

    private JewelryElement _item;

    public bool IsEnabled = true;
    public OnClick OnClickEvent;

    public delegate void OnClick(int type, MaterialClassType classType, int count);

    public InsertJewerlyContent(MaterialClassType classType, int type, string name, int count, bool isEnabled) : base(null)
    {
        _type = type;
        _classType = classType;
        _name = name;
        _count = count;
        _isEnabled = isEnabled;
    }

    public override Point PreferableSize {
        get
        {
            // The size is fixed, so row layout is the same whether or not the element exists.
            return new Point(152, 206);
        }
    }

    public void Create()
    {
        if (_item != null)
        {
            return;
        }

        _item = new JewelryElement(_classType, _type, _name, _count);

        _item.OnClickEvent += OnClickHandler;
        _item.Enable = _isEnabled;

        AddChild(_item);

        // Disabled tiles are tinted by setting every UISprite under this control, the element just
        // added included, to pure red.
        if (!_isEnabled)
        {
            UISprite[] list = Instance.GetComponentsInChildren<UISprite>();

            foreach (UISprite sprite in list)
            {
                sprite.color = new UnityEngine.Color(1, 0, 0);
            }
        }
    }

    private void OnClickHandler(int type, MaterialClassType classType, int count)
    {
        if (OnClickEvent != null)
        {
            OnClickEvent(type, classType, count);
        }
    }

    public void Remove()
    {
        if (_item == null)
        {
            return;
        }

        // Unsubscribes before cleaning so the discarded element no longer calls back into this
        // tile.
        _item.OnClickEvent -= OnClickHandler;

        RemoveChild(_item);
        _item.Clean();
        _item = null;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        UIWidget.pivot = UIWidget.Pivot.Center;
    }
}
