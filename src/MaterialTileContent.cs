/*
 * A fixed-size 152x206 placeholder that creates its MaterialTile only in Create and destroys it in
 * Remove. It keeps the highlight state so a tile created later shows it, and it passes tile clicks
 * on through OnClickEvent.
 */
using Ninject;

public class MaterialTileContent : DynamicControl
{
	public readonly int MaterialId;
	public readonly MaterialClassType ClassType;
	private readonly string _name;
	private readonly int _count;
	private MaterialTile _item;
	/// <summary>
	/// Remembers the highlight while no tile exists, so Create can apply it.
	/// </summary>
	private bool _highlighted;


	public MaterialTileContent(MaterialClassType classType, int materialId, string name, int count)
		: base(null)
	{
		MaterialId = materialId;
		ClassType = classType;
		_name = name;
		_count = count;
	}

	public OnClick OnClickEvent;

	public override Point PreferableSize
	{
		get
		{
			return new Point(152, 206);
		}
	}

	public void Create()
	{
		if (_item != null)
		{
			return;
		}
		_item = IoCSetup.Resolve<MaterialTile>(ClassType, MaterialId, _name, _count);
		// The stored highlight is applied before the tile is added.
		_item.Highlight = _highlighted;
		_item.OnClickEvent += OnClickHandler;
		AddChild(_item);
	}

	public void Highlight(bool highlight)
	{
		_highlighted = highlight;
		if (_item != null)
		{
			_item.Highlight = highlight;
		}
	}

    private void OnClickHandler(int id, MaterialClassType classType, int count)
	{
		OnClickEvent(id, classType, count);
	}

	public void Remove()
	{
		if (_item == null)
		{
			return;
		}
		// The handler is detached before the tile is cleaned, so a stale tile cannot raise this
		// control's event.
		_item.OnClickEvent -= OnClickHandler;
		RemoveChild(_item);
		_item.Clean();
		_item = null;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		// Centers the placeholder's widget pivot.
		UIWidget.pivot = UIWidget.Pivot.Center;
	}

	public delegate void OnClick(int materialId, MaterialClassType classType, int count);
}
